/*
 * Checks the finer rules behind the jobs: one air jump per landing, the exact hit that ends a run
 * with a grace period between hits, how power-ups replace or extend each other, keeping a
 * highscore that was not beaten, the repeating bonus sequence, and the pursuer's speed, jumping
 * and weakening.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void OnlyOneAirJumpUntilLanding()
    {
        Play();
        Run(0.5f);
        Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
        Tap();
        Run(0.2f);
        Tap();
        Run(0.2f);
        // A third tap in the air must not give jump velocity, so vertical speed stays below 7.
        // After landing, the same tap pair must again give more than 7.5.
        Tap();
        Engine.Frame();
        Assert.True(body.velocity.y < 7f);
        for (int i = 0; i < 150 && !Player.grounded; i++)
        {
            Engine.Frame();
        }
        Tap();
        Run(0.2f);
        Tap();
        Engine.Frame();
        Assert.True(body.velocity.y > 7.5f);
    }

    [Fact]
    public void RunEndsOnExactlyTheMaxCollisionsHitNotDuringGrace()
    {
        Play();
        // The pursuer is disabled and the player is moved to x = -8 so that only the placed
        // obstacles hit. Two back-to-back obstacles cost one life, from 3 to 2, so the second hit
        // falls in the grace period. After 0.55 seconds each hit counts, and the hit that reaches
        // 0 ends the run.
        ChaseCharacter.instance.gameObject.SetActive(false);
        Player.transform.position = new Vector3(-8f, 1f, 0f);
        Place(ObstaclePrefab);
        Place(ObstaclePrefab);
        Assert.Equal("2", Player.colsLabel.text);
        Run(0.55f);
        Place(ObstaclePrefab);
        Assert.Equal("1", Player.colsLabel.text);
        Assert.False(Player.gameOver);
        Run(0.55f);
        Place(ObstaclePrefab);
        Assert.Equal("0", Player.colsLabel.text);
        Assert.True(Player.gameOver);
    }

    [Fact]
    public void InvincibilityAndMountReplaceEachOtherAndRepeatsAddTime()
    {
        Play();
        Survive();
        GameObject invincibility = PowerUpPrefab("Invincibility"), mount = PowerUpPrefab("JetPack");
        Place(invincibility);
        Place(invincibility);
        // Two invincibilities add up to 10. A mount replaces them with 8, and a second mount adds
        // 5 for 13. Invincibility then resets the label to 5 and removes the mount.
        Assert.Equal("10", Player.pwrUpLabel.text);
        Place(mount);
        Assert.True(Player.gotJetPack && !Player.isInvincible);
        Assert.Equal("8", Player.pwrUpLabel.text);
        Place(mount);
        Assert.Equal("13", Player.pwrUpLabel.text);
        Place(invincibility);
        Engine.Frame();
        Assert.True(Player.isInvincible && !Player.gotJetPack && !Player.JetPack.activeSelf);
        Assert.Equal("5", Player.pwrUpLabel.text);
        Assert.Same(Manager.Invincibility, Player.pwrUpIcon.sprite);
    }

    [Fact]
    public void HighscoreKeptWhenNotBeaten()
    {
        PlayerPrefs.SetInt("Highscore", 5);
        Play();
        Place(CoinPrefab);
        // GameOver is called directly with a score of 1, below the saved 5.
        Player.GameOver();
        Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void BonusMessagesOneTwoThreeThenFourRepeated()
    {
        Play();
        // Fifty coins give five bonus sounds: levels one to three, then level four twice, one step
        // for every ten coins.
        for (int i = 0; i < 50; i++)
        {
            Place(CoinPrefab);
        }
        Engine.Frame();
        Assert.Equal(new[] { "sound bonus 1", "sound bonus 2", "sound bonus 3", "sound bonus 4", "sound bonus 4" },
            reports.Where(r => r.StartsWith("sound bonus")));
    }

    [Fact]
    public void PursuerCatchesUpFromFarJumpsGapsAndWeakensWhenClose()
    {
        Play();
        // Collisions between layers 10 and 11 are turned on. From 12 units behind, the pursuer
        // must run at 11 in x. From 2 units behind, it must jump above 2 within 155 frames and be
        // flagged weak, without ending the run.
        Physics2D.IgnoreLayerCollision(10, 11, false);
        ChaseCharacter pursuer = ChaseCharacter.instance;
        pursuer.transform.position = Player.transform.position - new Vector3(12f, 0f, 0f);
        Run(0.1f);
        Assert.Equal(11f, pursuer.GetComponent<Rigidbody2D>().velocity.x, 3);
        pursuer.transform.position = Player.transform.position - new Vector3(2f, 0f, 0f);
        float top = 0f;
        for (int i = 0; i < 155; i++)
        {
            Engine.Frame();
            top = Math.Max(top, pursuer.transform.position.y);
        }
        Assert.True(top > 2f);
        Assert.True(pursuer.GetComponent<Animator>().GetBool("weak"));
        Assert.False(Player.gameOver);
    }
}
