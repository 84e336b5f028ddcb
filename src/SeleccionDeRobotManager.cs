/*
 * Drives a robot-choice screen with three candidates. It writes each robot's three attack and
 * three defence values from a CargarRobots source into text labels, and lets one robot be
 * highlighted at a time. When Next is pressed and a corporation name is entered, it hands the
 * chosen robot on. Update keeps rewriting the labels until the source data looks loaded, so values
 * that arrive after Start still show.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeleccionDeRobotManager : MonoBehaviour {

    /// <summary>
    /// Set to 1, 2 or 3 by the MostrarInfoRobot methods. It stays 0 if the player never picks a
    /// robot, and that 0 is what Next passes on.
    /// </summary>
    private int robotSeleccionado;
    public CargarRobots infoRobots;
    public NuevoRegistro nuevoRegistro;
    public Button seleccionarRobot1, seleccionarRobot2, seleccionarRobot3;
    public Image marcoRobot1Seleccionado, marcoRobot2Seleccionado, marcoRobot3Seleccionado;
    public GameObject infoRobot1, infoRobot2, infoRobot3;
    /// <summary>
    /// Each of these arrays needs at least three Text entries, indexed 0 to 2 for the three stats.
    /// </summary>
    public Text[] Robot1Ataque, Robot1Defensa;
    public Text[] Robot2Ataque, Robot2Defensa;
    public Text[] Robot3Ataque, Robot3Defensa;
    public InputField nombreCorporacion;
    // Use this for initialization
    void Start () {
        ActualizarValoresRobots();
        infoRobot1.SetActive(false);
        infoRobot2.SetActive(false);
        infoRobot3.SetActive(false);
        marcoRobot1Seleccionado.enabled = false;
        marcoRobot2Seleccionado.enabled = false;
        marcoRobot3Seleccionado.enabled = false;

    }
	
	// Update is called once per frame
	void Update ()
    {
        // The labels are rewritten before the check below, so the frame that first sees the loaded
        // value still writes it out.
        if (!valoresActualizados)
        {
            ActualizarValoresRobots();
        }
        // A nonzero third defence value of robot 3 is taken as the sign that all robot data has
        // arrived. If that stat is genuinely 0, the labels keep refreshing every frame.
        if (infoRobots.stat3DefensaR3 != 0&& !valoresActualizados)
        {
            valoresActualizados = true;
        }
	}

    /// <summary>
    /// Set once by Update; nothing here turns it back to false.
    /// </summary>
    bool valoresActualizados = false;

    public void ActualizarValoresRobots()
    {
        Robot1Ataque[0].text = "Ataque1: " + infoRobots.stat1AtaqueR1.ToString();
        Robot1Ataque[1].text = "Ataque2: " + infoRobots.stat2AtaqueR1.ToString();
        Robot1Ataque[2].text = "Ataque3: " + infoRobots.stat3AtaqueR1.ToString();

        Robot1Defensa[0].text = "Defensa1: " + infoRobots.stat1DefensaR1.ToString();
        Robot1Defensa[1].text = "Defensa2: " + infoRobots.stat2DefensaR1.ToString();
        Robot1Defensa[2].text = "Defensa3: " + infoRobots.stat3DefensaR1.ToString();

        Robot2Ataque[0].text = "Ataque1: " + infoRobots.stat1AtaqueR2.ToString();
        Robot2Ataque[1].text = "Ataque2: " + infoRobots.stat2AtaqueR2.ToString();
        Robot2Ataque[2].text = "Ataque3: " + infoRobots.stat3AtaqueR2.ToString();

        Robot2Defensa[0].text = "Defensa1: " + infoRobots.stat1DefensaR2.ToString();
        Robot2Defensa[1].text = "Defensa2: " + infoRobots.stat2DefensaR2.ToString();
        Robot2Defensa[2].text = "Defensa3: " + infoRobots.stat3DefensaR2.ToString();

        Robot3Ataque[0].text = "Ataque1: " + infoRobots.stat1AtaqueR3.ToString();
        Robot3Ataque[1].text = "Ataque2: " + infoRobots.stat2AtaqueR3.ToString();
        Robot3Ataque[2].text = "Ataque3: " + infoRobots.stat3AtaqueR3.ToString();

        Robot3Defensa[0].text = "Defensa1: " + infoRobots.stat1DefensaR3.ToString();
        Robot3Defensa[1].text = "Defensa2: " + infoRobots.stat2DefensaR3.ToString();
        Robot3Defensa[2].text = "Defensa3: " + infoRobots.stat3DefensaR3.ToString();
    }

    /// <summary>
    /// Selecting a robot shows only its own info panel and frame and hides the other two, so at
    /// most one robot stays highlighted.
    /// </summary>
    public void MostrarInfoRobot1()
    {
        robotSeleccionado = 1;
        infoRobot1.SetActive(true);
        infoRobot2.SetActive(false);
        infoRobot3.SetActive(false);
        marcoRobot1Seleccionado.enabled = true;
        marcoRobot2Seleccionado.enabled = false;
        marcoRobot3Seleccionado.enabled = false;

    }
    public void MostrarInfoRobot2()
    {
        robotSeleccionado = 2;
        infoRobot1.SetActive(false);
        infoRobot2.SetActive(true);
        infoRobot3.SetActive(false);
        marcoRobot1Seleccionado.enabled = false;
        marcoRobot2Seleccionado.enabled = true;
        marcoRobot3Seleccionado.enabled = false;
    }
    public void MostrarInfoRobot3()
    {
        robotSeleccionado = 3;
        infoRobot1.SetActive(false);
        infoRobot2.SetActive(false);
        infoRobot3.SetActive(true);
        marcoRobot1Seleccionado.enabled = false;
        marcoRobot2Seleccionado.enabled = false;
        marcoRobot3Seleccionado.enabled = true;
    }

    /// <summary>
    /// Does nothing while the name field is empty. Otherwise it calls CargarUpgrades on a
    /// MenuManager that must sit on the same GameObject, then passes robotSeleccionado to
    /// nuevoRegistro.Boton.
    /// </summary>
    public void Next()
    {
        if (nombreCorporacion.text != string.Empty)
        {
            Debug.Log("NombreInsertado");
            GetComponent<MenuManager>().CargarUpgrades();
            nuevoRegistro.Boton(robotSeleccionado);
        }
    }

}
