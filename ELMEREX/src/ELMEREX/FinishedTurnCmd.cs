/*
 * Ends the local player's action by sending a command with only act and user id. No checks run
 * beyond the base CanExecute, which always returns true. The server's reply shows nothing here.
 */
using ProtoBuf;
using protobuf;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ELMEREX;

namespace ELMEREX
{
	/// <summary>
	/// 行动结束
	/// </summary>
	public class FinishedTurnCmd : FightCommand
    {
        public FinishedTurnCmd(int id) : base(id)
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
            // A reply with another act returns early, and an ActEnd reply needs no display.
            if (data.fight_cmd.act.GetValueOrDefault() != FightCmdDefine.ActEnd)
            {
                return;
            }
        }
    }
}
