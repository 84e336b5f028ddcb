/*
 * Unity component whose Start and Update bodies are empty, so it changes nothing.
 */
using UnityEngine;

public class CargarUser : MonoBehaviour
{
	private void Start ()
	{
	}

	private void Update ()
	{
	}
}
