/*
 * Pickup that gives the player 5 bullets on contact, plays its clip at its own position and
 * destroys its parent object, so it must sit under a parent.
 */
using UnityEngine;

public class BulletItem : MonoBehaviour
{
    AudioSource audioSource;
    
    void Start ()
    {
        audioSource = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D(Collider2D other)
    {
	    if(other.tag == "Player")
        {
            other.GetComponent<PlayerController>().AddBullet(5);
            AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
