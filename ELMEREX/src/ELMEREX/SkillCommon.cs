/*
 * Plays a Skill handed in through SetData as a fight effect. Setting IsStart, or calling
 * StartEffect, runs Logic, which starts the skill through SkillManager. Update reports completion
 * once the skill ends, or straight away when no skill was set.
 */
using UnityEngine;
using DG.Tweening;
using protobuf;

namespace ELMEREX
{
    public class SkillCommon : EffectBase
    {
        Skill skill;
        public SkillCommon(protobuf.pbFightEffect fe) : base(fe)
        {
            
        }

        public override bool IsStart
        {
            get
            {
                return base.IsStart;
            }

            set
            {
                // Logic runs on every assignment, whether true or false.
                base.IsStart = value;
                Logic();
            }
        }

        public override bool Update(float delta)
        {
            if (!IsStart)
            {
                //未开始播放
                return false;
            }

            // Without a skill, the effect completes on its first update after starting.
            if (skill == null)
            {
                Dispose();
                return true;
            }
            
            if (skill.CheckSkillEnd())
            {
                Dispose();
                return true;
            }

            return false;
        }

        public override void StartEffect()
        {
            base.StartEffect();
            Logic();
        }

        public override void Logic()
        {
            if(skill != null)
            {
                SkillManager.Instance.StartSkill(skill);
            }
        }

        public override void SetData(params object[] objs)
        {
            if (objs == null)
            {
                return;
            }
            // If objs[0] is not a Skill, skill stays null.
            skill = objs[0] as Skill;
        }
    }
}
