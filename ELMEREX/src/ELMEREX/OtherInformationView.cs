/*
 * Shows another player's profile card and the chat, follow, unfollow and spectate actions on it.
 * Each opening hides the Info panel, subscribes to the SearchUser, FollowUser and UnFollowUser
 * messages, and then asks FriendPresent to search. The SearchUser message fills the card in
 * InitUserInformation and stores it in user, and the button handlers read that field. A follow or
 * unfollow message makes UserPresent search the same id again, so the relation badge and the
 * buttons can be redrawn from a new card. Closing removes the listeners, and Close also resets the
 * presenter's _searchToInfo flag and searchId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ELMEREX
{
    public class OtherInformationView : BaseView
    {
        /// <summary>
        /// The last card received through the SearchUser message. It is null until the first one
        /// arrives, and the follow, unfollow and spectate handlers return early while it is null.
        /// </summary>
        protobuf.pbUserCard user;
        /// <summary>
        /// The presenter passed to Init, cast once. The view shares the navigation state
        /// _searchToInfo, searchId and _chatingId with it.
        /// </summary>
        FriendPresent _present;
        public OtherInformationView()
        {
        }
        /// <summary>
        /// The base init runs first so that root is set before InitOnce looks up buttons through
        /// it. The base result is returned unchanged.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool ret = base.Init(name, pre, root);
            _present = pre as FriendPresent;
            InitOnce();
            return ret;
        }
        /// <summary>
        /// Buttons and open/close handlers are wired once here. Message listeners are added on each
        /// open and removed on each close instead, so they are active only while the view is open.
        /// </summary>
        void InitOnce()
        {
            this.ViewOpenEvent += this.OnViewOpen;
            this.ViewCloseEvent += this.OnViewClose;
            this.RigisterButtonObjectEvent(this.root.GetGO("BackBtn"), ClickBackBtn);
            this.RigisterButtonObjectEvent(this.root.GetGO("Chat"), ClickChatBtn);
            this.RigisterButtonObjectEvent(this.root.GetGO("Follow"), ClickFollowBtn);
            this.RigisterButtonObjectEvent(this.root.GetGO("UnFollow"), ClickUnFollowBtn);
            this.RigisterButtonObjectEvent(this.root.GetGO("Play"), ClickObserverBtn);
        }
        void OnViewOpen(BaseView v)
        {
            // The Info panel stays hidden until InitUserInformation gets a non-null card, so stale
            // data from an earlier user is never shown while the search runs.
            Init();
            MessageCenter.AddMsgListener("SearchUser", this.InitUserInformation);
            MessageCenter.AddMsgListener("FollowUser", this.FollowUserCallBack);
            MessageCenter.AddMsgListener("UnFollowUser", this.UnFollowUserCallBack);
            // The listeners are subscribed before the search request, so a reply is handled even
            // if it arrives at once.
            _present.SearchUser();
        }
        void OnViewClose(BaseView v)
        {
            // These removals mirror the three AddMsgListener calls in OnViewOpen, so each open and
            // close pair leaves no extra handler behind.
            MessageCenter.RemoveMsgListener("SearchUser", this.InitUserInformation);
            MessageCenter.RemoveMsgListener("FollowUser", this.FollowUserCallBack);
            MessageCenter.RemoveMsgListener("UnFollowUser", this.UnFollowUserCallBack);
        }
        void Init()
        {
            this.root.GetGO("Info").SetActive(false);
        }
        /// <summary>
        /// Resetting _searchToInfo and searchId here means every exit path, whether Back, Chat or
        /// spectate, leaves the presenter without a pending search-to-info state.
        /// </summary>
        public override void Close()
        {
            base.Close();
            this._present._searchToInfo = false;
            this._present.searchId = 0;
        }
        private void ClickBackBtn(GameObject go)
        {
            // When the profile was reached from search, the search view is displayed again before
            // this view closes, so Back returns there instead of further back.
            if (this._present._searchToInfo) {
                this._present.DisplayView("search");
            }
            Close();
        }
        private void ClickChatBtn(GameObject go)
        {
            // The chat target is set on the presenter before the chat view opens. Unlike the other
            // handlers, this one reads user.id.Value without checking user.
            _present._chatingId = user.id.Value;
            _present.OpenView("chat");
            // Here the search view is closed rather than redisplayed, because the user is leaving
            // for chat. The flag is then cleared by Close.
            if (this._present._searchToInfo) {
                this._present.CloseView("search");
            }
            Close();
        }
        private void ClickFollowBtn(GameObject go)
        {
            if (user == null) {
                return;
            }
            // A card without an id sends 0, because GetValueOrDefault is used.
            _present.FollowUser(user.id.GetValueOrDefault());
        }
        private void ClickUnFollowBtn(GameObject go)
        {
            if (user == null) {
                return;
            }
            // Unfollowing needs confirmation first. The dialog formats the nickname into the
            // search_7 text and passes the pressed button's state to ClickUnFollow.
            TipsPresent _tip = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam _param = new TipsParam();
            _param.TitleKey = "common_24";
            _param.Key = "search_7";
            _param.Formats = new object[] { user.nickname };
            _param.Type = TipsType.DialogWithConfirmCancel;
            _param.OnClickAction = ClickUnFollow;
            _tip.ShowTip(_param);
        }

        private void ClickUnFollow(int state)
        {
            // Only state 0 sends the unfollow request. Any other state leaves the relation
            // unchanged.
            if (state == 0)
            {
                _present.UnFollowUser(user.id.GetValueOrDefault());
            }
        }

        private void FollowUserCallBack(KeyValuesUpdate kvu)
        {
            // The message contents are ignored. The same user id is searched again with 0 as the
            // second argument, so the next card can update the relation badge and the
            // Follow/UnFollow buttons.
            PresenterMgr.Instance.GetPresenter<UserPresent>("user").SearchUser(user.id.GetValueOrDefault(),0);
        }
        private void UnFollowUserCallBack(KeyValuesUpdate kvu)
        {
            PresenterMgr.Instance.GetPresenter<UserPresent>("user").SearchUser(user.id.GetValueOrDefault(), 0);
        }
        private void ClickObserverBtn(GameObject go)
        {
            // Spectating is gated on condition 19. When it fails, only the common_35 float tip is
            // shown and no dialog opens.
            if (Data.CheckConditon(19))
            {
                if (user == null)
                {
                    return;
                }
                TipsPresent _tip = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam _param = new TipsParam();
                _param.Key = "friend_19";
                _param.Formats = new object[] { user.nickname };
                // The card travels with the dialog as Params. ObserverCallBack therefore reads
                // fight_id from the card as it was when the dialog opened, even if user changes
                // later.
                _param.Params = user;
                _param.Type = TipsType.DialogWithConfirmCancel;
                _param.OnClickAction_1 = ObserverCallBack;
                _tip.ShowTip(_param);
            }
            else {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_35");
            }
           
        }
        private void ObserverCallBack(int state,object param)
        {
            if (state == 0)
            {
                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel model = fightPresent.GetModel();
                // fight_id is converted to ulong for the observe request, with 1 as the second
                // argument. After sending, this view closes and the friend presenter closes all of
                // its views.
                model.C2S_ObserverFight(Convert.ToUInt64((param as protobuf.pbUserCard).fight_id), 1);
                Close();
                _present.CloseAllView();
            }
        }
        private void InitUserInformation(KeyValuesUpdate kvu)
        {
            // A message without Values leaves the Info panel hidden and keeps the previous user.
            if (kvu.Values == null) {
                return;
            }
            root.GetGO("Info").SetActive(true);
            user = kvu.Values as protobuf.pbUserCard;
            root.allItemChildren[0].textList[0].text = user.id.GetValueOrDefault()+"";
            // online_state 0 hides the online marker. State 1 shows it and picks the status text
            // from battle_state. Any other value changes neither the marker nor the status text.
            if (user.online_state.GetValueOrDefault() == 0)
            {
                root.allItemChildren[0].objList[2].SetActive(false);//user online
            }
            else if (user.online_state.GetValueOrDefault() == 1)
            {
                root.allItemChildren[0].objList[2].SetActive(true);//user online
                // With battle_state 2, battle_type values 1 to 4 map to the keys friend_6 to
                // friend_9. Any other type keeps the previous text.
                if (user.battle_state.GetValueOrDefault() == 2)//in battle
                {
                    if (user.battle_type.GetValueOrDefault() == 1)
                    {
                        root.allItemChildren[0].textList[1].SetText("friend_6");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 2)
                    {
                        root.allItemChildren[0].textList[1].SetText("friend_7");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 3)
                    {
                        root.allItemChildren[0].textList[1].SetText("friend_8");
                    }
                    else if (user.battle_type.GetValueOrDefault() == 4)
                    {
                        root.allItemChildren[0].textList[1].SetText("friend_9");
                    }
                }
                else if (user.battle_state.GetValueOrDefault() == 3)//battle end
                {
                    root.allItemChildren[0].textList[1].SetText("friend_34");
                }
                else
                {
                    root.allItemChildren[0].textList[1].SetText("common_20");
                }
            }
            // The relation badge is switched on first and hidden again only for relation 0.
            // Relations 1, 2 and 3 each set a sprite and a label, and any other value leaves the
            // badge visible with its old content.
            root.allItemChildren[0].objList[0].SetActive(true);//user relation
            if (user.relation.GetValueOrDefault() == 0)
            {
                root.allItemChildren[0].objList[0].SetActive(false);//user relation
            }
            else if (user.relation.GetValueOrDefault() == 1)//follow
            {
                root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                root.allItemChildren[0].textList[6].SetText("friend_2");
            }
            else if (user.relation.GetValueOrDefault() == 2)//followered
            {
                root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                root.allItemChildren[0].textList[6].SetText("friend_15");
            }
            else if (user.relation.GetValueOrDefault() == 3)//friend
            {
                root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_002");
                root.allItemChildren[0].textList[6].SetText("friend_5");
            }
            root.allItemChildren[0].textList[2].text = user.nickname;
            root.allItemChildren[0].textList[3].text = user.lv.GetValueOrDefault()+"";
            root.allItemChildren[0].textList[4].text = user.fans_count.GetValueOrDefault()+"";
            // A null or empty description falls back to the localized user_1 text.
            if (!string.IsNullOrEmpty(user.desc))
            {
                root.allItemChildren[0].textList[5].text = user.desc+ string.Empty;
            }
            else
            {
                root.allItemChildren[0].textList[5].SetText("user_1");
            }

            // A missing player id, or one not in Data.Players, is replaced by the first key of
            // that table and written back into user, so the lookup below finds an entry. Tower and
            // dice ids below follow the same pattern. Keys.First() throws if a table is empty.
            if (!user.player_id.HasValue || !Data.Players.ContainsKey(user.player_id.Value))
            {
                user.player_id = Data.Players.Keys.First();
            }
            root.allItemChildren[1].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Players[user.player_id.GetValueOrDefault(Data.Players.Keys.First())].small_photo);
            
            if (!user.tower_id.HasValue || !Data.Towers.ContainsKey(user.tower_id.Value))
            {
                user.tower_id = Data.Towers.Keys.First();
            }
            root.allItemChildren[1].imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Towers[user.tower_id.GetValueOrDefault(Data.Towers.Keys.First())].small_photo);

            if (!user.dice.HasValue || !Data.Fight_dices.ContainsKey(user.dice.Value))
            {
                user.dice = Data.Fight_dices.Keys.First();
            }
            root.allItemChildren[1].imgList[2].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[user.dice.GetValueOrDefault(Data.Fight_dices.Keys.First())].small_photo);

            //show season level
            int seasonLevel = Data.GetCurrentSeasonLevel(user.season_score.GetValueOrDefault());
            // The level sprite and text are set only for a positive season level. imgList[0] is
            // assigned again further down from GetCurrentLv, and that assignment is the one that
            // remains.
            if (seasonLevel > 0)
            {
                root.allItemChildren[2].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_levels[seasonLevel].ico);
                root.allItemChildren[2].textList[0].SetText(Data.Fight_levels[seasonLevel].ico_des);
            }
            // A missing or zero season_rank shows the not-ranked text instead of a number.
            if (user.season_rank.GetValueOrDefault() == 0)
            {
                root.allItemChildren[2].textList[1].SetText("user_2");//not in ranking
            }
            else {
                root.allItemChildren[2].textList[1].text = user.season_rank.GetValueOrDefault()+"";
            }
            // A missing win_rate shows the no-battle text. Otherwise the value is divided by 100
            // and rounded to whole digits, for example 5234 becomes 52.34 and then "52%".
            if (!user.win_rate.HasValue)
            {
                root.allItemChildren[2].textList[2].SetText("user_3");//0 battle
            }
            else
            {
                root.allItemChildren[2].textList[2].text = ((user.win_rate.HasValue ? (float?)((float)user.win_rate.Value) : null) / 100.0f)
                    .Value.ToString("f0") + "%";
            }
            // season_id is passed to the common_21 format as a nullable value, without a default.
            root.allItemChildren[2].textList[4].Format("common_21",user.season_id);
            
            var score = Data.GetCurrentLv(user.season_score.GetValueOrDefault()).ico;
            root.allItemChildren[2].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", score);
            root.allItemChildren[2].textList[3].text = user.ticket.GetValueOrDefault() + "";

            // Play shows only when battle_state is 2, which is the case that renders the in-battle
            // texts above. UnPlay shows for every other state.
            if(user.battle_state.GetValueOrDefault()!=2)
            {
                root.GetGO("UnPlay").SetActive(true);
                root.GetGO("Play").SetActive(false);
            }
            else
            {
                root.GetGO("Play").SetActive(true);
                root.GetGO("UnPlay").SetActive(false);
            }


            // Relations 1 and 3 show UnFollow. Relations 0 and 2, and any other value, show
            // Follow.
            if (user.relation.GetValueOrDefault()==1 || user.relation.GetValueOrDefault() == 3)//view is the friend
            {
                root.GetGO("UnFollow").SetActive(true);
                root.GetGO("Follow").SetActive(false);
            }
            else
            {
                root.GetGO("UnFollow").SetActive(false);
                root.GetGO("Follow").SetActive(true);
            }
            int selfId = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            // On the player's own profile, the whole Bottom bar with chat, follow and spectate is
            // hidden. user.id.Value throws if the card has no id.
            if (selfId == user.id.Value)
            {
                this.root.GetGO("Bottom").SetActive(false);
            }
            else {
                this.root.GetGO("Bottom").SetActive(true);

                // The chat red dot reflects only the last message of the local chat with this
                // user: it shows when that message is unread. allSortChatId and allChat are read
                // with the same index. If there is no local chat with this user, the red dot keeps
                // its previous state.
                if (FriendChatMessageData.AllLocalChat.allSortChatId.Contains(user.id.GetValueOrDefault()))
                {
                    int index = FriendChatMessageData.AllLocalChat.allSortChatId.IndexOf(user.id.GetValueOrDefault());
                    int lastIndex = FriendChatMessageData.AllLocalChat.allChat[index].allMessage.Count;
                    if (FriendChatMessageData.AllLocalChat.allChat[index].allMessage[(lastIndex - 1)]._read ==false)
                    {
                        root.GetGO("chat_redpoint").SetActive(true);
                    }
                    else
                    {
                        root.GetGO("chat_redpoint").SetActive(false);
                    }
                }
            }
        }
    }
}
