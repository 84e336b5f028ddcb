/*
 * Serializable user record: id, nick, mail, save date and time, ban flag.
 */
using System;



[Serializable]
public struct DatosUsuario
{
    public string id;
    public string nick;
    public string mail;
    public DateTime fechaGuardado;
    public DateTime horaGuardado;
    public bool ban;
}
