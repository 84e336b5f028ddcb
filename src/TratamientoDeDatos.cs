/*
 * Keeps one player's account and robot data in public fields and moves it between the Parse
 * "Usuario" and "Robot" classes, a local text file under persistentDataPath and GameManager's
 * infoUsuario. Combined stats are rebuilt every five seconds by adding each user stat to the
 * matching base stat of the chosen robot. Creating a user saves a Parse object and sets busqueda,
 * so Update keeps looking that user up by name until the id and mail have arrived, and then writes
 * the local file. Local files hold lines of the form [*key*:"value"], which the readers rebuild by
 * splitting on quotes and asterisks and pairing the pieces by position.
 */
using UnityEngine;
using Parse;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
public class TratamientoDeDatos : MonoBehaviour
{

    /// <summary>
    /// Set by CrearUusuario, by the server fetch and by LeerLocalData, and saved under the key
    /// robotNombre and the column RobotNombre.
    /// </summary>
    public string nombreRobot = "DefaultName";

    /// <summary>
    /// Values derived by InterpretarDatos; they are stale until its first scheduled run.
    /// </summary>
    [Header("DATOS INTERPRETADOS")]
    public float vidaP1TotalInterpretada;
    public float vidaP2TotalInterpretada;
    public float vidaP3TotalInterpretada;
    public float ataque1Interpretado;
    public float ataque2Interpretado;
    public float ataque3Interpretado;
    /// <summary>
    /// Private combined defenses, also used as total life and as input to CalcularRatio.
    /// </summary>
    float defensa1Interpretado;
    float defensa2Interpretado;
    float defensa3Interpretado;
    public float VidaP1ActualInterpretada;
    public float VidaP2ActualInterpretada;
    public float VidaP3ActualInterpretada;

    [Header("DATOS ROBOT")]
    public float experiencia; 

    /// <summary>
    /// Base stats of the selected robot, loaded from the Parse "Robot" class or from a local robot
    /// file; the R fields are added to the user's own stats.
    /// </summary>
    [Header("DATOS ROBOT")]
    public string idRobot;
    public string nombre;
    public string prefabName;
    public float stat1AtaqueR;
    public float stat2AtaqueR;
    public float stat3AtaqueR;
    public float stat1DefensaR;
    public float stat2DefensaR;
    public float stat3DefensaR;

    /// <summary>
    /// Mirrors the columns of the Parse "Usuario" record and the keys of write.txt.
    /// </summary>
    [Header("DATOS USUARIO")]
    public string id;
    public string userName;
    public string mail;
    public bool ban;
    public int monedasUsadas;
    public int monedasActuales;
    public int robotId;
    public int skinId;
    public float vidaActualP1;
    public float vidaActualP2;
    public float vidaActualP3;
    public float vidaTotalP1;
    public float vidaTotalP2;
    public float vidaTotalP3;
    public float stat1Ataque;
    public float stat2Ataque;
    public float stat3Ataque;
    public float stat1Defensa;
    public float stat2Defensa;
    public float stat3Defensa;
    public int ganadas;
    public int perdidas;
    public int ganadasPro;

    // ARCHIVO USUARIO
    [Header("ARCHIVO USUARIO")]
    public List<string> Valor = new List<string>();     //VALOR subido del archivo Inicialization File
    public List<string> NombreDelValor = new List<string>();  //NOMBRE del valor subido
    /// <summary>
    /// Scratch results of the two splits in LeerLocalData.
    /// </summary>
    string[] limpiado1;
    string[] limpiado2;
    // ARCHIVO USUARIO
    // ARCHIVO ROBOT
    [Header("ARCHIVO ROBOT")]
    public List<string> ValorRobot = new List<string>();     //VALOR subido del archivo Inicialization File
    public List<string> NombreDelValorRobot = new List<string>();  //NOMBRE del valor subido
    string[] limpiado3;
    string[] limpiado4;
    // ARCHIVO ROBOT

    [Header("DICCIONARIOS")]
    // DICCIONARIO USUARIO
    public Dictionary<string, string> localData;
    // DICCIONARIO ROBOT
    public Dictionary<string, string> localDataRobot = new Dictionary<string, string>();
    [Header("FLAGS 2")]
    public bool busqueda;
    public string buscar;
    public string idBuscar;
    // FLAGS
    [Header("FLAGS")]
    public bool onetime2 = true;
    public bool onetime3 = true;

