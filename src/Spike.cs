/*
 * Hazard that, on each physics step an object with Health stays in contact, starts a coroutine
 * that deals damage with knockback 1 and then waits half a second.
 */
using UnityEngine;
using System.Collections;

public class Spike : MonoBehaviour
{

    public float damage = 3.334f;
    
    void OnCollisionStay2D(Collision2D other)
    {
        StartCoroutine("Damage", other);
    }

    IEnumerator Damage(Collision2D other)
    {
        Health health;
        if ((health = other.gameObject.GetComponent<Health>()))
        {
            health.TakeDamage(transform, damage, 1f);
        }

        yield return new WaitForSeconds(0.5f);
    }
}
