using UnityEngine;
using UnityEngine.Events;

/**
 * Este componente despierta un PanelModal la primera vez que se inicia la escena.
 */

public class PopupTutorial : MonoBehaviour {
	
	private PanelModal panelModal;
	private UnityAction accionSi;
	
	/// <summary>
	/// The panel is looked up in Awake so that Start can use it.
	/// </summary>
	void Awake () 
	{
		panelModal = PanelModal.Instance();
	}
	
	public void Start()
	{
		// The key is missing on the first run, so the default "Yep" triggers the popup once. After
		// that, "Nop" is stored.
		if (PlayerPrefs.GetString("FirstGame", "Yep").Equals("Yep"))
		{
			lanzarPanel();
			PlayerPrefs.SetString("FirstGame","Nop");
			
		}
	}
	
	private void lanzarPanel ()
	{
		panelModal.TutorialPopup();
	}
}
