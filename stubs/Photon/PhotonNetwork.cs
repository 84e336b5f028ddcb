// Replaces PUN Classic (Photon Unity Networking) with PUN's names for what the scripts call. It
// speaks to the relay in stubs/PhotonServer: one JSON object a line over TCP (see that file).
// What arrives is handled on the main thread by PhotonHandler, kept across level loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public enum PeerState { Uninitialized, PeerCreated, Connecting, Connected, ConnectedToMaster, Joining, Joined, Leaving, Disconnecting, Disconnected }
public enum PhotonLogLevel { ErrorsOnly, Informational, Full }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum DisconnectCause { ExceptionOnConnect, Exception, DisconnectByServer, DisconnectByClientTimeout, InternalReceiveException }

[AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }

public class ServerSettings : ScriptableObject
{
    public string AppID = "";
    public string ServerAddress = "127.0.0.1";
    public int ServerPort = 5055;
}

public class PhotonPlayer
{
    public int ID { get; }
    public string name { get; set; }
    public bool isLocal { get; }
    public bool isMasterClient => PhotonNetwork.masterId == ID;
    public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; this.name = name; }
    public override string ToString() => $"#{ID} '{name}'";
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount => PhotonNetwork.jugadores.Count;
    public byte maxPlayers { get; internal set; }
}
public class Room : RoomInfo { }

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
}

public class TypedLobby
{
    public string Name = "";
    public static readonly TypedLobby Default = new TypedLobby();
}

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public PhotonView photonView;
}

public class PhotonStream
{
    readonly Queue<object> valores;
    public bool isWriting { get; }
    public bool isReading => !isWriting;
    internal PhotonStream(bool escribiendo, IEnumerable<object> leidos) { isWriting = escribiendo; valores = new Queue<object>(leidos ?? new object[0]); }
    public void SendNext(object obj) => valores.Enqueue(obj);
    public object ReceiveNext() => valores.Dequeue();
    internal object[] ToArray() => valores.ToArray();
}

public class NetworkingPeer { public string ServerAddress => PhotonNetwork.ServerAddress; }

public static class GameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
    public class OperationResponse { public byte OperationCode; public short ReturnCode; public string DebugMessage; }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView vista;
        public PhotonView photonView => vista ? vista : (vista = GetComponent<PhotonView>());
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    [SerializeField] int viewIdCampo;
    public int ownerId;
    public int viewID { get => viewIdCampo; set => viewIdCampo = value; }
    /// <summary>
    /// A view with ownerId 0, such as one placed in the scene, is never mine in this stub, whereas
    /// PUN treats such views as belonging to the master client.
    /// </summary>
    public bool isMine => PhotonNetwork.player != null && ownerId == PhotonNetwork.player.ID && ownerId != 0;
    public PhotonPlayer owner => PhotonNetwork.Jugador(ownerId);

    void Awake() { if (viewID != 0) PhotonNetwork.vistas[viewID] = this; }
    void OnDestroy() { if (PhotonNetwork.vistas.TryGetValue(viewID, out var v) && v == this) PhotonNetwork.vistas.Remove(viewID); }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // AllViaServer and AllBufferedViaServer run locally at once here, and no target is kept
        // for players who join later; PUN runs the via-server targets locally only when the server
        // sends them back, and replays buffered calls to late joiners.
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (target != PhotonTargets.MasterClient || !PhotonNetwork.isMasterClient)
            PhotonNetwork.Enviar(new JsonObject { ["op"] = "rpc", ["view"] = viewID, ["method"] = methodName,
                ["master"] = target == PhotonTargets.MasterClient, ["args"] = PhotonNetwork.Codificar(parameters) });
        if (local) EjecutarRPC(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer.isLocal) EjecutarRPC(methodName, parameters);
        else PhotonNetwork.Enviar(new JsonObject { ["op"] = "rpc", ["view"] = viewID, ["method"] = methodName,
            ["master"] = false, ["to"] = targetPlayer.ID, ["args"] = PhotonNetwork.Codificar(parameters) });
    }

    internal void EjecutarRPC(string metodo, object[] args)
    {
        foreach (var mb in GetComponents())
        {
            var m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == metodo && x.IsDefined(typeof(PunRPC)));
            if (m == null) continue;
            // Arguments are passed as decoded and no PhotonMessageInfo is added; PUN also tells
            // overloads apart by parameter types and appends the info when the method's last
            // parameter takes it.
            object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            if (r is IEnumerator it) mb.StartCoroutine(it);
        }
    }

    internal IEnumerable<UnityEngine.MonoBehaviour> GetComponents() =>
        gameObject.GetComponents<UnityEngine.MonoBehaviour>().Where(c => !(c is PhotonView));

    internal void Serializar(PhotonStream stream)
    {
        var info = new PhotonMessageInfo { sender = owner, photonView = this };
        foreach (var mb in GetComponents())
        {
            // Every component that has OnPhotonSerializeView is called here, not only the view's
            // observed components as in PUN.
            var m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(mb, new object[] { stream, info });
        }
    }
}

