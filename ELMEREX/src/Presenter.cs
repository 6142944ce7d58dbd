/*
 * Base class for a presenter that owns a fixed set of bound views, identified by name. It creates
 * each view lazily through FrameworkFactory, loads its panel through UIManager and applies the
 * canvas sorting from Data.Views. View open and close events keep a list of open view names, and
 * each change is reported to the static PresenterMgr hooks. Init must run before any other call,
 * because it allocates the dictionaries and lists the other methods read. Pause destroys the
 * views, Resume opens the default view, and ResumeViews reopens the remembered names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using XLua;

public enum UIShowMode
{
    HideOther,
    NeedInvoke,
    DoNothing,
    HideMainUI,
    MutuallyExclusive,
    ClearCacheInvoke
}

public class UIType
{
    public bool ClearStack;
    /// <summary>
    /// 窗口显示类型
    /// </summary>
    public UIShowMode ShowMode;
}

[LuaCallCSharp]
public abstract class Presenter
{
    protected string _name;
    public string Name
    {
        get { return _name; }
    }
    protected string defaultView = string.Empty;
    protected Dictionary<string, BaseView> _Views;
    protected List<string> BindViews;
    protected IModel model;
    /// <summary>
    /// Names of the views that reported opening. Pause and DestroyViews leave this list as it is,
    /// so ResumeViews can recreate the views from these names later.
    /// </summary>
    protected List<string> opendViews;
    protected void M_OpenView(string name, bool stack = false, int? depth = null)
    {
        // Names outside BindViews are ignored, so a presenter never opens a view it was not
        // registered with.
        if (!BindViews.Contains(name))
        {
            return;
        }

        BaseView targetView;
        // The view is created, wired to its events and stored in _Views before its panel finishes
        // loading, so a second open call during the load finds it here and does not create it
        // again.
        if (!_Views.TryGetValue(name, out targetView))
        {
            var newview = FrameworkFactory.GetView(name);

            var uiDate = Data.Views[name];
            InitViewEvent(newview);
            _Views[name] = newview;
            if (uiDate != null)
            {
                UIManager.Instance.ShowPanel(uiDate, name, (go) => {
                    // The panel loads asynchronously. If the view was destroyed in the meantime,
                    // for example by Pause or DestroyView, the loaded panel is removed instead of
                    // being initialised.
                    if (newview.IsDestroy)
                    {
                        UIManager.Instance.RemovePanel(go);
                        return;
                    }
                    var canvases = go.GetComponentsInChildren<Canvas>(true);
                    if (canvases != null)
                    {
                        // Entry i of sorting_layer and order_in_layer applies to the i-th canvas
                        // in hierarchy order, inactive ones included. With 3 entries and 2
                        // canvases, only the first two are set and the third entry is ignored.
                        for (int i = 0; i < uiDate.sorting_layer.Length; i++)
                        {
                            if (i >= canvases.Length) break;
                            canvases[i].overrideSorting = true;
                            // The data name "layer0" stands for Unity's built-in "Default" sorting
                            // layer.
                            canvases[i].sortingLayerName = uiDate.sorting_layer[i] == "layer0" ? "Default" : uiDate.sorting_layer[i];
                            canvases[i].sortingOrder = uiDate.order_in_layer[i];
                        }
                    }
                    // Init gives the view its name, this presenter and the UIViewRoot on the panel
                    // root before Open runs.
                    newview.Init(name, this, Util.AddMissingComponent<UIViewRoot>(go));
                    newview.Open();
                });
            }
        }
        else if (!targetView.IsOpen || targetView.IsHide)
        {
            targetView.Open();
        }
    }
    public virtual void OnOrientationChange(ScreenOrientation orientation)
    {
        foreach (var view in _Views.Values)
        {
            if (view.IsOpen)
            {
                view.OnOrientationChange(orientation);
            }
        }
    }
    public void OnLanguageChange()
    {
        foreach (var view in _Views.Values)
        {
            if (view.IsOpen)
            {
                view.OnLanguageChange();
            }
        }
    }
    protected virtual void InitViewEvent(BaseView view)
    {
        view.ViewOpenEvent += ViewOpened;
        view.ViewCloseEvent += ViewClosed;
    }

    /// <summary>
    /// Records the name locally first, then adds the view to PresenterMgr's list of open views.
    /// </summary>
    protected virtual void ViewOpened(BaseView view)
    {
        UpdateViewStatus(view.Name);
        PresenterMgr.BaseViewOpend(view);
        PresenterMgr.UpdateOpenPresenter(Name);
    }

    public virtual T GetModel<T>() where T : class, IModel
    {
        return model as T;
    }

    protected virtual void ViewClosed(BaseView view)
    {
        UpdateViewStatus(view.Name, false);
        PresenterMgr.BaseViewClosed(view);
    }

    protected Dictionary<string, string[]> ViewContexts;
    /// <summary>
    /// Returns null when no context was stored for the view.
    /// </summary>
    public string[] GetViewContext(string viewname)
    {
        string[] context = null;
        if (ViewContexts.TryGetValue(viewname, out context))
        {
            return context;
        }
        return null;
    }

    public void OpenViewWithModelData(string[] param)
    {
        model.PreViewData(param);
    }
    /// <summary>
    /// Opening adds the name only once. On close, the name is removed only if
    /// PresenterMgr.NeedUpdateCloseStatus allows it, and NoViewOpened is sent once the list becomes
    /// empty.
    /// </summary>
    protected void UpdateViewStatus(string viewname, bool open = true)
    {
        if (open)
        {
            if (!opendViews.Contains(viewname))
            {
                opendViews.Add(viewname);
            }
        }
        else
        {
            if (PresenterMgr.NeedUpdateCloseStatus(Name))
            {
                if (opendViews.Contains(viewname))
                {
                    opendViews.Remove(viewname);
                }

                if (opendViews.Count <= 0)
                {
                    PresenterMgr.NoViewOpened(Name);
                }

            }

        }
    }

    /// <summary>
    /// Reopening a name already in the list does not grow it, because UpdateViewStatus skips
    /// duplicates.
    /// </summary>
    public void ResumeViews()
    {
        for (int i = 0; i < opendViews.Count; i++)
        {
            OpenView(opendViews[i]);
        }
    }

    public bool HasOpenView()
    {
        if (opendViews.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Non-stacked opens also notify PresenterMgr.CheckOpenView; stacked opens skip that call.
    /// </summary>
    public virtual void OpenView(string name, bool stack = false, int? depth = null)
    {
        M_OpenView(name, stack, depth);
        if (!stack)
        {
            PresenterMgr.CheckOpenView(Name, name);
        }
    }

    void M_DisplayView(string name)
    {
        BaseView targetView;
        if (_Views.TryGetValue(name, out targetView))
        {
            targetView.Display();
        }
    }

    public virtual void DisplayView(string name)
    {
        M_DisplayView(name);
    }

    public Sprite LoadSprite(string name, string bundle)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(bundle))
            return null;
        // Empty names or bundles return null without touching ResourceManager.
        return ResourceManager.Instance.LoadSprite(bundle, name);
    }

    /// <summary>
    /// Nothing is loaded when bundle is empty. The texture is assigned only if the RawImage still
    /// exists when the load completes, which Unity's object check detects after destruction.
    /// </summary>
    public void LoadTextureAsync(string name, string bundle, RawImage filter)
    {
        if (!string.IsNullOrEmpty(bundle))
            ResourceManager.Instance.LoadTextureAsync(bundle, name, (tx) => {
                if (filter)
                    filter.texture = tx;
            });
    }

    public Sprite LoadCommonSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        // Common sprites and textures always come from the "ui/common" bundle.
        return ResourceManager.Instance.LoadSprite("ui/common", name);
    }

    public UnityEngine.Texture LoadCommonTexture(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        return ResourceManager.Instance.LoadTexture("ui/common", name);
    }

    void M_CloseView(string name)
    {
        BaseView targetView;
        if (_Views.TryGetValue(name, out targetView))
        {
            targetView.Close();
        }
    }

    public virtual void CloseView(string name)
    {
        M_CloseView(name);
    }

    /// <summary>
    /// Goes through the virtual CloseView, so subclass overrides run for each view.
    /// </summary>
    public void CloseAllView()
    {
        for (int i = 0; i < opendViews.Count; i++)
        {
            var viewname = opendViews[i];
            CloseView(viewname);
        }
    }

    public void CloseAllView(List<string> excludes)
    {
        for (int i = 0; i < opendViews.Count; i++)
        {
            var viewname = opendViews[i];
            if (!excludes.Contains(viewname))
            {
                CloseView(viewname);
            }
        }
    }
    /// <summary>
    /// Calls CloseDirectly on each view and bypasses any CloseView override.
    /// </summary>
    public void CloseAllViewDirectly()
    {
        for (int i = 0; i < opendViews.Count; i++)
        {
            var viewname = opendViews[i];
            BaseView targetView;
            if (_Views.TryGetValue(viewname, out targetView))
            {
                targetView.CloseDirectly();
            }
        }
    }
    void M_HideView(string name)
    {
        BaseView targetView;
        if (_Views.TryGetValue(name, out targetView))
        {
            targetView.Hide();
        }
    }

    public virtual void HideView(string name)
    {
        M_HideView(name);
    }

    public bool HasbindView(string name)
    {
        if (BindViews.Contains(name))
            return true;
        return false;
    }

    /// <summary>
    /// Also links the model back to this presenter, so the model can reach it.
    /// </summary>
    void M_Init(string name, List<string> views, IModel mod, string viewname)
    {
        _name = name;
        _Views = new Dictionary<string, BaseView>();
        opendViews = new List<string>();
        BindViews = views;
        defaultView = viewname;
        model = mod;
        mod.presenter = this;
        ViewContexts = new Dictionary<string, string[]>();
    }
    public virtual void Init(string name, List<string> views, IModel mod, string viewname = "")
    {
        M_Init(name, views, mod, viewname);
    }

    void M_Resume()
    {
        // With an empty defaultView, Resume opens nothing but still reports success.
        if (!string.IsNullOrEmpty(defaultView))
        {
            OpenView(defaultView);
        }
    }
    public virtual bool Resume()
    {
        M_Resume();
        return true;
    }

    /// <summary>
    /// Every view is destroyed and _Views is replaced, so the next open creates fresh views. The
    /// model's data is cleared, but opendViews is kept.
    /// </summary>
    void M_Pause()
    {
        foreach (var view in _Views)
        {
            view.Value.Destroy();
        }
        _Views = new Dictionary<string, BaseView>();
        if (model != null)
        {
            model.Clear();
        }
    }
    public virtual bool Pause()
    {
        M_Pause();
        return true;
    }

    void M_Close()
    {

    }
    public virtual bool Close()
    {
        M_Close();
        return true;

    }

    /// <summary>
    /// Only views that exist, have finished loading and are not hidden receive the frame update.
    /// </summary>
    void M_UpdateLogic(float deltatime)
    {
        foreach (var j in _Views)
        {
            if (j.Value != null && j.Value.Loaded && !j.Value.IsHide)
            {
                j.Value.UpdateView(deltatime);
            }

        }
    }

    public virtual void UpdateLogic(float deltatime)
    {
        M_UpdateLogic(deltatime);

    }


    public BaseView GetView(string viewName)
    {
        BaseView targetView = null;
        _Views.TryGetValue(viewName, out targetView);
        return targetView;
    }

    /// <summary>
    /// Replaces the model with a fresh instance from FrameworkFactory under the same name, relinks
    /// it and registers its net messages again. The previous instance is not cleared here.
    /// </summary>
    public void Clear()
    {
        if (model != null)
        {
            model = FrameworkFactory.GetModel(model.Name);
            model.presenter = this;
            model.RegistNetMessage();
        }
    }

    /// <summary>
    /// Removing the entry makes the next OpenView of this name create and load the view anew.
    /// </summary>
    public virtual void DestroyView(string name)
    {
        BaseView targetView = null;
        if (_Views.TryGetValue(name, out targetView))
        {
            targetView.Destroy();
            _Views.Remove(name);
        }
    }

    /// <summary>
    /// Destroys all views but keeps opendViews, in the same way as Pause.
    /// </summary>
    public virtual void DestroyViews()
    {
        foreach (var item in _Views.Values)
        {
            item.Destroy();
        }
        _Views.Clear();
    }

    public UnityEngine.Texture GaussTexture;

    public abstract bool Open();

}
