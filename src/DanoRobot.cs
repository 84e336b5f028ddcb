/*
 * Refreshes three fill bars once a second from the robot's current life divided by its maximum at
 * indices 0, 1 and 2, skipping any bar that is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanoRobot : MonoBehaviour 
{
	public InformacionUsuario _datos;
	public Image _cuerpo;
	public Image _brazos;
	public Image _piernas;
	
	void Start () 
	{
		InvokeRepeating("ActualizarUI", 0f, 1f);
	}
	
	public void ActualizarUI()
	{
		if (_datos != null) 
		{
			if(_cuerpo != null)
			{
				_cuerpo.fillAmount = _datos.robot.vidaAhora[0]/_datos.robot.vidaMaxima[0];
			}
			if(_brazos != null)
			{
				_brazos.fillAmount = _datos.robot.vidaAhora[1]/_datos.robot.vidaMaxima[1];
			}
			if(_piernas != null)
			{
				_piernas.fillAmount = _datos.robot.vidaAhora[2]/_datos.robot.vidaMaxima[2];
			}
		}
		
	}
}
