/*
 * Shows the fight bulletin board from BulletinBoadrdModel. Each board entry fills one cloned item
 * slot, and each user in that entry fills one child row with a nickname, a fight-level icon and,
 * for the hot user, a formatted highlight value. Items are renamed to the fight id and rows to the
 * user id, and the click handlers parse those names back to open a user's profile or to ask the
 * fight model to observe that fight. The refresh button only sends a list request, while Refresh
 * re-runs Init to redraw from the model.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class BulletinBoadrdView : BaseView
    {
        private Presenter _present;
        BulletinRoot _root;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre;
            _root = root as BulletinRoot;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(_root.objs[0], OnBack);
            RigisterButtonObjectEvent(_root.objs[1], OnRefresh);
        }

        void OnViewOpen(BaseView v)
        {
            Init();

        }

        void OnViewClose(BaseView v)
        {
        }

        /// <summary>
        /// The row's name holds the user id written in Init. A name that does not parse as an int
        /// is ignored.
        /// </summary>
        void ShowPlayerInfo(GameObject g)
        {
            int id = 0;
            if (Int32.TryParse(g.name, out id))
            {
                FriendPresent presenter = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
                presenter.OpenUserInformation(id);
            }


        }

        void Init()
        {

            // A null slot 1 marks the first open. Slots 1 onward are then cloned from slot 0 under
            // the same parent and placed at Pos[i-1], so Pos needs one entry fewer than
            // allItemChildren. Later opens reuse the clones.
            if (_root.allItemChildren[1] == null)
            {
                for (int i = 1; i < _root.allItemChildren.Length; i++)
                {
                    _root.allItemChildren[i] = UnityEngine.Object.Instantiate(_root.allItemChildren[0]);
                    _root.allItemChildren[i].transform.SetParent(_root.allItemChildren[0].transform.parent, false);
                    _root.allItemChildren[i].transform.localScale = Vector3.one;
                    _root.allItemChildren[i].transform.position = _root.Pos[i - 1].position;
                }
            }

            // Every slot is hidden first so that slots left over from a longer previous list do
            // not stay visible.
            for (int i = 0; i < _root.allItemChildren.Length; i++)
            {
                _root.allItemChildren[i].gameObject.SetActive(false);
            }

            BulletinBoadrdModel bulletinBoadrdModel = _present.GetModel<BulletinBoadrdModel>();
            for (int i = 0; i < bulletinBoadrdModel.BoardData.list.Count; i++)
            {
                // Entries beyond the number of slots are dropped. For example, 12 entries with 10
                // slots shows only the first 10.
                if (i >= _root.allItemChildren.Length)
                {
                    continue;
                }
                protobuf.pbFightBoard teamInfo = bulletinBoadrdModel.BoardData.list[i];

                var item = _root.allItemChildren[i];
                item.gameObject.SetActive(true);
                // All child rows are hidden, and only those with a matching user below are shown
                // again, so child j always serves user j.
                for (int j = 0; j < item.children.Length; j++)
                {
                    item.children[j].gameObject.SetActive(false);
                }

                item.name = teamInfo.fight_id + "";
                // Registered on every Init. OnClickOb parses the fight id from the name of this
                // button's parent.
                RigisterButtonObjectEvent(item.objList[0], OnClickOb);
                for (int j = 0; j < teamInfo.user_list.Count; j++)
                {
                    var childItem = item.children[j];
                    childItem.gameObject.SetActive(true);
                    childItem.name = teamInfo.user_list[j].user_id + "";
                    RigisterButtonObjectEvent(childItem.gameObject, ShowPlayerInfo);
                    childItem.textList[0].text = teamInfo.user_list[j].nickname;
                    config_fight_level con = null;
                    if (Data.Fight_levels.TryGetValue(teamInfo.user_list[j].fight_level.GetValueOrDefault(), out con))
                    {
                        childItem.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", con.ico);
                    }
                    childItem.objList[0].SetActive(false);
                    if (teamInfo.user_list[j].user_id == teamInfo.hot_user_id)
                    {
                        childItem.objList[0].SetActive(true);
                        // For hot_type 2 the value is looked up as a fight level and that level's
                        // description is shown. Other hot types format the value through the
                        // billboard_ key for that type.
                        if (teamInfo.hot_type == 2)
                        {
                            config_fight_level con1 = null;
                            if (Data.Fight_levels.TryGetValue(teamInfo.value.Value, out con1))
                            {
                                Extension.SetText(childItem.textList[1], con1.ico_des);
                            }
                        }
                        else
                        {
                            // Values are shortened by size. Below 1000 the value is shown as is.
                            // Below 10000 it is shown as thousands with the billboard_11 suffix
                            // and a plus, so 4500 gives 4. Anything larger is shown as
                            // ten-thousands with the billboard_12 suffix, so 23456 gives 2, and
                            // the quotient is capped at 100000.
                            if (teamInfo.value < 1000)
                            {
                                Extension.Format(childItem.textList[1], "billboard_" + teamInfo.hot_type, teamInfo.value);
                            }
                            else if (teamInfo.value < 10000)
                            {
                                var value = teamInfo.value.Value / 1000 + Data.GetLanguageValue("billboard_11") + "+";
                                Extension.Format(childItem.textList[1], "billboard_" + teamInfo.hot_type, value);
                            }
                            else
                            {
                                var re = teamInfo.value.Value / 10000;
                                if (re > 100000)
                                {
                                    re = 100000;
                                }
                                var value = re + Data.GetLanguageValue("billboard_12") + "+";
                                Extension.Format(childItem.textList[1], "billboard_" + teamInfo.hot_type, value);
                            }
                        }
                    }

                }
            }

        }

        void OnClickOb(GameObject g)
        {
            long id = 0;
            // The fight id was written into the item's name in Init, so the clicked object's
            // parent must be that item. A name that fails to parse does nothing.
            if (long.TryParse(g.transform.parent.name, out id))
            {
                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel fightModel = fightPresent.GetModel();
                // Sends the observe request for that fight id and closes the board right after
                // sending it.
                fightModel.C2S_ObserverFight((ulong)id, 2);
                Close();
            }
        }

        public void Refresh()
        {
            Init();
        }
        /// <summary>
        /// Only requests a fresh list. The board is redrawn when Refresh runs, which calls Init
        /// again.
        /// </summary>
        void OnRefresh(GameObject g)
        {
            BulletinBoadrdModel bulletinBoadrdModel = _present.GetModel<BulletinBoadrdModel>();
            bulletinBoadrdModel.C2S_GetBulletinBoardList();
        }

        void OnBack(GameObject g)
        {
            Close();
        }
    }
}
