/*
 * Each test builds a fresh world through Scenes.World and drives the hero with the joystick's
 * press and release calls. It advances time with Host.Run and then asserts on the hero's body,
 * animator, health and UI texts. Scenes.Build assigns hero, controller and joyStick on every load,
 * and body and animator read through hero. So a test that calls World twice sees the second
 * scene's objects after the second call. A press only takes effect after a Host.Run lets a frame
 * read it, which is why every press is followed by a run before the assertion.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>
/// The hero's jobs: running, jumping, shooting, pickups, hits, death, ice, ladders, settings and
/// the debug keys.
/// </summary>
public class HeroTests
{
    [Fact]
    public void KeypadRunsAtMaxSpeedTimesSensitivityFacingTheWayItRuns()
    {
        World();
        joyStick.RightDown();
        Host.Run(0.5f);
        // Sensitivity scales the run speed, so the expected x velocity is maxSpeed times the
        // stored sensitivity. A positive x scale is the right-facing case.
        Assert.Equal(hero.maxSpeed * DevVersion.sensitivity, body.velocity.x, 3);
        Assert.True(hero.transform.localScale.x > 0);

        // Right is still held from the first press, yet after 0.1 s of left the velocity has
        // flipped, so the later press wins.
        joyStick.LeftDown();
        Host.Run(0.1f);
        // No frame runs between LeftUp and the asserts, so they still read the velocity and scale
        // set while left was held.
        joyStick.LeftUp();
        Assert.Equal(-hero.maxSpeed * DevVersion.sensitivity, body.velocity.x, 3);
        Assert.True(hero.transform.localScale.x < 0);
    }

    [Fact]
    public void JumpsOnTheGroundOnceMoreInTheAirAndAgainAfterLanding()
    {
        World();
        joyStick.JumpDown();
        Host.Run(0.3f);
        // The hero starts at y = 0.5, so rising above 1 after 0.3 s shows the ground jump took
        // effect.
        Assert.True(hero.transform.position.y > 1);

        joyStick.JumpDown();
        Host.Run(0.02f);
        // The air jump sets vertical velocity to exactly jumpForce rather than adding to it.
        Assert.Equal(hero.jumpForce, body.velocity.y, 3);
        joyStick.JumpDown();
        Host.Run(0.02f);
        // A third press in the air gives no new jump; 0.02 s of gravity has already taken velocity
        // below jumpForce.
        Assert.True(body.velocity.y < hero.jumpForce);

        // Three seconds is enough to land, and landing gives the jumps back, so the next press
        // again yields jumpForce.
        Host.Run(3f);
        Assert.True(hero.grounded);
        joyStick.JumpDown();
        Host.Run(0.02f);
        Assert.Equal(hero.jumpForce, body.velocity.y, 3);
    }

    [Fact]
    public void FireSpendsAShotThatHurtsTheFirstLiveEnemyAndStopsAtPlatforms()
    {
        GroundUnit target = null;
        World(() =>
        {
            // The pickup sits on the spawn point and is collected in the first frames, giving five
            // shots.
            Level.Pickup<BulletItem>("BulletItem", new Vector2(0, 0.5f));
            // The target has health 2 and stands at x = 3, to the right of the hero, who faces
            // right at the start.
            target = Level.Enemy("Target", new Vector2(3, 2), 2, false);
            // Scaled to four units tall, so it spans the shot's height.
            target.transform.localScale = new Vector3(1, 4, 1);
            // A block at x = -3 sits on the other side, for the shot fired left.
            Level.Ground(new Vector2(-3, 2), new Vector2(1, 4));
        });
        Host.Run(0.1f);
        joyStick.FireDown();
        Host.Run(0.02f);
        // One shot spent: five becomes four.
        Assert.Equal("4", hero.fireCount.text);
        Host.Run(1f);
        // A single hit leaves the target at half health, and the bullet is gone once it has hit.
        Assert.Equal(50, target.GetComponent<Health>().percent, 3);
        Assert.Null(Object.FindObjectOfType<JumpingBullet>());

        // A 0.04 s left press only turns the hero, so the next shot heads for the block at x = -3.
        joyStick.LeftDown();
        Host.Run(0.04f);
        joyStick.LeftUp();
        joyStick.FireDown();
        Host.Run(0.02f);
        Assert.NotNull(Object.FindObjectOfType<JumpingBullet>());
        Host.Run(1f);
        // The shot exists just after firing and is gone within a second, stopped by the block.
        Assert.Null(Object.FindObjectOfType<JumpingBullet>());

        // Two shots are already spent, so three more take five down to zero. The button then shows
        // the fireOff sprite.
        for (int i = 0; i < 3; i++)
        {
            joyStick.FireDown();
            Host.Run(0.04f);
        }
        Assert.Equal("0", hero.fireCount.text);
        Assert.Same(hero.fireOff, hero.fireButton.sprite);
    }

    [Fact]
    public void BulletItemAddsFiveShotsOrbitingTheHeroAndIsRemoved()
    {
        BulletItem item = null;
        AudioClip clip = null;
        // The clip is read while the item exists, because collecting the item destroys it.
        World(() => clip = (item = Level.Pickup<BulletItem>("BulletItem", new Vector2(0, 0.5f))).GetComponent<AudioSource>().clip);
        Host.Run(0.1f);
        Assert.Equal("5", hero.fireCount.text);
        Assert.Same(hero.fireOn, hero.fireButton.sprite);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(item == null);
        // The sound plays through the "One shot audio" object, which outlives the destroyed item.
        Assert.Same(clip, oneShotClip);
        Transform indicator = GameObject.Find("Indicator").transform;
        // The indicator circles the hero at a distance of 1.
        Assert.Equal(1, Vector2.Distance(indicator.position, hero.transform.position), 2);
    }

    [Fact]
    public void HealthItemHealsSeventyPercentNeverPastMaxAndTheBarEases()
    {
        World();
        // Eight damage with no knockback. After 1.5 s the bar eases down to 0.2, which makes full
        // health 10.
        hero.health.TakeDamage(hero.transform, 8, 0);
        Host.Run(1.5f);
        Assert.Equal(0.2f, hero.health.healthBar.fillAmount, 2);

        HealthItem item = Level.Pickup<HealthItem>("HealthItem", new Vector2(0, 0.5f));
        Host.Run(0.1f);
        // Healing 70 percent takes 20 to 90.
        Assert.Equal(90, hero.health.percent, 3);
        Assert.True(item == null);
        // Only 0.1 s after pickup the bar is between its old 0.2 and new 0.9 values, so it eases
        // rather than jumps.
        Assert.InRange(hero.health.healthBar.fillAmount, 0.3f, 0.85f);
        Host.Run(1.5f);
        Assert.Equal(0.9f, hero.health.healthBar.fillAmount, 2);

        Level.Pickup<HealthItem>("HealthItem", new Vector2(0, 0.5f));
        Host.Run(0.1f);
        // A second item at 90 would reach 160, but health stops at 100.
        Assert.Equal(100, hero.health.percent, 3);
    }

    [Fact]
    public void HitsKnockBackBlinkOneSecondAndKillAtZero()
    {
        World();
        Transform attacker = new GameObject("Attacker").transform;
        attacker.position = new Vector2(2, 0.5f);
        // The attacker is two units to the right, so knockback sends the hero left and up at once.
        hero.health.TakeDamage(attacker, 1, 1);
        Assert.True(body.velocity.x < 0 && body.velocity.y > 0);
        Assert.True(hero.health.isInvincible);
        Host.Run(0.5f);
        // This second hit falls inside the invincible second and is ignored; only the first point
        // counts, leaving 90.
        hero.health.TakeDamage(attacker, 1, 1);
        Assert.Equal(90, hero.health.percent, 3);

        // 0.5 + 0.6 s is past the one second of invincibility, so the next hit lands.
        Host.Run(0.6f);
        Assert.False(hero.health.isInvincible);
        // Nine damage takes the remaining 9 to zero.
        hero.health.TakeDamage(attacker, 9, 1);
        Assert.True(hero.health.isDead);
        Assert.True(animator.GetBool("Dead"));
    }

    [Fact]
    public void DeathLoadsGameOverThroughTheFadeWhichRetriesStage2()
    {
        // The GameOver scene loads LoadSceneAfterSeconds.nextScene after one second.
        Host.Scene("GameOver", () => new GameObject("GameOver").AddComponent<LoadSceneAfterSeconds>().seconds = 1);
        World(null, "Stage2");
        hero.health.TakeDamage(hero.transform, 10, 0);
        // Half a second after death the stage is still active. By 2.6 s the death and fade have
        // led to GameOver.
        Host.Run(0.5f);
        Assert.Equal("Stage2", SceneManager.GetActiveScene().name);
        Host.Run(2.1f);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        Assert.Equal("Stage2", LoadSceneAfterSeconds.nextScene);
        Host.Run(2.5f);
        Assert.Equal("Stage2", SceneManager.GetActiveScene().name);
        // The Stage2 load rebuilt the world, so hero here is the new, living hero.
        Assert.False(hero.health.isDead);
    }

    [Fact]
    public void IceMakesTheHeroSlideAtFullSpeedLeavingIce()
    {
        // A 20-wide sliding platform lies over the ground under the spawn point.
        World(() => Level.Ground(new Vector2(0, 0.1f), new Vector2(20, 0.2f), "SlidingPlatform"));
        Host.Run(0.5f);
        // With no input at all the hero slides at full maxSpeed, and an object named Ice has
        // appeared.
        Assert.True(hero.sliding);
        Assert.Equal(hero.maxSpeed, body.velocity.x, 3);
        Assert.NotNull(GameObject.Find("Ice"));
    }

    [Fact]
    public void LadderAttachesClimbsThroughPlatformsAndJumpingLetsGo()
    {
        System.Action ladderScene = () =>
        {
            var root = new GameObject("LadderRoot");
            // The ladder box is six units tall, centred at y = 3, and a four-wide platform crosses
            // it at the same height.
            GameObject go = Level.Box("Ladder", new Vector2(0, 3), new Vector2(1, 6), "Ladder", "Default", true, root.transform);
            Ladder ladder = go.AddComponent<Ladder>();
            // The ladder's check area must be pointed at its Ladder component.
            go.GetComponent<LadderCheckArea>().ladder = ladder;
            Level.Ground(new Vector2(0, 3), new Vector2(4, 1));
        };
        World(ladderScene);
        joyStick.TopDown();
        Host.Run(1f);
        // One second holding up climbs through the platform at y = 3 to above 4, with gravity off
        // while on the ladder.
        Assert.True(hero.climbingLadder);
        Assert.Equal(0, body.gravityScale);
        Assert.True(hero.transform.position.y > 4);

        joyStick.TopUp();
        Host.Run(0.02f);
        // Releasing up halts the climb animation by setting its speed to zero rather than leaving
        // the ladder.
        Assert.Equal(0, animator.speed);
        // Jumping lets go of the ladder, which restores both gravity and animation speed.
        joyStick.JumpDown();
        Host.Run(0.02f);
        Assert.False(hero.climbingLadder);
        Assert.Equal(1, body.gravityScale);
        Assert.Equal(1, animator.speed);

        // Dying while still on the ladder still plays the death through to GameOver.
        Host.Scene("GameOver", () => { });
        // A second fresh scene reuses the ladder setup to check death while the hero is attached.
        World(ladderScene);
        joyStick.TopDown();
        Host.Run(0.5f);
        joyStick.TopUp();
        Host.Run(0.02f);
        hero.health.TakeDamage(hero.transform, 10, 0);
        Host.Run(3f);
        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsSaveSensitivityAndSetJoystickAndDevMode()
    {
        DevVersion dev = null;
        // A Settings scene with a DevVersion wired to its two toggles, the slider and the slider's
        // label.
        Load("Settings", () =>
        {
            dev = new GameObject("Settings").AddComponent<DevVersion>();
            dev.toggleDev = Level.Ui<Toggle>("DevMode");
            dev.toggleJoystick = Level.Ui<Toggle>("JoystickMode");
            dev.slider = Level.Ui<Slider>("Sensitivity");
            dev.sliderText = Level.Ui<Text>("SensitivityText");
        });
        // Both the toggles' isOn and their handlers are set, as a click would do.
        dev.toggleDev.isOn = dev.toggleJoystick.isOn = true;
        dev.OnToggleDevMode(true);
        dev.OnToggleJoystickMode(true);
        // A slider value of 0.5 is expected to show as 0.75 and be saved as the sensitivity.
        dev.OnSlider(0.5f);
        Assert.Equal("0.75", dev.sliderText.text);
        // The finally switches both modes off again so the tests after this one do not start in
        // dev or joystick mode.
        try
        {
            World();
            Assert.Equal(0.75f, PlayerPrefs.GetFloat("sensitivity"));
            Assert.False(joyStick.keyPad.activeSelf);
            Assert.True(joyStick.joyStick.activeSelf);
            // Dev mode gives invincibility, a full score of 100 and ten shots.
            Assert.True(hero.health.isInvincible);
            Assert.Equal("100 / 100", controller.scoreText.text);
            Assert.Equal("10", hero.fireCount.text);

            // A drag 50 pixels right of its start moves the hero right at maxSpeed times the saved
            // 0.75.
            joyStick.BeginDrag(new PointerEventData { position = new Vector2(150, 150) });
            joyStick.Drag(new PointerEventData { position = new Vector2(200, 150) });
            Host.Run(0.1f);
            joyStick.EndDrag();
            Assert.Equal(hero.maxSpeed * 0.75f, body.velocity.x, 3);
        }
        finally
        {
            dev.toggleDev.isOn = dev.toggleJoystick.isOn = false;
            dev.OnToggleDevMode(false);
            dev.OnToggleJoystickMode(false);
        }
    }

    [Fact]
    public void DebugKeysReloadToggleInvincibilityAndFillTheScore()
    {
        World();
        // The first hero is kept so the reload can be seen by its destruction.
        PlayerController first = hero;
        Host.PressKey(KeyCode.F6);
        Host.Run(0.02f);
        Assert.True(hero.health.isInvincible);
        Host.PressKey(KeyCode.F7);
        Host.Run(0.02f);
        Assert.Equal("100 / 100", controller.scoreText.text);
        Host.PressKey(KeyCode.F5);
        Host.Run(0.04f);
        // F5 reloaded the scene: the old hero is destroyed, and the new one starts without F6's
        // invincibility.
        Assert.True(first == null);
        Assert.False(hero.health.isInvincible);
    }
}
