/*
 * Health pickup that heals the player by 70% of max health (7 for maxHp 10), plays its clip at its
 * position and destroys its parent object.
 */
using UnityEngine;

public class HealthItem : MonoBehaviour
{
    AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            var health = other.GetComponent<Health>();

            health.Heal(health.maxHp * 0.7f);
            AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);

            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
