/*
 * Eases its own camera toward a target transform, turns a tilt-shift blur on once within 4 units,
 * and stops for good once within 1 unit. The disparadorMovimientoInicial latch is never cleared
 * here, so after the first arrival neither move method moves the camera again. TemblorCamara is a
 * separate shake routine that decays over time.
 */
using UnityEngine;

public class MovimientoCamara : MonoBehaviour
{
	#region DECLARACIONES DE OBJETOS
	//POSICIONES DE INICIO DE ROUND
	private bool disparadorMovimientoInicial;

	//DECLARACIONES PUNTOS DE CAMARA
	public Transform puntoInicio;

	//EFECTO BLUR
	public Camera cam;
	public UnityStandardAssets.ImageEffects.TiltShift tiltShift;
	public bool empezarBlur;

	//VARIABLES DE TEMBLOR
	private float tiempo = 1f;
	public float temblor = 0.5f;
	public float cantidadTemblor = 0.2f;
	public float disminuidorDeTemblor = 0.1f;
	#endregion



	void Start ()
	{
		// Both move methods and the blur methods use tiltShift, so this lookup must succeed before
		// they run.
		cam = this.gameObject.GetComponent <Camera> ();
		tiltShift = cam.GetComponent<UnityStandardAssets.ImageEffects.TiltShift> ();
	}



	//MOVIMIENTO CON EFECTO BLUR 
	public void MovimientoCam (Transform posi)
	{
		float distancia = Vector3.Distance (this.transform.position, posi.position);

		//MOVIMIENTO CAMARA
		if (!disparadorMovimientoInicial) {
			// Lerp by tiempo*deltaTime covers that fraction of the remaining gap each frame, about
			// 1/60 at 60 fps, so the camera slows as it closes in.
			this.transform.position = Vector3.Lerp (this.transform.position, posi.position, tiempo * Time.deltaTime);
		} 

		//DETECTAR BLUR 
		if (distancia <= 4) {

			// The distance was measured before this frame's move.
			empezarBlur = true;


			if (empezarBlur == true) {
				Desenfocar ();
			}
		} 


		// Once set, empezarBlur stays true until the 1-unit stop clears it, so focusing happens
		// only before the camera first comes within 4 units.
		if (empezarBlur == false) {
			Enfocar ();
		}

	
		// After this point the blur component is disabled, so later Desenfocar calls change values
		// that are no longer drawn.
		if (distancia <= 1) {
			disparadorMovimientoInicial = true;
			empezarBlur = false;
			tiltShift.enabled = false;
		}
	}



	//MOVIMIENTO CAMARA
	public void MovimientoCamNormal (Transform posi)
	{
		float distancia = Vector3.Distance (this.transform.position, posi.position);


		if (!disparadorMovimientoInicial) {
			// Unlike MovimientoCam, this shares the same latch but never touches the blur.
			this.transform.position = Vector3.Lerp (this.transform.position, posi.position, tiempo * Time.deltaTime);
		}

		if (distancia <= 1) {
			Debug.Log ("MOVIMIENTO PARADO");
			disparadorMovimientoInicial = true;
			empezarBlur = false;
		}
	}



	//SISTEMA DE EFECTO DESENFOCADO 
	public void Desenfocar ()
	{
		// Mathf.Lerp with t = 1 returns its end value, so blurArea becomes 15 and maxBlurSize 25.
		tiltShift.blurArea = Mathf.Lerp (0, 15, 1);
		tiltShift.maxBlurSize = Mathf.Lerp (0, 25, 1);
	}



	//SISTEMA DE EFECTO NITIDO 
	public void Enfocar ()
	{
		tiltShift.blurArea =  0;
		tiltShift.maxBlurSize = 0;
	}



	public void TemblorCamara ()
	{
		if (temblor > 0) {
			// This sets the offset from the parent rather than adding to the current position.
			// With the defaults, temblor starts at 0.5 and drops 0.1 per second, so shaking lasts
			// about 5 seconds of calls.
			this.transform.localPosition = Random.insideUnitSphere * cantidadTemblor;
			temblor -= Time.deltaTime * disminuidorDeTemblor;
		} else {
			temblor = 0;		
		}
	}


	public void IrAPuntoInicio ()
	{
		MovimientoCam (puntoInicio);
	}




}
