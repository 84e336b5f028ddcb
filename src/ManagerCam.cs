/*
 * Sets up the battle camera at scene start: it finds the camera mover on the MainCamera-tagged
 * object, a point tagged p1cam, and the p1 to p3 children of the Host and Enemy objects, then
 * switches to the first scene camera. Every frame after that it asks MovimientoCamara to approach
 * its start point, so that class's movement and blur run from here.
 */
using UnityEngine;

public class ManagerCam : MonoBehaviour
{
		#region DECLARACIONES DE PUNTOS DE CAMARA
		public Camera[] camarasEscena;
		
		public Transform HostP1;
		public Transform HostP2;
		public Transform HostP3;
		public Transform EnemyP1;
		public Transform EnemyP2;
		public Transform EnemyP3;

		public Transform punto1Cam;

		public MovimientoCamara movCam;
		#endregion


		//CONTROLAR POSICION DE CAMARA 
		void Start ()
		{
				// If no object has the tag, or that object has no MovimientoCamara, movCam stays
				// unset and every Update call throws.
				movCam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<MovimientoCamara> ();
				punto1Cam = GameObject.FindGameObjectWithTag("p1cam").GetComponent<Transform>();


				HostP1 = GameObject.Find("Host").transform.Find ("p1");
				HostP2 = GameObject.Find ("Host").transform.Find ("p2");
				HostP3 = GameObject.Find ("Host").transform.Find ("p3");

				EnemyP1 = GameObject.Find("Enemy").transform.Find ("p1");
				EnemyP2 = GameObject.Find ("Enemy").transform.Find ("p2");
				EnemyP3 = GameObject.Find ("Enemy").transform.Find ("p3");

				// Index 0 leaves only camarasEscena[0] active. Each case touches indexes 0 to 2,
				// so the array needs at least three entries.
				ActivarCamaraRobot(0);
		}


		void Update ()
		{

				//PROCESO DE MOVIMIENTO DE CAMAAR 
				movCam.IrAPuntoInicio ();


		}

		//ACTIVADOR DE CAMARA
		void ActivarCamaraRobot (int indexCam)
		{
				// Any index other than 0, 1 or 2 matches no case, and every camera keeps its
				// current state.
				switch (indexCam) {
						case 0:
								Debug.Log ("Camara Principal Activada");
								camarasEscena [0].gameObject.SetActive (true);
								camarasEscena [1].gameObject.SetActive (false);
								camarasEscena [2].gameObject.SetActive (false);
								break;
						case 1:
								Debug.Log ("Camara 1 Activada");
								camarasEscena [1].gameObject.SetActive (true);
								camarasEscena [0].gameObject.SetActive (false);
								camarasEscena [2].gameObject.SetActive (false);
								break;
						case 2:
								Debug.Log ("Camara 2 Activada");
								camarasEscena [2].gameObject.SetActive (true);
								camarasEscena [0].gameObject.SetActive (false);
								camarasEscena [1].gameObject.SetActive (false);
								break;			 
				}
		}
}
