/*
 * Keeps the local player's view of a Photon room and runs the challenge handshake that starts a
 * fight. Each room callback schedules UpdateContendiente, which rebuilds the player lists from
 * every object tagged "contendiente". BuscarContendiente queues an incoming challenge. The host
 * side (AceptarContendiente) and the remote side (Combatir) set mirrored roles in
 * GameManager.Instance.infocombate and then call CargarDatosAScriptable. That call loads the
 * opponent through enemigoDB and, after fixed Invoke delays, refreshes the pre-combat screen and
 * opens attack selection. InformacionSala is a separate serializable record of room details.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class MatchMakingManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Referncia a los Jugadores 
    /// </summary>
    [Header("Informacion de los Jugadores")]
    public ContendienteDatos jugador;
    /// <summary>
    /// Replaced with a fresh copy whenever AceptarContendiente or Combatir finds the contender,
    /// built from its id, nick, robotId and ratio.
    /// </summary>
    public ContendienteDatos oponente;
	/// <summary>
	/// Lista con los jugadores conectados en la sala.
	/// </summary>
	[System.NonSerialized]
    [Header("Lista de jugadores en la Sala")]
	public List<GameObject> todosLosJugadores;
    /// <summary>
    /// Lista de datos con los jugadores conectados en la sala.
    /// </summary>
    [System.NonSerialized]
    [Header("Datos de los jugadores de la Sala")]
    public List<ContendienteDatos> datosJugadores;
	/// <summary>
	/// Lista con la comparacion de ratios entre jugadores
	/// </summary>
	[System.NonSerialized]
    [Header("Posibles oponentes segun el ratio")]
	public List<GameObject> posiblesOponentes;
    /// <summary>
    /// Lista con los posibles contendientes a desafiar
    /// </summary>
    [System.NonSerialized]
    [Header("Competidores que solicitan combate")]
    public List<GameObject> solicitudesDeCombate;
    [Header("Ratio de comparacion")]
    public int ratioRange = 1;
    /// <summary>
    /// When true, each Photon room callback below writes a line to the console.
    /// </summary>
    [Header("Gestion de Logs")]
    public bool mostrarEventosDePhotonPorConsola;

    /// <summary>
    /// The lists are created here so BuscarContendiente can add requests, and UpdateContendiente
    /// can walk solicitudesDeCombate, before any rebuild has run.
    /// </summary>
    void Awake()
    {
        todosLosJugadores    = new List<GameObject>();
        datosJugadores        = new List<ContendienteDatos>();
        posiblesOponentes    = new List<GameObject>();
        solicitudesDeCombate = new List<GameObject>();
    }

    /// <summary>
    /// Metodo para actualizar los datos de los contendientes en las listas.
    /// </summary>
    protected void UpdateContendiente()
    {
        // Each tagged object is expected to carry a Contendiente component; the one whose
        // PhotonView isMine is the local player.
        GameObject[] jugadores = GameObject.FindGameObjectsWithTag("contendiente");
        // Resetting jugador first means that, if no locally owned contender is found, the data
        // from an earlier room is not kept.
        jugador = new ContendienteDatos();
        todosLosJugadores    = new List<GameObject>();
        datosJugadores       = new List<ContendienteDatos>();
        posiblesOponentes    = new List<GameObject>();
        foreach (GameObject unoMismo in jugadores)
        {
            // If more than one view is owned locally, the last one in the array wins.
            if (unoMismo.GetPhotonView().isMine)
            {
                jugador = unoMismo.GetComponent<Contendiente>().jugador;
            }
        }
        foreach(GameObject go in jugadores)
        {
            todosLosJugadores.Add(go);
            datosJugadores.Add(go.GetComponent<Contendiente>().jugador);
            // posiblesOponentes ends up with every contender not owned locally.
            if (!go.GetPhotonView().isMine)
            {
                posiblesOponentes.Add(go);
            }
        }
        // solicitudesDeCombate is kept across rebuilds but filtered. Unity's overloaded equality
        // makes a destroyed GameObject compare equal to null, so the requests of players who left
        // are dropped. For example, three requests with one sender gone leave two.
        List<GameObject> clean = new List<GameObject>();
        foreach (GameObject cleaner in solicitudesDeCombate)
        {
            if (cleaner != null)
            {
                clean.Add(cleaner);
            }
        }
        solicitudesDeCombate = new List<GameObject>();
        foreach(GameObject cleaner in clean)
        {
            if (cleaner != null)
            {
                solicitudesDeCombate.Add(cleaner);
            }
        }
    }
    /// <summary>
    /// metodo para obtener el contendiente a travez de la ID
    /// </summary>
    /// <param name="id"></param>
    public void BuscarContendiente(string id)
    {
        GameObject[] jugadores = GameObject.FindGameObjectsWithTag("contendiente");
        foreach (GameObject go in jugadores)
        {
            // The ids must be equal under string.Compare. Calling twice with the same id adds the
            // same object twice, because nothing checks for duplicates.
            if (string.Compare(go.GetComponent<Contendiente>().jugador.id, id) == 0)
            {
                solicitudesDeCombate.Add(go);
            }
        }
    }

    /// <summary>
    /// Metodo para aceptar el combate
    /// </summary>
    /// <param name="id"></param>
    public void AceptarContendiente(string id)
    {
        GameObject[] jugadores = GameObject.FindGameObjectsWithTag("contendiente");
        foreach (GameObject go in jugadores)
        {
            if (string.Compare(go.GetComponent<Contendiente>().jugador.id, id) == 0)
            {
                oponente = new ContendienteDatos();
                oponente.InitializarA(go.GetComponent<Contendiente>().jugador.id, go.GetComponent<Contendiente>().jugador.nick, go.GetComponent<Contendiente>().jugador.robotId, go.GetComponent<Contendiente>().jugador.ratio);
                // Host side: the local player is host and the accepted id is remote. Combatir sets
                // the same two ids the other way round.
                GameManager.Instance.infocombate.playerHost  = this.jugador.id;
                GameManager.Instance.infocombate.playerRemoto  = id;
                GameManager.Instance.infocombate.QueSoyEnCombate = QueSoy.Host;
                // The round id exists as soon as the roles are set, before EnvioSecuencias creates the row.
                GameManager.Instance.infocombate.GenerarIdAsalto();
                // Sends the "Combatir" RPC to all clients, this one included, carrying the local
                // player's id, nick, robotId and ratio.
                go.GetComponent<Contendiente>().myPhotonView.RPC("Combatir",
                    PhotonTargets.All,
                    GameManager.Instance.matchMaking.jugador.id,
                    GameManager.Instance.matchMaking.jugador.nick,
                    GameManager.Instance.matchMaking.jugador.robotId,
                    GameManager.Instance.matchMaking.jugador.ratio); 
                // Must follow the role assignment above, because CargarDatosAScriptable branches
                // on QueSoyEnCombate.
                CargarDatosAScriptable();
                Invoke("CambioUI", 5f);
            }
        }
    }
    /// <summary>
    /// Metodo para combatir con el oponente
    /// </summary>
    public void Combatir(string id)
    {
        GameObject[] jugadores = GameObject.FindGameObjectsWithTag("contendiente");
        foreach (GameObject go in jugadores)
        {
            if (string.Compare(go.GetComponent<Contendiente>().jugador.id, id) == 0)
            {
                oponente = new ContendienteDatos();
                oponente.InitializarA(go.GetComponent<Contendiente>().jugador.id, go.GetComponent<Contendiente>().jugador.nick, go.GetComponent<Contendiente>().jugador.robotId, go.GetComponent<Contendiente>().jugador.ratio);
                // Remote side: the given id is the host's, so the roles mirror
                // AceptarContendiente.
                GameManager.Instance.infocombate.playerHost = id;
                GameManager.Instance.infocombate.playerRemoto = this.jugador.id;
                GameManager.Instance.infocombate.QueSoyEnCombate = QueSoy.Remote;
                GameManager.Instance.infocombate.GenerarIdAsalto();
                CargarDatosAScriptable();
                // The remote waits 7 seconds before changing the UI, while the host waits 5.
                Invoke("CambioUI", 7f);
            }
        }
    }
    /// <summary>
    /// Metodo para sobreescribir los datos necesarios en scriptables a travez de PHOTON
    /// </summary>
    protected void  CargarDatosAScriptable()
    {
        // If QueSoyEnCombate is neither Host nor Remote, no opponent id is set, but CallReload is
        // still scheduled.
        if(GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Host)
        {
            GameManager.Instance.infoContrincante.usuario.id = GameManager.Instance.infocombate.playerRemoto;
            GameManager.Instance.enemigoDB.ObtenerDatosDelEnemigo(GameManager.Instance.infocombate.playerRemoto);
        }
        else if(GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Remote)
        {
            GameManager.Instance.infoContrincante.usuario.id = GameManager.Instance.infocombate.playerHost;
            GameManager.Instance.enemigoDB.ObtenerDatosDelEnemigo(GameManager.Instance.infocombate.playerHost);
        }
        // ReloadFromEnemy reads enemigoDB 5 seconds after the request, not at once.
        Invoke("CallReload", 5f);
    }
    /// <summary>
    /// Metodo para recargar los datos del enemigo
    /// </summary>
    protected void CallReload()
    {
        GameManager.Instance.infoContrincante.ReloadFromEnemy(GameManager.Instance.enemigoDB);
        // The attack screen was set up before the opponent was known; it shows the opponent now,
        // as EscenaPrecombate.Start does.
        EscenaPrecombate pre = FindObjectOfType<EscenaPrecombate>();
        pre.ActivarRobot();
        pre.desactivarBotonesPorDaño();
        pre.ActualizarValoresPartesGUI();
    }
    /// <summary>
    /// metodo de cambio del ui
    /// </summary>
    protected void CambioUI()
    {
        // GenerarIdAsalto is called a second time here, 5 or 7 seconds after the call made when
        // the roles were set.
        GameManager.Instance.infocombate.GenerarIdAsalto();
        // The attack selection is opened through the UIDatosParaMatchMaking component on the
        // object tagged "matchmakingmanager".
        GameObject.FindGameObjectWithTag("matchmakingmanager").GetComponent<UIDatosParaMatchMaking>().SeleccionarAtaques();
    }
    void OnJoinedRoom()
    {
        if (mostrarEventosDePhotonPorConsola) Debug.Log("Evento: OnJoinedRoom fue llamado.\nSe ha unido a la habitacion correctamente.");
        // The rebuild is delayed through Invoke. Each repeated callback within the delay schedules
        // its own rebuild, and they run one after another.
        Invoke("UpdateContendiente", 3f);
    }
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (mostrarEventosDePhotonPorConsola) Debug.Log("Evento: OnPhotonPlayerConnected fue llamado.\nSe ha unido un jugador a la habitacion.");
        Invoke("UpdateContendiente", 3f);
    }
    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        if (mostrarEventosDePhotonPorConsola) Debug.Log("Evento: OnPhotonPlayerDisconnected fue llamado.\nEl jugador desconectado: " + other.name);
        Invoke("UpdateContendiente", 3f);
    }
    /// <summary>
    /// Runs as a coroutine with a shorter 1.5 second rebuild delay. The loop yields once per frame
    /// while a room is still set or the client is disconnected, and it ends once both have cleared.
    /// </summary>
    IEnumerator OnLeftRoom()
    {
        if (mostrarEventosDePhotonPorConsola) Debug.Log("Evento: OnLeftRoom fue llamado.\nOcurre cuando el jugador deja la sala a la que esta conectado.");
        Invoke("UpdateContendiente", 1.5f);
        while (PhotonNetwork.room != null || !PhotonNetwork.connected)
        {
            yield return 0;
        }
    }
}

/// <summary>
/// Plain serializable room record. The string defaults stand until a caller fills them in, and
/// maximojugadores is a byte, so it ranges from 0 to 255.
/// </summary>
[System.Serializable]
public class InformacionSala
{
    public string nombre = "No esta creada esta habitacion.";
    public string descripcion = "Sin descripcion.";
    public int jugadores;
    public byte maximojugadores;
}
