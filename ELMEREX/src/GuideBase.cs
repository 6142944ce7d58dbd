/*
 * Marks a UI object as a guide target and builds a highlighted clone of it. An instance that is
 * not a clone registers with GuideManager in Start and unregisters in OnDestroy. OnHighlight
 * copies ForClone, or this object, beside the original and flags the GuideBase found in the copy
 * as a clone. That clone follows the original's position every frame. When clicked, it can pass
 * the click on to the original, then destroys itself and advances the guide.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class GuideBase : UIBehaviour, IGuideable, IPointerClickHandler, IGuide
{
    [SerializeField]
    public config_new_player_guide Data;
    public GameObject ForClone;

    public bool IsClone { get; set; }
    public GameObject ClonedFrom { get; set; }
    public GameObject CloneRoot { get; set; }

    protected override void Awake()
    {
        base.Awake();


    }

    protected override void Start()
    {
        base.Start();
        // Clones are skipped here because OnHighlight sets IsClone after Instantiate returns, and
        // Unity runs Start later, so a clone never registers as a separate guide.
        if (!IsClone && GuideManager.Instance != null)
        {
            GuideManager.Instance.AddGuide(this);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (!IsClone && GuideManager.Instance != null)
        {
            GuideManager.Instance.RemoveGuide(this);
        }
    }

    protected override void OnTransformParentChanged()
    {
        base.OnTransformParentChanged();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
    }

    #region 接口方法
    //-----------------Interface-------------------
    public void OnInit(config_new_player_guide data)
    {
        this.Data = data;
    }

    public GuideBase OnHighlight()
    {
        GameObject cloneFrom = ForClone;
        if (cloneFrom == null)
        {
            cloneFrom = this.gameObject;
        }
        var cloneTarget = GameObject.Instantiate(cloneFrom, cloneFrom.transform.parent);
        cloneTarget.transform.rotation = transform.rotation;
        cloneTarget.transform.localScale = transform.localScale;
        // The copy must contain a GuideBase somewhere in its hierarchy, or this is null and the
        // next line throws.
        var cloneGuide = cloneTarget.GetComponentInChildren<GuideBase>();
        cloneGuide.IsClone = true;
        cloneGuide.CloneRoot = cloneTarget;
        cloneGuide.ClonedFrom = cloneFrom;
        return cloneGuide;
    }

    public void OnDisHighlight()
    {
        GameObject.Destroy(CloneRoot);
    }

    private GameObject GetHandler(GameObject root)
    {
        // Walks upward from root and returns the first object holding an event handler that is not
        // a GuideBase, or null if none is found up to the top.
        for (var t = root.transform; t != null; t = t.parent)
        {
            var handlers = t.GetComponents<IEventSystemHandler>();
            if (handlers != null)
            {
                for (var j = 0; j < handlers.Length; ++j)
                {
                    if (handlers[j] as GuideBase == null)
                    {
                        return t.gameObject;
                    }
                }
            }
        }
        return null;
    }
    #endregion

    #region 点击事件
    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsClone)
        {
            // The click is passed on only for input_type 0. The original's GuideBase ignores the
            // forwarded message because its IsClone is false.
            if (ClonedFrom != null && Data.input_type == 0)
            {
                var guide = ClonedFrom.GetComponentInChildren<GuideBase>();
                if (guide != null)
                {
                    var layerObj = guide.gameObject;
                    layerObj.SendMessage("OnPointerClick", eventData);
                }

            }
            OnDisHighlight();
            GuideManager.Instance.Next();
        }
    }
    #endregion

    protected void Update()
    {
        // Copies the original's world position to the whole clone only when it has moved.
        // _lastPostion starts at zero, so the first frame syncs unless the original sits exactly
        // at the origin.
        if (ClonedFrom != null && ClonedFrom.transform.position != _lastPostion)
        {
            _lastPostion = ClonedFrom.transform.position;
            CloneRoot.transform.position = _lastPostion;
        }
    }

    Vector3 _lastPostion = Vector3.zero;
}
