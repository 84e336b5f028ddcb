/*
 * Runs the upgrade shop. Start resets the round data in combateScriptable and copies money, attack
 * and life for the user's three robot parts from GameManager.Instance.infoUsuario into private
 * working fields. It then draws them, sets the heal or upgrade buttons and shows the robot for the
 * current skin. The buy methods change only the working fields and labels; CargarDatosAlScriptable
 * writes them back with the training toggle, and CancelarMejoras discards them by copying again.
 * When money falls short, every buy method opens shopPopup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesManager : MonoBehaviour
{
    /// <summary>
    /// Prices set in the inspector; each purchase checks dineroActual against one of them before
    /// spending.
    /// </summary>
    public int costeMejoraAtaque;
    public int costeMejoraVida;
    public int costeCuracion;
    /// <summary>
    /// Working copy of the user's money; it reaches GameManager only through
    /// CargarDatosAlScriptable.
    /// </summary>
    private int dineroActual;
    /// <summary>
    /// Sum of attack and life upgrade prices paid since Start; healing does not add to it.
    /// </summary>
    private int dineroGastado;
    /// <summary>
    /// These mirror indices 0 to 2 of the robot's ataque, vidaAhora and vidaMaxima arrays.
    /// </summary>
    private float ataqueParte1;
    private float vidaActualParte1;
    private float vidaTotalParte1;
    private float ataqueParte2;
    private float vidaActualParte2;
    private float vidaTotalParte2;
    private float ataqueParte3;
    private float vidaActualParte3;
    private float vidaTotalParte3;

    public GameObject robot1;
    public GameObject robot2;
    public GameObject robot3;
    public GameObject shopPopup;



    public Text dineroActualText;
    public Text ataqueParte1Text;
    public Text defensaParte1Text;
    public Text ataqueParte2Text;
    public Text defensaParte2Text;
    public Text ataqueParte3Text;
    public Text defensaParte3Text;
    public Text nombreCorp;
    public Text nombreRobot;
    public Button curarParte1;
    public Button subirVidaParte1;
    public Button curarParte2;
    public Button subirVidaParte2;
    public Button curarParte3;
    public Button subirVidaParte3;
    public Image vidaParte1Image;
    public Image vidaParte2Image;
    public Image vidaParte3Image;
    public Toggle combateEntrenamiento;
    public CombateScriptable combateScriptable;

    /// <summary>
    /// Order matters: the copy must come before the GUI and button checks, because they read the
    /// working fields.
    /// </summary>
    void Start()
    {
        ReiniciarDatosCombate();
        CopiarDatosDelScriptable();
        ActualizarValoresGUI();
        ComprobarVida();
        ActivarRobot();
    }

	private void ReiniciarDatosCombate ()
	{
		// Resets the round counter to 0 and clears both abandon flags each time the shop starts.
		combateScriptable.asalto = 0;
		combateScriptable.playerAbandona = false;
		combateScriptable.enemigoAbandona = false;
	}

	private void showShopPopUp () {
		shopPopup.SetActive (true);
		
	}

    public void CurarParte1()
    {
        // Healing adds one life point per click at costeCuracion each; when the part is already
        // full nothing is charged, but the buttons still swap. Example: life 8 of 10, cost 5 and
        // money 12 give 9 of 10 and money 7.
        if (dineroActual >= costeCuracion)
        {
            if(vidaActualParte1 < vidaTotalParte1)
            {
                vidaActualParte1++;
                dineroActual = dineroActual - costeCuracion;
            }

            // Reaching the total hides the heal button and shows the life upgrade button, the same
            // choice ComprobarVida makes.
            if (vidaActualParte1 == vidaTotalParte1)
            {
                curarParte1.gameObject.SetActive(false);
                subirVidaParte1.gameObject.SetActive(true);
            }
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();
    }

    public void CurarParte2()
    {
        if (dineroActual >= costeCuracion)
        {
            if (vidaActualParte2 < vidaTotalParte2)
            {
                vidaActualParte2++;
                dineroActual = dineroActual - costeCuracion;
            }

            if (vidaActualParte2 == vidaTotalParte2)
            {
                curarParte2.gameObject.SetActive(false);
                subirVidaParte2.gameObject.SetActive(true);
            }
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();

    }

    public void CurarParte3()
    {
        if (dineroActual >= costeCuracion)
        {
            if (vidaActualParte3 < vidaTotalParte3)
            {
                vidaActualParte3++;
                dineroActual = dineroActual - costeCuracion;
            }

            if (vidaActualParte3 == vidaTotalParte3)
            {
                curarParte3.gameObject.SetActive(false);
                subirVidaParte3.gameObject.SetActive(true);
            }
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();

    }

    public void MejorarAtaqueParte1()
    {
        // Each attack upgrade adds one point, and its price is also added to dineroGastado.
        if (dineroActual >= costeMejoraAtaque)
        {
            ataqueParte1++;
            dineroActual = dineroActual - costeMejoraAtaque;
            dineroGastado = dineroGastado + costeMejoraAtaque;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();

    }

    public void MejorarAtaqueParte2()
    {
        if (dineroActual >= costeMejoraAtaque)
        {
            ataqueParte2++;
            dineroActual = dineroActual - costeMejoraAtaque;
            dineroGastado = dineroGastado + costeMejoraAtaque;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();


    }

    public void MejorarAtaqueParte3()
    {
        if (dineroActual >= costeMejoraAtaque)
        {
            ataqueParte3++;
            dineroActual = dineroActual - costeMejoraAtaque;
            dineroGastado = dineroGastado + costeMejoraAtaque;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();


    }

    public void MejorarVidaParte1()
    {
        if (dineroActual >= costeMejoraVida)
        {
            // Raises the total by one and sets current life to the new total, e.g. 7 of 10 becomes
            // 11 of 11, so the part is always full afterwards.
            vidaTotalParte1++;
            vidaActualParte1 = vidaTotalParte1;
            dineroActual = dineroActual - costeMejoraVida;
            dineroGastado = dineroGastado + costeMejoraVida;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();
    }

    public void MejorarVidaParte2()
    {
        if (dineroActual >= costeMejoraVida)
        {
            vidaTotalParte2++;
            vidaActualParte2 = vidaTotalParte2;
            dineroActual = dineroActual - costeMejoraVida;
            dineroGastado = dineroGastado + costeMejoraVida;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();

    }

    public void MejorarVidaParte3()
    {
        if (dineroActual >= costeMejoraVida)
        {
            vidaTotalParte3++;
            vidaActualParte3 = vidaTotalParte3;
            dineroActual = dineroActual - costeMejoraVida;
            dineroGastado = dineroGastado + costeMejoraVida;
            ActualizarValoresGUI();
        }
        else
			showShopPopUp();

    }

    public void ActualizarValoresGUI()
    {
        // The defence labels show current life, and each bar fills by current over total life,
        // e.g. 6 of 8 gives 0.75.
        dineroActualText.text = dineroActual.ToString() + "¢";
        ataqueParte1Text.text = ataqueParte1.ToString();
        defensaParte1Text.text = vidaActualParte1.ToString();
        ataqueParte2Text.text = ataqueParte2.ToString();
        defensaParte2Text.text = vidaActualParte2.ToString();
        ataqueParte3Text.text = ataqueParte3.ToString();
        defensaParte3Text.text = vidaActualParte3.ToString();
        vidaParte1Image.fillAmount = vidaActualParte1 / vidaTotalParte1;
        vidaParte2Image.fillAmount = vidaActualParte2 / vidaTotalParte2;
        vidaParte3Image.fillAmount = vidaActualParte3 / vidaTotalParte3;
    }

    /// <summary>
    /// Skin 0 shows robot1, skin 1 shows robot2, and any other value, negative ones included, shows
    /// robot3.
    /// </summary>
    public void ActivarRobot()
    {
        if (GameManager.Instance.infoUsuario.robot.skinId == 0)
        {
            robot1.SetActive(true);
            robot2.SetActive(false);
            robot3.SetActive(false);
        }
        else if (GameManager.Instance.infoUsuario.robot.skinId == 1)
        {
            robot1.SetActive(false);
            robot2.SetActive(true);
            robot3.SetActive(false);
        }
        else
        {
            robot1.SetActive(false);
            robot2.SetActive(false);
            robot3.SetActive(true);
        }
    }

    /// <summary>
    /// Reads indices 0 to 2 of the robot's ataque, vidaMaxima and vidaAhora arrays, which therefore
    /// need at least three entries each; it also overwrites the name and corporation labels.
    /// </summary>
    public void CopiarDatosDelScriptable()
    {
        dineroActual = GameManager.Instance.infoUsuario.monetizacion.actuales;
        nombreRobot.text = GameManager.Instance.infoUsuario.robot.nombreRobot;
        nombreCorp.text = GameManager.Instance.infoUsuario.usuario.nick;
        ataqueParte1 = GameManager.Instance.infoUsuario.robot.ataque[0];
        ataqueParte2 = GameManager.Instance.infoUsuario.robot.ataque[1];
        ataqueParte3 = GameManager.Instance.infoUsuario.robot.ataque[2];
        vidaTotalParte1 = GameManager.Instance.infoUsuario.robot.vidaMaxima[0];
        vidaTotalParte2 = GameManager.Instance.infoUsuario.robot.vidaMaxima[1];
        vidaTotalParte3 = GameManager.Instance.infoUsuario.robot.vidaMaxima[2];
        vidaActualParte1 = GameManager.Instance.infoUsuario.robot.vidaAhora[0];
        vidaActualParte2 = GameManager.Instance.infoUsuario.robot.vidaAhora[1];
        vidaActualParte3 = GameManager.Instance.infoUsuario.robot.vidaAhora[2];
    }

    /// <summary>
    /// Commits the working values and the training toggle; apart from ChangeName for the name, this
    /// is how shop purchases reach GameManager.Instance.infoUsuario.
    /// </summary>
    public void CargarDatosAlScriptable()
    {
        if (combateEntrenamiento.isOn == true)
        {
            combateScriptable.combateEntrenamiento = true;
        }
        else if (combateEntrenamiento.isOn == false)
        {
            combateScriptable.combateEntrenamiento = false;
        }

        // The name label's current text is saved as the robot name.
        GameManager.Instance.infoUsuario.monetizacion.actuales = dineroActual;
        GameManager.Instance.infoUsuario.robot.ataque[0] = ataqueParte1;
        GameManager.Instance.infoUsuario.robot.ataque[1] = ataqueParte2;
        GameManager.Instance.infoUsuario.robot.ataque[2] = ataqueParte3;
        GameManager.Instance.infoUsuario.robot.nombreRobot = nombreRobot.text;
        GameManager.Instance.infoUsuario.robot.vidaMaxima[0] = vidaTotalParte1;
        GameManager.Instance.infoUsuario.robot.vidaMaxima[1] = vidaTotalParte2;
        GameManager.Instance.infoUsuario.robot.vidaMaxima[2] = vidaTotalParte3;
        GameManager.Instance.infoUsuario.robot.vidaAhora[0] = vidaActualParte1 ;
        GameManager.Instance.infoUsuario.robot.vidaAhora[1] = vidaActualParte2;
        GameManager.Instance.infoUsuario.robot.vidaAhora[2] = vidaActualParte3;
    }

    /// <summary>
    /// Copies again from GameManager.Instance.infoUsuario, which undoes every unsaved purchase and
    /// restores the money spent on them; the shown robot is not refreshed.
    /// </summary>
    public void CancelarMejoras()
    {
        CopiarDatosDelScriptable();
        ActualizarValoresGUI();
        ComprobarVida();
    }

    public void ComprobarVida()
    {
        // For each part, a full life bar offers the life upgrade and anything else offers healing;
        // the test is exact equality.
        if(vidaActualParte1 == vidaTotalParte1)
        {
            curarParte1.gameObject.SetActive(false);
            subirVidaParte1.gameObject.SetActive(true);
        }

        else
        {
            curarParte1.gameObject.SetActive(true);
            subirVidaParte1.gameObject.SetActive(false);
        }


        if (vidaActualParte2 == vidaTotalParte2)
        {
            curarParte2.gameObject.SetActive(false);
            subirVidaParte2.gameObject.SetActive(true);
        }

        else
        {
            curarParte2.gameObject.SetActive(true);
            subirVidaParte2.gameObject.SetActive(false);
        }

        if (vidaActualParte3 == vidaTotalParte3)
        {
            curarParte3.gameObject.SetActive(false);
            subirVidaParte3.gameObject.SetActive(true);
        }

        else
        {
            curarParte3.gameObject.SetActive(true);
            subirVidaParte3.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Writes the name label straight into the user's robot data without waiting for
	/// CargarDatosAlScriptable.
	/// </summary>
	public void ChangeName () {
		GameManager.Instance.infoUsuario.robot.nombreRobot = nombreRobot.text;
	}
}
