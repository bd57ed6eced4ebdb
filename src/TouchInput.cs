/*
 * Handles the on-screen left and right touch buttons, keeping at most one side flagged and passing
 * each press or release to Controller as a flip.
 */
using UnityEngine;
public class TouchInput : MonoBehaviour
{
    public bool isRightTouched = false;
    public bool isLeftTouched = false;

    static TouchInput instance;
    public static TouchInput Instance { get { return instance; } }
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Releasing the left side first runs FlipNot before FlipR, so both flags are never true at
    /// once.
    /// </summary>
    public void RightTouchDown()
    {
        LeftTouchUp();
        Time.timeScale = 1f;
        isRightTouched = true;
        Controller.Instance.FlipR();
    }
    public void RightTouchUp()
    {
        Time.timeScale = 1f;
        isRightTouched = false;
        Controller.Instance.FlipNot();
    }

    public void LeftTouchDown()
    {
        RightTouchUp();
        Time.timeScale = 1f;
        isLeftTouched = true;
        Controller.Instance.FlipL();
    }
    public void LeftTouchUp()
    {
        Time.timeScale = 1f;
        isLeftTouched = false;
        Controller.Instance.FlipNot();
    }
}
