/*
 * Holds the level score and the camera areas. The score is capped at 100 and mirrored to the UI
 * text. At start, the player's position picks the active camera area, using the same 1-based
 * sub-stage numbers that ChangeSubStage accepts from other code.
 */
using UnityEngine;

using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    PlayerController player;

    public Camera2D camera2D;

    public Text scoreText;

    public CameraBounds[] cameraMoveBounds;

    /// <summary>
    /// Set when the boss dies and read by the final goal portal.
    /// </summary>
    public bool end;

    public AudioSource bgm;
    
    int nScore;

    internal int score
    {
        get { return nScore; }
        set
        {
            nScore = value;

            // Any value above 100 is stored as 100; for example, setting 101 stores 100.
            if(nScore > 100)
            {
                nScore = 100;
            }

            scoreText.text = nScore + " / 100";
        }
    }
	void Start ()
    {
        player = FindObjectOfType<PlayerController>();

        for (int i = 0; i < cameraMoveBounds.GetLength(0); i++)
        {
            var colliders = Physics2D.OverlapAreaAll(cameraMoveBounds[i].topLeft.position, cameraMoveBounds[i].bottomRight.position);

            foreach (var c in colliders)
            {
                if (c.gameObject == player.gameObject)
                {
                    // If the player overlaps several areas, the last one in the array wins.
                    ChangeSubStage(i + 1);
                }
            }
        }
    }
    public void ChangeSubStage(int i)
    {
        // Valid numbers run from 1 to the array length; with three areas, 3 selects index 2, while
        // 0 or 4 is rejected.
        if(i <= 0 || i > cameraMoveBounds.GetLength(0))
        {
            Debug.LogError("i is illegal sub stage number : " + i);
            return;
        }

        camera2D.topLeft = cameraMoveBounds[i - 1].topLeft;
        camera2D.bottomRight = cameraMoveBounds[i - 1].bottomRight;
    }
}
