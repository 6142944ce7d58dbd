/*
 * Sends an emoji choice to the server and shows emojis that arrive in updates. SetParam converts
 * objs[0] to an int, which Execute sends as the only client_params entry. HandleUpdateData reads
 * client_params[0] back and shows it on the sender's PlayerItem. It uses the fight view for Pvp,
 * Pve and Dungeon, and the observer view for Observer battles; Guide battles show nothing.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using protobuf;
using System;

namespace ELMEREX
{
    public class EmojiCmd : FightCommand
    {
        private int _param;
        public EmojiCmd(int id) : base(id)
        {
        }

        public override void Execute()
        {
            BinaryWriter br = GameNetManager.BeginSend(FightModel.RubikAction, TinyNet.ClientType.Fight, TinyNet.PackageType.RC4);
            pbFightCmd fc = new pbFightCmd();
            fc.act = cid;
            fc.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            fc.client_params.Add(_param);
            Serializer.Serialize(br.BaseStream, fc);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            // Convert.ToInt32 accepts boxed numbers and numeric strings; a null argument gives 0.
            _param = Convert.ToInt32(objs[0]);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            // Updates whose act is not Emoji are ignored.
            if (data.fight_cmd.act.GetValueOrDefault() != FightCmdDefine.Emoji)
            {
                return;
            }
            if (BattleManager.battleType == BattleType.Pvp || BattleManager.battleType == BattleType.Pve || BattleManager.battleType == BattleType.Dungeon)
            {
                FightPresent fightP = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
             
                FightView fightV = fightP.GetView("fight") as FightView;

                PlayerItem pitem = fightV.GetPlayerItem(data.fight_cmd.user_id);

                // When the view has no PlayerItem for that user, nothing is shown.
                if (pitem != null)
                {
                    pitem.SetEmoji(data.fight_cmd.client_params[0]);
                }
                else
                {

                }
            }
            else if (BattleManager.battleType == BattleType.Guide)
            {

            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                ObserverFightPresent fightP = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
              
                ObserverFightView fightV = fightP.GetView("observerfight") as ObserverFightView;

                PlayerItem pitem = fightV.GetPlayerItem(data.fight_cmd.user_id);

                if (pitem != null)
                {
                    pitem.SetEmoji(data.fight_cmd.client_params[0]);
                }
                else
                {

                }

            }
        }

    }
}
