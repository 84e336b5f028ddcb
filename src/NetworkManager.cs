using UnityEngine;
using System.Collections;


/// <summary>
/// Clase que se encarga de gestionar todo lo relativo al trato con Photon Server,
/// osea del servidor Juego.
/// </summary>
public class NetworkManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Variable que contiene la cantidad de salas registradas del lobby
    /// </summary>
    [System.NonSerialized]
    public int totalocupadas;

    [HeaderAttribute("CONFIGURACION PHOTON SERVER")]

    /// <summary>
    /// Variable que me define si he detectado que tengo conexion a internet
    /// </summary>
    public bool tengoConexion;

    /// <summary>
    /// Variable con la referencia de cual es la ip del servidor
    /// </summary>
    [SerializeField]
    protected string ipServidor;

    [HeaderAttribute("ESTADO CONEXION CON SERVIDOR")]

    /// <summary>
    /// Variable que define si estoy conectado o no a un servidor
    /// </summary>
    public bool conectadoAServidor;

    /// <summary>
    /// Define si mostrar los mensajes de consola
    /// </summary>
    public bool mostrarMensajesPorConsola;

    /// <summary>
    /// Define si mostrar los mensajes de consola de photon
    /// </summary>
    public bool mostrarEventosDePhotonPorConsola;

    [HeaderAttribute("ESTADO DE CONEXION EN SALA")]

    /// <summary>
    /// Variable que define si estoy conectado o no a una sala
    /// </summary>
    public bool conectadoASala;

    [System.NonSerialized]
    [HeaderAttribute("CONFIGURACION COMBATE VS")]

    /// <summary>
    /// Variable que me define si quiero que el combate sea gestionado por photon.
    /// Este variable depende del servidor que este disponible.
    /// </summary>
    public bool gestionadoPorPhoton = false;

    /// <summary>
    /// Variable que me define los la cantidad de salas que se usaran para combate
    /// </summary>
    [System.NonSerialized]
    public int salasDisponiblesVS = 0;

    /// <summary>
    ///  Variable que define los mensajes a usar en el entorno debug Z solo se usara con fines internos
    /// </summary>
    [System.NonSerialized]
    public string mensajesParaDebug;

    [HeaderAttribute("VISUALIZACION ERRORES")]

    /// <summary>
    /// Si un error ha ocurrido, este campo contendra un mensaje y aparecera un dialogo en pantalla hasta que el usuario le de click
    /// </summary>
    [SerializeField]
    private string errorDialog;

    /// <summary>
    /// Variable que me define cuando el dialogo de errores desaparezca
    /// </summary>
    private double tiempoDeBorrado;

    /// <summary>
    /// Propiedad que te retorna si has tenido un error o no. En caso de error te retornara cual es el error
    /// </summary>
    public string ErrorDialog{
        // Setting a non-empty message arms a four-second timer; LateUpdate clears the message once
        // Time.time passes it, so an empty or null value never starts the timer.
        get {return this.errorDialog;}
        private set{
            this.errorDialog = value;
            if(!string.IsNullOrEmpty(value))
                tiempoDeBorrado = Time.time + 4.0f;
        }
    }


    [HeaderAttribute("CONTENDIENTE MATCHMAKING")]

    /// <summary>
    /// Variable que contiene la referencia del prefab de donde se obtendran los datos del contendiente
    /// </summary>
    public GameObject PhotonViewPrefab;

    /// <summary>
    /// Variable que contiene la referencia de la instancia del Photon View del jugador remoto
    /// </summary>
    [SerializeField]
    protected GameObject InstancePhotonViewPrefab = null;

    /// <summary>
    /// Variable que contiene la referencia del photon view de la instancia del contendiente
    /// </summary>
    [SerializeField]
    protected PhotonView PhotonViewRef;

    /// <summary>
    /// CCU que me define cuantos jugadores estaran conectados a un mismo servidor.
    /// ( CCU es un máximo de 250 para una versión gratuita de Photon-Cloud )
    /// </summary>
    public int ccu = 20;

    /// <summary>
    /// Nivel del LOG
    /// </summary>
    public PhotonLogLevel nivelDeLog = PhotonLogLevel.Informational;

    /// <summary>
    /// Historico del ultimo nivel de log
    /// </summary>
    [System.NonSerialized]
    public PhotonLogLevel ultimonivelDeLog = PhotonLogLevel.Informational;

    /// <summary>
    /// Variable version utilizada para hacerse uno con el servidor de photon
    /// </summary>
    public string version = "V1.0";

    /// <summary>
    /// Contiene el AppId que usaremos.
    /// </summary>
    [SerializeField]
    protected string appID = string.Empty;

    /// <summary>
    /// Mensaje de estado photon.
    /// </summary>
    public string mensajes = "No hay mensajes";

    /// <summary>
    /// Es para indicar el estado actual de la conexion.
    /// </summary>
    public string consola = "No hay mensajes en consola";

    /// <summary>
    ///  Almacena el nombre de la sala concectada
    /// </summary>
    public string nombreSalaConectada = string.Empty;


    [HeaderAttribute("CONFIGURACION MATCHMAKING")]

    /// <summary>
    /// Define el maximo de jugadores para la conexion de matchmaking por salas
    /// </summary>
    public byte jugadores = 16;

    /// <summary>
    /// Define el nombre de la sala general de matchmaking
    /// </summary>
    public string nombreSala = "MatchMaking Search Room";

    /// <summary>
    /// Variable para definir la cantidad de jugadores entrarian por conexion en batalla versus
    /// </summary>
    [System.NonSerialized]
    public byte jugadoresPorCombate = 2;

    [HeaderAttribute("SALAS EXISTENTES EN LOBBY")]

    /// <summary>
    /// Historia de todas las salas existentes en el LOBBY
    /// </summary>
    [System.NonSerialized]
    public InformacionSala[] Salas = new InformacionSala[2];

    /// <summary>
    /// El utlimo mensaje
    /// </summary>
    [SerializeField]
    private string ultimoMensaje = string.Empty;

    /// <summary>
    /// Prepara las salas existentes.
    /// </summary>
    public void ListaDeHabitaciones()
    {
        // The list is rebuilt only outside a room; while in a room Salas keeps the last listing.
        if (!PhotonNetwork.inRoom)
        {
            // GetRoomList is read again on each use, so the count reported here and the rooms
            // copied below can differ if the list changes between calls.
            if (PhotonNetwork.GetRoomList().Length == 0)
            {
                mensajes = "No existen salas en el Lobby.";
                if (mostrarMensajesPorConsola)
                    Debug.Log(mensajes);
            }
            else
            {
                mensajes = PhotonNetwork.GetRoomList().Length + " salas en el Lobby.";
                if (mostrarMensajesPorConsola)
                    Debug.Log(mensajes);
            }
            //Ordenar de manera que la sala por defecto se pueda encontrar al principio del vector de salas no nulas
            int i = 0;
            // Salas holds salasDisponiblesVS + 1 entries (see Awake), and the loop stops once i
            // passes salasDisponiblesVS, so at most that many rooms are copied. Example: ccu 20,
            // jugadores 16, jugadoresPorCombate 2 gives (20 - 16) / 2 = 2, so three slots and at
            // most three rooms.
            foreach (RoomInfo roomInfo in PhotonNetwork.GetRoomList())
            {
                // The room named nombreSala is always written into slot 0, wherever it appears in
                // the list.
                if (roomInfo.name == nombreSala)
                {
                    if (i == 0)
                    {
                        Salas[i].nombre = roomInfo.name;
                        Salas[i].jugadores = roomInfo.playerCount;
                        Salas[i].maximojugadores = roomInfo.maxPlayers;
                        Salas[i].descripcion = roomInfo.name + " | Numero de jugadores: " + roomInfo.playerCount + " | Maximo de jugadores:" + roomInfo.maxPlayers;
                    }
                    else
                    {
                        Salas[0].nombre = roomInfo.name;
                        Salas[0].jugadores = roomInfo.playerCount;
                        Salas[0].maximojugadores = roomInfo.maxPlayers;
                        Salas[0].descripcion = roomInfo.name + " | Numero de jugadores: " + roomInfo.playerCount + " | Maximo de jugadores:" + roomInfo.maxPlayers;
                    }
                }
                else
                {
                    // When another room comes first, it goes into the last slot instead of slot 0,
                    // keeping slot 0 for the default room. With salasDisponiblesVS at 0 that last
                    // slot is slot 0 itself.
                    if (i == 0)
                    {
                        Salas[salasDisponiblesVS].nombre = roomInfo.name;
                        Salas[salasDisponiblesVS].jugadores = roomInfo.playerCount;
                        Salas[salasDisponiblesVS].maximojugadores = roomInfo.maxPlayers;
                        Salas[salasDisponiblesVS].descripcion = roomInfo.name + " | Numero de jugadores: " + roomInfo.playerCount + " | Maximo de jugadores:" + roomInfo.maxPlayers;
                    }
                    else
                    {
                        Salas[i].nombre = roomInfo.name;
                        Salas[i].jugadores = roomInfo.playerCount;
                        Salas[i].maximojugadores = roomInfo.maxPlayers;
                        Salas[i].descripcion = roomInfo.name + " | Numero de jugadores: " + roomInfo.playerCount + " | Maximo de jugadores:" + roomInfo.maxPlayers;
                    }
                }

                // Past the last slot the copy stops, and totalocupadas counts the slots filled.
                i++;
                if (i > salasDisponiblesVS)
                    break;
            }
            totalocupadas = i;
        }
    }

    /// <summary>
    /// Direccion que se abre para comprobar el acceso a internet
    /// </summary>
    public string direccionComprobacion = "http://www.google.com";

    /// <summary>
    /// Probes internet access by opening an HTTP stream. The call blocks until it answers or fails,
    /// and any exception counts as no access.
    /// </summary>
    public  bool CheckInternetAcces() {
        try {
            System.Net.WebClient client = new System.Net.WebClient();
            System.IO.Stream stream = client.OpenRead(direccionComprobacion);
            stream.Close();
            return true;
        }
        catch {
            return false;
        }
    }

    /// <summary>
    /// Metodo encargado de establecer conexion con el servidor de Photon
    /// </summary>
    public void ConectarServidorPhoton()
    {
        try
        {
            // Photon is only contacted when the probe succeeds; without access the method leaves
            // every field unchanged.
            tengoConexion = CheckInternetAcces();
            //Si tengo conexion de internet intentar hacer la conexion con el servidor Photon
            if (tengoConexion)
            {
                if (!PhotonNetwork.connected)
                {
                    //Conectarse usando la version guardada en Configuracion
                    PhotonNetwork.ConnectUsingSettings(version);
                }
                //Con el nivel de logs a nivel de debug no llamaria nunca al state PeerCreated
                if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
                {
                    Debug.Log("Connect to the photon master-server. We use the settings saved in PhotonServerSettings (a .asset file in this project)");
                    PhotonNetwork.ConnectUsingSettings(version);
                }

                //Failsafe 
                //Por si el nombre de usuario es nulo
                if (string.IsNullOrEmpty(PhotonNetwork.playerName))
                    PhotonNetwork.playerName = GameManager.Instance.infoUsuario.usuario.nick + "_" + UnityEngine.Random.Range(1, 9999).ToString();

                // These are read right after the connect call, so they hold whatever PhotonNetwork
                // reports at that moment, not the confirmed connection.
                ipServidor = PhotonNetwork.ServerAddress;
                appID = PhotonNetwork.PhotonServerSettings.AppID;
            }
        }
        catch
        {
            Debug.Log("No hay conexion a internet");
        }
    }

    /// <summary>
    /// Desconectarse del servidor Photon
    /// </summary>
    public void DesconectarServidorPhoton()
    {
        // The room is left first so the contender instance and master-client handover happen while
        // still connected.
        DesconectarDeSala();
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
            // Fields are cleared only if PhotonNetwork reports disconnected immediately after
            // Disconnect; otherwise OnDisconnectedFromPhoton resets conectadoAServidor later.
            if (!PhotonNetwork.connected)
            {
                conectadoAServidor = false;
                ipServidor = string.Empty;
                appID = string.Empty;
            }
        }
    }

    /// <summary>
    ///  Crear una habitacion la cual puede ser utilizada por otros jugadores
    ///  las habitaciones pueden estar abiertas o cerradas  
    /// </summary>
    protected void CrearSala()
    {
        // Uses nombreSalaConectada as it stands, so it must be set before this is called.
        RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = this.jugadores };
        PhotonNetwork.CreateRoom(this.nombreSalaConectada, roomOptions, null);
    }

    /// <summary>
    /// Crear una habitacion la cual puede ser utilizada por otros jugadores
    /// </summary>
    /// <param name="roomtocreate"></param>
    protected void CrearSalaPorNombre(string roomtocreate)
    {
        this.nombreSalaConectada = roomtocreate;
        RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = this.jugadores };
        PhotonNetwork.CreateRoom(this.nombreSalaConectada, roomOptions, null);
    }

    /// <summary>
    /// Conectarse a una habitacion existente
    /// </summary> 
    protected void ConectarSalaPorIndice(int roomIndex)
    {
        // roomIndex must be within Salas, which has salasDisponiblesVS + 1 slots; an unfilled slot
        // gives a null or stale name.
        this.nombreSalaConectada = Salas[roomIndex].nombre;
        PhotonNetwork.JoinRoom(this.nombreSalaConectada);

    }

    /// <summary>
    /// Conectarse a una habitacion existente
    /// </summary> 
    protected void ConectarSalaPorNombre(string roomtoconnect)
    {
        this.nombreSalaConectada = roomtoconnect ;
        PhotonNetwork.JoinRoom(this.nombreSalaConectada);

    }


    /// <summary>
    /// Nos conectamos a una sala aleatoria
    /// </summary>
    protected void UnirseSalaAleatoria()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Nos desconectamos de la sala
    /// </summary>
    protected void DesconectarDeSala()
    {
        if (PhotonNetwork.room != null)
        {
            if (InstancePhotonViewPrefab != null)
            {
                // Marks the local contender to be destroyed by its owner, before this client
                // leaves or hands over master.
                InstancePhotonViewPrefab.GetComponent<Contendiente>().CuandoSeaDelMasterClientDestruyelo = true;
            }

            // A master client with other players hands master to the first other player before
            // leaving.
            if (PhotonNetwork.player.isMasterClient)
            {
                if (PhotonNetwork.room.playerCount > 1)
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.otherPlayers[0]);
                    PhotonNetwork.LeaveRoom();
                }
                else
                {
                    PhotonNetwork.LeaveRoom();
                }
            }
            else
            {
                PhotonNetwork.LeaveRoom();
            }



        }
    }

    /// <summary>
    /// Hace macthmaking
    /// </summary>
    protected void MatchMaking()
    {
        RoomOptions roomOptions = new RoomOptions() { isVisible = true, maxPlayers = this.jugadores };
        // Everyone joins or creates the same fixed room nombreSala, capped at jugadores players,
        // in the default lobby.
        PhotonNetwork.JoinOrCreateRoom(this.nombreSala, roomOptions, TypedLobby.Default);
    }

    #region PhotonFunction

    /// <summary>
    /// Only one contender is instantiated per connection; the reference is cleared on disconnect or
    /// connection failure so a new connection can create it again.
    /// </summary>
    protected void InstanceContendiente()
    {
        if (InstancePhotonViewPrefab == null)
        {
            //Instanciar el prefab para gestionar matchmaking
            InstancePhotonViewPrefab = PhotonNetwork.Instantiate(this.PhotonViewPrefab.name, Vector3.zero, Quaternion.identity, 0);

            //Guardar referencia
            PhotonViewRef = InstancePhotonViewPrefab.GetComponent<PhotonView>();
        }
    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as
    /// public virtual void OnConnectedToMaster() {}
    /// When a Photon-Highlevel connection is established
    /// </summary>
    void OnConnectedToMaster()
    {

        // The one-second delay is Invoke by method name; renaming MatchMaking breaks it silently.
        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnConnectedToMaster fue llamado." + "\n" + "Se ha unido al Master.");

        //Unirse a la sala aleatoria
        Invoke("MatchMaking", 1f);
    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as
    /// public virtual void OnDisconnectedFromPhoton() {}
    /// </summary>
    void OnDisconnectedFromPhoton()
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnDisconnectedFromPhoton fue llamado." + "\n" + "Se ha desconectado del servidor.");

        mensajes = "Desconectado de Servidor Photon.";
        if (mostrarMensajesPorConsola)
            Debug.Log(mensajes);
        conectadoAServidor = false;
        // Dropping the reference lets InstanceContendiente create a new network object after
        // reconnecting.
        InstancePhotonViewPrefab = null;
    }

    /// <summary>
    /// This is a Photon Hook, declared under MonoBehaviour as 
    /// public virtual void OnFailedToConnectToPhoton( object parameters ) {}
    /// </summary>
    void OnFailedToConnectToPhoton(object parameters)
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnFailedToConnectToPhoton fue llamado." +
                        "\n" + "StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.networkingPeer.ServerAddress);

        conectadoAServidor = false;
        InstancePhotonViewPrefab = null;
    }


    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    /// public virtual void OnJoinedLobby() {}
    /// </summary>
    void OnJoinedLobby()
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnJoinedLobby fue llamado." + "\n" + "Ocurre cuando el jugador se une a la sala Lobby.");

        // Both this handler and OnConnectedToMaster schedule MatchMaking, so reaching both can
        // queue two join attempts.
        this.ListaDeHabitaciones();
        //Unirse a la sala aleatoria
        Invoke("MatchMaking", 1f);
    }



    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    /// public virtual void OnReceivedRoomList() {}
    /// </summary>
    void OnReceivedRoomList()
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnReceivedRoomList fue llamado." + "\n" + "Ocurre cuando se recibe la lista de las salas disponibles.");

        ListaDeHabitaciones();
    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as public virtual void OnReceivedRoomListUpdate() {}
    /// </summary>
    void OnReceivedRoomListUpdate()
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnReceivedRoomListUpdate fue llamado." + "\n" + "Ocurre cuando se recibe una actualizacion de la lista de las salas disponibles.");

        ListaDeHabitaciones();
    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    /// public virtual void OnCreatedRoom() {}
    /// </summary>
    void OnCreatedRoom()
    {

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnCreatedRoom fue llamado." + "\n" + "Se ha creado la habitacion.");
    }


    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    ///     public virtual void OnPhotonCreateRoomFailed() {}
    /// </summary>
    void OnPhotonCreateRoomFailed()
    {

        ErrorDialog = "Error: No se puede crear la habitacion (puede ser que la habitacion ya este en uso).";

        if (mostrarEventosDePhotonPorConsola)
        {
            Debug.Log("Evento: OnPhotonCreateRoomFailed fue llamado." + "\n" + "Esto puede ocurrir si la habitacion existe (o si no es visible)."
                        + "\n" + "Intentar con otro nombre de habitacion.");
            Debug.LogError(ErrorDialog);
        }

        conectadoASala = false;
        nombreSalaConectada = string.Empty;
    }



    /// <summary>
    /// This is a Photon Event,declared under MonoBehaviour as 
    /// public virtual void OnJoinedRoom() {}
    /// </summary>
    void OnJoinedRoom()
    {
        conectadoASala = true;
        nombreSalaConectada = PhotonNetwork.room.name;
        mensajes = "Conectado a habitacion";

        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnJoinedRoom fue llamado." + "\n" + "Se ha unido a la habitacion correctamente.");

        if (mostrarMensajesPorConsola)
            Debug.Log(mensajes);


        //Instanciar el photonview object
        Invoke("InstanceContendiente", 1f);

    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    /// public virtual void OnPhotonJoinRoomFailed() {}
    /// </summary>
    void OnPhotonJoinRoomFailed(object[] cause)
    {
        // cause must have at least two elements; index 1 is shown to the user.
        ErrorDialog = "Error: No se puede unir a la habitacion (completa o nombre de habitacion desconocida).\n" + cause[1];

        if (mostrarEventosDePhotonPorConsola)
        {
            Debug.Log("Evento: OnPhotonJoinRoomFailed fue llamado." + "\n" + "Esto puede ocurrir si la habitacion no existe, esta llena o cerrada.");
            Debug.LogError(ErrorDialog);
        }

        nombreSalaConectada = string.Empty;
    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as 
    /// public virtual void OnPhotonRandomJoinFailed() {}
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        ErrorDialog = "Error: No se puede unir a la habitacion (no se ha encontrado ninguna).";

        if (mostrarEventosDePhotonPorConsola)
        {
            Debug.Log("Evento: OnPhotonRandomJoinFailed fue llamado." +
                        "\n Ocurre si la habitacion no esta disponible (o esta todo lleno o es invisibles o se ha cerrado)." +
                        "\nEl filtro de opciones JoinrRandom puede limitar las habitaciones disponibles.");

            Debug.LogError(ErrorDialog);
        }

        nombreSalaConectada = string.Empty;
    }


    /// <summary>
    /// This is a Photon Event,declared under MonoBehaviour as
    /// public virtual void OnLeftRoom() {}
    /// </summary>
    IEnumerator OnLeftRoom()
    {
        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnLeftRoom fue llamado." + "\n" + "Ocurre cuando el jugador deja la sala a la que esta conectado.");

        conectadoASala = false;
        nombreSalaConectada = string.Empty;

        // Waits while still in a room or while disconnected, so the coroutine only ends once
        // connected and outside any room.
        while (PhotonNetwork.room != null || !PhotonNetwork.connected)
            yield return 0;

    }

    /// <summary>
    /// This is a Photon Event, declared under MonoBehaviour as
    ///  public virtual void OnPhotonPlayerConnected( PhotonPlayer newPlayer ) {}
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnPhotonPlayerConnected fue llamado." + "\n" + "Se ha unido un jugador a la habitacion.");
    }

    /// <summary>
    /// This is a Photon Event,declared under MonoBehaviour as
    /// public virtual void OnMasterClientSwitched() {}
    /// </summary>
    void OnMasterClientSwitched()
    {
        if (mostrarEventosDePhotonPorConsola)
        {
            Debug.Log("Evento: OnMasterClientSwitched fue llamado. " + "\n" + "Se ha unido un jugador a la habitacion.");
            if (PhotonNetwork.isMasterClient)
                Debug.Log("isMasterClient " + PhotonNetwork.isMasterClient);
        }
    }


    /// <summary>
    /// This is a Photon Event,declared under MonoBehaviour as
    /// public virtual void OnPhotonPlayerDisconnected( PhotonPlayer other )
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        if (mostrarEventosDePhotonPorConsola)
            Debug.Log("Evento: OnPhotonPlayerDisconnected fue llamado." + "\n" + "El jugador desconectado: " + other.name);
    }

    #endregion



    void Awake()
    {
        if (this.PhotonViewPrefab == null)
            this.PhotonViewPrefab = Resources.Load<GameObject>("Contendiente");

        //Realizar el log de eventos informativos de PhotonNetwork
        PhotonNetwork.autoJoinLobby = false;
        // Lobby statistics are turned off, and the lobby is not joined automatically; MatchMaking
        // runs from OnConnectedToMaster instead.
        PhotonNetwork.EnableLobbyStatistics = false;
        PhotonNetwork.logLevel = this.nivelDeLog;
        ultimonivelDeLog = this.nivelDeLog;
        InstancePhotonViewPrefab = null;

        // Room slots are only reserved when Photon manages the fights. Example: 20 CCU minus 16
        // matchmaking players leaves 4, divided by 2 per fight gives 2. Integer division
        // truncates, and a ccu below jugadores gives a negative result, which makes the array
        // allocation below throw.
        if (gestionadoPorPhoton)
            salasDisponiblesVS = (this.ccu - this.jugadores) / this.jugadoresPorCombate;
        else
            salasDisponiblesVS = 0;

        // One extra slot holds the default matchmaking room at index 0.
        Salas = new InformacionSala[salasDisponiblesVS + 1];
        mensajes = "No conectado al Servidor Photon.";
        
    }



    // Use this for initialization
    void Start()
    {
        //Siempre al empezar el juego se asegurara que tengo conexion a internet
        tengoConexion = CheckInternetAcces();
    }


    // Update is called once per frame
    void Update()
    {

        //Para parar el bucle del estado de conexion en la consola
        if (PhotonNetwork.connected && !conectadoAServidor)
        {
            // Runs once per connection: the flag stops it until OnDisconnectedFromPhoton or a
            // failure clears it.
            ipServidor = PhotonNetwork.ServerAddress;
            conectadoAServidor = true;
        }
    }

    void LateUpdate()
    {
        // consola only changes when the detailed state changes, so it is not rebuilt every frame.
        if (consola != null && PhotonNetwork.connectionStateDetailed.ToString() != ultimoMensaje)
        {
            consola = PhotonNetwork.connectionStateDetailed.ToString();
            ultimoMensaje = PhotonNetwork.connectionStateDetailed.ToString();
        }

        if (!string.IsNullOrEmpty(ErrorDialog))
        {
            mensajes = ErrorDialog;
            if (this.tiempoDeBorrado < Time.time)
            {
                tiempoDeBorrado = 0.0;
                this.ErrorDialog = string.Empty;
                // After the error expires, mensajes shows the configured AppID rather than the
                // earlier status message.
                mensajes = PhotonNetwork.PhotonServerSettings.AppID;
            }
        }

    }

    void FixedUpdate()
    {
        // Lets nivelDeLog be changed at runtime, for example from the inspector; the new level
        // reaches PhotonNetwork on the next physics step.
        if (ultimonivelDeLog != nivelDeLog)
        {
            PhotonNetwork.logLevel = nivelDeLog;
            ultimonivelDeLog = nivelDeLog;
        }
    }
}