    [Header("MATCH MAKING")]
    public float ratio;


    /// <summary>
    /// Schedules the stat refresh, resets infoUsuario when not logged in and starts the id lookup
    /// for userName.
    /// </summary>
    void Start()
    {
        Debug.Log(Application.persistentDataPath);
        // The method is invoked by its string name, so renaming InterpretarDatos silently stops
        // the refresh; the first run is immediate and then repeats every 5 seconds.
        InvokeRepeating("InterpretarDatos", 0, 5.0f);
        if (!GameManager.Instance.logeado)
        {
            GameManager.Instance.infoUsuario.Reset();
        }
        // EncontrarIdRegistrada does its own check on id being empty, so a null id skips the
        // lookup in both places.
        if (id == string.Empty)
        {
            EncontrarIdRegistrada(userName);
        }        
        EncontrarIdRegistrada(userName);
    }


    /// <summary>
    /// Runs every frame: first the pending new-user save, then the one-time reload for the upgrades
    /// screen.
    /// </summary>
    void Update()
    {
        GuardarUsuarioCreadoRecientemente();
        if (Application.loadedLevelName == "Upgrades")
        {
            // Looked up again every frame while in that scene, which requires an object tagged
            // managerup to exist there.
            upgrades = GameObject.FindGameObjectWithTag("managerup").GetComponent<UpgradesManager>();
            Debug.Log("Recargar Upgrades");
            // Waits until a new user's search has ended, so infoUsuario gets its id.
            if (vidaP1TotalInterpretada != 0 && !oneTimes && !busqueda)
            {
                RecargaDeSeguridad();
                upgrades.CopiarDatosDelScriptable();
                upgrades.ActualizarValoresGUI();
                oneTimes = true;
            }
        }
    }

    /// <summary>
    /// Each attack and defense is the user stat plus the robot base stat, e.g. stat1Ataque 2 and
    /// stat1AtaqueR 10 give ataque1Interpretado 12.
    /// </summary>
    public void InterpretarDatos()
    {

        Debug.Log("Interpretando Datos");
        ataque1Interpretado = stat1Ataque + stat1AtaqueR;
        ataque2Interpretado = stat2Ataque + stat2AtaqueR;
        ataque3Interpretado = stat3Ataque + stat3AtaqueR;
        defensa1Interpretado = stat1Defensa + stat1DefensaR;
        defensa2Interpretado = stat2Defensa + stat2DefensaR;
        defensa3Interpretado = stat3Defensa + stat3DefensaR;
        VidaP1ActualInterpretada = vidaActualP1;
        VidaP2ActualInterpretada = vidaActualP2;
        VidaP3ActualInterpretada = vidaActualP3;
        // Total life is taken from the combined defense, not from the vidaTotal fields, so a zero
        // defense sum gives a zero total.
        vidaP1TotalInterpretada = defensa1Interpretado;
        vidaP2TotalInterpretada = defensa2Interpretado;
        vidaP3TotalInterpretada = defensa3Interpretado;

    }

    /// <summary>
    /// The Parse calls finish asynchronously, so this method is driven once per frame: the early
    /// calls start the name lookup, later ones fetch the record once id is set, and the file is
    /// written once mail is non-empty.
    /// </summary>
    public void GuardarUsuarioCreadoRecientemente()
    {
        if (busqueda)
        {
            bool guardado = false;
            EncontrarIdRegistrada(buscar);
            if (id != string.Empty)
            {
                ObtenerBaseDeDatosUsuario(id);
            }
            // CrearUusuario clears mail, so this waits until the fetched record supplies it, for
            // example the "Nada" stored at creation.
            if (mail != string.Empty && !guardado)
            {
                EscribirFicheroLocal();
                guardado = true;
                busqueda = false;
            }
        }
    }

