/*
 * Serializable tallies of matches won, lost and won perfectly.
 */
using System;


[Serializable]
public struct DatosPartida
{
    public int ganadas;
    public int perdidas;
    public int perfectas;
}
