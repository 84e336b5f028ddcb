// Test helpers: each test starts from a reset world, a fresh data folder and a GameManager whose
// connectivity probe points at the local Parse Server (started by server/start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Mundo : IDisposable
{
    public const string Salud = "http://127.0.0.1:1337/parse/health";
    protected readonly string carpeta;

    protected Mundo()
    {
        UnityHost.Reset();
        GameManager._instance = null;
        carpeta = Path.Combine(Path.GetTempPath(), "pruebas-juego", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(carpeta);
        UnityHost.DataPath = carpeta;
    }

    /// <summary>The test's Parse requests and their callbacks end in its own world, before the reset.</summary>
    public virtual void Dispose()
    {
        var fin = DateTime.Now.AddSeconds(30);
        while (Parse.ParseClient.pendientes > 0 && DateTime.Now < fin) System.Threading.Thread.Sleep(10);
        System.Threading.Thread.Sleep(100);
        UnityHost.Reset();
    }

    protected static GameManager CrearGameManager()
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.photonServer.direccionComprobacion = Salud;
        return gm;
    }

    public static T Objeto<T>(string nombre = null, GameObject padre = null) where T : Component
    {
        var go = new GameObject(nombre ?? typeof(T).Name);
        if (padre != null) go.transform.parent = padre.transform;
        return go.AddComponent<T>();
    }

    public static Text[] Textos(int n)
    {
        var t = new Text[n];
        for (int i = 0; i < n; i++) t[i] = Objeto<Text>();
        return t;
    }

    protected static void Esperar(Func<bool> condicion, float segundos = 20f) =>
        Assert.True(UnityHost.Run(segundos, condicion), "la condicion no se cumplio a tiempo");

    /// <summary>The newest Batallas row with this round id: the one its host created last.</summary>
    public static string FilaMasNueva(string idCustom) =>
        Parse.ParseObject.GetQuery("Batallas").WhereEqualTo("idCustom", idCustom).OrderByDescending("createdAt").FirstAsync().Result.ObjectId;

    /// <summary>How many Batallas rows made since a moment carry this round id, counted by Parse Server.</summary>
    public static int Filas(string idCustom, DateTime desde)
    {
        using var http = new System.Net.Http.HttpClient();
        var createdAt = new Dictionary<string, object> { ["$gte"] = new { __type = "Date", iso = desde.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ") } };
        var pedido = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "http://127.0.0.1:1337/parse/classes/Batallas?count=1&limit=0&where="
            + Uri.EscapeDataString(System.Text.Json.JsonSerializer.Serialize(new { idCustom, createdAt })));
        pedido.Headers.Add("X-Parse-Application-Id", "juegoRobots");
        using var respuesta = http.Send(pedido);
        return System.Text.Json.JsonDocument.Parse(respuesta.Content.ReadAsStream()).RootElement.GetProperty("count").GetInt32();
    }

    /// <summary>Runs a step on a device whose culture writes decimals with a comma.</summary>
    public static void ConComa(Action paso)
    {
        var antes = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
        try { paso(); } finally { System.Globalization.CultureInfo.CurrentCulture = antes; }
    }

    /// <summary>A player's click: a disabled or not interactable Button takes none.</summary>
    public static void Clic(GameObject boton)
    {
        var b = boton.GetComponent<Button>();
        if (b.enabled && b.interactable && boton.activeInHierarchy) b.onClick.Invoke();
    }

    public static void PerfilGuardado(string carpetaDatos, string id, string nick, string robot = "Donk",
        float vida = 30, float vidaTotal = 40, int monedas = 300, int skin = 0)
    {
        File.WriteAllText(Path.Combine(carpetaDatos, "write.txt"),
            $"{{\n-userData-\n[*id*:\"{id}\"],\n[*username*:\"{nick}\"],\n[*mail*:\"Nada\"],\n[*ban*:\"False\"],\n" +
            $"[*monedasUsadas*:\"0\"],\n[*monedasActuales*:\"{monedas}\"],\n[*experiencia*:\"1\"],\n[*robotNombre*:\"{robot}\"],\n" +
            $"[*robotId*:\"1\"],\n[*skinId*:\"{skin}\"],\n}},\n{{\n-vida-\n[*vidaActualP1*:\"{vida}\"],\n[*vidaActualP2*:\"{vida}\"],\n" +
            $"[*vidaActualP3*:\"{vida}\"],\n[*vidaTotalP1*:\"{vidaTotal}\"],\n[*vidaTotalP2*:\"{vidaTotal}\"],\n[*vidaTotalP3*:\"{vidaTotal}\"],\n}},\n" +
            "{\n-stats-\n[*stat1Ataque*:\"1\"],\n[*stat2Ataque*:\"2\"],\n[*stat3Ataque*:\"3\"],\n[*stat1Defensa*:\"0\"],\n" +
            "[*stat2Defensa*:\"0\"],\n[*stat3Defensa*:\"0\"],\n},\n{\n-partidas-\n[*ganadas*:\"0\"],\n[*perdidas*:\"0\"],\n[*ganadasPro*:\"0\"],\n},\n");
        File.WriteAllText(Path.Combine(carpetaDatos, robot + ".txt"),
            $"{{\n-Data-\n[*idRobot*:\"cxySbqAXzs\"],\n[*Nombre*:\"{robot}\"],\n}},\n{{\n-Stats-\n[*prefabName*:\"{robot}\"],\n" +
            "[*stat1Ataque*:\"12\"],\n[*stat2Ataque*:\"15\"],\n[*stat3Ataque*:\"10\"],\n[*stat1Defensa*:\"40\"],\n[*stat2Defensa*:\"35\"],\n[*stat3Defensa*:\"45\"],\n},\n");
    }
}

public static class Pantallas
{
    static T Objeto<T>(string nombre = null) where T : Component => Mundo.Objeto<T>(nombre);

    /// <summary>The Upgrades screen as its scene holds it: the shop tagged managerup with its references.</summary>
    public static UpgradesManager Tienda()
    {
        var go = new GameObject("Tienda") { tag = "managerup" };
        go.SetActive(false);
        var u = go.AddComponent<UpgradesManager>();
        u.costeMejoraAtaque = 50; u.costeMejoraVida = 40; u.costeCuracion = 10;
        u.robot1 = new GameObject("robot1"); u.robot2 = new GameObject("robot2"); u.robot3 = new GameObject("robot3");
        u.shopPopup = new GameObject("shopPopup"); u.shopPopup.SetActive(false);
        u.dineroActualText = Objeto<Text>(); u.nombreCorp = Objeto<Text>(); u.nombreRobot = Objeto<Text>();
        u.ataqueParte1Text = Objeto<Text>(); u.ataqueParte2Text = Objeto<Text>(); u.ataqueParte3Text = Objeto<Text>();
        u.defensaParte1Text = Objeto<Text>(); u.defensaParte2Text = Objeto<Text>(); u.defensaParte3Text = Objeto<Text>();
        u.curarParte1 = Objeto<Button>(); u.curarParte2 = Objeto<Button>(); u.curarParte3 = Objeto<Button>();
        u.subirVidaParte1 = Objeto<Button>(); u.subirVidaParte2 = Objeto<Button>(); u.subirVidaParte3 = Objeto<Button>();
        u.vidaParte1Image = Objeto<Image>(); u.vidaParte2Image = Objeto<Image>(); u.vidaParte3Image = Objeto<Image>();
        u.combateEntrenamiento = Objeto<Toggle>();
        u.combateScriptable = GameManager.Instance.infocombate;
        go.SetActive(true);
        return u;
    }

    static Button Boton(string nombre)
    {
        var b = Objeto<Button>(nombre);
        b.gameObject.AddComponent<Image>();
        return b;
    }
    static GameObject[] Objetos(string nombre, int n)
    {
        var g = new GameObject[n];
        for (int i = 0; i < n; i++) g[i] = new GameObject(nombre + i);
        return g;
    }
    static Text[] Textos(int n) => Mundo.Textos(n);

    /// <summary>The matchmaking part of the pre-combat screen: UIDatosParaMatchMaking, tagged matchmakingmanager, with its canvases and lists.</summary>
    public static UIDatosParaMatchMaking Matchmaking()
    {
        var go = new GameObject("Matchmaking") { tag = "matchmakingmanager" };
        go.SetActive(false);
        var ui = go.AddComponent<UIDatosParaMatchMaking>();
        ui.MP = Objeto<Canvas>("MP"); ui.attacks = Objeto<Canvas>("Ataques"); ui.NoConnection = new GameObject("NoConnection");
        ui.id = Objeto<Text>(); ui.nick = Objeto<Text>(); ui.robotId = Objeto<Text>(); ui.ratio = Objeto<Text>();
        ui.playerData = new[] { Objeto<PlayerData>(), Objeto<PlayerData>() };
        ui.competidores = new[] { Objeto<PlayerDataCompetidor>(), Objeto<PlayerDataCompetidor>() };
        ui.combatientes = new[] { Objeto<PlayerDataCompetidor>(), Objeto<PlayerDataCompetidor>() };
        foreach (var p in ui.playerData.Concat(ui.competidores).Concat(ui.combatientes))
        {
            p.id = Objeto<Text>(); p.nick = Objeto<Text>(); p.robotId = Objeto<Text>(); p.ratio = Objeto<Text>();
        }
        go.SetActive(true);
        return ui;
    }

    /// <summary>The pre-combat screen: EscenaPrecombate with its slots, frames, icons and labels, and EnvioSecuencias with "Start" and "CONFIRMAR".</summary>
    public static EnvioSecuencias PreCombate()
    {
        var go = new GameObject("PreCombate");
        go.SetActive(false);
        var e = go.AddComponent<EscenaPrecombate>();
        e.secuencia1Button = new[] { Boton("s1a"), Boton("s1b") };
        e.secuencia2Button = new[] { Boton("s2a"), Boton("s2b") };
        e.secuencia3Button = new[] { Boton("s3a"), Boton("s3b") };
        e.SecuenciaIndividual = new[] { e.secuencia1Button[0], e.secuencia1Button[1], e.secuencia2Button[0], e.secuencia2Button[1],
            e.secuencia3Button[0], e.secuencia3Button[1] }.Select(b => b.gameObject).ToArray();
        e.MarcoBotonoes = Enumerable.Range(0, 6).Select(i => Objeto<Image>("marco" + i)).ToArray();
        e.robotsUser = Objetos("robotUsuario", 3); e.robotsEnemy = Objetos("robotEnemigo", 3);
        e.IconoAtaqueCabeza = new Sprite(); e.IconoAtaqueBrazos = new Sprite(); e.IconoAtaquePiernas = new Sprite();
        e.IconoDefensaCabeza = new Sprite(); e.IconoDefensaBrazos = new Sprite(); e.IconoDefensaPiernas = new Sprite();
        e.infoCabezaPlayer = Textos(2); e.infoBrazosPlayer = Textos(2); e.infoPiernasPlayer = Textos(2);
        e.infoCabezaEnemigo = Textos(2); e.infoBrazosEnemigo = Textos(2); e.infoPiernasEnemigo = Textos(2);
        e.botonesPlayer = Enumerable.Range(0, 3).Select(i => Boton("parte" + i).gameObject).ToArray();
        e.botonesEnemy = Enumerable.Range(0, 3).Select(i => Boton("parteEnemigo" + i).gameObject).ToArray();
        // As the scene wires them: the player's parts pick the attack, the enemy's the target.
        var ataques = new UnityEngine.Events.UnityAction[] { e.Ataque1, e.Ataque2, e.Ataque3 };
        var partes = new UnityEngine.Events.UnityAction[] { e.Parte1, e.Parte2, e.Parte3 };
        for (int i = 0; i < 3; i++)
        {
            e.botonesPlayer[i].GetComponent<Button>().onClick.AddListener(ataques[i]);
            e.botonesEnemy[i].GetComponent<Button>().onClick.AddListener(partes[i]);
        }
        e.botonesDesabilitados = new[] { new Sprite(), new Sprite(), new Sprite() };
        e.botonAbandono = new GameObject("Abandonar");
        Boton("Start"); Boton("CONFIRMAR");
        var envio = go.AddComponent<EnvioSecuencias>();
        envio.pre = e;
        go.SetActive(true);
        return envio;
    }

    /// <summary>The battle screen: BattleManager with three robot models, the two positions with p1..p3, the control, cameras and texts.</summary>
    public static BattleManager Batalla(int pausa = 0)
    {
        var gm = GameManager.Instance;
        var modelos = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            modelos[i] = new GameObject("Modelo" + i);
            modelos[i].transform.position = new Vector3(0, -100, 0);
            var cuerpo = Objeto<Animator>("Cuerpo");
            cuerpo.transform.parent = modelos[i].transform;
            modelos[i].AddComponent<ManagerParticulas>().datosRobot = gm.infoUsuario.robot;
        }
        Transform Posicion(string nombre, float x)
        {
            var t = new GameObject(nombre).transform;
            t.position = new Vector3(x, 0, 0);
            foreach (var p in new[] { "p1", "p2", "p3" }) new GameObject(p).transform.parent = t;
            return t;
        }
        var posiciones = new[] { Posicion("Izquierda", -3), Posicion("Derecha", 3) };
        var camara = new GameObject("Camara") { tag = "MainCamera" };
        camara.AddComponent<Camera>();
        camara.AddComponent<UnityStandardAssets.ImageEffects.TiltShift>();
        camara.AddComponent<MovimientoCamara>().puntoInicio = new GameObject("Inicio").transform;
        camara.transform.position = new Vector3(0, 0, -10);
        new GameObject("PuntoCamara") { tag = "p1cam" };

        var go = new GameObject("Batalla");
        go.SetActive(false);
        var bm = go.AddComponent<BattleManager>();
        bm.datosDeCombate = gm.infocombate;
        bm.prefabsRobots = modelos; bm.posicionesRobots = posiciones;
        bm.nombreJ1 = Objeto<Text>(); bm.nombreJ2 = Objeto<Text>(); bm.infoText = Objeto<Text>();
        bm.animText = Objeto<Animator>("AnimTexto");
        bm.pausa1 = bm.pausa2 = bm.pausa3 = pausa;
        bm.robotControl = Objeto<RobotBatallaControl>("Control");
        Objeto<ManagerCam>().camarasEscena = new[] { Objeto<Camera>(), Objeto<Camera>(), Objeto<Camera>() };
        go.SetActive(true);
        return bm;
    }
}
