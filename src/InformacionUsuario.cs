/*
 * Holds one player's profile, match tallies, coin counters and robot stats as a Unity asset, and
 * applies combat damage to that robot. The constructor and Reset build the same blank state;
 * ReloadFromFile fills it from a TratamientoDeDatos record and ReloadFromEnemy from a DatosEnemigo
 * record, so one instance can stand for the local player or an opponent. Each robot array holds
 * one value per part, indexed 0 for cabeza, 1 for brazos and 2 for piernas. ParteActiva,
 * ElRobotEstaVivo and AplicarDaño all read or write vidaAhora, so it must hold at least three
 * entries before they run.
 */
using UnityEngine;

[System.Serializable]
public class InformacionUsuario : ScriptableObject
{
    public bool inicializado;
    public DatosUsuario usuario;
    public DatosPartida partidas;
    public DatosMonetizacion monetizacion;
    public DatosRobot robot;
    /// <summary>
    /// Length given to every robot array built here. The loaders fill only indices 0 to 2, so a
    /// larger value leaves the extra entries at 0. The combat methods index 0 to 2 directly and
    /// need at least 3.
    /// </summary>
    public int cantidadPartes = 3;

    /// <summary>
    /// Field initializers run before this body, so cantidadPartes is already 3 when the arrays are
    /// sized. Reset rebuilds the same blank state, so keep the two in step when adding fields.
    /// </summary>
    public InformacionUsuario()
    {

        usuario.id = string.Empty;
        usuario.nick = string.Empty;
        usuario.mail = string.Empty;
        usuario.ban = false;
        // Both date and time fields take the current moment rather than a zero value, so a blank
        // profile still carries a save stamp.
        usuario.fechaGuardado = System.DateTime.Now;
        usuario.horaGuardado = System.DateTime.Now;

        robot.robotId = string.Empty;
        robot.skinId = 0;


        robot.ataque = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.ataque[i] = 0;
        }

