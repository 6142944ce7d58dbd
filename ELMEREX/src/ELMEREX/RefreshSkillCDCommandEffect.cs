/*
 * Refreshes one player's passive skill cooldown display, with args[1] as the skill index and
 * user_id locating the player's item in the normal fight view. If the view or the item is missing,
 * nothing is shown, but the command still finishes.
 */
using protobuf;

namespace ELMEREX
{
    public class RefreshSkillCDCommandEffect : CommandEffectBase
    {
        public RefreshSkillCDCommandEffect(CommandEffType type) : base(type)
        {

        }

        public override void Exec(pbFightEffect data)
        {
            int skillIdx = data.args[1];
            FightPresent fpresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightView fightView = fpresent.GetView("fight") as FightView;
            if (fightView != null)
            {
                PlayerItem item = fightView.GetPlayerItem(data.user_id);
                if (item != null)
                    item.RefreshPassiveCD(skillIdx);
            }
            isFinish = true;
        }
    }
}
