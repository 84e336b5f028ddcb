using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Attack selection, the training AI, and the battle in training.
public class CombateTests : Mundo
{
    GameManager Entrenamiento(float vida = 30)
    {
        PerfilGuardado(carpeta, "id1", "Corp", vida: vida, vidaTotal: 40);
        var gm = CrearGameManager();
        Application.LoadLevel("EscenaPreCombate");
        UnityHost.RunFrame();
        gm.infocombate.combateEntrenamiento = true;
        return gm;
    }

    [Fact]
    public void Seleccion_SeisElegidasEnOrdenEdicionYDatosDeLaIA()
    {
        var gm = Entrenamiento();
        gm.infoUsuario.robot.vidaAhora[1] = 0;
        var envio = Pantallas.PreCombate();
        var e = envio.pre;
        var confirmar = GameObject.Find("CONFIRMAR");
        UnityHost.RunFrame();
        var ia = gm.infoContrincante.robot;
        for (int i = 0; i < 3; i++)
        {
            Assert.InRange(ia.ataque[i], 1 - 6, 3 + 6);
            Assert.InRange(ia.vidaAhora[i], -6, 30 + 6);
            Assert.Equal(ia.vidaAhora[i], ia.vidaMaxima[i]);
        }
        Assert.InRange(ia.skinId, 0, 2);
        Assert.True(e.robotsEnemy[ia.skinId].activeSelf);
        Assert.True(e.robotsUser[0].activeSelf && !e.robotsUser[1].activeSelf);
        Assert.False(e.botonAbandono.activeSelf);
        Assert.False(confirmar.activeSelf);
        Assert.Equal("Ata: 2", e.infoBrazosPlayer[0].text);
        Assert.Equal("Def: 0", e.infoBrazosPlayer[1].text);
        Assert.Equal("Def: " + ia.vidaAhora[2], e.infoPiernasEnemigo[1].text);
        Assert.False(e.botonesPlayer[1].GetComponent<Button>().enabled);
        Assert.Same(e.botonesDesabilitados[1], e.botonesPlayer[1].GetComponent<Image>().sprite);
        Assert.True(e.botonesPlayer[0].GetComponent<Button>().enabled);
        // The roll can leave the AI destroyed, and then it picks nothing: the picks below are
        // checked on an AI with its arms broken, which the screen picks for again each frame.
        gm.infoContrincante.robot.vidaAhora = new float[] { 5, 0, 5 };

        e.Ataque3(); e.Parte1();
        e.CambiarSeleccion(4);
        Assert.Equal(2, e.faseDeSeleccion);
        e.CambiarSeleccion(0);
        Assert.True(e.MarcoBotonoes[0].enabled);
        e.Ataque1();
        Assert.Equal(2, e.faseDeSeleccion);
        Assert.False(e.MarcoBotonoes[0].enabled);
        string terceraAntes = gm.infocombate.SecToStr(1, 2);
        e.Ataque2(); e.Parte3(); e.Ataque1();
        // The third target not picked yet: nothing of the player's is copied to the combat data.
        UnityHost.RunFrame();
        Assert.Equal(5, e.faseDeSeleccion);
        Assert.Equal(terceraAntes, gm.infocombate.SecToStr(1, 2));
        e.Parte2();
        e.Ataque3();
        UnityHost.RunFrame();
        Assert.Equal(6, e.faseDeSeleccion);
        Assert.Same(e.IconoAtaqueCabeza, e.secuencia1Button[0].image.sprite);
        Assert.Same(e.IconoDefensaBrazos, e.secuencia3Button[1].image.sprite);
        Assert.Equal(new[] { "cabeza-cabeza:1", "brazos-piernas:2", "cabeza-brazos:1" }, Enumerable.Range(0, 3).Select(i => gm.infocombate.SecToStr(1, i)));
        foreach (var a in gm.infocombate.secuenciaCombate.jugadorRemoto)
        {
            Assert.True(gm.infoContrincante.ParteActiva(a.con_que_ataco));
            Assert.NotEqual(parte_robot.brazos, a.que_ataco);
            Assert.Equal((int)ia.ataque[(int)a.con_que_ataco], a.fuerzaAtaque);
        }
        e.Abandonar();
        Assert.True(gm.infocombate.playerAbandona);
    }

    [Theory]
    [InlineData(50, 50, 50, 0.0, 0.0)]
    [InlineData(0, 50, 50, 0.1, 0.3)]
    [InlineData(0, 0, 50, 0.4, 0.6)]
    [InlineData(10, 10, 10, 0.07, 0.25)]
    public void IA_SeRindeSegunPartesRotasYVida(float cabeza, float brazos, float piernas, double minimo, double maximo)
    {
        var gm = Entrenamiento();
        var e = Pantallas.PreCombate().pre;
        UnityHost.RunFrame();
        gm.infoContrincante.robot.vidaAhora = new[] { cabeza, brazos, piernas };
        gm.infoContrincante.robot.vidaMaxima = new float[] { 50, 50, 50 };
        // The AI decided in this round's first frame; the screen's later frames roll no more.
        gm.infocombate.enemigoAbandona = false;
        for (int i = 0; i < 30; i++) UnityHost.RunFrame();
        Assert.False(gm.infocombate.enemigoAbandona);
        int rendiciones = 0;
        for (int i = 0; i < 600; i++)
        {
            gm.infocombate.asalto = i + 1;
            gm.infocombate.enemigoAbandona = false;
            e.CopiarDatosAlScriptable();
            if (gm.infocombate.enemigoAbandona) rendiciones++;
        }
        Assert.InRange(rendiciones / 600.0, minimo, maximo);
    }

