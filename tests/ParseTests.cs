/*
 * Tests that run the game's save and load jobs against files in the test folder and against rows
 * read back through the Parse SDK. Most tests start with CrearGameManager and DescargarRobots, so
 * later steps find the three robot files complete. Assertions then check two things side by side:
 * the text written to files such as write.txt, and the matching Usuario row on the server. Fila
 * reads a row back by its id for those checks.
 */
using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs that keep data on Parse Server: robot catalogue, new game, demo account, startup, saving.
public class ParseTests : Mundo
{
    /// <summary>
    /// An IOException gives an empty string, and missing files count as IOException here. Wait
    /// conditions built on Leer therefore stay false instead of throwing while a file is not there
    /// yet.
    /// </summary>
    string Leer(string fichero)
    {
        try { return File.ReadAllText(Path.Combine(carpeta, fichero)); } catch (IOException) { return ""; }
    }

    void DescargarRobots()
    {
        Objeto<PreCarga>();
        // The check is on the closing text, not on whether the file exists. A file that exists but
        // does not yet end with that text keeps the wait going.
        Esperar(() => new[] { "Donk", "Crasher", "Lighter" }.All(r => Leer(r + ".txt").EndsWith("},\n")));
    }

    /// <summary>
    /// Blocks on the task's Result, so a failed fetch surfaces in the test as an
    /// AggregateException.
    /// </summary>
    static ParseObject Fila(string clase, string id) => ParseObject.GetQuery(clase).GetAsync(id).Result;

    [Fact]
    public void PreCarga_DescargaLosTresRobotsConSusEstadisticas()
    {
        CrearGameManager();
        DescargarRobots();
        string donk = Leer("Donk.txt"), lighter = Leer("Lighter.txt");
        Assert.Contains("[*idRobot*:\"cxySbqAXzs\"]", donk);
        Assert.Contains("[*stat2Ataque*:\"15\"]", donk);
        Assert.Contains("[*stat1Defensa*:\"40\"]", donk);
        Assert.Contains("[*stat2Defensa*:\"35\"]", donk);
        Assert.Contains("[*stat3Defensa*:\"45\"]", donk);
        Assert.Contains("[*stat3Defensa*:\"34\"]", lighter);
        Assert.Contains("[*Nombre*:\"Crasher\"]", Leer("Crasher.txt"));

        // A stat with a decimal point reads the same on a device that writes decimals with a comma.
        File.WriteAllText(Path.Combine(carpeta, "Donk.txt"), donk.Replace("\"12\"", "\"12.5\""));
        ConComa(() =>
        {
            // The new-game test shows Donk's first attack as "12", so after the replace this field
            // must read 12.5 under the comma culture, not a misread value.
            var cargar = Objeto<CargarRobots>();
            UnityHost.RunFrame();
            Assert.Equal(12.5f, cargar.stat1AtaqueR2);
        });
    }

