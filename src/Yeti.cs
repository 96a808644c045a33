/*
 * Boss behaviour as a state machine. It roams while idle, chases once the player is within the
 * detection radius, and on reaching attack range runs the next move from a fixed pattern,
 * switching to a harsher pattern once health falls below 50%. Handlers are grouped by state name
 * with Enter, Update, FixedUpdate and Exit suffixes. Attack, Stamp, StartBlow and EndBlow apply
 * the effects, and move states return to Run through their end handlers or on landing. Its death
 * sets GameController.end, which the final goal portal checks.
 */
using UnityEngine;
using System.Collections;

public class Yeti : MonoBehaviour
{
    public ParticleSystem snow;

    private GroundUnit unit;

    private StateMachine<States> fsm;

    /// <summary>
    /// Points at either normalPattern or lower50Pattern; currentPatternIndex is the position within
    /// it.
    /// </summary>
    private States[] pattern;
    private States[] normalPattern;
    private States[] lower50Pattern;
    private int currentPatternIndex;

    private Coroutine roam;

    private GameController controller;
    private AudioSource audioSource;
    private Health health;

    public float stampForce = 10f;

    public float blowSpeed = 6f;

    public enum States
    {
        Idle,
        Run,
        Attack,
        Jump,
        Stamp,
        Kick,
        Blow
    }

    void Start()
    {
        unit = GetComponent<GroundUnit>();
        audioSource = GetComponent<AudioSource>();
        health = GetComponent<Health>();

        fsm = StateMachine<States>.Initialize(this, States.Idle);

        normalPattern = new States[] { States.Attack, States.Attack, States.Jump, States.Stamp, States.Jump, States.Kick };
        lower50Pattern = new States[] { States.Attack, States.Kick, States.Blow, States.Stamp, States.Jump, States.Blow };

        pattern = normalPattern;

        controller = FindObjectOfType<GameController>();

        unit.health.OnDead += Health_OnDead;

        // The boss passes through the final platform's collider, so Start needs an object named
        // PlatformFinal with a Collider2D.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), GameObject.Find("PlatformFinal").GetComponent<Collider2D>());
    }

    void Health_OnDead()
    {
        controller.end = true;
    }

    void Idle_Enter()
    {
        // The coroutine is kept so Idle_Exit can stop this roam.
        roam = StartCoroutine(Roam());
    }

    void Idle_Update()
    {
        if (Physics2D.OverlapCircle(unit.transform.position, unit.detectRadius, LayerMask.GetMask("Player")))
        {
            fsm.ChangeState(States.Run);
        }
    }

    void Idle_Exit()
    {
        StopCoroutine(roam);
    }

    void Run_Enter()
    {
        
    }

    void Run_Update()
    {
        unit.MoveTo(unit.player.transform.position);

        // Moves start only when the boss is grounded and the player is within the attack radius
        // plus one unit.
        if (Physics2D.OverlapCircle(unit.transform.position, unit.attackRadius + 1f, LayerMask.GetMask("Player")) && unit.grounded)
        {
            // One-way switch: once health is below 50%, the index restarts at 0 in the new pattern
            // and never switches back.
            if(pattern != lower50Pattern && health.percent < 50)
            {
                pattern = lower50Pattern;
                currentPatternIndex = 0;
            }

            unit.Stop();
            fsm.ChangeState(pattern[currentPatternIndex]);
            // Advances after the state change and wraps: at index 5 of six moves, the index
            // becomes 6 and resets to 0.
            currentPatternIndex++;

            if(currentPatternIndex == pattern.Length)
            {
                currentPatternIndex = 0;
            }
        }
    }

    void Attack_Enter()
    {
        unit.animator.SetTrigger("Attack");
    }

    void Attack_End()
    {
        fsm.ChangeState(States.Run);
    }

    void Attack()
    {
        // The hit circle sits one unit in front of the boss, on the side it is facing.
        var attackDistance = unit.facingRight ? 1 : -1;

        if (Physics2D.OverlapCircle(unit.transform.position + new Vector3(attackDistance, 0), unit.attackRadius, LayerMask.GetMask("Player")))
        {
            unit.player.health.TakeDamage(unit.transform, 1f, 1);
        }
    }

    void Jump_Enter()
    {
        unit.Jump(unit.jumpForce);
    }

    void Jump_FixedUpdate()
    {
        unit.MoveTo(unit.player.transform.position);

        if (unit.grounded)
        {
            fsm.ChangeState(States.Run);
        }
    }

    void Stamp_Enter()
    {
        unit.animator.SetTrigger("Stamp");
    }

    void Stamp_End()
    {
        fsm.ChangeState(States.Run);
    }

    void Stamp()
    {
        controller.camera2D.shakeDuration = 0.2f;

        // Stamp only hits a player standing on the same platform, dealing 1 damage and launching
        // them with stampForce.
        if (unit.groundedPlatform == unit.player.groundedPlatform)
        {
            unit.player.health.TakeDamage(unit.transform, 1f, 1);
            unit.player.Jump(stampForce);
        }
    }

    void Kick_Enter()
    {
        unit.animator.SetTrigger("Kick");
    }

    void Blow_Enter()
    {
        unit.animator.SetTrigger("Blow");
    }

    void StartBlow()
    {
        // The snow is rotated -10 degrees when facing right and 170 degrees when facing left,
        // which mirrors the same angle.
        if (unit.facingRight)
        {
            snow.transform.rotation = Quaternion.Euler(0, 0, -10);
        }
        else
        {
            snow.transform.rotation = Quaternion.Euler(0,0,170);
        }
        snow.Play();
    }

    void EndBlow()
    {
        snow.Stop();
        // Reuses Stamp_End to return to Run.
        Stamp_End();
    }

    IEnumerator Roam()
    {
        while(true)
        {
            // Alternates MoveBy(-5, 0) and MoveBy(5, 0) every four seconds until Idle_Exit stops
            // the coroutine.
            unit.MoveBy(-5, 0);
            yield return new WaitForSeconds(4);
            unit.MoveBy(5, 0);
            yield return new WaitForSeconds(4);
        }
    }

    void PlaySFX(AudioClip audioClip)
    {
        audioSource.PlayOneShot(audioClip);
    }
}
