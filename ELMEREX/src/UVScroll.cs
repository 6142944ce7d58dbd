/*
 * Scrolls a texture continuously, either through the Renderer's material offset or, when there is
 * no renderer material, through a RawImage's uvRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVScroll : MonoBehaviour
{
    private RawImage rimage;
    
    public Vector2 tiling = new Vector2(1, 1);
    public Vector2 scroll = new Vector2(0f, 0f);
    public Vector2 offset = new Vector2(0f, 0f);
    private Vector2 tempScroll;
    private Material _material;
    void Start()
    {
        var rend = GetComponent<Renderer>();
        if (rend != null)
        {
            // Renderer.material returns an instance for this renderer, so changing the offset does
            // not affect other users of the shared material.
            _material = rend.material;
        }
        if (_material != null)
        {
            _material.mainTextureScale = tiling;
            _material.mainTextureOffset = offset;
        }
        rimage = GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_material != null)
        {
            // scroll is in texture units per second; for example, (0.5, 0) moves half a texture
            // width each second.
            _material.mainTextureOffset += scroll * Time.deltaTime;
        }
        else if (rimage != null)
        {
            tempScroll = scroll * Time.deltaTime;
            Rect rect = rimage.uvRect;
            // Only the position changes here; width and height stay the same, and tiling and
            // offset are not applied on this path.
            rect.Set(rect.x + tempScroll.x, rect.y + tempScroll.y, rimage.uvRect.width, rimage.uvRect.height);
            rimage.uvRect = rect;
        }
    }
}
