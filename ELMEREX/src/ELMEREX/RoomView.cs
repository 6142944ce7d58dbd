/*
 * Drives the pre-match room screen. It shows up to three players in fixed slots and lets the local
 * player change hero, tower, dice and starting items, or toggle ready. It lets the host edit match
 * rules and start the game, and it carries room chat and friend invites. InitOnce wires buttons a
 * single time; each open subscribes to the model's chat and room-change events and the
 * AllFollowUser message, and each close removes them, so the two must stay paired. Rule edits are
 * written straight into _model.Room.rule and sent to the server only when the rule window closes
 * and the rule differs from the snapshot taken when it opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// Every handler below assumes Init has run, so _present, _root and _model are already set from
    /// its arguments.
    /// </summary>
    public class RoomView : BaseView
    {
        /// <summary>
        /// Holds state shared with the list cells: the friend list, the Ids shown in the select
        /// window and the SelectType that tells cells which kind of id they show.
        /// </summary>
        RoomPresent _present;
        /// <summary>
        /// UI references; objs, allItemChildren and the ItemChildren lists are addressed by fixed
        /// indices, so the prefab layout and these indices must change together.
        /// </summary>
        RoomRoot _root;
        RoomModel _model;
        /// <summary>
        /// Slot item last clicked by a change handler; ChangeRole, ChangeTower, ChangeDice and
        /// ChangeInitItem place their pop-up at its position, so it must be set before they run.
        /// </summary>
        ItemChildren _selected;
        /// <summary>
        /// Snapshot of the rule taken when the settings window is opened from SettingBt;
        /// OnCloseRule compares against it to decide whether to save.
        /// </summary>
        RuleSetting _lastRuleSetting;
        /// <summary>
        /// Created lazily by the first chat send or the first frame with non-empty input, then
        /// reused.
        /// </summary>
        FilterHelper _filter;
        /// <summary>
        /// Friend model fetched on each Init; InvitePlayer, GetFriendReq and OnFriendsAck rely on
        /// Init having run first.
        /// </summary>
        FriendModel _fm;
        /// <summary>
        /// Entries instantiated into the rule select window; destroyed and cleared each time that
        /// window opens, and walked by OnRuleItemSelected to move the check mark.
        /// </summary>
        List<ItemChildren> _ruleItemCaches = new List<ItemChildren>();
        /// <summary>
        /// Countdown ticks elapsed; set to 0 when the host starts the countdown and compared with 3
        /// in StartGameCountDown.
        /// </summary>
        int _time;
        /// <summary>
        /// Id currently chosen in the picker being built; read by Sort to move that id to the
        /// front.
        /// </summary>
        int _selectedId;
        /// <summary>
        /// Set when the host starts the countdown so a second press is ignored; cleared in
        /// StartGame and in OnViewClose.
        /// </summary>
        bool _isStart;
        private PrefabModel _pModel;
        /// <summary>
        /// Fetches the prefab model from the presenter manager on first read and returns the cached
        /// one afterwards.
        /// </summary>
        private PrefabModel PModel
        {
            get
            {
                if (_pModel != null)
                {
                    return _pModel;
                }
                PrefabPresent pre = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
                _pModel = pre.GetModel();
                return _pModel;
            }
        }



        /// <summary>
        /// The base initialisation runs first, then the typed presenter, root and model are cached
        /// before InitOnce registers handlers that use them; the base result is returned unchanged.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            
            bool result = base.Init(name, pre, root);
            _present = pre as RoomPresent;
            _root = root as RoomRoot;
            _model = pre.GetModel<RoomModel>();
            InitOnce();
            return result;
        }

        /// <summary>
        /// Registers handlers meant to live across openings, so it is called only from Init;
        /// per-open subscriptions are added in Init and removed in OnViewClose instead.
        /// </summary>
        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            // objs[0], objs[1] and objs[2] all route to OnClick, which tells them apart by
            // GameObject name (SettingBt, BackBt, StartGame), so renaming those objects breaks the
            // switch.
            for (int i = 0; i < 3; i++)
            {
                RigisterButtonObjectEvent(_root.objs[i], OnClick);
            }
            RigisterButtonObjectEvent(_root.objs[3], OnSendChat);
            RigisterButtonObjectEvent(_root.Mask, OnMaskClick);
            

            ItemChildren itemSelect = _root.ItemSelectWin.GetComponent<ItemChildren>();
            // The first object of the item select window calls OnBuyPrefab.
            RigisterButtonObjectEvent(itemSelect.objList[0], OnBuyPrefab);

            // allItemChildren[3] is the friend panel; its first button closes the panel and stops
            // the friend refresh timer.
            RigisterButtonObjectEvent(_root.allItemChildren[3].objList[0], CloseFriendPanel);


            //fightsetting
            ItemChildren ruleItem = _root.RuleSettingWin.GetComponent<ItemChildren>();
            // objList[1] of the rule window restores the default rule; objList[0], the close
            // button, is registered in InitRule instead.
            RigisterButtonObjectEvent(ruleItem.objList[1], ResetRule);
            // Rule rows by index: 0 item visibility, 1 HP visibility, 2 turn time, 3 HP limit, 4
            // attack, 5 shield, 6 heal, 7 dice, 8 theme, 9 robots, matching InitRule. Toggle rows
            // hold an on toggle at Monos[0] and an off toggle at Monos[1]; both notify the same
            // handler, which reads only the on toggle, so the stored value is right whichever of
            // the pair fired.
            Toggle toggle = ruleItem.children[0].Monos[0] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleItemToggle);
            toggle = ruleItem.children[0].Monos[1] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleItemToggle);
            toggle = ruleItem.children[1].Monos[0] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleHPToggle);
            toggle = ruleItem.children[1].Monos[1] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleHPToggle);
            toggle = ruleItem.children[9].Monos[0] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleAIToggle);
            toggle = ruleItem.children[9].Monos[1] as Toggle;
            toggle.onValueChanged.AddListener(OnRuleAIToggle);

            // objList[0] of the select window closes it without touching the rule.
            RigisterButtonObjectEvent(_root.RuleSettingSelectWin.objList[0], CloseRuleSelectWin);


            // Each of the three player slots has a Content/Bar child; clicking it opens that
            // player's profile from the slot's name, which InitPlayers sets to the role id.
            for (int i = 0; i < 3; i++)
            {
                GameObject obj = _root.allItemChildren[i].transform.Find("Content/Bar").gameObject;
                RigisterButtonObjectEvent(obj, OnClickUser);
            }
        }
        /// <summary>
        /// Hides the pop-ups and the mask left from a previous visit before Init rebuilds the room.
        /// </summary>
        void OnViewOpen(BaseView v)
        {
            _root.SelectWin.SetActive(false);
            _root.Mask.SetActive(false);
            _root.ItemSelectWin.SetActive(false);



            Init();
        }

        /// <summary>
        /// Empty input sends nothing. The text passes through the filter once more before sending,
        /// and the sender id comes from the user model. The input is cleared after C2S_Chat is
        /// called; the chat list itself is rebuilt when the model raises OnChatMsg.
        /// </summary>
        void OnSendChat(GameObject g)
        {
            if (string.IsNullOrEmpty(_root.ChatInput.text))
            {
                return;
            }
            if (_filter == null)
            {
                _filter = new FilterHelper();
            }
            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();
            pbRoomChat rm = new pbRoomChat();
            rm.msg = _filter.Detect(_root.ChatInput.text);
            rm.user_id = um.userInfo.id;
            _model.C2S_Chat(rm);
            _root.ChatInput.text = string.Empty;
        }

        /// <summary>
        /// While the input holds text, it is rewritten through the filter on every frame, so the
        /// player sees filtered text as they type; the _root check covers frames before Init.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);

            if (_root != null && !string.IsNullOrEmpty(_root.ChatInput.text))
            {
                if (_filter == null)
                {
                    _filter = new FilterHelper();
                }
                _root.ChatInput.text = _filter.Detect(_root.ChatInput.text);
            }
        }

        /// <summary>
        /// The slot name is the role id set in InitPlayers; a slot whose name does not parse as an
        /// integer opens nothing.
        /// </summary>
        void OnClickUser(GameObject g)
        {
            ItemChildren ic = g.GetComponentInParent<ItemChildren>();
            int id = 0;
            if (int.TryParse(ic.name, out id))
            {
                FriendPresent fp = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend") ;
                fp.OpenUserInformation(id);
            }
        }

        /// <summary>
        /// Timer callback for the host's countdown. Each tick adds one to _time and posts a system
        /// chat line with user_id -1 showing 3 - _time seconds left: ticks 1, 2 and 3 show 2, 1 and
        /// 0, following the 3 posted when the countdown began. On the third tick the RealStartGame
        /// timer is set to call StartGame.
        /// </summary>
        void StartGameCountDown(object o)
        {
            _time++;

            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();
            pbRoomChat rm = new pbRoomChat();
            rm.msg = string.Format("<color=#837575FF>【系统】游戏将在<color=#D24311FF>{0}</color>秒后启动</color>", 3 - _time);
            rm.user_id = -1;
            _model.C2S_Chat(rm);


            if (_time == 3)
            {
                // RealStartGame is removed and fetched again before the callback is registered,
                // the same order OnClick uses for the StartGame timer.
                TimeManager.Instance.RemoveTimer("RealStartGame");
                TimerItem item = TimeManager.Instance.GetTimer("RealStartGame");
                item.RegistCallBack(1, 1, StartGame);
            }
        }

        /// <summary>
        /// Runs after the countdown and repeats the host's checks, since players may cancel ready
        /// or leave during the countdown. Every non-local player must be ready, and fewer than
        /// three players is allowed only when rule.robot is 1. _isStart is cleared first, so a
        /// failed check lets the host press start again; only when both checks pass is
        /// C2S_StartGame sent.
        /// </summary>
        void StartGame(object o = null)
        {
            _isStart = false;
            for (int i = 0; i < _model.Room.match_role_change.update_list.Count; i++)
            {
                pbRoomRole role = _model.Room.match_role_change.update_list[i];
                if (_model.IsLocal(role.id))
                {
                    continue;
                }
                // The first unready player stops the start and is named in tip room_15.
                if (!_model.IsReady(role.id))
                {
                    TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam param = new TipsParam();
                    param.Key = "room_15";
                    param.Formats = new object[] { role.nickname };
                    tp.ShowTip(param);
                    return;
                }
            }
            // Example: two players with robot 0 shows room_27 and stops; two players with robot 1
            // goes on to C2S_StartGame.
            if (_model.Room.match_role_change.update_list.Count < 3 && _model.Room.rule.robot != 1)
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_27";
                tp.ShowTip(param);
                return;
            }



            _model.C2S_StartGame();
        }

        /// <summary>
        /// Dialog callback for the back button; only state 0 leaves. The StartGame timer is removed
        /// so a running countdown stops, and IsSelfLeave is set before C2S_LeaveRoom so the model
        /// sees the leave as the player's own.
        /// </summary>
        void OnIfLeaveRoom(int state)
        {
            if (state == 0)
            {
                TimeManager.Instance.RemoveTimer("StartGame");
                PresenterMgr.Instance.OpenView("main");
                _model.IsSelfLeave = true;
                _model.C2S_LeaveRoom();
            }
        }



        /// <summary>
        /// Dispatches the three top buttons by GameObject name; any other name falls to default and
        /// does nothing.
        /// </summary>
        void OnClick(GameObject g)
        {
            switch (g.name)
            {
                case "SettingBt":
                    _root.RuleSettingWin.SetActive(true);
                    // The snapshot is taken before InitRule so later edits to _model.Room.rule can
                    // be compared with it in OnCloseRule.
                    _lastRuleSetting = new RuleSetting(_model.Room.rule);
                    InitRule();
                    break;
                case "BackBt":
                    TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam param = new TipsParam();

                    param.Type = TipsType.DialogWithConfirmCancel;
                    param.OnClickAction = OnIfLeaveRoom;
                    // Host and guest get different confirmation texts; both use OnIfLeaveRoom as
                    // the callback.
                    if (_model.IsHost())
                    {
                        param.Key = "room_29";
                        tp.ShowTip(param);
                    }
                    else
                    {
                        param.Key = "room_28";
                        tp.ShowTip(param);
                    }
                    break;
                case "StartGame":
                    // The host's press starts the countdown; for everyone else the same button
                    // toggles their own ready state.
                    if (_model.IsHost())
                    {
                        // Same readiness and player-count checks as StartGame, run here before the
                        // countdown so the host gets feedback at once.
                        for (int i = 0; i < _model.Room.match_role_change.update_list.Count; i++)
                        {
                            pbRoomRole role = _model.Room.match_role_change.update_list[i];
                            if (_model.IsLocal(role.id))
                            {
                                continue;
                            }
                            if (!_model.IsReady(role.id))
                            {
                                TipsPresent tp1 = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                                TipsParam param1 = new TipsParam();
                                param1.Key = "room_15";
                                param1.Formats = new object[] { role.nickname };
                                tp1.ShowTip(param1);
                                return;
                            }
                        }

                        if (_model.Room.match_role_change.update_list.Count < 3 && _model.Room.rule.robot != 1)
                        {
                            TipsPresent tp1 = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                            TipsParam param1 = new TipsParam();
                            param1.Key = "room_27";
                            tp1.ShowTip(param1);
                            return;
                        }


                        // Stops a second countdown while one is pending; the flag is checked after
                        // the readiness checks, so a failing check never sets it.
                        if (_isStart)
                        {
                            Debug.LogError("游戏已开始。");
                            return;
                        }
                        _isStart = true;


                        // Announces the first number, 3, as a system line with user_id -1 before
                        // any tick; StartGameCountDown posts the rest.
                        UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                        UserModel um = up.GetModel();
                        pbRoomChat rm = new pbRoomChat();
                        rm.msg = string.Format("<color=#837575FF>【系统】游戏将在<color=#D24311FF>{0}</color>秒后启动</color>", 3);
                        rm.user_id = -1;
                        _model.C2S_Chat(rm);
                                                
                        // Resets the tick count and replaces any StartGame timer, then registers
                        // StartGameCountDown with arguments 1 and 3.
                        _time = 0;
                        TimeManager.Instance.RemoveTimer("StartGame");
                        TimerItem item = TimeManager.Instance.GetTimer("StartGame");
                        item.RegistCallBack(1, 3, StartGameCountDown);
                    }
                    else
                    {
                        // The button label is set in InitPlayers from role.ready, not here.
                        if (_model.IsReady())
                        {
                            _model.C2S_CancelReady();
                        }
                        else
                        {
                            _model.C2S_Ready();
                        }
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Both toggles of row 0 call this; only the on toggle is read, so item_visual becomes 1
        /// when on is selected and 0 otherwise, whatever b holds.
        /// </summary>
        void OnRuleItemToggle(bool b)
        {
            ItemChildren itemRule = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Toggle toggle = itemRule.children[0].Monos[0] as Toggle;
            _model.Room.rule.item_visual = toggle.isOn ? 1 : 0;
            UpdateButtonName();
        }

        /// <summary>
        /// Same pattern as OnRuleItemToggle for row 1, writing hp_visual.
        /// </summary>
        void OnRuleHPToggle(bool b)
        {
            ItemChildren itemRule = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Toggle toggle = itemRule.children[1].Monos[0] as Toggle;
            _model.Room.rule.hp_visual = toggle.isOn ? 1 : 0;
            UpdateButtonName();
        }

        /// <summary>
        /// Same pattern for row 9, writing robot, which the start checks read to allow fewer than
        /// three players.
        /// </summary>
        void OnRuleAIToggle(bool b)
        {
            ItemChildren itemRule = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Toggle toggle = itemRule.children[9].Monos[0] as Toggle;
            _model.Room.rule.robot = toggle.isOn ? 1 : 0;
            UpdateButtonName();
        }

        /// <summary>
        /// Same pattern for row 10, writing event_prop_back_clear.
        /// </summary>
        void OnEventPropToggle(bool b)
        {
            ItemChildren itemRule = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Toggle toggle = itemRule.children[10].Monos[0] as Toggle;
            _model.Room.rule.event_prop_back_clear = toggle.isOn ? 1 : 0;
            UpdateButtonName();
        }

        /// <summary>
        /// Same pattern for row 11, writing prop_back_clear.
        /// </summary>
        void OnRotateToggle(bool b)
        {
            ItemChildren itemRule = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Toggle toggle = itemRule.children[11].Monos[0] as Toggle;
            _model.Room.rule.prop_back_clear = toggle.isOn ? 1 : 0;
            UpdateButtonName();
        }



        /// <summary>
        /// Replaces the whole rule object with the model's default and redraws the window; the
        /// change still reaches the server only when the window closes and differs from the
        /// snapshot.
        /// </summary>
        void ResetRule(GameObject g)
        {
            _model.Room.rule = _model.GetDefaultFightRule();
            InitRule();
            UpdateButtonName();
        }

        /// <summary>
        /// Shows the rule window and fills each row from _model.Room.rule, hiding rows whose
        /// Data.CheckConditon check fails. ruleCount counts the rows shown, and scrolling is
        /// enabled only when more than three are visible. Toggle rows set both toggles explicitly,
        /// so the off toggle is on exactly when the rule value is not 1.
        /// </summary>
        void InitRule()
        {
            int ruleCount = 0;
            _root.RuleSettingWin.SetActive(true);
            ItemChildren item = _root.RuleSettingWin.GetComponent<ItemChildren>();
            RigisterButtonObjectEvent(item.objList[0], OnCloseRule);
            ItemChildren[] itemRules = item.children;
            // Condition 2 gates the item and robot rows, 3 the HP row, 1 the five numeric rows, 5
            // the dice row and 6 the theme row.
            if (Data.CheckConditon(2))
            {
                itemRules[0].gameObject.SetActive(true);
                Toggle toggleOn = itemRules[0].Monos[0] as Toggle;
                Toggle toggleOff = itemRules[0].Monos[1] as Toggle;
                // Any value other than 1, including 0, selects the off toggle.
                if (_model.Room.rule.item_visual == 1)
                {
                    toggleOn.isOn = true;
                    toggleOff.isOn = false;
                }
                else
                {
                    toggleOn.isOn = false;
                    toggleOff.isOn = true;
                }
                ruleCount++;
            }
            else
            {
                itemRules[0].gameObject.SetActive(false);
            }

            if (Data.CheckConditon(3))
            {
                itemRules[1].gameObject.SetActive(true);
                Toggle toggleOn = itemRules[1].Monos[0] as Toggle;
                Toggle toggleOff = itemRules[1].Monos[1] as Toggle;
                if (_model.Room.rule.hp_visual == 1)
                {
                    toggleOn.isOn = true;
                    toggleOff.isOn = false;
                }
                else
                {
                    toggleOn.isOn = false;
                    toggleOff.isOn = true;
                }
                ruleCount++;
            }
            else
            {
                itemRules[1].gameObject.SetActive(false);
            }

            if (Data.CheckConditon(1))
            {
                itemRules[2].gameObject.SetActive(true);
                // Numeric rows show their value in textList[0], with objList[0] as the plus button
                // and objList[1] as the minus button.
                itemRules[2].textList[0].text = _model.Room.rule.time + string.Empty;
                RigisterButtonObjectEvent(itemRules[2].objList[0], AddTurnTime);
                RigisterButtonObjectEvent(itemRules[2].objList[1], MinusTurnTime);
                ruleCount++;
            }
            else
            {
                itemRules[2].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(1))
            {
                itemRules[3].gameObject.SetActive(true);
                itemRules[3].textList[0].text = _model.Room.rule.hp_limit + string.Empty;
                RigisterButtonObjectEvent(itemRules[3].objList[0], AddMaxHP);
                RigisterButtonObjectEvent(itemRules[3].objList[1], MinusMaxHP);
                ruleCount++;
            }
            else
            {
                itemRules[3].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(1))
            {
                itemRules[4].gameObject.SetActive(true);
                itemRules[4].textList[0].text = _model.Room.rule.ack_num + string.Empty;
                RigisterButtonObjectEvent(itemRules[4].objList[0], AddATK);
                RigisterButtonObjectEvent(itemRules[4].objList[1], MinusATK);
                ruleCount++;
            }
            else
            {
                itemRules[4].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(1))
            {
                itemRules[5].gameObject.SetActive(true);
                itemRules[5].textList[0].text = _model.Room.rule.shield_num + string.Empty;
                RigisterButtonObjectEvent(itemRules[5].objList[0], AddSheild);
                RigisterButtonObjectEvent(itemRules[5].objList[1], MinusSheild);
                ruleCount++;
            }
            else
            {
                itemRules[5].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(1))
            {
                itemRules[6].gameObject.SetActive(true);
                itemRules[6].textList[0].text = _model.Room.rule.heal_num + string.Empty;
                RigisterButtonObjectEvent(itemRules[6].objList[0], AddHeal);
                RigisterButtonObjectEvent(itemRules[6].objList[1], MinusHeal);
                ruleCount++;
            }
            else
            {
                itemRules[6].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(5))
            {
                itemRules[7].gameObject.SetActive(true);
                RigisterButtonObjectEvent(itemRules[7].imgList[0].transform.parent.gameObject, OpenRuleSelectWin);
                // A dice of 0 means no fixed dice and shows no sprite; a non-zero id is indexed
                // directly, so it must exist in Data.Fight_dices or the lookup throws.
                if (_model.Room.rule.dice != 0)
                {
                    config_fight_dice fd = Data.Fight_dices[_model.Room.rule.dice.Value];
                    itemRules[7].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", fd.small_photo);
                }
                else
                {
                    itemRules[7].imgList[0].overrideSprite = null;
                }
                ruleCount++;
            }
            else
            {
                itemRules[7].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(6))
            {
                itemRules[8].gameObject.SetActive(true);
                RigisterButtonObjectEvent(itemRules[8].imgList[0].transform.parent.gameObject, OpenRuleSelectWin);
                // Theme follows the same rule as dice: 0 shows no sprite, any other id must be a
                // key of Data.Themes.
                if (_model.Room.rule.theme != 0)
                {
                    config_theme th = Data.Themes[_model.Room.rule.theme.Value];
                    itemRules[8].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(th.icon);
                }
                else
                {
                    itemRules[8].imgList[0].overrideSprite = null;
                }
                ruleCount++;
            }
            else
            {
                itemRules[8].gameObject.SetActive(false);
            }
            if (Data.CheckConditon(2))
            {
                itemRules[9].gameObject.SetActive(true);
                Toggle toggleOn = itemRules[9].Monos[0] as Toggle;
                Toggle toggleOff = itemRules[9].Monos[1] as Toggle;
                if (_model.Room.rule.robot == 1)
                {
                    toggleOn.isOn = true;
                    toggleOff.isOn = false;
                }
                else
                {
                    toggleOn.isOn = false;
                    toggleOff.isOn = true;
                }
                ruleCount++;
            }
            else
            {
                itemRules[9].gameObject.SetActive(false);
            }

            // Example: with conditions 1 and 2 met and the rest failing, rows 0, 2 to 6 and 9
            // show, ruleCount is 7 and the scroll is enabled; with only condition 3 met, ruleCount
            // is 1 and it is disabled.
            ScrollRect scroll = item.Monos[0] as ScrollRect;
            scroll.enabled = ruleCount > 3;
            UpdateButtonName();
        }

        void CloseRuleSelectWin(GameObject g)
        {
            _root.RuleSettingSelectWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the picker for the dice or theme row that was clicked, chosen by the row's name:
        /// Rule_InitDice gives dice, any other row gives themes. Old entries are destroyed first.
        /// The window is placed at the row and then moved 158 local units down, and the id list
        /// starts with 0, which is sorted with the table keys so the current choice comes first.
        /// </summary>
        void OpenRuleSelectWin(GameObject g)
        {
            for (int i = 0; i < _ruleItemCaches.Count; i++)
            {
                GameObject.Destroy(_ruleItemCaches[i].gameObject);
            }
            _ruleItemCaches.Clear();
            _root.RuleSettingSelectWin.gameObject.SetActive(true);
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            _root.RuleSettingSelectWin.Monos[0].transform.position = item.transform.position;
            Vector3 v3 = _root.RuleSettingSelectWin.Monos[0].transform.localPosition;
            v3.y += -158;
            _root.RuleSettingSelectWin.Monos[0].transform.localPosition = v3;

            PrefabPresent p = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = p.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            // Id 0 goes in ahead of the table keys; when 0 has no table entry it becomes the
            // fallback entry built in the else branch.
            List<int> list = new List<int>();
            list.Add(0);
            if (item.name == "Rule_InitDice")
            {
                // A null dice counts as 0 here, so the fallback entry sorts first when no dice is
                // fixed.
                _selectedId = _model.Room.rule.dice.GetValueOrDefault();
                list.AddRange(Data.Fight_dices.Keys);
                list.Sort(Sort);
                foreach (int id in list)
                {
                    config_fight_dice co = null;
                    if (Data.Fight_dices.TryGetValue(id, out co))
                    {
                        // Each entry is cloned from the template children[0] under the same parent
                        // and named d_ plus the id so OnRuleItemSelected can read it back; its
                        // check mark objList[0] shows when it matches the current rule.
                        ItemChildren itemn = GameObject.Instantiate(_root.RuleSettingSelectWin.children[0]);
                        itemn.gameObject.SetActive(true);
                        itemn.transform.localScale = Vector3.one;
                        itemn.transform.SetParent(_root.RuleSettingSelectWin.children[0].transform.parent, false);
                        _ruleItemCaches.Add(itemn);
                        itemn.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", co.small_photo);
                        itemn.name = "d_" + id;
                        itemn.textList[0].SetText(co.name);
                        itemn.objList[0].SetActive(_model.Room.rule.dice == co.id);
                        RigisterButtonObjectEvent(itemn.gameObject, OnRuleItemSelected);
                    }
                    else
                    {
                        // Ids missing from the table, such as the leading 0, get the room_33 label
                        // and a fixed icon, and are checked when the rule dice is 0.
                        ItemChildren itemn = GameObject.Instantiate(_root.RuleSettingSelectWin.children[0]);
                        itemn.gameObject.SetActive(true);
                        itemn.transform.localScale = Vector3.one;
                        itemn.transform.SetParent(_root.RuleSettingSelectWin.children[0].transform.parent, false);
                        _ruleItemCaches.Add(itemn);
                        itemn.name = "d_" + id;
                        itemn.textList[0].SetText("room_33");
                        itemn.objList[0].SetActive(_model.Room.rule.dice == 0);
                        itemn.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/room", "alt1_room_icon_tz_sj");
                        RigisterButtonObjectEvent(itemn.gameObject, OnRuleItemSelected);
                    }
                }
            }
            else
            {
                _selectedId = _model.Room.rule.theme.GetValueOrDefault();
                list.AddRange(Data.Themes.Keys);
                // These theme ids are left out of the picker; Remove does nothing for an id not in
                // the list.
                List<int> list1 = new List<int>() { 99, 101, 102, 103, 104 };
                for (int i = 0; i < list1.Count; i++)
                {
                    list.Remove(list1[i]);
                }
                list.Sort(Sort);
                foreach (int id in list)
                {
                    config_theme th = null;
                    if (Data.Themes.TryGetValue(id, out th))
                    {
                        ItemChildren itemn = GameObject.Instantiate(_root.RuleSettingSelectWin.children[0]);
                        itemn.gameObject.SetActive(true);
                        itemn.transform.localScale = Vector3.one;
                        itemn.transform.SetParent(_root.RuleSettingSelectWin.children[0].transform.parent, false);
                        _ruleItemCaches.Add(itemn);
                        itemn.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(th.icon);
                        // Theme entries are named t_ plus the id, the prefix OnRuleItemSelected
                        // strips.
                        itemn.name = "t_" + id;
                        itemn.textList[0].SetText(th.name);
                        itemn.objList[0].SetActive(_model.Room.rule.theme == id);
                        RigisterButtonObjectEvent(itemn.gameObject, OnRuleItemSelected);
                    }
                    else
                    {
                        // The theme fallback entry uses room_36 and is checked when the rule theme
                        // is 0.
                        ItemChildren itemn = GameObject.Instantiate(_root.RuleSettingSelectWin.children[0]);
                        itemn.gameObject.SetActive(true);
                        itemn.transform.localScale = Vector3.one;
                        itemn.transform.SetParent(_root.RuleSettingSelectWin.children[0].transform.parent, false);
                        _ruleItemCaches.Add(itemn);
                        itemn.name = "t_" + id;
                        itemn.textList[0].SetText("room_36");
                        itemn.objList[0].SetActive(_model.Room.rule.theme == 0);
                        itemn.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/room", "alt1_room_icon_tz_sj");
                        RigisterButtonObjectEvent(itemn.gameObject, OnRuleItemSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Comparator that moves _selectedId to the front and keeps the rest ascending. Example:
        /// selected 5 and ids 0, 3, 5, 7 sort to 5, 0, 3, 7.
        /// </summary>
        int Sort(int id1, int id2)
        {
            if (id2 == _selectedId)
            {
                return 1;
            }
            if (id1 == _selectedId)
            {
                return -1;
            }
            return id1.CompareTo(id2);
        }

        /// <summary>
        /// Moves the check mark to the clicked entry, then parses the id from its name: d_ names
        /// set the dice, any other name is parsed after removing t_ and sets the theme. The
        /// matching row icon in the rule window is refreshed, or cleared when the id has no table
        /// entry, as with 0.
        /// </summary>
        void OnRuleItemSelected(GameObject g)
        {
            for (int i = 0; i < _ruleItemCaches.Count; i++)
            {
                _ruleItemCaches[i].objList[0].SetActive(false);
            }
            g.GetComponent<ItemChildren>().objList[0].SetActive(true);
            int id = 0;
            if (g.name.StartsWith("d_"))
            {

                // A name that fails to parse leaves the rule unchanged, though the check mark has
                // already moved.
                if (int.TryParse(g.name.Replace("d_", string.Empty), out id))
                {
                    _model.Room.rule.dice = id;
                    ItemChildren it = _root.RuleSettingWin.GetComponent<ItemChildren>();
                    config_fight_dice fd = null;
                    if (Data.Fight_dices.TryGetValue(_model.Room.rule.dice.Value, out fd))
                    {
                        it.children[7].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", fd.small_photo);
                    }
                    else
                    {
                        it.children[7].imgList[0].overrideSprite = null;
                    }
                }

            }
            else if (int.TryParse(g.name.Replace("t_", string.Empty), out id))
            {
                _model.Room.rule.theme = id;
                ItemChildren it = _root.RuleSettingWin.GetComponent<ItemChildren>();
                config_theme th = null;
                if (Data.Themes.TryGetValue(_model.Room.rule.theme.Value, out th))
                {
                    it.children[8].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(th.icon);
                }
                else
                {
                    it.children[8].imgList[0].overrideSprite = null;
                }
            }


            UpdateButtonName();
        }

        /// <summary>
        /// Raises hp_limit by one and clamps it to game_max_min.hp_limit[1]; index 0 is the minimum
        /// used by MinusMaxHP. The label is found through the clicked button's parent row, so the
        /// button must sit under that row's ItemChildren.
        /// </summary>
        void AddMaxHP(GameObject g)
        {
            _model.Room.rule.hp_limit = _model.Room.rule.hp_limit + 1;
            if (_model.Room.rule.hp_limit > Data.Constant.game_max_min.hp_limit[1])
            {
                _model.Room.rule.hp_limit = Data.Constant.game_max_min.hp_limit[1];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.hp_limit + string.Empty;
            UpdateButtonName();
        }
        /// <summary>
        /// Lowers hp_limit by one, clamped at hp_limit[0]; with a minimum of 1, pressing at 1 gives
        /// 0, which is set back to 1.
        /// </summary>
        void MinusMaxHP(GameObject g)
        {
            _model.Room.rule.hp_limit = _model.Room.rule.hp_limit - 1;
            if (_model.Room.rule.hp_limit < Data.Constant.game_max_min.hp_limit[0])
            {
                _model.Room.rule.hp_limit = Data.Constant.game_max_min.hp_limit[0];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.hp_limit + string.Empty;
            UpdateButtonName();
        }


        /// <summary>
        /// Same step-and-clamp pattern for attack, bounded by ack_num[1] above.
        /// </summary>
        void AddATK(GameObject g)
        {
            _model.Room.rule.ack_num = _model.Room.rule.ack_num + 1;
            if (_model.Room.rule.ack_num > Data.Constant.game_max_min.ack_num[1])
            {
                _model.Room.rule.ack_num = Data.Constant.game_max_min.ack_num[1];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.ack_num + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Attack floor comes from ack_num[0].
        /// </summary>
        void MinusATK(GameObject g)
        {
            _model.Room.rule.ack_num = _model.Room.rule.ack_num - 1;
            if (_model.Room.rule.ack_num < Data.Constant.game_max_min.ack_num[0])
            {
                _model.Room.rule.ack_num = Data.Constant.game_max_min.ack_num[0];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.ack_num + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Shield raise, bounded by shield_num[1].
        /// </summary>
        void AddSheild(GameObject g)
        {
            _model.Room.rule.shield_num = _model.Room.rule.shield_num + 1;
            if (_model.Room.rule.shield_num > Data.Constant.game_max_min.shield_num[1])
            {
                _model.Room.rule.shield_num = Data.Constant.game_max_min.shield_num[1];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.shield_num + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Shield lower, bounded by shield_num[0].
        /// </summary>
        void MinusSheild(GameObject g)
        {
            _model.Room.rule.shield_num = _model.Room.rule.shield_num - 1;
            if (_model.Room.rule.shield_num < Data.Constant.game_max_min.shield_num[0])
            {
                _model.Room.rule.shield_num = Data.Constant.game_max_min.shield_num[0];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.shield_num + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Heal raise, bounded by heal_num[1].
        /// </summary>
        void AddHeal(GameObject g)
        {
            _model.Room.rule.heal_num = _model.Room.rule.heal_num + 1;
            if (_model.Room.rule.heal_num > Data.Constant.game_max_min.heal_num[1])
            {
                _model.Room.rule.heal_num = Data.Constant.game_max_min.heal_num[1];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.heal_num + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Heal lower, bounded by heal_num[0].
        /// </summary>
        void MinusHeal(GameObject g)
        {
            _model.Room.rule.heal_num = _model.Room.rule.heal_num - 1;
            if (_model.Room.rule.heal_num < Data.Constant.game_max_min.heal_num[0])
            {
                _model.Room.rule.heal_num = Data.Constant.game_max_min.heal_num[0];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.heal_num + string.Empty;
            UpdateButtonName();
        }






        /// <summary>
        /// Turn time moves in steps of 5 and is clamped to time[1]; with a maximum of 60, 58
        /// becomes 63 and is set to 60, so the value need not stay a multiple of 5.
        /// </summary>
        void AddTurnTime(GameObject g)
        {
            _model.Room.rule.time = _model.Room.rule.time + 5;
            if (_model.Room.rule.time > Data.Constant.game_max_min.time[1])
            {
                _model.Room.rule.time = Data.Constant.game_max_min.time[1];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.time + string.Empty;
            UpdateButtonName();
        }

        /// <summary>
        /// Steps down by 5 and clamps to time[0]; with a minimum of 10, 12 becomes 7 and is set to
        /// 10.
        /// </summary>
        void MinusTurnTime(GameObject g)
        {
            _model.Room.rule.time = _model.Room.rule.time - 5;
            if (_model.Room.rule.time < Data.Constant.game_max_min.time[0])
            {
                _model.Room.rule.time = Data.Constant.game_max_min.time[0];
            }
            ItemChildren item = g.GetComponentInParent<ItemChildren>();
            item.textList[0].text = _model.Room.rule.time + string.Empty;
            UpdateButtonName();
        }




        /// <summary>
        /// Builds a RuleSetting from the edited rule and sends C2S_SaveRule only when it is != the
        /// snapshot taken on opening; what counts as different is decided by RuleSetting's
        /// operator. The window is hidden either way.
        /// </summary>
        void OnCloseRule(GameObject g)
        {
            RuleSetting rs = new RuleSetting(_model.Room.rule);
            if (rs != _lastRuleSetting)
            {
                _model.C2S_SaveRule(rs.Rule);
            }
            _root.RuleSettingWin.SetActive(false);
        }

        /// <summary>
        /// Sets the close button label to room_13 after each rule change.
        /// </summary>
        void UpdateButtonName()
        {
            ItemChildren item = _root.RuleSettingWin.GetComponent<ItemChildren>();
            Text t = item.objList[0].GetComponentInChildren<Text>();
            RuleSetting rs = new RuleSetting(_model.Room.rule);
            t.SetText("room_13");
        }







        /// <summary>
        /// Asks for the follow list with C2S_FollowUserChange(true) and registers GetFriendReq on
        /// the RoomFriend timer with arguments 5 and 0, which sends false later. OnFriendsAck,
        /// listening for AllFollowUser, opens the friend panel when it is hidden.
        /// </summary>
        void InvitePlayer(GameObject g)
        {
            _fm.C2S_FollowUserChange(true);
            TimerItem timer = TimeManager.Instance.GetTimer("RoomFriend");
            timer.RegistCallBack(5, 0, GetFriendReq);
        }

        /// <summary>
        /// Timer callback that sends C2S_FollowUserChange(false), the counterpart of the request
        /// made in InvitePlayer.
        /// </summary>
        void GetFriendReq(object o)
        {
            _fm.C2S_FollowUserChange(false);
        }
        /// <summary>
        /// Removing RoomFriend keeps GetFriendReq from firing after the panel is closed.
        /// </summary>
        void CloseFriendPanel(GameObject g)
        {
            TimeManager.Instance.RemoveTimer("RoomFriend");
            _root.allItemChildren[3].gameObject.SetActive(false);
        }





        /// <summary>
        /// Kick buttons are named with the role id in InitPlayers; the dialog shows the nickname
        /// from the slot's first text and passes the id through param.Params to ConfirmKickPlayer.
        /// </summary>
        void KickPlayer(GameObject g)
        {
            int id = 0;
            if (int.TryParse(g.name, out id))
            {
                ItemChildren ic = g.GetComponentInParent<ItemChildren>();
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_38";
                param.Formats = new object[] { ic.textList[0].text };
                param.OnClickAction_1 = ConfirmKickPlayer;
                param.Params = id;
                param.Type = TipsType.DialogWithConfirmCancel;
                tp.ShowTip(param);
            }
        }

        /// <summary>
        /// Only state 0 sends the kick; o is the int id that KickPlayer put in Params.
        /// </summary>
        void ConfirmKickPlayer(int state, object o)
        {
            if (state == 0)
            {
                _model.C2S_KickPlayer((int)o);
            }
        }


        /// <summary>
        /// Closes both pop-ups together with the mask behind them.
        /// </summary>
        public void OnMaskClick(GameObject g)
        {
            _root.Mask.SetActive(false);
            _root.SelectWin.SetActive(false);
            _root.ItemSelectWin.SetActive(false);
        }



        void OnBuyPrefab(GameObject g)
        {
            PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = pp.GetModel();
        }

        /// <summary>
        /// Shared shape of the four change handlers: a ready player gets tip room_37 and nothing
        /// opens. Otherwise the clicked slot becomes _selected, and its pop-up opens only if the
        /// slot name parses to the local player's id, so clicks on other players' icons do nothing.
        /// </summary>
        void OnChangeRole(GameObject g)
        {
            if (_model.IsReady())
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_37";
                param.Type = TipsType.Default;
                tp.ShowTip(param);
                return;
            }
            _selected = g.GetComponentInParent<ItemChildren>();
            int id = 0;
            if (int.TryParse(_selected.name, out id))
            {
                if (_model.IsLocal(id))
                {
                    ChangeRole();
                }
            }
        }

        /// <summary>
        /// Same checks as OnChangeRole, opening the tower list.
        /// </summary>
        void OnChangeTower(GameObject g)
        {
            if (_model.IsReady())
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_37";
                param.Type = TipsType.Default;
                tp.ShowTip(param);
                return;
            }

            _selected = g.GetComponentInParent<ItemChildren>();
            int id = 0;
            if (int.TryParse(_selected.name, out id))
            {
                if (_model.IsLocal(id))
                {
                    ChangeTower();
                }
            }
        }

        /// <summary>
        /// Also refuses when the room rule fixes a dice, showing room_42 with that dice's language
        /// name, since every slot then shows the rule dice as InitPlayers draws it.
        /// </summary>
        void OnChangeDice(GameObject g)
        {
            if (_model.IsReady())
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_37";
                param.Type = TipsType.Default;
                tp.ShowTip(param);
                return;
            }

            if (_model.Room.rule.dice != 0)
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_42";
                param.Formats = new object[] { Data.GetLanguageValue(Data.Fight_dices[_model.Room.rule.dice.Value].name) };
                param.Type = TipsType.Default;
                tp.ShowTip(param);

                return;
            }

            _selected = g.GetComponentInParent<ItemChildren>();
            int id = 0;
            if (int.TryParse(_selected.name, out id))
            {
                if (_model.IsLocal(id))
                {
                    ChangeDice();
                }
            }
        }

        /// <summary>
        /// Same checks as OnChangeRole, opening the starting item picker.
        /// </summary>
        void OnChangeInitItem(GameObject g)
        {
            if (_model.IsReady())
            {
                TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = "room_37";
                param.Type = TipsType.Default;
                tp.ShowTip(param);
                return;
            }


            _selected = g.GetComponentInParent<ItemChildren>();
            int id = 0;
            if (int.TryParse(_selected.name, out id))
            {
                if (_model.IsLocal(id))
                {
                    ChangeInitItem();
                }
            }
        }





        /// <summary>
        /// Redraws the three player slots from the room's role list. Slots 1 and 2 are first reset
        /// with invite and player panels hidden; then slot i is filled from role i. Slot 0 has no
        /// ready mark or kick button; the others show ready state and a kick button visible only to
        /// the host. Afterwards the first empty slot shows its invite button, and open pop-ups are
        /// refreshed in place.
        /// </summary>
        void InitPlayers()
        {
            for (int i = 1; i < 3; i++)
            {
                _root.allItemChildren[i].objList[0].SetActive(false);
                RigisterButtonObjectEvent(_root.allItemChildren[i].objList[0], InvitePlayer);
                RigisterButtonObjectEvent(_root.allItemChildren[i].objList[2], KickPlayer);
                _root.allItemChildren[i].objList[1].SetActive(false);
            }

            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();
            // The local user's host status decides whether kick buttons show below.
            bool isHost = _model.IsHost(um.userInfo.id);
            for (int i = 0; i < _model.Room.match_role_change.update_list.Count; i++)
            {
                pbRoomRole role = _model.Room.match_role_change.update_list[i];
                ItemChildren roleItem = _root.allItemChildren[i];
                RigisterButtonObjectEvent(roleItem.imgList[8].gameObject, OnChangeRole);

                RigisterButtonObjectEvent(roleItem.imgList[9].gameObject, OnChangeTower);

                RigisterButtonObjectEvent(roleItem.imgList[10].gameObject, OnChangeDice);

                RigisterButtonObjectEvent(roleItem.imgList[11].gameObject, OnChangeInitItem);



                // The slot name carries the role id; OnClickUser and the change handlers parse it
                // back.
                roleItem.name = role.id.ToString();
                roleItem.textList[0].text = role.nickname;
                config_fight_level lv = Data.GetCurrentLv(role.score.Value);
                roleItem.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", lv.ico);
                config_player cp = null;
                if (Data.Players.TryGetValue(role.hero_id.Value, out cp))
                {
                    roleItem.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cp.small_photo);
                }
                config_tower ct = null;
                if (Data.Towers.TryGetValue(role.tower_id.Value, out ct))
                {
                    roleItem.imgList[2].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", ct.small_photo);
                }
                config_fight_dice fd = null;
                int diceid = 0;
                // A rule dice of 0 shows each player's own dice; otherwise every slot shows the
                // rule dice.
                if (_model.Room.rule.dice == 0)
                {
                    diceid = role.dice_id.Value;
                }
                else
                {
                    diceid = _model.Room.rule.dice.Value;
                }
                if (Data.Fight_dices.TryGetValue(diceid, out fd))
                {
                    roleItem.imgList[3].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", fd.small_photo);
                }

                // Goods icons fill imgList from index 4, one per entry of goods_list; ids missing
                // from Data.Props leave their image as it was.
                for (int j = 0; j < role.goods_list.Count; j++)
                {
                    int propId = role.goods_list[j];
                    if (Data.Props.ContainsKey(propId))
                    {
                        roleItem.imgList[4 + j].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", Data.Props[propId].icon);
                    }
                }



                // The local player's change buttons get no overlay sprite, except the dice button
                // while the rule fixes a dice, and other players' buttons get the floor sprite;
                // slot 0 uses larger sizes than slots 1 and 2.
                if (i == 0)
                {
                    if (_model.IsLocal(role.id))
                    {
                        roleItem.imgList[8].overrideSprite = null;
                        roleItem.imgList[8].rectTransform.sizeDelta = new Vector2(96,101);
                        roleItem.imgList[9].overrideSprite = null;
                        roleItem.imgList[9].rectTransform.sizeDelta = new Vector2(96, 101);
                        if (_model.Room.rule.dice == 0)
                        {
                            roleItem.imgList[10].overrideSprite = null;
                        }
                        else
                        {
                            roleItem.imgList[10].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common","alt1_common_floorbg006");
                        }
                        roleItem.imgList[10].rectTransform.sizeDelta = new Vector2(96, 101);
                        roleItem.imgList[11].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[11].rectTransform.sizeDelta = new Vector2(212, 101);
                        // For the local player in slot 0 the start button reads room_12; in the
                        // other slots it reads room_11 when ready and room_10 when not.
                        _root.objs[2].GetComponentInChildren<Text>().SetText("room_12");
                    }
                    else
                    {
                        roleItem.imgList[8].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[8].rectTransform.sizeDelta = new Vector2(97, 97);
                        roleItem.imgList[9].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[9].rectTransform.sizeDelta = new Vector2(97, 97);
                        roleItem.imgList[10].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[10].rectTransform.sizeDelta = new Vector2(97, 97);
                        roleItem.imgList[11].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[11].rectTransform.sizeDelta = new Vector2(212, 101);
                    }
                }
                else
                {
                    roleItem.objList[0].SetActive(false);
                    roleItem.objList[1].SetActive(true);
                    roleItem.objList[2].name = role.id.ToString();
                    roleItem.objList[3].SetActive(role.ready == 1);
                    if (_model.IsLocal(role.id))
                    {
                        roleItem.imgList[8].overrideSprite = null;
                        roleItem.imgList[8].rectTransform.sizeDelta = new Vector2(86, 91);
                        roleItem.imgList[9].overrideSprite = null;
                        roleItem.imgList[9].rectTransform.sizeDelta = new Vector2(86, 91);
                        if (_model.Room.rule.dice == 0)
                        {
                            roleItem.imgList[10].overrideSprite = null;
                        }
                        else
                        {
                            roleItem.imgList[10].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        }
                        roleItem.imgList[10].rectTransform.sizeDelta = new Vector2(86, 91);
                        roleItem.imgList[11].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[11].rectTransform.sizeDelta = new Vector2(142, 101);
                        if (role.ready == 1)
                        {
                            _root.objs[2].GetComponentInChildren<Text>().SetText("room_11");
                        }
                        else
                        {
                            _root.objs[2].GetComponentInChildren<Text>().SetText("room_10");
                        }
                    }
                    else
                    {
                        roleItem.imgList[8].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[8].rectTransform.sizeDelta = new Vector2(81, 81);
                        roleItem.imgList[9].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[9].rectTransform.sizeDelta = new Vector2(81, 81);
                        roleItem.imgList[10].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[10].rectTransform.sizeDelta = new Vector2(81, 81);
                        roleItem.imgList[11].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_floorbg006");
                        roleItem.imgList[11].rectTransform.sizeDelta = new Vector2(142, 81);
                    }

                    roleItem.objList[2].SetActive(isHost);
                }
            }

            // Example: one player gives index 1, so only slot 1 offers an invite; a full room of
            // three skips this.
            if (_model.Room.match_role_change.update_list.Count < 3)
            {
                int index = _model.Room.match_role_change.update_list.Count;
                _root.allItemChildren[index].objList[0].SetActive(true);
            }

            // Open pop-ups are refreshed with the new data rather than closed.
            if (_root.ItemSelectWin.activeInHierarchy)
            {
                ChangeInitItem();
            }

            if (_root.SelectWin.activeInHierarchy)
            {
                RoomSIC[] ric = _root.SelectWin.GetComponentsInChildren<RoomSIC>();
                for (int i = 0; i < ric.Length; i++)
                {
                    if (!ric[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    ric[i].Refresh();
                }
            }

        }

        /// <summary>
        /// Undoes each subscription made in Init; handlers added with += on every open would
        /// otherwise stack. It also hides pop-ups, stops the friend timer and clears _isStart so a
        /// pending start guard does not carry into the next visit.
        /// </summary>
        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("AllFollowUser", OnFriendsAck);
            _model.OnChatMsg -= OnChat;
            _model.OnRoomChange -= OnRoomChange;


            _root.SelectWin.SetActive(false);
            _root.Mask.SetActive(false);
            _root.ItemSelectWin.SetActive(false);
            TimeManager.Instance.RemoveTimer("RoomFriend");
            _isStart = false;
        }

        /// <summary>
        /// If the friend panel is open, counts mutual follows and rebuilds when the count differs
        /// from the cached list, otherwise only refreshes visible cells; if the panel is closed,
        /// opens it and builds the list. Example: 4 cached friends and 5 mutual follows now means a
        /// rebuild.
        /// </summary>
        void OnFriendsAck(KeyValuesUpdate kv)
        {
            if (_root.allItemChildren[3].gameObject.activeInHierarchy)
            {
                int count = 0;
                for (int i = 0; i < _fm.allFollowUser.update_list.Count; i++)
                {
                    if (_fm.allFollowUser.update_list[i].relation.GetValueOrDefault() != (int)RelationType.RT_Follow_Each)
                    {
                        continue;
                    }
                    count++;
                }
                if (count != _present.Friends.Count)
                {
                    InitFriends();
                }
                else
                {
                    _root.FriendLSR.RefreshCells();
                }
            }
            else
            {
                _root.allItemChildren[3].gameObject.SetActive(true);
                InitFriends();
            }
        }

        /// <summary>
        /// Per-open setup: fetches the friend model and marks the visit as not self-left. It then
        /// subscribes to friend, chat and room-change updates, draws the players, hides the rule
        /// and friend windows, shows the settings button only to the host and loads chat.
        /// </summary>
        void Init()
        {
            FriendPresent fp = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
            _fm = fp.GetModel();



            _model.IsSelfLeave = false;
            MessageCenter.AddMsgListener("AllFollowUser", OnFriendsAck);
            _model.OnChatMsg += OnChat;
            _model.OnRoomChange += OnRoomChange;
            InitPlayers();
            _root.RuleSettingSelectWin.gameObject.SetActive(false);
            _root.allItemChildren[3].gameObject.SetActive(false);
            _root.RuleSettingWin.SetActive(false);
            _root.objs[0].SetActive(_model.IsHost());
            InitChat();
        }

        void OnRoomChange()
        {
            InitPlayers();
        }



        /// <summary>
        /// Rebuilds chat from _model.ChatDatas and scrolls to the newest line: with four messages
        /// the cells refill from index 3, with none or one they start at 0. Dragging is enabled
        /// only when at least one message exists.
        /// </summary>
        void InitChat()
        {
            _root.ChatInput.text = string.Empty;
            _root.LSR.ClearCells();
            int index = 0;
            if (_model.ChatDatas.Count > 1)
            {
                index = _model.ChatDatas.Count - 1;
            }
            _root.LSR.totalCount = _model.ChatDatas.Count;
            _root.LSR.RefillCells(index);
            _root.LSR.EnableDrag = _model.ChatDatas.Count > 0;
        }

        void OnChat()
        {
            InitChat();
        }



        /// <summary>
        /// Disposes the old RoomFriendData entries, keeps only RT_Follow_Each relations from the
        /// friend model, sorts them and refills the list from the top. Drag is enabled above five
        /// friends, and the empty text shows when none remain.
        /// </summary>
        void InitFriends()
        {
            _root.allItemChildren[3].children[0].gameObject.SetActive(false);
            FriendPresent fp = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
            FriendModel fm = fp.GetModel();
            for (int i = 0; i < _present.Friends.Count; i++)
            {
                _present.Friends[i].Dispose();
            }
            _present.Friends.Clear();
            for (int i = 0; i < fm.allFollowUser.update_list.Count; i++)
            {
                if (fm.allFollowUser.update_list[i].relation.GetValueOrDefault() != (int)RelationType.RT_Follow_Each)
                {
                    continue;
                }
                RoomFriendData rfd = new RoomFriendData(fm.allFollowUser.update_list[i]);
                _present.Friends.Add(rfd);
            }
            _present.Friends.Sort();
            _root.FriendLSR.totalCount = _present.Friends.Count;
            _root.FriendLSR.EnableDrag = _present.Friends.Count > 5;
            _root.FriendLSR.RefillCells(0);
            _root.allItemChildren[3].textList[0].gameObject.SetActive(_present.Friends.Count == 0);
        }




        /// <summary>
        /// Opens the select window for heroes: SelectType 0 tells the list cells what they show,
        /// the pointer moves to x 244.6, and Ids becomes a copy of the presenter's HasHero list
        /// sorted by SortHero before the scroll is refilled. Drag is enabled above five entries.
        /// </summary>
        void ChangeRole()
        {
            _root.SelectWin.SetActive(true);
            _root.Mask.SetActive(true);
            LoopHorizontalScrollRect sv = _root.SelectWin.GetComponentInChildren<LoopHorizontalScrollRect>();
            _root.SelectWin.transform.position = _selected.transform.position;
            _root.Pointer.anchoredPosition = new Vector2(244.6f, 0);

            _present.SelectType = 0;

            PrefabPresent p = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = p.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            _present.Ids = new List<int>(p.HasHero);
            _present.SortHero();
            sv.ClearCells();
            sv.totalCount = _present.Ids.Count;
            sv.RefillCells(0);
            sv.EnableDrag = _present.Ids.Count > 5;
        }


        /// <summary>
        /// Same flow for towers: SelectType 1, pointer at x 126, Ids copied from the fight
        /// setting's tower_list and sorted by SortTower.
        /// </summary>
        void ChangeTower()
        {
            _root.SelectWin.SetActive(true);
            _root.Mask.SetActive(true);
            _present.SelectType = 1;
            _root.Pointer.anchoredPosition = new Vector2(126, 0);
            LoopHorizontalScrollRect sv = _root.SelectWin.GetComponentInChildren<LoopHorizontalScrollRect>();
            _root.SelectWin.transform.position = _selected.transform.position;

            PrefabPresent p = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = p.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            _present.Ids = new List<int>(fs.tower_list);
            _present.SortTower();
            sv.ClearCells();
            sv.totalCount = _present.Ids.Count;
            sv.RefillCells(0);
            sv.EnableDrag = _present.Ids.Count > 5;
        }




        /// <summary>
        /// Same flow for dice: SelectType 2, pointer at x 10, Ids copied from the fight setting's
        /// dice_list and sorted by SortDice.
        /// </summary>
        void ChangeDice()
        {
            _root.SelectWin.SetActive(true);
            _root.Mask.SetActive(true);
            LoopHorizontalScrollRect sv = _root.SelectWin.GetComponentInChildren<LoopHorizontalScrollRect>();
            _root.SelectWin.transform.position = _selected.transform.position;

            _present.SelectType = 2;
            _root.Pointer.anchoredPosition = new Vector2(10, 0);

            PrefabPresent p = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = p.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            _present.Ids = new List<int>(fs.dice_list);
            _present.SortDice();
            sv.ClearCells();
            sv.totalCount = _present.Ids.Count;
            sv.RefillCells(0);
            sv.EnableDrag = _present.Ids.Count > 5;
        }

        /// <summary>
        /// Shows the starting item picker at the selected slot, with one icon per entry of the
        /// fight setting's goods_list written to imgList in order, and the cost taken from
        /// prop_change_cost[1]. Each goods id is indexed directly in Data.Props, so it must be
        /// present. InitPlayers also calls this while the picker is open.
        /// </summary>
        void ChangeInitItem()
        {
            _root.ItemSelectWin.SetActive(true);
            _root.Mask.SetActive(true);
            _root.ItemSelectWin.transform.position = _selected.transform.position;
            ItemChildren item = _root.ItemSelectWin.GetComponent<ItemChildren>();

            PrefabPresent p = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = p.GetModel();
            pbFightSetting fs = pm.GetFightSetting();

            for (int i = 0; i < fs.goods_list.Count; i++)
            {
                config_prop cp = Data.Props[fs.goods_list[i].goods_id.Value];
                item.imgList[i].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", cp.icon);
            }
            item.textList[1].text = Data.Constant.prop_change_cost[1] + string.Empty;
        }


    }
}
