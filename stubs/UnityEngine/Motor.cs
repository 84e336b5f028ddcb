// Plain stand-in for the Unity engine: objects, components, messages, frames, levels and finds.
// Nothing renders; a host (UnityHost) runs the frames in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type tipo; public RequireComponent(Type type) { tipo = type; } }

    public class Object
    {
        internal bool destruido;
        public string name { get; set; } = "";

        static bool EsNulo(Object o) => ReferenceEquals(o, null) || o.destruido;
        public static bool operator ==(Object a, Object b) => EsNulo(a) ? EsNulo(b) : (!EsNulo(b) && ReferenceEquals(a, b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !EsNulo(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && EsNulo(this));
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) { if (!EsNulo(obj)) UnityHost.PorDestruir.Add(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Marks the root of the given object's hierarchy, so passing a child keeps its whole
            // tree across level loads; Unity instead warns and applies this only to root objects.
            if (go != null) go.transform.root.gameObject.persistente = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type tipo)
        {
            foreach (GameObject go in UnityHost.Escena.ToArray())
                if (go.activeInHierarchy) { var c = go.GetComponent(tipo); if (c != null) return c; }
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type tipo) => UnityHost.Escena.ToArray().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.componentes.ToArray()).Where(c => !c.destruido && tipo.IsInstanceOfType(c)).ToArray();
        public static T Instantiate<T>(T original) where T : Object => (T)Clonador.Instanciar(original);
        public static Object Instantiate(Object original) => Clonador.Instanciar(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copia = Clonador.Instanciar(original);
            Transform t = (copia as GameObject)?.transform ?? (copia as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copia;
        }
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> componentes = new List<Component>();
        internal bool activo = true, persistente, esAsset;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string nombre, bool asset)
        {
            if (!asset && System.Threading.Thread.CurrentThread != UnityHost.hiloPrincipal)
                throw new InvalidOperationException("A GameObject can only be created from the main thread");
            name = nombre; esAsset = asset;
            transform = new Transform(); transform.gameObject = this; componentes.Add(transform);
            if (!asset) UnityHost.Escena.Add(this);
        }

        public bool activeSelf => activo;
        public bool activeInHierarchy => activo && !destruido && !esAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activo == value) return;
            activo = value;
            // Only the first activation wakes components: turning an object off sends no
            // OnDisable, and turning it on again sends no OnEnable to components that are already
            // awake, unlike Unity, which sends both each time.
            if (value && activeInHierarchy) Despertar();
        }
        // Awake for the components (and children) that have not woken yet, once they are active.
        internal void Despertar()
        {
            foreach (Component c in componentes.ToArray()) if (c is Behaviour b) b.Despertar();
            foreach (Transform t in transform.hijos.ToArray()) if (t.gameObject.activo) t.gameObject.Despertar();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type tipo)
        {
            foreach (RequireComponent r in tipo.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.tipo) == null) AddComponent(r.tipo);
            Component c = (Component)Activator.CreateInstance(tipo, true);
            c.gameObject = this; componentes.Add(c);
            Serializador.RellenarDefectos(c);
            if (activeInHierarchy && c is Behaviour b) b.Despertar();
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type tipo) => componentes.FirstOrDefault(c => !c.destruido && tipo.IsInstanceOfType(c));
        public T[] GetComponents<T>() => componentes.Where(c => !c.destruido).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => (T)(object)Componentes(typeof(T), false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Componentes(typeof(T), includeInactive).Cast<T>().ToArray();
        internal IEnumerable<Component> Componentes(Type tipo, bool inactivos)
        {
            if (!inactivos && !activeInHierarchy && !esAsset) yield break;
            foreach (Component c in componentes) if (!c.destruido && tipo.IsInstanceOfType(c)) yield return c;
            foreach (Transform h in transform.hijos.ToArray())
                if (inactivos || h.gameObject.activo)
                    foreach (Component c in h.gameObject.Componentes(tipo, inactivos)) yield return c;
        }

        public static GameObject Find(string name)
        {
            string[] partes = name.Trim('/').Split('/');
            foreach (GameObject go in UnityHost.Escena.ToArray())
            {
                if (!go.activeInHierarchy || go.name != partes[^1]) continue;
                Transform t = go.transform; bool ok = true;
                for (int i = partes.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == partes[i]; }
                if (ok) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, and so null from
        /// FindGameObjectWithTag, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            UnityHost.Escena.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public virtual Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type tipo) => gameObject.GetComponent(tipo);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> hijos = new List<Transform>();
        Transform padre;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public override Transform transform => this;

        public Transform parent
        {
            get => padre;
            set
            {
                Vector3 pos = position; Quaternion rot = rotation;
                padre?.hijos.Remove(this);
                padre = value;
                padre?.hijos.Add(this);
                position = pos; rotation = rot;
            }
        }
        public void SetParent(Transform p) => parent = p;
        public Transform root => padre == null ? this : padre.root;
        Vector3 escalaGlobal => padre == null ? localScale : Vector3.Scale(padre.escalaGlobal, localScale);
        public Vector3 position
        {
            get => padre == null ? localPosition : padre.position + padre.rotation * Vector3.Scale(padre.escalaGlobal, localPosition);
            set
            {
                if (padre == null) { localPosition = value; return; }
                Vector3 l = Quaternion.Inverse(padre.rotation) * (value - padre.position), s = padre.escalaGlobal;
                localPosition = new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
            }
        }
        public Quaternion rotation
        {
            get => padre == null ? localRotation : padre.rotation * localRotation;
            set => localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => hijos.Count;
        public Transform GetChild(int index) => hijos[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string parte in n.Split('/')) { t = t.hijos.FirstOrDefault(h => h.name == parte); if (t == null) return null; }
            return t;
        }
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public void LookAt(Transform target) => LookAt(target.position);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(Vector3 v) => position += rotation * v;
        public IEnumerator GetEnumerator() => hijos.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        bool habilitado = true;
        internal bool despierto, iniciado;
        public bool enabled
        {
            get => habilitado;
            // Disabling sends no OnDisable here, unlike Unity, and enabling sends OnEnable only
            // once Awake has run.
            set { if (habilitado == value) return; habilitado = value; if (value && despierto) Mensajes.Enviar(this, "OnEnable"); }
        }
        public bool isActiveAndEnabled => habilitado && gameObject.activeInHierarchy;
        internal void Despertar()
        {
            if (despierto || destruido) return;
            despierto = true;
            Mensajes.Enviar(this, "Awake");
            if (habilitado) Mensajes.Enviar(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Invocacion> invocaciones = new List<Invocacion>();
        internal readonly List<Corrutina> corrutinas = new List<Corrutina>();
        internal class Invocacion { public string metodo; public float cuando, cada; }
        internal class Corrutina { public IEnumerator it; public float hasta; }

        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => invocaciones.Add(new Invocacion { metodo = methodName, cuando = Time.time + time, cada = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invocaciones.Add(new Invocacion { metodo = methodName, cuando = Time.time + time, cada = repeatRate });
        public void CancelInvoke() => invocaciones.Clear();
        public void CancelInvoke(string methodName) => invocaciones.RemoveAll(i => i.metodo == methodName);
        public bool IsInvoking(string methodName) => invocaciones.Any(i => i.metodo == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Corrutina { it = routine };
            if (Avanzar(c)) corrutinas.Add(c);
            return new Coroutine();
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Mensajes.Metodo(GetType(), methodName);
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return StartCoroutine((IEnumerator)r);
        }
        public void StopAllCoroutines() => corrutinas.Clear();

        // One step of a coroutine; false once it has ended.
        internal static bool Avanzar(Corrutina c)
        {
            if (!c.it.MoveNext()) return false;
            // Only WaitForSeconds delays the routine; any other yielded value, a Coroutine or
            // nested IEnumerator included, is not waited on and the routine goes on at the next
            // step, unlike Unity, which waits for a yielded routine to finish.
            c.hasta = c.it.Current is WaitForSeconds w ? Time.time + w.segundos : Time.time;
            return true;
        }
    }

    public class Coroutine { }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float segundos; public WaitForSeconds(float seconds) { segundos = seconds; } }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type tipo)
        {
            var so = (ScriptableObject)Activator.CreateInstance(tipo, true);
            Serializador.RellenarDefectos(so);
            return so;
        }
    }

    // Messages by name, private ones too, from the most derived type up.
    internal static class Mensajes
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Metodo(Type tipo, string nombre)
        {
            lock (cache)
            {
                if (cache.TryGetValue((tipo, nombre), out MethodInfo m)) return m;
                for (Type t = tipo; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == nombre).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return cache[(tipo, nombre)] = m;
            }
        }
        internal static bool Enviar(Component c, string nombre, params object[] args)
        {
            MethodInfo m = Metodo(c.GetType(), nombre);
            // A method that is not found is skipped silently, so Invoke with an unknown name does
            // nothing here, while Unity logs an error.
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] dados = ps.Length == 0 ? null : ps.Select((p, i) => i < args.Length ? args[i] : null).ToArray();
            object r;
            try { r = m.Invoke(c, dados); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (r is IEnumerator it && c is MonoBehaviour mb) mb.StartCoroutine(it);
            return true;
        }
    }
}
