/*
 * On scene start, pulls current values from the scriptable data into the database helper, writes
 * them to the local file, then uploads them online under the helper's id.
 */
using UnityEngine;

public class RefrescarAlStart : MonoBehaviour {

    // Use this for initialization
    void Start() {
        RefreshYGuardado();
        Debug.Log("Refrescando Datos");
        Debug.Log("<=================================================");
    }

    public void RefreshYGuardado()
    {
        GameManager.Instance.tratamientosDB.RefreshDesdeScriptable();
        GameManager.Instance.tratamientosDB.EscribirFicheroLocal();
        GameManager.Instance.tratamientosDB.EscribirDataOnline(GameManager.Instance.tratamientosDB.id);
        Debug.Log("Refrescando y Guardando En Local");
        Debug.Log("Subiendo Datos a la nube");
    }
}
