/*
 * Moves the platform transform through the points array at constant speed, starting at
 * currentPointIndex and wrapping to 0 after the last point. The component turns itself off when no
 * Renderer is found among its children.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public Transform platform;

    public float moveSpeed = 10f;
    
    /// <summary>
    /// Must be below points.Length, because Start indexes points with it directly.
    /// </summary>
    public uint currentPointIndex;
    public Transform[] points;
    Transform currentPoint;

    new Renderer renderer;
    
    void Start ()
    {
        currentPoint = points[currentPointIndex];
        renderer = GetComponentInChildren<Renderer>();
        if(renderer == null)
        {
            // Falls back to searching child by child and returns as soon as one child yields a
            // Renderer.
            for(int i=0;i<transform.childCount;i++)
            {
                renderer = transform.GetChild(i).GetComponentInChildren<Renderer>();

                if(renderer != null)
                {
                    return;
                }
            }
        }
        if(renderer == null)
        {
            enabled = false;
            Debug.LogWarning("MoveUpDown : can't renderer");
            return;
        }
	}
	
	void FixedUpdate ()
    {
        if(!platform)
        {
            return;
        }
     
        // Each physics tick moves moveSpeed times the fixed step; for example, 10 × 0.02 = 0.2
        // units.
        platform.position = Vector3.MoveTowards(platform.position, currentPoint.position, Time.deltaTime * moveSpeed);
        // MoveTowards lands exactly on the target once it is within one step, so this exact
        // comparison is reached.
        if(platform.position == currentPoint.position)
        {
            currentPointIndex++;
            if (currentPointIndex == points.Length)
            {
                currentPointIndex = 0;
            }

            currentPoint = points[currentPointIndex];
        }
	}
}
