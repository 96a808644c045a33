/*
 * Collectible that raises the score by one through GameController.score, which caps at 100, then
 * plays its clip at its position and destroys its parent object.
 */
using UnityEngine;

public class SporeItem : MonoBehaviour
{
    GameController controller;
    AudioSource audioSource;

    void Start ()
    {
        controller = FindObjectOfType<GameController>();
        audioSource = GetComponent<AudioSource>();
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            controller.score++;
            AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);
            Destroy(gameObject.transform.parent.gameObject);
        }
    }
}
