// Plain stand-in for the Unity engine: the frame loop, levels, time, input, storage and logging.
// UnityHost is the stand-in's own class: a host or a test runs frames, resets the world, hears
// level loads and sets the data folder and touches through it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> Escena = new List<GameObject>();
        internal static readonly List<Object> PorDestruir = new List<Object>();
        internal static string nivelPendiente;
        internal static bool salir;
        static readonly Stopwatch reloj = Stopwatch.StartNew();
        static double ultimoFrame;
        /// <summary>The thread that resets the world and runs its frames; only it may create objects, as in Unity.</summary>
        internal static System.Threading.Thread hiloPrincipal = System.Threading.Thread.CurrentThread;

        /// <summary>Raised after a level load, with the level's name.</summary>
        public static event Action<string> LevelLoaded;
        /// <summary>Exceptions thrown by the scripts' messages, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested => salir;
        public static int TouchCount { get => Input.touchCount; set => Input.touchCount = value; }
        public static string DataPath { get => Application.persistentDataPath; set { Application.persistentDataPath = value; PlayerPrefs.datos = null; } }

        /// <summary>Destroys every object and clears time, levels, caches and callbacks.</summary>
        public static void Reset()
        {
            hiloPrincipal = System.Threading.Thread.CurrentThread;
            foreach (var go in Escena.ToArray()) { go.destruido = true; foreach (var c in go.componentes) c.destruido = true; }
            Escena.Clear(); PorDestruir.Clear(); Exceptions.Clear(); LevelLoaded = null;
            nivelPendiente = null; salir = false; Input.touchCount = 0;
            Application.loadedLevelName = ""; Resources.cache.Clear(); PlayerPrefs.datos = null;
            reloj.Restart(); ultimoFrame = 0; Time.time = 0; Time.deltaTime = 0;
        }

        /// <summary>One frame: Start, FixedUpdate, Update, Invokes and coroutines, LateUpdate, OnGUI, then destructions and a pending level load.</summary>
        public static void RunFrame()
        {
            hiloPrincipal = System.Threading.Thread.CurrentThread;
            double ahora = reloj.Elapsed.TotalSeconds;
            Time.deltaTime = (float)(ahora - ultimoFrame); ultimoFrame = ahora; Time.time = (float)ahora;
            GUILayout.etiquetas.Clear();
            var vivos = Comportamientos();
            foreach (var b in vivos) if (!b.iniciado && Vivo(b)) { b.iniciado = true; Mensajes.Enviar(b, "Start"); }
            // FixedUpdate is sent exactly once per frame, just before Update, unlike Unity, which
            // runs it zero or more times per frame on a fixed timestep.
            foreach (string m in new[] { "FixedUpdate", "Update" })
                foreach (var b in vivos) if (b.iniciado && Vivo(b)) Mensajes.Enviar(b, m);
            // Invokes and coroutines run here for every MonoBehaviour in the scene, even one on an
            // inactive GameObject, while Unity stops a component's coroutines when its GameObject
            // is deactivated.
            foreach (var mb in Escena.ToArray().SelectMany(g => g.componentes.ToArray()).OfType<MonoBehaviour>())
            {
                foreach (var inv in mb.invocaciones.ToArray())
                {
                    if (mb.destruido || inv.cuando > Time.time) continue;
                    if (inv.cada < 0) mb.invocaciones.Remove(inv); else inv.cuando += Math.Max(inv.cada, 0.0001f);
                    Mensajes.Enviar(mb, inv.metodo);
                }
                foreach (var c in mb.corrutinas.ToArray())
                {
                    if (mb.destruido || c.hasta > Time.time || !mb.corrutinas.Contains(c)) continue;
                    try { if (!MonoBehaviour.Avanzar(c)) mb.corrutinas.Remove(c); }
                    catch (Exception e) { mb.corrutinas.Remove(c); Debug.LogException(e); }
                }
            }
            foreach (string m in new[] { "LateUpdate", "OnGUI" })
                foreach (var b in vivos) if (b.iniciado && Vivo(b)) Mensajes.Enviar(b, m);
            Destrucciones();
            if (nivelPendiente != null) CargarNivel();
        }

        /// <summary>Runs frames in real time for the given seconds, until the predicate holds or the game asks to quit.</summary>
        public static bool Run(float seconds, Func<bool> until = null)
        {
            var fin = reloj.Elapsed.TotalSeconds + seconds;
            while (reloj.Elapsed.TotalSeconds < fin && !salir)
            {
                RunFrame();
                if (until != null && until()) return true;
                System.Threading.Thread.Sleep(10);
            }
            return until == null;
        }

        static bool Vivo(Behaviour b) => !b.destruido && b.enabled && b.gameObject.activeInHierarchy;
        static List<Behaviour> Comportamientos() =>
            Escena.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.componentes.ToArray()).OfType<Behaviour>().Where(b => b.despierto).ToList();

        static void Destrucciones()
        {
            while (PorDestruir.Count > 0)
            {
                var lista = PorDestruir.ToArray(); PorDestruir.Clear();
                foreach (var o in lista) Destruir(o);
            }
        }
        static void Destruir(Object o)
        {
            if (o.destruido) return;
            if (o is GameObject go)
            {
                go.destruido = true;
                foreach (Transform h in go.transform.hijos.ToArray()) Destruir(h.gameObject);
                foreach (var c in go.componentes.ToArray()) if (c is Transform) c.destruido = true; else Destruir(c);
                Escena.Remove(go);
                go.transform.parent?.hijos.Remove(go.transform);
            }
            else if (o is Transform t) { if (!t.gameObject.destruido) Destruir(t.gameObject); }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.despierto) Mensajes.Enviar(c, "OnDestroy");
                c.destruido = true; c.gameObject.componentes.Remove(c);
                if (c is MonoBehaviour mb) { mb.invocaciones.Clear(); mb.corrutinas.Clear(); }
            }
            else o.destruido = true;
        }

        static void CargarNivel()
        {
            string nivel = nivelPendiente; nivelPendiente = null;
            foreach (var go in Escena.ToArray()) if (go.transform.parent == null && !go.persistente) Destruir(go);
            Application.loadedLevelName = nivel;
            Debug.Log("Nivel cargado: " + nivel);
            LevelLoaded?.Invoke(nivel);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-datos");
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => UnityHost.nivelPendiente = name;
        /// <summary>
        /// Only sets a flag that Run checks before each frame, and RunFrame called directly goes on
        /// regardless, unlike Unity, where the player exits.
        /// </summary>
        public static void Quit() => UnityHost.salir = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static int touchCount { get; internal set; }
    }

    public static class Debug
    {
        static readonly object cerrojo = new object();
        public static void Log(object message) { lock (cerrojo) Console.WriteLine(message); }
        public static void LogError(object message) { lock (cerrojo) Console.WriteLine("ERROR: " + message); }
        public static void LogException(Exception e)
        {
            lock (UnityHost.Exceptions) UnityHost.Exceptions.Add(e);
            LogError(e);
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> datos;
        static string Fichero => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Datos => datos ??= File.Exists(Fichero)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Fichero)) : new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") => Datos.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each call writes the whole store to disk at once, while Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Datos[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Fichero, JsonSerializer.Serialize(Datos));
        }
        public static bool HasKey(string key) => Datos.ContainsKey(key);
    }
}
