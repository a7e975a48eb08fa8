/*
 * Menu handlers that load the game scene and save the tutorial choice to PlayerPrefs, using a
 * toggle that Start finds by its object name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialControls : MonoBehaviour {

	// Use this for initialization
    private Toggle tutorialToggle;
	void Start () {
        tutorialToggle = GameObject.Find("tgl_Tutorial").GetComponent<Toggle>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartGame()
    {
        Application.LoadLevel("CowBoyKlaus");
    }

    public void ToggleTutorial()
    {
        if (tutorialToggle.isOn)
        {
            // The choice is saved as soon as it changes under TutorialState, with checked stored
            // as 0 and unchecked as 1.
            PlayerPrefs.SetInt("TutorialState", 0);
        }
        else if (!tutorialToggle.isOn)
        {
            PlayerPrefs.SetInt("TutorialState", 1);
        }
    }
}
