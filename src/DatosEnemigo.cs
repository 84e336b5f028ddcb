/*
 * Builds an opponent's combat figures from two sources: a Parse "Usuario" record fetched by id and
 * a local robot text file named after that record's robot. ObtenerDatosDelEnemigo starts the
 * fetch, and once nombreRobot is set the next Update reads the robot file. InterpretarDatos then
 * combines both sets into the interpreted fields, and contador keeps this from running more than
 * once per component.
 */
using System.IO;
using System.Globalization;
using UnityEngine;
using Parse;
public class DatosEnemigo : MonoBehaviour
{

	[Header ("NOMBRES")]
	public string nombreUsuario;
	public string nombreRobot;

	[Header ("DATOS INTERPRETADOS")]
	//LEIDO DEL LOCAL Y SERVIDOR PARA CALCULAR.
	public float ataqueInterpretado1;
	public float ataqueInterpretado2;
	public float ataqueInterpretado3;
	public float vidaActual1Interpretada;
	public float vidaActual2Interpretada;
	public float vidaActual3Interpretada;
	public float vidaTotal1Interpretada;
	public float vidaTotal2Interpretada;
	public float vidaTotal3Interpretada;

	//LEIDO DEL USER Y SE SELECCIONA EN CONCRETO PARA VIDA, PARA ATAQUE SON LOS MISMOS
	[Header ("DATOS USUARIO ENEMIGO")]
	public float vidaActualEnemyP1 ;
	public float vidaActualEnemyP2 ;
	public float vidaActualEnemyP3 ;
	public float vidaTotalEnemyP1 ;
	public float vidaTotalEnemyP2 ;
	public float vidaTotalEnemyP3 ;
	public float stat1AtaqueEnemy;
	public float stat2AtaqueEnemy;
	public float stat3AtaqueEnemy;

	//LEIDO DEL ROBOT Y COMPARTIDO PARA VIDA, NO PARA ATAQUE.
	[Header ("DATOS ROBOT ENEMIGO")]
	public float stat1AtaqueRobotEnemy;
	public float stat2AtaqueRobotEnemy;
	public float stat3AtaqueRobotEnemy;
	public float stat1DefensaRobotEnemy;
	public float stat2DefensaRobotEnemy;
	public float stat3DefensaRobotEnemy;

	public	string [] limpiado1;
	public	string [] limpiado2;

	/// <summary>
	/// Zero until the opponent has been loaded; Update raises it to one so the file read and the
	/// combination run a single time.
	/// </summary>
	public int contador;

	private void Start ()
	{
		contador = 0;
	}

	private void Update ()
	{
		// Nothing is loaded while nombreRobot is empty, so the file is read only after a fetch has
		// supplied a name; LeerRobot must come before InterpretarDatos, which sums the robot stats
		// that LeerRobot fills.
		if (nombreRobot != string.Empty && contador == 0) {
			LeerRobot (nombreRobot);
			Debug.Log ("LECTURA");
			InterpretarDatos ();
			Debug.Log ("INTERPRETAR DATOS");
			contador++;
		}
	}

	public void ObtenerDatosDelEnemigo (string id)
	{
		var query = ParseObject.GetQuery ("Usuario");

		// These fields are filled only when the query completes, after this method has returned.
		// nombreRobot goes last: Update takes it as the sign that the stats are in.
		query.GetAsync (id).ContinueWith (t =>
				{
					// On failure the fields keep their previous values and nombreRobot is not
					// assigned, so Update does not go on to load the robot.
					if (t.IsFaulted) {
						Debug.LogError ("No se pudo leer el enemigo " + id + ": " + t.Exception.InnerException.Message);
						return;
					}
					ParseObject usuarioSeleccionado = t.Result;
					nombreUsuario = usuarioSeleccionado.Get<string> ("User");
					vidaActualEnemyP1 = usuarioSeleccionado.Get<float> ("VidaActualP1");
					vidaActualEnemyP2 = usuarioSeleccionado.Get<float> ("VidaActualP2");
					vidaActualEnemyP3 = usuarioSeleccionado.Get<float> ("VidaActualP3");
					vidaTotalEnemyP1 = usuarioSeleccionado.Get<float> ("VidaTotalP1");
					vidaTotalEnemyP2 = usuarioSeleccionado.Get<float> ("VidaTotalP2");
					vidaTotalEnemyP3 = usuarioSeleccionado.Get<float> ("VidaTotalP3");
					stat1AtaqueEnemy = usuarioSeleccionado.Get<float> ("Stat1Ataque");
					stat2AtaqueEnemy = usuarioSeleccionado.Get<float> ("Stat2Ataque");
					stat3AtaqueEnemy = usuarioSeleccionado.Get<float> ("Stat3Ataque");
					nombreRobot = usuarioSeleccionado.Get<string> ("RobotNombre");
				});
	}

	/// <summary>
	/// Uses the same quote-split layout as CargarRobots: indices 7 to 17 hold the three attack and
	/// three defence stats, and a missing file or fewer than 18 pieces throws.
	/// </summary>
	private void LeerRobot (string nombre)
	{
		using (StreamReader leerRobot = new StreamReader (GameManager.Instance.LocalPath + "/" + nombre + ".txt"))
		{
			string json = leerRobot.ReadToEnd (); //Leer guardado en txt
			limpiado1 = json.Split ('"');
			limpiado2 = json.Split ('*');
			stat1AtaqueRobotEnemy = float.Parse (limpiado1 [7], CultureInfo.InvariantCulture);
			stat2AtaqueRobotEnemy = float.Parse (limpiado1 [9], CultureInfo.InvariantCulture);
			stat3AtaqueRobotEnemy = float.Parse (limpiado1 [11], CultureInfo.InvariantCulture);
			stat1DefensaRobotEnemy = float.Parse (limpiado1 [13], CultureInfo.InvariantCulture);
			stat2DefensaRobotEnemy = float.Parse (limpiado1 [15], CultureInfo.InvariantCulture);
			stat3DefensaRobotEnemy = float.Parse (limpiado1 [17], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Each attack is the user's stat plus the robot's, e.g. 5 plus 3 gives 8; the current and
	/// total life values are copied from the user record unchanged.
	/// </summary>
	private void InterpretarDatos ()
	{
		ataqueInterpretado1 = stat1AtaqueEnemy + stat1AtaqueRobotEnemy;
		ataqueInterpretado2 = stat2AtaqueEnemy + stat2AtaqueRobotEnemy;
		ataqueInterpretado3 = stat3AtaqueEnemy + stat3AtaqueRobotEnemy;
		vidaActual1Interpretada = vidaActualEnemyP1;
		vidaActual2Interpretada = vidaActualEnemyP2;
		vidaActual3Interpretada = vidaActualEnemyP3;
		vidaTotal1Interpretada = vidaTotalEnemyP1;
		vidaTotal2Interpretada = vidaTotalEnemyP2;
		vidaTotal3Interpretada = vidaTotalEnemyP3;
	}
}
