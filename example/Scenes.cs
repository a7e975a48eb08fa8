using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's scenes, laid out from the real scripts as the engine's scene files would lay them out.
/// Art and sound are blank placeholders. Layers: 0 ground and pits, 8 pickups, 9 obstacles, 10 player
/// and pursuer, 11 gaps, 12 the mount's ground collider and the pursuer's gap sensor, 13 the mount.
/// </summary>
public static class Scenes
{
    public const float SegmentLength = 30f;

    public static void Register()
    {
        Engine.RegisterScene("StartScreen", StartScreen);
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("CowBoyKlaus", Game);
    }

    static void StartScreen()
    {
        Make("StartScreen").AddComponent<StartScreenChange>().sceneHoldTime = 2f;
        GameObject music = Make("Music");
        music.AddComponent<MusicManager>().Music = Sound(music, "music", true).clip;
        music.AddComponent<LoadingScreen>().loadingTexture = new Texture2D { name = "loading screen" };
    }

    static void Menu()
    {
        GameObject canvas = Make("Canvas");
        Make("EventSystem").AddComponent<EventSystem>();
        GameObject toggle = Make("tgl_Tutorial", canvas);
        toggle.AddComponent<Toggle>().isOn = true;
        toggle.AddComponent<TutorialControls>();
        Make("Highscore", canvas).AddComponent<DisplayHighscore>().highScoreDisplay = Label(canvas, "HighscoreLabel");
    }

