/*
 * Settings panel that exposes developer mode, joystick mode and input sensitivity as static
 * properties other code reads. The toggles and slider write them, sensitivity is loaded from
 * PlayerPrefs at start, and it is saved when the component is disabled.
 */
using UnityEngine.UI;

public class DevVersion : UnityEngine.MonoBehaviour
{
    public Toggle toggleDev;
    public Toggle toggleJoystick;
    public Slider slider;
    public Text sliderText;

    public static bool isDevMode
    {
        get;
        private set;
    }

    public static bool isJoyStick
    {
        get;
        private set;
    }

    public static float sensitivity
    {
        get;
        private set;
    } = 0.86f;

    void Start()
    {
        isDevMode = toggleDev.isOn;
        isJoyStick = toggleJoystick.isOn;

        sensitivity = UnityEngine.PlayerPrefs.GetFloat("sensitivity", 0.86f);

        // Inverse of the mapping in OnSlider: sensitivity 0.86 gives slider 0.72, and
        // OnSlider(0.72) gives back 0.86.
        slider.value = (sensitivity - 0.5f) * 2;
        sliderText.text = sensitivity.ToString("F2");
    }

    void OnDisable()
    {
        UnityEngine.PlayerPrefs.SetFloat("sensitivity", sensitivity);
        UnityEngine.PlayerPrefs.Save();
    }

    public void OnToggleDevMode(bool bActive)
    {
        // Reads the toggle itself rather than the argument.
        isDevMode = toggleDev.isOn;
    }

    public void OnToggleJoystickMode(bool bActive)
    {
        isJoyStick = toggleJoystick.isOn;
    }

    public void OnSlider(float value)
    {
        // Maps slider values 0 to 1 onto sensitivity values 0.5 to 1.
        sensitivity = UnityEngine.Mathf.Lerp(0.5f, 1, value);
        sliderText.text = sensitivity.ToString("F2");
    }
}