    void Elegir(EscenaPrecombate e)
    {
        e.Ataque1(); e.Parte1(); e.Ataque2(); e.Parte2(); e.Ataque3(); e.Parte3();
    }

    BattleManager IrABatalla(GameManager gm)
    {
        Pantallas.Matchmaking();
        var desde = System.DateTime.UtcNow;
        var envio = Pantallas.PreCombate();
        UnityHost.RunFrame();
        Elegir(envio.pre);
        BattleManager bm = null;
        UnityHost.LevelLoaded += n => { if (n == "Batalla") bm = Pantallas.Batalla(); };
        // As a player's pause does, the lookup comes to name the row the host made for this visit.
        UnityHost.Run(0.5f);
        Esperar(() => envio.idParse != "" && envio.idParse == FilaMasNueva(gm.infocombate.idAsalto));
        // The host made one row for the round.
        Assert.Equal(1, Filas(gm.infocombate.idAsalto, desde));
        // The round id names this player: training rows are not one id shared by every player.
        Assert.StartsWith(gm.infoUsuario.usuario.nick + "VS", gm.infocombate.idAsalto);
        envio.EnviarDatosDeCombate();
        var menu = Objeto<MenuManager>();
        UnityHost.RunFrame();
        menu.CargarBatalla();
        UnityHost.RunFrame();
        Assert.NotNull(bm);
        // The training AI's picks, set by hand so the results are known.
        var c = gm.infocombate;
        c.enemigoAbandona = false;
        c.StrToSec(2, 0, "brazos-cabeza:5"); c.StrToSec(2, 1, "piernas-brazos:6"); c.StrToSec(2, 2, "cabeza-piernas:7");
        gm.infoContrincante.robot.nombreRobot = "IA";
        gm.infoUsuario.robot.nombreRobot = "Mio";
        return bm;
    }

    [Fact]
    public void Batalla_TresAtaquesYVueltaAlPrecombate()
    {
        var gm = Entrenamiento();
        // The role an online visit to matchmaking leaves; training makes it Host again.
        gm.infocombate.QueSoyEnCombate = QueSoy.Pendiente;
        var bm = IrABatalla(gm);
        // The end of the round waits a second before the scene loads: the round counts once.
        bm.pausa3 = 1;
        Assert.Equal(QueSoy.Host, gm.infocombate.QueSoyEnCombate);
        gm.infoContrincante.robot.vidaAhora = new float[] { 20, 20, 20 };
        var textos = new System.Collections.Generic.List<string>();
        Esperar(() =>
        {
            if (bm && (textos.Count == 0 || textos[^1] != bm.infoText.text)) textos.Add(bm.infoText.text);
            return Application.loadedLevelName == "EscenaPreCombate";
        });
        Assert.Contains("Gana: IA\n Daño : 5 / Sobre: cabeza", textos);
        Assert.Contains("Gana: Mio\n Daño : 2 / Sobre: brazos", textos);
        Assert.Contains("Gana: IA\n Daño : 7 / Sobre: piernas", textos);
        Assert.Equal("¡Fin del Asalto! \n Cargando...", bm.infoText.text);
        Assert.Equal(new float[] { 25, 30, 23 }, gm.infoUsuario.robot.vidaAhora);
        Assert.Equal(new float[] { 20, 18, 20 }, gm.infoContrincante.robot.vidaAhora);
        Assert.Equal(1, gm.infocombate.asalto);
        Assert.Equal("Mio", bm.nombreJ1.text);
        Assert.Equal("IA", bm.nombreJ2.text);
    }

    [Theory]
    [InlineData(false, false, 30, 100, "¡ERES EL VENCEDOR! \nGanas 100 creditos.")]
    [InlineData(true, false, 30, 20, "Has perdido... \nRecibes 20 creditos.")]
    [InlineData(true, true, 30, 50, "Hay Empate... \nRecibes 50 creditos.")]
    // A robot destroyed in an earlier fight: the AI finds no part to aim at, and the fight is lost.
    [InlineData(false, false, 0, 20, "Has perdido... \nRecibes 20 creditos.")]
    public void Batalla_FinPorDestruccionORendicion(bool meRindo, bool iaSeRinde, float vida, int premio, string texto)
    {
        var gm = Entrenamiento(vida);
        var bm = IrABatalla(gm);
        gm.infocombate.playerAbandona = meRindo;
        gm.infocombate.enemigoAbandona = iaSeRinde;
        gm.infoContrincante.robot.vidaAhora = new float[] { 1, 0, 0 };
        int antes = gm.infoUsuario.monetizacion.actuales;
        Esperar(() => bm.estadoCombate == BattleManager.EstadoCombate.finDelCombate);
        Assert.Equal(texto, bm.infoText.text);
        Assert.Equal(antes + premio, gm.infoUsuario.monetizacion.actuales);
        var robots = bm.robotControl;
        Assert.True(robots.robot1Animator.GetBool("Conclusion"));
        Assert.Equal(premio == 100, robots.robot1Animator.GetBool("Celebracion"));
        Assert.Equal(premio == 20, robots.robot2Animator.GetBool("Celebracion"));
        UnityHost.TouchCount = 1;
        UnityHost.RunFrame();
        Assert.Equal("Upgrades", Application.loadedLevelName);
    }
}
