public static class CONSTANTES
{
    #region Constantes
    public const byte MAXPLAYERSMATCHMAKING = 16; //Cantidad de jugadores que me quiero enfrentar, pero no puedo crear mas de 255 jugadores
    public const byte MAXPLAYERSVS = 2;
    /// <summary>
    /// AplicarDaño loops over PARTES, so it must not exceed InformacionUsuario.cantidadPartes.
    /// </summary>
    public const int PARTES = 3;
    public const int MAXMONEDAS = 300;
    public const int MONEDAS_TIEMPO = 10;
    #endregion
}
