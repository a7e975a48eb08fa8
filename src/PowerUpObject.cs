using UnityEngine;

public class PowerUpObject : MonoBehaviour {

    public static PowerUpObject instance;

    public bool pwrUpSpawned;
    public float TimeTilNextPwrUp;
    private float pwrUpTimer;

    void Awake()
    {
        instance = this;
    }
	
	// Use this for initialization
	void Start () {
        // Start runs once, so the timer gets only one frame's time.
        pwrUpTimer += Time.deltaTime;
        pwrUpSpawned = true;
    }
	
	// Update is called once per frame
	void Update () {

        // Exact float equality, reached only if TimeTilNextPwrUp equals that single value.
        if(pwrUpTimer == TimeTilNextPwrUp)
        {
            pwrUpSpawned = false;
        }
		
	}
}
