using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays Stage1 as a player would, pressing the keypad's buttons and keys, and prints
/// what the game's classes make of it.
/// </summary>
public static class Program
{
    static int frame;
    static List<GroundUnit> enemies = new List<GroundUnit>();

    public static void Main()
    {
        Host.Scene("Stage1", Level.Stage1);
        SceneManager.LoadScene("Stage1");
        Play(0.02f);
        JoyStick joyStick = UnityEngine.Object.FindObjectOfType<JoyStick>();
        PlayerController hero = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Knabber knabber = UnityEngine.Object.FindObjectOfType<Knabber>();
        enemies.Add(knabber.GetComponent<GroundUnit>());

        Say("run right over the spores and the bullet item");
        joyStick.RightDown();
        Play(2.2f);
        joyStick.RightUp();
        Say("jump");
        joyStick.JumpDown();
        Play(1.5f);
        Say("fire at the Knabber");
        for (int i = 0; i < 4 && knabber; i++)
        {
            joyStick.FireDown();
            Play(0.8f);
        }
        Play(2.5f);
        Say("F7: score 100");
        Host.PressKey(KeyCode.F7);
        Play(0.5f);
        Say("run into the goal portal");
        joyStick.RightDown();
        while (hero && !hero.GetComponent<Animator>().GetBool("Goal") && Time.time < 25)
        {
            Play(0.1f);
        }
        Say("the hero is in the goal portal: Goal plays");
        joyStick.RightUp();
        Play(1f);
        Say("the Goal animation ends: GotoNextStage");
        hero.gameObject.SendMessage("GotoNextStage");
        while (SceneManager.GetActiveScene().name != "Stage2" && Time.time < 30)
        {
            Play(0.02f);
        }
        Play(0.02f);
    }

    static void Say(string what)
    {
        Console.WriteLine(string.Format("{0,6:F2}s  > {1}", Time.time, what));
    }

    /// <summary>
    /// Plays frame by frame, printing a line each second of game time and at each scene change.
    /// </summary>
    static void Play(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
        {
            string scene = SceneManager.GetActiveScene().name;
            Host.Run(Time.deltaTime);
            frame++;
            if (scene != SceneManager.GetActiveScene().name)
            {
                Console.WriteLine(string.Format("{0,6:F2}s  scene {1} loaded", Time.time, SceneManager.GetActiveScene().name));
            }
            if (frame % 50 == 0)
            {
                Report();
            }
        }
    }

    static void Report()
    {
        PlayerController hero = UnityEngine.Object.FindObjectOfType<PlayerController>();
        GameController controller = UnityEngine.Object.FindObjectOfType<GameController>();
        string line = string.Format("{0,6:F2}s  scene {1}", Time.time, SceneManager.GetActiveScene().name);
        if (hero)
        {
            line += string.Format("  hero {0}  HP {1:F0}%  score {2}  shots {3}  enemies {4}", hero.transform.position,
                hero.GetComponent<Health>().percent, controller.scoreText.text, hero.fireCount.text, Enemies());
        }
        Console.WriteLine(line);
    }

    static int Enemies()
    {
        return enemies.FindAll(enemy => enemy).Count;
    }
}
