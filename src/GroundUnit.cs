/*
 * Holds the shared movement and state for enemies. Enemy scripts set a target with MoveTo or
 * MoveBy and call Jump, and FixedUpdate carries the movement out while the unit is visible, alive
 * and the game hasn't ended. Each step it refreshes grounded from the groundChecks, slides toward
 * the target at maxSpeed and flips to face the direction of travel. Awake caches the components,
 * player and GameController that those scripts read, and hooks Health events to play the hurt
 * sound and to handle death.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GroundUnit : MonoBehaviour
{
    public float maxSpeed = 8f;
    public float detectRadius = 15f;
    public float attackRadius = 1f;
    public float jumpForce;
    public float destroyAfter = 2f;
    public Transform[] groundChecks;
    private float groundCheckRadius = 0.05f;
    public LayerMask groundMask;
    public bool grounded;
    public bool dropHealthItem = false;
    public Transform healthItem;
    public Transform jumpEffect;
    public Transform jumpEffectPosition;

    /// <summary>
    /// These references are filled in Awake and read by enemy scripts such as FlyingMonster and
    /// Knabber.
    /// </summary>
    internal Transform transform;
    internal Rigidbody2D rigidbody2D;
    internal Animator animator;
    internal PlayerController player;
    internal Health health;
    internal GameController controller;
    internal Collider2D groundedPlatform;

    private Vector2 targetPosition = Vector2.zero;
    private bool moving = false;
    [SerializeField]
    internal bool facingRight = false;
    private AudioSource audioSource;

    private Renderer m_renderer;

    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        player = FindObjectOfType<PlayerController>();
        health = GetComponent<Health>();
        audioSource = GetComponent<AudioSource>();
        health.OnDead += Health_OnDead;
        health.OnTakeDamage += Health_OnTakeDamage;

        // Enemies pass through the player physically, and FlyingMonster and Knabber find the
        // player with overlap circles. A PlayerController must exist in the scene when Awake runs.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), player.GetComponent<Collider2D>());
        controller = FindObjectOfType<GameController>();
    }

    void Start()
    {
        m_renderer = GetComponent<Renderer>();
        if (m_renderer == null)
        {
            enabled = false;
            Debug.LogWarning("GroundUnit : can't renderer");
        }
    }

    private void Health_OnTakeDamage()
    {
        audioSource.Play();
    }

    void FixedUpdate()
    {
        if (!m_renderer.isVisible)
        {
            return;
        }
        if (health.isDead || controller.end)
        {
            return;
        }
        float distance = 0;
        grounded = false;
        for (int i = 0; i < groundChecks.Length; i++)
        {
            Transform groundCheck = groundChecks[i];
            // Any collider on groundMask other than this object counts as ground. The first check
            // that finds ground ends the loop, and groundedPlatform keeps the last such collider
            // of that check.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(groundCheck.position, groundCheckRadius, groundMask);
            for (int j = 0; j < colliders.Length; j++)
            {
                if (colliders[j].gameObject != gameObject)
                {
                    grounded = true;
                    groundedPlatform = colliders[j];
                }
            }
            if (grounded)
            {
                break;
            }
        }
        if (rigidbody2D)
        {
            animator.SetBool("Ground", grounded);
        }
        // The animator receives maxSpeed while moving and 0 when idle.
        animator.SetFloat("Speed", maxSpeed * (moving ? 1 : 0));
        if (moving)
        {
            // This is the signed step for the frame: with maxSpeed 8 and a deltaTime of 0.02, it
            // is 0.16 toward the side of the target's x. Its size caps MoveTowards, and its sign
            // drives the flip below.
            distance = maxSpeed * Time.deltaTime * (transform.position.x < targetPosition.x ? 1 : -1);
            if (rigidbody2D)
            {
                // With a Rigidbody2D, the target's y follows the unit, so physics owns vertical
                // motion and the unit only walks horizontally.
                targetPosition.y = transform.position.y;
            }
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, Mathf.Abs(distance)); 
            // Coming within 0.2 units of the target ends the move.
            if (Vector2.Distance(transform.position, targetPosition) < 0.2)
            {
                moving = false;
            }
        }

        // distance stays 0 when the unit isn't moving, so an idle unit never flips.
        if ((distance > 0 && !facingRight) || (distance < 0 && facingRight))
        {
            Flip();
        }
    }

    public void MoveBy(float dx, float dy = 0)
    {
        MoveTo((Vector2)transform.position + new Vector2(dx, dy));
    }

    public void MoveBy(Vector2 v)
    {
        MoveBy(v.x, v.y);
    }

    public void MoveTo(Vector2 target)
    {
        moving = true;
        targetPosition = target;
    }

    public void Stop()
    {
        moving = false;
        targetPosition = transform.position;
    }

    public void Flip()
    {
        facingRight = !facingRight;
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    public void Jump(float jumpForce)
    {
        if (health.isDead)
        {
            return;
        }
        grounded = false;
        groundedPlatform = null;
        // Zeroing the velocity first gives every jump the same impulse, whatever the falling
        // speed.
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);

        if (jumpEffect)
        {
            Instantiate(jumpEffect, jumpEffectPosition.position, transform.rotation);
        }
    }

    public void Health_OnDead()
    {
        animator.SetBool("Dead", true);
        // The delay of destroyAfter seconds lets the Dead animation play before the object goes.
        Destroy(gameObject, destroyAfter);
        if (dropHealthItem)
        {
            Instantiate(healthItem, transform.position, Quaternion.Euler(0, 0, 0));
        }
    }
}
