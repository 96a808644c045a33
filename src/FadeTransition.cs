using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The one screen fade, kept across scenes: LoadScene fades the full-screen image to black, loads
/// the scene, and fades back in.
/// </summary>
public class FadeTransition : MonoBehaviour
{
    public static FadeTransition instance;

    public Image fadeImage;
    public float fadeTime = 0.5f;

    void Awake()
    {
        // A copy from a reloaded scene gives way to the instance already kept.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(Fade(sceneName));
    }

    IEnumerator Fade(string sceneName)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            fadeImage.color = new Color(0, 0, 0, t / fadeTime);
            yield return null;
        }
        fadeImage.color = Color.black;
        SceneManager.LoadScene(sceneName);
        yield return null;

        for (float t = fadeTime; t > 0; t -= Time.deltaTime)
        {
            fadeImage.color = new Color(0, 0, 0, t / fadeTime);
            yield return null;
        }
        fadeImage.color = new Color(0, 0, 0, 0);
    }
}