    /// <summary>
    /// Pulls coins, current life, maximum life and attack from infoUsuario; each array must have at
    /// least three entries, and defense values are not copied.
    /// </summary>
    public void RefreshDesdeScriptable()
    {
        monedasUsadas = GameManager.Instance.infoUsuario.monetizacion.usadas;
        monedasActuales = GameManager.Instance.infoUsuario.monetizacion.actuales;
        vidaActualP1 = GameManager.Instance.infoUsuario.robot.vidaAhora[0];
        vidaActualP2 = GameManager.Instance.infoUsuario.robot.vidaAhora[1];
        vidaActualP3 = GameManager.Instance.infoUsuario.robot.vidaAhora[2];

        vidaTotalP1 = GameManager.Instance.infoUsuario.robot.vidaMaxima[0];
        vidaTotalP2 = GameManager.Instance.infoUsuario.robot.vidaMaxima[1];
        vidaTotalP3 = GameManager.Instance.infoUsuario.robot.vidaMaxima[2];
        stat1Ataque = GameManager.Instance.infoUsuario.robot.ataque[0];
        stat2Ataque = GameManager.Instance.infoUsuario.robot.ataque[1];
        stat3Ataque = GameManager.Instance.infoUsuario.robot.ataque[2];
    }

    /// <summary>
    /// Loads the base stats of robot 1, 2 or 3 from its local file, creates the server record and
    /// copies the same starting values into the fields.
    /// </summary>
    public void CrearUusuario(int botId, string user)
    {
        string robotNombre = "Crasher";
        // Any botId other than 1 to 3 keeps the name "Crasher" but loads no robot file, so the R
        // stats keep whatever values they already held.
        switch (botId)
        {
            case 1:
                // Reads synchronously, so the robot's text file must already exist under LocalPath
                // before the values below can use its stats.
                LeerLocalDataRobot("Crasher");
                robotNombre = "Crasher";
                nombreRobot = "Crasher";
                break;
            case 2:
                LeerLocalDataRobot("Donk");
                robotNombre = "Donk";
                nombreRobot = "Donk";
                break;
            case 3:
                LeerLocalDataRobot("Lighter");
                robotNombre = "Lighter";
                nombreRobot = "Lighter";
                break;
        }
        var UsuarioObjeto = new ParseObject("Usuario");
        UsuarioObjeto["User"] = user;
        UsuarioObjeto["Mail"] = "Nada";
        UsuarioObjeto["Ban"] = ban;
        UsuarioObjeto["MonedasUsadas"] = monedasUsadas;
        UsuarioObjeto["MonedasActuales"] = 300;
        UsuarioObjeto["Robot"] = botId;
        UsuarioObjeto["Experiencia"] = 1;
        UsuarioObjeto["RobotNombre"] = robotNombre;
        // Starting life equals the robot's base defense, while the user's own defense stats start
        // at 0.
        UsuarioObjeto["VidaActualP1"] = stat1DefensaR;
        UsuarioObjeto["VidaActualP2"] = stat2DefensaR;
        UsuarioObjeto["VidaActualP3"] = stat3DefensaR;
        UsuarioObjeto["VidaTotalP1"] = stat1DefensaR;
        UsuarioObjeto["VidaTotalP2"] = stat2DefensaR;
        UsuarioObjeto["VidaTotalP3"] = stat3DefensaR;
        UsuarioObjeto["Stat1Ataque"] = stat1AtaqueR;
        UsuarioObjeto["Stat2Ataque"] = stat2AtaqueR;
        UsuarioObjeto["Stat3Ataque"] = stat3AtaqueR;
        UsuarioObjeto["Stat1Defensa"] = 0;
        UsuarioObjeto["Stat2Defensa"] = 0;
        UsuarioObjeto["Stat3Defensa"] = 0;
        UsuarioObjeto["Ganadas"] = 0;
        UsuarioObjeto["Perdidas"] = 0;
        UsuarioObjeto["GanadasPro"] = 0;
        // The skin index is zero-based, e.g. botId 2 gives skin 1.
        UsuarioObjeto["Skin"] = botId - 1;
        // Not awaited, so the new objectId is not known here and the id is found later by
        // searching for the user name.
        UsuarioObjeto.SaveAsync();
        // Hands control to GuardarUsuarioCreadoRecientemente and allows the upgrades reload to run
        // again.
        busqueda = true;
        oneTimes = false;
        buscar = user;
        userName = user;
        mail = string.Empty;
        ban = false;
        monedasUsadas = 0;
        monedasActuales = 300;
        robotId = botId;
        experiencia = 1;
        nombre = robotNombre;
        vidaActualP1 = stat1DefensaR;
        vidaActualP2 = stat2DefensaR;
        vidaActualP3 = stat3DefensaR;
        vidaTotalP1 = stat1DefensaR;
        vidaTotalP2 = stat2DefensaR;
        vidaTotalP3 = stat3DefensaR;
        stat1Ataque = stat1AtaqueR;
        stat2Ataque = stat2AtaqueR;
        stat3Ataque = stat3AtaqueR;
        stat1Defensa = 0;
        stat2Defensa = 0;
        stat3Defensa = 0;
        ganadas = 0;
        perdidas = 0;
        ganadasPro = 0;
        skinId = robotId - 1;

    }
    /// <summary>
    /// Reloads infoUsuario from the saved file through GameManager's tratamientosDB.
    /// </summary>
    protected void RecargaDeSeguridad()
    {
        GameManager.Instance.infoUsuario.ReloadFromFile(GameManager.Instance.tratamientosDB);
    }     


