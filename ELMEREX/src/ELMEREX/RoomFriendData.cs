/*
 * Wraps one followed user, identified by id, for a room invite list. The friend model is fetched
 * once at construction, and FUser searches it again on every read, so it returns null once that
 * user no longer appears with relation 3. Invite sends the room invite and sets IsInvited. It then
 * registers InviteEnd on a timer keyed "RFD_{id}". InviteEnd clears the flag and notifies
 * OnStateChange. Dispose removes that same timer, but only while FUser still resolves. CompareTo
 * sorts by online state first and then by battle state.
 */
using protobuf;
using System;
namespace ELMEREX
{
    public class RoomFriendData : IComparable<RoomFriendData>
    {
        private int? _id;
        public bool IsInvited;
        public Action<RoomFriendData> OnStateChange;
        private FriendModel _fm;

        public RoomFriendData(pbFollowUser user)
        {
            _id = user.id;
            if (_fm == null)
            {
                FriendPresent friendPresent = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
                _fm = friendPresent.GetModel();

            }
        }

        /// <summary>
        /// Linear scan of update_list that matches both relation 3 and the stored id; null when no
        /// entry matches.
        /// </summary>
        public pbFollowUser FUser { get { for (int i = 0; i < _fm.allFollowUser.update_list.Count; i++) { if (_fm.allFollowUser.update_list[i].relation == 3) { if (_fm.allFollowUser.update_list[i].id == _id) { return _fm.allFollowUser.update_list[i]; } } } return null; } }

        public void Invite()
        {
            RoomPresent roomPresent = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            RoomModel roomModel = roomPresent.GetModel<RoomModel>();
            // _id.Value is read here, so the constructor must have received a user whose id was
            // set.
            roomModel.C2S_Invite(_id.Value);
            IsInvited = true;
            TimerItem timer = TimeManager.Instance.GetTimer($"RFD_{_id}");
            // The timer name embeds the user id, which lets Dispose find and remove the same
            // timer.
            timer.RegistCallBack(5, 1, InviteEnd);
        }

        public void ClearInviteState()
        {
            IsInvited = false;
        }

        private void InviteEnd(object o)
        {
            IsInvited = false;
            if (OnStateChange != null) OnStateChange(this);
        }

        public void Dispose()
        {

            // The timer key is rebuilt from FUser.id, so the timer is not removed when the user
            // has left the relation-3 list.
            if (FUser != null)
            {
                TimeManager.Instance.RemoveTimer($"RFD_{FUser.id}");
            }
            OnStateChange = null;
            IsInvited = false;
        }

        /// <summary>
        /// Higher online_state sorts first because the comparison is negated. For example, 1
        /// against 0 gives 1.CompareTo(0) = 1, times -1 = -1, so this item comes earlier. Two users
        /// with online_state 0 compare equal. Two users with the same nonzero online_state are
        /// ordered by ascending battle_state.
        /// </summary>
        public int CompareTo(RoomFriendData other)
        {
            if (FUser.online_state != other.FUser.online_state) return FUser.online_state.GetValueOrDefault().CompareTo(other.FUser.online_state.GetValueOrDefault()) * (-1);
            if (FUser.online_state.GetValueOrDefault() == 0) return 0;
            return FUser.battle_state.GetValueOrDefault().CompareTo(other.FUser.battle_state.GetValueOrDefault());

        }
    }
}
