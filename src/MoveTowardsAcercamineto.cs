/*
 * Works like MoveTowards, except that the target point's name also carries the current AttackType
 * and Ganador animator parameters. This lets one state reach a different point for each attack and
 * outcome.
 */
using UnityEngine;

public class MoveTowardsAcercamineto : StateMachineBehaviour {

	
	public string puntoReajuste;
	
	
	Vector3 posicion;
	float speed; //velocidad a la que debe recorrer la distancia
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		

		// The float is truncated, so puntoReajuste "p" with AttackType 1.7 and Ganador 0 gives
		// "p10".
		string puntoReajuste2= puntoReajuste + (int)animator.GetFloat ("AttackType") + animator.GetInteger ("Ganador");

		string obj = animator.gameObject.transform.parent.gameObject.name;
		string obj2 = string.Empty;

		
		if(animator.gameObject.transform.parent.transform.parent!=null)
		{
			obj2 = animator.gameObject.transform.parent.transform.parent.gameObject.name;

			Debug.Log("======" +obj2+"/"+obj+"/"+puntoReajuste2);
			// The path is the grandparent name, then the parent name, then the point; a missing
			// point makes Find return null and this line throws.
			posicion = GameObject.Find(obj2 +"/"+ obj +"/"+ puntoReajuste2).transform.position;
		
		}else{
			posicion = GameObject.Find(obj+"/"+puntoReajuste2).transform.position;
		}

		// The position is read once here, so later movement of the point is not followed.
		speed = Vector3.Distance(animator.transform.position, posicion)/stateInfo.length;
	}
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		
		// Mover objeto a la posicion 
		
		animator.transform.position = Vector3.MoveTowards(animator.transform.position,posicion,speed * Time.deltaTime);
	}
}