    /// <summary>
    /// Finds the first Usuario whose User equals user and stores its objectId in id once the query
    /// completes, which is after this method has returned.
    /// </summary>
    public void EncontrarIdRegistrada(string user)
    {

        if (id == string.Empty)
        {
            var query = from Usuario in ParseObject.GetQuery("Usuario") where Usuario.Get<string>("User") == user select Usuario;

            query.FirstAsync().ContinueWith(t =>
            {
                ParseObject Usuario = t.Result as ParseObject;
                id = Usuario.ObjectId;
                Debug.Log(id);
            });
        }

    }

    /// <summary>
    /// Blocks on Wait until the query completes and returns the objectId found; when id is already
    /// set, it skips the query and returns null.
    /// </summary>
    public string DevolverIdRegistrada(string user)
    {
        string devolverId = null;
        if (id == string.Empty)
        {
            var query = from Usuario in ParseObject.GetQuery("Usuario") where Usuario.Get<string>("User") == user select Usuario;

            query.FirstAsync().ContinueWith(t =>
            {
                ParseObject Usuario = t.Result as ParseObject;
                Debug.Log(id);
                devolverId = Usuario.ObjectId;
                return devolverId;
            }).Wait();
        }
        return devolverId;
    }

    /// <summary>
    /// The refresh comes first, so the file gets the latest infoUsuario values.
    /// </summary>
    public void RefrescarYGuardarLocal()
    {
        RefreshDesdeScriptable();
        EscribirFicheroLocal();
    }
    /// <summary>
    /// The parameter hides the field id; every field below is overwritten only after the fetch
    /// completes.
    /// </summary>
    public void ObtenerBaseDeDatosUsuario(string id)
    {

        var query = ParseObject.GetQuery("Usuario");
        query.GetAsync(id).ContinueWith(t =>
        {
            ParseObject Usuario = t.Result as ParseObject;
            userName = Usuario.Get<string>("User");
            mail = Usuario.Get<string>("Mail");
            ban = Usuario.Get<bool>("Ban");
            nombreRobot = Usuario.Get<string>("RobotNombre");
            experiencia = Usuario.Get<float>("Experiencia");
            monedasUsadas = Usuario.Get<int>("MonedasUsadas");
            monedasActuales = Usuario.Get<int>("MonedasActuales");
            robotId = Usuario.Get<int>("Robot");            
            skinId = Usuario.Get<int>("Skin");
            stat1Ataque = Usuario.Get<float>("Stat1Ataque");
            stat2Ataque = Usuario.Get<float>("Stat2Ataque");
            stat3Ataque = Usuario.Get<float>("Stat3Ataque");
            stat1Defensa = Usuario.Get<float>("Stat1Defensa");
            stat2Defensa = Usuario.Get<float>("Stat2Defensa");
            stat3Defensa = Usuario.Get<float>("Stat3Defensa");
            vidaTotalP1 = Usuario.Get<float>("VidaTotalP1");
            vidaTotalP2 = Usuario.Get<float>("VidaTotalP2");
            vidaTotalP3 = Usuario.Get<float>("VidaTotalP3");
            vidaActualP1 = Usuario.Get<float>("VidaActualP1");
            vidaActualP2 = Usuario.Get<float>("VidaActualP2");
            vidaActualP3 = Usuario.Get<float>("VidaActualP3");
            ganadas = Usuario.Get<int>("Ganadas");
            perdidas = Usuario.Get<int>("Perdidas");
            ganadasPro = Usuario.Get<int>("GanadasPro");
        });
    }


