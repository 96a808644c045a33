/*
 * Ladder climbing. While the player is inside the trigger, pressing up or down and horizontally
 * close, it attaches them: it turns off gravity, snaps them to the ladder's x and ignores
 * collisions with collidersToOff so they pass through platforms. Jumping, leaving the trigger or
 * stepping down onto ground outside that set detaches them. Detaching does not restore collisions;
 * Update and LadderCheckArea restore them once the player moves vertically in the air or leaves
 * the check area without climbing.
 */
using UnityEngine;

[RequireComponent (typeof(LadderCheckArea))]
public class Ladder : MonoBehaviour
{
    /// <summary>
    /// Filled by LadderCheckArea.Start with every collider overlapping its box.
    /// </summary>
    internal Collider2D[] collidersToOff;
    internal PlayerController player;

    new Renderer renderer;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();

        renderer = transform.parent.GetComponentInChildren<Renderer>();
        if (renderer == null)
        {
            enabled = false;
            Debug.LogWarning("DropIcicle : can't renderer");
        }
    }

    void Update()
    {
        if (!renderer.isVisible)
        {
            return;
        }

        // An airborne player who presses up or down without climbing, for example after jumping
        // off, gets platform collisions back.
        if (JoyStick.vertical != 0 && !player.climbingLadder && !player.grounded)
        {
            RestoreCollision();
        }
    }
	
	void OnTriggerStay2D(Collider2D other)
    {
        if(other.transform.tag != "Player")
        {
            return;
        }

        // Attaching needs a horizontal distance under 0.3: a player at x 5.2 with the ladder at
        // 5.0 attaches, while one at 5.4 does not.
        if (JoyStick.vertical != 0 && Mathf.Abs(other.transform.position.x - transform.position.x) < 0.3 && !player.climbingLadder)
        {
            AttachPlayer();
        }
        else if(JoyStick.isJump)
        {
            DetachPlayer();
        }

        // While grounded, this checks whether the ground is one of the ignored colliders. Standing
        // on one of them means the player is still on the ladder; standing on anything else means
        // they have reached the bottom.
        if (player.grounded)
        {
            bool groundedOffLadder = true;

            foreach (Collider2D c in collidersToOff)
            {
                if (c == null)
                {
                    continue;
                }

                if (player.groundedPlatform.transform.Equals(c.transform))
                {
                    groundedOffLadder = false;
                    break;
                }
            }

            // Detaches only when the player is climbing down onto ground outside the ignored set.
            if (groundedOffLadder && player.climbingLadder && JoyStick.vertical < 0)
            {
                DetachPlayer();
            }
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        DetachPlayer();
    }
    void AttachPlayer()
    {
        Rigidbody2D rigid = player.GetComponent<Rigidbody2D>();

        player.climbingLadder = true;

        player.animator.SetBool("Climb", true);

        rigid.gravityScale = 0;
        // Keeps vertical speed and zeroes horizontal speed.
        rigid.velocity = new Vector2(0, rigid.velocity.y);

        player.transform.position = new Vector2(transform.position.x, player.transform.position.y);
        IgnoreCollision();
    }

    void DetachPlayer()
    {
        Rigidbody2D rigid = player.GetComponent<Rigidbody2D>();

        player.climbingLadder = false;

        player.animator.SetBool("Climb", false);
        player.animator.speed = 1;

        // Gravity goes back to 1 whatever its value was before attaching.
        rigid.gravityScale = 1;
    }

    internal void IgnoreCollision()
    {
        foreach (Collider2D col in collidersToOff)
        {
            Physics2D.IgnoreCollision(col, player.GetComponent<Collider2D>());
        }
    }
    internal void RestoreCollision()
    {
        foreach (Collider2D col in collidersToOff)
        {
            Physics2D.IgnoreCollision(col, player.GetComponent<Collider2D>(), false);
        }
    }
}
