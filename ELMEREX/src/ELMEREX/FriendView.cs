/*
 * Shows the player's social list in two tabs, the users the player follows and the users following
 * the player, inside one recycled LoopScrollRect. Opening the view subscribes to MessageCenter
 * events, asks the presenter for both lists and starts a 10-second refresh timer; closing the view
 * removes those listeners and that timer. The follow list is read from the presenter's model,
 * while the follower list comes from the message payload, and _showMyFollow decides which list the
 * scroll view's cell callback binds. Each bound cell is renamed to its user's id, and the row
 * buttons read that id back from the cell name to follow, chat, unfollow, watch a fight or open a
 * profile.
 */
using protobuf;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;
using UnityEngine.UI;

namespace ELMEREX
{
    //好友界面
    public class FriendView : BaseView
    {
        /// <summary>
        /// Set in Init from the presenter passed in; every data request and view switch goes
        /// through it.
        /// </summary>
        FriendPresent _present;

        float updateTime = 0;
        LoopScrollRect loopSR;
        /// <summary>
        /// Index of the last cell the scroll view asked to draw, reset to 0 after each full
        /// rebuild; RefreshCurrentShow uses it to choose between refreshing in place and refilling
        /// from the top.
        /// </summary>
        int scrollIndex = 0;
        /// <summary>
        /// True while the follow tab is shown and false for the follower tab. It drives the cell
        /// callback choice, the row button layout and what each row button does.
        /// </summary>
        bool _showMyFollow = false;

        /// <summary>
        /// Taken from the presenter's model when "AllFollowUser" arrives; null until then, and
        /// RefreshCurrentShow does nothing while it is null.
        /// </summary>
        pbFollowUserChange allFollowUser;
        /// <summary>
        /// Taken directly from the "AllBeFollowUser" message payload; null until the first such
        /// message.
        /// </summary>
        pbFollowUserChange allBeFollowUser;

        /// <summary>
        /// Pending watch-fight request, filled by ClickObserverBtn and read by ConfirmOb after the
        /// player confirms in the in-view window.
        /// </summary>
        TipsParam _param;

        public FriendView()
        {
        }
        /// <summary>
        /// Runs the base setup first, so root exists before InitOnce looks up objects through it.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool ret = base.Init(name, pre, root);
            _present = pre as FriendPresent;

            InitOnce();
            return ret;
        }

