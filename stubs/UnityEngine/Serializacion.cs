// Plain stand-in for the Unity engine: Unity's serialized defaults, Instantiate's copy and
// Resources loaded from JSON files (Resources/<path>.json beside the build output).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's serialization with plain reflection. Serializados lists each type's public
    /// or [SerializeField] fields that are not readonly or [NonSerialized], stopping at the
    /// engine's own types. RellenarDefectos uses that list to fill nulls and Copiar uses it to
    /// deep-copy; Clonador builds Instantiate's copies from both, and Resources builds assets from
    /// JSON files.
    /// </summary>
    internal static class Serializador
    {
        const BindingFlags Campos = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> Serializados(Type tipo)
        {
            for (Type t = tipo; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Campos))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool EsDatoPropio(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum
            && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.Assembly != typeof(Object).Assembly;

        /// <summary>No null string, array, List or [Serializable] object in the serialized fields, a few levels deep.</summary>
        internal static void RellenarDefectos(object obj, int nivel = 0)
        {
            if (obj == null || nivel > 6) return;
            foreach (var f in Serializados(obj.GetType()))
            {
                object v = f.GetValue(obj), nuevo = Rellenar(f.FieldType, v, nivel);
                if (!ReferenceEquals(v, nuevo) || f.FieldType.IsValueType) f.SetValue(obj, nuevo);
            }
        }

        static object Rellenar(Type t, object v, int nivel)
        {
            if (t == typeof(string)) return v ?? "";
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var e = t.GetElementType();
                var arr = (Array)(v ?? Array.CreateInstance(e, 0));
                if (e == typeof(string) || EsDatoPropio(e))
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Rellenar(e, arr.GetValue(i), nivel + 1), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return v ?? Activator.CreateInstance(t);
            if (EsDatoPropio(t))
            {
                v ??= Activator.CreateInstance(t, true);
                RellenarDefectos(v, nivel + 1);
            }
            return v;
        }

        static readonly JsonSerializerOptions opciones = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Applies a JSON object's values to the fields of the same name.</summary>
        internal static void Aplicar(object obj, JsonElement campos)
        {
            var todos = Serializados(obj.GetType()).ToList();
            foreach (var p in campos.EnumerateObject())
            {
                var f = todos.FirstOrDefault(x => x.Name == p.Name);
                if (f != null) f.SetValue(obj, p.Value.Deserialize(f.FieldType, opciones));
            }
        }

        /// <summary>A copy of serialized data: arrays, lists and [Serializable] objects are new, Object references pass through the map.</summary>
        internal static object Copiar(object v, Dictionary<Object, Object> mapa)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return mapa.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Array a:
                    var copia = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copia.SetValue(Copiar(a.GetValue(i), mapa), i);
                    return copia;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var lista = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) lista.Add(Copiar(x, mapa));
                    return lista;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || !EsDatoPropio(t)) return v;
            object nuevo = t.IsValueType ? v : Activator.CreateInstance(t, true);
            foreach (var f in Serializados(t)) f.SetValue(nuevo, Copiar(f.GetValue(v), mapa));
            return nuevo;
        }
    }

    internal static class Clonador
    {
        internal static Object Instanciar(Object original)
        {
            if (original is ScriptableObject so)
            {
                var copia = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                foreach (var f in Serializador.Serializados(so.GetType())) f.SetValue(copia, Serializador.Copiar(f.GetValue(so), new Dictionary<Object, Object>()));
                copia.name = so.name + "(Clone)";
                return copia;
            }
            GameObject raiz = (original as GameObject) ?? ((Component)original).gameObject;
            var mapa = new Dictionary<Object, Object>();
            GameObject nuevo = Crear(raiz, null, mapa);
            nuevo.name = raiz.name + "(Clone)";
            foreach (var par in mapa.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                foreach (var f in Serializador.Serializados(par.Key.GetType()))
                    f.SetValue(par.Value, Serializador.Copiar(f.GetValue(par.Key), mapa));
                Serializador.RellenarDefectos(par.Value);
            }
            if (nuevo.activeInHierarchy) nuevo.Despertar();
            return original is GameObject ? nuevo : mapa[original];
        }

        static GameObject Crear(GameObject origen, Transform padre, Dictionary<Object, Object> mapa)
        {
            var go = new GameObject(origen.name) { tag = origen.tag };
            go.activo = origen.activo;
            mapa[origen] = go; mapa[origen.transform] = go.transform;
            if (padre != null) go.transform.parent = padre;
            go.transform.localPosition = origen.transform.localPosition;
            go.transform.localRotation = origen.transform.localRotation;
            go.transform.localScale = origen.transform.localScale;
            foreach (var c in origen.componentes.Where(c => !(c is Transform)))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go; go.componentes.Add(nc); mapa[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
            }
            foreach (Transform h in origen.transform.hijos) Crear(h.gameObject, go.transform, mapa);
            return go;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The cache is keyed by path alone, so a later Load of the same path with another type
            // gets the first asset back, and Load<T> then gives null when that asset is not a T.
            // Unity instead looks for an asset of the requested type at that path.
            if (cache.TryGetValue(path, out var hecho)) return hecho;
            string fichero = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(fichero)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(fichero));
            JsonElement j = doc.RootElement;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                var so = ScriptableObject.CreateInstance(systemTypeInstance);
                Serializador.Aplicar(so, j);
                asset = so;
            }
            else asset = Prefab(j, null);
            asset.name = Path.GetFileName(path);
            return cache[path] = asset;
        }

        // {"name", "tag", "active", "components": [{"type", "fields"}], "children": [...]}, kept out of the scene.
        static GameObject Prefab(JsonElement j, Transform padre)
        {
            var go = new GameObject(j.TryGetProperty("name", out var n) ? n.GetString() : "", true);
            if (j.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (j.TryGetProperty("active", out var act)) go.activo = act.GetBoolean();
            if (padre != null) go.transform.parent = padre;
            if (j.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    string nombre = c.GetProperty("type").GetString();
                    Type t = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly).Assemblies.Select(a => a.GetType(nombre)).FirstOrDefault(x => x != null);
                    var comp = go.GetComponent(t) ?? go.AddComponent(t);
                    if (c.TryGetProperty("fields", out var f)) Serializador.Aplicar(comp, f);
                }
            if (j.TryGetProperty("children", out var hijos))
                foreach (var h in hijos.EnumerateArray()) Prefab(h, go.transform);
            return go;
        }
    }
}
