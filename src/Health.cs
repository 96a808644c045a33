/*
 * Tracks hit points and raises OnTakeDamage and OnDead for listeners such as GroundUnit and
 * PlayerController. TakeDamage knocks the body back, subtracts damage, raises OnDead when hp
 * reaches zero and then raises OnTakeDamage. On the player object it also starts Flash, which
 * keeps the player invincible and blinking for about a second. Update eases the optional health
 * bar toward the current percent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    public delegate void HealthAction();
    public event HealthAction OnTakeDamage;
    public event HealthAction OnDead;

    public bool isInvincible;

    /// <summary>
    /// Start resets hp to maxHp, so this starting value only matters before Start runs.
    /// </summary>
    private float hp = 2;
    public float maxHp = 2;
    public bool isDead { get; private set; }

    public float percent { get
        {
            // For example, hp 1 with maxHp 2 gives 50.
            return (hp / maxHp ) * 100;
        } }

    public Image healthBar;
    private float vel;
    public Transform hitEffect;

    private PlayerController player;

    void Start()
    {
        if (gameObject.tag == "Player")
        {
            player = FindObjectOfType<PlayerController>();
        }
        hp = maxHp;
    }

    void Update()
    {
        if (healthBar)
        {
            UpdateHealthBar();
        }
    }

    internal void Heal(float heal = 1)
    {
        hp += heal;
        if (hp > maxHp) hp = maxHp;
    }

    internal void TakeDamage(Transform enemy, float damage = 1, float hurtForce = 1, bool ignoreInvincible = false)
    {
        // Returns while invincible unless ignoreInvincible is set, and always once hp is at or
        // below zero, so a dead object gets no further damage or events.
        if (!ignoreInvincible && isInvincible || hp <= 0) return;

        // hurting
        Rigidbody2D rigidbody2D = GetComponent<Rigidbody2D>();
        if (rigidbody2D)
        {
            // The push is away from the enemy plus 5 units up: with the enemy 2 units to the left
            // it is (2, 5), then scaled by hurtForce.
            Vector3 hurtVector = transform.position - enemy.position + Vector3.up * 5;
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.AddForce(hurtVector * hurtForce, ForceMode2D.Impulse);
        }

        hp -= damage;

        // spawn hit effect
        if (hitEffect)
        {
            Instantiate(hitEffect, transform.position, transform.rotation);
        }

        if (hp <= 0)
        {
            hp = 0;
            isDead = true;
            // call event dead
            if (OnDead != null)
            {
                OnDead();
            }
        }

        // call event take damage
        if (OnTakeDamage != null)
        {
            OnTakeDamage();
        }

        if (player && damage >= 1)
        {
            // Five cycles of 0.1 s at 0.3 alpha and 0.1 s at 0.7 alpha give one second of blinking
            // and invincibility. Damage below 1 skips the flash.
            StartCoroutine("Flash", 5);
            player.sliding = false;
        }

    }

    private void UpdateHealthBar()
    {
        // SmoothDamp moves fillAmount toward percent/100 over about 0.2 seconds and keeps its rate
        // in vel between frames.
        healthBar.fillAmount = Mathf.SmoothDamp(healthBar.fillAmount, percent / 100, ref vel, 0.2f);
    }

    IEnumerator Flash(int num)
    {
        isInvincible = true;
        if (player)
        {
            player.animator.SetBool("Hit", true);
        }

        Renderer renderer = GetComponent<Renderer>();
        Color32 originalColor = renderer.material.color;
        for (int i = 0; i < num; i++)
        {
            renderer.material.color = new Color(1f, 1f, 1f, 0.3f);
            yield return new WaitForSeconds(0.1f);

            renderer.material.color = new Color(1f, 1f, 1f, 0.7f);
            yield return new WaitForSeconds(0.1f);
        }

        if (player)
        {
            player.animator.SetBool("Hit", false);
        }

        renderer.material.color = originalColor;
        isInvincible = false;
       
    }
}
