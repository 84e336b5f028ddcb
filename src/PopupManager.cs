/*
 * Shows a screen's tutorial panels one at a time, but only the first time; a PlayerPrefs key built
 * from screenName records it. NextPopup hides each panel and shows the next, then hides the
 * manager after the last one.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
    public GameObject[] popupPanels;
    public string screenName;

    int pNumber;
    int currentPopUp;

    void Start () {

        pNumber = popupPanels.Length;

        string st = screenName+"tutorialPassed";
        
        if (PlayerPrefs.GetString(st, "Nope").Equals("Nope"))
        {
            popupPanels [currentPopUp].SetActive (true);
            // The key is saved as soon as the first panel shows, so quitting partway still skips
            // the tutorial next time.
            PlayerPrefs.SetString(st, "Done");
        }
        else 
        {
            this.gameObject.SetActive (false);
        }
    }

    public void NextPopup ()
    {	
        popupPanels [currentPopUp].SetActive (false);
        
        currentPopUp++;
        
        if (pNumber == currentPopUp) {
            this.gameObject.SetActive (false);
        } else {
            popupPanels [currentPopUp].SetActive (true);
        }
    }
}
