using UnityEngine;

public class RobotBatallaControl : MonoBehaviour {

    //References to the Robots in scene
    public Transform robot1Transform;
    public Animator robot1Animator;


    public Transform robot2Transform;
    public Animator robot2Animator;

    //Orignal Robot position

    Vector3 initialPositionRobot1;
    Vector3 initialPositionRobot2;
    Quaternion initialRotationRobot1;
    Quaternion initialRotationRobot2;

    // Use this for initialization
    void Start () {



        // Needs scene objects named exactly "Host" and "Enemy", each with an Animator in a child
        // whose parent is the robot root; otherwise this throws NullReferenceException.
        GameObject host = GameObject.Find("Host");
        GameObject enemy = GameObject.Find("Enemy");

        robot1Animator = host.GetComponentInChildren<Animator>();
        robot2Animator = enemy.GetComponentInChildren<Animator>();

        //obtenemos el gameobject que contiene las conexion entre las partes de los robot
        robot1Transform = robot1Animator.transform.parent.transform;
        robot2Transform = robot2Animator.transform.parent.transform;

        //guardamos las posiciones
        initialPositionRobot1 = robot1Transform.localPosition;
        initialPositionRobot2 = robot2Transform.localPosition;
        initialRotationRobot1 = robot1Transform.localRotation;
        initialRotationRobot2 = robot2Transform.localRotation;
    }

    //trigger the animation if the robot won or the rival
    //el tipo de ataque depende de la parte del robot con la que se ataco
    public void IniciarAnimacionAtaque(seleccion_ataque ataqueActual, bool robotLocal , int secuenciaActual)
    {

        // The winner is given from the local robot's side. For the remote robot, 1 and 2 are
        // swapped below so that each animator reads "Ganador" from its own side; any other value,
        // such as a draw, passes through unchanged.
        int ganador = GameManager.Instance.infocombate.GetGanadorSecuencia(secuenciaActual);
        
        if (robotLocal)
        {
            robot1Animator.SetTrigger("Attack");
            robot1Animator.SetInteger("Ganador",ganador);

            //parte con la que ataco
            if (ataqueActual.con_que_ataco == parte_robot.todo)
                robot1Animator.SetFloat("AttackType",0); //Asignamos el valor de una ataque en la que no se ha usado parte del robot
            //en esta caso usariamos la animacion obiviamente de todo el cuerpo.
            else if (ataqueActual.con_que_ataco == parte_robot.brazos)
                robot1Animator.SetFloat("AttackType",2); //Se han usado los brazos
            else if (ataqueActual.con_que_ataco == parte_robot.piernas)
                robot1Animator.SetFloat("AttackType",1); //Se han usado las piernas
        }
        else
        {
            robot2Animator.SetTrigger("Attack");

            if(ganador == 2)
            {
                ganador = 1;
            }
            else
            {
                if (ganador == 1)
                    ganador = 2;
            }

            robot2Animator.SetInteger("Ganador",ganador);

            //parte con la que ataco
            if (ataqueActual.con_que_ataco == parte_robot.todo)
                robot2Animator.SetFloat("AttackType",0); //Asignamos el valor de una ataque en la que no se ha usado parte del robot
            //en esta caso usariamos la animacion obiviamente de todo el cuerpo.
            else if (ataqueActual.con_que_ataco == parte_robot.brazos)
                robot2Animator.SetFloat("AttackType",2); //Se han usado los brazos
            else if (ataqueActual.con_que_ataco == parte_robot.piernas)
                robot2Animator.SetFloat("AttackType",1); //Se han usado las piernas
        }

    }

    /// <summary>
    /// con esta funcion iniciamos una animacion de celebracion en caso de vencer la batalla o de derrota
    /// </summary>
    /// <param name="tipoDeConclusion">[0-Victoria-1-Derrota-2-Draw]</param>
    public void conclusionBatalla(int tipoDeConclusion)
    {
        //lanzamos el trigger de la celebracion
        robot1Animator.SetTrigger("Conclusion");
        // Any value other than 0 or 1 is treated as a draw, with neither robot celebrating.
        robot2Animator.SetTrigger("Conclusion");

        //indicamos el tipo de animacion( bool en donde true gana , false pierde)

        //Primera armadura gana segunda pierde
        if (tipoDeConclusion == 0)
        {
            robot1Animator.SetBool("Celebracion",true);
            robot2Animator.SetBool("Celebracion", false);
        }
        //Segunda armadura gana primera pierde
        else if (tipoDeConclusion == 1)
        {
            robot1Animator.SetBool("Celebracion", false);
            robot2Animator.SetBool("Celebracion", true);
        }
        else
        {
            robot1Animator.SetBool("Celebracion", false);
            robot2Animator.SetBool("Celebracion", false);
        }
    }

    public void ResetPosiciones()
    {
        //restaurar posiciones
        robot1Transform.localPosition = initialPositionRobot1;
        robot2Transform.localPosition = initialPositionRobot2;
        robot1Transform.localRotation = initialRotationRobot1;
        robot2Transform.localRotation = initialRotationRobot2;
    }
}
