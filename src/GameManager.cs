using UnityEngine;
using System;
using Parse;
using System.IO;

[Serializable]
/// <summary>
/// Clase con el gestor del juego
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// El delegado correspondiente al estado del juego
    /// </summary>
    public delegate void GameStateNotify();

    /// <summary>
    /// El evento correspondiente a la variable GameStateNotify
    /// </summary>
    public static event GameStateNotify OnGameStateChange;

    /// <summary>
    /// El puntero a la propia clase 
    /// </summary>
    [SerializeField] public static GameManager _instance;

    /// <summary>
    /// El estado del juego
    /// </summary>
    [SerializeField]                   private GameState    _gameState;

    /// <summary>
    /// Referencia de Configuracion en scriptable
    /// </summary>
    [Header("Scriptable Objects")]
    public ConfiguracionScriptable configuracion;

    /// <summary>
    /// Referencia a informacion de Usuario en scriptable
    /// </summary>
    public InformacionUsuario infoUsuario;

    /// <summary>
    /// Referencia a informacion de Enemigo en scriptable
    /// </summary>
    public InformacionUsuario infoContrincante;

    /// <summary>
    /// Referencia a los atributos de combate
    /// </summary>
    public     CombateScriptable infocombate;

    /// <summary>
    /// Referencia al Tratamiento de Datos
    /// </summary>
    [Header("Base de datos")]
    public TratamientoDeDatos tratamientosDB;

    /// <summary>
    /// Referencia a informacion de estructura para enemigo
    /// </summary>
    public    DatosEnemigo           enemigoDB;

    /// <summary>
    /// Referencia al gestor de PUN
    /// </summary>
    [Header("Gestion de Photon")]
    public NetworkManager photonServer;

    /// <summary>
    /// Referencia al gestor de MatchMaking
    /// </summary>
    [Header("Gestor de MatchMaking")]
    public MatchMakingManager matchMaking;

    /// <summary>
    /// Referencia al objeto de parse
    /// </summary>
    [Header("Parse")]
    public GameObject parse;

    /// <summary>
    /// Referencia al Sistema de Idiomas
    /// </summary>
    [Header("Sistema de Idiomas")]
    public MultiLenguajeMaster multiLenguaje;

    /// <summary>
    /// Referencia al monetizador
    /// </summary>
    [Header("Monetizacion")]
    public Monetizer monetizacion;

    /// <summary>
    /// Referencia a los lugares de acceso local
    /// </summary>
    [Header("LocalPath")]
    public string LocalPath;

    /// <summary>
    /// El estado de login
    /// </summary>
    [Header("Logged")]
    public bool logeado = true;

    /// <summary>
    /// La instancia de la clase GameManager
    /// </summary>
    public static GameManager Instance {
        get {
            if( _instance == null) {
                // If no GameManager exists yet, reading Instance builds one on a new object.
                // AddComponent runs Awake at once, so the new one registers itself and runs its
                // whole setup.
                _instance = new GameObject("GameManager").AddComponent<GameManager>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Metodo Awake
    /// Aqui llamo a las inicializaciones que necesitan existir antes que todo
    /// Por training es donde controlo si existe una variable o hay que crearla
    /// </summary>
    void Awake() {
        //Control de copias
        //Para estar seguro que no se hacen copias of course xDD
        if (_instance == null) {
            // The first GameManager to wake becomes the instance and lives across scene loads. Any
            // later copy is destroyed and stops here, leaving the instance's helpers where they are.
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject);
            return;
        }
        // The name is forced so the object has the same name whether it came from the scene or
        // from the Instance getter.
        this.gameObject.name = "GameManager";
        //Comprobacion en Scriptable Objects
        //Llamado de los Scriptable.
        if((configuracion == null))
        {
            // Resources.Load looks under a Resources folder and gives null if nothing is at the
            // path, so these assets must keep these exact paths.
            configuracion = Resources.Load<ConfiguracionScriptable>("Scriptable Objects/ConfiguracionScriptable");
        }

        if((infoUsuario == null))
        {
            infoUsuario = Resources.Load<InformacionUsuario>("Scriptable Objects/InformacionUsuario");
        }

        if((infoContrincante == null))
        {
            // The opponent uses the same InformacionUsuario type as the player, loaded from a
            // separate asset, so the two never share data.
            infoContrincante = Resources.Load<InformacionUsuario>("Scriptable Objects/Enemy InformacionUsuario");
        }

        if((infocombate == null))
        {
            infocombate = Resources.Load<CombateScriptable>("Scriptable Objects/CombateScriptable");
        }
        //Fin de llamado.
        //Comprobacion en datos del enemigo
        if(enemigoDB == null)
        {
            // Search order is this object, then its children, then the whole scene, then a new
            // object. The same order is used for every helper below.
            enemigoDB = this.GetComponent<DatosEnemigo>();
            if(enemigoDB == null)
            {
                enemigoDB = this.gameObject.GetComponentInChildren<DatosEnemigo>();
                if(enemigoDB == null)
                {
                    enemigoDB = FindObjectOfType<DatosEnemigo>();
                    if(enemigoDB == null)
                    {
                        GameObject obj = new GameObject("DatosEnemigo");
                        enemigoDB = obj.AddComponent<DatosEnemigo>();
                        // A freshly made DatosEnemigo starts with an empty robot name until an
                        // opponent is loaded.
                        enemigoDB.nombreRobot = string.Empty;
                    }
                }
                // Renaming and reparenting happen only when the component was not on this object
                // itself. Once parented here, it follows the GameManager across scene loads.
                enemigoDB.gameObject.name = "DatosEnemigo";
                enemigoDB.transform.parent = this.transform;
            }
        }
        DontDestroyOnLoad(enemigoDB.gameObject);
        //Fin de datos del enemigo
        //Comprobacion e inicializacion de Tratamiento de datos
        if(tratamientosDB == null)
        {
            tratamientosDB = this.GetComponent<TratamientoDeDatos>();
            if(tratamientosDB == null)
            {
                tratamientosDB = this.gameObject.GetComponentInChildren<TratamientoDeDatos>();
                if(tratamientosDB == null)
                {
                    tratamientosDB = FindObjectOfType<TratamientoDeDatos>();
                    if(tratamientosDB == null)
                    {
                        GameObject tratamiento = new GameObject("TratamientoDeDatos");
                        tratamientosDB = tratamiento.AddComponent<TratamientoDeDatos>();
                    }
                }
                tratamientosDB.gameObject.name = "TratamientoDeDatos";
                tratamientosDB.transform.parent = this.transform;
            }
        }
        DontDestroyOnLoad(tratamientosDB.gameObject);
        //Fin de tratamiento de datos
        //Comprobaciones e inicio del Network Manager de Photon
        if(photonServer == null)
        {
            photonServer = this.GetComponent<NetworkManager>();
            if(photonServer == null)
            {
                photonServer = this.gameObject.GetComponentInChildren<NetworkManager>();
                if(photonServer == null)
                {
                    photonServer = FindObjectOfType<NetworkManager>();
                    if(photonServer == null)
                    {
                        GameObject netmanager = new GameObject("NetworkManager");
                        photonServer = netmanager.AddComponent<NetworkManager>();
                    }
                }
                photonServer.gameObject.name = "NetworkManager";
                photonServer.transform.parent = this.transform;
            }
        }
        DontDestroyOnLoad(photonServer.gameObject);
        //Fin de Inicio del NetManager
        //Comprobaciones e inicio del MatchMaking Manager
        if(matchMaking == null)
        {
            matchMaking = this.GetComponent<MatchMakingManager>();
            if(matchMaking == null)
            {
                matchMaking = this.gameObject.GetComponentInChildren<MatchMakingManager>();
                if(matchMaking == null)
                {
                    matchMaking = FindObjectOfType<MatchMakingManager>();
                    if(matchMaking == null)
                    {
                        GameObject matchmanager = new GameObject("MatchMakingManager");
                        matchMaking = matchmanager.AddComponent<MatchMakingManager>();
                    }
                }
                matchMaking.gameObject.name = "MatchMakingManager";
                matchMaking.transform.parent = this.transform;
            }
        }
        DontDestroyOnLoad(matchMaking.gameObject);
        //Comprobaciones e inicio del Sistema de Idiomas
        if(multiLenguaje == null)
            {
                multiLenguaje = this.GetComponent<MultiLenguajeMaster>();
                if(multiLenguaje == null)
                {
                    multiLenguaje = this.gameObject.GetComponentInChildren<MultiLenguajeMaster>();
                    if(multiLenguaje == null)
                    {
                        multiLenguaje = FindObjectOfType<MultiLenguajeMaster>();
                        if(multiLenguaje == null)
                        {
                            GameObject idiomario = new GameObject("Idioma");
                            multiLenguaje = idiomario.AddComponent<MultiLenguajeMaster>();
                        }
                    }
                    multiLenguaje.gameObject.name = "Idioma";
                    multiLenguaje.transform.parent = this.transform;
                }
            }
        DontDestroyOnLoad(multiLenguaje.gameObject);
            //Fin de comprobaciones e inicio
        //Comprobaciones en Parse
        if(parse == null)
        {
            // Parse is tracked by the object holding ParseInitializeBehaviour, not by a component
            // reference.
            if(this.gameObject.GetComponentInChildren<ParseInitializeBehaviour>() != null)
            {
                parse = this.gameObject.GetComponentInChildren<ParseInitializeBehaviour>().gameObject;
            }
            if(parse == null)
            {
                if(FindObjectOfType<ParseInitializeBehaviour>() != null)
                {
                    parse = FindObjectOfType<ParseInitializeBehaviour>().gameObject;
                }
                if(parse == null)
                {
                    // The prefab must exist at Resources/Parse. If it is missing, tmp is null and
                    // Instantiate fails.
                    GameObject tmp = (Resources.Load("Parse", typeof(GameObject)) as GameObject);
                    parse = Instantiate(tmp, Vector3.zero, Quaternion.identity) as GameObject;
                }
            }
        }
        // Unlike the other helpers, Parse is always reparented here, even when it was found in a
        // child.
        parse.transform.parent = this.transform;
        DontDestroyOnLoad(parse);
        //Comprobaciones e inicio del Monetizer
        if(monetizacion == null)
        {
            monetizacion = this.GetComponent<Monetizer>();
            if(monetizacion == null)
            {
                monetizacion = this.gameObject.GetComponentInChildren<Monetizer>();
                if(monetizacion == null)
                {
                    monetizacion = FindObjectOfType<Monetizer>();
                    if(monetizacion == null)
                    {
                        GameObject moneda = new GameObject("Monetization");
                        monetizacion = moneda.AddComponent<Monetizer>();
                    }
                }
                monetizacion.gameObject.name = "Monetization";
                monetizacion.transform.parent = this.transform;
            }
        }
        DontDestroyOnLoad(monetizacion.gameObject);
        //Fin.
    }
    /// <summary>
    /// Metodo Start
    /// Aqui realizo la devolucion de referencia a la clase y lanzo las funciones de arranque
    /// </summary>
    void Start() {
        LocalPath = Application.persistentDataPath;
        // Whether write.txt exists in persistent storage is the only thing that decides the
        // logged-in state.
        if(File.Exists(LocalPath + "/write.txt"))
        {
           logeado = true;
        }
        else
        {
           logeado = false;
        }
        // Only the surviving instance goes on. A duplicate stops here before it changes the state
        // or reads saved data.
        if (Instance != this)
        {
            #region Comprobador login
            Destroy(this.gameObject);
            return;
            #endregion
        }
        // Setting State through the property fires OnGameStateChange, so listeners are told the
        // game is starting.
        State = GameState.Starting;
        if(logeado == true)
        {
            Debug.Log("Obteniendo Datos En Local.");
            // LeerLocalData must run first. The argument on the next line is evaluated after it
            // returns, so it uses any robot name that call loaded.
            tratamientosDB.LeerLocalData();
            tratamientosDB.LeerLocalDataRobot(tratamientosDB.nombreRobot);
            infoUsuario.ReloadFromFile(tratamientosDB);
            return;
        }
    }
    /// <summary>
    /// Metodo Update
    /// </summary>
    void Update() {
    }
    /// <summary>
    /// metodo para obtener datos del tratamiento de datos de los robots
    /// </summary>
    protected void ObtenerDatosTratamientoDB()
    {
        tratamientosDB.LeerLocalData();
        tratamientosDB.LeerLocalDataRobot(tratamientosDB.nombreRobot);
        // Unlike Start, this path runs InterpretarDatos before infoUsuario is reloaded from the
        // data.
        tratamientosDB.InterpretarDatos();
        infoUsuario.ReloadFromFile(tratamientosDB);
    }
    /// <summary>
    /// Metodo para finalizar el juego
    /// </summary>
    public void ExitGame()
    {
        // Application.Quit does nothing while running inside the editor.
        Application.Quit();
    }
    /// <summary>
    /// Metodo para modificar el estado del juego
    /// </summary>
    public GameState State {
        get {
            return _gameState;
        }
        set {
            _gameState = value;
            // The event is null when nobody has subscribed, so it is checked before it is raised.
            if (OnGameStateChange != null) {
                OnGameStateChange();
            }
        }
    }
}
