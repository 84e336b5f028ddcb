using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Pre-fight screen: the player fills six slots in order (attack part, target part, three times),
/// then the picks are copied into the shared combat data.
/// </summary>
public class EscenaPrecombate : MonoBehaviour {

	public CombateScriptable combateScriptable;


	public GameObject[] robotsUser;
	public GameObject[] robotsEnemy;

	/// <summary>
	/// Slot being filled, 0 to 5. Even values pick the attacking part and odd values pick the
	/// target part of pair faseDeSeleccion/2.
	/// </summary>
	public int faseDeSeleccion;
	/// <summary>
	/// Slot to return to once an edit of an already filled slot has been made.
	/// </summary>
	public int faseDeSeleccionAntesDeEdicion;
	bool modoEdicion;

	
	/// <summary>
	/// Attack strength of the part chosen for each pair. It is truncated to int when copied into
	/// the combat data.
	/// </summary>
	public float ataqueSecuencia1;
	public float ataqueSecuencia2;
	public float ataqueSecuencia3;

	/// <summary>
	/// Index 0 is the attacking part and index 1 is the part attacked. Index 2 is never written
	/// here.
	/// </summary>
	public parte_robot[] secuencia1 = new parte_robot[3];
	public parte_robot[] secuencia2 = new parte_robot[3];
	public parte_robot[] secuencia3 = new parte_robot[3];
	/// <summary>
	/// Indexed by slot number in CambiarSeleccion, so it must hold six entries in the same order as
	/// the slots.
	/// </summary>
	public GameObject[] SecuenciaIndividual = new GameObject[6];

	public Button[] secuencia1Button;
	public Button[] secuencia2Button;
	public Button[] secuencia3Button;

	/// <summary>
	/// One frame per slot. Start and CambiarSeleccion index it 0 to 5, so it needs at least six
	/// entries.
	/// </summary>
	public Image[] MarcoBotonoes;

	
	
	
	public Sprite IconoAtaqueCabeza;
	public Sprite IconoAtaqueBrazos;
	public Sprite IconoAtaquePiernas;
	public Sprite IconoDefensaCabeza;
	public Sprite IconoDefensaBrazos;
	public Sprite IconoDefensaPiernas;

	public Text[] infoCabezaPlayer;
	public Text[] infoBrazosPlayer;
	public Text[] infoPiernasPlayer;
	public Text[] infoCabezaEnemigo;
	public Text[] infoBrazosEnemigo;
	public Text[] infoPiernasEnemigo;

	public GameObject[] botonesPlayer;
	public GameObject[] botonesEnemy;
	public Sprite[] botonesDesabilitados;

	public GameObject botonAbandono;

	/// <summary>
	/// The enemy target buttons' own sprites, given back when an opponent loaded after Start has
	/// those parts active.
	/// </summary>
	Sprite[] spritesBotonesEnemy;
	/// <summary>
	/// Round (asalto) in which the AI last decided whether to give up; it decides once a round.
	/// </summary>
	int asaltoDecisionIA = -1;

	void Start()
	{
		combateScriptable = GameManager.Instance.infocombate;
		
		//Oculta los marcos de seleccion
		for (int i = 0; i <= 5; i ++)
		{
			MarcoBotonoes[i].enabled = false;
		}

		faseDeSeleccion = 0;
		
		//seteo de estadisticas
		if (combateScriptable.combateEntrenamiento && combateScriptable.asalto==0)
		{
			GenerarDatosIA();
		}
		ActivarRobot();
		spritesBotonesEnemy = new Sprite[3];
		for (int i = 0; i < 3; i++)
		{
			spritesBotonesEnemy [i] = botonesEnemy [i].GetComponent<Image> ().sprite;
		}
		// Runs after the stats are generated so that parts the AI just rolled to zero or below are
		// disabled too.
		desactivarBotonesPorDaño();
		ActualizarValoresPartesGUI();
		
		
		// On the remote the opponent is the host, so both clients make the same round id.
		if (combateScriptable.QueSoyEnCombate == QueSoy.Remote)
		{
			combateScriptable.playerHost	= GameManager.Instance.infoContrincante.usuario.nick;
			combateScriptable.playerRemoto	= GameManager.Instance.infoUsuario.usuario.nick;
		}
		else
		{
			combateScriptable.playerHost	= GameManager.Instance.infoUsuario.usuario.nick;
			combateScriptable.playerRemoto	= GameManager.Instance.infoContrincante.usuario.nick;
		}
		// The round id exists before EnvioSecuencias creates the row, in training as online.
		combateScriptable.GenerarIdAsalto();
		
		// Giving up is offered only from the second round onward.
		if (combateScriptable.asalto == 0)
		{
			botonAbandono.SetActive(false);
		}

	}

