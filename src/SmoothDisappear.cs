using UnityEngine;

/// <summary>
/// Fades its object's sprite out over duration seconds, then removes the object.
/// </summary>
public class SmoothDisappear : MonoBehaviour
{
    public float duration = 1f;

    SpriteRenderer m_renderer;
    float m_time;

    void Start()
    {
        m_renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        m_time += Time.deltaTime;

        // The alpha is set from the elapsed time each frame, after any colour another script set.
        Color color = m_renderer.color;
        m_renderer.color = new Color(color.r, color.g, color.b, Mathf.Lerp(1, 0, m_time / duration));

        if (m_time >= duration)
        {
            Destroy(gameObject);
        }
    }
}
