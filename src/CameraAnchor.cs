/*
 * Places its object at one of nine anchor points of an orthographic camera's visible area, plus
 * offsets in screen pixels and in fractions of that area, and can scale it to fit the height left
 * between two pixel margins. Update does nothing until Start has run. In play mode with
 * runOnlyOnce it places the object once and disables itself, and the ScreenManager.onScreenResize
 * subscription made in Awake reruns it after a resize. The visible area is built around the world
 * origin, not around the camera's position.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("IXRIVEX/RESOLUTION/CameraAnchor")]
public class CameraAnchor : MonoBehaviour
{
    public delegate void RepaintAction();

    /// <summary>
    /// Filled from Camera.main in Update when left empty; nothing is placed while no camera is
    /// found.
    /// </summary>
    public Camera camera;

    public enum AnchorSide
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    };
    public AnchorSide side = AnchorSide.Center;

    public bool runOnlyOnce = true;

    public Vector2 relativeOffset = Vector2.zero;

    public Vector2 pixelOffset = Vector2.zero;

    public enum StretchType
    {
        none,
        stretch,
        fix
    };    

    public StretchType stretchType;
    public float topMarginPixel;
    public float bottomMarginPixel;
    public int pixelHeight;

    private Transform mTrans;    

    private bool mStarted;
    private Rect mRect = new Rect();

    void Awake()
    {
        mTrans = transform;
        ScreenManager.onScreenResize += ScreenSizeChanged;
    }

    void OnDestroy()
    {
        ScreenManager.onScreenResize -= ScreenSizeChanged;
    }

    void ScreenSizeChanged()
    {
        // Calls Update directly because the component may already have disabled itself after its
        // first placement.
        if (mStarted && runOnlyOnce) Update();
    }

    void Start()
    {
        mStarted = true;
    }

    void Update()
    {
        if (!mStarted) return;

        if (camera == null)
            camera = Camera.main;

        if (camera == null) return;
                
        UpdatePosition();

        if (runOnlyOnce && Application.isPlaying)
        {
            enabled = false;
        }
    }

    public void UpdatePosition()
    {
        // Half-extents come from orthographicSize and the screen ratio: size 5 on 1920x1080 gives
        // x from -8.89 to 8.89 and y from -5 to 5.
        float ratio = (float)Screen.width / Screen.height;
        mRect.yMin = -camera.orthographicSize;
        mRect.xMin = -camera.orthographicSize * ratio;
        mRect.yMax = -mRect.yMin;
        mRect.xMax = -mRect.xMin;

        float x = (mRect.xMin + mRect.xMax) * 0.5f;
        float y = (mRect.yMin + mRect.yMax) * 0.5f;
        Vector3 v = new Vector3(x, y, mTrans.position.z);

        if (side != AnchorSide.Center)
        {
            // X position

            if (side == AnchorSide.Right || side == AnchorSide.TopRight || side == AnchorSide.BottomRight)
                v.x = mRect.xMax;
            else if (side == AnchorSide.Top || side == AnchorSide.Center || side == AnchorSide.Bottom)
                v.x = x;
            else
                v.x = mRect.xMin;

            // Y position

            if (side == AnchorSide.Top || side == AnchorSide.TopRight || side == AnchorSide.TopLeft)
                v.y = mRect.yMax;
            else if (side == AnchorSide.Left || side == AnchorSide.Center || side == AnchorSide.Right)
                v.y = y;
            else
                v.y = mRect.yMin;
        }

        float cameraWitdh = mRect.width;
        float cameraHeight = mRect.height;
        // Pixel offsets are scaled by world units per pixel: with that 17.78-unit width,
        // pixelOffset.x 100 adds 100*17.78/1920, about 0.93, while relativeOffset.x 0.5 adds half
        // the width.
        v.x += pixelOffset.x * (cameraWitdh / Screen.width) + relativeOffset.x * cameraWitdh;
        v.y += pixelOffset.y * (cameraHeight / Screen.height) + relativeOffset.y * cameraHeight;

        // Update the position only if necessary
        if (mTrans.position != v) mTrans.position = v;

        // Scale is reset on each run so earlier stretch results do not compound.
        mTrans.localScale = Vector3.one;

        if (stretchType != StretchType.none)
        {
            // Margins are converted to world units at the default resolution: with DefaultHeight
            // 1280 and DefaultSize 6.4, 100 pixels become 100/1280*12.8 = 1 unit.
            float topCameraSize = topMarginPixel / ScreenManager.Instance.DefaultHeight * ScreenManager.Instance.DefaultSize * 2f;
            float bottomCameraSize = bottomMarginPixel / ScreenManager.Instance.DefaultHeight * ScreenManager.Instance.DefaultSize * 2f;
            float pixelCameraSize = pixelHeight / (float)ScreenManager.Instance.DefaultHeight * ScreenManager.Instance.DefaultSize * 2f;

            // World height left between the two margins at the current camera size.
            float nowValue = cameraHeight - topCameraSize - bottomCameraSize;

            if (stretchType == StretchType.fix)
            {
                // fix only shrinks, uniformly in x and y, when the space is smaller than the
                // content; stretch scales y alone and may also enlarge.
                if (nowValue < pixelCameraSize)
                {
                    mTrans.localScale = new Vector3(nowValue / pixelCameraSize, nowValue / pixelCameraSize, 1f);
                }
            }
            else if (stretchType == StretchType.stretch)
            {
                mTrans.localScale = new Vector3(1f, nowValue/pixelCameraSize, 1f);
            }
        }
    }
}
