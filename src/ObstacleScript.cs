/*
 * Each physics step, an obstacle ignores the player's jetpack ground collider and turns its
 * rigidbody kinematic once it touches ground, so physics no longer moves it. While a circle sized
 * by its x scale overlaps the gap mask, it shifts 1 unit right per step until it is off the gap.
 * Start needs Runner2DPlayerController.instance already set.
 */
using UnityEngine;

public class ObstacleScript : MonoBehaviour {

    Runner2DPlayerController playercontroller;
    private Collider2D thisCollider;

    public LayerMask groundCheckMask;
    public LayerMask gapCheckMask;
    public Transform groundCheck;
    private bool grounded;
    public float groundRadius = 0.1f;
    private bool gapOverlap, itemOverlap;

    // Use this for initialization
    void Start () {
        thisCollider = GetComponent<Collider2D>();
        playercontroller = Runner2DPlayerController.instance;
    }
	
	void FixedUpdate () {
        Physics2D.IgnoreCollision(playercontroller.groundColliderActiveJetPack, thisCollider);
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundCheckMask);
        if(grounded == true)
        {
            if (GetComponent<Rigidbody2D>().isKinematic == false)
            {
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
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
