using UnityEngine;

/// <summary>
/// Keeps the state of the visitor's touch for the scripts that follow the finger.
/// </summary>
public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// True while the screen is touched; updated each frame.
    /// </summary>
    public bool somethingIsClicked;

    void Update()
    {
        somethingIsClicked = Input.GetMouseButton(0);
    }

    /// <summary>
    /// Where the finger is on the screen.
    /// </summary>
    public Vector2 GetTouchPosition()
    {
        return Input.mousePosition;
    }
}
