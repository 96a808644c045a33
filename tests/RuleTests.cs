/*
 * Each test loads a fresh world and pushes one rule to its edge: the score cap, sub-stage numbers
 * outside the configured bounds, hits on a dead or barely hurt hero, and the Yeti's choice of
 * pattern.
 */
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>
/// The rules that the jobs rest on, at their edges.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ScoreCapsAt100AndIllegalSubStagesAreIgnored()
    {
        World();
        Host.PressKey(KeyCode.F7);
        Host.Run(0.02f);
        // F7 has already filled the score to 100, so the spore would make 101, but the score stays
        // at 100.
        Level.Pickup<SporeItem>("Spore", new Vector2(0, 0.5f));
        Host.Run(0.1f);
        Assert.Equal(100, controller.score);
        Assert.Equal("100 / 100", controller.scoreText.text);

        Transform topLeft = controller.camera2D.topLeft;
        // Sub-stages count from 1 and the default world defines only one pair of corners. So 0 and
        // 2 both leave the camera bounds as they were.
        controller.ChangeSubStage(0);
        controller.ChangeSubStage(2);
        Assert.Same(topLeft, controller.camera2D.topLeft);
    }

    [Fact]
    public void DeadTargetsTakeNoHitsAndHitsUnderOneGiveNoInvincibility()
    {
        World();
        // Half a point costs 5 percent, and being under one it grants no invincibility.
        hero.health.TakeDamage(hero.transform, 0.5f, 0);
        Assert.False(hero.health.isInvincible);
        Assert.Equal(95, hero.health.percent, 3);

        hero.health.TakeDamage(hero.transform, 10, 0);
        Host.Run(0.02f);
        Transform attacker = new GameObject("Attacker").transform;
        attacker.position = new Vector2(2, 0.5f);
        // Once the hero is dead, a knockback hit neither moves the body nor changes health.
        hero.health.TakeDamage(attacker, 1, 1, true);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.Equal(0, hero.health.percent);
    }

    [Fact]
    public void YetiBelowHalfHealthTakesTheSecondPatternFromItsFirstAttack()
    {
        Yeti yeti = null;
        World(() => yeti = Yeti(new Vector2(5, 0.5f)));
        // Six of the Yeti's ten health puts it below half before its first attack, so the
        // Attack_End that follows leads straight to Kick.
        yeti.GetComponent<Health>().TakeDamage(hero.transform, 6, 0);
        Host.Run(2f);
        Assert.True(yeti.GetComponent<Animator>().GetBool("Attack"));
        yeti.gameObject.SendMessage("Attack_End");
        Host.Run(0.04f);
        Assert.True(yeti.GetComponent<Animator>().GetBool("Kick"));
    }
}
