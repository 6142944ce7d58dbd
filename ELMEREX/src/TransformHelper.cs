/*
 * Lookups over a Transform hierarchy. The name search first tries Transform.Find on the node. It
 * then recurses depth-first into each child in index order and returns the first match, or null.
 * The typed overload reads T from that one match. The list overload collects T from the node and
 * every descendant in pre-order.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TransformHelper
{
    public static GameObject FindChild(Transform transform, string childName)
    {
        Transform child = transform.Find(childName);
        if (child)
        {
            return child.gameObject;
        }

        GameObject found = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            found = FindChild(child, childName);
            if (found)
            {
                return found;
            }
        }
        return null;
    }

    public static T FindChild<T>(Transform transform, string childName) where T : Component
    {
        GameObject go = FindChild(transform, childName);
        if (go)
        {
            // Only the first name match is checked. If it lacks T, the result is null even when a
            // later object with the same name has one.
            return go.GetComponent<T>();
        }
        return null;
    }

    public static List<T> FindChild<T>(Transform transform) where T : Component
    {
        List<T> list = new List<T>();
        T comp = transform.GetComponent<T>();
        if (comp)
        {
            list.Add(comp);
        }

        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                List<T> childList = FindChild<T>(transform.GetChild(i));
                if (childList.Count > 0)
                {
                    list.AddRange(childList);
                }
            }
        }
        return list;
    }
}
