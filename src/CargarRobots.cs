/*
 * Reads three robot definitions from text files under GameManager.Instance.LocalPath at start and
 * copies each one's id, name, prefab name and six stats into the matching group of inspector
 * fields. Start names each file and its slot, and LeerLocalDataRobot does the reading and parsing,
 * so each call overwrites limpiado1 and limpiado2 with the last file read.
 */
using System.IO;
using System.Globalization;
using UnityEngine;

public class CargarRobots : MonoBehaviour
{

	[Header("ROBOT 1")]
	public string idRobot1;
	public string nombre1;
	public string prefabName1;
	public float stat1AtaqueR1;
	public float stat2AtaqueR1;
	public float stat3AtaqueR1;
	public float stat1DefensaR1;
	public float stat2DefensaR1;
	public float stat3DefensaR1;

	[Header("ROBOT 2")]
	public string idRobot2;
	public string nombre2;
	public string prefabName2;
	public float stat1AtaqueR2;
	public float stat2AtaqueR2;
	public float stat3AtaqueR2;
	public float stat1DefensaR2;
	public float stat2DefensaR2;
	public float stat3DefensaR2;

	[Header("ROBOT 3")]
	public string idRobot3;
	public string nombre3;
	public string prefabName3;
	public float stat1AtaqueR3;
	public float stat2AtaqueR3;
	public float stat3AtaqueR3;
	public float stat1DefensaR3;
	public float stat2DefensaR3;
	public float stat3DefensaR3;

	[Header("PROCESADO DE TEXTO")]
	public string[] limpiado1;
	public string[] limpiado2;

	/// <summary>
	/// Slot numbers 1 to 3 pick which field group receives each file; a missing file or short
	/// content throws from that call and Start stops there, so the later files are not loaded.
	/// </summary>
	void Start () {
		LeerLocalDataRobot ("Crasher", 1);
		LeerLocalDataRobot ("Donk", 2);
		LeerLocalDataRobot ("Lighter", 3);
	}

	/// <summary>
	/// Splitting on double quotes puts each quoted piece at an odd index, so 1, 3 and 5 hold the
	/// text values and 7 through 17 the six stats in a fixed order; content with fewer than 18
	/// pieces throws IndexOutOfRangeException.
	/// </summary>
	void LeerLocalDataRobot (string nombreRobot, int cargarEnElLugarNumero){
		using (StreamReader leerRobot = new StreamReader (GameManager.Instance.LocalPath + "/" + nombreRobot + ".txt"))
		{
			string json = leerRobot.ReadToEnd(); //Leer guardado en txt
			limpiado1 = json.Split ('"');
			limpiado2 = json.Split ('*');
		}

		// A slot number other than 1, 2 or 3 still reads and splits the file but assigns nothing.
		switch (cargarEnElLugarNumero) {
		case 1:
			idRobot1 = limpiado1 [1];
			nombre1 = limpiado1 [3];
			prefabName1 = limpiado1 [5];
			// The files keep a decimal point whatever the device's culture, as TratamientoDeDatos writes them.
			stat1AtaqueR1 = float.Parse (limpiado1 [7], CultureInfo.InvariantCulture);
			stat2AtaqueR1 = float.Parse (limpiado1 [9], CultureInfo.InvariantCulture);
			stat3AtaqueR1 = float.Parse (limpiado1 [11], CultureInfo.InvariantCulture);
			stat1DefensaR1 = float.Parse (limpiado1 [13], CultureInfo.InvariantCulture);
			stat2DefensaR1 = float.Parse (limpiado1 [15], CultureInfo.InvariantCulture);
			stat3DefensaR1 = float.Parse (limpiado1 [17], CultureInfo.InvariantCulture);
			break;
		case 2:
			idRobot2 = limpiado1 [1];
			nombre2 = limpiado1 [3];
			prefabName2 = limpiado1 [5];
			stat1AtaqueR2 = float.Parse (limpiado1 [7], CultureInfo.InvariantCulture);
			stat2AtaqueR2 = float.Parse (limpiado1 [9], CultureInfo.InvariantCulture);
			stat3AtaqueR2 = float.Parse (limpiado1 [11], CultureInfo.InvariantCulture);
			stat1DefensaR2 = float.Parse (limpiado1 [13], CultureInfo.InvariantCulture);
			stat2DefensaR2 = float.Parse (limpiado1 [15], CultureInfo.InvariantCulture);
			stat3DefensaR2 = float.Parse (limpiado1 [17], CultureInfo.InvariantCulture);
			break;
		case 3:
			idRobot3 = limpiado1 [1];
			nombre3 = limpiado1 [3];
			prefabName3 = limpiado1 [5];
			stat1AtaqueR3 = float.Parse (limpiado1 [7], CultureInfo.InvariantCulture);
			stat2AtaqueR3 = float.Parse (limpiado1 [9], CultureInfo.InvariantCulture);
			stat3AtaqueR3 = float.Parse (limpiado1 [11], CultureInfo.InvariantCulture);
			stat1DefensaR3 = float.Parse (limpiado1 [13], CultureInfo.InvariantCulture);
			stat2DefensaR3 = float.Parse (limpiado1 [15], CultureInfo.InvariantCulture);
			stat3DefensaR3 = float.Parse (limpiado1 [17], CultureInfo.InvariantCulture);
			break;
		}
	}
}
