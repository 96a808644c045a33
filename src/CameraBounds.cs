using UnityEngine;

/// <summary>
/// One sub-stage's camera bounds, set in the inspector on GameController.
/// </summary>
[System.Serializable]
public class CameraBounds
{
    public Transform topLeft;
    public Transform bottomRight;
}
