using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine host's part: runs the game's scenes at 50 frames a second, turns keys into taps and
/// button presses, and prints what the screen would show.
/// </summary>
public static class Program
{
    static bool loading = true, dialogShown;
    static readonly HashSet<Object> messagesSeen = new HashSet<Object>();

    public static void Main()
    {
        Scenes.Register();
        ConcurrentQueue<char> keys = new ConcurrentQueue<char>();
        new Thread(() =>
        {
            for (int c; (c = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar) >= 0;)
            {
                keys.Enqueue(char.ToLowerInvariant((char)c));
            }
        }) { IsBackground = true }.Start();
        Engine.Reported += Console.WriteLine;
        Console.WriteLine("Keys: Space tap/jump, S start, T tutorial toggle, P pause/continue, R restart, M menu, Q quit");
        Engine.Open("StartScreen");

        Stopwatch clock = Stopwatch.StartNew();
        int holdFrames = 0;
        for (long frame = 1; ; frame++)
        {
            while (keys.TryDequeue(out char key))
            {
                if (key == 'q')
                {
                    return;
                }
                if (key == ' ')
                {
                    // Held while the key repeats.
                    if (holdFrames == 0)
                    {
                        Engine.Press("Fire1");
                    }
                    holdFrames = 10;
                }
                else
                {
                    OnKey(key);
                }
            }
            if (holdFrames > 0 && --holdFrames == 0)
            {
                Engine.Release("Fire1");
            }
            Engine.Frame();
            Show(frame);
            long wait = frame * 20 - clock.ElapsedMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep((int)wait);
            }
        }
    }

    // The buttons a player would press on the screen, clicked through the scene's event system.
    static void OnKey(char key)
    {
        GameManager manager = GameManager.instance;
        if (Application.loadedLevelName == "Menu")
        {
            TutorialControls controls = Object.FindObjectsOfType<TutorialControls>()[0];
            Toggle toggle = controls.GetComponent<Toggle>();
            if (key == 's')
            {
                EventSystem.current.Click(controls.StartGame);
            }
            else if (key == 't')
            {
                EventSystem.current.Click(() =>
                {
                    toggle.isOn = !toggle.isOn;
                    controls.ToggleTutorial();
                    MenuLine();
                });
            }
        }
        else if (Application.loadedLevelName == "CowBoyKlaus")
        {
            bool dialogOpen = manager.restartDialog.activeSelf || manager.pausePanel.activeSelf;
            if (key == 'p' && !Runner2DPlayerController.instance.gameOver)
            {
                EventSystem.current.Click(manager.paused ? manager.ContinueGame : manager.OpenPauseMenu);
            }
            else if (key == 'r' && dialogOpen)
            {
                EventSystem.current.Click(manager.RestartGame);
            }
            else if (key == 'm' && dialogOpen)
            {
                EventSystem.current.Click(manager.ExitToMenu);
            }
        }
    }

    static void MenuLine()
    {
        Text highscore = GameObject.Find("HighscoreLabel").GetComponent<Text>();
        bool tutorial = GameObject.Find("tgl_Tutorial").GetComponent<Toggle>().isOn;
        Console.WriteLine($"Menu: highscore {highscore.text}, tutorial [{(tutorial ? "x" : " ")}] (S start, T toggle, Q quit)");
    }

    static void Show(long frame)
    {
        // A scene is shown once its first frame has run.
        if (Application.isLoadingLevel)
        {
            loading = true;
            return;
        }
        string scene = Application.loadedLevelName;
        if (loading)
        {
            loading = dialogShown = false;
            Console.WriteLine("== scene " + scene);
            if (scene == "Menu")
            {
                MenuLine();
            }
        }
        if (scene != "CowBoyKlaus")
        {
            return;
        }
        foreach (AnimatedPopUpDestroyAutomatic message in Object.FindObjectsOfType<AnimatedPopUpDestroyAutomatic>().Where(messagesSeen.Add))
        {
            Console.WriteLine("message: " + message.GetComponent<Text>().text);
        }
        Runner2DPlayerController player = Runner2DPlayerController.instance;
        GameManager manager = GameManager.instance;
        if (manager.restartDialog.activeSelf && !dialogShown)
        {
            dialogShown = true;
            Console.WriteLine($"Game over: coins {player.coinsLabel.text}, highscore {PlayerPrefs.GetInt("Highscore")}. R restart, M menu");
        }
        if (frame % 25 == 0)
        {
            Vector3 p = player.transform.position;
            float pursuer = p.x - ChaseCharacter.instance.transform.position.x;
            bool day = Object.FindObjectsOfType<NightBlend>()[0].anim.GetBool("daytime");
            Console.WriteLine($"x {p.x,6:F1} y {p.y,5:F1} speed {player.speed,4:F1} | coins {player.coinsLabel.text} lives {player.colsLabel.text}"
                + $" power-up {(player.pwrUpLabel.enabled ? player.pwrUpLabel.text : "-")} | pursuer {pursuer:F1} behind | {(day ? "day" : "night")}"
                + (manager.paused ? " | PAUSED" : ""));
        }
    }
}
