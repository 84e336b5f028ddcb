/*
 * Holds the shared state of a fight as a ScriptableObject: roles, round counter, abandonment
 * flags, the Parse battle id and both players' attack sequences. Attacks move to and from Parse as
 * text of the form part-part:strength. Player 1 selects the local sequence and any other number
 * the remote one. GetGanadorSecuencia decides each attack from the two attacking parts and from
 * whether they are still active on the robots held by GameManager.
 */
using UnityEngine;
using Parse;
using System;
using Random = UnityEngine.Random ;

[System.Serializable]
public class seleccion_ataque
{
	/// <summary>
	/// The part used to strike; que_ataco is the opponent's part that gets struck.
	/// </summary>
	public parte_robot con_que_ataco;
	public parte_robot que_ataco;
	public int fuerzaAtaque;
}

[System.Serializable]
public class ControlDeCombate
{
	/// <summary>
	/// Attacks per round. The arrays below hold three entries, so BattleManager reads past their
	/// end if this is above 3.
	/// </summary>
	public int numero_ataques = 3;
	[Header("SECUENCIA DE ATAQUE DEL JUGADOR LOCAL")]
	public seleccion_ataque[] jugadorLocal = new seleccion_ataque[3];

	[Header("SECUENCIA DE ATAQUE DEL JUGADOR REMOTO")]
	public seleccion_ataque[] jugadorRemoto = new seleccion_ataque[3];
}

/// <summary>
/// The three parts of a robot, in the order of every per-part array (0 cabeza, 1 brazos, 2 piernas);
/// todo is the whole body.
/// </summary>
public enum parte_robot
{
	cabeza, brazos, piernas, todo
}

/// <summary>
/// The role in a fight. Host comes first, so a fresh CombateScriptable (and a training fight) is Host.
/// </summary>
public enum QueSoy
{
	Host, Remote, Pendiente
}

[System.Serializable]
public class CombateScriptable : ScriptableObject {

    #region INFORMACION DE JUGADORES
    [Header("INFORMACION DEL ASALTO")]
    public QueSoy QueSoyEnCombate;
    public string playerHost;
    public string playerRemoto;
    /// <summary>
    /// BattleManager raises this by one at each finDelAsalto.
    /// </summary>
    public int asalto = 0;
    public string idAsalto;
    public bool combateEntrenamiento = false;
    public bool playerAbandona;
    public bool enemigoAbandona;
    #endregion

    #region INFORMACION DEL ASALTO (BATALLA ID - Asalto ID)
    [Header ("BATALLA ID, EN PARSE")]
    public string idBatalla;
    #endregion

    #region INFORMACION FECHA Y HORA
    [Header ("DATOS HORARIOS")]
    public string hora;
    public string fecha;
    #endregion

    [Header ("SECUENCIA DE COMBATE")]
    #region SECUENCIAS DE COMBATE
    public ControlDeCombate secuenciaCombate;

    #endregion

    /// <summary>
    /// Confirmation of each player's sequence. BattleManager writes the host flag to the Batallas
    /// row.
    /// </summary>
    public bool secuenciaConfirmadaHost = false;
    public bool secuenciaConfirmadaEnemy = false;


    /// <summary>
    /// Sets default names and captures the time and date that GenerarIdAsalto uses. hh is the
    /// 12-hour hour, so morning and afternoon give the same text.
    /// </summary>
    public CombateScriptable()
    {
        playerHost = "Jugador Host";
        playerRemoto = "Jugador Remoto";
        hora = System.DateTime.Now.ToString("hh:mm:ss");
        fecha = System.DateTime.Now.ToString("MM/dd/yyyy");
    }

    public string GenerarIdAsalto()
    {
        // With the defaults the id reads "Jugador HostVSJugador Remoto(hh:mm:ss-MM/dd/yyyy)",
        // filled with the stored values.
        idAsalto = playerHost + "VS" + playerRemoto + "(" + hora + "-" + fecha + ")";
        Debug.Log ("La id del asalto es  :" + idAsalto);
        return idAsalto;
    }

    public string SecToStr(int numJugador, int numAtaque)
    {
        seleccion_ataque seleccion = GetSecuenciaJugador(numJugador,numAtaque);
        // Brazos striking cabeza with strength 12 gives "brazos-cabeza:12", the form StrToSec
        // reads back.
        return seleccion.con_que_ataco.ToString() + "-" + seleccion.que_ataco.ToString() + ":" + seleccion.fuerzaAtaque.ToString();
    }

