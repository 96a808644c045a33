/*
 * Bounce pad: on collision it makes the player jump with jumpForce, or failing that any
 * GroundUnit. The Player tag is checked first.
 */
using UnityEngine;

public class JumpObject : MonoBehaviour
{
    public float jumpForce = 100;

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            other.gameObject.GetComponent<PlayerController>().Jump(jumpForce);
        }
        else if(other.gameObject.GetComponent<GroundUnit>())
        {
            other.gameObject.GetComponent<GroundUnit>().Jump(jumpForce);
        }
    }
}
