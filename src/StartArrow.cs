/*
 * Blinks a row of arrow sprites between white and transparent for duration seconds, then
 * deactivates itself.
 */
using UnityEngine;

public class StartArrow : MonoBehaviour
{
    public float duration = 5;
    public float speed = 1f;

    public SpriteRenderer[] arrow;

    float m_time;

    Color m_color = new Color(1f,1f,1f,0f);

    void Update()
    {
        m_time += Time.deltaTime;

        if (m_time < duration)
        {
            for (int i = 0; i < arrow.Length; i++)
            {
                // Each arrow's phase is offset by (count minus i) times 0.2, giving 0.6, 0.4 and
                // 0.2 for three arrows, so the blink travels along the row.
                arrow[i].color = Color.Lerp(Color.white, m_color, Mathf.PingPong(Time.time * speed + (arrow.Length - i) * 0.2f, 1));
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
