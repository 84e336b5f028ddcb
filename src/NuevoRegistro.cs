/*
 * Drives account setup through the shared database helper. When registrado is set, Start clears
 * the helper's id and robot name and looks up the id registered for a fixed user. Update then
 * downloads, interprets, saves locally and loads robot data as each piece of helper state appears,
 * with flags keeping each step to one run. CrearRobot instead fills user and robot info from the
 * name field, asks the helper to create the user and polls CargarUpgrades, which loads the
 * upgrades scene once mail is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class NuevoRegistro : MonoBehaviour {

    string usuario = "UsuarioDemo";    
    public string robotUsado = "Donk";

    public Text nombreCorporacion;
    public int idRobot;

    public bool onetime = true;

    public bool onetime2 = true;

    public GameObject loadingPanel;

    public bool registrado;

    public Button btn;

    void Start () {
        // The id is cleared first so that Update's checks against an empty id wait for the lookup
        // to fill it in.
        GameManager.Instance.tratamientosDB.id = string.Empty;
        if (registrado)
        {
            GameManager.Instance.tratamientosDB.nombreRobot = string.Empty;
            GameManager.Instance.tratamientosDB.EncontrarIdRegistrada(usuario);
        }

    }
	
	// Update is called once per frame
	void Update () {
        if (registrado)
        {

            // After the download call, mail is set to "Nada", which makes it non-empty for
            // CargarUpgrades and DesactivarBoton.
            if (GameManager.Instance.tratamientosDB.id != string.Empty && GameManager.Instance.tratamientosDB.onetime2)
            {
                GameManager.Instance.tratamientosDB.ObtenerBaseDeDatosUsuario(GameManager.Instance.tratamientosDB.id);
                GameManager.Instance.tratamientosDB.mail = "Nada";
                GameManager.Instance.tratamientosDB.onetime2 = false;
            }
            // A nonzero vidaTotalP1 is taken as a sign that user data has arrived; interpretation
            // then repeats on every frame.
            if (GameManager.Instance.tratamientosDB.vidaTotalP1 != 0f)
            {
                GameManager.Instance.tratamientosDB.InterpretarDatos();
            }

            if (GameManager.Instance.tratamientosDB.nombreRobot != string.Empty && onetime)
            {
                Debug.Log("Escribiendo Datos en local");
                Debug.Log("Interpretando Datos");
                GameManager.Instance.tratamientosDB.EscribirFicheroLocal();
                GameManager.Instance.tratamientosDB.InterpretarDatos();
                GameManager.Instance.tratamientosDB.CalcularRatio();
                onetime = false;
            }
            if (GameManager.Instance.tratamientosDB.id != string.Empty && GameManager.Instance.tratamientosDB.onetime3)
            {
                GameManager.Instance.tratamientosDB.LeerLocalDataRobot(robotUsado);
                GameManager.Instance.tratamientosDB.onetime3 = false;

            }
        }

    }

    void InterpretarData()
    {
        GameManager.Instance.tratamientosDB.InterpretarDatos();
    }

    public void CargarUpgrades()
    {
        if (GameManager.Instance.tratamientosDB.mail != string.Empty)
        {
            GameManager.Instance.infoUsuario.ReloadFromFile(GameManager.Instance.tratamientosDB);
            Application.LoadLevel("Upgrades");
        }

    }

    public void CrearRobot(int idR)
    {
        GameManager.Instance.tratamientosDB.userName = nombreCorporacion.text;
        GameManager.Instance.infoUsuario.usuario.nick = nombreCorporacion.text;
        // skinId is idR minus one, so idR 1 gives skin 0.
        GameManager.Instance.infoUsuario.robot.skinId = idR - 1;
        // Random.Range with float bounds returns a float from 0 to 5, so the name is RX followed
        // by a decimal such as RX3.271.
        GameManager.Instance.infoUsuario.robot.nombreRobot = ("RX"+(Random.Range(0f, 5f)).ToString());
        
        GameManager.Instance.tratamientosDB.CrearUusuario(idR,nombreCorporacion.text);

        loadingPanel.SetActive(true);

        // Retries every 0.1 s, since CargarUpgrades loads the scene only once mail is non-empty.
        InvokeRepeating("CargarUpgrades",0,0.1f);
    }

    public void DesactivarBoton()
    {
        if (GameManager.Instance.tratamientosDB.id != string.Empty && GameManager.Instance.tratamientosDB.mail != string.Empty)
        {btn.enabled = false;}

    }


    public void Boton( int idRobot)
    {
        CrearRobot(idRobot);
        Debug.Log("ROBOT CREADO");
    }


}
