using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of a scene in code, as the scene file would hold them, with their fields set
/// as in the inspector. Art and sound are blank placeholders.
/// </summary>
public static class Level
{
    public static GameObject Box(string name, Vector2 position, Vector2 size, string tag = "Untagged", string layer = "Default", bool trigger = false, Transform parent = null)
    {
        var go = new GameObject(name);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.parent = parent;
        go.transform.position = position;
        go.transform.localScale = new Vector3(size.x, size.y, 1);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    public static T Ui<T>(string name) where T : MonoBehaviour
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// Built inactive, then taken out of the scene; Instantiate gives active copies.
    /// </summary>
    public static GameObject Prefab(string name, Vector2 size, bool body, bool trigger = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.localScale = new Vector3(size.x, size.y, 1);
        if (body) go.AddComponent<Rigidbody2D>();
        if (trigger) go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<SpriteRenderer>();
        Host.Prefab(go);
        return go;
    }

    public static Transform GroundCheck(GameObject unit)
    {
        var check = new GameObject(unit.name + "GroundCheck");
        check.transform.parent = unit.transform;
        check.transform.position = unit.transform.position - new Vector3(0, unit.transform.lossyScale.y / 2);
        return check.transform;
    }

    public static FadeTransition Fade()
    {
        var go = new GameObject("FadeTransition");
        Image image = go.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0);
        FadeTransition fade = go.AddComponent<FadeTransition>();
        fade.fadeImage = image;
        return fade;
    }

    public static PlayerController Hero(Vector2 position)
    {
        GameObject hero = Box("Hero", position, new Vector2(1, 1), "Player", "Player");
        hero.AddComponent<Rigidbody2D>().gravityScale = 3;
        hero.AddComponent<Animator>();
        hero.AddComponent<AudioSource>();
        Health health = hero.AddComponent<Health>();
        health.maxHp = 10;
        health.healthBar = Ui<Image>("HealthBar");
        PlayerController player = hero.AddComponent<PlayerController>();
        player.maxSpeed = 5;
        player.jumpForce = 15;
        player.groundChecks = new[] { GroundCheck(hero) };
        player.groundMask = LayerMask.GetMask("Ground");
        player.fireButton = Ui<Image>("FireButton");
        player.fireOn = new Sprite();
        player.fireOff = new Sprite();
        player.fireCount = Ui<Text>("FireCount");
        player.fireColor = Color.white;
        player.bullet = Prefab("Shot", new Vector2(0.4f, 0.4f), true).GetComponent<Rigidbody2D>();
        player.bulletIndicator = Prefab("Indicator", new Vector2(0.2f, 0.2f), true, false).transform;
        player.iceEffect = Prefab("Ice", new Vector2(0.5f, 0.5f), false, false).transform;
        player.attackClip = new AudioClip();
        return player;
    }

    public static Camera2D Camera(Transform target)
    {
        var go = new GameObject("Main Camera");
        go.transform.position = new Vector3(target.position.x, target.position.y, -10);
        go.AddComponent<Camera>();
        Camera2D camera2D = go.AddComponent<Camera2D>();
        camera2D.target = target;
        return camera2D;
    }

    /// <summary>
    /// Each pair of corners, top left then bottom right, is one sub-stage's camera bounds.
    /// </summary>
    public static GameController Controller(Camera2D camera2D, params Vector2[] corners)
    {
        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        controller.camera2D = camera2D;
        controller.scoreText = Ui<Text>("Score");
        controller.bgm = controller.gameObject.AddComponent<AudioSource>();
        controller.cameraMoveBounds = new CameraBounds[corners.Length / 2];
        for (int i = 0; i < controller.cameraMoveBounds.Length; i++)
        {
            controller.cameraMoveBounds[i] = new CameraBounds
            {
                topLeft = new GameObject("TopLeft" + i).transform,
                bottomRight = new GameObject("BottomRight" + i).transform
            };
            controller.cameraMoveBounds[i].topLeft.position = corners[2 * i];
            controller.cameraMoveBounds[i].bottomRight.position = corners[2 * i + 1];
        }
        return controller;
    }

