/*
 * Checks the intro's logo timing and touch skipping, then the combat rules in CombateScriptable
 * and InformacionUsuario. Those rules cover the winner of a sequence, sequence text and damage.
 * Combate writes the attacking parts of sequence 0 into the shared GameManager's infocombate, so
 * each call replaces the previous pairing. The other tests use fresh ScriptableObjects instead.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 1 (intro) and the rules the fights rest on.
public class ReglasTests : Mundo
{
    [Fact]
    public void Intro_MuestraElPrimerLogoLuegoElSegundoYCargaElMenu()
    {
        var intro = Objeto<GameIntro>();
        // With 0.3 s per logo, both stages fit inside the 2 s waits.
        intro.time = 0.3f;
        intro.logoDorneNia = Objeto<Image>();
        intro.logoRobotSaga = Objeto<Image>();
        intro.logoRobotSaga.enabled = false;
        UnityHost.RunFrame();
        Assert.True(intro.logoDorneNia.enabled);
        Assert.False(intro.logoRobotSaga.enabled);
        Esperar(() => intro.logoRobotSaga.enabled, 2);
        Assert.False(intro.logoDorneNia.enabled);
        // Between the two logos, no level has been loaded yet.
        Assert.Equal("", Application.loadedLevelName);
        Esperar(() => Application.loadedLevelName == "MainMenu", 2);
    }

    [Fact]
    public void Intro_UnToqueSaltaAlSegundoLogoYOtroAlMenu()
    {
        var intro = Objeto<GameIntro>();
        // 100 s keeps the timer out of play, so only touches move the intro on.
        intro.time = 100f;
        intro.logoDorneNia = Objeto<Image>();
        intro.logoRobotSaga = Objeto<Image>();
        UnityHost.RunFrame();
        UnityHost.TouchCount = 1;
        UnityHost.RunFrame();
        Assert.True(intro.logoRobotSaga.enabled);
        Assert.False(intro.logoDorneNia.enabled);
        // The finger held down is still that one touch: the second logo stays.
        UnityHost.RunFrame();
        UnityHost.RunFrame();
        Assert.Equal("", Application.loadedLevelName);
        // Lifting the finger and touching again loads MainMenu, so it takes a new touch, not a
        // held one.
        UnityHost.TouchCount = 0;
        UnityHost.RunFrame();
        UnityHost.TouchCount = 1;
        UnityHost.RunFrame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    /// <summary>
    /// Sets only con_que_ataco in slot 0 for both sides and returns the shared instance.
    /// </summary>
    static CombateScriptable Combate(parte_robot local, parte_robot remoto)
    {
        var c = GameManager.Instance.infocombate;
        c.secuenciaCombate.jugadorLocal[0].con_que_ataco = local;
        c.secuenciaCombate.jugadorRemoto[0].con_que_ataco = remoto;
        return c;
    }

    /// <summary>
    /// Index 0 is the head, 1 the arms and 2 the legs, matching (int)parte_robot as used below.
    /// </summary>
    static void Vidas(InformacionUsuario info, float a, float b, float c) => info.robot.vidaAhora = new[] { a, b, c };

    [Fact]
    public void GanadorSecuencia_ParejasYPartesRotas()
    {
        var gm = GameManager.Instance;
        Vidas(gm.infoUsuario, 10, 10, 10);
        Vidas(gm.infoContrincante, 10, 10, 10);
        // Results here are seen from the host: 1 means the local player, 2 the remote and 0 a
        // draw.
        Assert.Equal(QueSoy.Host, gm.infocombate.QueSoyEnCombate);
        // Arms beat legs and head, head beats legs, and equal parts draw.
        Assert.Equal(1, Combate(parte_robot.brazos, parte_robot.piernas).GetGanadorSecuencia(0));
        Assert.Equal(1, Combate(parte_robot.brazos, parte_robot.cabeza).GetGanadorSecuencia(0));
        Assert.Equal(1, Combate(parte_robot.cabeza, parte_robot.piernas).GetGanadorSecuencia(0));
        Assert.Equal(2, Combate(parte_robot.cabeza, parte_robot.brazos).GetGanadorSecuencia(0));
        Assert.Equal(2, Combate(parte_robot.piernas, parte_robot.cabeza).GetGanadorSecuencia(0));
        Assert.Equal(2, Combate(parte_robot.piernas, parte_robot.brazos).GetGanadorSecuencia(0));
        Assert.Equal(0, Combate(parte_robot.cabeza, parte_robot.cabeza).GetGanadorSecuencia(0));
        // An active part beats a broken one, whatever the pairing.
        Vidas(gm.infoUsuario, 0, 10, 10);
        Assert.Equal(2, Combate(parte_robot.cabeza, parte_robot.piernas).GetGanadorSecuencia(0));
        Vidas(gm.infoUsuario, 10, 10, 10);
        Vidas(gm.infoContrincante, 10, 0, 10);
        Assert.Equal(1, Combate(parte_robot.cabeza, parte_robot.brazos).GetGanadorSecuencia(0));
        // Both broken: arms against legs go to the remote player.
        Vidas(gm.infoUsuario, 10, 0, 10);
        Vidas(gm.infoContrincante, 10, 10, 0);
        Assert.Equal(2, Combate(parte_robot.brazos, parte_robot.piernas).GetGanadorSecuencia(0));

        // Each client plays itself as local: X against Y gives 1 exactly when Y against X gives 2,
        // for all 36 pairings of a part, active or broken, on each side.
        foreach (var x in new[] { parte_robot.cabeza, parte_robot.brazos, parte_robot.piernas })
            foreach (var y in new[] { parte_robot.cabeza, parte_robot.brazos, parte_robot.piernas })
                foreach (float vidaX in new[] { 10f, 0f })
                    foreach (float vidaY in new[] { 10f, 0f })
                    {
                        // Resets every part to 10, then gives only each side's attacking part the
                        // chosen life.
                        int Ganador(parte_robot local, float vidaLocal, parte_robot remoto, float vidaRemoto)
                        {
                            Vidas(gm.infoUsuario, 10, 10, 10);
                            Vidas(gm.infoContrincante, 10, 10, 10);
                            gm.infoUsuario.robot.vidaAhora[(int)local] = vidaLocal;
                            gm.infoContrincante.robot.vidaAhora[(int)remoto] = vidaRemoto;
                            return Combate(local, remoto).GetGanadorSecuencia(0);
                        }
                        // Swapping sides must mirror the result. If ida is 1 then vuelta must be
                        // 2, and if ida is 0 then vuelta cannot be 1 or 2, so it is 0.
                        int ida = Ganador(x, vidaX, y, vidaY), vuelta = Ganador(y, vidaY, x, vidaX);
                        Assert.True(ida == 1 == (vuelta == 2) && ida == 2 == (vuelta == 1), $"{x} {vidaX} / {y} {vidaY}: {ida} {vuelta}");
                    }
    }

    [Fact]
    public void Secuencias_SeLeenComoSeEscribenYElIdTieneSuForma()
    {
        // The text format is attacking part, dash, target part, colon, strength. StrToSec(2, 1,
        // ...) fills sequence 1 of player 2.
        var c = ScriptableObject.CreateInstance<CombateScriptable>();
        c.StrToSec(2, 1, "brazos-cabeza:12");
        var s = c.GetSecuenciaJugador(2, 1);
        Assert.Equal(parte_robot.brazos, s.con_que_ataco);
        Assert.Equal(parte_robot.cabeza, s.que_ataco);
        Assert.Equal(12, c.GetFuerzaAtaque(2, 1));
        Assert.Equal("brazos-cabeza:12", c.SecToStr(2, 1));
        // The unknown name "otra" reads as piernas, so the text comes back as piernas-piernas:3.
        c.StrToSec(1, 0, "otra-piernas:3");
        Assert.Equal("piernas-piernas:3", c.SecToStr(1, 0));
        c.playerHost = "Ana"; c.playerRemoto = "Beto";
        // The id is host, "VS", remote, then a time and a two-two-four digit date in brackets.
        Assert.Matches(new Regex(@"^AnaVSBeto\(\d\d:\d\d:\d\d-\d\d/\d\d/\d{4}\)$"), c.GenerarIdAsalto());
        // c.idAsalto is read before the second call, so the first call must have stored its id
        // there.
        Assert.Equal(c.idAsalto, c.GenerarIdAsalto());
    }

    [Fact]
    public void Daño_SeQuedaEnCeroYDecideSiElRobotVive()
    {
        var info = ScriptableObject.CreateInstance<InformacionUsuario>();
        Vidas(info, 10, 5, 0);
        Assert.True(info.ParteActiva(parte_robot.cabeza));
        Assert.False(info.ParteActiva(parte_robot.piernas));
        Assert.False(info.ParteActiva(parte_robot.todo));
        // Damage floors at 0, so the head goes from 10 to 0, not -5.
        info.AplicarDaño(parte_robot.cabeza, 15);
        Assert.Equal(new float[] { 0, 5, 0 }, info.robot.vidaAhora);
        Assert.True(info.ElRobotEstaVivo());
        info.AplicarDaño(parte_robot.brazos, 4);
        Assert.Equal(1, info.robot.vidaAhora[1]);
        // Arms go from 1 to 0, so every part is at 0 and the robot is no longer alive.
        info.AplicarDaño(parte_robot.brazos, 1);
        Assert.False(info.ElRobotEstaVivo());
    }
}
