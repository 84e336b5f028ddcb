/*
 * Example component that opens the shared PanelModal as soon as the scene starts, with yes, no and
 * cancel actions that only log which button was pressed.
 */
using UnityEngine;
using UnityEngine.Events;

// Clase de ejemplo para que veamos el uso del panel modal

public class TestPanelModal : MonoBehaviour {

	private PanelModal panelModal;
	private UnityAction accionSi;
	private UnityAction accionNo;
	private UnityAction accionCancelar;

	void Awake () 
	{
		// Awake runs before Start, so the panel is already found when lanzarPanel uses it.
		panelModal = PanelModal.Instance();
		
		accionSi = new UnityAction(FuncionSi);
		accionNo = new UnityAction(FuncionNo);
		accionCancelar = new UnityAction(FuncionCancelar);
	}

	public void Start()
	{
		lanzarPanel();
	}

	private void lanzarPanel ()
	{

		// Each button also closes the panel, since Pregunta adds CerrarPanel after every action.
		panelModal.Pregunta ("Tegusta este panel modal\npulsa un boton para continuar", new UnityAction (FuncionSi), new UnityAction (FuncionNo), new UnityAction (FuncionCancelar));

	}

	/*********************************************
	 * Funciones de ejemplo
	 * *******************************************/
	
	private void FuncionSi()
	{
		Debug.Log ("SI");
	}
	
	private void FuncionNo()
	{
		Debug.Log ("No");
	}

	private void FuncionCancelar()
	{
		Debug.Log ("Cancel");
	}
}
