/*
 * Each physics step, a collectable pony ignores collisions between layer 13 and layers 9 and 10.
 * While a circle whose radius equals its x scale overlaps the gap mask, it shifts 1 unit right per
 * step, moving it off gaps.
 */
using UnityEngine;

public class Pony_CollectScript : MonoBehaviour {

    public Animator anim;
    public LayerMask groundCheckMask;
    public LayerMask gapCheckMask;
    public Transform groundCheck;
    private bool grounded;
    public float groundRadius = 0.1f;
    private bool gapOverlap;

    // Use this for initialization
    void Start () {
		
	}
	
	void FixedUpdate () {
        Physics2D.IgnoreLayerCollision(13, 9, true);
        Physics2D.IgnoreLayerCollision(13, 10, true);

        gapOverlap = Physics2D.OverlapCircle(groundCheck.position, transform.localScale.x, gapCheckMask);
        if (gapOverlap == true)
        {
            transform.position = new Vector3(transform.position.x + 1, transform.position.y, 0f);
        }
    }

    void Update()
    {
        
    }
}
