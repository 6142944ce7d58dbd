using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every presenter by name, finds the presenter that owns a view, and keeps track of the
/// open views and of the screen orientation. GameManager creates it and ticks it each frame.
/// </summary>
public class PresenterMgr
{
    public const string FIGHT_PRESENTER = FrameworkFactory.FightP;
    public const string USER_PRESENTER = FrameworkFactory.UserP;
    public const string OBSERVERFIGHT_PRESENTER = FrameworkFactory.ObserverFightP;
    public const string GUIDEFIGHT_PRESENTER = FrameworkFactory.GuideFightP;
    public const string TIPS_PRESENTER = FrameworkFactory.TipsP;
    public const string PVE_PRESENTER = FrameworkFactory.PveP;

    private static PresenterMgr _instance;

    /// <summary>
    /// Null until GameManager has created the manager.
    /// </summary>
    public static PresenterMgr Instance
    {
        get { return _instance; }
    }

    private readonly Dictionary<string, Presenter> _presenters = new Dictionary<string, Presenter>();
    // view name -> name of the presenter that owns it
    private readonly Dictionary<string, string> _viewOwners = new Dictionary<string, string>();
    private readonly List<BaseView> _openViews = new List<BaseView>();
    private readonly List<ViewOritentation> _orientations = new List<ViewOritentation>();
    private ScreenOrientation _orientation;

    public PresenterMgr()
    {
        _instance = this;
        _orientation = ScreenOrientationNow();
    }

    public ScreenOrientation Orientation
    {
        get { return _orientation; }
    }

    /// <summary>
    /// Creates the presenter and its model through FrameworkFactory and links them. With open set,
    /// the presenter's Open runs at once (presenters subscribe their events there).
    /// </summary>
    public void RegistPresenter(string name, List<string> views, string modelName, string defaultView, bool open)
    {
        Presenter presenter = FrameworkFactory.GetPresenter(name);
        IModel model = FrameworkFactory.GetModel(modelName);
        presenter.Init(name, views, model, defaultView);
        model.Init();
        model.RegistNetMessage();
        _presenters[name] = presenter;
        for (int i = 0; i < views.Count; i++)
        {
            _viewOwners[views[i]] = name;
        }
        if (open)
        {
            presenter.Open();
        }
    }

    public Presenter GetPresenter(string name)
    {
        Presenter presenter = null;
        if (name != null)
        {
            _presenters.TryGetValue(name, out presenter);
        }
        return presenter;
    }

    public T GetPresenter<T>(string name) where T : Presenter
    {
        return GetPresenter(name) as T;
    }

    private Presenter GetOwner(string viewName)
    {
        string owner;
        if (viewName != null && _viewOwners.TryGetValue(viewName, out owner))
        {
            return GetPresenter(owner);
        }
        Debug.LogWarning("No presenter owns the view " + viewName);
        return null;
    }

    public void OpenView(string viewName, bool stack = false, int? depth = null)
    {
        Presenter presenter = GetOwner(viewName);
        if (presenter != null)
        {
            presenter.OpenView(viewName, stack, depth);
        }
    }

    public void CloseView(string viewName)
    {
        Presenter presenter = GetOwner(viewName);
        if (presenter != null)
        {
            presenter.CloseView(viewName);
        }
    }

    public void DestroyView(string viewName)
    {
        Presenter presenter = GetOwner(viewName);
        if (presenter != null)
        {
            presenter.DestroyView(viewName);
        }
    }

    /// <summary>
    /// True from the view's open until its close; a view whose panel is still loading is not open.
    /// </summary>
    public bool IsViewOpened(string viewName)
    {
        for (int i = 0; i < _openViews.Count; i++)
        {
            if (_openViews[i].Name == viewName)
            {
                return true;
            }
        }
        return false;
    }

    public void CloseAllViews()
    {
        CloseAllViews(null);
    }

    /// <summary>
    /// Closes every open view except those named in excludes.
    /// </summary>
    public void CloseAllViews(List<string> excludes)
    {
        BaseView[] views = _openViews.ToArray();
        for (int i = 0; i < views.Length; i++)
        {
            string viewName = views[i].Name;
            if (excludes != null && excludes.Contains(viewName))
            {
                continue;
            }
            CloseView(viewName);
        }
    }

    /// <summary>
    /// Destroys every view of every presenter; the next open of a view creates it anew.
    /// </summary>
    public void DestroyAllViews()
    {
        Presenter[] presenters = new Presenter[_presenters.Count];
        _presenters.Values.CopyTo(presenters, 0);
        for (int i = 0; i < presenters.Length; i++)
        {
            presenters[i].DestroyViews();
        }
        _openViews.Clear();
    }

    public void AddViewOrientation(ViewOritentation vo)
    {
        if (!_orientations.Contains(vo))
        {
            _orientations.Add(vo);
        }
    }

    public void RemoveOrientation(ViewOritentation vo)
    {
        _orientations.Remove(vo);
    }

    /// <summary>
    /// Follows the screen's orientation, then ticks every presenter.
    /// </summary>
    public void UpdateLogic(float deltatime)
    {
        ScreenOrientation orientation = ScreenOrientationNow();
        if (orientation != _orientation)
        {
            _orientation = orientation;
            foreach (Presenter presenter in _presenters.Values)
            {
                presenter.OnOrientationChange(orientation);
            }
            ViewOritentation[] vos = _orientations.ToArray();
            for (int i = 0; i < vos.Length; i++)
            {
                if (vos[i] != null)
                {
                    vos[i].SetOritentation(orientation);
                }
            }
        }

        foreach (Presenter presenter in _presenters.Values)
        {
            presenter.UpdateLogic(deltatime);
        }
    }

    /// <summary>
    /// The game knows two layouts: Portrait when the screen is taller than wide, else LandscapeRight.
    /// </summary>
    private static ScreenOrientation ScreenOrientationNow()
    {
        return Screen.height > Screen.width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeRight;
    }

    #region called by Presenter

    public static void BaseViewOpend(BaseView view)
    {
        if (!_instance._openViews.Contains(view))
        {
            _instance._openViews.Add(view);
        }
    }

    public static void BaseViewClosed(BaseView view)
    {
        _instance._openViews.Remove(view);
    }

    /// <summary>
    /// Which presenters have a view open is not kept: nothing asks for it.
    /// </summary>
    public static void UpdateOpenPresenter(string presenterName)
    {
    }

    /// <summary>
    /// Opens are not exclusive: a view closes itself before it opens the next one, so another
    /// presenter's views are left as they are.
    /// </summary>
    public static void CheckOpenView(string presenterName, string viewName)
    {
    }

    /// <summary>
    /// A closed view always leaves its presenter's list of open views.
    /// </summary>
    public static bool NeedUpdateCloseStatus(string presenterName)
    {
        return true;
    }

    public static void NoViewOpened(string presenterName)
    {
    }

    #endregion
}