/// <summary>Pumps what the relay sent, on the main thread, and sends the owners' serialization.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    float siguienteEnvio;
    void Update()
    {
        PhotonNetwork.Procesar();
        if (Time.time >= siguienteEnvio) { siguienteEnvio = Time.time + 0.1f; PhotonNetwork.EnviarSerializacion(); }
    }
}

public static class PhotonNetwork
{
    public const string versionPUN = "1.0-stand-in";
    internal static readonly Dictionary<int, PhotonView> vistas = new Dictionary<int, PhotonView>();
    internal static readonly List<PhotonPlayer> jugadores = new List<PhotonPlayer>();
    internal static int masterId;
    static readonly ConcurrentQueue<JsonObject> entrantes = new ConcurrentQueue<JsonObject>();
    static TcpClient cliente;
    static StreamWriter escritor;
    static int ultimaVista;
    static string nombreJugador = "";
    static ServerSettings ajustes;

    public static bool autoJoinLobby = true;
    public static bool EnableLobbyStatistics;
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    public static PeerState connectionStateDetailed { get; private set; } = PeerState.PeerCreated;
    public static bool connected => connectionStateDetailed >= PeerState.ConnectedToMaster && connectionStateDetailed <= PeerState.Leaving;
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    public static PhotonPlayer player { get; private set; }
    public static PhotonPlayer[] otherPlayers => jugadores.Where(j => !j.isLocal).OrderBy(j => j.ID).ToArray();
    public static PhotonPlayer[] playerList => jugadores.OrderBy(j => j.ID).ToArray();
    public static bool isMasterClient => player != null && player.isMasterClient;
    public static PhotonPlayer masterClient => Jugador(masterId);
    public static NetworkingPeer networkingPeer { get; } = new NetworkingPeer();
    public static string ServerAddress => ajustes == null ? "" : ajustes.ServerAddress + ":" + ajustes.ServerPort;
    public static ServerSettings PhotonServerSettings => ajustes ??= Resources.Load<ServerSettings>("PhotonServerSettings") ?? ScriptableObject.CreateInstance<ServerSettings>();
    public static string playerName
    {
        get => nombreJugador;
        set { nombreJugador = value ?? ""; if (player != null) player.name = nombreJugador; }
    }

    internal static PhotonPlayer Jugador(int id) => jugadores.FirstOrDefault(j => j.ID == id);
    /// <summary>
    /// Always empty in this stub; PUN returns the rooms listed in the lobby it has joined.
    /// </summary>
    public static RoomInfo[] GetRoomList() => new RoomInfo[0];

    /// <summary>
    /// gameVersion is ignored here, so clients of every version meet; PUN keeps players of
    /// different versions apart by it.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (cliente != null) return false;
        if (UnityEngine.Object.FindObjectOfType<PhotonHandler>() == null)
        {
            var go = new GameObject("PhotonMono");
            go.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        var s = PhotonServerSettings;
        connectionStateDetailed = PeerState.Connecting;
        var tcp = cliente = new TcpClient();
        new Thread(() =>
        {
            try
            {
                tcp.Connect(s.ServerAddress, s.ServerPort);
                var lector = new StreamReader(tcp.GetStream());
                escritor = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
                entrantes.Enqueue(new JsonObject { ["op"] = "conectado" });
                string linea;
                while ((linea = lector.ReadLine()) != null) entrantes.Enqueue(JsonNode.Parse(linea).AsObject());
            }
            catch (Exception) { }
            entrantes.Enqueue(new JsonObject { ["op"] = "cerrado" });
        }) { IsBackground = true }.Start();
        return true;
    }

    public static void Disconnect()
    {
        if (cliente == null) return;
        SalirLocal(false);
        Cerrar();
        connectionStateDetailed = PeerState.Disconnected;
        Avisar("OnDisconnectedFromPhoton");
    }

