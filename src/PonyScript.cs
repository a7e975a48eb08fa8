/*
 * The ridden pony mirrors the player's gotJetPack flag: Update copies it and deactivates this
 * object when it is false, which also stops these callbacks. FixedUpdate ignores collisions
 * between layers 13 and 9, feeds the attached and grounded states to the Animator, and plays the
 * riding sound only while attached, grounded and not paused. Touching a Pit trigger ends the
 * player's power-up; the player's PowerUpCheck then clears gotJetPack, and the pony hides on its
 * next Update.
 */
using UnityEngine;

public class PonyScript : MonoBehaviour {

    public static PonyScript instance;
    Runner2DPlayerController playerController;
    GameManager gameManager;

    public Animator anim;
    public LayerMask groundCheckMask;
    public LayerMask gapCheckMask;
    public Transform groundCheck;
    private bool grounded;
    public float groundRadius = 0.1f;
    private bool gapOverlap;

    public bool attachedToPlayer;

    public AudioSource ridingSound;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        playerController = Runner2DPlayerController.instance;
        gameManager = GameManager.instance;
    }
	
	void FixedUpdate () {
        Physics2D.IgnoreLayerCollision(13, 9, true);
        anim.SetBool("attachedToPlayer", attachedToPlayer);

        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundCheckMask);
        anim.SetBool("grounded", grounded);

        ridingSound.enabled = attachedToPlayer && grounded;
        // AdjustSounds repeats the assignment above but forces the sound off while GameManager
        // reports paused.
        AdjustSounds(attachedToPlayer);
    }

    void Update()
    {
        attachedToPlayer = playerController.gotJetPack;
        if(attachedToPlayer == false)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Pit")
        {
            playerController.powerUpIsActive = false;
        }
    }

    void AdjustSounds(bool attachedToPlayer)
    {
        if (!gameManager.paused)
        {
            ridingSound.enabled = attachedToPlayer && grounded;
        }
        else if (gameManager.paused)
        {
            ridingSound.enabled = false;
        }
    }
}
