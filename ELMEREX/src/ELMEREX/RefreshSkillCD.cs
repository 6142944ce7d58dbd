/*
 * Refreshes a passive skill's cooldown display when the effect is constructed rather than in
 * Logic. The skill id in args[1] goes to the acting user's player item in the fight view.
 */
using protobuf;

namespace ELMEREX
{
    public class RefreshSkillCD:EffectBase
    {
        public RefreshSkillCD(pbFightEffect pb):base(pb)
        {
            int skillId = fightEffect.args[1];
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightView v = fightPresent.GetView("fight") as FightView;
            // If the fight view or that user's item is missing, nothing is refreshed.
            if (v != null)
            {
                PlayerItem p = v.GetPlayerItem(pb.user_id);
                if (p != null)
                {
                    p.RefreshPassiveCD(skillId);
                }
            }
        }

        public override void Logic()
        {
            int user_id = fightEffect.user_id.Value;
            int cd = fightEffect.args[0];
            int skillId = fightEffect.args[1];
        }
    }
}
