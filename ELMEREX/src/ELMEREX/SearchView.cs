/*
 * Looks up a single user by numeric id and shows the result as the only cell of a loop scroll
 * list. The search button parses the input field and asks UserPresent to search. The "SearchUser"
 * message then delivers a pbUserCard, which is stored in allUser and drawn by
 * ShowAllUserInformation. Message listeners are added when the view opens and removed when it
 * closes. Follow and unfollow results re-run the search for the same id so the card's relation
 * refreshes. Buttons on the cell open the user's information view, or follow the user or open chat
 * depending on the relation.
 */
using protobuf;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class SearchView : BaseView
    {
        private InputField input;
        private Text tip;
        private LoopScrollRect loopSR;
        /// <summary>
        /// The card from the latest search result. It stays null until a result arrives, and the
        /// follow, unfollow and interactive handlers all read it.
        /// </summary>
        private pbUserCard allUser;
        private FriendPresent _present;
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var res = base.Init(name, pre, root);
            // The cast yields null when the presenter is not a FriendPresent, and every later
            // _present call depends on it.
            _present = pre as FriendPresent;
            InitOnce();
            return res;
        }

        /// <summary>
        /// Runs once from Init, so the event subscriptions and button registrations are not added
        /// again on each open.
        /// </summary>
        private void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;
            loopSR = root.GetGO("Search_SV").GetComponent<LoopScrollRect>();
            loopSR.dataSource.LoopObjCallBack = LoopScrollItemCallBack;
            input = root.GetGO("Input").GetComponent<InputField>();
            tip = root.GetGO("Tip").GetComponent<Text>();
            RigisterButtonObjectEvent(root.GetGO("SearchBtn"), ClickSearchBtn);
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
        }

        /// <summary>
        /// Every listener added here has a matching removal in OnViewClose, so search and follow
        /// messages reach this view only while it is open.
        /// </summary>
        private void OnViewOpen(BaseView v)
        {
            Init();
            MessageCenter.AddMsgListener("SearchUser", SearchUserCallBack);
            MessageCenter.AddMsgListener("FollowUser", FollowUserCallBack);
            MessageCenter.AddMsgListener("UnFollowUser", UnFollowUserCallBack);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("SearchUser", SearchUserCallBack);
            MessageCenter.RemoveMsgListener("FollowUser", FollowUserCallBack);
            MessageCenter.RemoveMsgListener("UnFollowUser", UnFollowUserCallBack);
        }

        /// <summary>
        /// Resets the screen to the hint with the list hidden. allUser is left as it was.
        /// </summary>
        private void Init()
        {
            tip.SetText("search_3");
            tip.gameObject.SetActive(true);
            loopSR.gameObject.SetActive(false);
        }

        private void ClickBackBtn(GameObject go)
        {
            Close();
        }

        private void ClickInteractiveBtn(GameObject go)
        {
            int id = 0;
            // The id comes from the button's parent object name. The card is named with the user
            // id in ShowAllUserInformation.
            if (int.TryParse(go.transform.parent.name, out id))
            {
                // The branch depends on allUser.relation rather than on the parsed id. Relation 1
                // or 3 opens chat with that id; any other relation sends a follow request.
                if (allUser.relation.Value != 3 && allUser.relation.Value != 1)
                {
                    _present.FollowUser(id);
                }
                else
                {
                    _present._chatingId = id;
                    _present.OpenView("chat");
                    Close();
                }
            }
        }

        private void ClickSearchBtn(GameObject go)
        {
            int id = 0;
            // Non-numeric input such as "abc" fails TryParse and shows the "search_5" tip.
            // Searching for your own id shows "search_6" and sends no request.
            if (int.TryParse(input.text, out id))
            {
                UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                if (userPresent.GetUserId() == id)
                {
                    TipsPresent tipsPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    tipsPresent.ShowFloatTipWithKey("search_6");
                    return;
                }
                PresenterMgr.Instance.GetPresenter<UserPresent>("user").SearchUser(id, 1);
            }
            else
            {
                TipsPresent tipsPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                tipsPresent.ShowFloatTipWithKey("search_5");

            }
        }

        private void ClickOpenUserInformation(GameObject go)
        {
            int id = 0;
            if (int.TryParse(go.name, out id))
            {
                // Hide is used rather than Close, so the listeners stay registered while the
                // information view is open.
                this.Hide();
                // The presenter flag and searchId are set before OpenView so that the information
                // view can read them when it opens.
                _present._searchToInfo = true;
                _present.searchId = id;
                _present.OpenView("otherinformation");
            }
        }

        private void ClickFollowBtn(GameObject go)
        {
            if (allUser == null) return;
            _present.FollowUser(allUser.id.GetValueOrDefault());
        }

        /// <summary>
        /// Shows a confirm/cancel dialog with the user's nickname. The id is boxed into Params and
        /// handed back to ClickUnFollow.
        /// </summary>
        private void ClickUnFollowBtn(GameObject go)
        {
            if (allUser == null) return;

            TipsPresent tipsPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam param = new TipsParam();
            param.Key = "search_7";
            param.Formats = new object[] { allUser.nickname };
            param.Type = TipsType.DialogWithConfirmCancel;
            param.Params = allUser.id.Value;
            param.OnClickAction_1 = ClickUnFollow;
            tipsPresent.ShowTip(param);

        }

        private void ClickUnFollow(int state, object param)
        {
            // Only state 0 unfollows. Any other dialog result does nothing.
            if (state == 0)
            {
                int v = (int)param;
                _present.UnFollowUser(v);
            }
        }

        private void FollowUserCallBack(KeyValuesUpdate kvu)
        {
            // Repeats the search for the current card with a second argument of 0, while the
            // search button passes 1, so the card updates after a follow.
            PresenterMgr.Instance.GetPresenter<UserPresent>("user").SearchUser(allUser.id.GetValueOrDefault(), 0);
        }

        private void UnFollowUserCallBack(KeyValuesUpdate kvu)
        {
            PresenterMgr.Instance.GetPresenter<UserPresent>("user").SearchUser(allUser.id.GetValueOrDefault(), 0);
        }

        private void SearchUserCallBack(KeyValuesUpdate kvu)
        {
            // Results are ignored when they carry no value or when the view's root is inactive. A
            // value that is not a pbUserCard sets allUser to null through the "as" cast.
            if (kvu.Values == null) return;
            if (!root.gameObject.activeSelf) return;
            this.allUser = kvu.Values as pbUserCard;
            tip.gameObject.SetActive(false);
            loopSR.gameObject.SetActive(true);
            // The list always holds exactly one cell, the searched user.
            loopSR.totalCount = 1;
            loopSR.RefillCells(0);
        }

        private void LoopScrollItemCallBack(Transform item, int index)
        {
            // Every index renders the same allUser card.
            ShowAllUserInformation(item.GetComponent<ItemChildren>(), this.allUser);
        }

        private void ShowAllUserInformation(ItemChildren ic, pbUserCard user)
        {
            // Naming the cell with the user id gives ClickOpenUserInformation and
            // ClickInteractiveBtn their id.
            ic.gameObject.name = user.id.Value + "";
            ic.imgList[2].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.GetCurrentLv(user.season_score.GetValueOrDefault()).ico);
            // A missing or unknown player_id is replaced with the first configured key and written
            // back to the card. The tower and dice lookups below follow the same rule, so the
            // sprite lookups always find a table entry.
            if (!user.player_id.HasValue || !Data.Players.ContainsKey(user.player_id.Value))
                user.player_id = Data.Players.Keys.First();
            ic.imgList[3].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Players[user.player_id.GetValueOrDefault(Data.Players.Keys.First())].small_photo);
            if (!user.tower_id.HasValue || !Data.Towers.ContainsKey(user.tower_id.Value))
                user.tower_id = Data.Towers.Keys.First();
            ic.imgList[4].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Towers[user.tower_id.GetValueOrDefault(Data.Towers.Keys.First())].small_photo);
            if (!user.dice.HasValue || !Data.Fight_dices.ContainsKey(user.dice.Value))
                user.dice = Data.Fight_dices.Keys.First();
            ic.imgList[5].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[user.dice.GetValueOrDefault(Data.Fight_dices.Keys.First())].small_photo);
            // The three toggles are reset first, then the relation branches below switch on the
            // ones that apply.
            ic.objList[0].SetActive(false);
            ic.objList[1].SetActive(false);
            ic.objList[2].SetActive(true);

            if (user.relation.GetValueOrDefault() == 1)
            {

                ic.objList[0].SetActive(true);
                ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                ic.textList[0].SetText("friend_2");
            }
            else if (user.relation.GetValueOrDefault() == 2)
            {
                ic.objList[1].SetActive(true);
                ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_003");
                ic.textList[0].SetText("friend_15");
            }
            else if (user.relation.GetValueOrDefault() == 3)
            {
                ic.objList[0].SetActive(true);
                ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_gz_zibg_002");
                ic.textList[0].SetText("friend_5");
            }
            else
            {
                ic.objList[1].SetActive(true);
                ic.objList[0].SetActive(false);
                ic.objList[1].SetActive(true);
                ic.objList[2].SetActive(false);
            }

            // For online_state 0 the status object is hidden. For 1 it is shown with text picked
            // by battle_state and battle_type. Any other value leaves objList[3] as it was.
            if (user.online_state.GetValueOrDefault() == 0)
            {
                ic.objList[3].SetActive(false);
            }
            else if (user.online_state.GetValueOrDefault() == 1)
            {
                ic.objList[3].SetActive(true);
                if (user.battle_state.GetValueOrDefault() == 2)
                {
                    if (user.battle_type.GetValueOrDefault() == 1)
                        ic.textList[1].SetText("friend_6");
                    else if (user.battle_type.GetValueOrDefault() == 2)
                        ic.textList[1].SetText("friend_7");
                    else if (user.battle_type.GetValueOrDefault() == 3)
                        ic.textList[1].SetText("friend_8");
                    else if (user.battle_type.GetValueOrDefault() == 4)
                        ic.textList[1].SetText("friend_9");
                }
                else if (user.battle_state.GetValueOrDefault() == 3)
                {
                    ic.textList[1].SetText("friend_34");
                }
                else
                {
                    ic.textList[1].SetText("common_20");
                }
            }

            ic.textList[2].text = user.nickname;
            ic.textList[3].text = user.lv.GetValueOrDefault() + "";
            // Click handlers are registered on every refill of the cell.
            RigisterButtonObjectEvent(ic.gameObject, ClickOpenUserInformation);
            RigisterButtonObjectEvent(ic.objList[5], ClickInteractiveBtn);


        }
    }
}
