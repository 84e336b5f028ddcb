using UnityEngine;
using UnityEngine.UI;

/**
 * Gestiona la pantalla de intro con los dos logotipos del inicio
 * <lu>
 * <li>Cambio de logotipos mediante temporizador o toque</li>
 * <li>Salta de escena cuando ha acabado la secuencia</li>
 * </lu>
 * */
public class GameIntro : MonoBehaviour {

	public float time = 2f;
	float timer;

	public Image logoDorneNia;
	public Image logoRobotSaga;
	bool secondLogoActivated = false;
	bool toqueAnterior = false;

	// Use this for initialization
	void Start () {
		logoDorneNia.enabled = true;
		timer = time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer -= Time.deltaTime;
		
		// The first timeout moves to the second logo and resets the timer. The second timeout
		// loads the menu.
		if (timer <= 0)
		{
			if (!secondLogoActivated)
				NextLogo();
			else
				LoadMainMenu();
		}
		
		// A single touch skips ahead once: a finger held down over several frames counts only in
		// the frame it touched.
		if (Input.touchCount == 1 && !toqueAnterior) 
		{
			if (!secondLogoActivated)
				NextLogo();
			else
				LoadMainMenu();
		}
		toqueAnterior = Input.touchCount > 0;
	}
	public void NextLogo()
	{
		logoDorneNia.enabled = false;
		logoRobotSaga.enabled = true;
		secondLogoActivated = true;
		timer = time;
	}
	
	public void LoadMainMenu()
	{
		Application.LoadLevel ("MainMenu");
	}
}
