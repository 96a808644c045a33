/*
 * Makes a player bullet hop along the ground. Each physics step, a 0.5-unit downward ray against
 * the Ground layer sets its vertical speed to 7. The bullet is destroyed when it hits a platform,
 * or when it hits a living enemy, which takes default damage.
 */
using UnityEngine;

public class JumpingBullet : MonoBehaviour
{
    public LayerMask groundMask;
    private Rigidbody2D rigidbody2D;
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        // This replaces any inspector value, since PlayerController adds this component at
        // runtime.
        groundMask = LayerMask.GetMask("Ground");
    }

    void FixedUpdate()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 0.5f, groundMask);
        if (hit.collider != null)
        {
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 7);
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Platform") || other.CompareTag("MovingPlatform") || other.CompareTag("SlidingPlatform"))
        {
            Destroy(gameObject);
        }
        if (other.tag == "Enemy" && !other.GetComponent<Health>().isDead)
        {
            Destroy(gameObject);
            other.gameObject.GetComponent<Health>().TakeDamage(transform);
        }
    }
}
