using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// UI贴图滚动
/// </summary>
public class RawImageScroll : MonoBehaviour
{

    /// <summary>
    /// 控制UV的xy值增长
    /// </summary>
    public Vector2 scroll = new Vector2();

    //原来的图片
    private RawImage rimage;
    //UV的Rect
    private Rect rect;
    //UV最大值
    public float max;
    // Use this for initialization
    void Start()
    {
        //获取组件
        rimage = GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        rect = rimage.uvRect;
        rect.position += scroll * Time.deltaTime; //控制UV运动，产生滚动的效果
        // Each axis wraps to 0 alone once past max, so the texture keeps scrolling.
        if (rect.position.x > max)//当UV大于max时，重置为0
        {
            rect.position = new Vector2(0, rect.y);
        }
        if (rect.position.y > max)//当UV大于max时，重置为0
        {
            rect.position = new Vector2(rect.position.x, 0);
        }
        rimage.uvRect = rect;
    }
}
