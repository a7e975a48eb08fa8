/*
 * Controls the auto-running player: FixedUpdate checks ground, drives rightward velocity and tilt,
 * and syncs particles and the parallax offset, while Update runs power-up timers, the speed ramp,
 * input and the end check. Fire1 jumps, with one extra jump in the air, or, while the jetpack is
 * held, thrusts continuously. Obstacle hits count toward maxCollisions, coins become the score,
 * and at most one power-up, invincibility or jetpack, runs on a shared powerUpTime countdown.
 * Other scripts read the static instance set in Awake, including dead, gotJetPack, pwrUpSpawned
 * and maxSpeed; GameOver follows a pit, the chaser or the last allowed hit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Runner2DPlayerController : MonoBehaviour {

    public static Runner2DPlayerController instance;
    private GameManager gameManager;
    private CharacterSoundManager charSoundManager;
    private Rigidbody2D playerRigidbody2D;
    public float startMaxSpeed = 10f;
    public float speed = 1f, speedDecreament = 3f, maxSpeed, speedIncrease, jumpForce = 400f, jetPackForce = 75f;
    private int collisions, speedUpCount;
    public int maxCollisions = 3;
    private bool hitObstacle;
    public bool airControl;
    public Text colsLabel;
    public Text pwrUpLabel;
    public Image pwrUpIcon;
    public LayerMask groundCheckMask;
    public Transform groundCheck;
    private float groundRadius = 0.1f;
    private bool facingRight = true;
    public bool dead = false;
    public bool gameOver = false;
    public bool grounded = false;
    private bool doubleJump;
    private Animator anim;
    private int coins;
    public Texture2D coinIconTexture;
    public Text coinsLabel;
    public ParticleSystem jetPack;
    public ParticleSystem groundCollision, invincibility;
    public GameObject JetPack;
    public bool jetPackActive;
    public ParallaxScroll parallax;
    public float PowerUpSpawnstop, invincibleDuration, jetPackDuration;
    public bool pwrUpSpawned, isInvincible, gotJetPack, powerUpIsActive;
    private float powerUpTime, TimeTilPwrUpSpawn;
    public Collider2D groundColliderActiveJetPack;


    /// <summary>
    /// Resets maxSpeed on each level load; Start then copies it into speed.
    /// </summary>
    void OnLevelWasLoaded()
    {
        maxSpeed = startMaxSpeed;
    }

    public void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start () {
        gameManager = GameManager.instance;
        charSoundManager = CharacterSoundManager.instance;
        anim = GetComponent<Animator>();
        playerRigidbody2D = GetComponent<Rigidbody2D>();
        collisions = 0;
        speed = maxSpeed;
        colsLabel.text = maxCollisions.ToString();
        pwrUpLabel.enabled = false;
        pwrUpLabel.text = powerUpTime.ToString();
        // Turns off collisions between layers 12 and 0 for the whole physics world.
        Physics2D.IgnoreLayerCollision(12, 0, true);
        // Starting true means CollectableSpawn places no power-up until SetPowerUpAvailability has
        // counted PowerUpSpawnstop seconds.
        pwrUpSpawned = true;

    }

    void FixedUpdate()
    {
        // Check if the character is grounded
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, groundCheckMask);
        anim.SetBool("grounded", grounded);

        anim.SetFloat("vSpeed", playerRigidbody2D.velocity.y);

        // Landing restores the single air jump that Jump allows.
        if (grounded == true)
        {
            doubleJump = false;
        }

        if (!gameOver)
        {
            ControlPlayerAngle();
        }
        // Player Movement
        if (grounded || airControl)
        {
            if (!dead)
            {
                float move = 1f;
                anim.SetFloat("Speed", Mathf.Abs(move));
                playerRigidbody2D.velocity = new Vector2(move * speed, playerRigidbody2D.velocity.y);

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
        }

        AdjustJetpack(jetPackActive);

        charSoundManager.enableFootstepSound();
        GroundCollisionParticles();

        // The parallax texture offsets scale from the player's world x.
        parallax.offset = transform.position.x;
    }

    void Update () {

        // PowerUpCheck runs before PowerUpTimer, so a power-up that expires this frame is cleared
        // on the next Update.
        PowerUpCheck();
        PowerUpTimer();
        InvincibilityCheck();
        SetPowerUpAvailability();
        SlowDown();

        SetCoinsToScore();

        // Speed allway linear to maxSpeed
        speed = speed + (speedIncrease * Time.deltaTime);
        // speed climbs by speedIncrease per second, capped at maxSpeed and floored at 0; e.g.
        // after dropping to 8.5 with a max of 10 and speedIncrease 1, it takes 1.5 s to recover.
        if (speed >= maxSpeed)
        {
            speed = maxSpeed;
        }

        if (speed < 0f)
        {
            speed = 0f;
        }

        // Input is ignored while the pointer is over a UI button, in the first 0.5 s after a level
        // loads, and while paused.
        if (!gameManager.mouseOverButton && Time.timeSinceLevelLoad > 0.5f && !gameManager.paused)
        {
            // Check for jump
            if (!gotJetPack)
            {
                Jump();
            }
            else if (gotJetPack)
            {
                JetPackControl();
            }
        }

        // collisions rises by exactly 1 per hit, so equality catches the limit, and !gameOver
        // stops GameOver from being called again each frame.
        if (getCollisionCount() == maxCollisions && !gameOver)
        {
            GameOver();
        }
    }

    void Jump()
    {
        // GetButtonDown is true only on the press frame, so holding Fire1 gives one jump.
        bool jumping = Input.GetButtonDown("Fire1");

        jumping = jumping && !dead;
        
        // If the jump button is pressed and the player is grounded then the player should jump.
        if (grounded || !doubleJump)
        {
            // grounded || !doubleJump allows a ground jump or one air jump; an air jump sets
            // doubleJump, which FixedUpdate clears on landing.
            if (jumping && !dead)
            {
                anim.SetBool("grounded", false);
                // Clearing vertical velocity first gives every jump the same impulse from rest,
                // whatever the falling speed.
                playerRigidbody2D.velocity = new Vector2(playerRigidbody2D.velocity.x, 0f);
                playerRigidbody2D.AddForce(new Vector2(0, jumpForce));

                if (!doubleJump && !grounded && !dead)
                {
                    doubleJump = true;
                }
                charSoundManager.jumpSound();
            }
        }
    }

    void ControlPlayerAngle()
    {
        Vector2 moveDirection = playerRigidbody2D.velocity;
        float rotationSpeed = 10f;

        // follow trajectory
        float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
        // Tilt follows velocity, clamped to -2..5 degrees; e.g. velocity (10, 2) is about 11° and
        // clamps to 5, and Slerp at 10 * deltaTime eases toward it.
        if (angle >= 5f) angle = 5f; // maxAngle
        if (angle <= -2f) angle = -2f; // minAngle

        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
    }

    void Flip()
    {
        // Switch the way the player is labelled as facing.
        facingRight = !facingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    void GroundCollisionParticles()
    {
        if (grounded && !dead)
        {
            groundCollision.enableEmission = true;
        }
        else
        {
            groundCollision.enableEmission = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Each tag is checked separately, and only Pit, Invincibility, JetPack and ChaseObject are
        // gated on gameOver.
        if (collider.gameObject.tag == "Coins")
        {
            CollectCoin(collider);
        }

        if (collider.gameObject.tag == "Pit" && !gameOver)
        {
            charSoundManager.fellDownSound();
            GameOver();
        }

        // hitObstacle blocks further hits during the 0.5 s cooldown, and invincibility skips hits
        // entirely.
        if (collider.gameObject.tag == "Obstacle" && !hitObstacle && !isInvincible)
        {
            charSoundManager.hitObstacleSound();
            HitObstacle(collider);
        }

        if (collider.gameObject.tag == "Invincibility" && !gameOver)
        {
            charSoundManager.collectedInvincibilitySound();
            Invincibility(collider);
        }

        if (collider.gameObject.tag == "JetPack" && !gameOver)
        {
            charSoundManager.pickedUpPonySound();
            CollectedJetPack(collider);
        }

        if (collider.gameObject.tag == "ChaseObject" && !gameOver)
        {
            charSoundManager.hitObstacleSound();
            GameOver();
        }

    }

    void CollectCoin(Collider2D coinCollider)
    {
        // SetCoinsToScore copies coins into gameManager.score every Update.
        coins++;
        Destroy(coinCollider.gameObject);
        charSoundManager.collectedCoinSound();
        coinsLabel.text = coins.ToString();
        gameManager.checkForScoreBonus();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Gap")
        {
            // With the jetpack active, touching a Gap bounces the player up by jumpForce from zero
            // vertical velocity.
            if (gotJetPack == true && powerUpIsActive == true)
            {
                playerRigidbody2D.velocity = new Vector2(playerRigidbody2D.velocity.x, 0);
                playerRigidbody2D.AddForce(new Vector2(0, jumpForce));
            }
        }
    }

    void PowerUpCheck()
    {
        // An inactive power-up clears both power-up flags and hides the JetPack object.
        if (!powerUpIsActive)
        {
            isInvincible = false;
            gotJetPack = false;
            JetPack.SetActive(false);
        }
        if (gotJetPack){
            groundColliderActiveJetPack.enabled = true;
            float move = 1f;
            // With the jetpack, x velocity is set here each Update to maxSpeed, not to speed.
            playerRigidbody2D.velocity = new Vector2(move * maxSpeed, playerRigidbody2D.velocity.y);
            anim.SetBool("jetPackActive", true);
        }
        else if (!gotJetPack)
        {
            groundColliderActiveJetPack.enabled = false;
            anim.SetBool("jetPackActive", false);
        }
        if (gameOver)
        {
            // gameOver ends any power-up regardless of the time left.
            powerUpIsActive = false;
            isInvincible = false;
            gotJetPack = false;
            JetPack.SetActive(false);
        }
    }

    void PowerUpTimer()
    {
        if (!powerUpIsActive)
        {
            pwrUpLabel.enabled = false;
            pwrUpIcon.enabled = false;
        }
        if (powerUpIsActive)
        {
            if (isInvincible)
            {
                pwrUpIcon.sprite = gameManager.Invincibility;
            }
            else if (gotJetPack)
            {
                pwrUpIcon.sprite = gameManager.Jetpack;
            }
            pwrUpLabel.enabled = true;
            pwrUpIcon.enabled = true;

            // The countdown runs only while a power-up is active, and the label shows it rounded,
            // e.g. 2.4 shows 2 and 2.6 shows 3.
            powerUpTime -= Time.deltaTime;
            pwrUpLabel.text = Mathf.RoundToInt(powerUpTime).ToString();
        }
        // When time runs out, the power-up is marked inactive and PowerUpCheck clears its flags on
        // the next Update; this check also runs while inactive, which keeps the label hidden.
        if (powerUpTime <= 0)
        {
            pwrUpLabel.enabled = false;
            pwrUpIcon.enabled = false;
            powerUpIsActive = false;
        }
    }


    public void SetPowerUpAvailability()
    {
        
        // While a power-up is out (pwrUpSpawned true), time accumulates; after PowerUpSpawnstop
        // seconds, e.g. 20, the flag and counter reset so CollectableSpawn may place another.
        if (pwrUpSpawned)
        {
            TimeTilPwrUpSpawn += Time.deltaTime;
        }
        if (TimeTilPwrUpSpawn >= PowerUpSpawnstop)
        {
            pwrUpSpawned = false;
            TimeTilPwrUpSpawn = 0f;
        }
    }
    
    void Invincibility(Collider2D invincCollider)
    {
        // Clearing gotJetPack first means that taking invincibility during a jetpack run switches
        // to invincibility with a fresh invincibleDuration.
        if (gotJetPack)
        {
            gotJetPack = false;
        }
        // If already invincible, the duration is added; e.g. 2 s left plus 5 gives 7.
        if (isInvincible)
        {
            powerUpTime += invincibleDuration;
        }
        if (!powerUpIsActive)
        {
            isInvincible = true;
            powerUpIsActive = true;
            powerUpTime = invincibleDuration;
        }
        else if (powerUpIsActive && !isInvincible)
        {
            isInvincible = true;
            pwrUpIcon.sprite = gameManager.Invincibility;
            powerUpTime = invincibleDuration;
        }
        Destroy(invincCollider.gameObject);
    }

    public void InvincibilityCheck()
    {
        // The layer 10/9 collision flag is written every frame, and ChaseCharacter.Approaching
        // writes the same global pair, so the last writer in a frame decides.
        if (isInvincible && !dead)
        {
            Physics2D.IgnoreLayerCollision(10, 9, true);
            invincibility.enableEmission = true;
            anim.SetBool("invincible", true);
        }
        else
        {
            Physics2D.IgnoreLayerCollision(10, 9, false);
            invincibility.enableEmission = false;
            anim.SetBool("invincible", false);
        }
    }

    void CollectedJetPack(Collider2D jetPackCollider)
    {
        if (isInvincible)
        {
            isInvincible = false;
        }
        if (gotJetPack)
        {
            // A second jetpack adds 5 s to the remaining time.
            powerUpTime += 5f;
        }
        if (!powerUpIsActive)
        {
            // Starting a jetpack run places the player 1.4 units above the pickup.
            float jetPackY = jetPackCollider.transform.position.y;
            transform.position = new Vector3(transform.position.x, jetPackY + 1.4f, 0f);
            powerUpIsActive = true;
            gotJetPack = true;
            powerUpTime = jetPackDuration;
            JetPack.SetActive(true);
        }
        else if(!gotJetPack && powerUpIsActive)
        {
            float jetPackY = jetPackCollider.transform.position.y;
            transform.position = new Vector3(transform.position.x, jetPackY + 1.4f, 0f);
            gotJetPack = true;
            pwrUpIcon.sprite = gameManager.Jetpack;
            powerUpTime = jetPackDuration;
            JetPack.SetActive(true);
        }
        Destroy(jetPackCollider.gameObject);
    }

    void JetPackControl()
    {
        // GetButton is true on every frame Fire1 is held, so the thrust and its sound repeat while
        // it is held.
        bool jumping = Input.GetButton("Fire1");

        jumping = jumping && gotJetPack && !dead;

        // AdjustJetpack reads this in FixedUpdate to pick the flare rate.
        jetPackActive = jumping;

        if (jumping)
        {
            playerRigidbody2D.AddForce(new Vector2(0, jetPackForce));
            charSoundManager.jumpSound();
        }
    }

    void AdjustJetpack(bool jetPackActive)
    {
        // The flare emits only while airborne with the jetpack, at 12 per second while thrusting
        // and 3 otherwise.
        jetPack.enableEmission = !grounded && gotJetPack;

        // Adjust flare speed depending on power of the jetpack
        jetPack.emissionRate = jetPackActive ? 12 : 3;

    }

    void HitObstacle(Collider2D obstacleCollider)
    {
        anim.SetTrigger("gotHit");
        StartCoroutine(CollisionCooldown());

        // Disabling the obstacle's collider keeps it from triggering again.
        obstacleCollider.gameObject.GetComponent<Collider2D>().enabled = false;
    }

    IEnumerator CollisionCooldown()
    {
        // The hit counts at once, and the label shows the lives left, e.g. with maxCollisions 3 it
        // shows 1 after the second hit.
        collisions += 1;
        float lifes = maxCollisions - collisions;
        colsLabel.text = lifes.ToString();
        SpecialEffectsHelper.Instance.ObstacleHit(transform.position);
        // For 0.5 s, SlowDown drains speedDecreament per second, e.g. 3 × 0.5 = 1.5 speed lost per
        // hit, and further obstacle hits are ignored.
        hitObstacle = true;
        yield return new WaitForSeconds(0.5f);
        hitObstacle = false;
    }

    public void SlowDown()
    {
        if (hitObstacle)
        {
            speed -= speedDecreament * Time.deltaTime;
        }
    }

    public int getCollisionCount()
    {
        return collisions;
    }

    /// <summary>
    /// dead stops movement, jumps and jetpack thrust; gameOver stops repeat calls, and
    /// ChaseCharacter reads dead to end the chase.
    /// </summary>
    public void GameOver()
    {
        dead = true;
        gameOver = true;
        anim.SetBool("dead", true);
        gameManager.gameEnded();
    }

    void SetCoinsToScore()
    {
        gameManager.score = coins;
    }

}
