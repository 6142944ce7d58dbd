/*
 * Acts as a thin front for the friend and chat features. Most methods forward straight to
 * FriendModel's request methods. A few public fields hold UI state between calls: searchId is
 * written by OpenUserInformation and read by SearchUser, and _chatingId feeds GetChatingUserInfo.
 * The refresh methods touch the friend or chatlist view only when it exists and is not hidden. The
 * exception is RefreshCurrentShow, which requires the friend view to exist.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class FriendPresent : Presenter
    {
        /// <summary>
        /// The user id that SearchUser sends to UserPresent. OpenUserInformation overwrites it.
        /// </summary>
        public int searchId = 0;
        /// <summary>
        /// The single id that GetChatingUserInfo queries.
        /// </summary>
        public int _chatingId = 0;
        public bool _listToChat = false;
        public bool _searchToInfo = false;
        public override bool Open()
        {
            return true;
        }

        public FriendModel GetModel()
        {
            return model as FriendModel;
        }

        /// <summary>
        /// Skipped when the friend view is missing or hidden, so no list refresh happens in the
        /// background.
        /// </summary>
        public void RefreshFriendList()
        {
            BaseView bv = GetView("friend");
            if (bv != null && bv.IsHide == false)
            {
                (bv as FriendView).RefreshLoopSR();
                (bv as FriendView).CheckChatBtnRedPoint();
            }
        }

        public void FriendCheckChatBtnRedPoint()
        {
            BaseView bv = GetView("friend");
            if (bv != null && bv.IsHide == false)
            {
                (bv as FriendView).CheckChatBtnRedPoint();
            }
        }

        /// <summary>
        /// 请求更新聊天信息
        /// </summary>
        public void GetNewChat()
        {
            (model as FriendModel).C2S_GetNewMessage();
        }
        /// <summary>
        /// 请求获取关注数据
        /// </summary>
        public void GetAllFollowUser()
        {
            (model as FriendModel).C2S_FollowUserChange(true);
        }

        /// <summary>
        /// The argument is ignored; every call requests the follow-change update.
        /// </summary>
        public void RefreshAllFollowUserData(object o)
        {
            (model as FriendModel).C2S_FollowUserChangeUpdate();
        }

        /// <summary>
        /// 请求获取被关注数据
        /// </summary>
        public void GetAllBeFollowUser()
        {
            (model as FriendModel).C2S_BeFollowedUserChange();
        }
        /// <summary>
        /// 请求搜索id对应数据
        /// </summary>
        public void SearchUser()
        {
            // Searches for whatever searchId currently holds, so callers must set it first.
            var userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            userPresent.SearchUser(searchId);
        }
        /// <summary>
        /// 请求关注
        /// </summary>
        public void FollowUser(int id)
        {
            (model as FriendModel).C2S_FollowUser(id);
        }
        /// <summary>
        /// 请求取消关注
        /// </summary>
        public void UnFollowUser(int id)
        {
            (model as FriendModel).C2S_UnFollowUser(id);
        }

        /// <summary>
        /// Calls the view without a null check, so the friend view must already exist.
        /// </summary>
        public void RefreshCurrentShow()
        {
            var fView = GetView("friend") as FriendView;
            fView.RefreshCurrentShow();
        }

        /// <summary>
        /// Stores the id in searchId before opening anything. Another user's id opens the
        /// otherinformation view. The player's own id opens the information view through the
        /// popmenu presenter instead.
        /// </summary>
        public void OpenUserInformation(int id)
        {
            searchId = id;
            var uspresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            if (uspresent.GetModel().userInfo.id != id)
            {
                OpenView("otherinformation");
            }
            else
            {
                var pop = PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu");
                //打开查看自己id的个人信息
                pop.OpenView("information");
            }

        }

        /// <summary>
        /// 请求查询正在聊天的用户信息
        /// </summary>
        public void GetChatingUserInfo()
        {
            // The model's query takes a list, so the single chatting id is wrapped in a
            // one-element list.
            var lists = new List<int>();
            lists.Add(_chatingId);
            (model as FriendModel).C2S_ChatUserQuery(lists);
        }
        /// <summary>
        /// 请求查询指定用户信息
        /// </summary>
        public void GetChatUserInfo(List<int> ids)
        {
            (model as FriendModel).C2S_ChatUserQuery(ids);
        }
        /// <summary>
        /// 请求查询所有聊天用户信息
        /// </summary>
        public void GetAllChatUserInfo()
        {
            // The query runs only while the chatlist view is visible, and it passes null instead
            // of a list of ids.
            var fview = GetView("chatlist");
            if (fview != null && fview.IsHide == false)
            {
                (model as FriendModel).C2S_ChatUserQuery(null);
            }
        }
        /// <summary>
        /// 请求禁言指定玩家
        /// </summary>
        public void BanUser(int type, int userId)
        {
            (model as FriendModel).C2S_ChatBan(type, userId);
        }
        /// <summary>
        /// 请求拿到所有禁言玩家
        /// </summary>
        public void GetAllBanUser()
        {
            (model as FriendModel).C2S_GetChatConf();
        }
        /// <summary>
        /// 请求设置对玩家聊天的限制
        /// </summary>
        public void SetChatConf(int type)
        {
            (model as FriendModel).C2S_SetChatConf(type);
        }
    }
}
