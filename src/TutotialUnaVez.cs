using UnityEngine;

public class TutotialUnaVez : MonoBehaviour {

    public string playerPrefsLabel;

	// Use this for initialization
	void Start () {
	    // On the first run the key is stored and the object stays visible; every later start hides
	    // it.
	    if(PlayerPrefs.HasKey(playerPrefsLabel))
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetString(playerPrefsLabel, "OK");
        }
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
