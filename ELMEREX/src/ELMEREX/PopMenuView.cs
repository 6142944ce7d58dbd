/*
 * Drives the top menu bar: name, gold, diamonds, level, experience progress and season tickets,
 * plus an optional blurred background texture held by PopMenuPresent. Init scans User_lvs once for
 * the highest level. Each opening subscribes to UserInfoChange and SeasonInfoChange, fills the
 * fields from the user and season models and applies the blur. Later messages update only the
 * fields marked as specified. Closing unsubscribes, destroys the blur texture and resets the
 * presenter's Show and _bluring flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace ELMEREX
{
    public class PopMenuView : BaseView
    {
        /// <summary>
        /// The presenter passed to Init. The UserPresent, SeasonPresent and ItemChildren fields
        /// below are looked up lazily on the first Init and then reused.
        /// </summary>
        PopMenuPresent _present;
        UserPresent userPresent;
        SeasonPresent seasonPresent;
        ItemChildren itemChild;
        /// <summary>
        /// The hero model instance under the Role object. Its name is set to the hero id, which is
        /// how InitRole tells whether it must be replaced.
        /// </summary>
        GameObject role = null;
        /// <summary>
        /// The highest lv in User_lvs. At or above this level the experience text shows common_42
        /// instead of numbers; for levels 1 to 30, maxLv is 30.
        /// </summary>
        int maxLv = 0;
        public PopMenuView()
        {
        }
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool ret = base.Init(name, pre, root);
            _present = pre as PopMenuPresent;
            InitOnce();
            foreach(var item in Data.User_lvs)
            {
                if(item.Value.lv>maxLv)
                {
                    maxLv = item.Value.lv;
                }
            }
            return ret;
        }
        public override void Display()
        {
            base.Display();
            // The blur is applied again on every Display, since GaussTexture may have been created
            // or cleared while the view was hidden.
            SetBlurBg();
        }
        public override void Hide()
        {
            base.Hide();
        }
        void InitOnce()
        {
            this.ViewOpenEvent += this.OnViewOpen;
            this.ViewCloseEvent += this.OnViewClose;
        }
        void OnViewOpen(BaseView v)
        {
            // When the presenter says not to show, or a blur is in progress, the view is hidden.
            // Init and the subscriptions below still run.
            if (this._present.Show == false || this._present._bluring == true)
            {
                Hide();
            }
            Init();
            // Init runs before this flag is cleared. A block left over from earlier therefore also
            // makes Init's user refresh skip every field.
            _present.BlockAutoGoldUpdate = false;
            MessageCenter.AddMsgListener("UserInfoChange", this.UserInfoChange);
            MessageCenter.AddMsgListener("SeasonInfoChange", this.SeasonInfoChange);
            this.RigisterButtonObjectEvent(this.root.GetGO("RoleBtn"), ClickInformationBtn);
        }
        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("UserInfoChange", this.UserInfoChange);
            MessageCenter.RemoveMsgListener("SeasonInfoChange", this.SeasonInfoChange);
            // The blur texture is destroyed and the reference cleared, so a new one must be
            // assigned before SetBlurBg will show the background again.
            UnityEngine.GameObject.DestroyImmediate(this._present.GaussTexture);
            this._present.GaussTexture = null;
            this._present.Show = true;
            this._present._bluring = false;
        }
        void Init()
        {
            // The nickname is written only on the first Init, when userPresent is fetched. Later
            // changes arrive through UserInfoChange.
            if (itemChild == null)
            {
                itemChild = this.root.GetComponent<ItemChildren>();
            }
            if (userPresent == null) {
                userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                itemChild.textList[0].text = userPresent.GetUserName();
            }
            if (seasonPresent == null)
            {
                seasonPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            }
            // The model's user info is wrapped in a KeyValuesUpdate, so it goes through the
            // message branch: only fields marked as specified are written, and the block check
            // applies.
            UserInfoChange(new KeyValuesUpdate(string.Empty, userPresent.GetModel().userInfo));
            SeasonInfoChange();
            SetBlurBg();
        }
        public void SetBlurBg()
        {
            // The background RawImage is active only while a blur texture exists. Otherwise it is
            // hidden rather than left showing an old texture.
            if(this._present.GaussTexture != null)
            {
                itemChild.rimgList[1].gameObject.SetActive(true);
                itemChild.rimgList[1].texture = this._present.GaussTexture;
            }
            else
            {
                itemChild.rimgList[1].gameObject.SetActive(false);
            }
        }
        public void ClickInformationBtn(GameObject go)
        {
            _present.OpenView("information");
        }
        void InitRole()
        {
            // The role camera renders into the presenter's RenderTex, and rimgList[0] displays
            // that same texture.
            this.root.GetGO("Camera").GetComponent<Camera>().targetTexture = _present.RenderTex;
            itemChild.rimgList[0].texture = _present.RenderTex;

            int heroId = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab").GetModel().GetFightSetting().hero.GetValueOrDefault();
            // The model is reloaded only when none exists or the hero id differs from the id
            // stored in its name. The old instance is destroyed before the new one is parented
            // under Role with identity transform.
            if (role == null || int.Parse(role.name) != heroId)
            {
                ResourceManager.Instance.DestroyImmediate(role);
                role = ResourceManager.Instance.LoadGameObject((Data.Players[heroId].photo_model_main));
                role.name = heroId + string.Empty;
                role.transform.SetParent(this.root.GetGO("Role").transform);
                role.transform.localPosition = Vector3.zero;
                role.transform.localRotation = Quaternion.identity;
                role.transform.localScale = Vector3.one;
                GameUtil.changeGOLayer(role, 17);
            }
        }
        void UserRoleChange(KeyValuesUpdate kvu)
        {
            if (kvu.Values != null)
            {
                // The role is rebuilt only when the fight setting message carries a hero value.
                if ((kvu.Values as protobuf.pbFightSetting).heroSpecified)
                {
                    InitRole();
                }
            }
        }
        public void UserInfoChange(KeyValuesUpdate kvu = null)
        {
            if (kvu != null && kvu.Values != null)
            {
                // While BlockAutoGoldUpdate is set, the whole message is ignored, not just the
                // gold field.
                if (_present.BlockAutoGoldUpdate) return;
                protobuf.pbUser userInfo = kvu.Values as protobuf.pbUser;
                if (userInfo.goldSpecified)
                    itemChild.textList[1].text = userInfo.gold + string.Empty;
                if (userInfo.diamondSpecified)
                    itemChild.textList[2].text = userInfo.diamond + string.Empty;
                if (userInfo.nicknameSpecified)
                {
                    itemChild.textList[0].text = userInfo.nickname;
                }
                if (userInfo.lvSpecified)
                {
                    itemChild.textList[3].Format("common_25", userInfo.lv.Value);
                    // At or above maxLv, the experience text becomes common_42. The experience
                    // branch below may set it again in the same call.
                    if (userPresent.GetLevel()>=maxLv)
                    {
                        itemChild.textList[5].SetText("common_42");
                    }
                }
                if (userInfo.expSpecified && Data.User_lvs.ContainsKey(userPresent.GetLevel()))
                {
                    // The bar fill is exp divided by the current level's cur_need_exp, for example
                    // 150 / 600 = 0.25. It runs only when the current level exists in User_lvs.
                    itemChild.imgList[0].fillAmount = (float)userInfo.exp.GetValueOrDefault() / (float)Data.User_lvs[userPresent.GetLevel()].cur_need_exp;
                    if (userPresent.GetLevel() < maxLv)
                    {
                        itemChild.textList[5].text = userInfo.exp.GetValueOrDefault() + "/" + Data.User_lvs[userPresent.GetLevel()].cur_need_exp;
                    }
                    else
                    {
                        itemChild.textList[5].SetText("common_42");
                    }
                }
            }
            else
            {
                // Without a message, every field is read from the model. lv.Value throws if the
                // level is missing, and the User_lvs lookups need that level as a key.
                protobuf.pbUser userInfo = userPresent.GetModel().userInfo;
                itemChild.textList[0].text = userInfo.nickname;
                itemChild.textList[1].text = userInfo.gold + string.Empty;
                itemChild.textList[2].text = userInfo.diamond + string.Empty;
                itemChild.textList[3].Format("common_25", userInfo.lv.Value);
                if (userInfo.lv.Value < maxLv)
                {
                    itemChild.textList[5].text = userInfo.exp.GetValueOrDefault() + "/" + Data.User_lvs[userInfo.lv.Value].cur_need_exp;
                }
                else
                {
                    itemChild.textList[5].SetText("common_42");
                }
                itemChild.imgList[0].fillAmount = (float)userInfo.exp.GetValueOrDefault() / (float)Data.User_lvs[userInfo.lv.GetValueOrDefault()].cur_need_exp;
            }
            // Gold is parsed back from its text and capped for display, for example 1234567 shows
            // as "999999". The value in the model is left as it is.
            if (int.Parse(itemChild.textList[1].text) > 999999)
            {
                itemChild.textList[1].text = "999999";
            }
        }
        void SeasonInfoChange(KeyValuesUpdate kvu = null)
        {
            if (kvu != null && kvu.Values != null)
            {
                protobuf.pbFightSeasonInfo seasonInfo = kvu.Values as protobuf.pbFightSeasonInfo;
                if (seasonInfo.ticketSpecified)
                {
                    itemChild.textList[4].text = seasonInfo.ticket.GetValueOrDefault() + string.Empty;
                }
            }
            else
            {
                protobuf.pbFightSeasonInfo seasonInfo = seasonPresent.GetModel().FightSeasonInfo;
                itemChild.textList[4].text = seasonInfo.ticket.GetValueOrDefault() + string.Empty;
            }
            // Tickets are capped the same way at 99999, whichever branch filled the text.
            if (int.Parse(itemChild.textList[4].text) > 99999)
            {
                itemChild.textList[4].text = "99999";
            }
        }
    }
}
