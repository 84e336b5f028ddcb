/*
 * On every update of its animator state, turns the animated object to face world +X or −X; any
 * other direction leaves rotation untouched.
 */
using UnityEngine;




public class MirarHacia : StateMachineBehaviour {
	
	
	
	public Direcciones direccion = Direcciones.ninguna;
	
	
	
	
	
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if(direccion == Direcciones.derecha)
		{
			// Looking at a point one unit along the axis from the object's own position turns it
			// without moving it.
			animator.transform.LookAt(Vector3.right + animator.transform.position);
			
		}else if(direccion == Direcciones.izquierda)
		{
			animator.transform.LookAt(Vector3.left + animator.transform.position);
		}
	}
}