    /// <summary>
    /// Keys go between asterisks and values between double quotes, which is what LeerLocalData
    /// splits on; the group labels contain neither character, so the reader skips them. A value
    /// that contains either character would misalign the pairing.
    /// </summary>
    public void EscribirFicheroLocal()
    {
        //ESCRIBIR FICHERO

        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/write.txt");
        sw.WriteLine("{");
        sw.WriteLine("-userData-");
        sw.WriteLine("[*id*:\"" + id + "\"],");
        sw.WriteLine("[*username*:\"" + userName + "\"],");
        sw.WriteLine("[*mail*:\"" + mail + "\"],");
        // A bool is written as True or False, both of which LeerLocalData accepts.
        sw.WriteLine("[*ban*:\"" + ban + "\"],");
        sw.WriteLine("[*monedasUsadas*:\"" + monedasUsadas + "\"],");
        sw.WriteLine("[*monedasActuales*:\"" + monedasActuales + "\"],");
        // Invariant culture keeps the decimal point as '.', e.g. 1.5 rather than 1,5, so that the
        // invariant parse in LeerLocalData matches.
        sw.WriteLine("[*experiencia*:\"" + experiencia.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*robotNombre*:\"" + nombreRobot + "\"],");
        sw.WriteLine("[*robotId*:\"" + robotId + "\"],");
        sw.WriteLine("[*skinId*:\"" + skinId + "\"],");
        sw.WriteLine("},");

        sw.WriteLine("{");
        sw.WriteLine("-vida-");
        sw.WriteLine("[*vidaActualP1*:\"" + vidaActualP1.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*vidaActualP2*:\"" + vidaActualP2.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*vidaActualP3*:\"" + vidaActualP3.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*vidaTotalP1*:\"" + vidaTotalP1.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*vidaTotalP2*:\"" + vidaTotalP2.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*vidaTotalP3*:\"" + vidaTotalP3.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("},");

        sw.WriteLine("{");
        sw.WriteLine("-stats-");
        sw.WriteLine("[*stat1Ataque*:\"" + stat1Ataque.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat2Ataque*:\"" + stat2Ataque.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat3Ataque*:\"" + stat3Ataque.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat1Defensa*:\"" + stat1Defensa.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat2Defensa*:\"" + stat2Defensa.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat3Defensa*:\"" + stat3Defensa.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("},");

        sw.WriteLine("{");
        sw.WriteLine("-partidas-");
        sw.WriteLine("[*ganadas*:\"" + ganadas + "\"],");
        sw.WriteLine("[*perdidas*:\"" + perdidas + "\"],");
        sw.WriteLine("[*ganadasPro*:\"" + ganadasPro + "\"],");
        sw.WriteLine("},");
        sw.Close();
    }

    /// <summary>
    /// Rebuilds the key/value map from write.txt and parses every field back out of it.
    /// </summary>
    public void LeerLocalData()
    {
        localData = new Dictionary<string, string>();
        Valor.Clear();
        NombreDelValor.Clear();
        using (StreamReader sr = new StreamReader(Application.persistentDataPath + "/write.txt"))
        {
            string leerTodo = sr.ReadToEnd();

            // For a line such as [*id*:"abc"], splitting on '"' gives "[*id*:", "abc", "]," and
            // splitting on '*' gives "[", "id", ":\"abc\"],", so index 1 of each is the value and
            // the key. An empty value such as "" still yields an empty piece, so the pairs stay
            // aligned.
            limpiado1 = leerTodo.Split('"');
            limpiado2 = leerTodo.Split('*');

            for (int i = 1; i < limpiado1.Length; i = i + 2)
            {
                Valor.Add(limpiado1[i]);
            }
            for (int i = 1; i < limpiado2.Length; i = i + 2)
            {
                NombreDelValor.Add(limpiado2[i]);
            }
        }
        // Key and value lists must line up one to one: a duplicate key makes Add throw, and fewer
        // keys than values runs past the end of NombreDelValor.
        for (int i = 0; i < Valor.Count; i++)
        {
            localData.Add(NombreDelValor[i], Valor[i]);
        }
        id = localData.FirstOrDefault(x => x.Key == "id").Value;
        userName = localData.FirstOrDefault(x => x.Key == "username").Value;
        mail = localData.FirstOrDefault(x => x.Key == "mail").Value;
        nombreRobot = localData.FirstOrDefault(z => z.Key == "robotNombre").Value;
        string banCheck = localData.FirstOrDefault(z => z.Key == "ban").Value;
        // Any other text leaves ban at its previous value.
        if (banCheck == "false" || banCheck == "False")
        {
            ban = false;
        }
        else if (banCheck == "true" || banCheck == "True")
        {
            ban = true;
        }

        // A missing key yields a null value here and the parse throws; the integers are parsed
        // with the current culture.
        monedasUsadas = int.Parse(localData.FirstOrDefault(z => z.Key == "monedasUsadas").Value);
        monedasActuales = int.Parse(localData.FirstOrDefault(z => z.Key == "monedasActuales").Value);
        experiencia = float.Parse(localData.FirstOrDefault(z => z.Key == "experiencia").Value, CultureInfo.InvariantCulture);
        robotId = int.Parse(localData.FirstOrDefault(z => z.Key == "robotId").Value);
        skinId = int.Parse(localData.FirstOrDefault(z => z.Key == "skinId").Value);
        stat1Ataque = float.Parse(localData.FirstOrDefault(z => z.Key == "stat1Ataque").Value, CultureInfo.InvariantCulture);
        stat2Ataque = float.Parse(localData.FirstOrDefault(z => z.Key == "stat2Ataque").Value, CultureInfo.InvariantCulture);
        stat3Ataque = float.Parse(localData.FirstOrDefault(z => z.Key == "stat3Ataque").Value, CultureInfo.InvariantCulture);
        stat1Defensa = float.Parse(localData.FirstOrDefault(z => z.Key == "stat1Defensa").Value, CultureInfo.InvariantCulture);
        stat2Defensa = float.Parse(localData.FirstOrDefault(z => z.Key == "stat2Defensa").Value, CultureInfo.InvariantCulture);
        stat3Defensa = float.Parse(localData.FirstOrDefault(z => z.Key == "stat3Defensa").Value, CultureInfo.InvariantCulture);
        vidaTotalP1 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaTotalP1").Value, CultureInfo.InvariantCulture);
        vidaTotalP2 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaTotalP2").Value, CultureInfo.InvariantCulture);
        vidaTotalP3 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaTotalP3").Value, CultureInfo.InvariantCulture);
        vidaActualP1 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaActualP1").Value, CultureInfo.InvariantCulture);
        vidaActualP2 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaActualP2").Value, CultureInfo.InvariantCulture);
        vidaActualP3 = float.Parse(localData.FirstOrDefault(z => z.Key == "vidaActualP3").Value, CultureInfo.InvariantCulture);
        ganadas = int.Parse(localData.FirstOrDefault(z => z.Key == "ganadas").Value);
        perdidas = int.Parse(localData.FirstOrDefault(z => z.Key == "perdidas").Value);
        ganadasPro = int.Parse(localData.FirstOrDefault(z => z.Key == "ganadasPro").Value);
    }
        /// <summary>
        /// The object carries the given objectId, so the save refers to that existing record, and
        /// only the columns set below are sent; User, Mail and Ban are not written.
        /// </summary>
        public void EscribirDataOnline(string id)
    {
        var FicheroUsuario = new ParseObject("Usuario");
        FicheroUsuario.ObjectId = id;
        FicheroUsuario["MonedasUsadas"] = monedasUsadas;
        FicheroUsuario["MonedasActuales"] = monedasActuales;
        FicheroUsuario["RobotNombre"] = nombreRobot;
        FicheroUsuario["Experiencia"] = experiencia;
        FicheroUsuario["Robot"] = robotId;
        FicheroUsuario["Skin"] = skinId;
        FicheroUsuario["VidaActualP1"] = vidaActualP1;
        FicheroUsuario["VidaActualP2"] = vidaActualP2;
        FicheroUsuario["VidaActualP3"] = vidaActualP3;
        FicheroUsuario["VidaTotalP1"] = vidaTotalP1;
        FicheroUsuario["VidaTotalP2"] = vidaTotalP2;
        FicheroUsuario["VidaTotalP3"] = vidaTotalP3;
        FicheroUsuario["Stat1Ataque"] = stat1Ataque;
        FicheroUsuario["Stat2Ataque"] = stat2Ataque;
        FicheroUsuario["Stat3Ataque"] = stat3Ataque;
        FicheroUsuario["Stat1Defensa"] = stat1Defensa;
        FicheroUsuario["Stat2Defensa"] = stat2Defensa;
        FicheroUsuario["Stat3Defensa"] = stat3Defensa;
        FicheroUsuario["Ganadas"] = ganadas;
        FicheroUsuario["Perdidas"] = perdidas;
        FicheroUsuario["GanadasPro"] = ganadasPro;
        FicheroUsuario.SaveAsync();
    }

    /// <summary>
    /// Fetches a Robot record by objectId into the R fields once the query completes.
    /// </summary>
    public void ObtenerBaseDeDatosRobot(string id)
    {

        var query = ParseObject.GetQuery("Robot");
        query.GetAsync(id).ContinueWith(t =>
        {
            ParseObject robot = t.Result as ParseObject;
            idRobot = id;
            nombre = robot.Get<string>("Nombre");
            prefabName = robot.Get<string>("PrefabName");
            stat1AtaqueR = robot.Get<float>("Stat1Ataque");
            stat2AtaqueR = robot.Get<float>("Stat2Ataque");
            stat3AtaqueR = robot.Get<float>("Stat3Ataque");
            stat1DefensaR = robot.Get<float>("Stat1Defensa");
            stat2DefensaR = robot.Get<float>("Stat2Defensa");
            stat3DefensaR = robot.Get<float>("Stat3Defensa");
        });
    }

    /// <summary>
    /// The path is fileName plus ".txt" as given, while LeerLocalDataRobot reads from LocalPath, so
    /// fileName must include that directory for the file to be read back.
    /// </summary>
    public void EscribirFicheroLocalRobot(string fileName)
    {
        //ESCRIBIR FICHERO

        StreamWriter sw = new StreamWriter(fileName + ".txt");
        sw.WriteLine("{");
        sw.WriteLine("-Data-");
        sw.WriteLine("[*idRobot*:\"" + idRobot + "\"],");
        sw.WriteLine("[*Nombre*:\"" + nombre + "\"],");
        sw.WriteLine("},");
        sw.WriteLine("{");
        sw.WriteLine("-Stats-");
        sw.WriteLine("[*prefabName*:\"" + prefabName + "\"],");
        sw.WriteLine("[*stat1Ataque*:\"" + stat1AtaqueR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat2Ataque*:\"" + stat2AtaqueR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat3Ataque*:\"" + stat3AtaqueR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat1Defensa*:\"" + stat1DefensaR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat2Defensa*:\"" + stat2DefensaR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("[*stat3Defensa*:\"" + stat3DefensaR.ToString(CultureInfo.InvariantCulture) + "\"],");
        sw.WriteLine("},");
        sw.Close();
    }
    /// <summary>
    /// Uses locals rather than the R fields, so downloading a robot does not change the one
    /// currently loaded; the file is named after the Nombre column, which is the name
    /// LeerLocalDataRobot is later called with.
    /// </summary>
    public void DescargarFicheroDeRobot(string id)
    {
        string nameP = string.Empty;
        string idR = id;
        string prefabNameP = string.Empty;
        float stat1AtaqueRP = 0;
        float stat2AtaqueRP = 0;
        float stat3AtaqueRP = 0;
        float stat1DefensaRP = 0;
        float stat2DefensaRP = 0;
        float stat3DefensaRP = 0;

        var query = ParseObject.GetQuery("Robot");
        query.GetAsync(id).ContinueWith(t =>
        {
            ParseObject robot = t.Result as ParseObject;            
            idR = id;
            nameP = robot.Get<string>("Nombre");
            prefabNameP = robot.Get<string>("PrefabName");
            stat1AtaqueRP = robot.Get<float>("Stat1Ataque");
            stat2AtaqueRP = robot.Get<float>("Stat2Ataque");
            stat3AtaqueRP = robot.Get<float>("Stat3Ataque");
            stat1DefensaRP = robot.Get<float>("Stat1Defensa");
            stat2DefensaRP = robot.Get<float>("Stat2Defensa");
            stat3DefensaRP = robot.Get<float>("Stat3Defensa");
            Debug.Log(nameP);
            // Writes nothing when the record's name is empty.
            if(nameP != string.Empty)          
            {
                Debug.Log(nameP);
                StreamWriter sw = new StreamWriter(GameManager.Instance.LocalPath + "/" + nameP + ".txt");            
                sw.WriteLine("{");
                sw.WriteLine("-Data-");
                sw.WriteLine("[*idRobot*:\"" + idR + "\"],");
                sw.WriteLine("[*Nombre*:\"" + nameP + "\"],");
                sw.WriteLine("},");
                sw.WriteLine("{");
                 sw.WriteLine("-Stats-");
                 sw.WriteLine("[*prefabName*:\"" + prefabNameP + "\"],");
                 sw.WriteLine("[*stat1Ataque*:\"" + stat1AtaqueRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("[*stat2Ataque*:\"" + stat2AtaqueRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("[*stat3Ataque*:\"" + stat3AtaqueRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("[*stat1Defensa*:\"" + stat1DefensaRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("[*stat2Defensa*:\"" + stat2DefensaRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("[*stat3Defensa*:\"" + stat3DefensaRP.ToString(CultureInfo.InvariantCulture) + "\"],");
                 sw.WriteLine("},");
                 sw.Close();
            } 	       
        });
    }
    /// <summary>
    /// The parameter hides the field nombreRobot; it parses the file the same way as LeerLocalData,
    /// and the StreamReader throws if LocalPath holds no file with that name.
    /// </summary>
    public void LeerLocalDataRobot(string nombreRobot)
    {
        ValorRobot.Clear();
        NombreDelValorRobot.Clear();
        localDataRobot.Clear();
        using (StreamReader sr = new StreamReader(GameManager.Instance.LocalPath + "/" + nombreRobot + ".txt"))
        {
            string leerTodo = sr.ReadToEnd();
            limpiado3 = leerTodo.Split('"');
            limpiado4 = leerTodo.Split('*');

            for (int i = 1; i < limpiado3.Length; i = i + 2)
            {
                ValorRobot.Add(limpiado3[i]);
            }
            for (int i = 1; i < limpiado4.Length; i = i + 2)
            {
                NombreDelValorRobot.Add(limpiado4[i]);
            }
        }
        for (int i = 0; i < ValorRobot.Count; i++)
        {
            localDataRobot.Add(NombreDelValorRobot[i], ValorRobot[i]);
        }
        idRobot = localDataRobot.FirstOrDefault(x => x.Key == "idRobot").Value;
        nombre = localDataRobot.FirstOrDefault(x => x.Key == "Nombre").Value;
        prefabName = localDataRobot.FirstOrDefault(x => x.Key == "prefabName").Value;
        stat1AtaqueR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat1Ataque").Value, CultureInfo.InvariantCulture);
        stat2AtaqueR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat2Ataque").Value, CultureInfo.InvariantCulture);
        stat3AtaqueR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat3Ataque").Value, CultureInfo.InvariantCulture);
        stat1DefensaR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat1Defensa").Value, CultureInfo.InvariantCulture);
        stat2DefensaR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat2Defensa").Value, CultureInfo.InvariantCulture);
        stat3DefensaR = float.Parse(localDataRobot.FirstOrDefault(z => z.Key == "stat3Defensa").Value, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Averages the three attacks and the three defenses, then averages the two results; for
    /// example, attacks 12, 9 and 6 give 9, defenses 20, 10 and 0 give 10, and the ratio is 9.5.
    /// </summary>
    public void CalcularRatio()
    { 
     float sumatoriaAtaque =(ataque1Interpretado + ataque2Interpretado + ataque3Interpretado) / 3;
     float sumatoriaDef = (defensa1Interpretado + defensa2Interpretado + defensa3Interpretado) / 3;
     ratio = (sumatoriaAtaque + sumatoriaDef) / 2;
    }
    /// <summary>
    /// Keeps the upgrades reload in Update to a single run after each user creation.
    /// </summary>
    private bool oneTimes = false;
    /// <summary>
    /// Assigned in Update from the object tagged managerup.
    /// </summary>
    public UpgradesManager upgrades;
}
