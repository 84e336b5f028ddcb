// Replaces the Parse SDK: ParseObject, ParseQuery and ParseInitializeBehaviour, speaking Parse
// Server's REST API (application id header, JSON over HTTP). Tasks complete on thread-pool threads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Parse
{
    public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
    {
        public string applicationID;
        public string dotnetKey;
        public string server;

        void Awake()
        {
            ParseClient.Initialize(applicationID, dotnetKey, server);
        }
    }

    public static class ParseClient
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static string appId, clientKey, servidor;
        /// <summary>Requests in flight; the tests let them end before they reset the world.</summary>
        internal static int pendientes;

        public static void Initialize(string applicationId, string key, string server)
        {
            appId = applicationId; clientKey = key;
            servidor = server.StartsWith("http") ? server : "http://" + server;
            if (!servidor.EndsWith("/")) servidor += "/";
        }

        internal static async Task<JsonElement> Pedir(HttpMethod metodo, string ruta, object cuerpo = null)
        {
            if (servidor == null) throw new InvalidOperationException("Parse no esta inicializado");
            var req = new HttpRequestMessage(metodo, servidor + ruta);
            req.Headers.Add("X-Parse-Application-Id", appId);
            if (!string.IsNullOrEmpty(clientKey)) req.Headers.Add("X-Parse-Client-Key", clientKey);
            if (cuerpo != null) req.Content = new StringContent(JsonSerializer.Serialize(cuerpo), Encoding.UTF8, "application/json");
            Interlocked.Increment(ref pendientes);
            try
            {
                using var resp = await http.SendAsync(req).ConfigureAwait(false);
                string texto = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Code here is the HTTP status and the message is the raw response body, whereas
                // the Parse SDK reports the server's own Parse error code and message.
                if (!resp.IsSuccessStatusCode) throw new ParseException((int)resp.StatusCode, texto);
                return JsonDocument.Parse(texto).RootElement.Clone();
            }
            finally { Interlocked.Decrement(ref pendientes); }
        }
    }

    public class ParseException : Exception
    {
        public int Code { get; }
        public ParseException(int code, string message) : base(message) { Code = code; }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> datos = new Dictionary<string, object>();
        readonly HashSet<string> cambiados = new HashSet<string>();
        public string ClassName { get; }
        public string ObjectId { get; set; }

        public ParseObject(string className) { ClassName = className; }

        public object this[string key]
        {
            get => datos[key];
            set { datos[key] = value; cambiados.Add(key); }
        }
        public bool ContainsKey(string key) => datos.ContainsKey(key);

        public T Get<T>(string key)
        {
            if (!datos.TryGetValue(key, out var v)) throw new KeyNotFoundException("Key " + key + " not found in " + ClassName);
            if (v is T t) return t;
            return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);

        /// <summary>Creates the row when there is no ObjectId, else updates the fields set.</summary>
        public Task SaveAsync() => Guardar();

        async Task Guardar()
        {
            var cuerpo = cambiados.ToDictionary(k => k, k => datos[k]);
            if (string.IsNullOrEmpty(ObjectId))
            {
                var r = await ParseClient.Pedir(HttpMethod.Post, "classes/" + ClassName, cuerpo).ConfigureAwait(false);
                ObjectId = r.GetProperty("objectId").GetString();
            }
            else await ParseClient.Pedir(HttpMethod.Put, "classes/" + ClassName + "/" + ObjectId, cuerpo).ConfigureAwait(false);
            cambiados.Clear();
        }

        internal static ParseObject DesdeJson(string clase, JsonElement j)
        {
            var o = new ParseObject(clase);
            foreach (var p in j.EnumerateObject())
            {
                if (p.Name == "objectId") { o.ObjectId = p.Value.GetString(); continue; }
                // In this stub numbers always come back as double, dates, pointers, arrays and
                // objects stay raw JsonElement values, and createdAt and updatedAt land among the
                // keys; the Parse SDK decodes these into typed values and exposes the timestamps
                // as properties instead.
                o.datos[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.String => p.Value.GetString(),
                    JsonValueKind.Number => p.Value.GetDouble(),
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Null => null,
                    _ => p.Value.Clone(),
                };
            }
            return o;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string clase;
        readonly Dictionary<string, object> condiciones;
        readonly string orden;

        internal ParseQuery(string className, Dictionary<string, object> where = null, string order = null)
        {
            clase = className;
            condiciones = where ?? new Dictionary<string, object>();
            orden = order;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value) =>
            new ParseQuery<T>(clase, new Dictionary<string, object>(condiciones) { [key] = value }, orden);

        /// <summary>Results sorted by key, highest first (the REST query's order=-key).</summary>
        public ParseQuery<T> OrderByDescending(string key) => new ParseQuery<T>(clase, condiciones, "-" + key);

        /// <summary>The LINQ form: where o.Get&lt;X&gt;("key") == value.</summary>
        public ParseQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            // Only an equality between a Get call and a value is understood, and anything else
            // throws NotSupportedException, unlike the Parse SDK, which also translates
            // comparisons, combined conditions and more.
            if (predicate.Body is BinaryExpression b && b.NodeType == ExpressionType.Equal
                && b.Left is MethodCallExpression m && m.Method.Name == "Get")
            {
                string key = (string)Expression.Lambda(m.Arguments[0]).Compile().DynamicInvoke();
                object valor = Expression.Lambda(b.Right).Compile().DynamicInvoke();
                return WhereEqualTo(key, valor);
            }
            throw new NotSupportedException("Consulta no soportada: " + predicate);
        }

        public Task<T> GetAsync(string objectId) => Obtener(objectId);
        async Task<T> Obtener(string objectId)
        {
            if (string.IsNullOrEmpty(objectId)) throw new ParseException(101, "Object not found.");
            var r = await ParseClient.Pedir(HttpMethod.Get, "classes/" + clase + "/" + Uri.EscapeDataString(objectId ?? "")).ConfigureAwait(false);
            return (T)ParseObject.DesdeJson(clase, r);
        }

        public Task<T> FirstAsync() => Primero();
        async Task<T> Primero()
        {
            string where = Uri.EscapeDataString(JsonSerializer.Serialize(condiciones));
            string orden = this.orden == null ? "" : "&order=" + Uri.EscapeDataString(this.orden);
            var r = await ParseClient.Pedir(HttpMethod.Get, "classes/" + clase + "?limit=1" + orden + "&where=" + where).ConfigureAwait(false);
            var res = r.GetProperty("results");
            if (res.GetArrayLength() == 0) throw new ParseException(101, "Object not found.");
            return (T)ParseObject.DesdeJson(clase, res[0]);
        }
    }
}
