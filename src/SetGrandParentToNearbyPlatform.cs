/*
 * At load, casts a ray one unit down on the Ground layer. If it hits ground and both a parent and
 * a grandparent exist, the hit collider becomes the parent's parent, so the whole group rides
 * along with that ground.
 */
using UnityEngine;

public class SetGrandParentToNearbyPlatform : MonoBehaviour
{

    void Awake()
    {
        var hit = Physics2D.Raycast(transform.position, Vector2.down, 1, LayerMask.GetMask("Ground"));
        if(hit.collider != null)
        {
            if(transform.parent != null && transform.parent.parent != null)
            {
                transform.parent.parent = hit.collider.transform;
            }
        }
    }
}
