using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root component of a view's panel. objs and allItemChildren are set in the inspector; GetGO finds
/// any child by name.
/// </summary>
public class UIViewRoot : MonoBehaviour
{
    public GameObject[] objs;
    public ItemChildren[] allItemChildren;

    private Dictionary<string, GameObject> _children;

    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Indexes every child, inactive ones included, by name; the first of two equal names wins.
    /// A root that was never active gets no Awake, so its view calls this itself. When no
    /// ItemChildren were set in the inspector, the ones under the root are taken.
    /// </summary>
    public void Init()
    {
        _children = new Dictionary<string, GameObject>();
        Transform[] all = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] != transform && !_children.ContainsKey(all[i].name))
            {
                _children.Add(all[i].name, all[i].gameObject);
            }
        }
        if (allItemChildren == null || allItemChildren.Length == 0)
        {
            allItemChildren = GetComponentsInChildren<ItemChildren>(true);
        }
    }

    /// <summary>
    /// name is a child's name at any depth, or a path below the root ("a/b"). Children added after
    /// Init are found too. Returns null when there is no such child.
    /// </summary>
    public GameObject GetGO(string name)
    {
        if (name.Contains("/"))
        {
            Transform t = transform.Find(name);
            return t != null ? t.gameObject : null;
        }
        GameObject go;
        if (_children == null || !_children.TryGetValue(name, out go) || go == null)
        {
            Init();
            _children.TryGetValue(name, out go);
        }
        return go;
    }
}
