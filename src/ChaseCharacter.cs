/*
 * Drives a chaser that runs right behind the player, reading Runner2DPlayerController.instance for
 * the player's position, top speed and death. Update measures the offset to the player and tunes
 * speed: near the player it drops just under the player's top speed, far away it is teleported
 * back into range, well behind it gets a boost, and after lingering close it weakens. FixedUpdate
 * turns that speed into velocity only while grounded and the chase is not over, and a Gap
 * collision queues a jump that Update carries out. When the player is dead and the chaser is
 * grounded, it stops, sets gameOver and plays the win sound once.
 */
using UnityEngine;

public class ChaseCharacter : MonoBehaviour {

    public static ChaseCharacter instance;

    Runner2DPlayerController playerController;
    private Transform playerTransform;
    private Rigidbody2D chaseCharRigidbody2D;

    public float speedDecreament = 3f, speedMalusByObstacle = 0.2f, jumpForce = 400f;
    private float maxSpeed, speed;
    private Animator anim;
    public ParticleSystem groundCollision;
    private Vector3 distance;
    private Transform thisTransform;
    private float screenToPlayerDistance;

    public LayerMask groundCheckMask;
    public Transform groundCheck;
    private float groundRadius = 0.1f;
    public float approachDistance = 3f, maxApproachTime;
    private float approachTime;
    private bool fallingBack, grounded, jump, facingRight = true;
    public bool gameOver;
    float screenDistanceRight, screenWidthInPoints;

    public AudioSource winSound, footstepSound;
    private bool playedCaughtSound;

