/*
 * Tests for the battle scene's components and state behaviours, run on objects built in code.
 * Robot builds the hierarchy they look up by name: a Host or Enemy object, a Robot child placed in
 * the world, and an Animator on a Cuerpo child under it. Tests advance time with
 * UnityHost.RunFrame or Run and set component fields directly. They then check Animator
 * parameters, transforms, image fills and active flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Battle presentation: robot control, cameras, particles, bars, projectile and state behaviours.
public class PresentacionTests : Mundo
{
    /// <summary>
    /// Unity's Vector3 == is true when the vectors differ by less than 1e-5. Small float drift
    /// therefore passes, and on failure the message shows both vectors.
    /// </summary>
    static void Cerca(Vector3 esperado, Vector3 real) => Assert.True(esperado == real, esperado + " != " + real);

    /// <summary>
    /// Returns the Animator for parameter checks. Its parent is the Robot object placed at donde,
    /// which the state tests use as the root for named points.
    /// </summary>
    static Animator Robot(string posicion, Vector3 donde)
    {
        var pos = new GameObject(posicion);
        var raiz = new GameObject("Robot");
        raiz.transform.parent = pos.transform;
        raiz.transform.position = donde;
        var anim = Objeto<Animator>("Cuerpo", raiz);
        return anim;
    }

    [Fact]
    public void ControlDeRobots_AtaquesGanadorConclusionYPosiciones()
    {
        var gm = CrearGameManager();
        // The host robot sits at x = -2 and the enemy at x = +2, both in place before the
        // control's first frame.
        var r1 = Robot("Host", new Vector3(-2, 0, 0));
        var r2 = Robot("Enemy", new Vector3(2, 0, 0));
        var control = Objeto<RobotBatallaControl>();
        UnityHost.RunFrame();
        gm.infoUsuario.robot.vidaAhora = new float[] { 5, 5, 5 };
        gm.infoContrincante.robot.vidaAhora = new float[] { 5, 5, 5 };
        var c = gm.infocombate;
        // Arms beat legs when every part has life 5 (see ReglasTests), which is why the host's
        // Ganador reads 1.
        c.StrToSec(1, 0, "brazos-cabeza:4"); c.StrToSec(2, 0, "piernas-cabeza:6");
        control.IniciarAnimacionAtaque(c.GetSecuenciaJugador(1, 0), true, 0);
        control.IniciarAnimacionAtaque(c.GetSecuenciaJugador(2, 0), false, 0);
        Assert.True(r1.GetBool("Attack") && r2.GetBool("Attack"));
        Assert.Equal(1, r1.GetInteger("Ganador"));
        Assert.Equal(2, r2.GetInteger("Ganador"));
        // AttackType follows the attacking part: the host attacked with arms and gets 2, the enemy
        // attacked with legs and gets 1.
        Assert.Equal(2f, r1.GetFloat("AttackType"));
        Assert.Equal(1f, r2.GetFloat("AttackType"));
        // Conclusion types: 0 makes the host celebrate, 1 makes the enemy celebrate, and 2 leaves
        // both without a celebration.
        foreach (var (tipo, gana1, gana2) in new[] { (0, true, false), (1, false, true), (2, false, false) })
        {
            control.conclusionBatalla(tipo);
            Assert.True(r1.GetBool("Conclusion"));
            Assert.Equal(gana1, r1.GetBool("Celebracion"));
            Assert.Equal(gana2, r2.GetBool("Celebracion"));
        }
        // Robot 1 is moved and robot 2 is turned away. ResetPosiciones must return robot 1 to (-2,
        // 0, 0) and face robot 2 along +z.
        control.robot1Transform.position = new Vector3(9, 9, 9);
        control.robot2Transform.LookAt(new Vector3(0, 0, -5));
        control.ResetPosiciones();
        Cerca(new Vector3(-2, 0, 0), control.robot1Transform.position);
        Cerca(Vector3.forward, control.robot2Transform.forward);
    }

    [Fact]
    public void Camaras_ActivaLaPrimeraSeDeslizaDesenfocaYTiembla()
    {
        // Host and Enemy each get children p1, p2 and p3. ManagerCam resolves them by path, as the
        // HostP2 check below shows.
        new GameObject("Host"); new GameObject("Enemy");
        foreach (var n in new[] { "Host", "Enemy" }) foreach (var p in new[] { "p1", "p2", "p3" }) new GameObject(p).transform.parent = GameObject.Find(n).transform;
        var camara = new GameObject("Camara") { tag = "MainCamera" };
        camara.AddComponent<Camera>();
        var tilt = camara.AddComponent<TiltShift>();
        var mov = camara.AddComponent<MovimientoCamara>();
        mov.puntoInicio = new GameObject("Inicio").transform;
        // The camera starts 8 units back, and the test expects it to slide toward puntoInicio at
        // the origin.
        camara.transform.position = new Vector3(0, 0, -8);
        new GameObject("P1") { tag = "p1cam" };
        var mc = Objeto<ManagerCam>();
        // Three scene cameras are set up, and only the first should be active after the first
        // frame.
        mc.camarasEscena = new[] { Objeto<Camera>(), Objeto<Camera>(), Objeto<Camera>() };
        UnityHost.RunFrame();
        Assert.True(mc.camarasEscena[0].gameObject.activeSelf);
        Assert.False(mc.camarasEscena[1].gameObject.activeSelf || mc.camarasEscena[2].gameObject.activeSelf);
        Assert.Same(GameObject.Find("Host/p2").transform, mc.HostP2);
        // Blur is off during the slide. Once the camera is within 4 units it is set to area 15 and
        // size 25.
        Assert.Equal(0f, tilt.blurArea);
        Assert.True(camara.transform.position.z > -8);
        Esperar(() => Vector3.Distance(camara.transform.position, Vector3.zero) <= 4, 10);
        UnityHost.RunFrame();
        Assert.Equal(15f, tilt.blurArea);
        Assert.Equal(25f, tilt.maxBlurSize);
        // TiltShift is switched off when the slide stops, and the stop is within 1.05 units of the
        // origin.
        Esperar(() => !tilt.enabled, 10);
        var parada = camara.transform.position;
        Assert.True(Vector3.Distance(parada, Vector3.zero) <= 1.05f);
        // A further 0.2 s must leave the camera where it stopped.
        UnityHost.Run(0.2f);
        Cerca(parada, camara.transform.position);
        UnityHost.Run(0.05f);
        // One shake step must keep the local offset within cantidadTemblor, and temblor must
        // already be below 0.5.
        mov.TemblorCamara();
        Assert.True(camara.transform.localPosition.magnitude <= mov.cantidadTemblor);
        Assert.True(mov.temblor < 0.5f);
    }

    [Fact]
    public void Efectos_ParticulasBarrasProyectilYSeguimiento()
    {
        // Part 0 has no life, so the chest particles turn on. Part 1 has life 5, so the arm sparks
        // stay off. Legs have no particles at all.
        var mp = Objeto<ManagerParticulas>();
        mp.particulasPecho = new[] { new GameObject("humo") }; mp.particulasBrazos = new[] { new GameObject("chispas") }; mp.particulasPiernas = new GameObject[0];
        foreach (var p in mp.particulasPecho) p.SetActive(false);
        mp.particulasBrazos[0].SetActive(false);
        mp.datosRobot.vidaAhora = new float[] { 0, 5, 5 };

        var dano = Objeto<DanoRobot>();
        // Each fill is life divided by maximum per part: 10/40, 20/40 and 30/40 give 0.25, 0.5 and
        // 0.75.
        dano._datos = ScriptableObject.CreateInstance<InformacionUsuario>();
        dano._datos.robot.vidaAhora = new float[] { 10, 20, 30 };
        dano._datos.robot.vidaMaxima = new float[] { 40, 40, 40 };
        dano._cuerpo = Objeto<Image>(); dano._brazos = Objeto<Image>(); dano._piernas = Objeto<Image>();

        var origen = new GameObject("Origen").transform;
        var destino = new GameObject("Destino").transform;
        destino.position = new Vector3(2, 0, 0);
        // The projectile is built inactive so its start runs after every field is set. It flies
        // from (0,0,0) toward (2,0,0).
        var proyGo = new GameObject("Proyectil");
        proyGo.SetActive(false);
        var proy = proyGo.AddComponent<Proyectil>();
        proy.originalPosition = origen; proy.targetPosition = destino;
        proy.particleProyectil = new GameObject("Estela");
        proy.particleExplosion = new GameObject("Explosion");
        // The explosion lasts 0.3 s, and the projectile resets after it within the 1 s wait.
        proy.particleExplosion.AddComponent<ParticleSystem>().duration = 0.3f;
        proy.particleExplosion.SetActive(false);
        proyGo.SetActive(true);

        var chispa = Objeto<AutoSleepParticle>();
        // The spark system lasts 0.2 s, so it has turned its object off by the time the projectile
        // resets.
        chispa.gameObject.AddComponent<ParticleSystem>().duration = 0.2f;
        var sigue = Objeto<SimpleFollow>();
        // The follower should sit at the target plus (0,1,0).
        sigue.target = destino; sigue.offset = new Vector3(0, 1, 0);

        UnityHost.RunFrame();
        Assert.True(mp.particulasPecho[0].activeSelf);
        Assert.False(mp.particulasBrazos[0].activeSelf);
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, new[] { dano._cuerpo.fillAmount, dano._brazos.fillAmount, dano._piernas.fillAmount });
        Cerca(new Vector3(2, 1, 0), sigue.transform.position);
        // After one frame the projectile must be part way along, strictly between x = 0 and x = 2.
        Assert.True(proy.transform.position.x > 0 && proy.transform.position.x < 2);
        Esperar(() => proy.particleExplosion.activeSelf, 1);
        Assert.False(proy.particleProyectil.activeSelf);
        // Proyectil.Update's own rule: it explodes within 0.001 of the target, with no snap to it.
        var distancia = Vector3.Distance(destino.position, proy.transform.position);
        Assert.True(distancia < 0.001, "d=" + distancia);
        // After the explosion the object turns off and is back at the origin, with the trail on
        // and the explosion off.
        Esperar(() => !proyGo.activeSelf, 1);
        Cerca(Vector3.zero, proy.transform.position);
        Assert.True(proy.particleProyectil.activeSelf && !proy.particleExplosion.activeSelf);
        Assert.False(chispa.gameObject.activeSelf);
        // Moving the target means one frame later the follower sits at (-1,1,0).
        destino.position = new Vector3(-1, 0, 0);
        UnityHost.RunFrame();
        Cerca(new Vector3(-1, 1, 0), sigue.transform.position);
    }

    [Fact]
    public void Estados_MiranSeMuevenAlPuntoYSeFijan()
    {
        // Points are children of the robot root. Attack names carry two digits, the attack type
        // and the winner: AttackType 2.7 with Ganador 1 reaches Golpe21, so the type is cut to 2
        // rather than rounded.
        var anim = Robot("Host", Vector3.zero);
        var raiz = anim.transform.parent;
        GameObject Punto(string n, Vector3 p) { var g = new GameObject(n); g.transform.parent = raiz; g.transform.position = p; return g; }
        Punto("Salto", new Vector3(0, 0, 3));
        Punto("Golpe21", new Vector3(3, 0, 0));
        Punto("Disparo01", new Vector3(-3, 0, 0));
        var bala = Punto("Bala", Vector3.zero);
        // Reads MoveTowardsAtaque's private proyectil field by reflection, to see which object it
        // took as its projectile.
        object Proyectil(MoveTowardsAtaque m) => typeof(MoveTowardsAtaque).GetField("proyectil", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
        // Centro sits outside the robot hierarchy, at (5,5,5).
        new GameObject("Centro").transform.position = new Vector3(5, 5, 5);
        // Every callback below gets this state info, with a length of 0.3 s.
        var info = new AnimatorStateInfo { length = 0.3f };

        // derecha must turn the robot's forward to +x and izquierda to -x.
        var mirar = ScriptableObject.CreateInstance<MirarHacia>();
        mirar.direccion = Direcciones.derecha;
        mirar.OnStateUpdate(anim, info, 0);
        Cerca(Vector3.right, anim.transform.forward);
        mirar.direccion = Direcciones.izquierda;
        mirar.OnStateUpdate(anim, info, 0);
        Cerca(Vector3.left, anim.transform.forward);

        // Enters the state, then runs a frame and an update roughly every 10 ms for 0.45 s, longer
        // than the 0.3 s length. The robot must then stand at destino.
        void Recorrer(StateMachineBehaviour estado, Vector3 destino)
        {
            estado.OnStateEnter(anim, info, 0);
            var fin = DateTime.Now.AddSeconds(0.45);
            while (DateTime.Now < fin) { UnityHost.RunFrame(); estado.OnStateUpdate(anim, info, 0); System.Threading.Thread.Sleep(10); }
            Cerca(destino, anim.transform.position);
        }
        var mover = ScriptableObject.CreateInstance<MoveTowards>();
        // MoveTowards uses the point name exactly as given, with no digits added.
        mover.puntoReajuste = "Salto";
        Recorrer(mover, new Vector3(0, 0, 3));
        anim.SetFloat("AttackType", 2.7f); anim.SetInteger("Ganador", 1);
        var acercar = ScriptableObject.CreateInstance<MoveTowardsAcercamineto>();
        acercar.puntoReajuste = "Golpe";
        Recorrer(acercar, new Vector3(3, 0, 0));
        anim.SetFloat("AttackType", 0f);
        var ataque = ScriptableObject.CreateInstance<MoveTowardsAtaque>();
        ataque.puntoReajuste = "Disparo"; ataque.particulaProyectil = "Bala";
        Recorrer(ataque, new Vector3(-3, 0, 0));
        // AttackType 0 with Ganador 1 goes to Disparo01 and takes no projectile.
        Assert.Null(Proyectil(ataque));
        anim.SetFloat("AttackType", 2f); anim.SetInteger("Ganador", 0);
        Punto("Disparo20", new Vector3(0, 2, 0));
        Recorrer(ataque, new Vector3(0, 2, 0));
        // AttackType 2 with Ganador 0 goes to Disparo20, takes Bala as its projectile and shows
        // it.
        Assert.Same(bala, Proyectil(ataque));
        Assert.True(bala.activeSelf);
        // Proyectil turns itself off after the impact; the next arm attack shows it again.
        bala.SetActive(false);
        Recorrer(ataque, new Vector3(0, 2, 0));
        Assert.True(bala.activeSelf);
        // The robot is moved away after entering the state, yet the next update puts it back at
        // Centro.
        var fijar = ScriptableObject.CreateInstance<ReajustarPosicion>();
        fijar.puntoReajuste = "Centro";
        fijar.OnStateEnter(anim, info, 0);
        anim.transform.position = Vector3.zero;
        fijar.OnStateUpdate(anim, info, 0);
        Cerca(new Vector3(5, 5, 5), anim.transform.position);
    }
}