    public void StrToSec(int numJugador, int numAtaque, string secuencia)
    {
        string[] splitSecuencia = secuencia.Split('-');

        string[] splitDatosAtaque = splitSecuencia[1].Split(':');

        string conQueAtaque = splitSecuencia[0];
        string queAtaque = splitDatosAtaque[0];
        int fuerzaAtaque = int.Parse(splitDatosAtaque[1]);

        seleccion_ataque nuevaSeleccion = new seleccion_ataque();

        if (conQueAtaque == parte_robot.cabeza.ToString())
        {
            nuevaSeleccion.con_que_ataco = parte_robot.cabeza;
        }
        else if (conQueAtaque == parte_robot.brazos.ToString())
        {
            nuevaSeleccion.con_que_ataco = parte_robot.brazos;
        }
        else
        {
            nuevaSeleccion.con_que_ataco = parte_robot.piernas;
        }

        if (queAtaque == parte_robot.cabeza.ToString())
        {
            nuevaSeleccion.que_ataco = parte_robot.cabeza;
        }
        else if (queAtaque == parte_robot.brazos.ToString())
        {
            nuevaSeleccion.que_ataco = parte_robot.brazos;
        }
        else
        {
            nuevaSeleccion.que_ataco = parte_robot.piernas;
        }

        nuevaSeleccion.fuerzaAtaque = fuerzaAtaque;

        // Replaces the array entry with a new object rather than editing the old one.
        SetSecuenciaJugador(numJugador, numAtaque, nuevaSeleccion);
        Debug.Log("Jugador " + numJugador + " ataco con la parte " + conQueAtaque + " a la parte " + queAtaque + " Haciendo " + fuerzaAtaque + " de daño");
    }

    public seleccion_ataque GetSecuenciaJugador(int numJugador, int numAtaque)
    {
        // Only 1 selects the local sequence; 0, 2 and every other number read the remote one.
        if (numJugador == 1)
        {
            return secuenciaCombate.jugadorLocal[numAtaque];
        }

        return secuenciaCombate.jugadorRemoto[numAtaque];
    }

    private void SetSecuenciaJugador(int numJugador, int numAtaque, seleccion_ataque secuenciaJugador)
    {
        if (numJugador == 1)
        {
            secuenciaCombate.jugadorLocal[numAtaque] = secuenciaJugador;
        }
        else
        {
            secuenciaCombate.jugadorRemoto[numAtaque] = secuenciaJugador;
        }
    }

    public int GetFuerzaAtaque(int numJugador, int numAtaque)
    {
        if (numJugador == 1)
        {
            return secuenciaCombate.jugadorLocal[numAtaque].fuerzaAtaque;
        }

        return secuenciaCombate.jugadorRemoto[numAtaque].fuerzaAtaque;
    }

    public int GetGanadorSecuencia(int numAtaque)
    {
        // Only the attacking parts decide the result; que_ataco is ignored. In the table below,
        // brazos beats cabeza and piernas, and cabeza beats piernas.
        parte_robot pLocal = secuenciaCombate.jugadorLocal[numAtaque].con_que_ataco;
        parte_robot pEnemy = secuenciaCombate.jugadorRemoto[numAtaque].con_que_ataco;

        // If only one side's attacking part is still active, that side wins outright.
        if (ParteActivaEnemigo(pEnemy) && !ParteActivaLocal(pLocal))
            return 2;

        if (!ParteActivaEnemigo(pEnemy) && ParteActivaLocal(pLocal))
            return 1;

        // With both parts inactive, brazos against piernas is reversed from the table: piernas
        // wins. Other inactive pairings fall through to the table.
        if (!ParteActivaEnemigo(pEnemy) && !ParteActivaLocal(pLocal))
        {
            if (pLocal == parte_robot.brazos && pEnemy == parte_robot.piernas)
                return 2;
            if (pLocal == parte_robot.piernas && pEnemy == parte_robot.brazos)
                return 1;
        }

        // Every pairing of two different parts is listed below, each with its mirror; the same
        // part on both sides gives 0.
        if (pLocal == parte_robot.brazos && pEnemy == parte_robot.piernas)
        {
            return 1;
        }
        else if (pLocal == parte_robot.piernas && pEnemy == parte_robot.brazos)
        {
            return 2;
        }
        else if (pLocal == parte_robot.cabeza && pEnemy == parte_robot.brazos)
        {
            return 2;
        }
        else if (pLocal == parte_robot.brazos && pEnemy == parte_robot.cabeza)
        {
            return 1;
        }
        else if (pLocal == parte_robot.piernas && pEnemy == parte_robot.cabeza)
        {
            return 2;
        }
        else if (pLocal == parte_robot.cabeza && pEnemy == parte_robot.piernas)
        {
            return 1;
        }

        return 0;
    }

    private bool ParteActivaLocal(parte_robot parte)
    {
        // Reads the live robots, so earlier attacks' damage can change later results.
        return GameManager.Instance.infoUsuario.ParteActiva(parte);
    }

    private bool ParteActivaEnemigo(parte_robot parte)
    {
        return GameManager.Instance.infoContrincante.ParteActiva(parte);
    }
}
