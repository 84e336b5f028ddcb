/*
 * Looks up a localized text by key in a Multi.txt file. The language index is read from the game's
 * settings at Start and picks the Spanish or English string. The lookup method, the index and the
 * last result are static and shared by every instance.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class MultiLenguajeMaster : MonoBehaviour {

    public static List<string> castellanoValue = new List<string> { };
    public static List<string> castellanoKey = new List<string> { };

    public string[] limpiado1 = new string[] { };
    public string[] result = new string[] { };

    public string[] castellano = new string[] { };
    public string[] ingles = new string[] { };

    public static Dictionary<string, string> dicCastellano = new Dictionary<string, string>();
    public static Dictionary<string, string> dicIngles = new Dictionary<string, string>();

    // 0 para idioma Español
    // 1 para idioma inglés
    public static string texto;
    /// <summary>
    /// Stays 0 until some instance's Start copies the configured language in, so lookups made
    /// earlier use the Spanish column.
    /// </summary>
    public static int idioma;

    void Start()
    {
        idioma = GameManager.Instance.configuracion.idioma;
    }

    void Update()
    {
    }

    /// <summary>
    /// Reads the whole file on every call; the relative path resolves against the process working
    /// directory. The text after the first "-" + Campo is split on double quotes, so for a segment
    /// like : "Hola" "Hello", piece 1 is the Spanish text and piece 3 the English. A missing key
    /// throws on data[1]. An idioma other than 0 or 1 returns the previous call's result.
    /// </summary>
    public static string Idioma(string Campo)
    {
        using (StreamReader sr = new StreamReader("Multi.txt"))
        {
            string temp = sr.ReadToEnd();
            var delimitador1 = "-";

            var delimitador2 = delimitador1 + Campo;
            string[] delimitador = { delimitador2 };
            var data = temp.Split(delimitador, System.StringSplitOptions.None);

            if (idioma == 0)
            {
                string[] words = data[1].Split('"');
                Debug.Log(words[1]);
                texto = words[1];
            }
            else if (idioma == 1)
            {
                string[] words = data[1].Split('"');
                Debug.Log(words[3]);
                texto = words[3];
            }
        }
        return texto;
    }

}
