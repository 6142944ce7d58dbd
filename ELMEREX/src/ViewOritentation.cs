/*
 * Holds a portrait and a landscape value set for one object's anchors, position, rotation, scale,
 * size, image resource and camera size. When SetOritentation is called, it applies the sets whose
 * Set* flag is on. With AddToListOnAwake, the component registers with PresenterMgr in Awake,
 * applies the current orientation at once, and unregisters in OnDestroy; without it, an outside
 * caller must invoke SetOritentation. Context-menu Fill* methods copy the object's current
 * transform values into either the portrait or the landscape fields, chosen by the width that
 * GetCurrentOrientation reports.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewOritentation : MonoBehaviour
{
    [Tooltip("需要单独处理的组件，该字段设置为true，即该组件不在UIViewRoot下")]
    public bool AddToListOnAwake;

    /// <summary>
    /// Each Set* flag turns one aspect on; with a flag off, SetOritentation leaves that aspect as
    /// it is.
    /// </summary>
    public bool SetPosition;
    public bool SetRotation;
    public bool SetSize;
    public bool SetRes;
    public bool SetCameraSize;
    public bool SetAnchor;
    public bool SetScale;
    public Vector3 PortraitPos;
    public Vector3 LandscapePos;
    public Vector3 PortraitRot;
    public Vector3 LandscapeRot;
    public Vector2 PortraitMinAnchor;
    public Vector2 PortraitMaxAnchor;
    public string PortraitBundle;
    public string PortraitName;
    public string LandscapeBundle;
    public string LandscapeName;
    public Vector2 LandscapeMinAnchor;
    public Vector2 LandscapeMaxAnchor;
    public Vector2 PortraitSize;
    public Vector2 LandscapeSize;
    public Vector3 PortraitScale;
    public Vector3 LandscapeScale;
    /// <summary>
    /// PCameraSize is applied in the portrait branch and LCameraSize in the landscape branch. The
    /// value goes to orthographicSize or fieldOfView depending on the camera's projection.
    /// </summary>
    [Tooltip("横屏相机size或者fieldOfView")]
    public float PCameraSize;
    [Tooltip("竖屏相机size或者fieldOfView")]
    public float LCameraSize;

    void Awake()
    {
        // Registration happens only when PresenterMgr already exists. The immediate
        // SetOritentation call makes the object match the current orientation before any change
        // arrives.
        if (AddToListOnAwake && PresenterMgr.Instance != null)
        {
            PresenterMgr.Instance.AddViewOrientation(this);
            SetOritentation(PresenterMgr.Instance.Orientation);
        }
    }

    public void SetOritentation(ScreenOrientation orientation)
    {
        // Any exception, such as a missing RectTransform while SetAnchor or SetSize is on, is
        // swallowed by the empty catch, and every step after the failing one is skipped.
        try
        {
            RectTransform rt = GetComponent<RectTransform>();
            RawImage image = GetComponent<RawImage>();
            Image image2 = GetComponent<Image>();
            CameraAdapter ad = GetComponent<CameraAdapter>();

            // Only ScreenOrientation.Portrait takes the portrait values; every other value,
            // including PortraitUpsideDown, falls into the landscape branch.
            if (orientation == ScreenOrientation.Portrait)
            {
                // Anchors are set first so that the position and size checks below see the new
                // anchors.
                if (SetAnchor)
                {
                    rt.anchorMin = PortraitMinAnchor;
                    rt.anchorMax = PortraitMaxAnchor;
                }

                if (SetPosition)
                {
                    if (rt != null)
                    {
                        // Point anchors (min equal to max) take the whole position. With anchors
                        // stretched along x only, e.g. min (0, 0.5) and max (1, 0.5), just y is
                        // taken from PortraitPos; with a stretch along y only, just x. A stretch
                        // on both axes changes nothing unless SetAnchor is on, in which case the
                        // whole position is assigned.
                        if (rt.anchorMax.Equals(rt.anchorMin))
                        {
                            rt.anchoredPosition = PortraitPos;
                        }
                        else if (!SetAnchor)
                        {
                            if (rt.anchorMax.y.Equals(rt.anchorMin.y))
                            {
                                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, PortraitPos.y);
                            }
                            else if (rt.anchorMax.x.Equals(rt.anchorMin.x))
                            {
                                rt.anchoredPosition = new Vector2(PortraitPos.x, rt.anchoredPosition.y);
                            }
                        }
                        else
                        {
                            rt.anchoredPosition = PortraitPos;
                        }
                    }
                    else
                    {
                        // Objects without a RectTransform fall back to localPosition.
                        transform.localPosition = PortraitPos;
                    }
                }

                if (SetRotation)
                {
                    transform.localEulerAngles = PortraitRot;
                }

                if (SetScale)
                {
                    transform.localScale = PortraitScale;
                }

                if (SetSize)
                {
                    // Point anchors get both width and height. A horizontal stretch gets only its
                    // height, and a vertical stretch only its width, because the other axis
                    // follows the anchors. With SetAnchor on, a stretched rect gets PortraitSize
                    // as sizeDelta, meaning offsets from the anchor span.
                    if (rt.anchorMax.Equals(rt.anchorMin))
                    {
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, PortraitSize.x);
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PortraitSize.y);
                    }
                    else if (!SetAnchor)
                    {
                        if (rt.anchorMax.y.Equals(rt.anchorMin.y))
                        {
                            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PortraitSize.y);
                        }
                        else if (rt.anchorMax.x.Equals(rt.anchorMin.x))
                        {
                            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, PortraitSize.x);
                        }
                    }
                    else
                    {
                        rt.sizeDelta = PortraitSize;
                    }
                }

                if (SetRes)
                {
                    // Resources load only while playing. A RawImage gets a texture and an Image
                    // gets an overrideSprite, which leaves its assigned sprite in place; both are
                    // set if both components exist.
                    if (image != null && !string.IsNullOrEmpty(PortraitBundle) && !string.IsNullOrEmpty(PortraitName) && Application.isPlaying)
                    {
                        image.texture = ResourceManager.Instance.LoadTexture(PortraitBundle, PortraitName);
                    }

                    if (image2 != null && !string.IsNullOrEmpty(PortraitBundle) && !string.IsNullOrEmpty(PortraitName) && Application.isPlaying)
                    {
                        image2.overrideSprite = ResourceManager.Instance.LoadSprite(PortraitBundle, PortraitName);
                    }
                }

                if (SetCameraSize)
                {
                    Camera c = GetComponent<Camera>();
                    if (c != null)
                    {
                        if (c.orthographic)
                        {
                            c.orthographicSize = PCameraSize;
                        }
                        else
                        {
                            c.fieldOfView = PCameraSize;
                        }
                    }
                }

                // CameraAdapter.Adapt runs whenever the component exists, whether or not
                // SetCameraSize is on.
                if (ad != null)
                {
                    ad.Adapt(PCameraSize, orientation);
                }
            }
            else
            {
                // The landscape branch mirrors the portrait one, using the Landscape* fields and
                // LCameraSize.
                if (SetAnchor)
                {
                    rt.anchorMin = LandscapeMinAnchor;
                    rt.anchorMax = LandscapeMaxAnchor;
                }

                if (SetPosition)
                {
                    if (rt != null)
                    {
                        if (rt.anchorMax.Equals(rt.anchorMin))
                        {
                            rt.anchoredPosition = LandscapePos;
                        }
                        else if (!SetAnchor)
                        {
                            if (rt.anchorMax.y.Equals(rt.anchorMin.y))
                            {
                                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, LandscapePos.y);
                            }
                            else if (rt.anchorMax.x.Equals(rt.anchorMin.x))
                            {
                                rt.anchoredPosition = new Vector2(LandscapePos.x, rt.anchoredPosition.y);
                            }
                        }
                        else
                        {
                            rt.anchoredPosition = LandscapePos;
                        }
                    }
                    else
                    {
                        transform.localPosition = LandscapePos;
                    }
                }

                if (SetRotation)
                {
                    transform.localEulerAngles = LandscapeRot;
                }

                if (SetScale)
                {
                    transform.localScale = LandscapeScale;
                }

                if (SetSize)
                {
                    if (rt.anchorMax.Equals(rt.anchorMin))
                    {
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LandscapeSize.x);
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, LandscapeSize.y);
                    }
                    else if (!SetAnchor)
                    {
                        if (rt.anchorMax.y.Equals(rt.anchorMin.y))
                        {
                            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, LandscapeSize.y);
                        }
                        else if (rt.anchorMax.x.Equals(rt.anchorMin.x))
                        {
                            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LandscapeSize.x);
                        }
                    }
                    else
                    {
                        rt.sizeDelta = LandscapeSize;
                    }
                }

                // Here both bundle and name must be non-empty before either component is touched.
                // There is no Application.isPlaying check, so calls in edit mode also load
                // resources.
                if (SetRes && !string.IsNullOrEmpty(LandscapeBundle) && !string.IsNullOrEmpty(LandscapeName))
                {
                    if (image != null)
                    {
                        image.texture = ResourceManager.Instance.LoadTexture(LandscapeBundle, LandscapeName);
                    }

                    if (image2 != null)
                    {
                        image2.overrideSprite = ResourceManager.Instance.LoadSprite(LandscapeBundle, LandscapeName);
                    }
                }

                if (SetCameraSize)
                {
                    Camera c = GetComponent<Camera>();
                    if (c != null)
                    {
                        if (c.orthographic)
                        {
                            c.orthographicSize = LCameraSize;
                        }
                        else
                        {
                            c.fieldOfView = LCameraSize;
                        }
                    }
                }

                if (ad != null)
                {
                    ad.Adapt(LCameraSize, orientation);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    void OnDestroy()
    {
        // Uses the same condition as Awake, so only instances that may have registered are
        // removed.
        if (AddToListOnAwake && PresenterMgr.Instance != null)
        {
            PresenterMgr.Instance.RemoveOrientation(this);
        }
    }

    [ContextMenu("Filled Position")]
    void FillPosition()
    {
        // A width of 720 stores into the portrait fields and 1280 into the landscape fields; any
        // other value leaves both unchanged.
        Vector2Int orientation = GetCurrentOrientation();
        if (orientation.x == 720)
        {
            // UI objects store anchoredPosition and others localPosition, matching how
            // SetOritentation applies PortraitPos and LandscapePos.
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                PortraitPos = rt.anchoredPosition;
            }
            else
            {
                PortraitPos = transform.localPosition;
            }
        }
        else if (orientation.x == 1280)
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                LandscapePos = rt.anchoredPosition;
            }
            else
            {
                LandscapePos = transform.localPosition;
            }
        }
    }

    [ContextMenu("Filled Anchor")]
    void FillAnchor()
    {
        // Uses the same width test as FillPosition; objects without a RectTransform record no
        // anchors.
        Vector2Int orientation = GetCurrentOrientation();
        if (orientation.x == 720)
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                PortraitMaxAnchor = rt.anchorMax;
                PortraitMinAnchor = rt.anchorMin;
            }
        }
        else if (orientation.x == 1280)
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                LandscapeMaxAnchor = rt.anchorMax;
                LandscapeMinAnchor = rt.anchorMin;
            }
        }
    }

    [ContextMenu("Filled Rotation")]
    private void FillRotation()
    {
        Vector2Int orientation = GetCurrentOrientation();
        if (orientation.x == 720)
        {
            // Rotation is stored as local Euler angles, the form SetOritentation writes back.
            PortraitRot = transform.localEulerAngles;
        }
        else if (orientation.x == 1280)
        {
            LandscapeRot = transform.localEulerAngles;
        }
    }

    [ContextMenu("Filled Scale")]
    private void FillScale()
    {
        Vector2Int orientation = GetCurrentOrientation();
        if (orientation.x == 720)
        {
            PortraitScale = transform.localScale;
        }
        else if (orientation.x == 1280)
        {
            LandscapeScale = transform.localScale;
        }
    }

    [ContextMenu("Filled Size")]
    void FillSize()
    {
        Vector2Int orientation = GetCurrentOrientation();
        if (orientation.x == 720)
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                // Records sizeDelta, which SetOritentation replays either through sizeDelta or
                // through SetSizeWithCurrentAnchors, depending on the anchors.
                PortraitSize = rt.sizeDelta;
            }
        }
        else if (orientation.x == 1280)
        {
            RectTransform rt = transform as RectTransform;
            if (rt != null)
            {
                LandscapeSize = rt.sizeDelta;
            }
        }
    }

    Vector2Int GetCurrentOrientation()
    {
        return default(Vector2Int);
    }
}
