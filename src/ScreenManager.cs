using UnityEngine;

/// <summary>
/// Holds the design resolution and tells listeners when the screen size changes.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public static ScreenManager Instance { get; private set; }
    public static event System.Action onScreenResize;

    public int DefaultHeight = 1080;
    public float DefaultSize = 5f;

    private int width;
    private int height;

    void Awake()
    {
        Instance = this;
        width = Screen.width;
        height = Screen.height;
    }

    void Update()
    {
        if (Screen.width != width || Screen.height != height)
        {
            width = Screen.width;
            height = Screen.height;
            if (onScreenResize != null) onScreenResize();
        }
    }
}
