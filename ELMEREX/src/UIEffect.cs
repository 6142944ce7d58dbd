/*
 * Loads an effect prefab through ResourceManager and parents it under Parent, or under this object
 * if Parent is not set. It then writes the configured sorting layer and order to every Renderer in
 * the effect, including inactive children. Update writes the order again whenever _orderInc
 * differs from the value last applied. The effect instance is destroyed before the parameterless
 * LoadEffect loads a new one, by DestroyEff, and when this component is destroyed.
 */
using UnityEngine;
/// <summary>
/// name:UI层特效
/// description:加载指定特效，可设置特效层级
/// </summary>
public class UIEffect : MonoBehaviour
{
    [SerializeField]
    private SortingLayer _sortingLayer;

    [SerializeField]
    private int _orderInc;

    /// <summary>
    /// Holds the sort order last written to the renderers, so Update can tell when _orderInc has
    /// been changed in the inspector or by code.
    /// </summary>
    private int _lastOrder;

    [SerializeField]
    public GameObject _eff;

    public Transform Parent;

    public string EffBundle;

    public string EffName;

    /// <summary>
    /// 特效自动加载
    /// </summary>
    public bool LoadOnStart;

    void Start()
    {
        if (LoadOnStart)
        {
            LoadEffect();
        }
    }

    /// <summary>
    /// 初始化特效，设置层级关系
    /// </summary>
    [ContextMenu("设置特效")]
    void InitEffect()
    {
        if (Parent == null)
        {
            // With no Parent set, this object becomes the parent. SetParent with false keeps the
            // effect's local offsets from the prefab.
            Parent = this.transform;
        }

        if (_eff != null)
        {
            _eff.transform.SetParent(Parent, false);
            Renderer[] rendererArray = _eff.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in rendererArray)
            {
                renderer.sortingLayerName = _sortingLayer.ToString();
                renderer.sortingOrder = _orderInc;
            }
        }
        _lastOrder = _orderInc;
    }

    void SetOrder()
    {
        if (_eff != null)
        {
            Renderer[] rendererArray = _eff.GetComponentsInChildren<Renderer>(true);
            foreach (Renderer renderer in rendererArray)
            {
                renderer.sortingLayerName = _sortingLayer.ToString();
                renderer.sortingOrder = _orderInc;
            }
        }
        _lastOrder = _orderInc;
    }

    /// <summary>
    /// 加载特效
    /// </summary>
    /// <param name="effPath"></param>
    /// <param name="effName"></param>
    /// <returns></returns>
    public GameObject LoadEffect(string effPath, string effName)
    {
        string path = effPath;
        string name = effName;
        // An empty effPath makes both values fall back to EffBundle and EffName, so effName is
        // ignored in that case.
        if (string.IsNullOrEmpty(path))
        {
            path = EffBundle;
            name = EffName;
        }

        _eff = ResourceManager.Instance.LoadGameObject(path, name);
        InitEffect();
        return _eff;
    }

    /// <summary>
    /// 加载特效
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject LoadEffect(string path)
    {
        _eff = ResourceManager.Instance.LoadGameObject(path);
        InitEffect();
        return _eff;
    }

    /// <summary>
    /// 加载特效
    /// </summary>
    /// <returns></returns>
    [ContextMenu("加载特效")]
    public GameObject LoadEffect()
    {
        if (_eff != null)
        {
            // The old instance is destroyed first, so loading again from the context menu does not
            // stack copies.
            GameObject.Destroy(_eff);
        }
        _eff = ResourceManager.Instance.LoadGameObject(EffBundle, EffName);
        InitEffect();
        return _eff;
    }


    void Update()
    {
        // Compares the two values every frame, so a change to the order takes effect on the next
        // frame without reloading the effect.
        if (_lastOrder != _orderInc)
        {
            SetOrder();
        }
    }

    /// <summary>
    /// 销毁特效
    /// </summary>
    public void DestroyEff()
    {
        if (_eff != null)
        {
            GameObject.Destroy(_eff);
        }
        // The field is cleared even if it was already null, so a later LoadEffect starts fresh.
        _eff = null;
    }

    void OnDestroy()
    {
        if (_eff != null)
        {
            GameObject.Destroy(_eff);
        }
        _eff = null;
    }
 }
