/*
 * Each frame this spins the object by Axis times 0.01 degrees per component, with the sign flipped
 * per axis by the Inverse flags, and the spin is frame-rate dependent. When Shake is on, it also
 * offsets the local position by ShakeAM times the sine of a phase that advances Frequency degrees
 * per second. All three components share one sine, so the object moves back and forth along a
 * single line.
 */
using UnityEngine;
/// <summary>
/// 浮动效果
/// </summary>
public class RotationEx : MonoBehaviour
{
    [Tooltip("各个轴向的旋转速度")]
    public Vector3 Axis;
    [Tooltip("是否逆向旋转各个轴向")]
    public bool XInverse;
    [Tooltip("是否逆向旋转各个轴向")]
    public bool YInverse;
    [Tooltip("是否逆向旋转各个轴向")]
    public bool ZInverse;

    [Tooltip("是否开启浮动效果")]
    public bool Shake;
    [Tooltip("浮动幅度")]
    public Vector3 ShakeAM = new Vector3(1, 1, 1);
    [Tooltip("浮动频率")]
    public float Frequency = 1;


    Vector3 _originalPos;
    float _rot;

    void Awake()
    {
        _originalPos = transform.localPosition;
    }

    void Update()
    {
        int xa = XInverse ? -1 : 1;
        int ya = YInverse ? -1 : 1;
        int za = ZInverse ? -1 : 1;
        transform.Rotate(Axis.x * xa * .01f, Axis.y * ya * .01f, Axis.z * za * .01f);

        _rot += Frequency * Time.deltaTime;
        // The phase wraps to zero at 360, so at the default Frequency of 1 one bob cycle lasts 360
        // seconds.
        if (_rot >= 360)
        {
            _rot = 0;
        }
        if (Shake)
        {
            float x = ShakeAM.x * Mathf.Sin(Mathf.Deg2Rad * _rot);
            float y = ShakeAM.y * Mathf.Sin(Mathf.Deg2Rad * _rot);
            float z = ShakeAM.z * Mathf.Sin(Mathf.Deg2Rad * _rot);
            transform.localPosition = _originalPos + new Vector3(x, y, z);
        }

    }

    void OnDisable()
    {
        // Disabling restores the position captured in Awake and removes any shake offset; the
        // rotation is left as it is.
        transform.localPosition = _originalPos;
    }

}
