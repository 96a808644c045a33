/*
 * Runs the player character. Update reads JoyStick input for jumping, with one double jump in the
 * air, and for firing; it also handles debug keys and advances the orbit angle of the ammo
 * indicators. FixedUpdate does the ground check, walking, ladder climbing, ice sliding and facing,
 * and places each indicator on a circle around the player. Each bullet in stock is one indicator
 * object, so firing spends one. After death, the GameOver scene is loaded once the current
 * animation has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{

    public float maxSpeed = 10f;
    public float jumpForce = 25f;
    public float indicatorRotationSpeed = 5f;
    private float groundCheckRadius = 0.05f;
    public Transform[] groundChecks;
    public LayerMask groundMask;
    public bool grounded;
    public Image fireButton;
    public Sprite fireOn, fireOff;
    public Text fireCount;
    public Color fireColor;
    private bool facingRight = true;
    private bool doubleJumping;

    private int remainingBullet;
    public Rigidbody2D bullet;
    public Transform bulletIndicator;
    /// <summary>
    /// There is one live indicator per bullet in stock. The list is set to null on death, and
    /// Update and FixedUpdate return early from then on, before they touch it.
    /// </summary>
    private List<Transform> indicators = new List<Transform>();
    private float bulletIndicatorDistance = 1f;
    private float bulletSpeed = 7f;
    internal bool canJump = true;
    /// <summary>
    /// The orbit angle in radians, advanced in Update at indicatorRotationSpeed per second and read
    /// in FixedUpdate.
    /// </summary>
    private float indicatorRotation;
    /// <summary>
    /// Holds the time of the last ice effect, which limits how often sliding particles spawn.
    /// </summary>
    private float iceSpawnDelayTime;

    [SerializeField]
    internal bool climbingLadder = false;
    internal bool sliding = false;
    internal Transform previousPortal;
    internal Collider2D groundedPlatform;
    public Transform iceEffect;
    public Transform jumpEffect;
    public AudioClip attackClip;

    internal Animator animator;
    internal Rigidbody2D rigidbody2D;
    internal Health health;
    private Transform originalParent;
    private AudioSource audioSource;

    /// <summary>
    /// Makes the GameOver load happen once; after it is set, FixedUpdate does nothing.
    /// </summary>
    private bool gameOverTransitionStarted = false;

    void Start()
    {
        animator = GetComponent<Animator>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        health = GetComponent<Health>();
        audioSource = GetComponent<AudioSource>();
        originalParent = transform.parent;

        // reinitial
        fireButton.sprite = fireOff;
        // The fire UI starts out empty before any dev-mode bullets are added.
        fireCount.text = "0";
        fireCount.color = fireColor;

        health.OnDead += Health_OnDead;
        health.OnTakeDamage += Health_OnTakeDamage;

        if (DevVersion.isDevMode)
        {
            health.isInvincible = true;
            FindObjectOfType<GameController>().score = 100;
            AddBullet(10);
        }
    }

    private void Health_OnTakeDamage()
    {
        audioSource.Play();
    }

    private void Health_OnDead()
    {
        animator.SetBool("Dead", true);
        // A hero standing still on a ladder has its animation paused; the death must play.
        animator.speed = 1;
        rigidbody2D.velocity = Vector2.zero;
        // The indicators are destroyed here and the list is dropped, so Update's cleanup branch
        // finds it null.
        foreach (Transform indicator in indicators)
        {
            Destroy(indicator.gameObject);
        }
        indicators = null;
        fireButton.sprite = fireOff;
    }

    void Update()
    {
        if (health.isDead || animator.GetBool("Goal"))
        {
            // While the Goal flag is set, one indicator is removed each frame until none are left.
            if (indicators != null && indicators.Count > 0)
            {
                Destroy(indicators[0].gameObject);
                indicators.RemoveAt(0);
            }
            return;
        }
        // A jump is allowed from the ground, or once while airborne. FixedUpdate clears
        // doubleJumping when the player is grounded or climbing.
        if (JoyStick.isJump && canJump)
        {
            if (grounded)
            {
                Jump(jumpForce);
            }
            else if (!doubleJumping)
            {
                doubleJumping = true;
                Jump(jumpForce);
            }
        }

        // F5 reloads the scene, F6 toggles invincibility and F7 sets the score; the else chain
        // handles only one of them per frame.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else if (Input.GetKeyDown(KeyCode.F6))
        {
            health.isInvincible = !health.isInvincible;
        }
        else if (Input.GetKeyDown(KeyCode.F7))
        {
            FindObjectOfType<GameController>().score = 100;
        }

        // Firing needs at least one indicator, and the oldest one is spent.
        if (JoyStick.isFire && indicators.Count > 0)
        {
            Rigidbody2D bulletInstance;
            if (facingRight)
            {
                bulletInstance = Instantiate(bullet, transform.position, Quaternion.Euler(Vector3.zero));
                bulletInstance.velocity = new Vector2(bulletSpeed, 0);
            }
            else
            {
                bulletInstance = Instantiate(bullet, transform.position, Quaternion.Euler(Vector3.zero));
                bulletInstance.velocity = new Vector2(-bulletSpeed, 0);
                Vector3 scale = bulletInstance.GetComponent<Transform>().localScale;
                scale.x *= -1;
                bulletInstance.GetComponent<Transform>().localScale = scale;
            }

            // The shot falls under gravity and gets JumpingBullet, which makes it hop and handles
            // its hits.
            bulletInstance.gravityScale = 1;
            bulletInstance.gameObject.AddComponent<JumpingBullet>();

            audioSource.PlayOneShot(attackClip);

            Destroy(indicators[0].gameObject);
            indicators.RemoveAt(0);
            fireCount.text = indicators.Count.ToString();
            if (indicators.Count == 0)
            {
                fireButton.sprite = fireOff;
            }
        }
        indicatorRotation += (indicatorRotationSpeed * Time.deltaTime);
    }

    void FixedUpdate()
    {
        if (gameOverTransitionStarted)
        {
            return;
        }
        if (health.isDead)
        {
            // normalizedTime above 1 means the current state on layer 0 has played through at
            // least once.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                if (FadeTransition.instance != null)
                {
                    FadeTransition.instance.LoadScene("GameOver");
                    if (SceneManager.GetActiveScene().name == "Stage2")
                    {
                        LoadSceneAfterSeconds.nextScene = "Stage2";
                    }
                }
                // This is set even without a FadeTransition, so the player stops updating after
                // death either way.
                gameOverTransitionStarted = true;
                return;
            }
        }
        if (health.isDead || animator.GetBool("Goal"))
        {
            return;
        }
        float xv = 0;
        if (sliding)
        {
            // Sliding ignores the stick and moves at full speed in the facing direction. An ice
            // effect spawns below the feet at most every 0.075 s.
            xv = (facingRight ? 1 : -1) * maxSpeed;
            if (Time.time - iceSpawnDelayTime > 0.075f)
            {
                Instantiate(iceEffect, transform.position + new Vector3(0, -0.8f), transform.rotation);
                iceSpawnDelayTime = Time.time;
            }
        }

        // ground check
        grounded = false;
        // The check sets the animator's Ground flag true here; Jump sets it false.
        for (int i = 0; i < groundChecks.Length; i++)
        {
            Transform groundCheck = groundChecks[i];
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
                animator.SetBool("Ground", grounded);
                break;
            }
        }

        float move = JoyStick.horizontal;
        animator.SetFloat("Speed", Mathf.Abs(move));

        if (grounded || climbingLadder)
        {
            doubleJumping = false;
        }
        animator.SetBool("DoubleJump", doubleJumping);
        if (grounded && !canJump)
        {
            canJump = true;
        }

        // On a ladder the vertical stick sets vertical speed, and the animation pauses when the
        // stick is at 0, which freezes the climbing pose. Horizontal velocity is kept.
        if (climbingLadder)
        {
            move = JoyStick.vertical;
            if (move != 0)
            {
                animator.speed = 1;
            } else
            {
                animator.speed = 0;
            }
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, move * maxSpeed);
        }
        else
        {
            if (!sliding)
            {
                xv = move * maxSpeed;
            }
            // Standing on a SlidingPlatform starts a slide unless the stick is at full tilt (|xv|
            // equal to maxSpeed). While sliding, xv is already ±maxSpeed, so this test fails and
            // the slide lasts until the player is grounded on other ground.
            if (Mathf.Abs(xv) != maxSpeed && groundedPlatform != null && groundedPlatform.tag == "SlidingPlatform")
            {
                if (!sliding) animator.SetBool("Slide", true);
                sliding = true;
            } else if (grounded && groundedPlatform.tag != "SlidingPlatform")
            {
                if (sliding) animator.SetBool("Slide", false);
                sliding = false;
            }
            rigidbody2D.velocity = new Vector2(xv, rigidbody2D.velocity.y);
        }


        // Facing follows move, which on a ladder is the vertical value, so climbing up faces right
        // and climbing down faces left.
        if ((move > 0 && !facingRight) || (move < 0 && facingRight))
        {
            Flip();
        }
        int count = 0;
        foreach (Transform indicator in indicators)
        {
            // Spaces the indicators evenly: with 4 of them the angles are rotation + 0, π/2, π and
            // 3π/2, each bulletIndicatorDistance (1) from the player.
            indicator.position = new Vector2(transform.position.x + Mathf.Cos(indicatorRotation + count * (2 * Mathf.PI / indicators.Count)) * bulletIndicatorDistance, transform.position.y + Mathf.Sin(indicatorRotation + count * (2 * Mathf.PI / indicators.Count)) * bulletIndicatorDistance);
            count++;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        switch (other.transform.tag)
        {
            case "MovingPlatform":
                // As a child of the platform, the player moves with it; the exit handler restores
                // the parent saved in Start.
                transform.parent = other.transform;
                break;
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.transform.tag == "MovingPlatform")
        {
            transform.parent = originalParent;
        }
    }

    public void Jump(float jumpForce)
    {
        if (health.isDead)
        {
            return;
        }
        // Zeroing the velocity first gives the same jump height whether the player is rising or
        // falling, which also applies to the double jump.
        rigidbody2D.velocity = Vector2.zero;
        rigidbody2D.AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
        grounded = false;
        animator.SetBool("Ground", grounded);
        groundedPlatform = null;
        if (jumpEffect)
        {
            Instantiate(jumpEffect, transform.position + new Vector3(0, -0.8f), transform.rotation);
        }
    }

    private void Flip()
    {
        facingRight = !facingRight;
        Vector3 moveScale = transform.localScale;
        moveScale.x *= -1;
        transform.localScale = moveScale;
    }

    internal void AddBullet(int b)
    {
        for (int i = 0; i < b; i++)
        {
            remainingBullet++;
            // Gravity is turned off on each new indicator so that it stays where FixedUpdate
            // places it. The bulletIndicator prefab needs a Rigidbody2D.
            Transform indicator = Instantiate(bulletIndicator);
            indicators.Add(indicator);
            indicator.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
            fireButton.sprite = fireOn;
        }
        fireCount.text = indicators.Count.ToString();
    }

    void GotoNextStage()
    {
        if (SceneManager.GetActiveScene().name == "Stage1")
        {
            FadeTransition.instance.LoadScene("Stage2");
        }
        else
        {
            FadeTransition.instance.LoadScene("ToBeContinued");
        }
    }

    void PlaySFX(AudioClip audioClip)
    {
        audioSource.PlayOneShot(audioClip);
    }

}
