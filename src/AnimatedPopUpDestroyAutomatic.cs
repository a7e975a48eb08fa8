using UnityEngine;

/// <summary>
/// Destroys its object timer seconds after Start.
/// </summary>
public class AnimatedPopUpDestroyAutomatic : MonoBehaviour {

    private GameObject popUpTextObject;
    public float timer;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start () {
        Destroy(gameObject, timer);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
