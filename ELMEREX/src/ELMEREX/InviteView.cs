/*
 * Shows a room invitation and lets the player accept or decline it. The room id, inviter id and
 * nickname come from the RoomPresent's InviteData. Accepting asks the RoomModel to join that room.
 * Declining sends a refusal and, when the toggle in objs[2] is on, also adds the inviter to the
 * model's blacklist. Both paths close the view afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class InviteView : BaseView
    {
        RoomPresent _present;
        UIViewRoot _root;

        public InviteView() { }
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool initRes = base.Init(name, pre, root);
            _present = pre as RoomPresent;
            _root = root;
            InitOnce();
            return initRes;
        }

        void InitOnce()
        {
            ViewOpenEvent += (OnViewOpen);
            ViewCloseEvent += (OnViewClose);

            // Slot layout in the root: objs[0] declines, objs[1] accepts and objs[2] holds the
            // blacklist toggle read in Refuse.
            RigisterButtonObjectEvent(_root.objs[0], Refuse);
            RigisterButtonObjectEvent(_root.objs[1], Confirm);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {

        }

        void Confirm(GameObject g)
        {
            RoomModel model = _present.GetModel<RoomModel>();
            // room_id is read with .Value, so the invite data must carry a room id here.
            model.C2S_JoinRoom(_present.InviteData.room_id.Value);
            Close();
        }

        void Refuse(GameObject g)
        {
            Toggle noRefuse =  _root.objs[2].GetComponent<Toggle>();
            RoomModel model = _present.GetModel<RoomModel>();
            model.C2S_RefuseInvite(_present.InviteData.room_id.Value);
            if (noRefuse.isOn)
            {
                model.AddToBlackList(_present.InviteData.user_id);
            }
            Close();
        }

        void Init()
        {
            Toggle noRefuse = _root.objs[2].GetComponent<Toggle>();
            // The toggle is reset on every open, so a blacklist choice from one invite never
            // carries over to the next.
            noRefuse.isOn = false;

            _root.allItemChildren[0].textList[0].Format("room_7",_present.InviteData.nickname);
        }
    }
}
