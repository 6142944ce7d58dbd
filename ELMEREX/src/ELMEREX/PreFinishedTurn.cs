/*
 * Sends the pre-end of the local player's action as a command with only act and user id.
 * FightCmdMgr also clears the SelectItem command before sending it. No checks run beyond the base
 * CanExecute, and the reply shows nothing.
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
    /// 行动预结束
    /// </summary>
    public class PreFinishedTurn : FightCommand
	{

		
        public PreFinishedTurn(int id) : base(id)
        {
        }

        public override bool CanExecute()
        {
            return base.CanExecute();
        }

        /// <summary>
        /// 执行指令，向服务器发送
        /// </summary>
        public override void Execute()
        {
            BinaryWriter br = GameNetManager.BeginSend(FightModel.RubikAction, TinyNet.ClientType.Fight, TinyNet.PackageType.RC4);
            pbFightCmd fc = new pbFightCmd();
            fc.act = cid;
            fc.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            Serializer.Serialize(br.BaseStream, fc);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            // A reply with another act returns early, and an ActPreEnd reply needs no display.
            if (data.fight_cmd.act.GetValueOrDefault() != FightCmdDefine.ActPreEnd)
            {
                return;
            }
        }
    }
}
