/*
 * Holds user settings as a Unity asset: audio on or off, effect and music volume, a language index
 * and a root folder.
 */
using UnityEngine;

[System.Serializable]
public class ConfiguracionScriptable : ScriptableObject {

    public bool audioOnOff;
    public float fxVolumen;
    public float musicVolumen;
    public int idioma;
    public string carpetaRaiz;

    public ConfiguracionScriptable()
    {
        audioOnOff = true;
        fxVolumen = 1.0f;
        musicVolumen = 1.0f;
        idioma = 0;
    }
}
