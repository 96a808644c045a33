/*
 * Kill volume: any object with Health that enters takes 9999 damage with the extra flag set, and
 * its Rigidbody2D is frozen by zeroing gravity and velocity.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        Health health;

        if((health = other.gameObject.GetComponent<Health>()))
        {
            health.TakeDamage(transform, 9999, 0, true);

            var rigidbody = other.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0;
            rigidbody.velocity = Vector2.zero;
        }
    }
}
