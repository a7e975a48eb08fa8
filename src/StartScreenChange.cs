using UnityEngine;
using System.Collections;

public class StartScreenChange : MonoBehaviour {

    public float sceneHoldTime;

	// Use this for initialization
    void Awake()
    {
        StartCoroutine(StartScreenToGameChange());
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator StartScreenToGameChange()
    {
        // Holds the splash screen for sceneHoldTime seconds of scaled time, then loads the Menu
        // scene.
        yield return new WaitForSeconds(sceneHoldTime);
        Application.LoadLevel("Menu");
    }
}
