/*
 * Turns on-screen input into a shared movement axis and jump/fire flags that other code reads
 * through the static properties. Start shows either the keypad or the joystick according to
 * DevVersion.isJoyStick. Drag callbacks set the axis from the drag direction and move the stick
 * knob, while the keypad buttons set axis components directly. LateUpdate clears the jump and fire
 * flags each frame, so a press reads true only until the end of that frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoyStick : MonoBehaviour
{
    public GameObject keyPad = default;
    public GameObject joyStick = default;
    public RectTransform StickBack = default;
    public Transform Stick = default;

    private float radius;
    private Vector3 defaultCenter;
    private Vector3 beginDrag;

    private static Vector3 axis = Vector3.zero;
    private Touch myTouch;

    public static float horizontal
    {
        get
        {
            // With axis (0.5, 0.5), x passes the 0.2 threshold and is returned, while vertical
            // returns 0 because y does not strictly exceed x.
            return Mathf.Abs(axis.x) > 0.2f || Mathf.Abs(axis.x) > Mathf.Abs(axis.y) ? axis.x : 0f;
        }
    }

    public static float vertical
    {
        get
        {
            return Mathf.Abs(axis.y) > 0.1f && Mathf.Abs(axis.x) < Mathf.Abs(axis.y) ? axis.y : 0f;
        }
    }

    public static bool isJump { get; private set; }
    public static bool isFire { get; private set; }

    void Start()
    {
        // 키 패드 조이 스틱 초기화
        keyPad.SetActive(!DevVersion.isJoyStick);
        joyStick.SetActive(DevVersion.isJoyStick);

        // 조이 스틱
        if (DevVersion.isJoyStick)
        {
            // With a background height of 200, radius is 50, and Drag ignores pointers more than
            // 100 from the center.
            radius = StickBack.sizeDelta.y / 4f;
            defaultCenter = Stick.position;
        }
    }

    private void LateUpdate()
    {
        isFire = false;
        isJump = false;
    }

    #region 조이 스틱

    public void BeginDrag(BaseEventData data)
    {
        PointerEventData evt = data as PointerEventData;
        if (evt != null)
        {
            beginDrag = evt.position;
        }
    }

    public void Drag(BaseEventData data)
    {
        PointerEventData evt = data as PointerEventData;
        if (evt != null)
        {
            Vector3 currentPosition = evt.position;

            // Far pointers return early, so the axis keeps its last value.
            if (Vector3.Distance(currentPosition, defaultCenter) > radius * 2f)
            {
                return;
            }

            // The direction is taken from the drag start rather than the center, so the magnitude
            // is the sensitivity or zero.
            axis = (currentPosition - beginDrag).normalized * DevVersion.sensitivity;

            float currentDistance = Vector3.Distance(currentPosition, defaultCenter);

            // Clamps the knob to radius from the center.
            if (currentDistance > radius)
            {
                Stick.position = defaultCenter + axis * radius;
            }
            else
            {
                Stick.position = defaultCenter + axis * currentDistance;
            }
        }
    }

    public void EndDrag()
    {
        axis = Vector3.zero;
        Stick.position = defaultCenter;
    }

    #endregion

    #region 키패드

    public void TopDown() { axis.y = DevVersion.sensitivity; }
    /// <summary>
    /// Releasing a key zeroes the whole component, even if the opposite key is still held.
    /// </summary>
    public void TopUp() { axis.y = 0f; }
    public void LeftDown() { axis.x = -DevVersion.sensitivity; }
    public void LeftUp() { axis.x = 0f; }
    public void RightDown() { axis.x = DevVersion.sensitivity; }
    public void RightUp() { axis.x = 0f; }
    public void DownDown() { axis.y = -DevVersion.sensitivity; }
    public void DownUp() { axis.y = 0f; }

    #endregion

    #region 버튼 처리 

    public void JumpDown() { isJump = true; }
    public void JumpUp() { isJump = false; }

    public void FireDown() { isFire = true; }
    public void FireUp() { isFire = false; }

    #endregion
}
