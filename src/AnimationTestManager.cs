/*
 * Plays a loop of robot attack animations for testing. Start poses the celebration and failure
 * animators for the end of a fight, gives the user's robot data to the ManagerParticulas under
 * every animator, and fires the first attack. Update then re-triggers the attack on the victory,
 * defeat and draw sets every tiempoEntreAtaques seconds.
 */
using UnityEngine;

public class AnimationTestManager : MonoBehaviour {

	public InformacionUsuario infoUsuario;
	public int firstAttackType;
	public bool stopAttackTypeSwitch;
	public float tiempoEntreAtaques;

	public Animator[] animatorsCelebracion;
	public Animator[] animatorsFracaso;

	public Animator[] animatorsVictorias;
	public Animator[] animatorsDerrotas;
	public Animator[] animatorsEmpates;

	private float currentTime;
	private int currentAttackType;

	private void Start()
	{
		currentTime = tiempoEntreAtaques;
		currentAttackType = firstAttackType;
		// Brings a non-negative starting type into 0..2, so firstAttackType 4 gives 1; C# % keeps
		// the sign, so -1 stays -1.
		currentAttackType %= 3;

		realizarSecuenciaAttack();
		DatosRobot datosRobot = infoUsuario.robot;

		for(int i = 0; i < 3; i++)
		{
			animatorsCelebracion[i].SetTrigger("Conclusion");
			animatorsCelebracion[i].SetBool("Celebracion", true);

			animatorsFracaso[i].SetTrigger("Conclusion");
			animatorsFracaso[i].SetBool("Celebracion", false);

			animatorsCelebracion[i].GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;
			animatorsFracaso[i].GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;

			animatorsVictorias[i].GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;
			animatorsDerrotas[i].GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;
			animatorsEmpates[i].GetComponentInChildren<ManagerParticulas>().datosRobot = datosRobot;

		}
	}

	void realizarSecuenciaAttack()
	{
		// Each array is read at indices 0 to 2, so each needs at least three animators. Ganador is
		// 1 on victories, 2 on defeats and 0 on draws.
		for(int i = 0; i < 3; i++)
		{
			animatorsVictorias[i].SetTrigger("Attack");
			animatorsDerrotas[i].SetTrigger("Attack");
			animatorsEmpates[i].SetTrigger("Attack");
			animatorsVictorias[i].SetFloat("AttackType",currentAttackType);
			animatorsDerrotas[i].SetFloat("AttackType",currentAttackType);
			animatorsEmpates[i].SetFloat("AttackType",currentAttackType);
			animatorsVictorias[i].SetInteger("Ganador",1);
			animatorsDerrotas[i].SetInteger("Ganador",2);
			animatorsEmpates[i].SetInteger("Ganador",0);
		}
	}

	void Update()
	{
		// The attack fires on the frame after the timer drops to zero. With an interval of 2 and
		// 0.5-second frames it fires on the fifth frame.
		if(currentTime > 0)
		{
			currentTime -= Time.deltaTime;
		}
		else
		{
			currentTime = tiempoEntreAtaques;

			if(!stopAttackTypeSwitch)
			{
				currentAttackType ++;
				currentAttackType %= 3;
			}
			realizarSecuenciaAttack();
		}
	}
}
