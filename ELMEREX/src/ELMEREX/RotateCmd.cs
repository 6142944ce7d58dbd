/*
 * Streams a layer rotation by a given angle. CanExecute checks that the local player still has
 * rotation uses, Execute sends the angle and layer to the fight server, and HandleUpdateData
 * replays other players' rotations. Execute writes client_params in the order angle, then
 * RotateIndex, and HandleUpdateData reads them back by that position.
 */
using System;
using System.IO;
using UnityEngine;
using protobuf;
using TinyNet;
using ProtoBuf;
using ELMEREX;

namespace ELMEREX
{
    public class RotateCmd : FightCommand
    {
        private int angle;
        private int layer;
        private bool clockwise;

        public RotateCmd(int cid) : base(cid)
        {
        }

        /// <summary>
        /// Refuses without a local player, or when the Rotation entry in the goods list has a count
        /// of 0, in which case the item is also unselected. A player with no Rotation entry at all
        /// is allowed.
        /// </summary>
        public override bool CanExecute()
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            PlayerBase localPlayer = battle.LocalPlayer;
            if (localPlayer == null) 
                return false;
            TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>(PresenterMgr.TIPS_PRESENTER);
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
            for(int i = 0;i < localPlayer.RoleData.goods_list.Count;i++ )
            {
                if(localPlayer.RoleData.goods_list[i].key.Value == (int)PropType.Rotation)
                {
                    if (localPlayer.RoleData.goods_list[i].value.Value == 0)
                    {
                        fp.UnSelectItem();
                        return false;
                    }
                    break;
                }
            }
            return true;
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
			// Convert.ToInt32 accepts any boxed numeric type, so a float angle is rounded rather
			// than rejected; layer and clockwise are plain casts and must already be int and bool.
			angle = Convert.ToInt32(objs[0]);
			layer = (int)objs[1];
            clockwise = (bool)objs[2];
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            pbFightCmd cmd = data.fight_cmd;

            int id = cmd.user_id.Value;
            // Echoes of the local user's own rotation are ignored; only other players' rotations
            // are replayed with their angle.
            if (PresenterMgr.Instance.GetPresenter<UserPresent>(PresenterMgr.USER_PRESENTER).GetUserId() == id)
            {
                return;
            }
            if (!InputMgr.Instance.CheckRotateInput(id, cmd.client_params[1]))
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException();
            }
            RubikMgr.Instance.RubikInstance.PassiveRotateAngle(cmd.square_id.Value, cmd.clock_wise.Value, cmd.client_params[0]);
        }

        public override void Execute()
        {
            BinaryWriter bw = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd cmdContent = new pbFightCmd();
            cmdContent.act = cid;
            cmdContent.square_id = layer;
            cmdContent.clock_wise = clockwise;
			cmdContent.client_params.Add(angle);
			cmdContent.client_params.Add(InputMgr.Instance.RotateIndex);
            Serializer.Serialize(bw.BaseStream, cmdContent);
            GameNetManager.EndSend(ClientType.Fight, true);
            RubikMgr.Instance.RubikInstance.HideRubikRotateEffect();
        }

        public override void ExecuteLocal()
        {
            base.ExecuteLocal();
        }
    }
}
