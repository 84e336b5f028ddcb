// Test helpers: each test starts from a reset world, a fresh data folder and a GameManager whose
// connectivity probe points at the local Parse Server (started by server/start).
using System;
using System.IO;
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

    public virtual void Dispose() => UnityHost.Reset();

    protected static GameManager CrearGameManager()
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.photonServer.direccionComprobacion = Salud;
        return gm;
    }

    protected static T Objeto<T>(string nombre = null, GameObject padre = null) where T : Component
    {
        var go = new GameObject(nombre ?? typeof(T).Name);
        if (padre != null) go.transform.parent = padre.transform;
        return go.AddComponent<T>();
    }

    protected static Text[] Textos(int n)
    {
        var t = new Text[n];
        for (int i = 0; i < n; i++) t[i] = Objeto<Text>();
        return t;
    }

    protected static void Esperar(Func<bool> condicion, float segundos = 20f) =>
        Assert.True(UnityHost.Run(segundos, condicion), "la condicion no se cumplio a tiempo");

    protected static void PerfilGuardado(string carpetaDatos, string id, string nick, string robot = "Donk",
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
    static T Objeto<T>(string nombre = null) where T : Component => new GameObject(nombre ?? typeof(T).Name).AddComponent<T>();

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
}
