/*
 * Scene-persistent singleton that places UI objects under the canvas roots and wraps a few panel
 * operations. ShowPanel loads a prefab through ResourceManager, names it, parents it by layer
 * through ShowUI and then hands it to the caller. The other panel methods show, hide, reorder or
 * destroy panels and keep the BaseUISorts values in step. Root transforms are looked up by name,
 * the camera and root canvas are cached after the first successful lookup, and Start sets canvas
 * scaling by screen orientation.
 */
using UnityEngine;
using System.Collections.Generic;
using ELMEREX;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null until this component has woken.
    /// </summary>
    private static UIManager _instance;
    public UIManager()
    {
    }
    private Camera _camera;
    public Camera uiCamera
    {
        get
        {
            // A failed lookup is not cached, so each access retries the search until the camera
            // exists.
            if (_camera == null)
            {
                GameObject uiCamera = GameObject.Find("UIRoot/UICamera");
                if (uiCamera != null)
                    _camera = uiCamera.GetComponent<Camera>();
            }
            return _camera;
        }
    }
    public Transform UIRoot
    {
        get
        {
            // Searched by name on every access, which costs one GameObject.Find per call.
            return GameObject.Find("UIRoot").transform;
        }
    }

    public Transform UITopRoot
    {
        get
        {
            return GameObject.Find("UITop").transform;
        }
    }
    private List<GameObject> BaseUI = new List<GameObject>();
    private Dictionary<GameObject, int> BaseUISorts = new Dictionary<GameObject, int>();

    private Canvas root;
    public Canvas UIRootCanvas
    {
        get
        {
            if (root == null)
            {
                root = UIRoot.GetComponent<Canvas>();
            }
            return root;
        }
    }

    /// <summary>
    /// UIManager 单例
    /// </summary>
    /// <value>The instance.</value>
    public static UIManager Instance
    {
        get
        {
            return _instance;
        }
    }

    //gm
    public bool IsOpenGm = true;

    private GUIStyle _guiStyle;
    // Use this for initialization
    void Awake()
    {
        // Kept across scene loads, so Instance stays valid after scene changes.
        DontDestroyOnLoad(gameObject);
        _instance = this;
        //设置gm字体
        _guiStyle = new GUIStyle();
        _guiStyle.normal.background = null;    //这是设置背景填充的  
        _guiStyle.normal.textColor = new Color(69 / 255f, 250 / 255f, 253 / 255f);   //设置字体颜色的  
        _guiStyle.fontSize = 40; //当然，这是字体大小 
    }
    /// <summary>
    /// 存储界面坐标的几种固定方案，根据数量选择方案。
    /// </summary>
    public List<Vector3> _pos1 = new List<Vector3>() { new Vector3(0, 0, 0) };
    /// <summary>
    /// Each list spaces its slots 0.4 apart and centres them on x = 0, for example -0.2 and 0.2 for
    /// two slots; the _gpos lists add y = 0.5.
    /// </summary>
    public List<Vector3> _pos2 = new List<Vector3>() { new Vector3(-0.2f, 0, 0), new Vector3(0.2f, 0, 0) };
    public List<Vector3> _pos3 = new List<Vector3>() { new Vector3(-0.4f, 0, 0), new Vector3(0, 0, 0), new Vector3(0.4f, 0, 0) };
    public List<Vector3> _pos4 = new List<Vector3>() { new Vector3(-0.6f, 0, 0), new Vector3(-0.2f, 0, 0), new Vector3(0.2f, 0, 0), new Vector3(0.6f, 0, 0) };
    public List<Vector3> _pos5 = new List<Vector3>() { new Vector3(-0.8f, 0, 0), new Vector3(-0.4f, 0, 0), new Vector3(0, 0, 0), new Vector3(0.4f, 0, 0), new Vector3(0.8f, 0, 0) };
    public List<Vector3> _gpos1 = new List<Vector3>() { new Vector3(0, 0.5f, 0) };
    public List<Vector3> _gpos2 = new List<Vector3>() { new Vector3(-0.2f, 0.5f, 0), new Vector3(0.2f, 0.5f, 0) };
    public List<Vector3> _gpos3 = new List<Vector3>() { new Vector3(-0.4f, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(0.4f, 0.5f, 0) };
    public List<Vector3> _dpos1 = new List<Vector3>() { new Vector3(-0.4f, 0, 0), new Vector3(0, 0, 0), new Vector3(0.4f, 0, 0) };
    public List<Vector3> _dpos2 = new List<Vector3>() { new Vector3(-0.4f, 0, 0), new Vector3(0, 0, 0), new Vector3(0.4f, 0, 0) };

    private void Start()
    {
        if (PresenterMgr.Instance.Orientation == ScreenOrientation.Portrait)
        {
            // A value of 0 makes the CanvasScaler match screen width in portrait; 1 makes it match
            // height in any other orientation.
            UIRootCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }
        else
        {
            UIRootCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }


    }

    Vector3 hideOffset = new Vector3(10000, 10000);
    public void ShowPanel(config_view data,string panelName, AssetBundleLoader.LoadGOCallBack func)
    {
        ResourceManager.Instance.LoadGameObjectSync(data.bundle, data.bundle_name, (GameObject go) =>
        {
            // When loading yields null, func is never called, so callers receive no signal of the
            // failure.
            if (go != null)
            {
                go.name = data.view_name;
                ShowUI(go, data);

                func(go);
                
            }
        });
    }

    public void HidePanel(GameObject go)
    {
        go.SetActive(false);
    }

    public void ReshowPanel(GameObject go)
    {
        go.SetActive(true);
    }

    public void RemovePanel(GameObject go)
    {
        // Sort bookkeeping is dropped only for panels the dictionary holds, but the object is
        // destroyed either way.
        if (BaseUISorts.ContainsKey(go))
        {
            BaseUISorts.Remove(go);
            BaseUI.Remove(go);
        }
        ResourceManager.Instance.DestroyImmediate(go);
    }

    public void SetPanelAsLastSibling(GameObject go)
    {
        if (BaseUISorts.ContainsKey(go))
        {
            // 9999 and 0 mark the panel as top-most or bottom-most in the stored order, matching
            // its new sibling position, which UGUI draws last or first.
            BaseUISorts[go] = 9999;
        }
        go.transform.SetAsLastSibling();
    }

    public void SetPanelAsFirstSibling(GameObject go)
    {
        if (BaseUISorts.ContainsKey(go))
        {
            BaseUISorts[go] = 0;
        }
        go.transform.SetAsFirstSibling();
    }

    public void ShowUI(GameObject go,config_view data)
    {
        // Layer 5 is Unity's built-in UI layer and goes under UIRoot; layer 24 goes under UITop;
        // objects on any other layer keep their current parent.
        if (go.layer == 5)
        {
            go.transform.SetParent(UIRoot, false);
        }
        else if (go.layer == 24)
        {
            go.transform.SetParent(UITopRoot, false);
        }
    }

    private GameObject GetHandler(GameObject root)
    {
        if (root == null)
        {
            return null;
        }

        // Walks from the object up through its parents and returns the first one with an
        // event-system handler component, or null when none has one.
        for (var t = root.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<IEventSystemHandler>() != null)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    public static void ShowLoading()
    {
    }

    public static void HideLoading()
    {
    }

    /// <summary>
    /// 打开网络loading界面
    /// </summary>
    public void ShowNetLoading()
    {
        NetLoading.Instance.Show();
    }


    /// <summary>
    /// 关闭loading界面
    /// </summary>
    public void CloseNetLoading()
    {
        NetLoading.Instance.Hide();
    }
}
