/*
 * Runs the new-player guide as a per-frame state machine over configured steps. While _groupId is
 * 0, Update asks _selector for a group and StartGuide enters its first step. While a group runs,
 * Update checks the step's condition, waits out its delay, then either highlights a registered
 * GuideBase or simply executes the step. ExcuteGuide opens the view, creates the step's actions
 * once and may start a life timer. Next finishes them and follows next_id until 0 ends the group.
 * CheckCondition turns JSON conditions into an RPN expression.
 */
using System;
using UnityEngine;
using ELMEREX;
using System.Collections.Generic;
using System.Text;
using fastJSON;
using UnityEngine.UI;
using System.IO;
using System.Reflection;
using DG.Tweening;

public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Set in Init, which Start calls; Awake leaves it unset.
    /// </summary>
    public static GuideManager Instance;
    private readonly GuideGroupSelector _selector = new GuideGroupSelector();
    /// <summary>
    /// The highlighted guide for the current step; null means Update still has to find and
    /// highlight a target.
    /// </summary>
    private GuideBase _currentGuide;
    /// <summary>
    /// _mount and _groot are cached by OnViewOpen on the first open of the guide view. They are
    /// used to reparent highlight clones and to place masks.
    /// </summary>
    private Transform _mount = null;
    private ELMEREX.GuideRoot _groot = null;

    private NewPlayerGuidePresenter _present;
    private NewPlayerGuideView _view;
    /// <summary>
    /// GuideBase components registered through AddGuide; lookups only match those that are active
    /// and enabled.
    /// </summary>
    private readonly List<GuideBase> _allGuides = new List<GuideBase>();
    /// <summary>
    /// Optional; it is told once per created action when a step begins, and again when a step
    /// finishes.
    /// </summary>
    public GuideFightView GFV;
    private ELMEREX.UserModel _um;

    /// <summary>
    /// Fetched from the user presenter on first use and cached afterwards.
    /// </summary>
    public ELMEREX.UserModel UM
    {
        get
        {
            if (_um != null)
            {
                return _um;
            }
            ELMEREX.UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            _um = up.GetModel();
            return _um;
        }
    }
    private FightPresent _fp;
    private ELMEREX.FightPresent FP
    {
        get
        {
            if (_fp == null)
            {
                _fp = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
            }
            return _fp;
        }
    }
    private ELMEREX.FightModel _model;
    /// <summary>
    /// Keeps fetching until GetModel returns non-null, then caches it. The condition checks treat a
    /// null model as having no fight data.
    /// </summary>
    private ELMEREX.FightModel Model
    {
        get
        {
            if (_model == null)
            {
                ELMEREX.FightPresent fp = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                _model = fp.GetModel();
            }
            return _model;
        }
    }

    /// <summary>
    /// Nonzero while a group is running. IsOnGuide reads only this, and Next sets it back to 0 when
    /// a group ends.
    /// </summary>
    private int _groupId;
    /// <summary>
    /// Id of the step in progress; when it is 0, Next starts again at the group's first step.
    /// </summary>
    public int _currentId;
    public int CurrentId
    {
        get { return _currentId; }
    }
    /// <summary>
    /// Set by OnViewOpen; Update does nothing until the guide view has opened once.
    /// </summary>
    private bool _isIni;

    /// <summary>
    /// Location of the current step. It is edited in the inspector and refreshed by Next from
    /// GetLocation, which gives null when the step has none.
    /// </summary>
    public config_guide_location Location;

    public GuideLocationData LocationData;

    void Awake()
    {

    }

    [ContextMenu("添加当前步奏定位")]
    void AddLocation()
    {
        // Editor menu action. For a step already in Guide_locations it copies type and path from
        // Location, and the offset JSON from LocationData, into the table entry. Otherwise it
        // inserts a new entry holding only the id and offset, and that new object becomes
        // Location.
        if(Data.Guide_locations.ContainsKey(CurrentId))
        {
            Data.Guide_locations[CurrentId].id = CurrentId;
            Data.Guide_locations[CurrentId].type = Location.type;
            Data.Guide_locations[CurrentId].offset = LocationData.ToJson();
            Data.Guide_locations[CurrentId].path = Location.path;
            Location.offset = LocationData.ToJson();
            Location.id = CurrentId;
        }
        else
        {
            Location = new config_guide_location();
            Location.id = CurrentId;
            Location.offset = LocationData.ToJson();
            Data.Guide_locations.Add(CurrentId, Location);
        }
    }

    [ContextMenu("保存到配置表")]
    void Save2Config()
    {
        List<List<string>> descs = new List<List<string>>
        {
            new List<string>{"对应引导表的id", "类型，0为魔方路径，1为UI","查找ui的路径","位置偏移,Mask数组中的go名字，偏移值"},
            new List<string> { "int", "int", "string","json"},
        };
        // Rewrites the whole CSV under Application.dataPath from every table entry, with a
        // description row and a type row ahead of the data; any existing file is deleted first.
        if (File.Exists(Application.dataPath + "/Table/Guide/guide_location.csv"))
        {
            File.Delete(Application.dataPath + "/Table/Guide/guide_location.csv");
        }
        var savedData = new List<config_guide_location>(Data.Guide_locations.Values);
        string strResult = CsvWriter.WriteCsvTable(savedData, Encoding.UTF8, null, descs.ToArray());
        File.WriteAllText(Application.dataPath + "/Table/Guide/guide_location.csv", strResult);
    }

    void Start()
    {
        Init();
    }

    #region PublicFunc

    //存储引导步骤
    public void SaveGuide(int id)
    {

        // Only forwards the id to UM.C2S_SaveGuide; none of this manager's state changes.
        UM.C2S_SaveGuide(id);
    }

    public config_guide_location GetLocation(int id)
    {
        // Returns null when the id has no location entry.
        config_guide_location location = null;
        Data.Guide_locations.TryGetValue(id, out location);
        return location;
    }

    GuideBase GetGuideComp(int id)
    {
        // Returns the first registered, active and enabled GuideBase whose Data.id matches, or
        // null. A disabled component is skipped even when its id matches.
        for (int i = 0; i < _allGuides.Count; i++)
        {
            if (_allGuides[i].isActiveAndEnabled)
            {
                if (_allGuides[i].Data.id == id)
                {
                    return _allGuides[i];
                }
            }
        }
        return null;
    }

    public void Init()
    {
       
        // Clears registered guides, created actions and the executed-step record, so every step
        // can run again after a repeated Init.
        _allGuides.Clear();
        _actions.Clear();
        _excutedGuide.Clear();
        // Destroys any existing guide view before opening it again.
        PresenterMgr.Instance.DestroyView("newplayerguide");
        Instance = this;
        // OnViewOpen is subscribed before OpenView and InitOpen after it. So if delOpen fires
        // during OpenView, only OnViewOpen sees that open.
        BaseView.delOpen += OnViewOpen;
        _present = (NewPlayerGuidePresenter)PresenterMgr.Instance.GetPresenter("newplayerguide");
        PresenterMgr.Instance.OpenView("newplayerguide");
        _view = (NewPlayerGuideView)_present.GetView("newplayerguide");
        _selector.Init();
        BaseView.delOpen += this.InitOpen;
    }

    public void InitOpen(BaseView view)
    {
        // One-shot handler: on the next open of the guide view it closes the view and
        // unsubscribes. The view then stays hidden until a step opens it.
        if (view.Name != "newplayerguide")
        {
            return;
        }
        _view.Close();
        BaseView.delOpen -= this.InitOpen;
    }
    #endregion

    bool IsCreateAction(int guideId)
    {
        // True when actions tagged with this guide id already exist; ExcuteAction uses this to
        // avoid creating a step's actions twice.
        for (int i = 0; i < _actions.Count; i++)
        {
            if (_actions[i].Id == guideId)
            {
                return true;
            }
        }

        return false;
    }

    public List<GuideActionBase> GetAction(int id)
    {
		// Never returns null. An unknown id, or a step with no action string, gives an empty list;
		// otherwise it collects the already created actions tagged with this id.
		List<GuideActionBase> list = new List<GuideActionBase> ();
		config_new_player_guide config = null;
        if (!Data.NewPlayerGuides.TryGetValue(id, out config))
        {
            return list;
        }

        if (string.IsNullOrEmpty(config.action))
        {
            return list;
        }
        for (int i = 0; i < _actions.Count; i++)
        {
            if (_actions[i].Id == id)
            {
                list.Add(_actions[i]);
            }
        }

        return list;
    }



    void OnViewOpen(BaseView v)
    {
        // On the first open of the guide view, caches the view, its first root object as the mount
        // and its root as GuideRoot, then marks the manager ready for Update.
        if (v.Name != "newplayerguide")
        {
            return;
        }

        if (!_isIni)
        {

            _view = (NewPlayerGuideView)_present.GetView("newplayerguide");
            _mount = _view.root.objs[0].transform;
            _groot = _view.root as ELMEREX.GuideRoot;
        }
        _isIni = true;
    }


    void Update()
    {
        // Each frame retries whatever the current step still lacks. A step whose target UI is not
        // open yet is simply tried again on the next frame.
        if (!_isIni)
        {
            return;
        }
        if (IsOnGuide())
        {
            // A failing condition hides the guide view and returns here, every frame, until the
            // condition holds.
            if (!CheckCondition(_currentId))
            {
                if (_view.Root.gameObject.activeInHierarchy)
                {
                    _view.Close();
                }
                return;
            }
            config_new_player_guide t = null;
            if (Data.NewPlayerGuides.TryGetValue(_currentId, out t))
            {
                // have_component 0 means the step highlights a GuideBase target.
                if (t.have_component == 0)
                {
                    if (t.delay_excute > 0.01f)
                    {
                        // The countdown is kept on the config entry itself, so once it reaches 0
                        // the step has no delay left on any later visit. Example: 0.5 at 60 frames
                        // per second keeps the view closed for about 30 frames. The frame that
                        // drops it to 0.01 or below sets it to 0 and returns, and highlighting
                        // starts on the next frame.
                        t.delay_excute -= Time.deltaTime;

                        if (t.delay_excute <= 0.01f)
                        {
                            t.delay_excute = 0;
                        }
                        else
                        {
                            if (_view.Root.gameObject.activeInHierarchy)
                            {
                                _view.Close();
                            }
                        }

                        return;
                    }

                    if (_currentGuide == null)
                    {
                        // With no ui_path, the target must already be a registered GuideBase with
                        // this step id. If none is active yet, the view is closed and the lookup
                        // repeats next frame.
                        if (string.IsNullOrEmpty(t.ui_path))
                        {
                            GuideBase b = GetGuideComp(_currentId);
                            if (b != null)
                            {
                                // OnInit receives the config before OnHighlight. The returned
                                // GuideBase becomes the current guide; its CloneRoot moves under
                                // the mount keeping its world position, takes the mount's layer,
                                // and Mask[2] and Mask[3] are moved onto it.
                                b.OnInit(t);
                                ExcuteGuide(t.id);
                                _currentGuide = b.OnHighlight();
                                _currentGuide.CloneRoot.transform.SetParent(_mount, true);
                                GameUtil.changeGOLayer(_currentGuide.gameObject, _mount.gameObject.layer);
                                _groot.Mask[2].transform.position = _currentGuide.CloneRoot.transform.position;
                                _groot.Mask[3].transform.position = _currentGuide.CloneRoot.transform.position;
                            }
                            else if (t.have_component == 0)
                            {
                                if (_view.Root.gameObject.activeInHierarchy)
                                {
                                    _view.Close();
                                }
                            }
                        }
                        else
                        {
                            // ui_path names a node inside the view of ui_system; nothing happens
                            // until that view is open.
                            var l = PresenterMgr.Instance.GetPresenter(t.ui_system);
                            var v = l.GetView(t.ui_system);
                            if (v.IsOpen)
                            {
                                var navView = v.root;
                                if (navView != null)
                                {
                                    // ui_path is JSON with a path plus either a name or an index.
                                    // {"path":"A/B","name":"C"} looks up A/B/C, while
                                    // {"path":"A/B","index":2} takes the third child of A/B. The
                                    // node found gets a GuideComponent carrying this step's
                                    // config.
                                    var dic = JSON.Parse(t.ui_path) as Dictionary<string, object>;
                                    string path = dic["path"].ToString();
                                    if (dic.ContainsKey("name"))
                                    {
                                        path = path + "/" + dic["name"];
                                        //找到目标节点
                                        var tg = navView.transform.Find(path);
                                        if (tg != null)
                                        {
                                            var gc = Util.AddMissingComponent<GuideComponent>(tg.gameObject);
                                            gc.Data = t;
                                            // Succeeds only once a GuideBase for this step is
                                            // registered and active. Until then _currentGuide
                                            // stays null and this branch reruns next frame. Unlike
                                            // the no-path branch, OnInit is not called here.
                                            GuideBase b = GetGuideComp(_currentId);
                                            if (b != null)
                                            {
                                                ExcuteGuide(t.id);
                                                _currentGuide = b.OnHighlight();
                                                _currentGuide.CloneRoot.transform.SetParent(_mount, true);
                                                GameUtil.changeGOLayer(_currentGuide.gameObject, _mount.gameObject.layer);
                                                _groot.Mask[2].transform.position = _currentGuide.CloneRoot.transform.position;
                                                _groot.Mask[3].transform.position = _currentGuide.CloneRoot.transform.position;
                                            }

                                        }
                                    }
                                    else if (dic.ContainsKey("index"))
                                    {
                                        int index = Convert.ToInt32(dic["index"]);
                                        //找到目标节点
                                        var tg = navView.transform.Find(path);
                                        // The index must be below childCount; an index out of
                                        // range leaves the step waiting.
                                        if (tg != null && tg.childCount > index)
                                        {
                                            var child = tg.GetChild(index);
                                            var gc = Util.AddMissingComponent<GuideComponent>(child.gameObject);
                                            gc.Data = t;
                                            GuideBase b = GetGuideComp(_currentId);
                                            if (b != null)
                                            {
                                                ExcuteGuide(t.id);
                                                _currentGuide = b.OnHighlight();
                                                _currentGuide.CloneRoot.transform.SetParent(_mount, true);
                                                GameUtil.changeGOLayer(_currentGuide.gameObject, _mount.gameObject.layer);
                                                _groot.Mask[2].transform.position = _currentGuide.CloneRoot.transform.position;
                                                _groot.Mask[3].transform.position = _currentGuide.CloneRoot.transform.position;
                                            }
                                        }
                                    }
                                }
                            }
                        }





                    }
                    else
                    {
                        // Once a target is highlighted, the view is reopened whenever the
                        // highlighted original is active again, for example after a failing
                        // condition closed it.
                        if (_currentGuide.ClonedFrom.activeInHierarchy)
                        {
                            if (_view != null && !_view.Root.gameObject.activeInHierarchy)
                            {
                                _view.Open();
                            }
                        }
                    }
                }
                else
                {
                    // Other have_component values: nothing is highlighted, and the step is
                    // executed once after its delay.
                    if (t.delay_excute > 0.01f)
                    {
                        t.delay_excute -= Time.deltaTime;
                        if (t.delay_excute <= 0.01f)
                        {
                            t.delay_excute = 0;
                            if (!_excutedGuide.ContainsKey(t.id))
                            {
                                ExcuteGuide(t.id);
                            }
                        }
                        else
                        {
                            if (_view.Root.gameObject.activeInHierarchy)
                            {
                                _view.Close();
                            }
                        }
                    }
                    else
                    {
                        // ExcuteGuide can fail when its condition does not hold, leaving the step
                        // unrecorded so it is retried here. After a success this branch only keeps
                        // the view open.
                        if (!_excutedGuide.ContainsKey(t.id))
                        {
                            ExcuteGuide(t.id);
                        }
                        else
                        {
                            if (_view != null && !_view.Root.gameObject.activeInHierarchy)
                            {
                                _view.Open();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // No active group: the selector is asked every frame for one to start.
            int gid = _selector.SelectGroup();
            if (gid != 0 && gid != 10001)//10001表示新手引导全部完成
            {
                _groupId = gid;
                StartGuide(_groupId);
            }
        }
    }


    void OnDestroy()
    {
        BaseView.delOpen -= OnViewOpen;
    }


    public bool IsOnGuide()
    {
        // Only _groupId decides this; _currentId is not checked.
        if (_groupId == 0)
        {
            return false;
        }
        return true;
    }

    public bool IsGuiding()
    {
        // Also requires the view's root object to be active in the hierarchy.
        if (IsOnGuide() == true && _view.root.gameObject.activeInHierarchy == true)
        {
            return true;
        }

        return false;
    }


    void ExcuteAction(config_new_player_guide table)
    {
        // table.action is a JSON list of [className, [params]] pairs. For example,
        // [["SomeAction",[1,2]]] creates one SomeAction and calls Init with {1,2}. Types are
        // created by full name from the executing assembly. Each action is tagged with the step
        // id, begun, and kept in _actions, and GFV is notified once per action.
        if (!string.IsNullOrEmpty(table.action)&& !IsCreateAction(_currentId))
        {
			List<object> plist = JSON.Parse (table.action) as List<object>;
            if (plist != null)
            {
                for (int i = 0; i < plist.Count; i++)
                {
                    List<object> sp = plist[i] as List<object>;
                    string classname = sp[0].ToString();
					var assembly = Assembly.GetExecutingAssembly ();
					GuideActionBase act = (GuideActionBase)assembly.CreateInstance (classname);
                    act.Id = table.id;
					var paramlist = sp[1] as List<object>;
					act.Init (paramlist.ToArray ());
                    act.OnGuideBegin();
                    _actions.Add(act);

                    if (GFV != null)
                    {
                        GFV.OnEnterGuide();
                    }
                }
            }
        }
    }

    public       void StartGuide(int groupId)
    {
            // Enters a group at its first listed step; a missing or empty group changes nothing
            // here.
            List<config_new_player_guide> list;
            if (Data.GuideGroups.TryGetValue(groupId, out list))
            {
                if (list.Count > 0)
                {
                    config_new_player_guide t = list[0];
                    _currentId = t.id;
                _groupId = groupId;
                ExcuteGuide(_currentId);
                }
            }
        
    }


    bool ExcuteGuide(int id)
    {
        // Runs a step at most once. It returns false with no effect when the view is gone or the
        // step already ran, and closes the view when the condition fails. Otherwise it opens the
        // view, creates the step's actions, records the step and starts its life timer. Only a
        // successful run is recorded, so a failed one can be retried.
        if(_view == null || _view.IsDestroy==true)
        {
            return false;
        }
        if(_excutedGuide.ContainsKey(id))
        {
            return false;
        }
        var guide = Data.NewPlayerGuides[id];
        if (CheckCondition(guide.id))
        {
            if (_view.Root.gameObject.activeInHierarchy == false)
            {
                _view.Open();
            }
            ExcuteAction(guide);
            _excutedGuide.Add(id, guide);
            // A positive life_time registers OnLifeEnd on a timer named after the step, with the
            // step id as its argument, so the step ends on its own.
            if(guide.life_time >0)
            {
                var t = TimeManager.Instance.GetTimer("guide_life_" + guide.id);
                t.RegistCallBack(guide.life_time, 1, OnLifeEnd, guide.id);
            }
            return true;
        }
        else
        {
            _view.Close();
            return false;
        }
       
    }

    void OnLifeEnd(object o=null)
    {
       // Advances only when the timed step is still current, so a timer from a step already left
       // cannot skip the step after it.
       int id =  (int)o;
        if(id ==CurrentId )
        {
            Next();
        }
    }

    bool CheckNext()
    {
        // Same match as GetGuideComp, but for _currentId and as a yes or no answer.
        for (int i = 0; i < _allGuides.Count; i++)
        {
            if (_allGuides[i].isActiveAndEnabled)
            {
                if (_allGuides[i].Data.id == _currentId)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Last step id reported to analytics, so repeated Next calls on the same step report it once.
    /// </summary>
    int dataid = -1;
    public void Next()
    {
        if (IsOnGuide() == false)
        {
            return;
        }
        List<GuideActionBase> list = GetAction(_currentId);
        // Reports the step with the user's level through ThinkingGameInterface.GuideStep, but only
        // for steps whose life_time is 0 or less.
        if (_currentId != dataid)
        {
            config_new_player_guide t = null;
            if (Data.NewPlayerGuides.TryGetValue(_currentId, out t))
            {
                float delay_excute = Data.NewPlayerGuides[_currentId].life_time;
                if (delay_excute <= 0)
                {
                    UserModel um1 = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel<UserModel>();
                    ThinkingGameInterface.Instance.GuideStep(_currentId, um1.GetLv());
                    dataid = _currentId;
                }
            }

        }
        // The finished step is torn down before the id changes: its actions end, GFV is told, and
        // the highlight is removed so that Update looks for the next target.
        for (int i = 0; i < list.Count; i++)
        {
            list[i].OnGuideFinished();
        }

        if (GFV != null)
        {
            GFV.OnGuideFinish();
        }

        if (_currentGuide != null)
        {
            _currentGuide.OnDisHighlight();
            _currentGuide = null;
        }


        // With no current step, Next moves to the group's first step without executing it; Update
        // picks that step up next frame.
        if (_currentId == 0)
        {
            //获取组的第一步
            List<config_new_player_guide> group = _selector.GetGroup(_groupId);
            if (group.Count == 0)
            {
                return;
            }
            _currentId = group[0].id;
        }
        else
        {

            // Follows next_id. For example, step 101 with next_id 102 moves to 102 and, when there
            // is no delay, executes it now. A next_id of 0 ends the group, and with _groupId back
            // at 0 Update starts selecting again.
            config_new_player_guide t = Data.GetGuideTable(_currentId);


            _currentId = t.next_id;
            Location = GetLocation(_currentId);

            if (_currentId == 0)
            {
                _groupId = 0;
                _view.Close();
                return;
            }
            t = Data.GetGuideTable(_currentId);
            // A delayed next step only closes the view; Update runs its countdown and executes it.
            if (t.delay_excute > 0.01f)
            {
                _view.Close();
                return;
            }
            ExcuteGuide(_currentId);
        }
    }

    public void OnChange()
    {
        // Called when a guide component registers. With no group running, it takes the selector's
        // group and points _currentId at its first step, leaving execution to Update. Otherwise it
        // reopens a closed guide view.
        if (IsOnGuide() == false)
        {
            _groupId = _selector.SelectGroup();
            if (_groupId != 0)
            {
                List<config_new_player_guide> g = _selector.GetGroup(_groupId);
                if (g.Count > 0)
                {
                    _currentId = g[0].id;
                }
            }
        }
        else if (_view.IsOpen == false)
        {
            _view.Open();
        }
    }

    public void AddGuide(GuideBase comp)
    {
        // Duplicates are ignored, and each new registration calls OnChange.
        if (_allGuides.Contains(comp) == false)
        {
            _allGuides.Add(comp);
            OnChange();
        }
    }

    public void RemoveGuide(GuideBase comp)
    {
        if (_allGuides.Contains(comp) == true)
        {
            _allGuides.Remove(comp);
        }
    }



    /// <summary>
    /// The last expression text handed to the evaluator, after all substitutions.
    /// </summary>
    private string _resultExp = string.Empty;

    /// <summary>
    /// 指引开启条件
    /// </summary>
    /// <returns><c>true</c>, if condition was checked, <c>false</c> otherwise.</returns>
    public bool CheckCondition(int id)
    {
        // Unknown ids return false. A step whose pre_id step still has an unfinished CmdAction
        // fails at once. An empty condition passes, and a condition without an exp key fails.
        bool result = false;
        config_new_player_guide t = null;
        if (Data.NewPlayerGuides.TryGetValue(id, out t))
        {
            if (t.pre_id != 0)
            {

                List<GuideActionBase> list = GetAction(t.pre_id);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] is CmdAction)
                        {
                            CmdAction cmd = list[i] as CmdAction;
                            if (!cmd.IsCmdFinished())
                            {
                                return false;
                            }
                        }

                    }
                }
            }
            if (string.IsNullOrEmpty(t.condition) == false)
            {
                // Every other key in the condition object is substituted into the exp text as a
                // number. Flag keys become 0 or 1. Value keys replace var_<key> with the live
                // value, then <key> with the configured one; replacing <key> first would also
                // rewrite text inside var_<key>. Example:
                // {"exp":"var_user_lv>=user_lv","user_lv":5} at level 7 becomes 7>=5.
                Dictionary<string, object> dic = (Dictionary<string, object>)JSON.Parse(t.condition);
                if (dic.ContainsKey("exp"))
                {
                    string strExp = dic["exp"].ToString();
                    foreach (KeyValuePair<string, object> kv in dic)
                    {
                        switch (kv.Key)
                        {
                            case "view":
                                {
                                    // Becomes 1 when any listed view's open state matches its
                                    // flag, where 1 means open and 0 closed. For example,
                                    // {"fight":1} gives 1 while the fight view is open.
                                    int intValue = 0;
                                    var dicViews = kv.Value as Dictionary<string, object>;
                                    if (dicViews != null)
                                    {
                                        foreach (var data in dicViews)
                                        {
                                            bool op = Convert.ToInt32(data.Value) == 1;
                                            if (PresenterMgr.Instance.IsViewOpened(data.Key) == op)
                                            {
                                                intValue = 1;
                                            }
                                        }
                                    }
                                    strExp = strExp.Replace(kv.Key, intValue.ToString());
                                }
                                break;
                            case "guide_id":
                                {
                                    int intValue = 0;
                                    intValue = IsStepFinished(Convert.ToInt32(kv.Value));
                                    strExp = strExp.Replace(kv.Key, intValue.ToString());
                                }
                                break;
                            case "group_id":
                                {
                                    int intValue = 0;
                                    intValue = IsGroupFinished(Convert.ToInt32(kv.Value));
                                    strExp = strExp.Replace(kv.Key, intValue.ToString());
                                }
                                break;
                            case "turn_count":
                                {
                                    // Defaults to 1000 when there is no fight model; act_player
                                    // does the same, and stage defaults to 0.
                                    int intValue = 1000;
                                    if (Model != null)
                                    {
                                        intValue = (int)Model.RubikCube.round;
                                    }
                                    int intConfig = Convert.ToInt32(kv.Value);
                                    strExp = strExp.Replace("var_" + kv.Key, intValue + string.Empty);
                                    strExp = strExp.Replace(kv.Key, intConfig.ToString());
                                }
                                break;
                            case "user_lv":
                                {
                                    int intValue = UM.userInfo.lv.Value;
                                    int intConfig = Convert.ToInt32(kv.Value);
                                    strExp = strExp.Replace("var_" + kv.Key, intValue + string.Empty);
                                    strExp = strExp.Replace(kv.Key, intConfig.ToString());
                                }
                                break;
                            case "act_player":
                                {
                                    int intValue = 1000;
                                    if (Model != null)
                                    {
                                        intValue = Model.RubikCube.current_act_user_id.Value;
                                    }
                                    int intConfig = Convert.ToInt32(kv.Value);
                                    strExp = strExp.Replace("var_" + kv.Key, intValue + string.Empty);
                                    strExp = strExp.Replace(kv.Key, intConfig.ToString());

                                }
                                break;
                            case "stage":
                                {
                                    int intValue = 0;
                                    if (Model != null)
                                    {
                                        intValue = (int)Model.RubikCube.game_stage;
                                    }
                                    int intConfig = Convert.ToInt32(kv.Value);
                                    strExp = strExp.Replace("var_" + kv.Key, intValue + string.Empty);
                                    strExp = strExp.Replace(kv.Key, intConfig.ToString());

                                }
                                break;
                            case "who_turn":
                                {
                                    // Becomes 1 only when the fight view exists, GetPlayerItem
                                    // returns an active item for the configured value, and the
                                    // battle's turn manager says it is that player's turn.
                                    int intValue = 0;
                                    int intConfig = Convert.ToInt32(kv.Value);
                                    BaseView view = FP.GetView("fight");
                                    if (view != null)
                                    {
                                        FightView fview = view as FightView;
                                        PlayerItem player = fview.GetPlayerItem(intConfig);
                                        if (player != null && player.gameObject.activeInHierarchy)
                                        {
                                            if (BattleManager.Instance.CurrentBattle.TM.IsPlayerTurn(player.RoleData.user_id))
                                            {
                                                intValue = 1;
                                            }
                                        }
                                    }

                                    strExp = strExp.Replace(kv.Key, intValue.ToString());
                                }
                                break;
                            case "player_hp":
                                {
                                    int playerId = 0;
                                    int hp = 0;
                                    int value = 0;
							// The value is a list [playerId, hp]. var_player_hp becomes the
							// player's current hp, or 0 when the item is missing or inactive, and
							// player_hp becomes the configured hp.
							var paraList =kv.Value as List<object>;
                                    playerId = Convert.ToInt32(paraList[0]);
                                    hp = Convert.ToInt32(paraList[1]);
                                    BaseView view = FP.GetView("fight");
                                    if (view != null)
                                    {
                                        var fview = view as FightView;
                                        PlayerItem player = fview.GetPlayerItem(playerId);
                                        if (player != null && player.gameObject.activeInHierarchy)
                                        {
                                            value = player.RoleData.hp.Value;
                                        }
                                    }
                                    strExp = strExp.Replace("var_" + kv.Key, value + string.Empty);
                                    strExp = strExp.Replace(kv.Key, hp.ToString());
                                }
                                break;
                            case "prop":
                                {
                                    int playerId = 0;
                                    int itemId = 0;
                                    int count = 0;
                                    int curCount = 0;
							// The value is [playerId, itemId, count]. var_prop becomes the count
							// of itemId in the player's goods_list, where the last matching entry
							// wins and 0 means none; prop becomes the configured count.
							var paraList =kv.Value as List<object>;
                                    playerId = Convert.ToInt32(paraList[0]);
                                    itemId = Convert.ToInt32(paraList[1]);
                                    count = Convert.ToInt32(paraList[2]);
                                    BaseView view = FP.GetView("fight");
                                    if (view != null)
                                    {
                                        var fview = view as FightView;
                                        PlayerItem player = fview.GetPlayerItem(playerId);
                                        if (player != null && player.gameObject.activeInHierarchy)
                                        {
                                            for (int i = 0; i < player.RoleData.goods_list.Count; i++)
                                            {
                                                if (player.RoleData.goods_list[i].key == itemId && player.RoleData.goods_list[i].key != null)
                                                {
                                                    curCount = (int)player.RoleData.goods_list[i].value;
                                                }
                                            }
                                        }
                                    }
                                    strExp = strExp.Replace("var_" + kv.Key, curCount + string.Empty);
                                    strExp = strExp.Replace(kv.Key, count.ToString());
                                }
                                break;
                            case "dungeon_id":
                                {
                                    int did = Convert.ToInt32(kv.Value);
                                    int result1 = 0;
                                    // Becomes 1 only in a dungeon battle whose model lists this
                                    // dungeon id with status 0.
                                    if (BattleManager.battleType == BattleType.Dungeon && BattleManager.Instance.CurrentBattle != null)
                                    {
                                        for (int i = 0; i < Model.DungeonData.list.Count; i++)
                                        {
                                            if (Model.DungeonData.list[i].status == 0 && Model.DungeonData.list[i].id == did)
                                            {
                                                result1 = 1;
                                            }
                                        }
                                    }
                                    strExp = strExp.Replace(kv.Key, result1.ToString());
                                }
                                break;
                        }
                    }
                    _resultExp = strExp;
                    // A parse failure leaves the result false. Otherwise the evaluated value
                    // passes only when its text is exactly True, as a boolean prints.
                    if (_rpn.Parse(strExp))
                    {
                        var v = _rpn.Evaluate();
                        if (v.ToString() == "True")
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            else
            {
                return true;
            }
        }
        return result;
    }

    private readonly RPN.Rpn _rpn = new RPN.Rpn();

    /// <summary>
    /// 组是否完成
    /// </summary>
    /// <returns>1表示完成，0表示未完成</returns>
    /// <param name="gid">Gid.</param>
    public int IsGroupFinished(int gid)
    {
        // Looks in the same saved guide list as IsStepFinished, so group ids and step ids share
        // one list.
        int result = 0;
        if (UM.GuideData.list.Contains(gid))
        {
            result = 1;
        }
        return result;
    }


    /// <summary>
    /// 步骤是否完成
    /// </summary>
    /// <returns>1表示完成，0表示未完成</returns>
    /// <param name="id">步骤id</param>
    public int IsStepFinished(int id)
    {
        int result = 0;
        if (UM.GuideData.list.Contains(id))
        {
            result = 1;
        }
        return result;
    }


    /// <summary>
    /// Every action created by ExcuteAction; cleared only by Init and looked up by step id.
    /// </summary>
    private List<GuideActionBase> _actions = new List<GuideActionBase>();

    /// <summary>
    /// Steps already run by ExcuteGuide, keyed by id; cleared only by Init, so each step runs once
    /// per Init.
    /// </summary>
    private Dictionary<int, config_new_player_guide> _excutedGuide = new Dictionary<int, config_new_player_guide>();


}

    /// <summary>
    /// Inspector entry for one mask's offset; position, rotation and scale are each written only
    /// when their Enable flag is set.
    /// </summary>
    [System.Serializable]
    public class LocationData
    {
        public GameObject Mask;
        public bool EnableP;
        public Vector3 P;
        public bool EnableR;
        public Vector3 R;
        public bool EnableS;
        public Vector3 S;

    public string ToJson()
    {
       
        string js = "{\"" + Mask.name + "\":[";
        string pos = string.Empty;
        string rot = string.Empty;
        string scale = string.Empty;
        int index = 0;
        if (EnableP)
        {
            pos = "{\"P\":" + JsonUtility.ToJson(P)+"}";
            index++;
        }
        if(EnableR)
        {
            rot  = "{\"R\":" + JsonUtility.ToJson(R) + "}";
            index++;
        }
        if(EnableS)
        {
            scale = "{\"S\":" + JsonUtility.ToJson(S) + "}";
            index++;
        }
        js += pos;
        if(!string.IsNullOrEmpty(pos))
        {
            if (index > 1)
            {
                js += ",";
            }
            index --;
        }

        js += rot;

        if (!string.IsNullOrEmpty(rot) )
        {
            if (index > 1)
            {
                js += ",";
            }
        }
        js += scale;
     
        js += "]}";

        return js;
    }
    }

[System.Serializable]
public class GuideLocationData
{
    public List<LocationData> Data;


    /// <summary>
    /// Merges the mask entries into one object by stripping each entry's outer braces. For example,
    /// {"A":[...]} and {"B":[...]} give {"A":[...],"B":[...]}, and an empty list gives {}.
    /// AddLocation stores this string as a location's offset.
    /// </summary>
    public string ToJson()
    {
        string js = "{";

        for (int i = 0; i < Data.Count; i++)
        {
            string s = Data[i].ToJson();
           
            js += s.Substring(1, s.Length - 2);

            if (i != Data.Count - 1)
            {
                js += ",";
            }

        }
        js += "}";
        return js;
    }
}
