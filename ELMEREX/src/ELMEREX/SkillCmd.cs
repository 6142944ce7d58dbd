/*
 * Skill command. Execute sends a fight command that carries only its command id, with no user id.
 * HandleUpdateData plays the returned effect list as a normal effect source.
 */
namespace ELMEREX
{
    using protobuf;
    using TinyNet;
    using UnityEngine;

    public class SkillCmd : FightCommand
    {
        public SkillCmd(int cid) : base(cid)
        {
        }

        public override void Execute()
        {
            //把包发出去 
            var writer = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd info = new pbFightCmd();
            // Unlike the other commands in this set, user_id is left unset here.
            info.act = cid;
            ProtoBuf.Serializer.Serialize(writer.BaseStream, info);
            GameNetManager.EndSend(ClientType.Fight);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            CommandEffectMgr.Instance.ExecCommandEffect(data.fight_cmd.effect_list.list, true, false,
                EffectSource.Normal);
        }
    }
}
