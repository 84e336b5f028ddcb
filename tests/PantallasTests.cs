/*
 * Tests for the menu, shop, timed credits, animation preview, sound, language, dialogs, tutorials
 * and Facebook login. Each test starts from the reset world and fresh data folder set up by Mundo.
 * Many tests first write a saved profile with PerfilGuardado and then create the GameManager, so
 * the first frame reads it. The tests then build the screen's components by hand, run frames so
 * their startup code runs, and check UI texts, active flags, loaded level names, mixer values or
 * captured console output.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Menus, shop, credits over time, sound, language, dialogs, tutorials, animation preview, Facebook.
public class PantallasTests : Mundo
{
    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns everything written.
    /// The finally block puts the previous writer back even if the action throws, so later tests
    /// still print normally.
    /// </summary>
    static string Salida(Action accion)
    {
        var antes = Console.Out; var sw = new StringWriter();
        Console.SetOut(sw);
        try { accion(); } finally { Console.SetOut(antes); }
        return sw.ToString();
    }

    [Fact]
    public void MenuPrincipal_ContinuarConfiguracionCreditosYReinicio()
    {
        MenuManager menu = null;
        ScrollCreditos scroll = null;
        // Builds a MenuManager whose hidden credits object holds a ScrollCreditos that moves 1
        // unit per frame with limitPos 3. One frame then runs its startup. It is called again
        // after each reset because the reset removes the earlier objects.
        void Menu()
        {
            menu = Objeto<MenuManager>();
            menu.creditos = new GameObject("Creditos");
            scroll = Objeto<ScrollCreditos>("Texto", menu.creditos);
            scroll.movSpeed = 1f; scroll.limitPos = 3f;
            menu.creditos.SetActive(false);
            UnityHost.RunFrame();
        }
        CrearGameManager();
        Menu();
        // With no write.txt in the data folder, the login-based load goes to PartidaNueva.
        menu.CargarPartidaEnBaseAlLogIn();
        UnityHost.RunFrame();
        Assert.Equal("PartidaNueva", Application.loadedLevelName);

        // The reset and the cleared singleton give a second world inside the same test, so the
        // next GameManager reads the profile written just after.
        UnityHost.Reset(); GameManager._instance = null;
        PerfilGuardado(carpeta, "id1", "Corp");
        CrearGameManager();
        Menu();
        menu.CargarPartidaEnBaseAlLogIn();
        UnityHost.RunFrame();
        // With a saved profile, the same call goes to Upgrades and shows the loading panel.
        Assert.Equal("Upgrades", Application.loadedLevelName);
        Assert.True(menu.loadingPanel.activeSelf);

        Menu();
        menu.CargarConfiguracion();
        Assert.True(menu.configuracion.activeSelf);
        menu.CerrarConfiguracion();
        Assert.False(menu.configuracion.activeSelf);
        // The text starts at y 7 so the test can see that CargarCreditos returns it to y 0 while
        // keeping x at 2.
        scroll.transform.position = new Vector3(2, 7, 0);
        menu.CargarCreditos();
        Assert.True(menu.creditos.activeSelf);
        Assert.Equal(new Vector3(2, 0, 0), scroll.transform.position);
        // Ten frames at speed 1 would carry it from 0 to 10. The assertion expects it to stop at
        // 4, the first step past limitPos 3.
        for (int i = 0; i < 10; i++) UnityHost.RunFrame();
        Assert.Equal(4f, scroll.transform.position.y);
        menu.CerrarCreditos();
        Assert.False(menu.creditos.activeSelf);

        // Pairs each loader with the level name it should load; one frame lets the load take
        // effect before the check.
        foreach (var (ir, nivel) in new (Action, string)[] { (menu.CargarPreCombate, "EscenaPreCombate"), (menu.CargarUpgrades, "Upgrades"),
            (menu.CargarBatalla, "Batalla"), (menu.CargarMenuPrincipal, "MainMenu"), (menu.CargarPartidaNueva, "PartidaNueva") })
        {
            ir(); UnityHost.RunFrame();
            Assert.Equal(nivel, Application.loadedLevelName);
        }

        // A fresh MenuManager in the newly loaded level. Resetting local data must delete
        // write.txt, clear logeado and ask the application to quit.
        menu = Objeto<MenuManager>();
        UnityHost.RunFrame();
        menu.ResetearDatosLocales();
        Assert.False(File.Exists(Path.Combine(carpeta, "write.txt")));
        Assert.False(GameManager.Instance.logeado);
        Assert.True(UnityHost.QuitRequested);
    }

    /// <summary>
    /// The profile gives each part 30 of 40 health and 300 coins, plus the chosen skin. The first
    /// frame lets the GameManager read the profile, and a second frame runs the shop's startup.
    /// </summary>
    UpgradesManager TiendaConPerfil(int skin = 0)
    {
        PerfilGuardado(carpeta, "id1", "Corp", vida: 30, vidaTotal: 40, monedas: 300, skin: skin);
        CrearGameManager();
        UnityHost.RunFrame();
        var t = Pantallas.Tienda();
        UnityHost.RunFrame();
        return t;
    }

    [Fact]
    public void Tienda_CurarMejorarCancelarRenombrarYGuardar()
    {
        // Skin 2 shows only robot3. The fill amount 0.75 is 30 / 40, and the part is hurt, so its
        // cure button shows instead of the raise-life button.
        var t = TiendaConPerfil(skin: 2);
        var info = GameManager.Instance.infoUsuario;
        Assert.True(t.robot3.activeSelf);
        Assert.False(t.robot1.activeSelf);
        Assert.Equal("300¢", t.dineroActualText.text);
        Assert.True(t.curarParte1.gameObject.activeSelf);
        Assert.False(t.subirVidaParte1.gameObject.activeSelf);
        Assert.Equal(0.75f, t.vidaParte1Image.fillAmount);

        // A cure costs 10 and adds 1 health: 300 becomes 290 and 30 becomes 31. Nine more cures
        // reach 40 health and 200 coins, after which cure hides and raise-life appears.
        t.CurarParte1();
        Assert.Equal("290¢", t.dineroActualText.text);
        Assert.Equal("31", t.defensaParte1Text.text);
        for (int i = 0; i < 9; i++) t.CurarParte1();
        Assert.Equal("40", t.defensaParte1Text.text);
        Assert.Equal("200¢", t.dineroActualText.text);
        Assert.False(t.curarParte1.gameObject.activeSelf);
        Assert.True(t.subirVidaParte1.gameObject.activeSelf);

        // The attack of part 2 goes from 2 to 3 for 50 coins. Part 3's life raise gives 41 and a
        // full bar for 40 coins, so 200 - 50 - 40 = 110.
        t.MejorarAtaqueParte2();
        Assert.Equal("3", t.ataqueParte2Text.text);
        t.MejorarVidaParte3();
        Assert.Equal("41", t.defensaParte3Text.text);
        Assert.Equal(1f, t.vidaParte3Image.fillAmount);
        Assert.Equal("110¢", t.dineroActualText.text);

        // A cost of 1000 is more than the 110 held, so the popup opens and neither the attack
        // value nor the coins change.
        t.costeMejoraAtaque = 1000;
        t.MejorarAtaqueParte1();
        Assert.True(t.shopPopup.activeSelf);
        Assert.Equal("1", t.ataqueParte1Text.text);
        Assert.Equal("110¢", t.dineroActualText.text);

        // Cancelling brings back the profile's values: 300 coins, 30 health and the cure button.
        t.CancelarMejoras();
        Assert.Equal("300¢", t.dineroActualText.text);
        Assert.Equal("30", t.defensaParte1Text.text);
        Assert.True(t.curarParte1.gameObject.activeSelf);

        // The assertion expects a rename made with ChangeName to survive a cancel.
        t.nombreRobot.text = "Titan";
        t.ChangeName();
        t.CancelarMejoras();
        Assert.Equal("Titan", t.nombreRobot.text);

        // From the cancelled state, attack 3 goes from 3 to 4 for 50 and a cure of part 2 costs
        // 10, giving 300 - 60 = 240. CargarDatosAlScriptable writes these to infoUsuario and
        // copies the toggle into infocombate.
        t.costeMejoraAtaque = 50;
        t.MejorarAtaqueParte3();
        t.CurarParte2();
        t.combateEntrenamiento.isOn = true;
        t.CargarDatosAlScriptable();
        Assert.True(GameManager.Instance.infocombate.combateEntrenamiento);
        Assert.Equal(240, info.monetizacion.actuales);
        Assert.Equal(new float[] { 1, 2, 4 }, info.robot.ataque);
        Assert.Equal(new float[] { 30, 31, 30 }, info.robot.vidaAhora);
        Assert.Equal("Titan", info.robot.nombreRobot);
        t.combateEntrenamiento.isOn = false;
        t.CargarDatosAlScriptable();
        Assert.False(GameManager.Instance.infocombate.combateEntrenamiento);
    }

    [Fact]
    public void Tienda_EnUpgradesSeRefrescaDesdeElPerfilInterpretado()
    {
        // After the GameManager has read 300 from the file, tratamientosDB is set to 999 before
        // Upgrades loads. The shop is built in the LevelLoaded handler, so finding 999 shows that
        // entering Upgrades refreshes from tratamientosDB's values rather than re-reading the
        // file.
        PerfilGuardado(carpeta, "id1", "Corp", monedas: 300);
        var gm = CrearGameManager();
        UnityHost.RunFrame();
        gm.tratamientosDB.monedasActuales = 999;
        UpgradesManager t = null;
        UnityHost.LevelLoaded += n => t = Pantallas.Tienda();
        Application.LoadLevel("Upgrades");
        UnityHost.RunFrame();
        UnityHost.RunFrame();
        UnityHost.RunFrame();
        Assert.Equal("999¢", t.dineroActualText.text);
        Assert.Equal(999, gm.infoUsuario.monetizacion.actuales);
    }

    /// <summary>
    /// The last check is written hours plus one minute in the past, in an invariant 12-hour format
    /// with AM/PM. The extra minute makes sure every full hour has passed.
    /// </summary>
    [Theory]
    [InlineData(3, 150)]
    [InlineData(100, 320)]
    [InlineData(-2, 0)]
    public void Monetizer_CreditosPorHoraConTopeYRelojAdelantado(int horas, int esperado)
    {
        // The expectations show the rule: 3 hours turn 120 into 150, 100 hours stop at 320, and a
        // clock set 2 hours ahead gives 0 coins and cheaterLevel 1.
        PerfilGuardado(carpeta, "id1", "Corp", monedas: 120);
        PlayerPrefs.SetString("firstRun", "Nope");
        PlayerPrefs.SetString("lastCheckPref", DateTime.UtcNow.AddHours(-horas).AddMinutes(-1).ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture));
        var gm = CrearGameManager();
        UnityHost.RunFrame();
        Assert.Equal(esperado, gm.infoUsuario.monetizacion.actuales);
        Assert.Equal(horas < 0 ? 1 : 0, gm.monetizacion.cheaterLevel);
    }

    [Fact]
    public void VistaPreviaDeAnimaciones_CelebraYAlternaElTipoDeAtaque()
    {
        // Builds five rows of three animators, each with a ManagerParticulas child.
        // stopAttackTypeSwitch decides whether AttackType keeps changing every 0.15 s.
        AnimationTestManager Crear(bool parar)
        {
            var m = Objeto<AnimationTestManager>();
            m.infoUsuario = ScriptableObject.CreateInstance<InformacionUsuario>();
            m.firstAttackType = 4; m.tiempoEntreAtaques = 0.15f; m.stopAttackTypeSwitch = parar;
            Animator[] Fila() { var a = new Animator[3]; for (int i = 0; i < 3; i++) { a[i] = Objeto<Animator>(); Objeto<ManagerParticulas>("p", a[i].gameObject); } return a; }
            m.animatorsCelebracion = Fila(); m.animatorsFracaso = Fila(); m.animatorsVictorias = Fila(); m.animatorsDerrotas = Fila(); m.animatorsEmpates = Fila();
            return m;
        }
        var cambia = Crear(false); var fijo = Crear(true);
        UnityHost.RunFrame();
        // The first frame must set these flags. The assertions expect AttackType 1, even though
        // firstAttackType is 4.
        Assert.True(cambia.animatorsCelebracion[2].GetBool("Conclusion"));
        Assert.True(cambia.animatorsCelebracion[2].GetBool("Celebracion"));
        Assert.False(cambia.animatorsFracaso[0].GetBool("Celebracion"));
        Assert.True(cambia.animatorsVictorias[1].GetBool("Attack"));
        Assert.Equal(2, cambia.animatorsDerrotas[1].GetInteger("Ganador"));
        Assert.Equal(1f, cambia.animatorsVictorias[0].GetFloat("AttackType"));
        // The changing manager must go 1, 2, 0, 1. Each step waits up to one second for the value
        // to change, while the fixed manager stays at 1.
        foreach (float tipo in new[] { 2f, 0f, 1f })
        {
            float antes = cambia.animatorsEmpates[0].GetFloat("AttackType");
            Esperar(() => cambia.animatorsEmpates[0].GetFloat("AttackType") != antes, 1);
            Assert.Equal(tipo, cambia.animatorsEmpates[0].GetFloat("AttackType"));
        }
        Assert.Equal(1f, fijo.animatorsVictorias[2].GetFloat("AttackType"));
    }

    [Fact]
    public void Sonido_MuteYVolumenes()
    {
        // Muting sets VolumenGeneral to -80 and unmuting sets it back to 0, swapping the button
        // sprite each time. The FX and music levels are written to the mixer as given.
        var audio = Objeto<AudioManager>();
        audio.mixer = new AudioMixer();
        audio.botonMutear = Objeto<Image>();
        audio.mutedSprite = new Sprite(); audio.unmutedSprite = new Sprite();
        UnityHost.RunFrame();
        Assert.Same(audio.unmutedSprite, audio.botonMutear.sprite);
        audio.MutearSonido();
        Assert.True(audio.mixer.GetFloat("VolumenGeneral", out float v) && v == -80);
        Assert.Same(audio.mutedSprite, audio.botonMutear.sprite);
        audio.MutearSonido();
        Assert.True(audio.mixer.GetFloat("VolumenGeneral", out v) && v == 0);
        Assert.Same(audio.unmutedSprite, audio.botonMutear.sprite);
        audio.NivelVolumenFX(-12);
        audio.NivelVolumenMusica(-30);
        Assert.True(audio.mixer.GetFloat("VolumenFx", out v) && v == -12);
        Assert.True(audio.mixer.GetFloat("VolumenMusica", out v) && v == -30);
    }

    [Theory]
    [InlineData(0, "¡ERES EL VENCEDOR!")]
    [InlineData(1, "YOU ARE THE WINNER!")]
    public void Idioma_TextoSegunLaConfiguracion(int idioma, string esperado)
    {
        // The language is set before the first frame so that Idioma returns Spanish for 0 and
        // English for 1.
        var gm = CrearGameManager();
        gm.configuracion.idioma = idioma;
        UnityHost.RunFrame();
        Assert.Equal(esperado, MultiLenguajeMaster.Idioma("Vencedor"));
    }

    /// <summary>
    /// Builds a PanelModal with its panel hidden. The test expects PanelModal.Instance to return
    /// this one.
    /// </summary>
    PanelModal Panel()
    {
        var p = Objeto<PanelModal>();
        p.pregunta = Objeto<Text>(); p.imagenIcono = Objeto<Image>();
        p.siBoton = Objeto<Button>(); p.noBoton = Objeto<Button>(); p.cancelBoton = Objeto<Button>();
        p.panelModalObject = new GameObject("Panel");
        p.panelModalObject.SetActive(false);
        return p;
    }

    [Fact]
    public void Dialogos_PreguntaErrorTextoYTutorial()
    {
        var p = Panel();
        Assert.Same(p, PanelModal.Instance());
        string respuesta = "";
        // Each pass asks again and presses a different button. The accumulated "sinocancelar"
        // shows that each button ran only its own action once and closed the panel.
        foreach (var boton in new[] { p.siBoton, p.noBoton, p.cancelBoton })
        {
            p.Pregunta("¿Seguro?", () => respuesta += "si", () => respuesta += "no", () => respuesta += "cancelar");
            Assert.True(p.panelModalObject.activeSelf);
            Assert.Equal("¿Seguro?", p.pregunta.text);
            Assert.True(p.siBoton.gameObject.activeSelf && p.noBoton.gameObject.activeSelf && p.cancelBoton.gameObject.activeSelf);
            boton.onClick.Invoke();
            Assert.False(p.panelModalObject.activeSelf);
        }
        Assert.Equal("sinocancelar", respuesta);

        // Error shows only the cancel button, and pressing it runs the given action and closes the
        // panel.
        p.Error("Sin conexion", () => respuesta = "ok");
        Assert.True(p.panelModalObject.activeSelf);
        Assert.Equal("Sin conexion", p.pregunta.text);
        Assert.False(p.siBoton.gameObject.activeSelf || p.noBoton.gameObject.activeSelf);
        p.cancelBoton.onClick.Invoke();
        Assert.Equal("ok", respuesta);
        Assert.False(p.panelModalObject.activeSelf);

        p.SoloTexto("Hola");
        Assert.True(p.panelModalObject.activeSelf && p.siBoton.gameObject.activeSelf);
        Assert.False(p.cancelBoton.gameObject.activeSelf);
        // Its only button closes the message and runs no earlier question's action.
        p.siBoton.onClick.Invoke();
        Assert.False(p.panelModalObject.activeSelf);
        Assert.Equal("ok", respuesta);
        // TutorialPopup opened over a text message must still close with the yes button.
        p.SoloTexto("Hola");
        p.TutorialPopup();
        p.siBoton.onClick.Invoke();
        Assert.False(p.panelModalObject.activeSelf);

        // On its first frame, TestPanelModal opens a question whose yes answer prints "SI".
        Objeto<TestPanelModal>();
        UnityHost.RunFrame();
        Assert.True(p.panelModalObject.activeSelf);
        Assert.StartsWith("Tegusta este panel modal", p.pregunta.text);
        Assert.Equal("SI" + Environment.NewLine, Salida(() => p.siBoton.onClick.Invoke()));
    }

    [Fact]
    public void Tutoriales_SoloLaPrimeraVez()
    {
        // The first PopupTutorial opens the panel. A second one in the same world leaves it
        // closed.
        var p = Panel();
        Objeto<PopupTutorial>();
        UnityHost.RunFrame();
        Assert.True(p.panelModalObject.activeSelf);
        p.siBoton.onClick.Invoke();
        Objeto<PopupTutorial>();
        UnityHost.RunFrame();
        Assert.False(p.panelModalObject.activeSelf);

        PopupManager Popups()
        {
            // The manager is built inactive so screenName and the panels are set before its
            // startup runs on activation.
            var go = new GameObject("Popups"); go.SetActive(false);
            var m = go.AddComponent<PopupManager>();
            m.screenName = "Upgrades";
            m.popupPanels = new[] { new GameObject("1"), new GameObject("2"), new GameObject("3") };
            foreach (var panel in m.popupPanels) panel.SetActive(false);
            go.SetActive(true);
            return m;
        }
        var pm = Popups();
        UnityHost.RunFrame();
        // Only one panel shows at a time, and NextPopup moves to the next. After the third, the
        // manager hides itself, and a second manager for the same screen hides at once.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++) Assert.Equal(i == j, pm.popupPanels[j].activeSelf);
            pm.NextPopup();
        }
        Assert.False(pm.gameObject.activeSelf);
        var otra = Popups();
        UnityHost.RunFrame();
        Assert.False(otra.gameObject.activeSelf);
        Assert.False(otra.popupPanels[0].activeSelf);

        // Two one-time tutorials share the label "tutoMenu". It is set before the frame runs, so
        // only the first one stays active.
        var una = Objeto<TutotialUnaVez>(); una.playerPrefsLabel = "tutoMenu";
        UnityHost.RunFrame();
        Assert.True(una.gameObject.activeSelf);
        var dos = Objeto<TutotialUnaVez>(); dos.playerPrefsLabel = "tutoMenu";
        UnityHost.RunFrame();
        Assert.False(dos.gameObject.activeSelf);
    }

    [Fact]
    public void Facebook_IniciaYPideLosPermisos()
    {
        // One frame must start the Facebook SDK and print both the init result and the
        // read-permission request.
        Objeto<FacebookLogin>();
        string salida = Salida(UnityHost.RunFrame);
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.Contains("InitCompleted: ", salida);
        Assert.Contains("FB.LogInWithReadPermissions: public_profile, email, user_friends", salida);
    }

    [Fact]
    public void PruebasLimpiado_LeeLaSecuencia()
    {
        // On its first frame, PruebasLimpiado prints the attack line read from its sequence.
        Objeto<PruebasLimpiado>();
        Assert.Contains("Ataco con la parte cabeza a la parte brazos Haciendo 20 de daño", Salida(UnityHost.RunFrame));
    }
}
