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
        pwrUpSpawned = true;
    }
	
	// Update is called once per frame
	void Update () {

        pwrUpTimer += Time.deltaTime;
        if(pwrUpTimer >= TimeTilNextPwrUp)
        {
            pwrUpSpawned = false;
        }
		
	}
}
