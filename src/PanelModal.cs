using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Scene dialog reached through Instance(). It supports yes/no/cancel questions, an error with an
/// OK button, plain text and a tutorial popup.
/// </summary>
public class PanelModal : MonoBehaviour 
{
	// instancia para hacer el panel modal singleton
	private static PanelModal panelModal;
	
	public Text pregunta; 		// texto usado para las preguntas de Yes, No
	public Image imagenIcono; 	// imagen usada para los popups
	public Button siBoton;		// boton de Yes
	public Button noBoton;		// boton de No
	public Button cancelBoton;  // boton de ok
	public GameObject panelModalObject; // El objeto en si del panel modal que muestra y oculta el panel

	// Construimos el singleton buscando el panel en la escena
	
	public static PanelModal Instance()
	{
		if (!panelModal)
		{
			panelModal = FindObjectOfType(typeof (PanelModal)) as PanelModal;
			if (!panelModal)
				Debug.LogError ("No hay ningun panel modal en la escena");
		}
		
		return panelModal;
	}
	

	// Vistas -------------------------------------------

	// Ver el panel modal con las opciones de si, no y cancelar
	public void Pregunta(string pregunta, UnityAction eventoSi, UnityAction eventoNo, UnityAction eventoCancelar)
	{
		panelModalObject.SetActive(true); // encendemos el objeto del panel modal
		
		// borramos cualquier listener antiguo para que en funcion de la llamada se despierte un evento u otro
		this.siBoton.onClick.RemoveAllListeners();
		// y añadimos el nueva funcion para Yes
		this.siBoton.onClick.AddListener(eventoSi);
		// Added after the caller's action, so the panel closes once that action has run.
		this.siBoton.onClick.AddListener(CerrarPanel);
		
		// Hacemos lo mismo para no
		this.noBoton.onClick.RemoveAllListeners();
		this.noBoton.onClick.AddListener(eventoNo);
		this.noBoton.onClick.AddListener(CerrarPanel);
		
		this.cancelBoton.onClick.RemoveAllListeners();
		this.cancelBoton.onClick.AddListener(eventoCancelar);
		this.cancelBoton.onClick.AddListener(CerrarPanel);
		
		// cambiamos el texto por el de la funcion
		this.pregunta.text = pregunta;
		
		this.imagenIcono.gameObject.SetActive (false); // desactivamos la imagen del popup
		
		this.siBoton.gameObject.SetActive(true);
		this.noBoton.gameObject.SetActive(true); 
		this.cancelBoton.gameObject.SetActive(true); // y mostramos el boton de ok
	}
	
	// Ver el panel modal con el error de no recibir respuesta y el evento del boton de Ok
	public void Error(string texto, UnityAction eventoCancelar)
	{
		panelModalObject.SetActive(true);
		//borramos algun listener del boton de ok para en su lugar añadir uno nuevo
		this.cancelBoton.onClick.RemoveAllListeners();
		this.cancelBoton.onClick.AddListener(eventoCancelar);
		this.cancelBoton.onClick.AddListener(CerrarPanel);
		
		pregunta.text = texto;
		
		this.imagenIcono.gameObject.SetActive (false); // ocultamos la imagen del popup
		
		this.siBoton.gameObject.SetActive( false ); // ocultamos el boton de yes
		this.noBoton.gameObject.SetActive( false ); // ocultamos el boton de no
		
		this.cancelBoton.gameObject.SetActive( true ); // mostramos el boton de ok
	}
	
	// Se usa para usar el panel modal solo con una ventana de texto similar a la de los mensajes
	public void SoloTexto(string texto)
	{
		panelModalObject.SetActive(true);
		pregunta.text = texto;
		
		this.imagenIcono.gameObject.SetActive (false);
	
		// The only button closes the message.
		this.siBoton.onClick.RemoveAllListeners();
		this.siBoton.onClick.AddListener(CerrarPanel);
		this.siBoton.gameObject.SetActive (true);
		this.noBoton.gameObject.SetActive (false);
		this.cancelBoton.gameObject.SetActive (false);
	}
	/// <summary>
	/// Replaces the yes button listeners with a handler that just hides the panel. Text and the
	/// other buttons keep their earlier state.
	/// </summary>
	public void TutorialPopup()
	{
		panelModalObject.SetActive(true);
		siBoton.gameObject.SetActive(true);
		siBoton.onClick.RemoveAllListeners();
		siBoton.onClick.AddListener(NextPanel);
	}
	
	private void NextPanel()
	{
		panelModalObject.SetActive(false);
	}
	
	// Funcion que oculta el panel modal
	private void CerrarPanel()
	{
		panelModalObject.SetActive(false);
	}
	
}
