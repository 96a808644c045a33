/*
 * Makes a ground enemy chase and attack through its GroundUnit. Inside detectRadius it walks
 * toward the player, and it jumps when the player is higher and it stands on ground. Inside
 * attackRadius it triggers its attack and damages the player every physics step, and the player's
 * Health invincibility spaces out the repeated hits.
 */
using UnityEngine;

public class Knabber : MonoBehaviour
{
    private GroundUnit unit;

    private Renderer m_renderer;

    void Start()
    {
        unit = GetComponent<GroundUnit>();

        m_renderer = GetComponent<Renderer>();
        if (m_renderer == null)
        {
            enabled = false;
            Debug.LogWarning("MoveUpDown : can't renderer");
        }
    }

    void FixedUpdate()
    {
        if (!m_renderer.isVisible)
        {
            return;
        }
        if (unit.health.isDead || unit.controller.end) return;
        if (Physics2D.OverlapCircle(transform.position, unit.detectRadius, LayerMask.GetMask("Player")))
        {
            unit.MoveTo(unit.player.transform.position);
            if (unit.player.transform.position.y > unit.transform.position.y
                && unit.grounded)
            {
                unit.Jump(unit.jumpForce);
            }
        }
        if (Physics2D.OverlapCircle(transform.position, unit.attackRadius, LayerMask.GetMask("Player")))
        {
            unit.animator.SetTrigger("Attack");
            unit.player.GetComponent<Health>().TakeDamage(transform);
        }
    }
}
