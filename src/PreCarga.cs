/*
 * On scene start, asks the database helper to download the robot files for three fixed object ids.
 */
using UnityEngine;

public class PreCarga : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameManager.Instance.tratamientosDB.DescargarFicheroDeRobot("cxySbqAXzs");
        GameManager.Instance.tratamientosDB.DescargarFicheroDeRobot("j13gCeeohD");
        GameManager.Instance.tratamientosDB.DescargarFicheroDeRobot("MpfhdFpM9d");


    }

}
