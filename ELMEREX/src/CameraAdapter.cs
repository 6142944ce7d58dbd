using UnityEngine;

/// <summary>
/// Keeps a camera's view wide enough on screens narrower than the design aspect: the configured
/// size (orthographic size or field of view) is scaled up by how much narrower the screen is.
/// </summary>
public class CameraAdapter : MonoBehaviour
{
    public float LandscapeAspect = 16f / 9f;
    public float PortraitAspect = 9f / 16f;

    private float _size;
    private ScreenOrientation _orientation = ScreenOrientation.LandscapeRight;

    void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            _size = cam.orthographic ? cam.orthographicSize : cam.fieldOfView;
        }
    }

    public void Adapt(float size, ScreenOrientation orientation)
    {
        _size = size;
        _orientation = orientation;
        Recaculate();
    }

    public void Recaculate()
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null || Screen.height == 0)
        {
            return;
        }
        float design = _orientation == ScreenOrientation.Portrait ? PortraitAspect : LandscapeAspect;
        float aspect = (float)Screen.width / Screen.height;
        float size = aspect < design ? _size * design / aspect : _size;
        if (cam.orthographic)
        {
            cam.orthographicSize = size;
        }
        else
        {
            cam.fieldOfView = size;
        }
    }
}
