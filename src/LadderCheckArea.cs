/*
 * Defines the area around a ladder. At start it hands the ladder every collider overlapping its
 * BoxCollider2D, and when the player leaves the area without climbing, it restores their
 * collisions with those colliders.
 */
using UnityEngine;

public class LadderCheckArea : MonoBehaviour
{
    public Ladder ladder;

	void Start ()
    {
        var collider = GetComponent<BoxCollider2D>();
        ladder.collidersToOff = Physics2D.OverlapAreaAll(collider.bounds.min, collider.bounds.max);
	}
    void OnTriggerExit2D(Collider2D other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        if(!other.GetComponent<PlayerController>().climbingLadder)
        {
            ladder.RestoreCollision();
        }
    }
}
