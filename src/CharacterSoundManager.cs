/*
 * Plays the player character's sound effects and adjusts the music pitch, and is reached through a
 * static instance set in Awake. Most methods read state from the player controller instance
 * captured in Start, so calls made before this Start runs find no controller. Several methods skip
 * a sound that is already playing, or one that would start after game over.
 */
using UnityEngine;

public class CharacterSoundManager : MonoBehaviour 
{
    public static CharacterSoundManager instance;

	private Runner2DPlayerController playerController;

    //Sounds
    public AudioSource footstepSound;
    public AudioSource invincPickupSound;
    public AudioSource ponyPickupSound;
    public AudioSource hitSound;
    public AudioSource fallSound;
    public AudioSource jumpSound1;
    public AudioSource jumpSound2;
    public AudioSource fartSound;
    public AudioClip  coinCollectSound;
    public AudioSource Music;


	void Awake () 
    {
        instance = this;
	}

	// Use this for initialization
	void Start () 
    {
        playerController = Runner2DPlayerController.instance;
	}

    // Update is called once per frame
    void Update () 
    {
	
	}

    public void speedUpGameMusic()
    {
        // Each call raises the pitch by 0.1 with no upper limit, so the music also gets faster; a
        // pitch of 1.0 becomes 1.3 after three calls.
        Music.pitch += 0.1f;
    }

    public void enableFootstepSound()
    {
        footstepSound.enabled = playerController.grounded && !playerController.dead && !playerController.gotJetPack ? true : false;
    }

    public void collectedCoinSound()
    {
        // PlayClipAtPoint creates a temporary source at the player's position, so coins collected
        // close together each get their own sound.
        AudioSource.PlayClipAtPoint(coinCollectSound, playerController.transform.position);
    }

    public void collectedInvincibilitySound()
    {
        invincPickupSound.Play();
    }

    public void hitObstacleSound()
    {
        if(!hitSound.isPlaying && !playerController.gameOver) {
            hitSound.Play();
        }
    }

    public void fellDownSound()
    {
        if (!fallSound.isPlaying && !playerController.gameOver)
        {
            fallSound.volume = 0.2f;
            fallSound.Play();
        } 
    }

    public void pickedUpPonySound()
    {
        ponyPickupSound.Play();
    }

    public void jumpSound()
    {
        // Without a jetpack, the grounded flag picks the first or the second jump sound; with a
        // jetpack, only active thrust plays the fart sound.
        if (!playerController.gotJetPack)
        {
            if (playerController.grounded && !jumpSound1.isPlaying)
            {
                jumpSound1.Play();
            }
            if (!playerController.grounded && !jumpSound2.isPlaying)
            {
                jumpSound2.Play();
            }
        }
        else if (playerController.gotJetPack && playerController.jetPackActive)
        {
            if (!fartSound.isPlaying)
            {
                fartSound.Play();
            }
        }

    }
}
