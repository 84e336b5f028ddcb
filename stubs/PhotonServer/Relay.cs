// Plain stand-in for the Photon server: a small relay on 127.0.0.1 and a port it is given
// (`dotnet PhotonServer.dll <port>`). Rooms by name with their players, actor numbers and master
// client; it keeps instantiations for late joiners and relays RPCs, serialization and destructions.
//
// Wire format: one JSON object a line, UTF-8, over TCP, with an "op" field.
//   client -> relay: join {mode: joinorcreate|create|join|random, room, max, name}; leave;
//     inst {prefab, view, owner, pos, rot}; destroy {view}; rpc {view, method, master, to?, args};
//     ser {view, values}; master {actor}.
//   relay -> client: joined {room, actor, master, max, created, players:[{actor,name}], cache:[inst…]};
//     joinfailed {mode, code, msg}; playerjoined {actor, name}; playerleft {actor, master};
//     master {actor}; and inst, destroy, rpc, ser as sent, with the sender's "actor".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonServer
{
    public class Relay
    {
        class Cliente { public StreamWriter salida; public int actor; public string nombre; public Sala sala; }
        class Sala
        {
            public string nombre; public int max, master, siguiente = 1;
            public readonly List<Cliente> jugadores = new List<Cliente>();
            public readonly List<JsonObject> cache = new List<JsonObject>();
        }

        readonly object cerrojo = new object();
        readonly Dictionary<string, Sala> salas = new Dictionary<string, Sala>();
        readonly TcpListener oyente;
        public int Port => ((IPEndPoint)oyente.LocalEndpoint).Port;

        public Relay(int port)
        {
            oyente = new TcpListener(IPAddress.Loopback, port);
            oyente.Start();
            new Thread(Aceptar) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            var r = new Relay(args.Length > 0 ? int.Parse(args[0]) : 5055);
            Console.WriteLine("Relay de Photon en 127.0.0.1:" + r.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Stop() => oyente.Stop();

        void Aceptar()
        {
            try
            {
                while (true)
                {
                    var tcp = oyente.AcceptTcpClient();
                    new Thread(() => Atender(tcp)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
        }

        void Atender(TcpClient tcp)
        {
            var c = new Cliente { salida = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
            try
            {
                var lector = new StreamReader(tcp.GetStream());
                string linea;
                while ((linea = lector.ReadLine()) != null)
                    lock (cerrojo) Tratar(c, JsonNode.Parse(linea).AsObject());
            }
            catch (IOException) { }
            lock (cerrojo) Salir(c);
            tcp.Close();
        }

        static void Mandar(Cliente c, JsonObject m)
        {
            try { c.salida.WriteLine(m.ToJsonString()); } catch (Exception) { }
        }

        void Tratar(Cliente c, JsonObject m)
        {
            string op = (string)m["op"];
            if (op == "join") { Unirse(c, m); return; }
            Sala s = c.sala;
            if (s == null) return;
            if (op == "leave") { Salir(c); return; }
            m["actor"] = c.actor;
            switch (op)
            {
                // Only instantiations are kept for players who join later; RPCs are relayed once
                // and never replayed, unlike the Photon server, which can cache events for late
                // joiners.
                case "inst": s.cache.Add(m); break;
                case "destroy": s.cache.RemoveAll(i => (int)i["view"] == (int)m["view"]); break;
                case "master":
                    if (c.actor != s.master || s.jugadores.All(j => j.actor != (int)m["actor"])) return;
                    s.master = (int)m["actor"];
                    foreach (var j in s.jugadores) Mandar(j, new JsonObject { ["op"] = "master", ["actor"] = s.master });
                    return;
                case "rpc":
                    if ((bool)m["master"]) { foreach (var j in s.jugadores.Where(j => j.actor == s.master)) Mandar(j, m); return; }
                    if (m["to"] != null) { foreach (var j in s.jugadores.Where(j => j.actor == (int)m["to"])) Mandar(j, m); return; }
                    break;
            }
            foreach (var j in s.jugadores) if (j != c) Mandar(j, (JsonObject)m.DeepClone());
        }

        void Unirse(Cliente c, JsonObject m)
        {
            string modo = (string)m["mode"], nombre = (string)m["room"];
            salas.TryGetValue(nombre, out Sala s);
            // A random join takes the first room with space, paying no heed to whether a room is
            // open or visible, whereas the Photon server matches only open, visible rooms.
            if (modo == "random") s = salas.Values.FirstOrDefault(x => x.max == 0 || x.jugadores.Count < x.max);
            string error = c.sala != null ? "Ya esta en una sala"
                : modo == "create" && s != null ? "La sala ya existe"
                : (modo == "join" || modo == "random") && s == null ? "No existe la sala"
                : s != null && s.max > 0 && s.jugadores.Count >= s.max ? "La sala esta llena" : null;
            if (error != null)
            {
                // Every failure carries the same code here, whereas the Photon server gives a full
                // room, an existing room name and a missing room each a code of its own.
                Mandar(c, new JsonObject { ["op"] = "joinfailed", ["mode"] = modo, ["code"] = 32758, ["msg"] = error });
                return;
            }
            bool creada = s == null;
            if (creada) salas[nombre] = s = new Sala { nombre = nombre, max = (int)m["max"] };
            c.actor = s.siguiente++; c.nombre = (string)m["name"]; c.sala = s;
            if (s.jugadores.Count == 0) s.master = c.actor;
            foreach (var j in s.jugadores) Mandar(j, new JsonObject { ["op"] = "playerjoined", ["actor"] = c.actor, ["name"] = c.nombre });
            s.jugadores.Add(c);
            var lista = new JsonArray(s.jugadores.Select(j => (JsonNode)new JsonObject { ["actor"] = j.actor, ["name"] = j.nombre }).ToArray());
            var cache = new JsonArray(s.cache.Select(i => i.DeepClone()).ToArray());
            Mandar(c, new JsonObject { ["op"] = "joined", ["room"] = s.nombre, ["actor"] = c.actor, ["master"] = s.master, ["max"] = s.max,
                ["created"] = creada, ["players"] = lista, ["cache"] = cache });
        }

        void Salir(Cliente c)
        {
            Sala s = c.sala;
            if (s == null) return;
            c.sala = null;
            s.jugadores.Remove(c);
            s.cache.RemoveAll(i => (int)i["owner"] == c.actor);
            if (s.jugadores.Count == 0) { salas.Remove(s.nombre); return; }
            if (s.master == c.actor) s.master = s.jugadores.Min(j => j.actor);
            foreach (var j in s.jugadores) Mandar(j, new JsonObject { ["op"] = "playerleft", ["actor"] = c.actor, ["master"] = s.master });
        }
    }
}
