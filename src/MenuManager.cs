/*
 * Menu button handlers that show a loading panel and switch scenes, open or close the settings and
 * credits panels, and reset local data. Start puts an empty GameObject in configuracion or
 * loadingPanel when either is unassigned, so handlers activating them don't hit null.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	public Text nombreCorporacion;
	public int idRobot;
	public GameObject loadingPanel;
	public GameObject configuracion;
	public GameObject creditos;
	
	void Start()
	{
		if (configuracion == null) configuracion = new GameObject ();
		if (loadingPanel == null) loadingPanel = new GameObject ();
	}

	/// <summary>
	/// Logged-in players go to Upgrades and others to PartidaNueva, with the loading panel shown
	/// first in both cases.
	/// </summary>
	public void CargarPartidaEnBaseAlLogIn()
	{
		if (GameManager.Instance.logeado)
		{
			loadingPanel.SetActive(true);

			Application.LoadLevel ("Upgrades");
		}
		else
		{
			loadingPanel.SetActive(true);
			Application.LoadLevel ("PartidaNueva");
		}

	}

	public void CargarMenuPrincipal()
	{
		loadingPanel.SetActive(true);
		// Disconnects from the Photon server before the main menu loads.
		GameManager.Instance.photonServer.DesconectarServidorPhoton ();
		Application.LoadLevel ("MainMenu");
	}
	
	public void CargarConfiguracion()
	{
		configuracion.SetActive(true);
	}
	
	public void CerrarConfiguracion()
	{
		configuracion.SetActive (false);
	}
	
	public void CargarCreditos()
	{
		creditos.SetActive (true);
		// The credits' first child must carry ScrollCreditos, whose position is reset each time
		// the panel opens.
		creditos.transform.GetChild (0).GetComponent<ScrollCreditos> ().ResetPosition ();
	}
	
	public void CerrarCreditos()
	{
		creditos.SetActive (false);
	}


	public void CargarPreCombate()
	{
		loadingPanel.SetActive(true);
		Application.LoadLevel("EscenaPreCombate");
	}
	public void CargarUpgrades()
	{
		loadingPanel.SetActive(true);
		Application.LoadLevel("Upgrades");
		Debug.Log ("CAMBIA");
	}
	public void ResetearDatosLocales()
	{
		System.IO.File.Delete (GameManager.Instance.LocalPath + "/write.txt");
		GameManager.Instance.logeado = false;
		Application.Quit ();
	}
	public void CargarBatalla()
	{
		loadingPanel.SetActive(true);
		Application.LoadLevel("Batalla");
	}
	public void CargarPartidaNueva()
	{
		loadingPanel.SetActive(true);
		Application.LoadLevel("PartidaNueva");
	}
}