	void Update()
	{
		// Clamps the slot index after the last pick. At 6 the Ataque and Parte methods match no
		// slot, so further clicks do nothing.
		if (faseDeSeleccion > 6)
			faseDeSeleccion = 6;
	}


	//Cambia nueva Posicion y si es la anterior completa lo pasa a true o en caso de estar en modo edicion a false
	public void ComprobarModoEdicion()
	{
		MarcoBotonoes[faseDeSeleccion].enabled = false;
		if (! modoEdicion)
		{
			faseDeSeleccion ++;
		}
		if (modoEdicion) 
		{
			modoEdicion = false;
			faseDeSeleccion = faseDeSeleccionAntesDeEdicion;
		}
	}

	/// <summary>
	/// Head attack. Ataque2 is arms and Ataque3 is legs, using attack values 1 and 2. The slot
	/// being filled depends on the even phase 0, 2 or 4.
	/// </summary>
	public void Ataque1()
	{
		if (faseDeSeleccion==0)
		{
			//El parte_robot podra atacar o defender con las partes en el array de enumeracion que pretendemos en este caso ataque cabeza y defensa cabeza
			secuencia1[0] = parte_robot.cabeza;

			ataqueSecuencia1 = GameManager.Instance.infoUsuario.robot.ataque[0];
			
			secuencia1Button[0].image.sprite = IconoAtaqueCabeza;
			// The tag marks the slot as filled. CambiarSeleccion only lets the player re-edit
			// slots carrying it.
			secuencia1Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==2)
		{
			secuencia2[0] = parte_robot.cabeza;
			
			ataqueSecuencia2 = GameManager.Instance.infoUsuario.robot.ataque[0];
			
			secuencia2Button[0].image.sprite = IconoAtaqueCabeza;
			secuencia2Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==4)
		{
			secuencia3[0] = parte_robot.cabeza;
			
			ataqueSecuencia3 = GameManager.Instance.infoUsuario.robot.ataque[0];
			
			secuencia3Button[0].image.sprite = IconoAtaqueCabeza;
			secuencia3Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}
	public void Ataque2()
	{
		if (faseDeSeleccion==0)
		{
			secuencia1[0] = parte_robot.brazos;
			
			ataqueSecuencia1 = GameManager.Instance.infoUsuario.robot.ataque[1];
			
			secuencia1Button[0].image.sprite = IconoAtaqueBrazos;
			secuencia1Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==2)
		{
			secuencia2[0] = parte_robot.brazos;
			
			ataqueSecuencia2 = GameManager.Instance.infoUsuario.robot.ataque[1];
			
			secuencia2Button[0].image.sprite = IconoAtaqueBrazos;
			secuencia2Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==4)
		{
			secuencia3[0] = parte_robot.brazos;
			
			ataqueSecuencia3 = GameManager.Instance.infoUsuario.robot.ataque[1];
			
			secuencia3Button[0].image.sprite = IconoAtaqueBrazos;
			secuencia3Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}
	public void Ataque3()
	{
		if (faseDeSeleccion==0)
		{
			secuencia1[0] = parte_robot.piernas;
			
			ataqueSecuencia1 = GameManager.Instance.infoUsuario.robot.ataque[2];
			
			secuencia1Button[0].image.sprite = IconoAtaquePiernas;
			secuencia1Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==2)
		{
			secuencia2[0] = parte_robot.piernas;
			
			ataqueSecuencia2 = GameManager.Instance.infoUsuario.robot.ataque[2];
			
			secuencia2Button[0].image.sprite = IconoAtaquePiernas;
			secuencia2Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==4)
		{
			secuencia3[0] = parte_robot.piernas;
			
			ataqueSecuencia3 = GameManager.Instance.infoUsuario.robot.ataque[2];
			
			secuencia3Button[0].image.sprite = IconoAtaquePiernas;
			secuencia3Button[0].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}
	
	/// <summary>
	/// Head target. Parte2 is arms and Parte3 is legs. The slot being filled depends on the odd
	/// phase 1, 3 or 5. No strength is stored for a target.
	/// </summary>
	public void Parte1()
	{
		if (faseDeSeleccion==1)
		{
			//la segunda posicion del array siempre es la de defensa o la de ataque son 3 el con que ataques y las tres siguientes el que tiene que ataca
			secuencia1[1] = parte_robot.cabeza;
			
			secuencia1Button[1].image.sprite = IconoDefensaCabeza;
			secuencia1Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==3)
		{
			secuencia2[1] = parte_robot.cabeza;
			
			secuencia2Button[1].image.sprite = IconoDefensaCabeza;
			secuencia2Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==5)
		{
			secuencia3[1] = parte_robot.cabeza;
			
			secuencia3Button[1].image.sprite = IconoDefensaCabeza;
			secuencia3Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}
	public void Parte2()
	{
		if (faseDeSeleccion==1)
		{
			secuencia1[1] = parte_robot.brazos;
			
			secuencia1Button[1].image.sprite = IconoDefensaBrazos;
			secuencia1Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==3)
		{
			secuencia2[1] = parte_robot.brazos;
			
			secuencia2Button[1].image.sprite = IconoDefensaBrazos;
			secuencia2Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==5)
		{
			secuencia3[1] = parte_robot.brazos;
			
			secuencia3Button[1].image.sprite = IconoDefensaBrazos;
			secuencia3Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}
	public void Parte3()
	{
		if (faseDeSeleccion==1)
		{
			secuencia1[1] = parte_robot.piernas;
			
			secuencia1Button[1].image.sprite = IconoDefensaPiernas;
			secuencia1Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==3)
		{
			secuencia2[1] = parte_robot.piernas;
			
			secuencia2Button[1].image.sprite = IconoDefensaPiernas;
			secuencia2Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
			return;
		}
		if (faseDeSeleccion==5)
		{
			secuencia3[1] = parte_robot.piernas;
			
			secuencia3Button[1].image.sprite = IconoDefensaPiernas;
			secuencia3Button[1].gameObject.tag = "SlotSecuenciaAtaqueRellenado";
			ComprobarModoEdicion();
		}
	}

	/// <summary>
	/// Called with the slot index 0 to 5. Empty slots are ignored, so the player cannot jump ahead
	/// of the sequence.
	/// </summary>
	public void CambiarSeleccion(int num)
	{

		if (SecuenciaIndividual[num].tag == "SlotSecuenciaAtaqueRellenado")
		{
			// Another slot picked while editing keeps the phase to go back to and unlights the first.
			if (modoEdicion)
				MarcoBotonoes[faseDeSeleccion].enabled = false;
			else
				faseDeSeleccionAntesDeEdicion = faseDeSeleccion;
			MarcoBotonoes[num].enabled = true;
			faseDeSeleccion = num;
			modoEdicion = true;
		}
	}

	//si faseDeSeleccion > 5 a llegado al final del combate y copia los datos para enviarlos lego
	//si estamos en entrenamilmiento se generan los ataques de la IA
	public void CopiarDatosAlScriptable()
	{
		#region Bucle de las secuancias del usuario y de la IA
		// The player's picks are copied only once faseDeSeleccion passes 5, with the third target
		// picked. Before that, only the AI picks are generated.
		if (faseDeSeleccion > 5) 
		{
			
			combateScriptable.secuenciaCombate.jugadorLocal[0].con_que_ataco 	= secuencia1[0];
			combateScriptable.secuenciaCombate.jugadorLocal[0].que_ataco		= secuencia1[1];
			combateScriptable.secuenciaCombate.jugadorLocal[0].fuerzaAtaque 	= (int)ataqueSecuencia1;
			combateScriptable.secuenciaCombate.jugadorLocal[1].con_que_ataco 	= secuencia2[0];
			combateScriptable.secuenciaCombate.jugadorLocal[1].que_ataco 		= secuencia2[1];
			combateScriptable.secuenciaCombate.jugadorLocal[1].fuerzaAtaque 	= (int)ataqueSecuencia2;
			combateScriptable.secuenciaCombate.jugadorLocal[2].con_que_ataco 	= secuencia3[0];
			combateScriptable.secuenciaCombate.jugadorLocal[2].que_ataco 		= secuencia3[1];
			combateScriptable.secuenciaCombate.jugadorLocal[2].fuerzaAtaque 	= (int)ataqueSecuencia3;
		}
		if (combateScriptable.combateEntrenamiento)
		{
			GenerarAtaquesIA();
		}
		#endregion
	}

	/// <summary>
	/// The "Def" label shows the part's current life, not a separate defence value.
	/// </summary>
	public void ActualizarValoresPartesGUI()
	{
		infoCabezaPlayer [0].text = "Ata: " + GameManager.Instance.infoUsuario.robot.ataque[0];
		infoCabezaPlayer [1].text = "Def: " + GameManager.Instance.infoUsuario.robot.vidaAhora[0];
		infoBrazosPlayer [0].text = "Ata: " + GameManager.Instance.infoUsuario.robot.ataque[1];
		infoBrazosPlayer [1].text = "Def: " + GameManager.Instance.infoUsuario.robot.vidaAhora[1];
		infoPiernasPlayer [0].text = "Ata: " + GameManager.Instance.infoUsuario.robot.ataque[2];
		infoPiernasPlayer [1].text = "Def: " + GameManager.Instance.infoUsuario.robot.vidaAhora[2];
		
		infoCabezaEnemigo [0].text = "Ata: " + GameManager.Instance.infoContrincante.robot.ataque[0];
		infoCabezaEnemigo [1].text = "Def: " + GameManager.Instance.infoContrincante.robot.vidaAhora[0];
		infoBrazosEnemigo [0].text = "Ata: " + GameManager.Instance.infoContrincante.robot.ataque[1];
		infoBrazosEnemigo [1].text = "Def: " + GameManager.Instance.infoContrincante.robot.vidaAhora[1];
		infoPiernasEnemigo [0].text = "Ata: " + GameManager.Instance.infoContrincante.robot.ataque[2];
		infoPiernasEnemigo [1].text = "Def: " + GameManager.Instance.infoContrincante.robot.vidaAhora[2];
	}

	/// <summary>
	/// Each enemy part copies a random one of the player's parts and adds an offset of -6 to +6.
	/// Random.Range(0,13) gives 0..12, and rango/2 is 6. For example, a player value of 20 becomes
	/// 14..26.
	/// </summary>
	private void GenerarDatosIA()
	{
		int rango = 13;
		
		for (int i = 0; i < GameManager.Instance.infoUsuario.robot.ataque.Length; i++)
		{
			// The loop length comes from the player's array, so the enemy arrays must be at least
			// as long.
			GameManager.Instance.infoContrincante.robot.ataque [i] = GameManager.Instance.infoUsuario.robot.ataque [Random.Range (0, 3)] + Random.Range (0, rango) - rango / 2;
			GameManager.Instance.infoContrincante.robot.vidaAhora [i] = GameManager.Instance.infoUsuario.robot.vidaAhora [Random.Range (0, 3)] + Random.Range (0, rango) - rango / 2;
			GameManager.Instance.infoContrincante.robot.vidaMaxima [i] = GameManager.Instance.infoContrincante.robot.vidaAhora [i];
		}
		
		// Must stay below the number of robot models, because ActivarRobot indexes robotsEnemy
		// with it.
		GameManager.Instance.infoContrincante.robot.skinId = Random.Range (0, 3);
	}
	/// <summary>
	/// Keeps rolling until each remote slot gets a pick whose attacking part and target part are
	/// both active. It stops when either robot is no longer alive, and then the battle ends the
	/// fight. The give-up decision is made once a round.
	/// </summary>
	private void GenerarAtaquesIA()
	{
		int i = 0;
		while(i < combateScriptable.secuenciaCombate.jugadorRemoto.Length
			&& GameManager.Instance.infoContrincante.ElRobotEstaVivo() && GameManager.Instance.infoUsuario.ElRobotEstaVivo())
		{
			seleccion_ataque ataque = RandomSeleccion(GameManager.Instance.infoContrincante);
			
			if (GameManager.Instance.infoContrincante.ParteActiva(ataque.con_que_ataco) && GameManager.Instance.infoUsuario.ParteActiva(ataque.que_ataco))
			{
				combateScriptable.secuenciaCombate.jugadorRemoto[i] = ataque;
				i++;
			}
		}
		if (asaltoDecisionIA != combateScriptable.asalto)
		{
			asaltoDecisionIA = combateScriptable.asalto;
			DescidirAbandonoIA();
		}
	}
	/// <summary>
	/// One broken part gives a 20% chance to give up, two give 50%. Total life at or below 30% of
	/// maximum adds 15%. For example, 25/100 life with one part broken gives 0.35.
	/// </summary>
	private void DescidirAbandonoIA()
	{
		int partesRotas = 0;
		float todaSuVida = 0;
		float todaSuVidaMaxima = 0;
		
		for (int i = 0; i < 3; i++)
		{
			todaSuVida += GameManager.Instance.infoContrincante.robot.vidaAhora[i];
			todaSuVidaMaxima += GameManager.Instance.infoContrincante.robot.vidaMaxima[i];
			
			// Three broken parts leave the chance at 0 plus the low-life bonus only.
			if (GameManager.Instance.infoContrincante.robot.vidaAhora[i] <= 0) partesRotas ++;
		}
		
		
		float probalidadAbandonoEnTanto100 = 0;
		
		if (partesRotas == 1) probalidadAbandonoEnTanto100 = 0.2f;
		else if (partesRotas == 2) probalidadAbandonoEnTanto100 = 0.5f;
		
		if (((todaSuVida/todaSuVidaMaxima) * 100) <= 30) probalidadAbandonoEnTanto100 += 0.15f;
		
		if (Random.Range(0.0f, 1.0f) < probalidadAbandonoEnTanto100) combateScriptable.enemigoAbandona = true;
	}
	
	/// <summary>
	/// Picks the attacking part and the target uniformly and independently. The strength is taken
	/// from the attacking part of deQuien.
	/// </summary>
	private seleccion_ataque RandomSeleccion(InformacionUsuario deQuien)
	{
		int rand1 = Random.Range(0, 3);
		int rand2 = Random.Range(0, 3);
		
		seleccion_ataque seleccion = new seleccion_ataque();
		
		seleccion.fuerzaAtaque = (int)deQuien.robot.ataque[rand1];
		
		switch(rand1){
			
		case 0 : seleccion.con_que_ataco = parte_robot.cabeza; 	break;
		case 1 : seleccion.con_que_ataco = parte_robot.brazos; 	break;
		case 2 : seleccion.con_que_ataco = parte_robot.piernas; break;
			
		}
		switch(rand2){
			
		case 0 : seleccion.que_ataco = parte_robot.cabeza; 		break;
		case 1 : seleccion.que_ataco = parte_robot.brazos; 		break;
		case 2 : seleccion.que_ataco = parte_robot.piernas;		break;
			
		}
		
		return seleccion;
	}
	
	// Abandona solo el usuario
	public void Abandonar()
	{
		combateScriptable.playerAbandona = true;
	}
	
	
	//activar y desactivar robots
	public void ActivarRobot()
	{
		// Hides all three models first so that only the skins in use stay visible. skinId must be
		// 0 to 2.
		for (int i = 0; i < 3; i++)
		{
			robotsUser [i].SetActive (false);
			robotsEnemy[i].SetActive(false);
		}
		robotsUser [GameManager.Instance.infoUsuario.robot.skinId].SetActive (true);
		robotsEnemy [GameManager.Instance.infoContrincante.robot.skinId].SetActive (true);
	}
	/// <summary>
	/// Broken parts are disabled for both robots. botonesDesabilitados is indexed by part, so it
	/// needs three sprites. An opponent loaded after Start gets its active parts' buttons back.
	/// </summary>
	public void desactivarBotonesPorDaño()
	{
		for (int i = 0; i < 3; i++)
		{
			if (GameManager.Instance.infoUsuario.robot.vidaAhora [i] <= 0)
			{
				botonesPlayer [i].GetComponent<Button> ().enabled = false;
				botonesPlayer [i].GetComponent<Image> ().sprite = botonesDesabilitados [i];
			}
			if (GameManager.Instance.infoContrincante.robot.vidaAhora [i] <= 0) 
			{
				botonesEnemy [i].GetComponent<Button> ().enabled = false;
				botonesEnemy [i].GetComponent<Image> ().sprite = botonesDesabilitados [i];
			}
			else if (!botonesEnemy [i].GetComponent<Button> ().enabled)
			{
				botonesEnemy [i].GetComponent<Button> ().enabled = true;
				botonesEnemy [i].GetComponent<Image> ().sprite = spritesBotonesEnemy [i];
			}
		}
	}
}