        robot.ataqueInterpretado = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.ataqueInterpretado[i] = 0;
        }

        robot.defensa = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.defensa[i] = 0;
        }

        robot.defensaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.defensaInterpretada[i] = 0;
        }

        robot.vidaMaxima = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.vidaMaxima[i] = 0;
        }

        robot.vidaAhora = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.vidaAhora[i] = 0;
        }

        robot.VidaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.VidaInterpretada[i] = 0;
        }

        partidas.ganadas = 0;
        partidas.perdidas = 0;
        partidas.perfectas = 0;

        monetizacion.actuales = 0;
        monetizacion.usadas = 0;
    }

    /// <summary>
    /// Returns the asset to the constructor's blank state. Every robot array is replaced with a new
    /// one rather than cleared in place, so code still holding a reference to an old array keeps
    /// seeing the old values.
    /// </summary>
    public void Reset()
    {
        usuario.id = string.Empty;
        usuario.nick = string.Empty;
        usuario.mail = string.Empty;
        usuario.ban = false;
        usuario.fechaGuardado = System.DateTime.Now;
        usuario.horaGuardado = System.DateTime.Now;

        robot.robotId = string.Empty;
        robot.skinId = 0;


        robot.ataque = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.ataque[i] = 0;
        }

        robot.ataqueInterpretado = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.ataqueInterpretado[i] = 0;
        }

        robot.defensa = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.defensa[i] = 0;
        }

        robot.defensaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.defensaInterpretada[i] = 0;
        }

        robot.vidaMaxima = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.vidaMaxima[i] = 0;
        }

        robot.vidaAhora = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.vidaAhora[i] = 0;
        }

        robot.VidaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            robot.VidaInterpretada[i] = 0;
        }
        partidas.ganadas = 0;
        partidas.perdidas = 0;
        partidas.perfectas = 0;

        monetizacion.actuales = 0;
        monetizacion.usadas = 0;
    }

    /// <summary>
    /// Copies a persisted record into this object field by field; the save date and time are set to
    /// now rather than read from the record. Each stat array is rebuilt, and the switch maps index
    /// 0, 1 and 2 to the record's first, second and third value. With cantidadPartes at 3,
    /// stat1Ataque lands in ataque[0] and stat3Ataque in ataque[2]; any index past 2 matches no
    /// case and stays 0.
    /// </summary>
    public void ReloadFromFile(TratamientoDeDatos DatosPersistentes)
    {
        
        usuario.id = DatosPersistentes.id;
        usuario.nick = DatosPersistentes.userName;
        usuario.mail = DatosPersistentes.mail;
        usuario.ban = DatosPersistentes.ban;
        usuario.fechaGuardado = System.DateTime.Now;
        usuario.horaGuardado = System.DateTime.Now;

        robot.robotId = DatosPersistentes.idRobot;
        robot.skinId = DatosPersistentes.skinId;

        robot.ataque = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
            switch (i)
            {
                case 0:
                    robot.ataque[i] = DatosPersistentes.stat1Ataque; 
                    break;
                case 1:
                    robot.ataque[i] = DatosPersistentes.stat2Ataque; 
                    break;
                case 2:
                    robot.ataque[i] = DatosPersistentes.stat3Ataque; 
                    break;
            }

        robot.ataqueInterpretado = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataque1Interpretado; 
                    break;
                case 1:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataque2Interpretado;
                    break;
                case 2:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataque3Interpretado;
                    break;
            }
        }

        robot.defensa = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.defensa[i] = DatosPersistentes.stat1DefensaR; 
                    break;
                case 1:
                    robot.defensa[i] = DatosPersistentes.stat2DefensaR;
                    break;
                case 2:
                    robot.defensa[i] = DatosPersistentes.stat3DefensaR;
                    break;
            }
        }

        robot.defensaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
        }

        // Maximum life comes from the record's total life per part.
        robot.vidaMaxima = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalP1; 
                    break;
                case 1:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalP2;
                    break;
                case 2:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalP3;
                    break;
            }
        }

        // Current life is loaded separately from the maximum, so a robot can be restored already
        // damaged, below its vidaMaxima. ParteActiva, ElRobotEstaVivo and AplicarDaño work only on
        // this array.
        robot.vidaAhora = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualP1;
                    break;
                case 1:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualP2;
                    break;
                case 2:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualP3;
                    break;
            }
        }

        robot.VidaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaP1TotalInterpretada;
                    break;
                case 1:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaP2TotalInterpretada;
                    break;
                case 2:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaP3TotalInterpretada;
                    break;
            }
        }

        // perfectas is loaded from the record's ganadasPro count.
        partidas.ganadas = DatosPersistentes.ganadas;
        partidas.perdidas = DatosPersistentes.perdidas;
        partidas.perfectas = DatosPersistentes.ganadasPro;

        // The coin counters come straight from the record, with no check against
        // CONSTANTES.MAXMONEDAS here.
        monetizacion.actuales = DatosPersistentes.monedasActuales;
        monetizacion.usadas = DatosPersistentes.monedasUsadas;
    }
    
    

    /// <summary>
    /// Maps cabeza to index 0, brazos to 1 and piernas to 2, and reports whether that part's
    /// current life is above 0. A part at exactly 0, or any other parte_robot value, gives false.
    /// With vidaAhora {0, 5, 0}, brazos is active and cabeza is not.
    /// </summary>
    public bool ParteActiva(parte_robot parte)
    {
        if (parte == parte_robot.cabeza)
            if (robot.vidaAhora[0] > 0)
                return true;
        if (parte == parte_robot.brazos)
            if (robot.vidaAhora[1] > 0)
                return true;
        if (parte == parte_robot.piernas)
            if (robot.vidaAhora[2] > 0)
                return true;

        return false;
    }

    /// <summary>
    /// True while the summed current life of the three parts is above 0. Because AplicarDaño clamps
    /// each part at 0, the sum reaches 0 only when all three parts are down; {0, 0, 2} still counts
    /// as alive. Reads indices 0 to 2 directly, so vidaAhora needs at least three entries.
    /// </summary>
    public bool ElRobotEstaVivo()
    {
        return (robot.vidaAhora[0] + robot.vidaAhora[1] + robot.vidaAhora[2]) > 0;
    }

    /// <summary>
    /// Subtracts the integer daño from the chosen part's current life, then clamps every part to a
    /// floor of 0. With vidaAhora[1] at 10 and daño 15 on brazos, the entry drops to -5 and the
    /// loop sets it to 0. A parte value not listed changes no entry but still runs the clamp. A
    /// negative daño raises life, and nothing caps it at vidaMaxima.
    /// </summary>
    public void AplicarDaño(parte_robot parte, int daño)
    {
        if (parte == parte_robot.cabeza)
            robot.vidaAhora[0] -= daño;
        else if (parte == parte_robot.brazos)
            robot.vidaAhora[1] -= daño;
        else if (parte == parte_robot.piernas)
            robot.vidaAhora[2] -= daño;

        // The loop bound is CONSTANTES.PARTES, not cantidadPartes, so vidaAhora must have at least
        // that many entries. It zeroes every negative part, including one that was already
        // negative before this call.
        for (int parteRobot=0;parteRobot < CONSTANTES.PARTES;parteRobot++)
        {
            if (robot.vidaAhora[parteRobot] < 0)
                robot.vidaAhora[parteRobot] = 0;
        }
    }

    /// <summary>
    /// Loads an opponent's data so this asset can represent the enemy robot in a fight. In the
    /// profile only nick, mail and the save stamps are overwritten; id and ban keep whatever they
    /// held before. The enemy's user name goes into nick and its robot name into mail.
    /// </summary>
    public void ReloadFromEnemy(DatosEnemigo DatosPersistentes)
    {

        usuario.nick = DatosPersistentes.nombreUsuario;
        usuario.mail = DatosPersistentes.nombreRobot;
        usuario.fechaGuardado = System.DateTime.Now;
        usuario.horaGuardado = System.DateTime.Now;

        // The enemy record supplies no robot id or skin, so both are reset to blank and 0.
        robot.robotId = string.Empty;
        robot.skinId = 0;

        robot.ataque = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
            switch (i)
            {
                case 0:
                    robot.ataque[i] = DatosPersistentes.stat1AtaqueEnemy;
                    break;
                case 1:
                    robot.ataque[i] = DatosPersistentes.stat2AtaqueEnemy;
                    break;
                case 2:
                    robot.ataque[i] = DatosPersistentes.stat3AtaqueEnemy;
                    break;
            }

        robot.ataqueInterpretado = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataqueInterpretado1;
                    break;
                case 1:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataqueInterpretado2;
                    break;
                case 2:
                    robot.ataqueInterpretado[i] = DatosPersistentes.ataqueInterpretado3;
                    break;
            }
        }

        robot.defensa = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.defensa[i] = DatosPersistentes.stat1DefensaRobotEnemy;
                    break;
                case 1:
                    robot.defensa[i] = DatosPersistentes.stat2DefensaRobotEnemy;
                    break;
                case 2:
                    robot.defensa[i] = DatosPersistentes.stat3DefensaRobotEnemy;
                    break;
            }
        }

        robot.defensaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
        }

        // The life arrays follow the same index mapping as ReloadFromFile: enemy part 1 to index
        // 0, part 2 to 1, part 3 to 2.
        robot.vidaMaxima = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalEnemyP1;
                    break;
                case 1:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalEnemyP2;
                    break;
                case 2:
                    robot.vidaMaxima[i] = DatosPersistentes.vidaTotalEnemyP3;
                    break;
            }
        }

        robot.vidaAhora = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualEnemyP1;
                    break;
                case 1:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualEnemyP2;
                    break;
                case 2:
                    robot.vidaAhora[i] = DatosPersistentes.vidaActualEnemyP3;
                    break;
            }
        }

        robot.VidaInterpretada = new float[cantidadPartes];

        for (int i = 0; i < cantidadPartes; i++)
        {
            switch (i)
            {
                case 0:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaTotal1Interpretada;
                    break;
                case 1:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaTotal2Interpretada;
                    break;
                case 2:
                    robot.VidaInterpretada[i] = DatosPersistentes.vidaTotal3Interpretada;
                    break;
            }
        }

        // The opponent's match and coin counters are not carried over; they are zeroed.
        partidas.ganadas = 0;
        partidas.perdidas = 0;
        partidas.perfectas = 0;

        monetizacion.actuales = 0;
        monetizacion.usadas = 0;
    }



}
