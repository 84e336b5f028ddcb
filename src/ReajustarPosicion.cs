/*
 * On every update, snaps the animated object to the position that the object named puntoReajuste
 * had when the state was entered.
 */
using UnityEngine;

public class ReajustarPosicion : StateMachineBehaviour {
	
	
	public string puntoReajuste;
	
	
	Vector3 posicion;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		
		
		posicion = GameObject.Find(puntoReajuste).transform.position;


	}
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.transform.position = posicion;
	}
	
	
}
