/*
 * Moves a flying enemy through its GroundUnit. While the enemy is calm and the player is outside
 * detectRadius, the Roam coroutine picks a random nearby target every two seconds. Once the player
 * is detected or the enemy is mad, roaming stops and it chases the player, and inside attackRadius
 * it attacks. Taking damage makes it mad and faster for three seconds.
 */
using UnityEngine;
using System.Collections;

public class FlyingMonster : MonoBehaviour
{
    private GroundUnit unit;
    public bool mad = false;
    /// <summary>
    /// Saved in Start so that ResetMad can restore it after the mad boost.
    /// </summary>
    private float originalSpeed;
    /// <summary>
    /// Holds the running Roam coroutine, or null when none runs. FixedUpdate checks for null so
    /// that roaming is restarted only once.
    /// </summary>
    private Coroutine roam;

    private Renderer m_renderer;

    void Start()
    {
        unit = GetComponent<GroundUnit>();
        originalSpeed = unit.maxSpeed;
        unit.health.OnTakeDamage += OnTakeDamage;
        unit.health.OnDead += Health_OnDead;
        roam = StartCoroutine(Roam());

        m_renderer = GetComponent<Renderer>();
        if (m_renderer == null)
        {
            enabled = false;
            Debug.LogWarning("MoveUpDown : can't renderer");
        }
    }

    private void Health_OnDead()
    {
    }

    void FixedUpdate()
    {
        if (!m_renderer.isVisible)
        {
            return;
        }

        if (unit.health.isDead || unit.controller.end) return;
        if (Physics2D.OverlapCircle(transform.position, unit.detectRadius, LayerMask.GetMask("Player")) || mad)
        {
            if (roam != null)
            {
                StopCoroutine(roam);
                roam = null;
            }
            unit.MoveTo(unit.player.transform.position);
        } else if (roam == null)
        {
            roam = StartCoroutine(Roam());
        }

        if (Physics2D.OverlapCircle(transform.position, unit.attackRadius, LayerMask.GetMask("Player")))
        {
            if (roam != null)
            {
                StopCoroutine(roam);
                roam = null;
            }
            unit.animator.SetTrigger("Attack");
            unit.player.GetComponent<Health>().TakeDamage(transform);
        }
    }

    void OnTakeDamage()
    {
        mad = true;
        unit.animator.SetBool("Mad", true);
        // Each hit multiplies the speed again and starts another ResetMad, so two quick hits give
        // 1.7 × 1.7 ≈ 2.89 times speed until the first reset restores originalSpeed.
        unit.maxSpeed *= 1.7f;
        StartCoroutine("ResetMad");
    }

    IEnumerator ResetMad()
    {
        yield return new WaitForSeconds(3);
        mad = false;
        unit.animator.SetBool("Mad", false);
        unit.maxSpeed = originalSpeed;
    }

    IEnumerator Roam()
    {
        while (true)
        {
            // Random.insideUnitCircle scaled by 1.5 gives a target up to 1.5 units away in any
            // direction, and GroundUnit then walks toward it.
            unit.MoveBy(1.5f * Random.insideUnitCircle);
            yield return new WaitForSeconds(2);
        }
    }
}