    /// <summary>
    /// The null-conditional lets this sit inside wait conditions. It gives null while no object
    /// tagged managerup exists, for example before Upgrades has loaded.
    /// </summary>
    static UpgradesManager Tienda() => GameObject.FindGameObjectWithTag("managerup")?.GetComponent<UpgradesManager>();

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PartidaNueva_RegistraLaCorporacionYLaTiendaMuestraSuRobot(bool conPartidaGuardada)
    {
        // With a saved profile of 777 coins, the test first continues that game and only then
        // starts a new one from the menu.
        if (conPartidaGuardada) PerfilGuardado(carpeta, "id1", "Corp", monedas: 777);
        var gm = CrearGameManager();
        DescargarRobots();
        // Every load of Upgrades calls Pantallas.Tienda. The handler stays subscribed, so it also
        // runs for the Continue visit in the saved-profile case.
        UnityHost.LevelLoaded += nivel => { if (nivel == "Upgrades") Pantallas.Tienda(); };
        if (conPartidaGuardada)
        {
            // Continue shows the saved profile in the shop; then the menu's new game.
            var menu = Objeto<MenuManager>();
            UnityHost.RunFrame();
            menu.CargarPartidaEnBaseAlLogIn();
            Esperar(() => Tienda()?.dineroActualText.text == "777¢", 5);
            menu = Objeto<MenuManager>();
            UnityHost.RunFrame();
            menu.CargarPartidaNueva();
            UnityHost.RunFrame();
        }
        // Adding components to an inactive object delays their Awake until SetActive(true). They
        // therefore start with every reference below already assigned.
        var pantalla = new GameObject("PartidaNueva");
        pantalla.SetActive(false);
        var cargar = pantalla.AddComponent<CargarRobots>();
        var sel = pantalla.AddComponent<SeleccionDeRobotManager>();
        var registro = pantalla.AddComponent<NuevoRegistro>();
        pantalla.AddComponent<MenuManager>();
        sel.infoRobots = cargar; sel.nuevoRegistro = registro;
        // Each list holds three texts, one per part, read by index 0 to 2 in the assertions.
        sel.Robot1Ataque = Textos(3); sel.Robot1Defensa = Textos(3);
        sel.Robot2Ataque = Textos(3); sel.Robot2Defensa = Textos(3);
        sel.Robot3Ataque = Textos(3); sel.Robot3Defensa = Textos(3);
        sel.infoRobot1 = new GameObject(); sel.infoRobot2 = new GameObject(); sel.infoRobot3 = new GameObject();
        sel.marcoRobot1Seleccionado = Objeto<Image>(); sel.marcoRobot2Seleccionado = Objeto<Image>(); sel.marcoRobot3Seleccionado = Objeto<Image>();
        sel.nombreCorporacion = Objeto<InputField>();
        // One Text serves as both the input field's text component and the registration's name
        // field.
        registro.nombreCorporacion = sel.nombreCorporacion.textComponent = Objeto<Text>();
        registro.loadingPanel = new GameObject("Cargando");
        pantalla.SetActive(true);
        UnityHost.Run(0.2f);

        // Slot 1 is Crasher, slot 2 Donk, slot 3 Lighter, with their three defences.
        Assert.Equal("Ataque1: 18", sel.Robot1Ataque[0].text);
        Assert.Equal("Defensa3: 32", sel.Robot1Defensa[2].text);
        Assert.Equal("Defensa2: 35", sel.Robot2Defensa[1].text);
        Assert.Equal("Ataque3: 19", sel.Robot3Ataque[2].text);

        // Pressing Next after choosing slot 2 but before typing a name must not change level. The
        // level stays "PartidaNueva" after the menu's new game, and empty otherwise.
        sel.MostrarInfoRobot2();
        sel.Next();
        UnityHost.Run(0.2f);
        Assert.Equal(conPartidaGuardada ? "PartidaNueva" : "", Application.loadedLevelName);

        // Eight hex digits of a GUID keep the name unique on the shared server, so the query below
        // finds this run's row.
        string nombre = "Corp" + Guid.NewGuid().ToString("N").Substring(0, 8);
        sel.nombreCorporacion.text = nombre;
        sel.Next();
        Esperar(() => Application.loadedLevelName == "Upgrades", 5);
        UpgradesManager tienda = null;
        // The wait assigns tienda as a side effect. It ends when the shop shows 15, Donk's second
        // attack.
        Esperar(() => (tienda = Tienda()).ataqueParte2Text.text == "15");
        Assert.Equal("300¢", tienda.dineroActualText.text);
        Assert.Equal("12", tienda.ataqueParte1Text.text);
        Assert.Equal("45", tienda.defensaParte3Text.text);
        // A fill of 1 means the first part's life bar is full.
        Assert.Equal(1f, tienda.vidaParte1Image.fillAmount);
        Assert.True(tienda.robot2.activeSelf);
        Assert.False(tienda.robot1.activeSelf);
        // Both arrays equal Donk's three defences 40, 35 and 45, which the new robot takes as its
        // life.
        Assert.Equal(new float[] { 40, 35, 45 }, gm.infoUsuario.robot.vidaMaxima);
        Assert.Equal(new float[] { 40, 35, 45 }, gm.infoUsuario.robot.VidaInterpretada);

        // The test reads the profile only once the name is written and the id entry is no longer
        // empty. A non-empty id is its sign that the server row exists.
        Esperar(() => Leer("write.txt").Contains(nombre) && !Leer("write.txt").Contains("[*id*:\"\"]"));
        var fila = ParseObject.GetQuery("Usuario").WhereEqualTo("User", nombre).FirstAsync().Result;
        string perfil = Leer("write.txt");
        Assert.Contains("[*id*:\"" + fila.ObjectId + "\"]", perfil);
        Assert.Equal(fila.ObjectId, gm.infoUsuario.usuario.id);
        Assert.Contains("[*vidaTotalP3*:\"45\"]", perfil);
        Assert.Contains("[*skinId*:\"1\"]", perfil);
        // The row holds the chosen robot's name and Donk's second defence, 35, as VidaTotalP2.
        Assert.Equal("Donk", fila.Get<string>("RobotNombre"));
        Assert.Equal(35f, fila.Get<float>("VidaTotalP2"));
    }

