/*
 * Runs the game session. Each frame it applies the pause by setting the time scale, hides the
 * pause button after game over, raises the player's top speed on a timer and shows bonus messages
 * at score steps. Start collects the static instances of the player controller, chase character,
 * sound manager and ad toggle, so each of those must set its instance before this Start runs. One
 * pause flag is flipped by the menu buttons, and gameEnded saves the high score and opens the
 * restart dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour 
{
    private Runner2DPlayerController playerController;
    private ChaseCharacter           chaseCharacter;
    private CharacterSoundManager    charSoundManager;

    //Reference to adFunction
    private adToggleFunction adToggle;

    //Instance of this game manager
    public static GameManager instance;

    //Score keeping
    public  int score;
    private int highScore;

    //PowerUp Labels and Icon
    public  Text  pwrUpLabel;
    public  Image pwrUpIcon;
    public GameObject pauseButton;

    //Game Object
    public GameObject pausePanel;
    public GameObject restartDialog;
    private Animator restartDialogAnim;

    //Sound
    public AudioSource gameSounds;  

    //toggle / clickable
    public bool mouseOverButton;

    //SpeedUpEffectTestText
    public Sprite Invincibility;
    public Sprite Jetpack;
    public GameObject speedUpPrefab;
    public GameObject bonusPrefab1;
    public GameObject bonusPrefab2;
    public GameObject bonusPrefab3;
    public GameObject bonusPrefab4;
    public int bonusRate;
    private int bonusRateIncrease;
    private int bonusCounter;
    private int pwrUpBonus;

    //general
    public bool paused;


    //Speed up the game
    private float nextSpeedIncrease;
	public  float speedIncreaseRate;
    public float speedIncrease;
    public float maxSpeedIncrease = 3.0f;
    private float maxSpeed;

    //sounds
    public AudioClip gameOverSound;
    public AudioClip speedUpSound;
    public AudioClip scoreSound1;
    public AudioClip scoreSound2;
    public AudioClip scoreSound3;
    public AudioClip scoreSound4;

	// Use this for initialization
    void Awake()
    {
        instance = this;
    }

	void Start () 
    {



        // A stored play count of zero, which is also what a missing key reads as, gives half
        // volume; any other count restores the saved volume.
        if (PlayerPrefs.GetInt("Playcount") == 0)
        {
            AudioListener.volume = .5f;
        }
        else
        {
            AudioListener.volume = PlayerPrefs.GetFloat("AudioVolume");
        }

        playerController = Runner2DPlayerController.instance;
        chaseCharacter   = ChaseCharacter.instance;
        charSoundManager = CharacterSoundManager.instance;

        adToggle         = adToggleFunction.instance;
	
        restartDialogAnim     = restartDialog.GetComponent<Animator>();
        restartDialog.SetActive(false);
		score                 = 0;

        // The first speed-up comes once level time passes speedIncreaseRate, and the first bonus
        // comes when the score equals bonusRate.
        nextSpeedIncrease     = speedIncreaseRate;
        bonusRateIncrease     = bonusRate;
        bonusCounter          = 0;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            mouseOverButton = true;
        }
        else
        {
            mouseOverButton = false;
        }

        if (paused == true)
        {
            // A time scale of 0 freezes time-based movement, but audio keeps playing, so both
            // footstep loops are switched off here; this class never switches them back on.
            Time.timeScale                       = 0;
            charSoundManager.footstepSound.enabled = false;
            chaseCharacter.footstepSound.enabled   = false;

        }
        else
        {
            Time.timeScale = 1;
        }

        if(playerController.gameOver) { 
            pauseButton.SetActive(false); 
        }
  
        if (!paused && !playerController.gameOver)
        {
            SpeedUpGameAfterTimespan(); 
        }

        checkForScoreBonus();


	}

    public void OpenPauseMenu()
    {
        PauseGame();
        pauseButton.SetActive(false);
        pausePanel.SetActive(true);
    }
    
    public void ContinueGame()
    {
        mouseOverButton = false;
        // PauseGame flips the flag, so OpenPauseMenu and ContinueGame depend on being called one
        // after the other in turn.
        PauseGame();
        pauseButton.SetActive(true);
        pausePanel.SetActive(false);
    }

    public void PauseGame()
    {
        paused = !paused;
    }

    public void CheckHighScore()
    {
        highScore = PlayerPrefs.GetInt("Highscore");
        // Only a strictly higher score overwrites the stored best, and a missing key reads as 0.
        if (score > highScore)
        {
            PlayerPrefs.SetInt("Highscore", score);
        }
    }
    public void gameEnded()
    {
        adToggle.CheckIfAdActive();
        CheckHighScore();
        gameSounds.PlayOneShot(gameOverSound);
        restartDialog.SetActive(true);
        restartDialogAnim.SetBool("gameOver", true);
    }

    public void RestartGame()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void ExitToMenu()
    {
        Application.LoadLevel("Menu");
        // The time scale is reset because a pause leaves it at 0, and that value carries over when
        // a new scene loads.
        Time.timeScale = 1;
    }

    private void SpeedUpGameAfterTimespan(){
        // Example: with speedIncreaseRate 20 and maxSpeedIncrease 3, maxSpeed rises by 3 once
        // level time passes 20 seconds, and the next rise waits until 20 seconds after that frame.
        if(Time.timeSinceLevelLoad > nextSpeedIncrease) { 
            createAnimationText(speedUpPrefab, speedUpSound);
            nextSpeedIncrease  = Time.timeSinceLevelLoad + speedIncreaseRate;
            float increasedMaxSpeed = playerController.maxSpeed + maxSpeedIncrease;
            charSoundManager.speedUpGameMusic();
            playerController.maxSpeed   = increasedMaxSpeed;
        }
    }

    public void checkForScoreBonus()
    {
        // The threshold moves only when the score lands exactly on it. With bonusRate 50, bonuses
        // fire at 50, 100, 150 and 200, and the fourth and all later ones reuse the fourth prefab
        // and sound.
        if (score == bonusRateIncrease)
        {
            bonusRateIncrease = score + bonusRate;

            if (bonusCounter == 0)
            {
                createAnimationText(bonusPrefab1, scoreSound1);
            }
            else if (bonusCounter == 1)
            {
                createAnimationText(bonusPrefab2, scoreSound2);
            }
            else if (bonusCounter == 2)
            {
                createAnimationText(bonusPrefab3, scoreSound3);
            }
            else if (bonusCounter >= 3)
            {
                createAnimationText(bonusPrefab4, scoreSound4);
            }

            bonusCounter += 1;
        }

    }

    private void createAnimationText(GameObject effectText, AudioClip effectSound) {

        //add sound
        gameSounds.PlayOneShot(effectSound);
        // Besides the one-shot clip, Play restarts the source's own assigned clip from the
        // beginning.
        gameSounds.Play();

        //finde canvas and center the message
        GameObject getCanvas = GameObject.Find("Canvas");
        GameObject clone     = Instantiate(effectText);
        RectTransform charScreenPos = clone.GetComponent<RectTransform>();
        clone.transform.SetParent(getCanvas.transform);
        // The clone is parented to the object named Canvas and placed at its local origin, which
        // is the centre when the canvas pivot is centred.
        charScreenPos.localPosition = new Vector3(0, 0, 0);
    }

}
