/*
 * On start, splits a fixed attack string shaped like part-part:damage into attacking part, blocked
 * part and integer damage, then logs them.
 */
using UnityEngine;

public class PruebasLimpiado : MonoBehaviour {

    // Use this for initialization
    void Start() {
        Es("cabeza-brazos:20");
    }

    // Update is called once per frame
    void Update() {

    }


    private void Es(string secuencia)
    {
        string[] vector1 = secuencia.Split('-');
        // For "cabeza-brazos:20", vector1 is [cabeza, brazos:20] and vector2 is [brazos, 20].
        string[] vector2 = vector1[1].Split(':');

        string parteAtaco = vector1[0];
        string parteBloqueo = vector2[0];
        int danio = int.Parse(vector2[1]);

        Debug.Log("Ataco con la parte " + parteAtaco + " a la parte " + parteBloqueo + " Haciendo " + danio + " de daño");

    }
}
