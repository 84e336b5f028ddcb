/*
 * Moves the animated object toward a point picked from the AttackType and Ganador animator
 * parameters, timed to finish with the state. When EnemigoRoto is set, it uses the fixed name
 * posicionEnemigo instead. When AttackType truncates to 2, it also switches on a projectile object
 * found under the parent.
 */
using UnityEngine;

public class MoveTowardsAtaque : StateMachineBehaviour {
	
	
	public string puntoReajuste;
	public string posicionEnemigo;
	public string particulaProyectil;
	
	Vector3 posicion;
	GameObject proyectil;
	float speed; //velocidad a la que debe recorrer la distancia
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		
		// For example, "p" with AttackType 2.0 and Ganador 1 gives "p21".
		string puntoReajuste2= puntoReajuste + (int)animator.GetFloat ("AttackType") + animator.GetInteger ("Ganador");

		string obj = animator.gameObject.transform.parent.gameObject.name;
		string obj2 = string.Empty;
		
		if(animator.GetBool("EnemigoRoto")){
			// This replaces the built name completely, but the lookup still runs under the same
			// parent or grandparent path.
			puntoReajuste2 = posicionEnemigo;
		}

		if(animator.gameObject.transform.parent.transform.parent!=null)
		{
			obj2 = animator.gameObject.transform.parent.transform.parent.gameObject.name;

			Debug.Log("======" +obj2+"/"+obj+"/"+puntoReajuste2);
			posicion = GameObject.Find(obj2 +"/"+ obj +"/"+ puntoReajuste2).transform.position;
		
		}else{

			posicion = GameObject.Find(obj+"/"+puntoReajuste2).transform.position;
		}

		// The projectile is a child of the animator's parent; Transform.Find sees it while inactive.
		if((int)animator.GetFloat ("AttackType")==2){
			// The lookup searches only direct children of the parent by name and throws if none
			// matches.
			proyectil = animator.transform.parent.Find(particulaProyectil).gameObject;
			proyectil.SetActive(true);
		}
		

		// The distance is taken from the position on entry, so the object arrives exactly as the
		// state ends.
		speed = Vector3.Distance(animator.transform.position, posicion)/stateInfo.length;
	}
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		
		// Mover objeto a la posicion 
		
		animator.transform.position = Vector3.MoveTowards(animator.transform.position,posicion,speed * Time.deltaTime);
	}
	
	
}
