/*
 * Drives the game through its scenes with xunit facts. Each fact opens a scene or starts a run,
 * advances time in slices and checks scene names, component state, PlayerPrefs values and counts
 * of report strings. The facts hold no fields of their own and instead use members inherited from
 * GameTest, such as Player, Manager, Engine and reports.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of ../shared/jobs.md, by its number.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Job01_SplashHoldsThenLoadsMenu()
    {
        // The 1.9 and 0.2 second slices bracket a scene switch at about two seconds: the scene
        // must still be StartScreen at 1.9 seconds and must be Menu by 2.1.
        Engine.Open("StartScreen");
        Run(1.9f);
        Assert.Equal("StartScreen", Application.loadedLevelName);
        Run(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void Job02_LoadingScreenDrawnWhileALevelLoads()
    {
        Engine.Open("StartScreen");
        Run(1f);
        // One loading screen is drawn after one second and a second one by 2.5 seconds, which is
        // after the menu load that Job01 expects at about two seconds.
        Assert.Equal(1, Count("drawn loading screen"));
        Run(1.5f);
        Assert.Equal(2, Count("drawn loading screen"));
    }

    [Fact]
    public void Job03_MusicObjectSurvivesLoadsOnce()
    {
        Engine.Open("StartScreen");
        Run(2.1f);
        // The instance captured in the first scene must be the same object after visiting the
        // game, the menu and the start screen again, and only one MusicManager, named Music, may
        // exist, so reloading StartScreen must not add a duplicate.
        MusicManager music = MusicManager.Instance;
        Object.FindObjectsOfType<TutorialControls>()[0].StartGame();
        Run(0.1f);
        Manager.ExitToMenu();
        Run(0.1f);
        Application.LoadLevel("StartScreen");
        Run(0.1f);
        Assert.Equal("Music", Assert.Single(Object.FindObjectsOfType<MusicManager>()).name);
        Assert.Same(music, MusicManager.Instance);
    }

    [Fact]
    public void Job04_MenuShowsSavedHighscore()
    {
        // The highscore is written before Menu opens, so the label is expected to show the saved 7
        // after one short slice.
        PlayerPrefs.SetInt("Highscore", 7);
        Engine.Open("Menu");
        Run(0.1f);
        Assert.Equal("7", GameObject.Find("HighscoreLabel").GetComponent<Text>().text);
    }

    [Fact]
    public void Job05_TutorialToggleSavesInverseState()
    {
        Engine.Open("Menu");
        Run(0.1f);
        Toggle toggle = GameObject.Find("tgl_Tutorial").GetComponent<Toggle>();
        // The saved value is the inverse of isOn: off writes 1 and on writes 0.
        toggle.isOn = false;
        toggle.GetComponent<TutorialControls>().ToggleTutorial();
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialState"));
        toggle.isOn = true;
        toggle.GetComponent<TutorialControls>().ToggleTutorial();
        Assert.Equal(0, PlayerPrefs.GetInt("TutorialState"));
    }

    [Fact]
    public void Job06_StartLoadsGameAtStartMaxSpeed()
    {
        Play();
        Assert.Equal("CowBoyKlaus", Application.loadedLevelName);
        // Both the cap and the current speed are expected at 10 when the run starts.
        Assert.Equal(10f, Player.maxSpeed);
        Assert.Equal(10f, Player.speed);
    }

    [Fact]
    public void Job07_PlayerRunsCameraFollowsParallaxScrollsFootsteps()
    {
        Play();
        float start = Player.transform.position.x;
        Run(0.8f);
        float x = Player.transform.position.x;
        // At speed 10 for 0.8 seconds the distance is 8 units; the test accepts anything from 7 to
        // 8.5.
        Assert.InRange(x - start, 7f, 8.5f);
        // The camera leads the player by 4 units, checked to three decimals.
        Assert.Equal(x + 4f, Camera.main.transform.position.x, 3);
        // The foreground texture offset is 0.06 times the player's x, checked to one decimal; for
        // example x = 8 gives 0.48.
        Assert.Equal(x * 0.06f, Player.parallax.foreground.material.mainTextureOffset.x, 1);
        Assert.True(Player.grounded && Player.groundCollision.enableEmission);
        Assert.Equal("Player", Player.groundCollision.GetComponent<Renderer>().sortingLayerName);
        Assert.Equal(1, Count("sound footsteps"));
    }

    [Fact]
    public void Job08_TapJumpsOnceMoreInTheAir()
    {
        Play();
        Run(0.5f);
        // The first tap at 0.5 seconds must lift the player above 1.5 within 0.2 seconds, and the
        // second tap in the air must add more than one further unit.
        Tap();
        Run(0.2f);
        float y = Player.transform.position.y;
        Assert.True(y > 1.5f);
        Tap();
        Run(0.2f);
        Assert.True(Player.transform.position.y > y + 1f);
        // The reports containing jump must be exactly one jump sound and then one double jump
        // sound, in that order.
        Assert.Equal(new[] { "sound jump", "sound double jump" }, reports.Where(r => r.Contains("jump")));
        // Two more seconds are expected to be enough for the player to land again.
        Run(2f);
        Assert.True(Player.grounded);
    }

    [Fact]
    public void Job09_SegmentsPlaceCoinsAndOnePowerUpAtATime()
    {
        Play();
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Coin(Clone)");
        LevelStreamer level = Object.FindObjectsOfType<LevelStreamer>()[0];
        // The flag is cleared before segments 10 through 19 are built, so exactly one
        // PowerUpObject is expected among them. The flag then stays set for about ten seconds: it
        // is true at 9.8 and false by 10.1.
        Player.pwrUpSpawned = false;
        for (int i = 10; i < 20; i++)
        {
            level.segment(i);
        }
        Engine.Frame();
        Assert.Single(Object.FindObjectsOfType<PowerUpObject>());
        Run(9.8f);
        Assert.True(Player.pwrUpSpawned);
        Run(0.3f);
        Assert.False(Player.pwrUpSpawned);
        // The prefab's TimeTilNextPwrUp is set to 0.5 before placing, so the placed pickup must
        // set its own flag and clear it after half a second, which shows the delay is read from
        // the component.
        PowerUpObject pickup = PowerUpPrefab("JetPack").GetComponent<PowerUpObject>();
        pickup.TimeTilNextPwrUp = 0.5f;
        pickup = Place(pickup.gameObject, 30f).GetComponent<PowerUpObject>();
        Assert.True(pickup.pwrUpSpawned);
        Run(0.5f);
        Assert.False(pickup.pwrUpSpawned);
    }

    [Fact]
    public void Job10_TouchingACoinCollectsIt()
    {
        Play();
        // A coin placed 0.5 units away must be collected within one frame, raising the label, the
        // score and the coin sound count by one each.
        Place(CoinPrefab, 0.5f);
        Engine.Frame();
        Assert.Equal("1", Player.coinsLabel.text);
        Assert.Equal(1, Manager.score);
        Assert.Equal(1, Count("sound coin"));
    }

    [Fact]
    public void Job11_BonusMessageAtBonusRateRemovesItself()
    {
        Play();
        // Ten coins reach the bonus rate: one Bonus! popup appears under the Canvas with one
        // first-level bonus sound, and the popup is gone 1.6 seconds later.
        for (int i = 0; i < 10; i++)
        {
            Place(CoinPrefab);
        }
        Engine.Frame();
        Text message = Object.FindObjectsOfType<AnimatedPopUpDestroyAutomatic>().Single().GetComponent<Text>();
        Assert.Equal("Bonus!", message.text);
        Assert.Equal("Canvas", message.transform.parent.name);
        Assert.Equal(1, Count("sound bonus 1"));
        Run(1.6f);
        Assert.Empty(Object.FindObjectsOfType<AnimatedPopUpDestroyAutomatic>());
    }

    [Fact]
    public void Job12_SpeedUpEverySpeedIncreaseRate()
    {
        Play();
        Survive();
        // After 20.1 seconds the cap rises from 10 to 13 and the music pitch to 1.1, with one
        // Speed up! text and one sound.
        Run(20.1f);
        Assert.Equal(13f, Player.maxSpeed);
        Assert.Equal(1.1f, CharacterSoundManager.instance.Music.pitch, 3);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Speed up!");
        Assert.Equal(1, Count("sound speed up"));
    }

    [Fact]
    public void Job13_ObstacleSettlesStepsOutOfGapsAndCostsALife()
    {
        Play();
        Run(0.2f);
        // Within 0.2 seconds exactly one obstacle must exist, kinematic and past x = 51, so it has
        // settled beyond a gap.
        ObstacleScript atGap = Object.FindObjectsOfType<ObstacleScript>().Single();
        Assert.True(atGap.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(atGap.transform.position.x > 51f);
        // One hit takes the lives label from 3 to 2, plays one hit sound and spawns a hit effect.
        // Half a second later the speed must lie between 9 and 9.9, and after another second the
        // effect must be gone.
        Place(ObstaclePrefab);
        Assert.Equal("2", Player.colsLabel.text);
        Assert.Equal(1, Count("sound hit"));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "HitEffect(Clone)");
        Run(0.5f);
        Assert.InRange(Player.speed, 9f, 9.9f);
        Run(1f);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "HitEffect(Clone)");
    }

    [Fact]
    public void Job14_FallingIntoAPitEndsTheRun()
    {
        Play();
        // Three seconds with no tap must end the run with exactly one fall sound.
        Run(3f);
        Assert.True(Player.gameOver);
        Assert.Equal(1, Count("sound fall"));
    }

    [Fact]
    public void Job15_InvincibilityPassesObstaclesThenRunsOut()
    {
        Play();
        Survive();
        // Invincibility shows its icon and a label of 5; an obstacle then leaves the lives label
        // at 3, and after 5 seconds both the effect and the label are off.
        Place(PowerUpPrefab("Invincibility"), 0.5f);
        Engine.Frame();
        Assert.True(Player.pwrUpLabel.enabled && Player.pwrUpIcon.sprite == Manager.Invincibility);
        Assert.Equal("5", Player.pwrUpLabel.text);
        Assert.True(Player.invincibility.enableEmission);
        Place(ObstaclePrefab);
        Engine.Frame();
        Assert.Equal("3", Player.colsLabel.text);
        Run(5f);
        Assert.False(Player.isInvincible || Player.pwrUpLabel.enabled);
    }

    [Fact]
    public void Job16_MountRidesThrustsBouncesOverGapsAndEndsInAPit()
    {
        Play();
        Run(0.5f);
        // The JetPack pickup shows the mount and a label of 8. Holding Fire1 for 0.04 seconds must
        // give upward velocity and a thrust sound.
        Place(PowerUpPrefab("JetPack"), 0.5f);
        Engine.Frame();
        Assert.True(Player.gotJetPack && Player.JetPack.activeSelf);
        Assert.Equal("8", Player.pwrUpLabel.text);
        Engine.Press("Fire1");
        Run(0.04f);
        Engine.Release("Fire1");
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 0f);
        Assert.Contains("sound thrust", reports);
        float top = 0f;
        // Over 75 frames the player must rise above 3.5, pass x = 20 and stay alive while crossing
        // gaps.
        for (int i = 0; i < 75; i++)
        {
            Engine.Frame();
            top = System.Math.Max(top, Player.transform.position.y);
        }
        Assert.True(top > 3.5f && Player.transform.position.x > 20f && !Player.gameOver);
        // Disabling the mount's ground collider sends the player into a pit. The loop waits up to
        // 200 frames for the power-up to end, then runs one more frame, and the run must not be
        // over.
        Player.groundColliderActiveJetPack.gameObject.SetActive(false);
        for (int i = 0; i < 200 && Player.powerUpIsActive; i++)
        {
            Engine.Frame();
        }
        Engine.Frame();
        Assert.False(Player.powerUpIsActive || Player.pwrUpLabel.enabled || Player.gameOver);
    }

    [Fact]
    public void Job17_PursuerCatchesThePlayerAndWinsOnce()
    {
        Play();
        ChaseCharacter pursuer = ChaseCharacter.instance;
        // With the pursuer 1 unit behind, the catch must happen within 0.5 seconds: both sides
        // report game over, the pursuer stands still, and exactly one win sound follows within
        // another second.
        pursuer.transform.position = Player.transform.position - new Vector3(1f, 0f, 0f);
        Run(0.5f);
        Assert.True(Player.gameOver && pursuer.gameOver);
        Assert.Equal(Vector2.zero, pursuer.GetComponent<Rigidbody2D>().velocity);
        Run(1f);
        Assert.Equal(1, Count("sound pursuer wins"));
    }

    [Fact]
    public void Job18_PauseStopsTimeAndContinueResumes()
    {
        Play();
        Manager.OpenPauseMenu();
        Run(0.1f);
        // The position is sampled after a 0.1 second slice in the pause menu and must not change
        // during the next 0.5 seconds.
        float x = Player.transform.position.x;
        Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(x, Player.transform.position.x);
        Assert.True(Manager.pausePanel.activeSelf && !Manager.pauseButton.activeSelf);
        Assert.False(CharacterSoundManager.instance.footstepSound.enabled);
        // Continuing must restore a time scale of 1 and let the player move on past the sampled x.
        Manager.ContinueGame();
        Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Player.transform.position.x > x);
    }

    [Fact]
    public void Job19_GameOverShowsDialogSavesHighscoreAndChecksAd()
    {
        Play();
        // One coin and then a fall: the dialog opens, one ad check is made and the highscore
        // becomes 1.
        Place(CoinPrefab);
        Run(3f);
        Assert.True(Manager.restartDialog.activeSelf && !Manager.pauseButton.activeSelf);
        Assert.True(Manager.restartDialog.GetComponent<Animator>().GetBool("gameOver"));
        Assert.Equal(1, Count("sound game over"));
        Assert.Equal(1, Count("ad shown"));
        Assert.Equal(1, PlayerPrefs.GetInt("Highscore"));
        Manager.RestartGame();
        Run(0.1f);
        // After the restart, a maxCollisions of 1 lets a single obstacle end the run. The player
        // must end below y = 0, and a second ad report must follow.
        Player.maxCollisions = 1;
        Place(ObstaclePrefab);
        Run(3f);
        Assert.True(Player.transform.position.y < 0f);
        Assert.Equal(2, Count("ad shown"));
    }

    [Fact]
    public void Job20_RestartReloadsAndExitLoadsMenuWithTimeRunning()
    {
        Play();
        Run(3f);
        Manager.RestartGame();
        Run(0.1f);
        Assert.Equal("CowBoyKlaus", Application.loadedLevelName);
        Assert.False(Player.gameOver);
        Manager.OpenPauseMenu();
        Run(0.1f);
        // Exit is clicked through the event system while the game is paused; the menu must load
        // with the time scale back at 1.
        EventSystem.current.Click(Manager.ExitToMenu);
        Run(0.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job21_DayAndNightSwap()
    {
        Play();
        Animator sky = Object.FindObjectsOfType<NightBlend>()[0].anim;
        // The day flag must switch between 29.9 and 30.1 seconds.
        Run(29.9f);
        Assert.True(sky.GetBool("daytime"));
        Run(0.2f);
        Assert.False(sky.GetBool("daytime"));
    }
}
