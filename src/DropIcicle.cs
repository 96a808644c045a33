/*
 * Falling icicle. While visible, it casts a ray straight down; when the first thing hit is the
 * player, it turns on gravity for its parent body and enables its damaging trigger. A short ray
 * against the Ground layer then breaks it, spawning an effect and destroying the parent.
 */
using UnityEngine;

public class DropIcicle : MonoBehaviour
{
    public Transform breakEffect;

    AudioSource audioSource;

    new Renderer renderer;
    
    void Start ()
    {
        // The collider stays off until the drop starts, so a hanging icicle cannot hurt the
        // player.
        GetComponent<Collider2D>().enabled = false;

        audioSource = GetComponent<AudioSource>();

        renderer = transform.parent.GetComponentInChildren<Renderer>();
        if(renderer == null)
        {
            enabled = false;
            Debug.LogWarning("DropIcicle : can't renderer");
        }
	}

	void FixedUpdate ()
    {
        if(!renderer.isVisible)
        {
            return;
        }

        // This ray has no length limit and only its first hit is tested, so anything between the
        // icicle and the player blocks the drop.
        var hit = Physics2D.Raycast(transform.position, Vector2.down);
        if (hit.collider != null && hit.collider.gameObject.CompareTag("Player"))
        {
            transform.parent.GetComponent<Rigidbody2D>().gravityScale = 1;
            GetComponent<Collider2D>().enabled = true;
        }

        hit = Physics2D.Raycast(transform.position, Vector2.down, 0.8f, LayerMask.GetMask("Ground"));
        if (hit)
        {
            // PlayClipAtPoint plays on a separate temporary object, so the sound outlives the
            // destroy below.
            AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);
            Destroy(transform.parent.gameObject);

            if (breakEffect != null)
            {
                var obj = Instantiate(breakEffect, transform.position - new Vector3(0, 0.5f), transform.rotation);
                // Parenting the effect to the ground that was hit keeps it on a moving platform.
                obj.parent = hit.collider.transform;
            }
        }
	}
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            // Damage is 30% of max health truncated to an int; for example, maxHp 10 gives 3.
            other.gameObject.GetComponent<Health>().TakeDamage(transform, (int)(other.gameObject.GetComponent<Health>().maxHp * 0.3), 1.2f);
        }
    }
}
