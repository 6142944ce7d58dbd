/*
 * Cancels a layer rotation. Execute sends the layer, direction and the input's RotateIndex to the
 * fight server, ExecuteLocal cancels at once on the client, and HandleUpdateData applies a cancel
 * coming back from the server. Both local and server paths end the current drag input before the
 * rotation is cancelled.
 */
using System.IO;
using protobuf;
using TinyNet;
using ProtoBuf;
using ELMEREX;

namespace ELMEREX
{
    public class RotateCancelCmd : FightCommand
    {
        private int layer;
        private bool clockwise;

        public RotateCancelCmd(int cid) : base(cid)
        {
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            layer = (int)objs[0];
            clockwise = (bool)objs[1];
        }

        public override void Execute()
        {
            BinaryWriter bw = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd cmdContent = new pbFightCmd();
            cmdContent.act = cid;
            cmdContent.square_id = layer;
            cmdContent.clock_wise = clockwise;
			// Written to client_params[0], the slot HandleUpdateData reads back for the
			// rotate-input check.
			cmdContent.client_params.Add(InputMgr.Instance.RotateIndex);
            Serializer.Serialize(bw.BaseStream, cmdContent);
            GameNetManager.EndSend(ClientType.Fight, true);
        }

        public override void ExecuteLocal()
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            if (InputMgr.Instance.CurrInput != null)
            {
                InputMgr.Instance.CurrInput.OnCancelDragSuccess();
            }
            RubikMgr.Instance.RubikInstance.CheckRotateException(layer);
            RubikMgr.Instance.RubikInstance.CancelRotate(layer, clockwise);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;

            if (InputMgr.Instance.CurrInput != null)
            {
                InputMgr.Instance.CurrInput.OnCancelDragSuccess();
            }
            pbFightCmd cmd = data.fight_cmd;
            // If the echoed rotate index fails the input check for that user, CheckRotateException
            // is forced. The cancel then uses the layer and direction from the server's command.
            if (!InputMgr.Instance.CheckRotateInput(cmd.user_id.Value, cmd.client_params[0]))
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException();
            }
            RubikMgr.Instance.RubikInstance.CancelRotate(cmd.square_id.Value, cmd.clock_wise.Value);
        }
    }
}
