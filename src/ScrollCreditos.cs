using UnityEngine;

public class ScrollCreditos : MonoBehaviour {

    public float movSpeed;
    public float limitPos;

	// Use this for initialization
	void Start () {
        ResetPosition();
    }
	
	// Update is called once per frame
	void Update () {
        // Moves movSpeed units per frame, so the scroll speed follows the frame rate. It stops
        // once y passes limitPos.
        if(this.transform.position.y<=limitPos)
            transform.Translate(0, movSpeed, 0);
    }

    public void ResetPosition()
    {
        transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
    }
}
