/*
 * On entering its animator state, finds the point named puntoReajuste under the animated object's
 * parent and fixes a speed that covers the gap in one play of the state; each update then steps
 * toward that point.
 */
using UnityEngine;

public class MoveTowards : StateMachineBehaviour {


    public string puntoReajuste;


	Vector3 posicion;
	float speed; //velocidad a la que debe recorrer la distancia

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		string obj = animator.gameObject.transform.parent.gameObject.name;
		string obj2 =  string.Empty;
		if(animator.gameObject.transform.parent.transform.parent!=null){
		obj2 = animator.gameObject.transform.parent.transform.parent.name;

				// GameObject.Find with a slash path walks the hierarchy, so a grandparent Host,
				// parent A and point p1 give "Host/A/p1".
				posicion = GameObject.Find(obj2+"/"+obj+"/"+puntoReajuste).transform.position;
		}else{
				posicion = GameObject.Find(obj+"/"+puntoReajuste).transform.position;
		}
		
		// For example, 6 units over a 2-second state gives a speed of 3, so the object arrives as
		// the state ends.
		speed = Vector3.Distance(animator.transform.position, posicion)/stateInfo.length;
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		

		// Mover objeto a la posicion 
		
		animator.transform.position = Vector3.MoveTowards(animator.transform.position,posicion,speed * Time.deltaTime);
	}
	
	

}
