/*
 * Shows an integer as a row of sprite images, with one digit per Image in Num, and loads each
 * digit sprite from bundle by the name Prefx plus the digit character. SetNum zero-pads the
 * absolute value to the length of Num and can hide the leading padding images. It then lays the
 * visible images out in a horizontal row that keeps the first image's y and z. Last, it can show a
 * sign image just left of the first visible digit. Excute runs SetNum again with the stored value
 * from the context menu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片字体显示
/// </summary>
/// 
public class ImageFont : MonoBehaviour
{
    public SNGStyle SngStyle;
    public Image[] Sng;

    /// <summary>
    /// 数组末端数值个数，请先加满
    /// </summary>
    public Image[] Num;
    public string Prefx;
    public string bundle;

    /// <summary>
    /// 是否填满数组中子物体，如不启用，会憑白消失
    /// </summary>
    public bool IsFilled;
    private int _value;
    public int Value { get { return _value; } }
    public ImageFontAlign Align;
    public float Internal = 20;

    /// <summary>
    /// 设置数值
    /// </summary>
    /// <param name="param"></param>
    public void SetNum(int param)
    {
        // Every digit image is hidden first, so digits left over from an earlier, longer value do
        // not stay visible.
        for (int i = 0; i < Num.Length; i++)
        {
            Num[i].gameObject.SetActive(false);
        }


        _value = param;
        int val = Mathf.Abs(param);
        // Example: with 4 images and param -37 the text is "0037". A value with more digits than
        // Num gives a longer string, and the check below shows only its leftmost Num.Length
        // characters.
        string num = val.ToString().PadLeft(Num.Length, '0');

        char[] cs = num.ToCharArray();

        for (int i = 0; i < cs.Length; i++)
        {
            if (i < Num.Length)
            {
                Num[i].gameObject.SetActive(true);
                Num[i].overrideSprite = ResourceManager.Instance.LoadSprite(bundle, Prefx + cs[i]);

            }
        }

        // With 4 images and value 37, r is "37" and d is "0037", so vl is 2 and Num[0] and Num[1]
        // are hidden. When the value has at least as many digits as Num, vl is zero or less and
        // nothing is hidden.
        if (!IsFilled)
        {
            string r = val.ToString();
            string d = val.ToString().PadLeft(Num.Length, '0');

            int rl = r.ToCharArray().Length;
            int dl = d.ToCharArray().Length;

            int vl = dl - rl;

            for (int i = 0; i < vl; i++)
            {
                Num[i].gameObject.SetActive(false);
            }
        }

        // The count uses activeInHierarchy, so if the parent object is inactive the count stays
        // zero and layout stops here.
        int imgcount = 0;
        for (int i = 0; i < Num.Length; i++)
        {
            if (Num[i].gameObject.activeInHierarchy)
            {
                imgcount++;
            }
        }

        if (imgcount == 0)
        {
            return;
        }

        // The step between neighbouring digits is w + Internal. The row keeps the first image's y
        // and z and only changes x.
        float w = Num[0].flexibleWidth;
        float h = Num[0].flexibleHeight;
        Vector3 pos = Num[0].transform.localPosition;
        // The parity of the visible count picks the starting offset, so that the row is symmetric
        // about x = 0.
        int re = imgcount % 2;
        switch (Align)
        {
            case ImageFontAlign.Center:
                //偶数
                if (re == 0)
                {
                    // Example for an even count: with imgcount 4, w 10 and Internal 20, index is 2
                    // and the start is 1*30 + 15 = 45. The digits land at x = -45, -15, 15 and 45.
                    int index = imgcount / 2;
                    //偶数
                    float beginfierce = (index - 1) * (Internal + w) + (Internal + w) / 2;
                    Vector3 beginV = new Vector3(-beginfierce, pos.y, pos.z);

                    int cc = 0;
                    for (int i = 0; i < Num.Length; i++)
                    {
                        if (!Num[i].gameObject.activeInHierarchy) continue;

                        Num[i].transform.localPosition = beginV + new Vector3(cc * (w + Internal), 0, 0);
                        cc++;
                    }
                }
                else
                {
                    // Example for an odd count: with imgcount 3, w 10 and Internal 20, index is 1
                    // and the start is 30. The digits land at -30, 0 and 30, so the middle digit
                    // sits at zero.
                    int index = (imgcount - 1) / 2;
                    float beginfierce = index * w + index * Internal;
                    Vector3 beginV = new Vector3(-beginfierce, pos.y, pos.z);
                    int cc = 0;
                    for (int i = 0; i < Num.Length; i++)
                    {
                        if (!Num[i].gameObject.activeInHierarchy) continue;

                        Num[i].transform.localPosition = beginV + new Vector3(cc * (w + Internal), 0, 0);
                        cc++;
                    }
                }

                break;
            // Left uses the same offset math as Center, so it also produces a row centred on zero.
            case ImageFontAlign.Left:
                //偶数
                if (re == 0)
                {
                    int index = imgcount / 2;
                    //偶数
                    float beginfierce = (index - 1) * (Internal + w) + (Internal + w) / 2;
                    Vector3 beginV = new Vector3(-beginfierce, pos.y, pos.z);

                    int cc = 0;
                    for (int i = 0; i < Num.Length; i++)
                    {
                        if (!Num[i].gameObject.activeInHierarchy) continue;

                        Num[i].transform.localPosition = beginV + new Vector3(cc * (w + Internal), 0, 0);
                        cc++;
                    }
                }
                else
                {
                    int index = (imgcount - 1) / 2;
                    float beginfierce = index * w + index * Internal;
                    Vector3 beginV = new Vector3(-beginfierce, pos.y, pos.z);
                    int cc = 0;
                    for (int i = 0; i < Num.Length; i++)
                    {
                        if (!Num[i].gameObject.activeInHierarchy) continue;

                        Num[i].transform.localPosition = beginV + new Vector3(cc * (w + Internal), 0, 0);
                        cc++;
                    }
                }
                break;
            // Right leaves the digit positions as they are.
            case ImageFontAlign.Right:

                break;
        }

        //设置正负号
        if (SngStyle != SNGStyle.None && Sng.Length > 0)
        {
            // Sng[0] is the sign for non-negative values and Sng[1] the sign for negative ones, so
            // Negotive and Both need at least two entries.
            for (int i = 0; i < Sng.Length; i++)
            {
                Sng[i].gameObject.SetActive(false);
            }

            Transform firstIn = null;

            // firstIn is the leftmost visible digit. At least one digit is visible here, because a
            // zero count returned earlier.
            for (int i = 0; i < Num.Length; i++)
            {
                if (Num[i].gameObject.activeInHierarchy)
                {
                    firstIn = Num[i].transform;
                    break;
                }
            }

            switch (SngStyle)
            {
                case SNGStyle.Positive:
                    // Value keeps the sign of param, while the digits show only its absolute
                    // value.
                    if (Value >= 0)
                    {
                        Sng[0].gameObject.SetActive(true);
                        // The sign is placed Internal units to the left of the first visible
                        // digit.
                        Sng[0].transform.localPosition = firstIn.transform.localPosition + new Vector3(-Internal, 0, 0);
                    }
                    break;
                case SNGStyle.Negotive:
                    if (Value < 0)
                    {
                        Sng[1].gameObject.SetActive(true);
                        Sng[1].transform.localPosition = firstIn.transform.localPosition + new Vector3(-Internal, 0, 0);
                    }
                    break;
                case SNGStyle.Both:
                    if (Value >= 0)
                    {
                        Sng[0].gameObject.SetActive(true);
                        Sng[0].transform.localPosition = firstIn.transform.localPosition + new Vector3(-Internal, 0, 0);
                    }
                    else
                    {
                        Sng[1].gameObject.SetActive(true);
                        Sng[1].transform.localPosition = firstIn.transform.localPosition + new Vector3(-Internal, 0, 0);
                    }
                    break;
            }


        }
    }


    [ContextMenu("Excute")]
    private void Excute()
    {
        // Before any call to SetNum the stored value is 0, so this shows zero.
        SetNum(_value);
    }
}
