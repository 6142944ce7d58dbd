using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Helpers for lists of reused cells, layers, item types, text length, time stamps, the UI and the
/// flattening of jagged config arrays.
/// </summary>
public class GameUtil
{
    /// <summary>
    /// Shows a cell named name under parent: an inactive child (one hidden by ReuseDestroyObj; one
    /// of the same name first) is reused, otherwise template, or the parent's first child, is
    /// cloned. The cell goes last.
    /// </summary>
    public static GameObject CloneReuseObject(Transform parent, string name, GameObject template = null)
    {
        GameObject go = null;
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (!child.activeSelf && (go == null || child.name == name))
            {
                go = child;
                if (child.name == name)
                {
                    break;
                }
            }
        }
        if (go == null)
        {
            if (template == null)
            {
                if (parent.childCount == 0)
                {
                    return null;
                }
                template = parent.GetChild(0).gameObject;
            }
            go = GameObject.Instantiate(template, parent, false);
        }
        go.name = name;
        go.transform.SetAsLastSibling();
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Hides every cell under parent so CloneReuseObject can reuse them. With destroy, every cell
    /// but the first, kept hidden as the template, is destroyed instead.
    /// </summary>
    public static void ReuseDestroyObj(Transform parent, bool destroy = false)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            GameObject child = parent.GetChild(i).gameObject;
            child.SetActive(false);
            if (destroy && i > 0)
            {
                // Detached first: Destroy is deferred to the end of the frame, and a cell still
                // under parent would be picked for reuse before then.
                child.transform.SetParent(null, false);
                GameObject.Destroy(child);
            }
        }
    }

    public static void changeGOLayer(GameObject go, int layer)
    {
        Util.SetLayer(go, layer);
    }

    /// <summary>
    /// The kind of a goods id, by the table that holds it; Undefine when none does.
    /// </summary>
    public static ShopType GetType(int id)
    {
        if (Data.Items != null && Data.Items.ContainsKey(id)) return ShopType.Item;
        if (Data.Players != null && Data.Players.ContainsKey(id)) return ShopType.Hero;
        if (Data.Towers != null && Data.Towers.ContainsKey(id)) return ShopType.Tower;
        if (Data.Fight_dices != null && Data.Fight_dices.ContainsKey(id)) return ShopType.Dice;
        if (Data.Player_skins != null && Data.Player_skins.ContainsKey(id)) return ShopType.Skin;
        if (Data.Consume_props != null && Data.Consume_props.ContainsKey(id)) return ShopType.Consume;
        return ShopType.Undefine;
    }

    /// <summary>
    /// Display length: a character outside ASCII counts 2, any other 1.
    /// </summary>
    public static int TextLength(string text)
    {
        int length = 0;
        for (int i = 0; i < text.Length; i++)
        {
            length += text[i] > 127 ? 2 : 1;
        }
        return length;
    }

    /// <summary>
    /// A server time stamp (seconds since 1970-01-01 UTC) as local time.
    /// </summary>
    public static DateTime TimeStampToDateTime(int timeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStamp).ToLocalTime();
    }

    public static bool IsPointerOverUIObject()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// The anchored position on the UI root, measured from its centre, of a world point seen by cam.
    /// </summary>
    public static Vector2 World2UI(Camera cam, Vector3 worldPos)
    {
        Vector3 screen = cam.WorldToScreenPoint(worldPos);
        RectTransform uiRoot = UIManager.Instance.UIRoot as RectTransform;
        Vector2 size = uiRoot.sizeDelta;
        return new Vector2((screen.x / Screen.width - 0.5f) * size.x, (screen.y / Screen.height - 0.5f) * size.y);
    }

    /// <summary>
    /// Copies the screen area rect into tex.
    /// </summary>
    public static void CaptureScreenshot(Rect rect, Texture2D tex)
    {
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
    }

    /// <summary>
    /// Flattens a jagged array as each row's length followed by its values: {{1,2},{3}} gives
    /// [2,1,2,1,3]. A null array gives an empty list.
    /// </summary>
    public static List<int> arr2List(int[][] arr)
    {
        List<int> list = new List<int>();
        if (arr == null)
        {
            return list;
        }
        for (int i = 0; i < arr.Length; i++)
        {
            int[] row = arr[i] ?? new int[0];
            list.Add(row.Length);
            list.AddRange(row);
        }
        return list;
    }

    /// <summary>
    /// The reverse of arr2List; a null list is replaced by an empty one.
    /// </summary>
    public static int[][] list2Arr(ref List<int> list)
    {
        if (list == null)
        {
            list = new List<int>();
        }
        List<int[]> rows = new List<int[]>();
        int i = 0;
        while (i < list.Count)
        {
            int length = list[i++];
            rows.Add(list.GetRange(i, length).ToArray());
            i += length;
        }
        return rows.ToArray();
    }
}
