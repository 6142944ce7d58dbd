/*
 * Draws one friend row of the room's invite list from RoomPresent.Friends and keeps its buttons in
 * step with the friend's online, battle and invite state. ScrollCellIndex binds the row to a
 * friend and draws it. OnClick sends an invite and subscribes OnInviteEnd to that friend's state
 * change, and InitState redraws the status objects after each of these.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RoomFriendItem : MonoBehaviour
    {
        public ItemChildren Child;
        RoomPresent _pre;
        UserModel _um;
        RoomFriendData _data;
        /// <summary>
        /// Rows are reused for different indexes, so presenters are cached on first bind and _data
        /// is replaced on every call.
        /// </summary>
        private void ScrollCellIndex(int idx)
        {
            if (_pre == null)
            {
                _pre = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            }

            if (_um == null)
            {
                var pres = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                _um = pres.GetModel();
            }
            
            _data = _pre.Friends[idx];
            Child.textList[0].text = _data.FUser.lv + string.Empty;
            Child.textList[1].text = _data.FUser.nickname;
            
            var lvd = Data.GetCurrentLv(_data.FUser.season_score.GetValueOrDefault());
            // Comparing sprite names avoids reloading the rank icon when a rebound row keeps the
            // same rank.
            if (Child.imgList[0].overrideSprite.name != lvd.ico)
            {
                Child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", lvd.ico);
            }
            
            config_player player = null;
            // Each sprite is replaced only when its config is found. Otherwise the row keeps
            // whatever sprite it showed before.
            if (Data.Players.TryGetValue(_data.FUser.player_id.GetValueOrDefault(), out player))
            {
                Child.imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", player.small_photo);
            }
            config_tower tower = null;
            if (Data.Towers.TryGetValue(_data.FUser.tower_id.GetValueOrDefault(), out tower))
            {
                Child.imgList[2].sprite = ResourceManager.Instance.LoadSprite("ui/common", tower.small_photo);
            }

            config_fight_dice dice = null;
            if (Data.Fight_dices.TryGetValue(_data.FUser.dice.GetValueOrDefault(), out dice))
            {
                Child.imgList[3].sprite = ResourceManager.Instance.LoadSprite("ui/common", dice.small_photo);
            }
            
            InitState();
        }

        /// <summary>
        /// A reused row may now be bound to another friend, so notifications for any other data
        /// object are ignored.
        /// </summary>
        void OnInviteEnd(RoomFriendData data)
        {
            if (_data == null)
            {
                return;
            }
            if (data != _data)
            {
                return;
            }
            
            _data.IsInvited = false;
            InitState();
        }
        /// <summary>
        /// _data is set only by ScrollCellIndex, which also sets _pre, so the null check keeps _pre
        /// from being used before binding. With 3 or more entries in update_list, the row shows tip
        /// room_40 and sends nothing.
        /// </summary>
        public void OnClick()
        {
            if (_data == null || _data.IsInvited == true)
            {
                return;
            }

            var m = _pre.GetModel<RoomModel>();
            if (m.Room.match_role_change.update_list.Count >= 3)
            {
                var pres = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                var tp = new TipsParam()
                {
                    Key = "room_40",
                    Type = TipsType.Default,
                };
                pres.ShowTip(tp);
                return;
            }
            
            _data.Invite();
            // Assignment replaces any earlier handler on this friend data, so only the row that
            // sent the latest invite is notified.
            _data.OnStateChange = OnInviteEnd;
            InitState();
        }

        /// <summary>
        /// All status objects are hidden first, and a null entry stops the method before anything
        /// is shown. Indexes 0 to 4 must exist.
        /// </summary>
        public void InitState()
        {
            for (int i = 0; i < Child.objList.Length; i++)
            {
                if (Child.objList[i] == null)
                {
                    return;
                }
                Child.objList[i].SetActive(false);
            }
            
            // Only online_state 1 shows a status. An offline friend, or a missing user, leaves
            // every object hidden.
            if (_data.FUser != null && _data.FUser.online_state == 1)
            {
                switch (_data.FUser.battle_state)
                {
                        // Idle friend: object 3 shows when already invited, otherwise object 0
                        // (the invite button) shows; object 2 shows in both cases.
                        case 0:
                            if (_data.IsInvited == true)
                            {
                                Child.objList[3].SetActive(true);    
                            }
                            else
                            {
                                Child.objList[0].SetActive(true);
                            }
                            Child.objList[2].SetActive(true);
                            break;
                        case 1:
                            Child.objList[4].SetActive(true);
                            break;
                        // In battle: object 1 shows, with a text key chosen by battle_type 1 to 4
                        // and room_state_1 for any other value.
                        case 2:
                            Child.objList[1].SetActive(true);
                            if (_data.FUser.battle_type == 1)
                            {
                                Child.objList[1].GetComponentInChildren<Text>().SetText("friend_6");    
                            }
                            else if (_data.FUser.battle_type == 2)
                            {
                                Child.objList[1].GetComponentInChildren<Text>().SetText("friend_7");    
                            }
                            else if (_data.FUser.battle_type == 3)
                            {
                                Child.objList[1].GetComponentInChildren<Text>().SetText("friend_8");    
                            }
                            else if (_data.FUser.battle_type == 4)
                            {
                                Child.objList[1].GetComponentInChildren<Text>().SetText("friend_9");    
                            }
                            else
                            {
                                Child.objList[1].GetComponentInChildren<Text>().SetText("room_state_1");
                            }
                            break;
                }
            }
            else
            {
            }
        }
    }
}
