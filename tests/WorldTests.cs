/*
 * Each test builds a world with the Scenes helpers, adds the hazard, enemy, portal or platform
 * under test, runs time with Host.Run, and asserts on health percentages, positions, scene names
 * and component state. Animation events such as Attack, Stamp, Attack_End and GotoNextStage are
 * sent by hand with SendMessage, so each test decides exactly when they land. Some tests call
 * World twice; the static hero and controller then refer to the second scene. The Canon and
 * MovingPlatform helpers build the parts that several tests share.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

/// <summary>
/// Hazards, enemies, the boss, portals, the camera and the level's moving parts.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// Builds a canon at x = 6, six units right of the hero, that fires every second. Its
    /// projectile is a gravity-free CanonBullet prefab, and facingRight picks the direction.
    /// </summary>
    static void Canon(bool facingRight)
    {
        GameObject go = Level.Box("Canon", new Vector2(6, 0.5f), new Vector2(1, 1));
        go.AddComponent<AudioSource>();
        Canon canon = go.AddComponent<Canon>();
        canon.shootingDelay = 1;
        canon.facingRight = facingRight;
        GameObject bullet = Level.Prefab("CanonBullet", new Vector2(0.4f, 0.4f), true);
        bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
        bullet.AddComponent<CanonBullet>();
        canon.bullet = bullet.GetComponent<Rigidbody2D>();
    }

    [Fact]
    public void SporeAddsOneToTheScoreTextAndIsRemoved()
    {
        SporeItem spore = null;
        AudioClip clip = null;
        World(() => clip = (spore = Level.Pickup<SporeItem>("Spore", new Vector2(0, 0.5f))).GetComponent<AudioSource>().clip);
        Host.Run(0.1f);
        // The score text shows the score out of 100, and the spore is destroyed after its sound is
        // handed to the one-shot object.
        Assert.Equal("1 / 100", controller.scoreText.text);
        Assert.True(spore == null);
        Assert.Same(clip, oneShotClip);
    }

    [Fact]
    public void SpikesHurtOnContact()
    {
        World(() => Level.Ground(new Vector2(0, 0.1f), new Vector2(2, 0.2f), "Spike").AddComponent<Spike>());
        Host.Run(0.1f);
        // One spike contact costs a third of health, leaving about 66.66 percent, compared to one
        // decimal.
        Assert.Equal(66.66f, hero.health.percent, 1);
    }

    [Fact]
    public void DeadZoneKillsAndFreezes()
    {
        World(() => Level.Box("DeadZone", new Vector2(0, 0.5f), new Vector2(4, 2), "Untagged", "Default", true).AddComponent<DeadZone>());
        Host.Run(0.1f);
        // The dead zone kills the hero and freezes the body: gravity off and no vertical speed.
        Assert.True(hero.health.isDead);
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(0, body.velocity.y);
    }

    [Fact]
    public void IcicleDropsOnTheHeroHurtsThirtyPercentAndShatters()
    {
        GameObject icicle = null;
        World(() =>
        {
            icicle = new GameObject("Icicle");
            // The icicle hangs five units above the hero with gravity off. The DropIcicle on its
            // trigger tip is what lets it fall.
            icicle.transform.position = new Vector2(0, 5);
            icicle.AddComponent<Rigidbody2D>().gravityScale = 0;
            GameObject tip = Level.Box("IcicleTip", new Vector2(0, 5), new Vector2(0.5f, 1), "Untagged", "Default", true, icicle.transform);
            tip.AddComponent<AudioSource>().clip = new AudioClip();
            tip.AddComponent<DropIcicle>();
        });
        AudioClip clip = GameObject.Find("IcicleTip").GetComponent<AudioSource>().clip;
        Host.Run(1.2f);
        // The icicle's hit costs 30 percent, 100 to 70. It then destroys the whole icicle and
        // plays its clip as a one-shot.
        Assert.Equal(70, hero.health.percent, 3);
        Assert.True(icicle == null);
        Assert.Same(clip, oneShotClip);
    }

    [Fact]
    public void CanonFiresEveryDelayBulletsThatHurtAndBreakOnPlatforms()
    {
        World(() => Canon(false));
        // The canon faces left toward the hero. No bullet has arrived by 1.5 s, but one has hit
        // for 30 percent by 2 s.
        Host.Run(1.5f);
        Assert.Equal(100, hero.health.percent, 3);
        Host.Run(0.5f);
        Assert.Equal(70, hero.health.percent, 3);

        World(() =>
        {
            Canon(true);
            // The canon now faces right, with a two-high block at x = 8 in the bullet's path. The
            // bullet exists just after the first shot and is broken 0.3 s later.
            Level.Ground(new Vector2(8, 1), new Vector2(1, 2));
        });
        Host.Run(1.04f);
        Assert.NotNull(Object.FindObjectOfType<CanonBullet>());
        Host.Run(0.3f);
        Assert.Null(Object.FindObjectOfType<CanonBullet>());
    }

    [Fact]
    public void ParticleSprayHurtsForEachParticleInside()
    {
        ParticleSystem spray = null;
        World(() =>
        {
            spray = new GameObject("Spray").AddComponent<ParticleSystem>();
            spray.transform.position = new Vector2(-3, 0.5f);
            // Each particle inside the hero does 0.01 damage.
            spray.gameObject.AddComponent<AttackWithParticle>().damage = 0.01f;
        });
        // The hero's collider is registered in the trigger module so particles entering it are
        // reported.
        spray.trigger.SetCollider(0, hero.GetComponent<Collider2D>());
        spray.Play();
        Host.Run(0.5f);
        // Nothing has reached the hero at 0.5 s. By 1 s the loss is between 1 and 50 percent, an
        // amount that depends on how many particles are inside.
        Assert.Equal(100, hero.health.percent, 3);
        Host.Run(0.5f);
        Assert.InRange(hero.health.percent, 50, 99);
    }

    [Fact]
    public void KnabberChasesJumpsAfterAndHurtsTheHero()
    {
        Knabber knabber = null;
        World(() =>
        {
            // The hero stands on a block two units high, above the ground the Knabber starts on.
            Level.Ground(new Vector2(0, 1), new Vector2(2, 2));
            hero.transform.position = new Vector2(0, 2.5f);
            knabber = Level.Knabber(new Vector2(5, 0.5f));
        });
        float top = 0;
        // Steps in 0.02 s frames for up to 4 s, stopping at the first damage, while tracking the
        // Knabber's highest y.
        for (int i = 0; i < 200 && hero.health.percent == 100; i++)
        {
            Host.Run(0.02f);
            top = System.Math.Max(top, knabber.transform.position.y);
        }
        // A top above 1.5 shows the Knabber jumped. One hit costs 10 percent.
        Assert.True(top > 1.5f);
        Assert.True(knabber.transform.position.x < 2);
        Assert.Equal(90, hero.health.percent, 3);
    }

    [Fact]
    public void FlyingMonsterRoamsChasesWhenNearOrMadAndHurts()
    {
        FlyingMonster monster = null;
        GroundUnit unit = null;
        World(() =>
        {
            unit = Level.Enemy("Flyer", new Vector2(5, 3), 2, false);
            unit.maxSpeed = 3;
            unit.detectRadius = 3;
            monster = unit.gameObject.AddComponent<FlyingMonster>();
        });
        // The hero at (0, 0.5) is about 5.8 units away, outside the radius of 3, so the monster
        // only roams.
        Vector3 start = monster.transform.position;
        Host.Run(1f);
        Assert.NotEqual(start, monster.transform.position);
        Assert.InRange(Vector2.Distance(start, monster.transform.position), 0.01f, 1.5f);
        Assert.Equal(100, hero.health.percent, 3);

        // Any hit makes it mad and multiplies maxSpeed by 1.7, from 3 to 5.1, so it chases the
        // hero from outside its radius.
        monster.GetComponent<Health>().TakeDamage(hero.transform, 0.5f);
        Assert.True(monster.mad);
        Assert.Equal(3 * 1.7f, unit.maxSpeed, 3);
        Host.Run(1.5f);
        Assert.Equal(90, hero.health.percent, 3);
        // Within 3.1 s of the hit the madness ends and maxSpeed returns to 3.
        Host.Run(1.6f);
        Assert.False(monster.mad);
        Assert.Equal(3, unit.maxSpeed, 3);
    }

    [Fact]
    public void DeadEnemyPlaysDeadDropsItsItemAndGoesWhileOffScreenEnemiesStayStill()
    {
        Knabber knabber = null, far = null;
        World(() =>
        {
            knabber = Level.Knabber(new Vector2(5, 0.5f));
            // The near Knabber carries a health item to drop on death.
            knabber.GetComponent<GroundUnit>().dropHealthItem = true;
            knabber.GetComponent<GroundUnit>().healthItem = Level.HealthItemPrefab().transform;
            far = Level.Knabber(new Vector2(15, 0.5f));
            // The far one at x = 15 has a radius of 20 that covers the hero, yet stays put while
            // off screen.
            far.GetComponent<GroundUnit>().detectRadius = 20;
        });
        // Two damage kills it at once: Dead is set and the item appears at its x.
        knabber.GetComponent<Health>().TakeDamage(hero.transform, 2, 0);
        Assert.True(knabber.GetComponent<Animator>().GetBool("Dead"));
        Assert.Equal(knabber.transform.position.x, Object.FindObjectOfType<HealthItem>().transform.position.x, 3);
        // The body is removed between 1.9 and 2.1 s after death.
        Host.Run(1.9f);
        Assert.False(knabber == null);
        Host.Run(0.2f);
        Assert.True(knabber == null);
        Assert.Equal(15, far.transform.position.x, 3);
    }

    [Fact]
    public void YetiChasesPlaysItsPatternsAndItsDeathEndsTheStage()
    {
        Yeti yeti = null;
        World(() =>
        {
            Level.Ground(new Vector2(6, 2), new Vector2(2, 1));
            yeti = Yeti(new Vector2(6, 3));
            // A radius of 0.5 keeps the hero out of range, so the Yeti only roams.
            yeti.GetComponent<GroundUnit>().detectRadius = 0.5f;
        });
        Host.Run(2f);
        // It roams 5 to the left, off its ledge, and lands on the ground below.
        Assert.Equal(1, yeti.transform.position.x, 0);
        Assert.Equal(0.5f, yeti.transform.position.y, 2);

        // The second world puts the Yeti on the ground at x = 5, where its radius of 6 reaches the
        // hero.
        World(() => yeti = Yeti(new Vector2(5, 0.5f)));
        Animator yetiAnimator = yeti.GetComponent<Animator>();
        Host.Run(2f);
        Assert.True(yetiAnimator.GetBool("Attack"));
        // The Attack event hits the hero for 10 percent.
        yeti.gameObject.SendMessage("Attack");
        Assert.Equal(90, hero.health.percent, 3);

        // After the second Attack_End the Yeti is rising, and 1.5 s later Stamp is set.
        yeti.gameObject.SendMessage("Attack_End");
        Host.Run(0.04f);
        yeti.gameObject.SendMessage("Attack_End");
        Host.Run(0.04f);
        Assert.True(yeti.GetComponent<Rigidbody2D>().velocity.y > 0);
        Host.Run(1.5f);
        Assert.True(yetiAnimator.GetBool("Stamp"));
        yeti.gameObject.SendMessage("Stamp");
        // Stamp shakes the camera and throws the hero upward.
        Assert.True(controller.camera2D.shakeDuration > 0);
        Assert.True(body.velocity.y > 0);

        // Six damage takes the Yeti below half. Its later patterns are then Kick and Blow, each
        // reached through an Attack_End.
        yeti.GetComponent<Health>().TakeDamage(hero.transform, 6, 0);
        yeti.gameObject.SendMessage("Stamp_End");
        Host.Run(1.5f);
        yeti.gameObject.SendMessage("Attack_End");
        Host.Run(0.04f);
        Assert.True(yetiAnimator.GetBool("Kick"));
        yeti.gameObject.SendMessage("Attack_End");
        Host.Run(0.04f);
        Assert.True(yetiAnimator.GetBool("Blow"));
        // StartBlow and EndBlow start and stop the snow particles.
        yeti.gameObject.SendMessage("StartBlow");
        Assert.True(yeti.snow.isPlaying);
        yeti.gameObject.SendMessage("EndBlow");
        Assert.False(yeti.snow.isPlaying);

        // Its remaining health gone, the boss's death marks the stage ended on the controller.
        yeti.GetComponent<Health>().TakeDamage(hero.transform, 10, 0);
        Assert.True(controller.end);
    }

    [Fact]
    public void PortalMovesTheHeroToItsPairWhichIgnoresItUntilItStepsOff()
    {
        Portal a = null, b = null;
        World(() =>
        {
            a = Level.Portal(new Vector2(3, 1));
            b = Level.Portal(new Vector2(20, 1));
            a.connectedTo = b.transform;
            b.connectedTo = a.transform;
            a.changeSubStage = true;
            a.subStage = 2;
        }, "Test", new[] { new Vector2(-30, 20), new Vector2(10, -10), new Vector2(15, 20), new Vector2(45, -10) });
        joyStick.RightDown();
        Host.Run(0.6f);
        // Walking right reaches a and lands the hero near b at 20. The camera takes the second
        // sub-stage's bounds, and a is kept as previousPortal.
        Assert.InRange(hero.transform.position.x, 19.5f, 21);
        Assert.Same(a.transform, hero.previousPortal);
        Assert.Same(controller.cameraMoveBounds[1].topLeft, controller.camera2D.topLeft);
        Host.Run(0.5f);
        joyStick.RightUp();
        Assert.True(hero.transform.position.x > 21);
        // Past x = 21 the hero has stepped off b and previousPortal is cleared.
        Assert.Null(hero.previousPortal);
    }

    [Fact]
    public void BossPortalMovesTheHeroOnlyAtScore100AndSwapsTheMusic()
    {
        Portal boss = null;
        World(() =>
        {
            boss = Level.Portal(new Vector2(3, 1));
            boss.bossPortal = true;
            boss.connectedTo = new GameObject("Arena").transform;
            boss.connectedTo.position = new Vector2(10, 0.5f);
            boss.bossBgm = boss.gameObject.AddComponent<AudioSource>();
        });
        AudioSource stageBgm = controller.bgm;
        stageBgm.Play();
        joyStick.RightDown();
        // Without a score of 100 the boss portal does nothing; the hero walks through x = 3 and
        // ends between 4 and 6.
        Host.Run(1.2f);
        joyStick.RightUp();
        Assert.InRange(hero.transform.position.x, 4, 6);

        // With the score filled, walking back left onto the portal moves the hero to the arena at
        // x = 10. It also stops the stage music and makes the boss music the controller's bgm.
        Host.PressKey(KeyCode.F7);
        joyStick.LeftDown();
        Host.Run(0.5f);
        joyStick.LeftUp();
        Assert.InRange(hero.transform.position.x, 8, 10);
        Assert.Same(boss.bossBgm, controller.bgm);
        Assert.True(boss.bossBgm.isPlaying);
        Assert.False(stageBgm.isPlaying);
    }

    [Fact]
    public void GoalAtScore100PlaysGoalStopsMusicAndLeadsToTheNextStage()
    {
        // Stage2 is registered so GotoNextStage has a scene to load from Stage1; from Stage2 the
        // next is ToBeContinued.
        Host.Scene("Stage2", Build());
        World(() => Level.Portal(new Vector2(3, 1)).goal = true, "Stage1");
        controller.bgm.Play();
        Host.PressKey(KeyCode.F7);
        joyStick.RightDown();
        Host.Run(0.6f);
        joyStick.RightUp();
        // Reaching the goal at score 100 sets Goal and stops the music.
        Assert.True(animator.GetBool("Goal"));
        Assert.False(controller.bgm.isPlaying);

        // GotoNextStage is sent by hand, each time followed by a second for the load.
        hero.gameObject.SendMessage("GotoNextStage");
        Host.Run(1f);
        Assert.Equal("Stage2", SceneManager.GetActiveScene().name);
        hero.gameObject.SendMessage("GotoNextStage");
        Host.Run(1f);
        Assert.Equal("ToBeContinued", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FinalPortalFadesAwayOnceTheBossIsDeadAndFreezesTheHeroInGoal()
    {
        Yeti yeti = null;
        Portal final = null;
        World(() =>
        {
            yeti = Yeti(new Vector2(20, 0.5f));
            final = Level.Portal(new Vector2(3, 1));
            // A portal that is both goal and boss portal; the Yeti at x = 20 is killed before the
            // hero walks in.
            final.goal = final.bossPortal = true;
        });
        yeti.GetComponent<Health>().TakeDamage(hero.transform, 10, 0);
        joyStick.RightDown();
        Host.Run(0.6f);
        joyStick.RightUp();
        Assert.True(animator.GetBool("Goal"));
        // In the goal the hero is invincible and frozen: no gravity and zero velocity.
        Assert.True(hero.health.isInvincible);
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.False(final == null);
        // The portal is still there at once, and is destroyed within a further 1.1 s.
        Host.Run(1.1f);
        Assert.True(final == null);
    }

    [Fact]
    public void CameraFollowsSmoothlyShakesAndStaysInTheHerosSubStage()
    {
        // The bounds are x from -60 to -30 and from -30 to 10, so the hero at 0 starts in the
        // second.
        World(null, "Test", new[] { new Vector2(-60, 20), new Vector2(-30, -10), new Vector2(-30, 20), new Vector2(10, -10) });
        Camera2D camera2D = controller.camera2D;
        Assert.Same(controller.cameraMoveBounds[1].topLeft, camera2D.topLeft);
        joyStick.RightDown();
        Host.Run(0.5f);
        // After 0.5 s the camera has moved right but lags behind the hero.
        Assert.InRange(camera2D.transform.position.x, 0.1f, hero.transform.position.x - 0.1f);
        Host.Run(1f);
        joyStick.RightUp();
        // The camera stops at the right bound. Its half width is 5 × 16/9 ≈ 8.89, so its x is 10 −
        // 8.89 ≈ 1.11.
        Assert.Equal(10 - 5 * 16f / 9, camera2D.transform.position.x, 2);

        camera2D.shakeDuration = 0.2f;
        Host.Run(0.02f);
        // During the shake the camera's y leaves its resting 0.5.
        Assert.NotEqual(0.5f, camera2D.transform.position.y);
        Host.Run(0.3f);
        // The duration counts down and ends at exactly zero.
        Assert.Equal(0, camera2D.shakeDuration);
    }

    [Fact]
    public void MovingPlatformLoopsThroughItsPointsCarryingTheHero()
    {
        MovingPlatform mover = null;
        World(() =>
        {
            mover = MovingPlatform(new Vector2(0, 2), new Vector2(4, 2));
            // The hero is placed just above the platform at y = 2 and becomes its child on
            // landing.
            hero.transform.position = new Vector2(0, 2.75f);
        });
        Host.Run(1f);
        Assert.Same(mover.platform, hero.transform.parent);
        // At speed 2 for 1 s, the platform carries the hero from x 0 to 2.
        Assert.Equal(2, hero.transform.position.x, 1);
        Host.Run(2f);
        // It reaches 4 at 2 s and then loops back, so at 3 s both platform and hero are at x = 2.
        Assert.Equal(2, mover.platform.position.x, 1);
        Assert.Equal(2, hero.transform.position.x, 1);
    }

    [Fact]
    public void ItemsSetOnAPlatformRideWithIt()
    {
        SporeItem spore = null;
        World(() =>
        {
            MovingPlatform(new Vector2(5, 2), new Vector2(9, 2));
            spore = Level.Pickup<SporeItem>("Spore", new Vector2(5, 2.75f));
        });
        Host.Run(1f);
        // The spore rides along from x 5 to 7 in one second.
        Assert.Equal(7, spore.transform.position.x, 1);
    }

    [Fact]
    public void BouncePadThrowsUpTheHeroAndUnits()
    {
        Knabber knabber = null;
        World(() =>
        {
            Level.Box("JumpPad", new Vector2(0, 0.25f), new Vector2(1, 0.5f)).AddComponent<JumpObject>().jumpForce = 20;
            Level.Box("JumpPad", new Vector2(4, 0.25f), new Vector2(1, 0.5f)).AddComponent<JumpObject>().jumpForce = 20;
            hero.transform.position = new Vector2(0, 2);
            knabber = Level.Knabber(new Vector2(4, 2));
            // A radius of 0 stops the Knabber from chasing, so only its pad moves it.
            knabber.GetComponent<GroundUnit>().detectRadius = 0;
        });
        float heroTop = 0, knabberTop = 0;
        for (int i = 0; i < 50; i++)
        {
            Host.Run(0.02f);
            heroTop = System.Math.Max(heroTop, hero.transform.position.y);
            knabberTop = System.Math.Max(knabberTop, knabber.transform.position.y);
        }
        // Within 50 frames of 0.02 s both have been thrown above y = 4.
        Assert.True(heroTop > 4);
        Assert.True(knabberTop > 4);
    }

    [Fact]
    public void FollowerKeepsToTheHeroPlusItsOffset()
    {
        FollowPlayer follower = null;
        World(() =>
        {
            follower = new GameObject("Follower").AddComponent<FollowPlayer>();
            follower.offset = new Vector3(0, 2);
        });
        joyStick.RightDown();
        Host.Run(0.5f);
        joyStick.RightUp();
        // The follower sits at the hero's position plus (0, 2) after the run.
        Assert.Equal(hero.transform.position + follower.offset, follower.transform.position);
    }

    [Fact]
    public void StartArrowsFadeInTurnAndHideAfterTheirDuration()
    {
        StartArrow arrows = null;
        World(() =>
        {
            arrows = new GameObject("StartArrow").AddComponent<StartArrow>();
            arrows.duration = 1;
            arrows.arrow = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                arrows.arrow[i] = new GameObject("Arrow" + i).AddComponent<SpriteRenderer>();
            }
        });
        Host.Run(0.5f);
        // Halfway through, the three arrows' alphas differ, as each fades in its own turn.
        Assert.NotEqual(arrows.arrow[0].color.a, arrows.arrow[1].color.a, 2);
        Assert.NotEqual(arrows.arrow[1].color.a, arrows.arrow[2].color.a, 2);
        Host.Run(0.6f);
        // At 1.1 s, past the duration of 1, the whole arrow object is deactivated.
        Assert.False(arrows.gameObject.activeSelf);
    }
}
