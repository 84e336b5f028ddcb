/*
 * Runs one round of a fight as a per-frame state machine over estadoCombate. It waits until Parse
 * reports both sequences confirmed, then plays each attack of the shared CombateScriptable through
 * a coroutine that resets positions, animates, scores and applies damage. The coroutine sets
 * reproduciendoSecuencia at once, so Update idles while it runs. It sets secuenciaFinalizada at
 * the end, so the next Update advances secuenciaActual. Win, loss and draw states pay credits
 * once, switch to finDelCombate and schedule the Upgrades scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;
using System.Collections;

public class BattleManager : MonoBehaviour
{
	public enum EstadoCombate{
		cargandoDatos,
		mensajeComienzo,
		reproduciendoSecuencia,
		secuenciaFinalizada,
		ganaJugadorLocal,
		ganaJugadorEnemigo,
		hayEmpate,
		finDelAsalto,
		finDelCombate
	}
	public EstadoCombate estadoCombate;
	public CombateScriptable datosDeCombate;
	public GameObject[] prefabsRobots = new GameObject[3];
	public Transform[] posicionesRobots = new Transform[2];
	public MovimientoCamara movCamara;
	public RobotBatallaControl robotControl;

	/// <summary>
	/// True puts the host under posicionesRobots[1] and the enemy under [0].
	/// </summary>
	public bool hostEnPosicionDerecha = false; 

	public Text nombreJ1;

	public Text nombreJ2;

	public Animator animText;

	public Text infoText;

	public int pausa1;
	public int pausa2;
	public int pausa3;
	public bool hoster;
	public bool enemy;
	void Awake()
	{
		hoster = false;
		enemy = false;
		// Builds the round id in Awake from the player names and the time and date stored in the
		// CombateScriptable.
		datosDeCombate.GenerarIdAsalto();
	}
	void inizializarRobot(int modeloRobot,Transform padre,DatosRobot datosRobot)
	{
		// The skin id indexes prefabsRobots directly, so it must lie within the array (0..2 by
		// default). Reparenting and zeroing the local transform seat the robot exactly on its
		// anchor.
		GameObject robotInicializado = Instantiate(prefabsRobots[modeloRobot]) as GameObject;
		robotInicializado.transform.parent = padre;
		robotInicializado.transform.localPosition = Vector3.zero;
		robotInicializado.transform.localScale = Vector3.one;
		robotInicializado.transform.localRotation = Quaternion.identity;

		robotInicializado.GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;
	}

	/// <summary>
	/// Index of the attack being played. It grows in secuenciaFinalizada, and the round ends once
	/// it reaches cantidadSecuencias.
	/// </summary>
	int secuenciaActual = 0;
	int cantidadSecuencias;
	bool finAsaltoContado = false;

	void Start()
	{
		// The attack count comes from the shared data, not from the lengths of the sequence
		// arrays.
		cantidadSecuencias = datosDeCombate.secuenciaCombate.numero_ataques;

		Transform hostTransformParent = hostEnPosicionDerecha ? posicionesRobots[1] : posicionesRobots[0],
		enemyTransformParent = hostEnPosicionDerecha ? posicionesRobots[0] : posicionesRobots[1];

		hostTransformParent.gameObject.name = "Host";
		enemyTransformParent.gameObject.name = "Enemy";

		int modeloRobot1 = GameManager.Instance.infoUsuario.robot.skinId;
		int modeloRobot2 = GameManager.Instance.infoContrincante.robot.skinId;
	
		// Both branches make the same calls; the ternary above has already chosen which anchor the
		// host robot lands on.
		if(hostEnPosicionDerecha)
		{
			inizializarRobot(modeloRobot1, hostTransformParent, GameManager.Instance.infoUsuario.robot);
			inizializarRobot(modeloRobot2, enemyTransformParent, GameManager.Instance.infoContrincante.robot);

		}else{
			inizializarRobot(modeloRobot1,hostTransformParent,GameManager.Instance.infoUsuario.robot);
			inizializarRobot(modeloRobot2,enemyTransformParent,GameManager.Instance.infoContrincante.robot);
		}
				
		infoText.text = string.Empty;
	}
	void Update()
	{
		
		switch (estadoCombate) 
		{
		case EstadoCombate.cargandoDatos: 
			// Keeps querying Parse every frame until the callback has seen both sides confirmed;
			// in training only the player confirms, as the AI has no client.
			if(!hoster || (!enemy && !datosDeCombate.combateEntrenamiento))
			{
				LosDosHanAceptado();
			}else
			{
				estadoCombate = EstadoCombate.mensajeComienzo;
			}
			break;
		case EstadoCombate.mensajeComienzo:
			// Checked before the names are shown, so a fight already decided by destroyed robots
			// or an abandonment ends without playing a round.
			if(ComprobarFinDeCombate())
			{
				break;
			}
			nombreJ1.text = GameManager.Instance.infoUsuario.robot.nombreRobot;
			nombreJ2.text = GameManager.Instance.infoContrincante.robot.nombreRobot;
			animText.SetTrigger("Animate");
			// A coroutine runs up to its first yield inside StartCoroutine, so the state is
			// already reproduciendoSecuencia and this case runs once.
			StartCoroutine("IniciarSecuencia");
			break;
		case EstadoCombate.secuenciaFinalizada:
			if(ComprobarFinDeCombate())
			{
				break;
			}

			// With cantidadSecuencias 3, attacks 0, 1 and 2 play, then secuenciaActual becomes 3
			// and the round moves to finDelAsalto.
			secuenciaActual ++;
			if(secuenciaActual < cantidadSecuencias)
			{
				StartCoroutine("IniciarSecuencia");
			}else
			{
				estadoCombate = EstadoCombate.finDelAsalto;
			}
			break;
		case EstadoCombate.finDelAsalto:

			infoText.text = "¡Fin del Asalto! \n Cargando...";
			// finDelAsalto is never left in this class: finAsaltoContado keeps the round from being
			// counted and the load from being scheduled again on the frames until the scene loads.
			if(!finAsaltoContado)
			{
				datosDeCombate.asalto++;
				Invoke("IrAPrecombate",pausa3);
				finAsaltoContado = true;
			}
			break;
		case EstadoCombate.ganaJugadorLocal:		

			// The state leaves this case in the same frame, so the reset, the conclusion
			// animation, the credit award and the scheduled scene load each happen once.
			robotControl.ResetPosiciones();
			estadoCombate = EstadoCombate.finDelCombate;
			robotControl.conclusionBatalla(0);	
			PremiosFinDeCombate(1);

			// A win or loss shows its result for pausa3 + pausa2 seconds, unless a touch in
			// finDelCombate loads Upgrades sooner.
			Invoke("IrAUpgrades",pausa3 + pausa2);

			break;
		case EstadoCombate.ganaJugadorEnemigo:	

			robotControl.ResetPosiciones();
			estadoCombate = EstadoCombate.finDelCombate;
			robotControl.conclusionBatalla(1);
			PremiosFinDeCombate(2);
			
			Invoke("IrAUpgrades",pausa3 + pausa2);
			break;
		case EstadoCombate.hayEmpate:

			robotControl.ResetPosiciones();
			estadoCombate = EstadoCombate.finDelCombate;
			robotControl.conclusionBatalla(2);
			// Any value other than 1 or 2 pays the draw.
			PremiosFinDeCombate(0);
			// A draw waits only pausa3 seconds.
			Invoke("IrAUpgrades",pausa3);
			break;
		case EstadoCombate.finDelCombate:
			//Para volver al frontend
			if (Input.touchCount > 0) {
				IrAUpgrades ();
				break;
			}
			break;
		}
	}
	//Control de estado del asalto para ambos jugadores
	public void LosDosHanAceptado()
	{
			
		// Fetches the battle row by idBatalla and copies both confirmation flags. The callback
		// runs when the task completes, so Update sees the new flags some frames later. Each frame
		// spent in cargandoDatos sends a fresh query.
		ParseQuery<ParseObject> query = ParseObject.GetQuery("Batallas");
		query.GetAsync (datosDeCombate.idBatalla).ContinueWith(t =>{

			ParseObject batalla =t.Result;
			this.enemy = batalla.Get <bool>("secuenciaConfirmadaEnemy");
			this.hoster = batalla.Get <bool>("secuenciaConfirmadaHost");
		});

	}

	void IrAPrecombate()
	{
		// The round counter in the shared CombateScriptable was already raised, so the pre-combat
		// scene sees the next round.
		Application.LoadLevel("EscenaPreCombate");
	}
	void IrAUpgrades()
	{
		Application.LoadLevel("Upgrades");
	}

	IEnumerator IniciarSecuencia()
	{
		estadoCombate = EstadoCombate.reproduciendoSecuencia;
		// Attacks are shown counting from 1, so index 0 reads "Ataque 1".
		infoText.text = "Ataque " + (secuenciaActual + 1).ToString();

		robotControl.ResetPosiciones();
		yield return new WaitForSeconds(pausa1);
		// Timing per attack: reset, wait pausa1, animate, wait pausa2, score and apply damage,
		// wait pausa3, then hand back to Update.
		IniciarAnimaciones();
		yield return new WaitForSeconds(pausa2);
		ComprobarGanador();
		yield return new WaitForSeconds(pausa3);
		FinalSecuencia();
	}

	void IniciarAnimaciones()
	{
		// Each robot animates only if its attacking part is still active; GetGanadorSecuencia uses
		// the same activity test when scoring.
		seleccion_ataque atqSecuencia = datosDeCombate.secuenciaCombate.jugadorLocal[secuenciaActual];
		if(GameManager.Instance.infoUsuario.ParteActiva(atqSecuencia.con_que_ataco))
		{
			robotControl.IniciarAnimacionAtaque(atqSecuencia,true,secuenciaActual);
		}
		atqSecuencia = datosDeCombate.secuenciaCombate.jugadorRemoto[secuenciaActual];
		if(GameManager.Instance.infoContrincante.ParteActiva(atqSecuencia.con_que_ataco))
		{
			robotControl.IniciarAnimacionAtaque(atqSecuencia,false,secuenciaActual);
		}
	}

	void ComprobarGanador()
	{
		// 1 means the local player won this attack, 2 the remote player and 0 a draw. For 0,
		// GetFuerzaAtaque reads the remote entry, but that value goes unused.
		int ganadorSecuencia = datosDeCombate.GetGanadorSecuencia(secuenciaActual);
	
		int fuerzaDanio = datosDeCombate.GetFuerzaAtaque(ganadorSecuencia,secuenciaActual);
		if(ganadorSecuencia == 1)
		{
			// Damage lands on the part the winner targeted (que_ataco), on the loser's robot.
			parte_robot parteAtacada = datosDeCombate.secuenciaCombate.jugadorLocal[secuenciaActual].que_ataco;
			MostrarInformacionAtaque(GameManager.Instance.infoUsuario.robot.nombreRobot,fuerzaDanio,parteAtacada);
			GameManager.Instance.infoContrincante.AplicarDaño(parteAtacada,fuerzaDanio);

		}else if(ganadorSecuencia == 2)
		{
			parte_robot parteAtacada = datosDeCombate.secuenciaCombate.jugadorRemoto[secuenciaActual].que_ataco;
			MostrarInformacionAtaque(GameManager.Instance.infoContrincante.robot.nombreRobot,fuerzaDanio,parteAtacada);
			GameManager.Instance.infoUsuario.AplicarDaño(parteAtacada,fuerzaDanio);
	
		}else
		{
			infoText.text = "¡Empate!\n Nadie recibe daño";
		
			// On a draw both robots play the hit reaction and neither takes damage.
			robotControl.robot2Animator.SetTrigger("Impacto");
			robotControl.robot1Animator.SetTrigger("Impacto");
		
		}
	}

	void MostrarInformacionAtaque(string robotGanador,int daño,parte_robot parteAtacada)
	{
		infoText.text = "Gana: " + robotGanador + "\n Daño : " +daño.ToString() + " / Sobre: " + parteAtacada.ToString();
	}
	
	void FinalSecuencia()
	{
		infoText.text = string.Empty;
		estadoCombate = EstadoCombate.secuenciaFinalizada;
	}

	/// <summary>
	/// Credits: a win pays 300, or 100 in training; a loss pays 70 or 20; any other value pays the
	/// draw, 150 or 50.
	/// </summary>
	void PremiosFinDeCombate(int ganador)
	{
		int premio = 0; 

		if(ganador == 1)
		{
			if(!datosDeCombate.combateEntrenamiento)
			{
				premio = 300;
			}else
			{
				premio = 100;
			}
			infoText.text = "¡ERES EL VENCEDOR! " + "\n" + "Ganas " + premio.ToString() + " creditos.";

		}else if(ganador == 2)
		{
			if(!datosDeCombate.combateEntrenamiento)
			{
				premio = 70;
			}else
			{
				premio = 20;
			}
			infoText.text = "Has perdido... " + "\n" + "Recibes " + premio.ToString() + " creditos.";

		}else
		{
			if(!datosDeCombate.combateEntrenamiento)
			{
				premio = 150;
			}else
			{
				premio = 50;
			}
			infoText.text = "Hay Empate... " + "\n" + "Recibes " + premio.ToString() + " creditos.";

		}

		GameManager.Instance.infoUsuario.monetizacion.actuales += premio;
	}

	/// <summary>
	/// Writes the host's three attacks as SecToStr text, such as brazos-cabeza:12, plus the host
	/// confirmation flag. Setting ObjectId makes SaveAsync target that existing Batallas row.
	/// </summary>
	void EnviarDatosDeCombate()
	{

		if(datosDeCombate.secuenciaConfirmadaHost)
		{
			var gameScore =new ParseObject("Batallas");
			gameScore.ObjectId = datosDeCombate.idBatalla;
			gameScore["secHost1"] = datosDeCombate.SecToStr(1,0);
			gameScore["secHost2"] = datosDeCombate.SecToStr(1,1);
			gameScore["secHost3"] = datosDeCombate.SecToStr(1,2);
			gameScore["secuenciaConfirmadaHost"] = datosDeCombate.secuenciaConfirmadaHost;
			
			gameScore.SaveAsync();
		}
	}



	/// <summary>
	/// Takes the newest Batallas row with this idCustom and stores its ObjectId as idBatalla. On
	/// failure it logs the error and leaves idBatalla unchanged.
	/// </summary>
	public void ObtenerId(string idCustom)
	{
		var query = ParseObject.GetQuery("Batallas").WhereEqualTo("idCustom",idCustom).OrderByDescending("createdAt");
		query.FirstAsync().ContinueWith(t =>{
			if(t.IsFaulted)
			{
				Debug.LogError("No se encontro la batalla " + idCustom + ": " + t.Exception.InnerException.Message);
				return;
			}
			var batalla =t.Result;
			
			
			datosDeCombate.idBatalla = batalla.ObjectId;
			Debug.Log("La id de la batalla es   " + datosDeCombate.idBatalla);
		});

	}

	/// <summary>
	/// Destroyed robots are checked before abandonment, so a robot loss decides the fight even if a
	/// player has left. If both robots are destroyed and nobody abandoned, the method returns
	/// false.
	/// </summary>
	bool ComprobarFinDeCombate()
	{
		bool miRobotVivo = GameManager.Instance.infoUsuario.ElRobotEstaVivo();
		bool robotEnemigoVivo = GameManager.Instance.infoContrincante.ElRobotEstaVivo();

		if(!miRobotVivo && robotEnemigoVivo)
		{
			estadoCombate = EstadoCombate.ganaJugadorEnemigo;
			return true;
		}
		if(miRobotVivo && !robotEnemigoVivo)
		{
			estadoCombate = EstadoCombate.ganaJugadorLocal;
			return true;
		}


		
		if(datosDeCombate.enemigoAbandona && !datosDeCombate.playerAbandona)
		{
			estadoCombate = EstadoCombate.ganaJugadorLocal;
			return true;
		}
		if (!datosDeCombate.enemigoAbandona && datosDeCombate.playerAbandona)
		{
			estadoCombate = EstadoCombate.ganaJugadorEnemigo;
			return true;
		}
		if(datosDeCombate.enemigoAbandona && datosDeCombate.playerAbandona)
		{
			estadoCombate = EstadoCombate.hayEmpate;
			return true;
		}


		return false;
	}



}
