/*
 * Toggles the Animator's daytime bool each time DayNightDuration seconds accumulate, then restarts
 * the count; e.g. 30 toggles it at 30 s, 60 s and so on. Start replaces any assigned anim with
 * this object's Animator.
 */
using UnityEngine;

public class NightBlend : MonoBehaviour {


    private float timer;
    public float DayNightDuration;
    public Animator anim;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();

        timer = 0;
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;

        if(timer >= DayNightDuration)
        {
            DaytimeToggle();
            timer = 0f;
        }

    }

    void DaytimeToggle()
    {
        bool daytime = anim.GetBool("daytime");
        anim.SetBool("daytime", !daytime);
    }
}