    static void Game()
    {
        // The project's layer matrix: runners fall through gaps; the mount parts pick nothing up.
        Physics2D.IgnoreLayerCollision(10, 11);
        Physics2D.IgnoreLayerCollision(12, 8);
        Physics2D.IgnoreLayerCollision(13, 8);

        GameObject canvas = Make("Canvas");
        Text coins = Label(canvas, "Coins"), lives = Label(canvas, "Lives"), powerUp = Label(canvas, "PowerUp");
        coins.text = "0";
        Image icon = Make("PowerUpIcon", canvas).AddComponent<Image>();
        GameObject pauseButton = Make("PauseButton", canvas), pausePanel = Make("PausePanel", canvas);
        GameObject restartDialog = Make("RestartDialog", canvas);
        restartDialog.AddComponent<Animator>();
        pausePanel.SetActive(false);

        GameObject player = Make("CowBoyKlaus", null, 4f, 1f, 10);
        player.AddComponent<Rigidbody2D>();
        Box(player, 1f, 2f);
        player.AddComponent<Animator>();
        Runner2DPlayerController runner = player.AddComponent<Runner2DPlayerController>();
        runner.startMaxSpeed = 10f;
        runner.speedIncrease = 2f;
        runner.PowerUpSpawnstop = 10f;
        runner.invincibleDuration = 5f;
        runner.jetPackDuration = 8f;
        runner.colsLabel = lives;
        runner.coinsLabel = coins;
        runner.pwrUpLabel = powerUp;
        runner.pwrUpIcon = icon;
        runner.groundCheck = Make("groundCheck", player, 0f, -1f).transform;
        runner.groundCheckMask = 1;
        runner.groundCollision = Particles(player, "dust");
        runner.jetPack = Particles(player, "flare");
        runner.invincibility = Particles(player, "glow");
        runner.groundColliderActiveJetPack = Box(Make("groundColliderJetPack", player, 0f, -0.75f, 12), 1f, 0.5f);
        runner.JetPack = Make("JetPack", player, 0f, -1f, 13);
        runner.JetPack.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(runner.JetPack, 1.5f, 1f, true);
        PonyScript pony = runner.JetPack.AddComponent<PonyScript>();
        pony.anim = runner.JetPack.AddComponent<Animator>();
        pony.groundCheck = Make("groundCheck", runner.JetPack, 0f, -0.5f).transform;
        pony.groundCheckMask = 1;
        pony.ridingSound = Sound(runner.JetPack, "riding", true);
        runner.JetPack.SetActive(false);

        GameObject sounds = Make("CharacterSounds");
        CharacterSoundManager s = sounds.AddComponent<CharacterSoundManager>();
        s.footstepSound = Sound(sounds, "footsteps", true);
        s.invincPickupSound = Sound(sounds, "invincibility pickup");
        s.ponyPickupSound = Sound(sounds, "mount pickup");
        s.hitSound = Sound(sounds, "hit");
        s.fallSound = Sound(sounds, "fall");
        s.jumpSound1 = Sound(sounds, "jump");
        s.jumpSound2 = Sound(sounds, "double jump");
        s.fartSound = Sound(sounds, "thrust");
        s.coinCollectSound = new AudioClip("coin", 0.2f);
        s.Music = Sound(sounds, "game music", true);

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        manager.pwrUpLabel = powerUp;
        manager.pwrUpIcon = icon;
        manager.pauseButton = pauseButton;
        manager.pausePanel = pausePanel;
        manager.restartDialog = restartDialog;
        manager.gameSounds = Sound(manager.gameObject, "jingle");
        manager.Invincibility = new Sprite { name = "invincibility icon" };
        manager.Jetpack = new Sprite { name = "mount icon" };
        manager.speedUpPrefab = Message("Speed up!");
        manager.bonusPrefab1 = Message("Bonus!");
        manager.bonusPrefab2 = Message("Great bonus!");
        manager.bonusPrefab3 = Message("Super bonus!");
        manager.bonusPrefab4 = Message("Mega bonus!");
        manager.bonusRate = 10;
        manager.speedIncreaseRate = 20f;
        manager.gameOverSound = new AudioClip("game over", 1f);
        manager.speedUpSound = new AudioClip("speed up", 0.5f);
        manager.scoreSound1 = new AudioClip("bonus 1", 0.5f);
        manager.scoreSound2 = new AudioClip("bonus 2", 0.5f);
        manager.scoreSound3 = new AudioClip("bonus 3", 0.5f);
        manager.scoreSound4 = new AudioClip("bonus 4", 0.5f);
        Make("EventSystem").AddComponent<EventSystem>();

        GameObject pursuer = Make("Pursuer", null, -2f, 1f, 10, "ChaseObject");
        pursuer.AddComponent<Rigidbody2D>();
        Box(pursuer, 1f, 2f);
        Box(pursuer, 1.2f, 2f, true);
        pursuer.AddComponent<Animator>();
        Box(Make("gapSensor", pursuer, 0f, -0.75f, 12), 1f, 0.5f);
        ChaseCharacter chase = pursuer.AddComponent<ChaseCharacter>();
        chase.groundCheck = Make("groundCheck", pursuer, 0f, -1f).transform;
        chase.groundCheckMask = 1 | 1 << 11;
        chase.groundCollision = Particles(pursuer, "dust");
        chase.maxApproachTime = 3f;
        chase.winSound = Sound(pursuer, "pursuer wins");
        chase.footstepSound = Sound(pursuer, "pursuer footsteps", true);

        GameObject camera = Make("Main Camera", null, 8f, 2f, 0, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>().targetObject = player;
        GameObject backgrounds = Make("Backgrounds", camera);
        ParallaxScroll parallax = backgrounds.AddComponent<ParallaxScroll>();
        parallax.background = Make("Background", backgrounds).AddComponent<Renderer>();
        parallax.foreground = Make("Foreground", backgrounds).AddComponent<Renderer>();
        runner.parallax = parallax;
        backgrounds.AddComponent<Animator>().SetBool("daytime", true);
        backgrounds.AddComponent<NightBlend>().DayNightDuration = 30f;

        Make("Effects").AddComponent<SpecialEffectsHelper>().hitEffect = Engine.Prefab(Make("HitEffect")).AddComponent<ParticleSystem>();
        Make("Ads").AddComponent<adToggleFunction>().adActive = true;

        // Prefabs the segments place.
        GameObject coin = Engine.Prefab(Make("Coin", null, 0f, 0f, 8, "Coins"));
        Box(coin, 0.5f, 0.5f, true);
        GameObject invincibility = Engine.Prefab(Make("InvincibilityPickup", null, 0f, 0f, 8, "Invincibility"));
        Box(invincibility, 0.8f, 0.8f, true);
        invincibility.AddComponent<PowerUpObject>();
        GameObject mount = Engine.Prefab(Make("MountPickup", null, 0f, 0f, 8, "JetPack"));
        Box(mount, 1f, 1f, true);
        mount.AddComponent<PowerUpObject>();
        Pony_CollectScript collect = mount.AddComponent<Pony_CollectScript>();
        collect.anim = mount.AddComponent<Animator>();
        collect.groundCheck = Make("groundCheck", mount).transform;
        collect.groundCheckMask = 1;
        collect.gapCheckMask = 1 << 11;
        GameObject obstacle = Engine.Prefab(Make("Obstacle", null, 0f, 0f, 9, "Obstacle"));
        obstacle.AddComponent<Rigidbody2D>();
        Box(obstacle, 1f, 1f, true).offset = new Vector2(0f, 0.5f);
        Box(Make("Blocker", obstacle, 0f, 0f, 9, "Blocker"), 1f, 1f, true).offset = new Vector2(0f, 0.5f);
        ObstacleScript obstacleScript = obstacle.AddComponent<ObstacleScript>();
        obstacleScript.groundCheck = Make("groundCheck", obstacle).transform;
        obstacleScript.groundCheckMask = 1 | 1 << 11;
        obstacleScript.gapCheckMask = 1 << 11;

        // Ground segments with a gap at the end of each: a Gap collider across it, a Pit trigger below.
        Make("Level").AddComponent<LevelStreamer>().segment = i =>
        {
            GameObject segment = Make("Segment" + i, null, i * SegmentLength - 10f, 0f);
            Box(Make("Ground", segment, 13f, -1f), 26f, 2f);
            Box(Make("Gap", segment, 28f, -0.25f, 11, "Gap"), 4f, 0.5f);
            Box(Make("Pit", segment, 28f, -2.5f, 0, "Pit"), 4f, 1f, true);
            CollectableSpawn spawn = segment.AddComponent<CollectableSpawn>();
            spawn.minSpawns = 2;
            spawn.xSpawns = new[] { 5f, 10f, 15f, 20f }.Select(x => Make("SpawnPoint", segment, x).transform).ToArray();
            spawn.yMin = 0.5f;
            spawn.yMax = 3.5f;
            spawn.col = new[] { coin };
            spawn.pwrUp = i % 2 == 0 ? invincibility : mount;
            // From the second segment on; every other obstacle spawns at a gap's edge and steps out of it.
            if (i > 0)
            {
                Make("ObstacleSpawn", segment, i % 2 == 0 ? 20f : 25.5f).AddComponent<ObstacleSpawn>().obj = new[] { obstacle };
            }
            return segment;
        };
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, int layer = 0, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { layer = layer, tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Sound(GameObject g, string clip, bool loop = false)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, loop ? 60f : 0.3f);
        source.loop = source.playOnAwake = loop;
        return source;
    }

    static Text Label(GameObject canvas, string name)
    {
        GameObject g = Make(name, canvas);
        g.AddComponent<RectTransform>();
        return g.AddComponent<Text>();
    }

    static ParticleSystem Particles(GameObject parent, string name)
    {
        GameObject g = Make(name, parent);
        g.AddComponent<Renderer>();
        g.AddComponent<CreatingParticleSortingLayerFix>();
        return g.AddComponent<ParticleSystem>();
    }

    static GameObject Message(string text)
    {
        GameObject g = Engine.Prefab(new GameObject(text));
        g.AddComponent<RectTransform>();
        g.AddComponent<Text>().text = text;
        g.AddComponent<AnimatedPopUpDestroyAutomatic>().timer = 1.5f;
        return g;
    }
}

/// <summary>
/// Host part, not a game script: lays the level out segment by segment ahead of the camera, as the
/// player gets there, and clears the segments left far behind.
/// </summary>
public class LevelStreamer : MonoBehaviour
{
    public Func<int, GameObject> segment;
    private readonly Queue<GameObject> laid = new Queue<GameObject>();
    private int next;

    void Awake()
    {
        Update();
    }

    void Update()
    {
        float cameraX = Camera.main.transform.position.x;
        while (next * Scenes.SegmentLength - 10f < cameraX + Scenes.SegmentLength)
        {
            laid.Enqueue(segment(next++));
        }
        while (laid.Count > 0 && laid.Peek().transform.position.x + 2 * Scenes.SegmentLength < cameraX)
        {
            Destroy(laid.Dequeue());
        }
    }
}
