using UnityEngine;
using UnityEngine.UI;

public class DisplayHighscore : MonoBehaviour {

    private int highscore;
    public Text highScoreDisplay;

	// Use this for initialization
	void Start () {
        // Reads 0 when no highscore has been saved.
        highscore = PlayerPrefs.GetInt("Highscore");
        highScoreDisplay.text = highscore.ToString();
    }
	
	// Update is called once per frame
	void Update () {
        highscore = PlayerPrefs.GetInt("Highscore");
    }
}