    static void Cerrar()
    {
        try { cliente?.Close(); } catch (Exception) { }
        cliente = null; escritor = null; player = null;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Unirse("joinorcreate", roomName, roomOptions);
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Unirse("create", roomName, roomOptions);
    public static bool JoinRoom(string roomName) => Unirse("join", roomName, null);
    public static bool JoinRandomRoom() => Unirse("random", "", null);

    static bool Unirse(string modo, string sala, RoomOptions opciones)
    {
        if (!connected || inRoom) return false;
        connectionStateDetailed = PeerState.Joining;
        Enviar(new JsonObject { ["op"] = "join", ["mode"] = modo, ["room"] = sala ?? "", ["max"] = opciones?.maxPlayers ?? 0, ["name"] = playerName });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        Enviar(new JsonObject { ["op"] = "leave" });
        SalirLocal(true);
        return true;
    }

    // Leaving a room takes its networked objects with it, as PUN's clean-up does.
    static void SalirLocal(bool avisar)
    {
        if (!inRoom) return;
        foreach (var v in vistas.Values.ToList()) if (v) UnityEngine.Object.Destroy(v.gameObject);
        vistas.Clear(); jugadores.RemoveAll(j => !j.isLocal); room = null; masterId = 0;
        connectionStateDetailed = PeerState.ConnectedToMaster;
        // OnLeftRoom is raised at once and OnConnectedToMaster does not follow, whereas PUN waits
        // for the server, goes back to the master server and then calls OnConnectedToMaster or
        // OnJoinedLobby again.
        if (avisar) Avisar("OnLeftRoom");
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!isMasterClient) return false;
        Enviar(new JsonObject { ["op"] = "master", ["actor"] = masterClientPlayer.ID });
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!inRoom) throw new InvalidOperationException("PhotonNetwork.Instantiate necesita estar en una sala");
        int id = player.ID * 1000 + (++ultimaVista);
        var go = Instanciar(prefabName, id, player.ID, position, rotation);
        Enviar(new JsonObject { ["op"] = "inst", ["prefab"] = prefabName, ["view"] = id, ["owner"] = player.ID,
            ["pos"] = new JsonArray(position.x, position.y, position.z), ["rot"] = new JsonArray(rotation.x, rotation.y, rotation.z, rotation.w) });
        return go;
    }

    static GameObject Instanciar(string prefab, int id, int dueno, Vector3 pos, Quaternion rot)
    {
        // A prefab missing from Resources ends in a NullReferenceException here, whereas PUN logs
        // an error and returns null; the copy also gets no OnPhotonInstantiate call, which PUN
        // makes.
        var original = Resources.Load<GameObject>(prefab);
        var pv = original.GetComponent<PhotonView>();
        // The view's id and owner are set on the asset for the copy, so they hold from its Awake on.
        pv.viewID = id; pv.ownerId = dueno;
        var go = (GameObject)UnityEngine.Object.Instantiate(original, pos, rot);
        pv.viewID = 0; pv.ownerId = 0;
        go.name = prefab + "(Clone)";
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        var pv = targetGo.GetPhotonView();
        // Any client may remove any networked object in this stub; PUN refuses with an error
        // unless the caller owns it or is the master client.
        if (pv != null && pv.viewID != 0 && inRoom) Enviar(new JsonObject { ["op"] = "destroy", ["view"] = pv.viewID });
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void UnAllocateViewID(int viewID) => vistas.Remove(viewID);

    internal static void Enviar(JsonObject mensaje)
    {
        try { escritor?.WriteLine(mensaje.ToJsonString()); }
        catch (Exception e) { Debug.LogError("Photon: " + e.Message); }
    }

    internal static void EnviarSerializacion()
    {
        if (!inRoom || jugadores.Count < 2) return;
        foreach (var v in vistas.Values.ToList())
        {
            if (!v || !v.isMine) continue;
            var stream = new PhotonStream(true, null);
            v.Serializar(stream);
            if (stream.ToArray().Length > 0)
                Enviar(new JsonObject { ["op"] = "ser", ["view"] = v.viewID, ["values"] = Codificar(stream.ToArray()) });
        }
    }

    // Values keep their types on the wire: string, int, float, bool, byte, double.
    internal static JsonArray Codificar(object[] valores)
    {
        var a = new JsonArray();
        foreach (var v in valores ?? new object[0])
        {
            // Values of other types, such as Vector3, Quaternion, arrays or PhotonPlayer, throw
            // ArgumentException in this stub, while PUN serializes them.
            string t = v switch { string _ => "s", int _ => "i", float _ => "f", bool _ => "b", byte _ => "y", double _ => "d", null => "n",
                _ => throw new ArgumentException("Tipo no soportado por el stand-in de PUN: " + v.GetType()) };
            a.Add(new JsonObject { ["t"] = t, ["v"] = v == null ? null : JsonValue.Create(v is byte b ? (int)b : v) });
        }
        return a;
    }
    static object[] Decodificar(JsonNode nodo) => nodo.AsArray().Select(x => (object)((string)x["t"] switch
    {
        "s" => (string)x["v"], "i" => (int)x["v"], "f" => (float)x["v"], "b" => (bool)x["v"], "y" => (byte)(int)x["v"], "d" => (double)x["v"], _ => null,
    })).ToArray();

    /// <summary>Callbacks go to every enabled MonoBehaviour on an active object that has a method of that name.</summary>
    static void Avisar(string metodo, params object[] args)
    {
        foreach (var mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            if (!mb || !mb.enabled) continue;
            var m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == metodo);
            if (m == null) continue;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args.Take(m.GetParameters().Length).ToArray());
                if (r is IEnumerator it) mb.StartCoroutine(it);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    internal static void Procesar()
    {
        while (entrantes.TryDequeue(out var m))
        {
            switch ((string)m["op"])
            {
                case "conectado":
                    connectionStateDetailed = PeerState.ConnectedToMaster;
                    player = new PhotonPlayer(true, -1, playerName);
                    Avisar("OnConnectedToPhoton");
                    // autoJoinLobby is not looked at: OnConnectedToMaster always follows and no
                    // lobby is joined, whereas PUN with autoJoinLobby set joins the default lobby
                    // and calls OnJoinedLobby in its place.
                    Avisar("OnConnectedToMaster");
                    break;
                case "cerrado":
                    if (cliente == null) break;
                    bool estaba = connected;
                    SalirLocal(false); Cerrar();
                    connectionStateDetailed = PeerState.Disconnected;
                    if (estaba) { Avisar("OnConnectionFail", DisconnectCause.DisconnectByServer); Avisar("OnDisconnectedFromPhoton"); }
                    else Avisar("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                    break;
                case "joined":
                    jugadores.Clear();
                    player = new PhotonPlayer(true, (int)m["actor"], playerName);
                    foreach (var j in m["players"].AsArray())
                        if ((int)j["actor"] != player.ID) jugadores.Add(new PhotonPlayer(false, (int)j["actor"], (string)j["name"]));
                    jugadores.Add(player);
                    masterId = (int)m["master"];
                    room = new Room { name = (string)m["room"], maxPlayers = (byte)(int)m["max"] };
                    connectionStateDetailed = PeerState.Joined;
                    if ((bool)m["created"]) Avisar("OnCreatedRoom");
                    Avisar("OnJoinedRoom");
                    foreach (var i in m["cache"].AsArray()) Recibir(i.AsObject());
                    break;
                case "joinfailed":
                    connectionStateDetailed = PeerState.ConnectedToMaster;
                    var causa = new object[] { (short)(int)m["code"], (string)m["msg"] };
                    string modo = (string)m["mode"];
                    Avisar(modo == "create" ? "OnPhotonCreateRoomFailed" : modo == "random" ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed", causa);
                    break;
                default:
                    if (inRoom) Recibir(m);
                    break;
            }
        }
    }

    static void Recibir(JsonObject m)
    {
        PhotonView v;
        switch ((string)m["op"])
        {
            case "playerjoined":
                var nuevo = new PhotonPlayer(false, (int)m["actor"], (string)m["name"]);
                jugadores.Add(nuevo);
                Avisar("OnPhotonPlayerConnected", nuevo);
                break;
            case "playerleft":
                var ido = Jugador((int)m["actor"]);
                if (ido == null) break;
                jugadores.Remove(ido);
                foreach (var vista in vistas.Values.Where(x => x && x.ownerId == ido.ID).ToList()) UnityEngine.Object.Destroy(vista.gameObject);
                if ((int)m["master"] != masterId) { masterId = (int)m["master"]; Avisar("OnMasterClientSwitched", masterClient); }
                Avisar("OnPhotonPlayerDisconnected", ido);
                break;
            case "master":
                masterId = (int)m["actor"];
                Avisar("OnMasterClientSwitched", masterClient);
                break;
            case "inst":
                var p = m["pos"].AsArray(); var r = m["rot"].AsArray();
                if (!vistas.ContainsKey((int)m["view"]))
                    Instanciar((string)m["prefab"], (int)m["view"], (int)m["owner"], new Vector3((float)p[0], (float)p[1], (float)p[2]),
                        new Quaternion((float)r[0], (float)r[1], (float)r[2], (float)r[3]));
                break;
            case "destroy":
                if (vistas.TryGetValue((int)m["view"], out v) && v) UnityEngine.Object.Destroy(v.gameObject);
                vistas.Remove((int)m["view"]);
                break;
            case "rpc":
                if (vistas.TryGetValue((int)m["view"], out v) && v) v.EjecutarRPC((string)m["method"], Decodificar(m["args"]));
                break;
            case "ser":
                if (vistas.TryGetValue((int)m["view"], out v) && v) v.Serializar(new PhotonStream(false, Decodificar(m["values"])));
                break;
        }
    }
}
