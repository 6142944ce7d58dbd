/*
 * Shows the local player's profile card. Each open hides the info panel and sends a search for the
 * player's own id. The "SearchUser" reply fills in and reveals the card through
 * InitUserInformation, and name or description change messages update the text while the view is
 * open. The rename and description buttons open other views under the pop menu presenter, and
 * rename is blocked while the server's cooldown timestamp is still in the future. The listeners
 * are added on each open and removed on close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using protobuf;
using UnityEngine.UI;

namespace ELMEREX
{
    public class UserInformationView : BaseView
    {
        PopMenuPresent _present;
        UserPresent userP;

        private FilterHelper _filter;

        /// <summary>
        /// The last card received, which InitUserInformation repairs so its player, tower and dice
        /// ids are valid table keys.
        /// </summary>
        private pbUserCard user;

        public UserInformationView()
        {

        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool res = base.Init(name, pre, root);
            _present = pre as PopMenuPresent;
            InitOnce();
            return res;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            _filter = new FilterHelper();

            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("Rename"), ShowChangeName);
            // Button inside the info block that opens the description editor.
            RigisterButtonObjectEvent(root.allItemChildren[0].objList[0], ShowChangeDes);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
            MessageCenter.AddMsgListener("SearchUser", InitUserInformation);
            MessageCenter.AddMsgListener("UserNameChange", UserNameChange);
            MessageCenter.AddMsgListener("UserDesChange", UserDesChange);
            // The card arrives later through the "SearchUser" message, so the view stays partly
            // blank until then.
            userP.SearchUser(userP.GetUserId(), 0);
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("SearchUser", InitUserInformation);
            MessageCenter.RemoveMsgListener("UserNameChange", UserNameChange);
            MessageCenter.RemoveMsgListener("UserDesChange", UserDesChange);
        }

        void Init()
        {
            if (userP == null)
            {
                userP = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            }
            // Hidden until a search result arrives, so fields from an earlier open are not shown.
            root.GetGO("Info").SetActive(false);
        }

        private void UserNameChange(KeyValuesUpdate kvu)
        {
            if (kvu.Values != null)
            {
                // Writes to the same nickname slot that InitUserInformation fills. Messages with
                // null Values are ignored.
                root.allItemChildren[0].textList[2].text = kvu.Values.ToString();
            }
        }

        private void UserDesChange(KeyValuesUpdate kvu)
        {
            if (kvu.Values != null)
            {
                string tex = kvu.Values.ToString();
                // An empty description falls back to the "user_1" language text, as it does in
                // InitUserInformation.
                if (!string.IsNullOrEmpty(tex))
                {
                    root.allItemChildren[0].textList[1].text = tex + string.Empty;
                }
                else
                {
                    root.allItemChildren[0].textList[1].text = Data.GetLanguageValue("user_1");
                }
            }
        }

        void ShowChangeName(GameObject go)
        {
            // A server timestamp before which renaming is refused. A missing value counts as 0.
            int next_change_name = userP.GetModel().userInfo.next_change_name ?? 0;
            if (TimeManager.Instance.ServerTimeStamp < next_change_name)
            {
                // Turns the remaining seconds into hours and adds 1: 5400 seconds gives 1 + 1 = 2,
                // and exactly 3600 also gives 2.
                next_change_name = (next_change_name - TimeManager.Instance.ServerTimeStamp) / 3600 + 1;
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("rename_2", next_change_name);
            }
            else
            {
                _present.OpenView("rename");
            }
        }

        void ShowChangeDes(GameObject go)
        {
            _present.OpenView("redes");
        }

        void ClickBackBtn(GameObject go)
        {
            Close();
        }

        void InitUserInformation(KeyValuesUpdate kvu)
        {
            // Results with null Values are ignored, leaving the panel hidden.
            if (kvu.Values == null)
            {
                return;
            }
            root.GetGO("Info").SetActive(true);
            user = kvu.Values as pbUserCard;
            root.allItemChildren[0].textList[0].text = (user.id ?? 0) + string.Empty;
            root.allItemChildren[0].textList[2].text = user.nickname;
            root.allItemChildren[0].textList[3].text = (user.lv ?? 0) + string.Empty;
            root.allItemChildren[0].textList[4].text = (user.fans_count ?? 0) + string.Empty;
            if (!string.IsNullOrEmpty(user.desc))
            {
                root.allItemChildren[0].textList[1].text = user.desc + string.Empty;
            }
            else
            {
                root.allItemChildren[0].textList[1].text = Data.GetLanguageValue("user_1");
            }
            // A missing or unknown player id is replaced by the first key in Data.Players and
            // written back to the card. The tower and dice ids below are handled the same way.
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

            int id = Data.GetCurrentSeasonLevel(user.season_score ?? 0);
            // The level text is set only for a positive season level id. Otherwise the previous
            // text stays.
            if (id > 0)
            {
                root.allItemChildren[2].textList[0].SetText(Data.Fight_levels[id].ico_des);
            }
            root.allItemChildren[2].textList[4].Format("common_21", user.season_id);
            // A rank of 0 or a missing rank shows the "user_2" text instead of a number.
            if ((user.season_rank ?? 0) == 0)
            {
                root.allItemChildren[2].textList[1].SetText("user_2");
            }
            else
            {
                root.allItemChildren[2].textList[1].text = (user.season_rank ?? 0) + string.Empty;
            }
            if (user.win_rate == null)
            {
                root.allItemChildren[2].textList[2].SetText("user_3");
            }
            else
            {
                // The stored rate is divided by 100 and rounded to a whole number, so 5260 becomes
                // 52.6 and is shown as "53%".
                root.allItemChildren[2].textList[2].text = (user.win_rate / 100f)?.ToString("f0") + "%";
            }
            string ico = Data.GetCurrentLv(user.season_score ?? 0).ico;
            root.allItemChildren[2].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", ico);
            root.allItemChildren[2].textList[3].text = (user.ticket ?? 0) + string.Empty;
        }
    }
}
