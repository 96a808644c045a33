/*
 * Camera that follows a target with smoothing, adds a timed random shake, then clamps its position
 * so the orthographic view stays inside the rectangle between two marker transforms. Other code
 * starts a shake by setting shakeDuration and changes the allowed area by reassigning topLeft and
 * bottomRight.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour
{
    public Transform topLeft;
    public Transform bottomRight;

    public Transform target;

    public float dampTime = 0.25f;

    /// <summary>
    /// Seconds of shake remaining; any positive value starts a shake that counts down to zero.
    /// </summary>
    public float shakeDuration = 0f;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    private Camera camera;

    private Vector3 velocity = Vector3.zero;

    void Start()
    {
        camera = GetComponent<Camera>();
    }

    void Update()
    {
        if(target)
        {
            // SmoothDamp carries velocity from frame to frame, so it has to stay a field rather
            // than a local.
            Vector3 destination = Vector3.SmoothDamp(transform.position, target.transform.position, ref velocity, dampTime);

            if(shakeDuration > 0)
            {
                destination += Random.insideUnitSphere * shakeAmount;

                // With decreaseFactor 1, a shakeDuration of 0.2 lasts about 0.2 seconds; a factor
                // of 2 halves that.
                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else
            {
                shakeDuration = 0;
            }

            // Only x and y are taken, so the camera keeps its own depth instead of moving onto the
            // target's z.
            transform.position = new Vector3(destination.x, destination.y, transform.position.z);
        }

        // Clamping runs after following and shaking, so the bounds win over both.
        if (topLeft && bottomRight)
        {
            float screenRatio = (float)Screen.width / Screen.height;
            // The clamp halves the full view size. For example, size 5 at
            // 16:9 gives height 10 and width 17.78, so x stays within 8.89 of each edge.
            float camHeight = camera.orthographicSize * 2f;
            float camWidth = camHeight * screenRatio;
            transform.position = new Vector3(
                            Mathf.Clamp(transform.position.x, topLeft.position.x + (camWidth / 2), bottomRight.position.x - (camWidth / 2)),
                            Mathf.Clamp(transform.position.y, bottomRight.position.y + (camHeight / 2), topLeft.position.y - (camHeight / 2)),
                            transform.position.z);
        }
    }
}
