/*
 * Runs two or three game clients inside one test process. Each client is a collectible
 * AssemblyLoadContext with its own copies of the engine stub, Photon, Parse, game and test
 * assemblies, so UnityHost, the GameManager singleton and PhotonNetwork keep separate static state
 * per client. The test class reaches each copy by reflection through Cliente's static Iniciar,
 * Frame, Leer and Hacer. Leer returns strings, so values cross the context boundary without mixing
 * type identities. Ambos steps every client a frame at a time against a local Photon relay until a
 * condition holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One game client on the pre-combat screen (matchmaking and attack selection). Each client is a
/// copy of these assemblies in its own AssemblyLoadContext, driven through these static methods.
/// </summary>
public static class Cliente
{
    /// <summary>
    /// These fields are per copy, since each context holds its own Cliente; ui and envio are
    /// replaced on every load of EscenaPreCombate and bm on every load of Batalla.
    /// </summary>
    static UIDatosParaMatchMaking ui;
    static EnvioSecuencias envio;
    static BattleManager bm;

    static T Objeto<T>(string nombre = null) where T : Component => Mundo.Objeto<T>(nombre);

    static void Pantalla()
    {
        ui = Pantallas.Matchmaking();
        envio = Pantallas.PreCombate();
    }

    /// <summary>
    /// The LevelLoaded handler is registered before the first LoadLevel so that this first load
    /// already fills ui and envio. A Hacer or most Leer keys called before Iniciar would
    /// dereference null.
    /// </summary>
    public static void Iniciar(string carpeta, int puerto, string id, string nick, string robot, string otroRobot)
    {
        UnityHost.Reset();
        GameManager._instance = null;
        UnityHost.DataPath = carpeta;
        // Two saved profiles go into this client's own folder: one with empty id and nick for the
        // other robot, then the player's own.
        Mundo.PerfilGuardado(carpeta, "", "", otroRobot);
        Mundo.PerfilGuardado(carpeta, id, nick, robot);
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.photonServer.direccionComprobacion = Mundo.Salud;
        PhotonNetwork.PhotonServerSettings.ServerPort = puerto;
        UnityHost.LevelLoaded += n =>
        {
            if (n == "EscenaPreCombate") Pantalla();
            if (n == "Batalla") bm = Pantallas.Batalla();
        };
        Application.LoadLevel("EscenaPreCombate");
        UnityHost.RunFrame();
    }

    public static void Frame() => UnityHost.RunFrame();

    /// <summary>
    /// Only the first slot is read; Leer's null-conditional turns an empty slot's missing datos
    /// into "".
    /// </summary>
    static ContendienteDatos Datos(PlayerDataCompetidor[] c) => c[0].datos;

    /// <summary>
    /// Every answer is flattened to a string. For example, "pantalla" is matchmaking-canvas enabled
    /// | attack-canvas enabled | Photon connected, so "False|True|False" means the attack screen is
    /// up and Photon has been left. An unknown key throws ArgumentException.
    /// </summary>
    public static string Leer(string que)
    {
        var gm = GameManager.Instance;
        var c = gm.infocombate;
        switch (que)
        {
            case "competidor": return Datos(ui.competidores)?.nick ?? "";
            case "solicitud": return Datos(ui.combatientes)?.nick ?? "";
            case "jugadores": return string.Join(",", gm.matchMaking.datosJugadores.Select(d => d.nick).OrderBy(n => n));
            case "rol": return c.QueSoyEnCombate + "|" + c.playerHost + "|" + c.playerRemoto;
            case "contrincante": return gm.infoContrincante.usuario.nick + "|" + string.Join(",", gm.infoContrincante.robot.vidaAhora);
            case "vida": return string.Join(",", gm.infoUsuario.robot.vidaAhora);
            case "pantalla": return ui.MP.enabled + "|" + ui.attacks.enabled + "|" + PhotonNetwork.connected;
            case "banner": return ui.NoConnection.activeSelf + "|" + PhotonNetwork.connectionStateDetailed;
            case "conectado": return PhotonNetwork.connected + "|" + PhotonNetwork.inRoom;
            case "fila": return envio ? envio.idParse : "";
            case "asalto": return c.idAsalto;
            case "etiquetas":
                var p = envio.pre;
                return string.Join("|", new[] { p.infoCabezaEnemigo, p.infoBrazosEnemigo, p.infoPiernasEnemigo }.SelectMany(t => t).Select(t => t.text));
            // Ambos uses this summary in its failure message: own picks, rival picks, sec1,
            // selection phase, round id, row and level.
            case "estado": return Leer("propias") + " # " + Leer("rival") + " # " + envio.sec1 + " # " + envio.pre.faseDeSeleccion + "|" + c.idAsalto + "|" + Leer("fila") + "|" + Application.loadedLevelName;
            case "inicio": return envio.irBatalla.interactable.ToString();
            case "rival": return string.Join(",", Enumerable.Range(0, 3).Select(i => c.SecToStr(2, i)));
            case "propias": return string.Join(",", Enumerable.Range(0, 3).Select(i => c.SecToStr(1, i)));
            case "nivel": return Application.loadedLevelName + (bm ? "|" + bm.estadoCombate : "");
            // Turns on the private showOnGui field of this client's own contendiente by
            // reflection, then runs one frame so its labels are drawn before they are joined with
            // ';'.
            case "gui":
                var mio = GameObject.FindGameObjectsWithTag("contendiente").First(g => g.GetPhotonView().isMine).GetComponent<Contendiente>();
                typeof(Contendiente).GetField("showOnGui", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mio, true);
                UnityHost.RunFrame();
                return string.Join(";", GUILayout.Labels);
            case "oponentes": return string.Join(",", GameObject.Find("RobotVS").GetComponent<RobotVS>().Oponentes.Select(o => o.jugadorOponente.nick).OrderBy(n => n));
            case "sala": return gm.photonServer.conectadoASala.ToString();
            case "idPhoton": return PhotonNetwork.player.ID.ToString();
        }
        throw new ArgumentException(que);
    }

    /// <summary>
    /// e is read before the switch, so envio must already exist even for actions that do not use
    /// it.
    /// </summary>
    public static void Hacer(string que, string arg)
    {
        var e = envio.pre;
        switch (que)
        {
            case "solicitar": ui.competidores[0].SolicitarCombate(); break;
            case "aceptar": ui.combatientes[0].AceptarCombate(); break;
            // For example, "aAcBbC" clicks player 0, enemy 0, player 2, enemy 1, player 1 and
            // enemy 2, in that order.
            case "elegir":
                // a-c click the player's part buttons (Ataque1-3), A-C the opponent's (Parte1-3).
                foreach (char x in arg) Mundo.Clic(char.IsLower(x) ? e.botonesPlayer[x - 'a'] : e.botonesEnemy[x - 'A']);
                break;
            case "confirmar": envio.EnviarDatosDeCombate(); break;
            case "aceptados": envio.LosDosHanAceptado(); break;
            case "batalla":
            case "menu":
                var menu = Objeto<MenuManager>();
                UnityHost.RunFrame();
                if (que == "menu") menu.CargarMenuPrincipal(); else menu.CargarBatalla();
                break;
            // The object stays inactive while its view is configured, so viewID and ownerId are
            // already set when SetActive(true) activates it. The fixed viewID of 900 gives every
            // client's copy the same Photon view id.
            case "robotvs":
                var go = new GameObject("RobotVS");
                go.SetActive(false);
                go.AddComponent<RobotVS>();
                var vista = go.GetComponent<PhotonView>();
                vista.viewID = 900;
                // The owner's Photon id, or the room's first player's.
                vista.ownerId = arg != "" ? int.Parse(arg) : PhotonNetwork.playerList.Min(p => p.ID);
                go.SetActive(true);
                break;
        }
    }
}

public class DosClientesTests : Mundo
{
    /// <summary>
    /// base(true) makes the context collectible. Tests.dll is loaded through it, so Cliente and
    /// everything it references are resolved by the Load override below.
    /// </summary>
    class Copia : AssemblyLoadContext
    {
        readonly string dir = AppContext.BaseDirectory;
        readonly Type cliente;
        public Copia() : base(true) { cliente = LoadFromAssemblyPath(Path.Combine(dir, "Tests.dll")).GetType("Cliente"); }
        /// <summary>
        /// The listed assemblies load from the build folder into this context. Any other name
        /// returns null and falls back to the default context, so system and xunit assemblies are
        /// shared.
        /// </summary>
        protected override Assembly Load(AssemblyName nombre)
        {
            string p = Path.Combine(dir, nombre.Name + ".dll");
            return new[] { "UnityEngine", "Photon", "Parse", "Facebook.Unity", "Assembly-CSharp", "Tests" }.Contains(nombre.Name) ? LoadFromAssemblyPath(p) : null;
        }
        /// <summary>
        /// Invokes a public static method of this copy's Cliente by name; an exception it throws
        /// arrives wrapped in a TargetInvocationException.
        /// </summary>
        public object Llamar(string metodo, params object[] args) => cliente.GetMethod(metodo).Invoke(null, args);
        public string Leer(string que) => (string)Llamar("Leer", que);
        public void Hacer(string que, string arg = "") => Llamar("Hacer", que, arg);
    }

    /// <summary>
    /// Its Port is handed to every client as the Photon server port.
    /// </summary>
    readonly PhotonServer.Relay relay = new PhotonServer.Relay(0);
    Copia a, b, c;
    string idA, idB;
    /// <summary>
    /// Each run uses fresh nicks, for example "Ana" followed by the first six hex digits of a new
    /// GUID.
    /// </summary>
    readonly string nickA = "Ana" + Guid.NewGuid().ToString("N")[..6], nickB = "Beto" + Guid.NewGuid().ToString("N")[..6];

    /// <summary>
    /// The relay is stopped before the base cleanup runs.
    /// </summary>
    public override void Dispose()
    {
        relay.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Saves a Usuario row through Parse with 30 current and 40 total life and attack 1 for each
    /// part, and blocks until the save ends. The returned ObjectId becomes the client's id. These
    /// values give the "30,30,30" and "Ata: 1|Def: 30" checked later.
    /// </summary>
    string Fila(string nick, string robot)
    {
        var f = new ParseObject("Usuario");
        f["User"] = nick; f["RobotNombre"] = robot;
        foreach (var k in new[] { "VidaActualP1", "VidaActualP2", "VidaActualP3" }) f[k] = 30;
        foreach (var k in new[] { "VidaTotalP1", "VidaTotalP2", "VidaTotalP3" }) f[k] = 40;
        foreach (var k in new[] { "Stat1Ataque", "Stat2Ataque", "Stat3Ataque" }) f[k] = 1;
        f.SaveAsync().Wait();
        return f.ObjectId;
    }

    /// <summary>
    /// Every 30 ms this runs one frame on each client that exists (c may be null), and only then
    /// tests the condition. A null condition simply runs the clients for that many seconds, as a
    /// pause. A timeout fails with both clients' "estado".
    /// </summary>
    void Ambos(Func<bool> condicion, float segundos = 30)
    {
        var fin = DateTime.Now.AddSeconds(segundos);
        while (DateTime.Now < fin)
        {
            foreach (var cliente in new[] { a, b, c }) cliente?.Llamar("Frame");
            if (condicion != null && condicion()) return;
            Thread.Sleep(30);
        }
        if (condicion != null) Assert.Fail("los dos clientes no llegaron a tiempo: " + a.Leer("estado") + " / " + b.Leer("estado"));
    }

    /// <summary>
    /// Both clients are started against the same relay and counted as in the room once each lists
    /// the other as its competitor.
    /// </summary>
    void EnLaSala()
    {
        CrearGameManager();
        idA = Fila(nickA, "Donk"); idB = Fila(nickB, "Crasher");
        a = new Copia(); b = new Copia();
        a.Llamar("Iniciar", Path.Combine(carpeta, "a"), relay.Port, idA, nickA, "Donk", "Crasher");
        b.Llamar("Iniciar", Path.Combine(carpeta, "b"), relay.Port, idB, nickB, "Crasher", "Donk");
        Ambos(() => a.Leer("competidor") == nickB && b.Leer("competidor") == nickA);
    }

    [Fact]
    public void Matchmaking_IntercambioYBatallaOnline()
    {
        foreach (var d in new[] { "a", "b" }) Directory.CreateDirectory(Path.Combine(carpeta, d));
        EnLaSala();
        Assert.Equal(string.Join(",", new[] { nickA, nickB }.OrderBy(n => n)), a.Leer("jugadores"));
        Assert.Contains(idA + "|" + nickA + "|cxySbqAXzs|", a.Leer("gui"));

        // Job 11: RobotVS registers with every client in the room.
        b.Hacer("robotvs"); a.Hacer("robotvs");
        // The view's owner is the client with the lowest Photon id, whichever joined first.
        string dueño = int.Parse(a.Leer("idPhoton")) < int.Parse(b.Leer("idPhoton")) ? nickA : nickB;
        // Both clients must list only the view owner's nick within 5 seconds.
        Ambos(() => a.Leer("oponentes") == dueño && b.Leer("oponentes") == dueño, 5);

        a.Hacer("solicitar");
        Ambos(() => b.Leer("solicitud") == nickA);
        b.Hacer("aceptar");
        // After the accept, both show the attack canvas and have left Photon. The requester, A,
        // becomes Host and B becomes Remote.
        Ambos(() => a.Leer("pantalla") == "False|True|False" && b.Leer("pantalla") == "False|True|False");
        Assert.Equal("Host|" + idA + "|" + idB, a.Leer("rol"));
        Assert.Equal("Remote|" + idA + "|" + idB, b.Leer("rol"));
        Assert.Equal(nickB + "|30,30,30", a.Leer("contrincante"));
        Assert.Equal(nickA + "|30,30,30", b.Leer("contrincante"));

        // The opponent, loaded after the match, shows on the attack screen.
        Assert.Equal("Ata: 1|Def: 30|Ata: 1|Def: 30|Ata: 1|Def: 30", a.Leer("etiquetas"));
        Assert.Equal(a.Leer("etiquetas"), b.Leer("etiquetas"));

        // Job 13: the sequence exchange on the Batallas row the host made for this visit.
        string filaAnterior = "";
        void Intercambio(string eligeA, string eligeB)
        {
            Ambos(null, 0.5f);
            // The row must be set, differ from the previous round's, be the same on both clients,
            // and be the newest row for A's round id.
            Ambos(() => a.Leer("fila") is var f && f != "" && f != filaAnterior && f == b.Leer("fila") && f == FilaMasNueva(a.Leer("asalto")));
            filaAnterior = a.Leer("fila");
            a.Hacer("elegir", eligeA);
            b.Hacer("elegir", eligeB);
            Ambos(null, 0.2f);
            // Start opens on both only once both have confirmed.
            Confirmar(a, b, "False");
            Confirmar(b, a, "True");
        }
        // The confirmer's picks must first reach the other client as its rival picks. Both clients
        // then run LosDosHanAceptado, again after 1.5 s, and Start must read the expected state on
        // both: "False" after the first confirmation and "True" after the second.
        void Confirmar(Copia quien, Copia otro, string inicio)
        {
            quien.Hacer("confirmar");
            Ambos(() => otro.Leer("rival") == quien.Leer("propias"), 10);
            otro.Hacer("aceptados"); quien.Hacer("aceptados");
            Ambos(null, 1.5f);
            otro.Hacer("aceptados"); quien.Hacer("aceptados");
            Assert.Equal(inicio, otro.Leer("inicio"));
            Assert.Equal(inicio, quien.Leer("inicio"));
        }
        // The asserted strings pair each player letter with the enemy letter after it: a with A
        // gives "cabeza-cabeza:1", c with B gives "piernas-brazos:3", and b with C gives
        // "brazos-piernas:2".
        Intercambio("aAcBbC", "aAbCaB");
        Assert.Equal("cabeza-cabeza:1,piernas-brazos:3,brazos-piernas:2", a.Leer("propias"));
        Assert.Equal("cabeza-cabeza:1,brazos-piernas:2,cabeza-brazos:1", a.Leer("rival"));

        // Job 14 online: the same round on both battle screens; A's legs meet B's arms in attack 2.
        a.Hacer("batalla"); b.Hacer("batalla");
        // Both battles must end and return to pre-combat before the lives are compared. Each
        // client's opponent life must equal the other client's own life.
        Ambos(() => a.Leer("nivel") == "EscenaPreCombate" && b.Leer("nivel") == "EscenaPreCombate");
        Assert.Equal("30,30,28", a.Leer("vida"));
        Assert.Equal("30,30,28", b.Leer("vida"));
        Assert.Equal(nickB + "|" + b.Leer("vida"), a.Leer("contrincante"));
        Assert.Equal(nickA + "|" + a.Leer("vida"), b.Leer("contrincante"));

        // The second round: the attack canvas at once, its own row, Start closed until both confirm
        // it, the rival's new picks.
        Intercambio("bBcAaC", "cAbBaC");
        Assert.Equal("False|True|False", b.Leer("pantalla"));
        Assert.Equal("piernas-cabeza:3,brazos-brazos:2,cabeza-piernas:1", a.Leer("rival"));
        Assert.Equal("brazos-brazos:2,piernas-cabeza:3,cabeza-piernas:1", b.Leer("rival"));
    }

    [Fact]
    public void Matchmaking_SalirAlMenuDejaLaSala()
    {
        foreach (var d in new[] { "a", "b", "c" }) Directory.CreateDirectory(Path.Combine(carpeta, d));
        EnLaSala();
        // The lowest Photon id is compared as a string with each client's "idPhoton"; the client
        // holding it leaves, and the other stays.
        string primero = Math.Min(int.Parse(a.Leer("idPhoton")), int.Parse(b.Leer("idPhoton"))).ToString();
        var (sale, nickSale, queda) = a.Leer("idPhoton") == primero ? (a, nickA, b) : (b, nickB, a);

        // Job 11: a player who comes later hears from the RobotVS copies; those already in the
        // room get no repeated entry.
        a.Hacer("robotvs"); b.Hacer("robotvs");
        Ambos(() => a.Leer("oponentes") == nickSale && b.Leer("oponentes") == nickSale, 5);
        c = new Copia();
        // The third client uses id "idC" and nick "Ciro", and its RobotVS names the first player
        // as owner.
        c.Llamar("Iniciar", Path.Combine(carpeta, "c"), relay.Port, "idC", "Ciro", "Lighter", "Donk");
        c.Hacer("robotvs", primero);
        Ambos(() => c.Leer("oponentes") == string.Join(",", new[] { nickA, nickB }.OrderBy(n => n)), 15);
        // After one more second, a and b must still list only the owner, so the newcomer added no
        // repeated entry for them.
        Ambos(null, 1);
        Assert.Equal(nickSale, a.Leer("oponentes"));
        Assert.Equal(nickSale, b.Leer("oponentes"));

        // The room's first player, its master client, goes back to the menu and leaves the room.
        sale.Hacer("menu");
        // The leaver must end in MainMenu, disconnected and outside the room, while the remaining
        // client stays connected and in the room.
        Ambos(() => !queda.Leer("jugadores").Contains(nickSale), 10);
        Assert.Equal("MainMenu", sale.Leer("nivel"));
        Assert.Equal("False|False", sale.Leer("conectado"));
        Assert.Equal("False", sale.Leer("sala"));
        Assert.Equal("True|True", queda.Leer("conectado"));
    }

    [Fact]
    public void Matchmaking_SinConexionMuestraElAvisoYNoConecta()
    {
        // Runs Cliente directly in the default context, with no copy. The connection check is
        // pointed at a local port, and after 1.5 s the banner must show while Photon stays in
        // PeerCreated.
        Cliente.Iniciar(carpeta, relay.Port, "x", "Sin", "Donk", "Crasher");
        GameManager.Instance.photonServer.direccionComprobacion = "http://127.0.0.1:9/";
        UnityHost.Run(1.5f);
        Assert.Equal("True|PeerCreated", Cliente.Leer("banner"));
    }
}
