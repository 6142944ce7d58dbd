/*
 * Sends the command whose act is this instance's cid (FightCmdDefine.FailedLeave when created by
 * FightCmdMgr), carrying only that act and the user id. No checks run beyond the base CanExecute,
 * which always returns true. The reply shows nothing.
 */
using ProtoBuf;
using protobuf;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ELMEREX
{
	/// <summary>
	/// 认输指令
	/// </summary>
	public class FailedAndLeaveCmd : FightCommand
    {
        public FailedAndLeaveCmd(int id) : base(id)
        {
        }

        public override bool CanExecute()
        {
            return base.CanExecute();
        }

        public override void Execute()
        {
            BinaryWriter br = GameNetManager.BeginSend(FightModel.RubikAction, TinyNet.ClientType.Fight, TinyNet.PackageType.RC4);
            pbFightCmd FC = new pbFightCmd();
            FC.act = cid;
            FC.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            Serializer.Serialize(br.BaseStream, FC);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            // A reply with another act returns early, and a matching one does nothing further.
            if (data.fight_cmd.act.GetValueOrDefault() != FightCmdDefine.FailedLeave)
            {
                return;
            }
        }
    }
}
