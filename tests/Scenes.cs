using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds test scenes with the example's builders and plays them as the game's start does.
/// </summary>
static class Scenes
{
    public static PlayerController hero;
    public static GameController controller;
    public static JoyStick joyStick;

    public static Rigidbody2D body { get { return hero.GetComponent<Rigidbody2D>(); } }
    public static Animator animator { get { return hero.GetComponent<Animator>(); } }
    public static AudioClip oneShotClip { get { return GameObject.Find("One shot audio").GetComponent<AudioSource>().clip; } }

    /// <summary>
    /// The hero at (0, 0.5) on wide ground, with camera, GameController, keypad and fade; then
    /// what more builds. Each pair of corners is one sub-stage's camera bounds.
    /// </summary>
    public static Action Build(Action more = null, Vector2[] corners = null)
    {
        return () =>
        {
            Level.Fade();
            hero = Level.Hero(new Vector2(0, 0.5f));
            controller = Level.Controller(Level.Camera(hero.transform), corners ?? new[] { new Vector2(-30, 20), new Vector2(30, -10) });
            joyStick = Level.JoyStick();
            joyStick.RightUp();
            joyStick.TopUp();
            Level.Ground(new Vector2(0, -0.5f), new Vector2(60, 1));
            if (more != null) more();
        };
    }

    public static void World(Action more = null, string name = "Test", Vector2[] corners = null)
    {
        Load(name, Build(more, corners));
    }

    /// <summary>
    /// Loads the scene as LoadScene does, then plays the frame in which its objects start.
    /// </summary>
    public static void Load(string name, Action build)
    {
        Host.Scene(name, build);
        SceneManager.LoadScene(name);
        Host.Run(0.04f);
    }

    public static Yeti Yeti(Vector2 position)
    {
        Level.Ground(new Vector2(40, 5), new Vector2(4, 0.5f)).name = "PlatformFinal";
        GroundUnit unit = Level.Enemy("Yeti", position, 10, true);
        unit.detectRadius = 6;
        unit.maxSpeed = 3;
        unit.jumpForce = 10;
        var snow = new GameObject("Snow").AddComponent<ParticleSystem>();
        snow.transform.parent = unit.transform;
        Yeti yeti = unit.gameObject.AddComponent<Yeti>();
        yeti.snow = snow;
        return yeti;
    }

    public static MovingPlatform MovingPlatform(Vector2 from, Vector2 to)
    {
        MovingPlatform mover = new GameObject("MovingPlatform").AddComponent<MovingPlatform>();
        mover.platform = Level.Ground(from, new Vector2(3, 0.5f), "MovingPlatform").transform;
        mover.platform.parent = mover.transform;
        mover.points = new[] { new GameObject("From").transform, new GameObject("To").transform };
        mover.points[0].position = from;
        mover.points[1].position = to;
        mover.moveSpeed = 2;
        return mover;
    }
}
