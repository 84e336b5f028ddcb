/*
 * Serializable counters for coins already used and coins currently held.
 */
using System;


[Serializable]
public struct DatosMonetizacion
{
    public int usadas;
    public int actuales;
}
