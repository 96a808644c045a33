/*
 * Removes a cannon bullet when it touches a platform, spike or player, spawns its optional hit
 * effect and hurts a player it touched.
 */
using UnityEngine;

public class CanonBullet : MonoBehaviour
{
    public Transform hitEffect;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Platform") || other.CompareTag("Spike") || other.CompareTag("Player"))
        {
            // Destroy takes effect at the end of the frame, so the effect and damage code below
            // still runs.
            Destroy(gameObject);
            if (hitEffect)
            {
                Instantiate(hitEffect, transform.position, transform.rotation);
            }
            if (other.CompareTag("Player"))
            {
                // Damage is 30% of maxHp cut to an int: maxHp 10 gives 3, and maxHp 2 gives 0.
                other.gameObject.GetComponent<Health>().TakeDamage(transform, (int)(other.gameObject.GetComponent<Health>().maxHp * 0.3));
            }
        }
    }
}
