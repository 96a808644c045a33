/*
 * Fires copies of the bullet prefab sideways, one every shootingDelay seconds, for as long as the
 * object lives. Start caches the AudioSource and starts the endless ShootCanon coroutine. Each
 * pass of the coroutine spawns a bullet one unit out on the facing side, sets its speed, parents
 * it to the cannon and plays the shot sound.
 */
using UnityEngine;
using System.Collections;

public class Canon : MonoBehaviour
{
    public float bulletSpeed = 5f;
    public float shootingDelay = 2f;
    public Rigidbody2D bullet;
    public bool facingRight;

    private AudioSource audioSource;
    /// <summary>
    /// This is the spawn offset. It is negated when the cannon faces left, so each bullet appears
    /// on the side it travels toward.
    /// </summary>
    private Vector3 offset = new Vector3(1f,0,0);

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine("ShootCanon");
    }

    IEnumerator ShootCanon()
    {
        while (true)
        {
            // The wait comes before the spawn, so the first shot fires shootingDelay seconds after
            // Start rather than at once.
            yield return new WaitForSeconds(shootingDelay);
            Rigidbody2D bulletInstance;
            if (facingRight)
            {
                bulletInstance = Instantiate(bullet, transform.position + offset, Quaternion.Euler(Vector3.zero));
                bulletInstance.velocity = new Vector2(bulletSpeed, 0);
            } else
            {
                bulletInstance = Instantiate(bullet, transform.position + (offset * -1), Quaternion.Euler(Vector3.zero));
                bulletInstance.velocity = new Vector2(-bulletSpeed, 0);
                Vector3 scale = bulletInstance.GetComponent<Transform>().localScale;
                scale.x *= -1;
                bulletInstance.GetComponent<Transform>().localScale = scale;
            }
            bulletInstance.transform.parent = transform;

            audioSource.Play();
        }
    }
}