    [Fact]
    public void CuentaDemo_EscribeElPerfilDeUsuarioDemo()
    {
        var gm = CrearGameManager();
        DescargarRobots();
        Assert.Equal("DemoUsr001", gm.tratamientosDB.DevolverIdRegistrada("UsuarioDemo"));
        var registro = new GameObject("Registro");
        registro.SetActive(false);
        // registrado is set while the object is inactive, so the component starts already marked
        // as registered.
        registro.AddComponent<NuevoRegistro>().registrado = true;
        registro.SetActive(true);
        Esperar(() => Leer("write.txt").Contains("UsuarioDemo"));
        string perfil = Leer("write.txt");
        Assert.Contains("[*id*:\"DemoUsr001\"]", perfil);
        Assert.Contains("[*monedasActuales*:\"450\"]", perfil);
        Assert.Contains("[*vidaActualP3*:\"20\"]", perfil);
        Assert.Contains("[*ganadas*:\"4\"]", perfil);
        // Donk is robot 2 with skin 1, as the code numbers the robots.
        Assert.Contains("[*robotId*:\"2\"]", perfil);
        Assert.Contains("[*skinId*:\"1\"]", perfil);
        // Its stats interpreted with the Donk file: attack 2 + 12.
        Esperar(() => gm.tratamientosDB.ataque1Interpretado == 14f, 5);
        // 45 is Donk's third defence, read from the downloaded file.
        Assert.Equal(45f, gm.tratamientosDB.stat3DefensaR);
    }

    [Fact]
    public void Arranque_ConPerfilGuardadoCargaElUsuario()
    {
        // The saved profile has 25 of 40 life on every part, 120 coins and skin 2.
        PerfilGuardado(carpeta, "abc123", "Corporacion", vida: 25, vidaTotal: 40, monedas: 120, skin: 2);
        var gm = CrearGameManager();
        UnityHost.RunFrame();
        Assert.True(gm.logeado);
        var info = gm.infoUsuario;
        Assert.Equal("abc123", info.usuario.id);
        Assert.Equal("Corporacion", info.usuario.nick);
        Assert.Equal(2, info.robot.skinId);
        Assert.Equal(120, info.monetizacion.actuales);
        Assert.Equal(new float[] { 25, 25, 25 }, info.robot.vidaAhora);
        Assert.Equal(new float[] { 40, 40, 40 }, info.robot.vidaMaxima);
        Assert.Equal(new float[] { 1, 2, 3 }, info.robot.ataque);
        Assert.Equal(45f, gm.tratamientosDB.stat3DefensaR);

        // The scene's GameManager met again: the copy goes, the instance keeps its helpers.
        var copia = new GameObject("GameManager").AddComponent<GameManager>();
        UnityHost.RunFrame();
        // Unity's bool conversion is false for a destroyed object, so this proves the duplicate is
        // gone.
        Assert.False(copia);
        Assert.Same(gm, GameManager.Instance);
        // The same conversion is used here: each helper component is still alive after the
        // duplicate was removed.
        Assert.True(gm.tratamientosDB && gm.enemigoDB && gm.photonServer && gm.parse);
        Assert.Same(gm.transform, gm.enemigoDB.transform.parent);
    }

    [Fact]
    public void Guardado_EscribeElFicheroYActualizaLaFila()
    {
        // The row is saved first so the profile file carries a real ObjectId that the save can
        // update.
        var fila = new ParseObject("Usuario");
        fila["User"] = "Guardado" + Guid.NewGuid().ToString("N");
        fila.SaveAsync().Wait();
        PerfilGuardado(carpeta, fila.ObjectId, fila.Get<string>("User"));
        var gm = CrearGameManager();
        UnityHost.RunFrame();
        // These changes exist only in memory until RefrescarAlStart writes them out.
        gm.infoUsuario.monetizacion.actuales = 777;
        gm.infoUsuario.robot.vidaAhora[1] = 12.5f;
        // On a device that writes decimals with a comma, the file keeps the point and reads back.
        ConComa(() =>
        {
            // Adding RefrescarAlStart and running one frame is what triggers the save.
            Objeto<RefrescarAlStart>();
            UnityHost.RunFrame();
            Assert.Contains("[*monedasActuales*:\"777\"]", Leer("write.txt"));
            Assert.Contains("[*vidaActualP2*:\"12.5\"]", Leer("write.txt"));
            // The file is read back under the comma culture to prove that "12.5" round-trips.
            gm.tratamientosDB.LeerLocalData();
            Assert.Equal(12.5f, gm.tratamientosDB.vidaActualP2);
        });
        // The new row held only User, so MonedasActuales appearing marks the update as done.
        Esperar(() => Fila("Usuario", fila.ObjectId).ContainsKey("MonedasActuales"), 5);
        var guardada = Fila("Usuario", fila.ObjectId);
        Assert.Equal(777, guardada.Get<int>("MonedasActuales"));
        Assert.Equal(12.5f, guardada.Get<float>("VidaActualP2"));
    }
}
