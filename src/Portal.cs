/*
 * Portal trigger with several roles set by flags: a plain teleport to connectedTo, a boss portal
 * that teleports only at score 100 and switches music, a level goal at score 100, a final goal
 * after the boss dies, and a camera sub-stage change. The player's previousPortal records the
 * portal just used, so arriving inside the destination portal does not send them straight back.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Transform connectedTo;

    public bool goal;

    public bool bossPortal;
    
    public bool changeSubStage;
    public int subStage;

    public AudioSource bossBgm;

    GameController controller;
    SpriteRenderer m_renderer;
    
    void Start()
    {
        controller = FindObjectOfType<GameController>();

        m_renderer = GetComponent<SpriteRenderer>();
    }
    
    void Update ()
    {
        // Goal and boss portals turn white once the score reaches 100.
        if (goal || bossPortal)
        {
            if(controller.score == 100)
            {
                m_renderer.color = Color.white;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !other.GetComponent<PlayerController>().previousPortal)
        {
            // Final ending: stops the music, fades this portal, plays the goal animation, makes
            // the player invincible and freezes them.
            if (goal && bossPortal && FindObjectOfType<GameController>().end)
            {
                if(controller.bgm)
                {
                    controller.bgm.Stop();
                }
                gameObject.AddComponent<SmoothDisappear>();

                other.GetComponent<Animator>().SetBool("Goal", true);
                other.GetComponent<Health>().isInvincible = true;
                var rigid = other.gameObject.GetComponent<Rigidbody2D>();
                rigid.gravityScale = 0;
                rigid.velocity = Vector2.zero;

                return;
            }

            // Normal level goal, which requires the full score.
            if(!bossPortal && goal && controller.score == 100)
            {
                other.GetComponent<Animator>().SetTrigger("Goal");
                
                if (controller.bgm)
                {
                    controller.bgm.Stop();
                }

                return;
            }
            else if (connectedTo)
            {
                // Plain portals always teleport; boss portals teleport only at a score of 100.
                if (!bossPortal || (bossPortal && controller.score == 100))
                {
                    // The portal is recorded before the move, so the destination's trigger ignores
                    // the arrival.
                    other.GetComponent<PlayerController>().previousPortal = transform;
                    other.transform.position = connectedTo.transform.position;

                    if (bossPortal)
                    {
                        if (controller.bgm)
                        {
                            controller.bgm.Stop();
                        }
                        // The boss music becomes the controller's bgm, so later goal code stops
                        // it.
                        controller.bgm = bossBgm;
                        bossBgm.Play();
                    }
                }
            }

            // This also runs after a teleport, so one portal can both move the player and switch
            // the camera area.
            if (changeSubStage)
            {
                other.GetComponent<PlayerController>().previousPortal = transform;
                controller.ChangeSubStage(subStage);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Leaving the portal that was used keeps the record, and leaving any other portal clears
        // it. For example, entering A records A; A's exit keeps that record, and exiting the
        // destination B clears it so B works again.
        if(other.tag == "Player" && other.GetComponent<PlayerController>().previousPortal != transform)
        {
            other.GetComponent<PlayerController>().previousPortal = null;
        }
    }
}