        //初始化物体上的事件
        void InitOnce()
        {
            // Hooks that run only once per instance; OnViewOpen and OnViewClose then add and
            // remove the per-open listeners.
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            loopSR = root.GetGO("Follow_SV").GetComponent<LoopScrollRect>();
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("SearchBtn"), ClickSearchBtn);
            RigisterButtonObjectEvent(root.GetGO("ChatBtn"), ClickChatBtn);
            // Both toggles ignore the bool they receive; their handlers check _showMyFollow
            // instead, so only the handler for the tab that is not already shown does any work.
            root.GetGO("MyFollow").GetComponent<Toggle>().onValueChanged.AddListener(ClickMyFollowBtn);
            root.GetGO("BeFollow").GetComponent<Toggle>().onValueChanged.AddListener(ClickBeFollowBtn);
        }

        //打开界面，添加监听
        void OnViewOpen(BaseView v)
        {
            // Every listener added here is removed in OnViewClose with the same name and handler,
            // so the two lists must be kept in step.
            MessageCenter.AddMsgListener("AllFollowUser", GetAllFollowUser);
            MessageCenter.AddMsgListener("UpdateFollowUser", UpdateAllFollowUser);
            MessageCenter.AddMsgListener("AllBeFollowUser", GetAllBeFollowUser);
            MessageCenter.AddMsgListener("FollowUser", FollowUserCallBack);
            MessageCenter.AddMsgListener("UnFollowUser", UnFollowUserCallBack);
            _present.GetAllBanUser();

            _present.GetNewChat();//获取私聊消息
            _present.GetAllFollowUser();
            _present.GetAllBeFollowUser();

            // Resets the empty hint and the confirm window before the toggle is set, because
            // switching to the follow tab can show that hint again.
            Init();
            // Fires ClickMyFollowBtn only if the toggle was off; if it was already on, the follow
            // list is drawn when the "AllFollowUser" reply reaches GetAllFollowUser.
            root.GetGO("MyFollow").GetComponent<Toggle>().isOn=true;

            TimerItem friendTImer = TimeManager.Instance.GetTimer("FriendUpdateData");
            // Asks the presenter to reload follow data every 10 seconds while the view is open;
            // OnViewClose removes this timer by the same name.
            friendTImer.RegistCallBack(10f, 0, _present.RefreshAllFollowUserData, null, true);
        }

        //获取关注用户
        public void GetAllFollowUser(KeyValuesUpdate kvu)
        {
            if (kvu == null)
            {
                return;
            }
            else
            {
                // The payload is only checked for null; the list itself is read from the model.
                // Building it always switches the view to the follow tab.
                allFollowUser = _present.GetModel().allFollowUser;
                CreateFollowUsers();
            }
        }

        //刷新所有关注用户
        public void UpdateAllFollowUser(KeyValuesUpdate kvu)
        {
            // Redraws the visible cells from the lists already held, without changing totalCount.
            loopSR.RefreshCells();
        }

        //获取被关注用户
        public void GetAllBeFollowUser(KeyValuesUpdate kvu)
        {
            if (kvu == null)
            {
                return;
            }
            else
            {
                // The follower count label is updated on either tab, but the list is redrawn only
                // while the follower tab is shown.
                allBeFollowUser = kvu.Values as pbFollowUserChange;
                root.allItemChildren[0].textList[1].text = allBeFollowUser.count.GetValueOrDefault() + string.Empty;
                if (!_showMyFollow)
                {
                    RefreshCurrentShow();
                }
            }
        }

        //退出页面，去除监听
        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("AllFollowUser", GetAllFollowUser);
            MessageCenter.RemoveMsgListener("UpdateFollowUser", UpdateAllFollowUser);
            MessageCenter.RemoveMsgListener("AllBeFollowUser", GetAllBeFollowUser);
            MessageCenter.RemoveMsgListener("FollowUser", FollowUserCallBack);
            MessageCenter.RemoveMsgListener("UnFollowUser", UnFollowUserCallBack);
            // Clears the main screen's new-chat flag, which Init also clears on open.
            PresenterMgr.Instance.GetPresenter<MainPresent>("main")._newChatMessage = false;
            TimeManager.Instance.RemoveTimer("FriendUpdateData");
        }
        //初始化
        void Init()
        {
            // Hides the empty-list hint and the watch-fight confirm window, then binds that
            // window's cancel and confirm buttons.
            root.allItemChildren[0].textList[2].gameObject.SetActive(false);
            root.allItemChildren[1].gameObject.SetActive(false);
            RigisterButtonObjectEvent(root.allItemChildren[1].objList[0], CloseConfirmWin);
            RigisterButtonObjectEvent(root.allItemChildren[1].objList[1], ConfirmOb);
            CheckChatBtnRedPoint();
            PresenterMgr.Instance.GetPresenter<MainPresent>("main")._newChatMessage = false;
        }

        //检查私聊按钮红点
        public void CheckChatBtnRedPoint()
        {
            // Turns the chat button's red dot on or off from the unread state held in
            // FriendChatMessageData.
            if (FriendChatMessageData.CheckHaveUnreadMessage())
            {
                root.GetGO("ChatBtnRedPoint").SetActive(true);
            }
            else
            {
                root.GetGO("ChatBtnRedPoint").SetActive(false);
            }
        }

        //根据id获取被关注用户
        pbFollowUser GetBeFollowUser(int id)
        {
            // Linear scan of the follower list by id; returns null when that list has not arrived
            // yet or holds no such id.
            if (allBeFollowUser == null)
            {
                return null;
            }
            for (int i = 0; i < allBeFollowUser.update_list.Count; i++)
            {
                if (allBeFollowUser.update_list[i].id.Value == id)
                {
                    return allBeFollowUser.update_list[i];
                }
            }
            return null;
        }

        //点击返回按钮返回主界面
        void ClickBackBtn(GameObject go)
        {
            // Closes this view and opens the main view through the main presenter.
            Close();
            PresenterMgr.Instance.GetPresenter<MainPresent>("main").OpenView("main");
        }
        //点击聊天按钮打开聊天列表界面
        void ClickChatBtn(GameObject go)
        {
            _present.OpenView("chatlist");
        }
        //点击搜索按钮打开搜索用户界面
        void ClickSearchBtn(GameObject go)
        {
            _present.OpenView("search");
        }

        //点击互动按钮，若为被关注用户则直接关注，若为关注用户则打开私聊
        void ClickInteractiveBtn(GameObject go)
        {
            int id = 0;
            // The button sits directly under the cell, whose name UpdateUserInformation set to the
            // user id, so the parent's name gives the id. On the follower tab this follows the
            // user back; on the follow tab it stores the id as the chat partner and opens the chat
            // view.
            if (int.TryParse(go.transform.parent.name, out id))
            {
                if (_showMyFollow == false)
                {
                    _present.FollowUser(id);
                }
                else
                {
                    _present._chatingId = id;
                    _present.OpenView("chat");
                }
            }
            else
            {

            }
        }

        //点击关注按钮，若为被关注用户弹出取关提示
        void ClickUnFollowBtn(GameObject go)
        {
            int id = 0;
            // This button sits one level deeper in the cell, so the id comes from the
            // grandparent's name. Only the follower tab acts on it, showing a confirm/cancel
            // dialog whose Params carry the user id for ClickUnFollow.
            if (int.TryParse(go.transform.parent.parent.name, out id))
            {
                if (_showMyFollow == false)
                {
                    TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam param = new TipsParam();
                    param.Key = "search_7";
                    pbFollowUser user = GetBeFollowUser(id);
                    param.Formats = new object[] { user.nickname };
                    param.Type = TipsType.DialogWithConfirmCancel;
                    param.Params = user.id.Value;
                    param.OnClickAction_1 = ClickUnFollow;
                    tp.ShowTip(param);
                }
            }
            else
            {

            }
        }
        void ClickUnFollow(int state,object param)
        {
            // State 0 is the confirm choice; param is the int id stored in the dialog's Params.
            if (state == 0)
            {
                _present.UnFollowUser((int)param);
            }
        }

        //根据id返回关注或被关注用户
        pbFollowUser GetFollowOrBeFollowUser(int id)
        {
            // Searches the follow list first and the follower list second, so a user present in
            // both is returned from the follow list; null if neither list holds the id.
            if (allFollowUser != null)
            {
                for (int i = 0; i < allFollowUser.update_list.Count; i++)
                {
                    if (allFollowUser.update_list[i].id.Value == id)
                    {
                        return allFollowUser.update_list[i];
                    }
                }
            }
            if (allBeFollowUser != null)
            {
                for (int i = 0; i < allBeFollowUser.update_list.Count; i++)
                {
                    if (allBeFollowUser.update_list[i].id.Value == id)
                    {
                        return allBeFollowUser.update_list[i];
                    }
                }
            }
            return null;
        }

        //点击观战按钮
        void ClickObserverBtn(GameObject go)
        {

            // The condition check comes first; when it fails only the "common_35" float tip is
            // shown and no id is read.
            if (Data.CheckConditon(ConditionType.ObserverFight))
            {
                int id = 0;
                if (int.TryParse(go.transform.parent.name, out id))
                {
                    pbFollowUser user = GetFollowOrBeFollowUser(id);
                    if (user == null)
                    {
                        return;
                    }
                    // Stores the user itself in Params so ConfirmOb can read fight_id after the
                    // player confirms in the in-view window.
                    _param = new TipsParam();
                    _param.Key = "friend_19";
                    _param.Formats = new object[] { user.nickname };
                    _param.Params = user;
                    ShowConfirmWin();
                }
                else
                {

                }
            }
            else
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").
                    ShowFloatTipWithKey("common_35");
            }
        }

        //观战流程
        void ObserverCallBack(int state, object param)
        {
            if (state == 0)
            {
                FightPresent fPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel _fightModel = fPresent.GetModel();
                _fightModel.C2S_ObserverFight(Convert.ToUInt64((param as pbFollowUser).fight_id), 1);
                Close();
            }
        }

        void ShowConfirmWin()
        {
            // Uses the in-view window (allItemChildren[1]) rather than the tips presenter, filling
            // its text from _param's key and nickname.
            root.allItemChildren[1].gameObject.SetActive(true);
            root.allItemChildren[1].textList[1].Format(_param.Key, _param.Formats);
        }

        void ConfirmOb(GameObject g)
        {
            root.allItemChildren[1].gameObject.SetActive(false);
            FightPresent fPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel _fightModel = fPresent.GetModel();
            // Converts the stored user's fight_id to UInt64 for the observe request, then closes
            // this view and opens the main view.
            _fightModel.C2S_ObserverFight(Convert.ToUInt64((_param.Params as pbFollowUser).fight_id), 1);
            Close();
            PresenterMgr.Instance.GetPresenter<MainPresent>("main").OpenView("main");

        }
        void CloseConfirmWin(GameObject g)
        {
            root.allItemChildren[1].gameObject.SetActive(false);
        }
        /// <summary>
        /// Bound to the watch button of users who are not in a battle, in place of
        /// ClickObserverBtn.
        /// </summary>
        void ClickObserverFailBtn(GameObject go)
        {
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey
                ("friend_18");
        }

        //点击我的关注按钮
        void ClickMyFollowBtn(bool go)
        {
            if (_showMyFollow)
            {
                return;
            }
            // Hides the empty hint and clears the cells; the list is rebuilt when the requested
            // "AllFollowUser" reply arrives.
            root.allItemChildren[0].textList[2].gameObject.SetActive(false);
            loopSR.ClearCells();
            _present.GetAllFollowUser();
        }
        //点击被关注按钮
        void ClickBeFollowBtn(bool go)
        {
            if (!_showMyFollow)
            {
                return;
            }
            root.allItemChildren[0].textList[2].gameObject.SetActive(false);
            // Unlike the follow tab, the list is rebuilt right away from the follower data already
            // held, then redrawn by GetAllBeFollowUser when the fresh reply arrives, since
            // _showMyFollow is false by then.
            loopSR.ClearCells();
            _present.GetAllBeFollowUser();
            CreateBeFollowUsers();
        }

        void ClickOpenUserInformation(GameObject go)
        {
            int id = 0;
            // The cell's own name is the user id set in UpdateUserInformation; a name that is not
            // a number does nothing.
            if (int.TryParse(go.name, out id))
            {
                _present.OpenUserInformation(id);
            }
        }

        //关注用户回调
        void FollowUserCallBack(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            // Both follow and unfollow replies redraw only the follow tab, and only when the
            // payload is not null.
            if (_showMyFollow)
            {
                RefreshCurrentShow();
            }
        }

        //取关用户回调
        void UnFollowUserCallBack(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            if (_showMyFollow)
            {
                RefreshCurrentShow();
            }
        }

        public void RefreshLoopSR()
        {
            if (loopSR != null)
            {
                loopSR.RefreshCells();
            }
        }

        //根据所选择显示的内容刷新
        public void RefreshCurrentShow()
        {
            // Needs the follow list even when the follower tab is shown, because the
            // "count/follow_max" label is rewritten on every call, for example "12/50" when 12
            // users are followed and follow_max is 50.
            if (allFollowUser == null || allFollowUser.update_list == null)
            {
                return;
            }
            root.allItemChildren[0].textList[0].text = allFollowUser.update_list.Count+"/"+Data.Constant.follow_max;
            if (_showMyFollow)
            {
                loopSR.totalCount = allFollowUser.update_list.Count;
            }
            else
            {
                loopSR.totalCount = allBeFollowUser.update_list.Count;
            }
            // With no rows, the cells are cleared and the matching callback is set again before
            // the empty hint is shown; the hint keeps whatever text was set last.
            if (loopSR.totalCount == 0)
            {
                loopSR.ClearCells();
                if (_showMyFollow)
                {
                    loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
                }
                else
                {
                    loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack_1;
                }
                root.allItemChildren[0].textList[2].gameObject.SetActive(true);
            }
            else
            {
                root.allItemChildren[0].textList[2].gameObject.SetActive(false);
                // A scrollIndex above 0 means rows past the first have been drawn, so the cells
                // are refreshed in place; at 0 the list is refilled from the top.
                if (scrollIndex > 0)
                {
                    loopSR.RefreshCells();
                }
                else
                {
                    loopSR.RefillCells(0);
                }
            }
        }

        //创建关注用户
        void CreateFollowUsers()
        {
            // Switches the tab flag before binding, because UpdateUserInformation reads it for
            // every cell drawn during RefillCells.
            _showMyFollow=true;
            root.allItemChildren[0].textList[0].text = allFollowUser.update_list.Count+"/"+Data.Constant.follow_max;

            if (allFollowUser.update_list.Count > 0)
            {
                scrollIndex = 0;
            }
            else
            {
                root.allItemChildren[0].textList[2].SetText("friend_16");
                root.allItemChildren[0].textList[2].gameObject.SetActive(true);
            }
            // The callback must be set before totalCount and RefillCells, since refilling calls it
            // for each visible index.
            loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
            loopSR.totalCount = allFollowUser.update_list.Count;
            loopSR.RefillCells(0);
            scrollIndex = 0;
        }
        //scrollview回调方法
        void LoopScrollItemCallBack(Transform item, int index)
        {
            // Records the index being drawn and binds that entry of the follow list;
            // LoopScrollItemCallBack_1 does the same for the follower list.
            scrollIndex = index;
            UpdateUserInformation(item.GetComponent<ItemChildren>(), allFollowUser.update_list[index]);
        }
        void LoopScrollItemCallBack_1(Transform item, int index)
        {
            scrollIndex = index;
            UpdateUserInformation(item.GetComponent<ItemChildren>(), allBeFollowUser.update_list[index]);
        }

        //更新用户信息
        void UpdateUserInformation(ItemChildren ic, pbFollowUser user)
        {
            // Naming the cell after the user id is what lets the click handlers parse the id from
            // a cell, its child or its grandchild. Handlers are registered again on each bind
            // because cells are reused for other users.
            ic.gameObject.name = user.id.Value+string.Empty;
            RigisterButtonObjectEvent(ic.objList[5], ClickInteractiveBtn);
            RigisterButtonObjectEvent(ic.objList[6], ClickUnFollowBtn);
            if (_showMyFollow)
            {
                ic.objList[0].SetActive(true);
                ic.objList[8].SetActive(false);
                // On the follow tab the red dot shows only when the user has a local chat whose
                // last message is unread; earlier messages are not checked.
                if (FriendChatMessageData.AllLocalChat.allSortChatId.Contains(user.id.GetValueOrDefault()))
                {
                    int index = FriendChatMessageData.AllLocalChat.allSortChatId.IndexOf(user.id.GetValueOrDefault());
                    int cout = FriendChatMessageData.AllLocalChat.allChat[index].allMessage.Count;
                    if (FriendChatMessageData.AllLocalChat.allChat[index].allMessage.Count > 0)
                    {
                        if (!FriendChatMessageData.AllLocalChat.allChat[index].allMessage[cout - 1]._read)
                        {
                            ic.objList[8].SetActive(true);
                        }
                    }
                }
                ic.objList[1].SetActive(false);
                ic.objList[6].SetActive(false);
            }
            else
            {
                ic.objList[0].SetActive(false);
                // On the follower tab a relation value of 3 shows the unfollow button
                // (objList[6]); any other value shows objList[1] instead.
                if (user.relation.Value != 3)
                {
                    ic.objList[1].SetActive(true);
                    ic.objList[6].SetActive(false);
                }
                else
                {
                    ic.objList[1].SetActive(false);
                    ic.objList[6].SetActive(true);
                }
            }
            Color32 imgColor = Color.white;
            // Users not in a battle get a brown tint on two images, and their watch button shows
            // the "friend_18" tip instead of opening the confirm window.
            if (user.battle_state.GetValueOrDefault() != (int)BattleState.Battle)
            {
                imgColor = new Color32(129, 94, 72, 255);
                RigisterButtonObjectEvent(ic.objList[7], ClickObserverFailBtn);
            }
            else
            {
                RigisterButtonObjectEvent(ic.objList[7], ClickObserverBtn);
            }
            ic.imgList[0].color = imgColor;
            ic.imgList[1].color = imgColor;
            ic.imgList[2].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.GetCurrentLv(user.season_score.GetValueOrDefault()).ico);
            // When the player, tower or dice id is missing or not found in its table, the first
            // key of that table is written back into the user object, so later binds of the same
            // user find a valid entry.
            if (!user.player_id.HasValue || !Data.Players.ContainsKey(user.player_id.Value))//如果没有或者找不到
            {
                user.player_id = Data.Players.Keys.First();
            }
            ic.imgList[3].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Players[user.player_id.GetValueOrDefault(Data.Players.Keys.First())].small_photo);
            if (!user.tower_id.HasValue || !Data.Towers.ContainsKey(user.tower_id.Value))
            {
                user.tower_id = Data.Towers.Keys.First();
            }
            ic.imgList[4].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Towers[user.tower_id.GetValueOrDefault(Data.Towers.Keys.First())].small_photo);
            if (!user.dice.HasValue || !Data.Fight_dices.ContainsKey(user.dice.Value))
            {
                user.dice = Data.Fight_dices.Keys.First();
            }
            ic.imgList[5].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[user.dice.GetValueOrDefault(Data.Fight_dices.Keys.First())].small_photo);
           
            // Only three relation values set the tag sprite and text; any other value leaves what
            // the reused cell showed before.
            if (user.relation.GetValueOrDefault() == (int)RelationType.MyFollowHeOnly)
            {
                ic.imgList[6].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                ic.textList[0].SetText("friend_2");
            }
            else if (user.relation.Value == (int)RelationType.MyFollowHeBoth)
            {
                ic.imgList[6].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                ic.textList[0].SetText("friend_15");
            }
            else if (user.relation.GetValueOrDefault() == (int)RelationType.HeFollowMeOnly)
            {
                ic.imgList[6].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_002");
                ic.textList[0].SetText("friend_5");
            }
            // Offline hides the status object; online shows it and picks the status text from the
            // battle state and, in battle, the battle type. Any other online state leaves
            // objList[3] as it was.
            if (user.online_state.GetValueOrDefault() == (int)OnlineState.Off)
            {
                ic.objList[3].SetActive(false);
            }
            else if (user.online_state.GetValueOrDefault() == (int)OnlineState.On)
            {
                ic.objList[3].SetActive(true);
                if (user.battle_state.GetValueOrDefault() == (int)BattleState.Battle)
                {
                    if (user.battle_type.GetValueOrDefault() == (int)BattleType.SingleBattle)
                    {
                        ic.textList[1].SetText("friend_6");
                    }else if(user.battle_type.GetValueOrDefault()==(int)BattleType.RandomDouble)
                    {
                        ic.textList[1].SetText("friend_7");
                    }
                    else if (user.battle_type.GetValueOrDefault() == (int)BattleType.CreateRoom)
                    {
                        ic.textList[1].SetText("friend_8");
                    }
                    else if (user.battle_type.GetValueOrDefault() == (int)BattleType.RoomDouble)
                    {
                        ic.textList[1].SetText("friend_9");
                    }
                }else if (user.battle_state.GetValueOrDefault() == (int)BattleState.BanUse)
                {
                    ic.textList[1].SetText("friend_34");
                }
                else
                {
                    ic.textList[1].SetText("common_20");
                }
            }

            ic.textList[2].text = user.nickname;
            ic.textList[3].text = user.lv.GetValueOrDefault() + string.Empty;
            // Clicking anywhere on the cell opens that user's profile through
            // ClickOpenUserInformation.
            RigisterButtonObjectEvent(ic.gameObject, ClickOpenUserInformation);
        }

        //创建被关注用户
        void CreateBeFollowUsers()
        {
            // Like CreateFollowUsers, but for the follower list with the "friend_17" hint; the
            // follow count label is not touched here.
            _showMyFollow=false;
            if (allBeFollowUser.update_list.Count > 0)
            {
                scrollIndex = 0;
            }
            else
            {
                root.allItemChildren[0].textList[2].SetText("friend_17");
                root.allItemChildren[0].textList[2].gameObject.SetActive(true);
            }

            loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack_1;
            loopSR.totalCount = allBeFollowUser.update_list.Count;
            loopSR.RefillCells(0);
            scrollIndex = 0;
        }

        /// <summary>
        /// Adds nothing beyond the base update.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);
        }
    }
}
