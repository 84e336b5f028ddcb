using UnityEngine;

/// <summary>
/// Has no behaviour. An empty Update still gets called every frame.
/// </summary>
public class BotonInteractable : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}
}
