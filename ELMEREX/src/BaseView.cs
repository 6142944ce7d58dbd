/*
 * Base class for UI panels. It wraps one root GameObject, tracks open, hide, reshow and destroy
 * flags, and raises static and per-instance events when a panel is shown or hidden. Init must run
 * first to store the name, presenter and root; Open, Close and Destroy then show, hide or remove
 * that root through UIManager. It also has touch and mouse helpers that share the first and last
 * pointer positions to tell a click from a drag. Other helpers wire EventTriggerListener handlers
 * and pass messages through MessageCenter.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;

[XLua.LuaCallCSharp]
public abstract class BaseView
{
    public delegate void delBaseView(BaseView view);

    /// <summary>
    /// Static hooks shared by every view. M_Open invokes delOpen and M_Close invokes delClose with
    /// the view in question, each just before that view's own event fires.
    /// </summary>
    public static delBaseView delOpen;
    public static delBaseView delClose;


    public delegate void delViewOpenEvent(BaseView view);

    public delegate void delViewCloseEvent(BaseView view);

    public delegate void delViewDestoryEvent(BaseView view);

    /// <summary>
    /// ViewOpenEvent is raised at the end of M_Open and ViewCloseEvent at the end of M_Close, after
    /// the matching static hook.
    /// </summary>
    public event delViewOpenEvent ViewOpenEvent;
    public event delViewCloseEvent ViewCloseEvent;
    public event delViewDestoryEvent ViewDestroyEvent;

    protected string _name;
    /// <summary>
    /// Backs both ClearStack and CurrType. Assigning CurrType replaces this object, so ClearStack
    /// then reads and writes the new one.
    /// </summary>
    protected UIType _type = new UIType();



    protected UIViewRoot UIRoot;

    protected Presenter _presenter;

    /// <summary>
    /// Read live from PresenterMgr on every access. M_Open passes it to OnOrientationChange each
    /// time the view opens.
    /// </summary>
    protected ScreenOrientation _orientation
    {
        get { return PresenterMgr.Instance.Orientation; }
    }

    //优化屏蔽开启关闭的时反复加载界面的问题
    protected GameObject _rootobj;
    /// <summary>
    /// Set true by the first M_Open that has a root. Nothing here resets it, not even Destroy.
    /// </summary>
    private bool _loaded;

    /// <summary>
    /// Becomes true on the first Open and stays true through Close, which sets the hide flag
    /// instead. Only Destroy clears it.
    /// </summary>
    public bool IsOpen
    {
        get { return _isOpen; }
    }

    public bool IsHide
    {
        get { return _isHide; }
    }

    private bool _isDestroy;

    public bool IsDestroy
    {
        get { return _isDestroy; }
    }

    /// <summary>
    /// 这个界面是否被加载过，判断是否曾经初始化过资源
    /// </summary>
    public bool Loaded
    {
        get { return _loaded; }
    }

    public UIViewRoot root
    {
        get { return UIRoot; }
    }
    /// <summary>
    /// The true argument includes inactive children, so parts of the panel that are hidden right
    /// now still get the new orientation.
    /// </summary>
    public virtual void OnOrientationChange(ScreenOrientation oritentation)
    {
        ViewOritentation[] objs = root.GetComponentsInChildren<ViewOritentation>(true);
        if (objs != null && objs.Length > 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].SetOritentation(oritentation);
            }
        }
    }


    public void OnLanguageChange()
    {
        if (root == null)
        {
            return;
        }
        // Without the includeInactive argument, only active Localization components are found, so
        // text under inactive objects is not refreshed by this call.
        Localization[] objs = root.GetComponentsInChildren<Localization>();
        if (objs != null && objs.Length > 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                objs[i].UpdateText();
            }
        }
    }

    public bool ClearStack
    {
        get { return this._type.ClearStack; }
        set { this._type.ClearStack = value; }
    }

    public virtual void SetContext(string[] con)
    {
        context = con;
    }


    void M_Init(string name, Presenter pre, UIViewRoot root)
    {
        this._name = name;
        this.UIRoot = root;
        this._rootobj = root.gameObject;
        this._presenter = pre;

    }

    /// <summary>
    /// M_Init stores the name, presenter and root and caches the root's GameObject; the subclass's
    /// InitializeView then decides the result, and the base version returns true. Open, Close and
    /// the button helpers all rely on the cached root, so Init must come first.
    /// </summary>
    public virtual bool Init(string name, Presenter pre, UIViewRoot root)
    {
        M_Init(name, pre, root);
        return InitializeView();
    }
    protected virtual bool InitializeView()
    {
        return true;
    }
    public virtual void UpdateView(float deltatime)
    {
    }

    #region -------------  InputDevice  ---------------

    /// <summary>
    /// 取触摸屏的点击
    /// </summary>
    /// <param name="layer"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    protected GameObject UpdateTouchDown(int layer, Camera camera)
    {
        // A press starts a gesture only when it is not over a UI element. It resets the positions
        // and the drag flag that UpdateInput and UpdateTouchUp read later. The raycast mask keeps
        // one layer, e.g. layer 8 gives 1 << 8 = 256. The method returns null when there is no
        // press, the press is over UI, or nothing is hit.
        if (Input.GetMouseButtonDown(0) && !GameUtil.IsPointerOverUIObject() )
        {	 
            touchFirstPos = Input.mousePosition; 
            touchLastFramePos = touchFirstPos; 
            _drag = false;

            RaycastHit hit;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << layer)) {
                return hit.collider.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取手机或者编辑状态下的坐标
    /// </summary>
    /// <returns></returns>
    protected Vector3 GetInputDevicePos()
    {
        // On iOS and Android it reads the first touch. Input.GetTouch(0) throws when no touch is
        // active, so call this only while a finger is down.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return Input.GetTouch(0).position;
        }

        else
        {
            return Input.mousePosition;
        }
    }

    /// <summary>
    /// 取触摸屏的滑动
    /// </summary>
    /// <param name="_direct">_direct = 1 取竖直滑动 _direct = 2 取水平滑动</param>
    /// <returns></returns>
    protected float UpdateInput(int _direct)
	{
        // Returns the movement since the previous call along the chosen axis, and latches _drag
        // once the total distance from the first press exceeds dragThreshold. Example with _direct
        // 1: first y is 100, last y is 104 and current y is 107; |107 - 100| = 7 > 5, so _drag
        // becomes true and the call returns 3. Any other _direct returns 0 but still updates the
        // last position.
        touchCurFramePos = GetInputDevicePos(); 
		float _slideDirec = 0;
		if(_direct==1){
            if (!_drag && Mathf.Abs(touchCurFramePos.y - touchFirstPos.y) > dragThreshold) { 
                _drag = true;
			}
		}else if(_direct==2){
			//在开始拖拽角色时，获取拖拽方向
            if (!_drag && Mathf.Abs(touchCurFramePos.x - touchFirstPos.x) > dragThreshold) { 
                _drag = true;
			}
        }
		if(_direct==1){
            _slideDirec = touchCurFramePos.y - touchLastFramePos.y;
		}else if(_direct==2){
            _slideDirec = touchCurFramePos.x - touchLastFramePos.x;
		}
        touchLastFramePos = touchCurFramePos;  
        return _slideDirec;
    }

    /// <summary>
    /// 松开触摸屏 不是drag事件就是click事件
    /// </summary>
    /// <returns></returns>
    protected bool UpdateTouchUp(){
        // Returns true only in the frame the button is released. The release counts as a click
        // unless UpdateInput latched a drag. Subclasses must assign both callbacks before this
        // runs.
        if (Input.GetMouseButtonUp(0)){
            if(!_drag){
                ClickCallBack();
            }else{
                DragEndCallBack();
            } 
            return true;
        }
        return false;
    }

    protected delegate void clickCallBack();

    protected delegate void dragEndCallBack();

    /// <summary>
    /// Screen-space pointer positions, in pixels, shared by the three input helpers.
    /// </summary>
    protected Vector3 touchFirstPos;        
    protected Vector3 touchLastFramePos; 
    protected Vector3 touchCurFramePos; 

    protected clickCallBack ClickCallBack;
    protected dragEndCallBack DragEndCallBack; 
    /// <summary>
    /// Pixel distance from the first press that turns a gesture into a drag.
    /// </summary>
    protected float dragThreshold = 5f;
    #endregion

    public string Name
    {
        get { return _name; }

    }

    public UIType CurrType {
        get { return _type; }
        set { _type = value; }
    }

    /// <summary>
    /// The first open activates the root. Later opens go through UIManager.ReshowPanel, but only if
    /// the panel was not already reshown; this also clears the hide flag. In every case the
    /// orientation is reapplied and the open events are raised, even when the panel was already
    /// visible.
    /// </summary>
    void M_Open()
    {
        if (_rootobj != null)
        {
            _loaded = true;
            if (!_isOpen)
            {
                _isOpen = true;
                _rootobj.SetActive(true);
            }
            else
            {
                if (_isReshow == false)
                {
                    UIManager.Instance.ReshowPanel(_rootobj);
                    _isReshow = true;
                    _isHide = false;
                }

            }
            this.OnOrientationChange(_orientation);
            delOpen(this);
            this.ViewOpenEvent(this);
        }
    }

    public virtual void Open()
    {
        M_Open();
    }

    /// <summary>
    /// Hides only a panel that was opened or reshown and is not already hidden, so a second Close
    /// raises no events. Clearing _isReshow lets the next Open reshow the panel.
    /// </summary>
    void M_Close()
    {
        if (_rootobj != null)
        {
            if (this._isReshow == true || this._isOpen == true)
            {
                if (this._isHide == false)
                {
                    this._isReshow = false;
                    this._isHide = true;
                    UIManager.Instance.HidePanel(_rootobj);
                    delClose(this);
                    this.ViewCloseEvent(this);
                }
            }
        }
    }

    /// <summary>
    /// Makes the same flag changes and HidePanel call as Close, but raises neither delClose nor
    /// ViewCloseEvent.
    /// </summary>
    public void CloseDirectly()
    {
        if (_rootobj != null)
        {
            if (this._isReshow == true || this._isOpen == true)
            {
                if (this._isHide == false)
                {
                    this._isReshow = false;
                    this._isHide = true;
                    UIManager.Instance.HidePanel(_rootobj);
                }
            }
        }
    }

    /// <summary>
    /// Closes first, so a visible panel still raises its close events, then removes the panel and
    /// drops the root. After this, Open and Close do nothing. Unity's bool check on _rootobj is
    /// also false for an object that was already destroyed.
    /// </summary>
    void M_Destroy()
    {
        M_Close();
        if (_rootobj)
        {
            UIManager.Instance.RemovePanel(_rootobj);
            _rootobj = null;
        }
    }

    /// <summary>
    /// Flags are cleared after M_Destroy, because M_Close reads them to decide whether to hide.
    /// Loaded stays true.
    /// </summary>
    public virtual void Destroy()
    {
        M_Destroy();
        _isDestroy = true;
        _isOpen = false;
        _isReshow = false;
        _isHide = false;

    }

    public virtual void Close()
    {
        M_Close();

    }

    /// <summary>
    /// Toggles the root directly, bypassing UIManager; IsOpen and IsHide are not changed and no
    /// events fire.
    /// </summary>
    public virtual void Display()
    {
        root.gameObject.SetActive(true);

    }
    //隐藏窗口(activeselft设成false)
    public virtual void Hide()
    {

        root.gameObject.SetActive(false);
    }
    /// <summary>
    /// 注册按钮事件（挂EventTriggerListener脚本的按钮都可以注册该函数中的点击事件）
    /// </summary>
    /// <param name="buttonName"></param>
    /// <param name="delHandle"></param>
    protected void RigisterButtonObjectEvent(string buttonName, EventTriggerListener.VoidDelegate delHandle)
    {
        GameObject goButton = null;
        // A name containing "/" is read as a path relative to the root; any other name is found by
        // a recursive search at any depth.
        if (buttonName.Contains("/"))
        {
            goButton = _rootobj.transform.Find(buttonName).gameObject;
        }
        else
        {
            goButton = GoUtils.FindTheChildNode(_rootobj, buttonName).gameObject;  //进行递归查找， 只要在该物体的层级下面的object都可以查找到
        }
        if (goButton != null)
        {
            // Assigning onClick replaces any handler set earlier on this object instead of adding
            // to it; the same holds for onDown and onUp below.
            EventTriggerListener.Get(goButton).onClick = delHandle;
        }
    }

    /// <summary>
    /// 注册UI物体点击事件（挂EventTriggerListener脚本的UI物体都可以注册该函数中的点击事件）
    /// </summary>
    /// <param name="goButton"></param>
    /// <param name="delHandle"></param>
    protected void RigisterButtonObjectEvent(GameObject goButton, EventTriggerListener.VoidDelegate delHandle)
    {
        if (goButton != null)
        {
            EventTriggerListener.Get(goButton).onClick = delHandle;
        }
    }

    /// <summary>
    /// 注册UI物体按下事件（挂EventTriggerListener脚本的UI物体都可以注册该函数中的点击事件）
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delHandle"></param>
    protected void RigisterPressEvent(GameObject go, EventTriggerListener.VoidDelegate delHandle)
    {
        if (go != null)
        {
            EventTriggerListener.Get(go).onDown = delHandle;
        }
    }

    /// <summary>
    /// 注册UI物体抬起事件（挂EventTriggerListener脚本的UI物体都可以注册该函数中的抬起事件）
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delHandle"></param>
    protected void RigisterPressUpEvent(GameObject go, EventTriggerListener.VoidDelegate delHandle)
    {
        if (go != null)
        {
            EventTriggerListener.Get(go).onUp = delHandle;
        }
    }
    /// <summary>
    /// 打开某个UI界面
    /// </summary>
    /// <param name="uiName"></param>
    protected void OpenUIForm(string uiName)
    {
        // Opens another view by name through PresenterMgr. CloseUIForm closes this view by the
        // Name stored in Init.
        PresenterMgr.Instance.OpenView(uiName);
    }

    /// <summary>
    /// 关闭本UI界面
    /// </summary>
    protected void CloseUIForm()
    {
        PresenterMgr.Instance.CloseView(Name);
    }


    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="msgType"></param>
    /// <param name="msgName"></param>
    /// <param name="msgContent"></param>
    protected void SendMessage(string msgType, string msgName, System.Object msgContent)
    {
        // The name and content are wrapped in a KeyValuesUpdate and delivered to whatever handlers
        // are listening for msgType.
        KeyValuesUpdate msg = new KeyValuesUpdate(msgName, msgContent);
        MessageCenter.SendMessage(msgType, msg);
    }

    /// <summary>
    /// 接收消息
    /// </summary>
    /// <param name="messagType"></param>
    /// <param name="handler"></param>
    public void ReceiveMessage(string messagType, MessageCenter.MessageDelivery handler)
    {
        MessageCenter.AddMsgListener(messagType, handler);
    }

    public string Show(string id)
    {
        return string.Empty;
    }

    float dis_x;
    float dis_y;
    string[] context;
    bool _drag;
    /// <summary>
    /// After the first Open, only _isOpen is true. Close sets _isHide and clears _isReshow. A later
    /// Open sets _isReshow and clears _isHide. Only Destroy clears all three.
    /// </summary>
    bool _isOpen = false;
    bool _isHide = false;
    bool _isReshow = false;
}
