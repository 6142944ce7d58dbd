using UnityEngine;

/// <summary>
/// Hierarchy helpers: layer setting and depth-first search for a child by name.
/// </summary>
public class GoUtils
{
    /// <summary>
    /// Sets the layer of go and of its whole subtree.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        Util.SetLayer(go, layer);
    }

    /// <summary>
    /// The first child named name at any depth below parent, or null.
    /// </summary>
    public static GameObject FindChild(Transform parent, string name)
    {
        Transform t = FindTheChildNode(parent.gameObject, name);
        return t != null ? t.gameObject : null;
    }

    public static Transform FindTheChildNode(GameObject parent, string name)
    {
        Transform t = parent.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindTheChildNode(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