    public static JoyStick JoyStick()
    {
        JoyStick joyStick = new GameObject("JoyStick").AddComponent<JoyStick>();
        joyStick.keyPad = new GameObject("KeyPad");
        joyStick.joyStick = new GameObject("Stick");
        var back = new GameObject("StickBack");
        back.transform.parent = joyStick.joyStick.transform;
        RectTransform rect = back.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 200);
        joyStick.StickBack = rect;
        joyStick.Stick = new GameObject("StickHandle").transform;
        joyStick.Stick.position = new Vector2(150, 150);
        return joyStick;
    }

    public static GameObject Ground(Vector2 position, Vector2 size, string tag = "Platform")
    {
        return Box("Ground", position, size, tag, "Ground");
    }

    /// <summary>
    /// A pickup sits on a child of its item, under the scene's Items object.
    /// </summary>
    public static T Pickup<T>(string name, Vector2 position) where T : MonoBehaviour
    {
        GameObject items = GameObject.Find("Items") ?? new GameObject("Items");
        var item = new GameObject(name);
        item.transform.parent = items.transform;
        item.transform.position = position;
        GameObject pickup = Box(name + "Pickup", position, new Vector2(0.5f, 0.5f), "Item", "Default", true, item.transform);
        pickup.AddComponent<AudioSource>().clip = new AudioClip();
        pickup.AddComponent<SetGrandParentToNearbyPlatform>();
        return pickup.AddComponent<T>();
    }

    public static GameObject HealthItemPrefab()
    {
        var item = new GameObject("HealthItem");
        item.SetActive(false);
        GameObject pickup = Box("HealthItemPickup", Vector2.zero, new Vector2(0.5f, 0.5f), "Item", "Default", true, item.transform);
        pickup.AddComponent<AudioSource>().clip = new AudioClip();
        pickup.AddComponent<HealthItem>();
        Host.Prefab(item);
        return item;
    }

    /// <summary>
    /// An enemy with its GroundUnit; the hero and the GameController must be built first.
    /// </summary>
    public static GroundUnit Enemy(string name, Vector2 position, float maxHp, bool body)
    {
        GameObject enemy = Box(name, position, new Vector2(1, 1), "Enemy", "Default", !body);
        if (body) enemy.AddComponent<Rigidbody2D>().gravityScale = 3;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<Health>().maxHp = maxHp;
        Transform check = GroundCheck(enemy);
        GroundUnit unit = enemy.AddComponent<GroundUnit>();
        unit.groundChecks = new[] { check };
        unit.groundMask = LayerMask.GetMask("Ground");
        return unit;
    }

    public static Knabber Knabber(Vector2 position)
    {
        GroundUnit unit = Enemy("Knabber", position, 2, true);
        unit.maxSpeed = 1.5f;
        unit.detectRadius = 6;
        unit.jumpForce = 12;
        return unit.gameObject.AddComponent<Knabber>();
    }

    public static Portal Portal(Vector2 position)
    {
        return Box("Portal", position, new Vector2(1, 2), "Portal", "Default", true).AddComponent<Portal>();
    }

    /// <summary>
    /// Stage1 in small: run right over three spores and a bullet item, past a Knabber, to the goal.
    /// </summary>
    public static void Stage1()
    {
        Fade();
        PlayerController hero = Hero(new Vector2(0, 0.5f));
        Camera2D camera2D = Camera(hero.transform);
        Controller(camera2D, new Vector2(-10, 10), new Vector2(60, -5));
        JoyStick();
        Ground(new Vector2(25, -0.5f), new Vector2(70, 1));
        Ground(new Vector2(40, 2), new Vector2(1, 4));
        for (int i = 0; i < 3; i++)
        {
            Pickup<SporeItem>("Spore", new Vector2(3 + i, 0.5f));
        }
        Pickup<BulletItem>("BulletItem", new Vector2(7, 0.5f));
        Knabber(new Vector2(20, 0.5f));
        Portal(new Vector2(30, 1)).goal = true;
    }
}