    public void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
        chaseCharRigidbody2D = GetComponent<Rigidbody2D>();
        thisTransform = transform;
        playerController = Runner2DPlayerController.instance;
        playerTransform = playerController.transform;
        // The visible width comes from the orthographic camera; e.g. size 5 and aspect 1.6 give
        // height 10 and width 16.
        float height = 2 * Camera.main.orthographicSize;
        screenWidthInPoints = height * Camera.main.aspect;
        screenDistanceRight = screenWidthInPoints - Mathf.Abs(playerTransform.localPosition.x);
        // Since screenDistanceRight is width minus |player x|, this works out to |player local x|;
        // with player x at -4 it is 4, so the boost and reset thresholds in Update become 10 and
        // 6.
        screenToPlayerDistance = screenWidthInPoints - screenDistanceRight;
        distance = playerTransform.localPosition - thisTransform.localPosition;
        distance.x = 0;
        // Both start at the player's current maxSpeed, so Start relies on the player's Awake
        // having already set its instance.
        maxSpeed = playerController.maxSpeed;
        speed = maxSpeed;
    }

    void FixedUpdate()
    {
        // Check if the character is grounded
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundCheckMask);
        anim.SetBool("grounded", grounded);

        anim.SetFloat("vSpeed", chaseCharRigidbody2D.velocity.y);

        // Player Movement
        if (grounded && !gameOver)
        {
                float move = 1f;
                // Only x is driven; y is left to gravity and to jumps.
                chaseCharRigidbody2D.velocity = new Vector2(move * speed, chaseCharRigidbody2D.velocity.y);

                // Flip character if running rightwards or leftwards
                if (move > 0 && !facingRight)
                {
                    Flip();
                }
                else if (move < 0 && facingRight)
                {
                    Flip();
                }
            
        }

        // Tilt follows the player's gameOver flag, not this object's own flag.
        if (!playerController.gameOver)
        {
            ControlObjectAngle();
        }

        footstepSound.enabled = grounded && !gameOver;
    }

    void Update()
    {

        // Positive x means the player is ahead of the chaser.
        distance = playerTransform.localPosition - thisTransform.localPosition;
        float squareDistance = distance.sqrMagnitude;

        anim.SetFloat("DistanceToPlayer", squareDistance);

        // Check if ChaseObject gets to close

        if (squareDistance <= 1f)
        {
            // Within 1 unit (squared distance 1) the chaser drops to one below the player's top
            // speed, and the ramp below then adds 1 per second back toward maxSpeed.
            speed = playerController.maxSpeed - 1f;
        }
        // 256 is 16 squared: at 16 units or more the chaser is placed 5 units behind the player at
        // world y 0 and restored to full speed.
        if (squareDistance >= 256f)
        {
            float chaseObjectPositionX = playerTransform.position.x - 5f;
            thisTransform.position = new Vector3(chaseObjectPositionX, 0f, 0f);
            speed = maxSpeed;
        }

        // Check if ChaseObject is behind the Player

        Approaching();


        // Speed allway linear to maxSpeed
        speed = speed + (1 * Time.deltaTime);
        // Speed regains 1 per second and is capped at maxSpeed; e.g. from 7 with a max of 10 it
        // takes 3 s.
        if (speed >= maxSpeed)
        {
            speed = maxSpeed;
        }

        // Beyond 2.5 times the player's screen offset the chaser runs 10% faster than the player,
        // and the boost lasts until it closes to 1.5 times or less; with the 4 from Start, the
        // boost starts past 10 units and ends at 6.
        if (distance.x > (screenToPlayerDistance * 2.5f))
        {
            maxSpeed = playerController.maxSpeed * 1.1f;
            speed = maxSpeed;
        }

        if (distance.x <= (screenToPlayerDistance * 1.5f))
        {
            maxSpeed = playerController.maxSpeed;
        }

        // Chaseobject jump behavious
        if (grounded == true && jump == true)
        {
            // Vertical velocity is cleared so every jump gets the same impulse, and the jump fires
            // only when grounded, so a Gap hit in the air waits until landing.
            chaseCharRigidbody2D.velocity = new Vector2(chaseCharRigidbody2D.velocity.x, 0);
            chaseCharRigidbody2D.AddForce(new Vector2(10, jumpForce));
            jump = false;
        }

        CaughtPlayer();
        GroundCollisionParticles();
    }

    void Flip()
    {
        // Switch the way the player is labelled as facing.
        facingRight = !facingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        // Negating x scale mirrors the sprite; with move fixed at 1, this only runs if facingRight
        // starts false.
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    void ControlObjectAngle()
    {
        Vector2 moveDirection = chaseCharRigidbody2D.velocity;
        float rotationSpeed = 10f;

        // follow trajectory
        float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
        // The velocity angle is clamped to -2..5 degrees; e.g. velocity (10, 10) is 45° and clamps
        // to 5, and Slerp with 10 * deltaTime eases toward it instead of snapping.
        if (angle >= 5f) angle = 5f; // maxAngle
        if (angle <= -2f) angle = -2f; // minAngle

        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        // Only sets a flag; Update applies the jump once grounded.
        if(collider.gameObject.tag == "Gap" && !gameOver)
        {
            jump = true;
            speed = maxSpeed;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Blocker")
        {
            HitObstacle(collider);
        }
    }

    void HitObstacle(Collider2D obstacleCollider)
    {
        // Each Blocker trigger entry costs a fixed speedMalusByObstacle, which the per-second ramp
        // in Update then recovers.
        speed -= speedMalusByObstacle;
    }

    /// <summary>
    /// approachTime counts time spent within approachDistance, and collisions between layers 10 and
    /// 9 are ignored meanwhile.
    /// </summary>
    public void Approaching()
    {
        if (distance.x <= approachDistance)
        {
            Physics2D.IgnoreLayerCollision(10, 9, true);
            approachTime += Time.deltaTime;
        }
        // After maxApproachTime, collisions are re-enabled, and since this call follows the ignore
        // call above in the same frame, it wins; speed then drains by speedDecreament per second.
        if (approachTime >= maxApproachTime)
        {
            Physics2D.IgnoreLayerCollision(10, 9, false);
            speed -= speedDecreament * Time.deltaTime;
            anim.SetBool("weak", true);
        }
        // The reset needs 1 unit beyond approachDistance, so hovering at the edge does not toggle
        // it every frame; e.g. with 3, it resets only past 4.
        if (distance.x > (approachDistance + 1f))
        {
            approachTime = 0f;
            speed += (1 * Time.deltaTime);
            anim.SetBool("weak", false);
        }
    }

    /// <summary>
    /// playedCaughtSound makes the win sound play once even though CaughtPlayer runs every Update.
    /// </summary>
    public void playCaughtSound()
    {
        if (playedCaughtSound == false && gameOver)
        {
            winSound.Play();
            playedCaughtSound = true;
        }
    }

    /// <summary>
    /// Once the player is dead and the chaser is on the ground, its motion is zeroed and gameOver
    /// then blocks the movement in FixedUpdate.
    /// </summary>
    public void CaughtPlayer()
    {
        if (playerController.dead && grounded)
        {
            if (jump)
            {
                float move = 1f;
                chaseCharRigidbody2D.velocity = new Vector2(move * speed, chaseCharRigidbody2D.velocity.y);
            }
            chaseCharRigidbody2D.velocity = Vector3.zero;
            chaseCharRigidbody2D.angularVelocity = 0;
            gameOver = true;
            anim.SetBool("gameOver", true);

            playCaughtSound();
        }
    }

    /// <summary>
    /// Dust emits only while the chaser runs on the ground before the chase ends.
    /// </summary>
    void GroundCollisionParticles()
    {
        if (grounded && !gameOver)
        {
            groundCollision.enableEmission = true;
        }
        else
        {
            groundCollision.enableEmission = false;
        }
    }
}
