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
    /// A child named name at any depth below parent (TransformHelper.FindChild), or null.
    /// </summary>
    public static GameObject FindChild(Transform parent, string name)
    {
        return TransformHelper.FindChild(parent, name);
    }

    public static Transform FindTheChildNode(GameObject parent, string name)
    {
        GameObject found = TransformHelper.FindChild(parent.transform, name);
        return found != null ? found.transform : null;
    }
}
