using UnityEngine;
using System.Collections;

/// <summary>
/// On the GameOver scene: loads nextScene after seconds, through the fade.
/// </summary>
public class LoadSceneAfterSeconds : MonoBehaviour
{
    // The stage to retry; PlayerController sets it to Stage2 on a death there.
    public static string nextScene = "Stage1";

    public float seconds = 3f;

    void Start()
    {
        StartCoroutine(LoadAfterSeconds());
    }

    IEnumerator LoadAfterSeconds()
    {
        yield return new WaitForSeconds(seconds);
        FadeTransition.instance.LoadScene(nextScene);
    }
}
