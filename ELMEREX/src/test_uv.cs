using UnityEngine;

/// <summary>
/// UV动画
/// </summary>
public class test_uv : MonoBehaviour
{
    public float xspeed;
    public float yspeed;

    Vector2 v2;

    // Use this for initialization
    void Start()
    {
        v2 = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // fixedDeltaTime is constant, so the scroll speed is tied to frame rate rather than real
        // time.
        v2.x += Time.fixedDeltaTime * xspeed;
        v2.y += Time.fixedDeltaTime * yspeed;

        // Reading .materials makes a per-renderer copy of the material array, so shared materials
        // are not changed.
        GetComponent<Renderer>().materials[0].mainTextureOffset = v2;
    }

}
