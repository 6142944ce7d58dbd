/*
 * Loads game objects for reward props, battle props and event props, and can swap the first
 * material for one chosen by the battle theme. Each Get method loads the prefab and parses the
 * current theme's item_material JSON. If that JSON has an entry keyed by the prop id, the method
 * loads the named material from under materials/ and puts it in slot 0. RestoreItem destroys
 * objects instead of keeping them, and Clear empties whatever pools the dictionary holds.
 */
using UnityEngine;

using System.Collections.Generic;
using ELMEREX;
using fastJSON;

public class ItemPoolMgr
{
    private static ItemPoolMgr _instance = null;
    /// <summary>
    /// Created together with the instance in the Instance getter.
    /// </summary>
    private Dictionary<int, ObjectPool<GameObject>> _allPools;

    /// <summary>
    /// Identity rotation (w = 1).
    /// </summary>
    private Quaternion _initQuatertion = new Quaternion(0, 0, 0, 1);
    private Vector3 _farAway = new Vector3(1000, 1000, 1000);
    public ItemPoolMgr() { }
    public static ItemPoolMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ItemPoolMgr();
                _instance._allPools = new Dictionary<int, ObjectPool<GameObject>>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// 获取奖励物品
    /// </summary>
    /// <returns>The reward item.</returns>
    /// <param name="itemid">Itemid.</param>
    public GameObject GetRewardItem(int itemid)
    {
        config_prop prop = Data.Props[itemid];
        // The prefab path is built from the id itself; for example, id 12 loads item/item_12_x_pb.
        string propresid = string.Format("item/item_{0}_x_pb", itemid);
        GameObject mainPrefab = ResourceManager.Instance.LoadGameObject(propresid);
        config_theme theme = BattleManager.Instance.CurrentBattle.GetTheme();
        // The theme JSON is parsed on every call; a value that is not a JSON object gives null,
        // and the material is left unchanged.
        Dictionary<string, object> data = fastJSON.JSON.Parse(theme.item_material) as Dictionary<string, object>;
        object itemmaterialpath = null;
        if(data!=null&&data.TryGetValue(prop.id.ToString(),out itemmaterialpath))
        {
            Material mat = null;
            MeshRenderer meshr = mainPrefab.GetComponentInChildren<MeshRenderer>();
            // Renderer.materials returns a copy of the array, so the changed array must be
            // assigned back for the swap to take effect.
            Material[] mls = meshr.materials;
            mat = ResourceManager.Instance.LoadMaterial("materials/" + itemmaterialpath, mainPrefab);
            // If the material fails to load, the prefab keeps its own.
            if (mat != null) {
                mls[0] = mat;
				meshr.materials = mls;
			}
        }
        return mainPrefab;
    }
    /// <summary>
    /// 获取物品
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="itemid">Itemid.</param>
    public GameObject GetItem(int itemid)
    {
        config_prop prop = Data.Props[itemid];
        // The path comes from the prop's res field; this method takes the MeshRenderer from the
        // root object, not from its children.
        GameObject mainPrefab = ResourceManager.Instance.LoadGameObject("item/" + prop.res,prop.res);
        config_theme theme = BattleManager.Instance.CurrentBattle.GetTheme();
        Dictionary<string, object> data = fastJSON.JSON.Parse(theme.item_material) as Dictionary<string, object>;
        object itemmaterialpath = null;
        if (data != null && data.TryGetValue(prop.id.ToString(), out itemmaterialpath))
        {
            Material mat = null;
            MeshRenderer meshr = mainPrefab.GetComponent<MeshRenderer>();
            Material[] mls = meshr.materials;
            mat = ResourceManager.Instance.LoadMaterial("materials/" + itemmaterialpath, mainPrefab);
            if (mat != null)
            {
                mls[0] = mat;
				meshr.materials = mls;
            }
        }
        return mainPrefab;
    }
    /// <summary>
    /// 获取事件物品
    /// </summary>
    /// <returns>The event item.</returns>
    /// <param name="itemid">Itemid.</param>
    public GameObject GetEventItem(int itemid)
    {
        config_event_prop prop = Data.Event_props[itemid];
        // Same steps as GetItem, but using the event prop table and its resource field, with the
        // renderer searched for in the children.
        GameObject mainPrefab = ResourceManager.Instance.LoadGameObject("item/" + prop.resource, prop.resource);
        config_theme theme = BattleManager.Instance.CurrentBattle.GetTheme();
        Dictionary<string, object> data = fastJSON.JSON.Parse(theme.item_material) as Dictionary<string, object>;
        object itemmaterialpath = null;
        if (data != null && data.TryGetValue(prop.id.ToString(), out itemmaterialpath))
        {
            Material mat = null; ;
            MeshRenderer meshr = mainPrefab.GetComponentInChildren<MeshRenderer>();
            Material[] mls = meshr.materials;
            mat = ResourceManager.Instance.LoadMaterial("materials/" + itemmaterialpath, mainPrefab);
            if (mat != null)
            {
                mls[0] = mat;
				meshr.materials = mls;
            }
        }
        return mainPrefab;
    }
    /// <summary>
    /// 回收物品
    /// </summary>
    /// <param name="itemid">Itemid.</param>
    /// <param name="go">Go.</param>
    public void RestoreItem(int itemid, GameObject go)
    {
        // The object is unparented, keeping its local values, and destroyed immediately; itemid
        // does not affect this.
        go.transform.SetParent(null, false);
        GameObject.DestroyImmediate(go);
    }
    /// <summary>
    /// 清除所有池
    /// </summary>
    public void Clear()
    {
        // Each pool is cleared before the dictionary itself.
        foreach (KeyValuePair<int, ObjectPool<GameObject>> p in _allPools)
        {
            p.Value.Clear();
        }
        _allPools.Clear();
    }
}
