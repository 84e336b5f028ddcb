/*
 * Serializable robot record: id, skin, matchmaking rating, name, and per-part arrays of attack,
 * defence and life values, one entry per robot part.
 */
using System;


[Serializable]
public struct DatosRobot
{
    public string robotId;
    public int skinId;
    public float ratingMatchmaking;
    public string nombreRobot;
    public float[] ataque; 
    public float[] ataqueInterpretado;
    public float[] defensa;
    public float[] defensaInterpretada;
    public float[] vidaMaxima;
    public float[] vidaAhora;
    public float[] VidaInterpretada;
}
