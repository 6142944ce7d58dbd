/*
 * Applies the props a skill grants. SetData stores the effect list passed in, and Logic gives that
 * list to a reward handler taken from the battle as a skill source, then reports each entry to the
 * fight model.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class SkillAddProp : EffectBase
    {
        private List<protobuf.pbFightEffect> data;
        public SkillAddProp(protobuf.pbFightEffect pb):base(pb)
        {

        }

        public override void SetData(params object[] objs)
        {
            // objs[0] must be a List<pbFightEffect>; anything else leaves data null, and Logic
            // then returns at once.
            data = objs[0] as List<protobuf.pbFightEffect>;
        }

        public override void Logic()
        {
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            if (data == null || data.Count == 0)
            {
                return;
            }
            List<pbFightEffect> effect_list = data;
            RewardHandler handler = battle.RHandler.Get();
            handler.Init(effect_list, SourceType.Skill);
            
            //一切骚操作的for the UI
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fightPresent.GetModel();
            // Each granted entry is reported to the model separately, in list order.
            for (int i = 0; i < data.Count; i++)
            {
                fightModel.OnChange(data[i]);
            }
        }
    }
}
