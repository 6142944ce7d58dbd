/*
 * Applies a heal effect to the fight model. Outside skill sources, it also plays the heal prop's
 * use effect on the target's tower. Passive and active skill sources stop right after the model
 * update. Otherwise the effect is shown only when a target id is present, the target's hp is above
 * zero and the effect type is Heal.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ELMEREX
{
	/// <summary>
	/// 玩家回血效果
	/// </summary>
    public class HealCommandEffect : CommandEffectBase
    {
        public HealCommandEffect(CommandEffType type) : base(type)
        {
            
        }

        public override void Exec(protobuf.pbFightEffect data)
        {
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>(PlayMode.Fight);
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(data);
            // Skill-sourced heals finish here without loading any effect object.
            if(eSource == EffectSource.PassiveSkill || eSource == EffectSource.ActiveSkill) {
                isFinish = true;
                return;
            }//除技能需要
            // GetValueOrDefault gives 0 for a missing id. The result is used only inside the
            // HasValue check below.
            player = BattleManager.Instance.CurrentBattle.GetPlayer(data.target_id.GetValueOrDefault());
            if (data.target_id.HasValue)
            {
                if (player.RoleData.hp.Value > 0)
                {
                    if (data.type.GetValueOrDefault() == (int)CommandEffType.Heal)
                    {
                        string effectName = Data.Props[(int)PropType.Heal].use_effect;
                        GameObject shield = ResourceManager.Instance.LoadGameObject("effect/" + effectName, effectName);
                        CubeMono mono = player.Tower.GetComponentInParent<CubeMono>();
                        shield.transform.position = player.Tower.transform.position;
                        RubikUtils.RotateGameobject(shield, RubikMgr.Instance.RubikInstance.GetLayer(player.SquareId).Axis);
                        shield.transform.rotation = GetObjectRotation(player);
                    }
                }
            }
            isFinish = true;
        }
        
        /// <summary>
        /// Same mapping as the shield rotation, except that the left layer uses -90 instead of 90
        /// for the first Euler angle. Up and other axes keep identity.
        /// </summary>
        public Quaternion GetObjectRotation(Player p)
        {
            Quaternion rotation = Quaternion.identity;
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayer(p.SquareId).Axis;
            if (layerAxis == Vector3.left)//left layer
            {
                rotation = Quaternion.Euler(new Vector3(-90f, 0, 90f));
            }
            else if (layerAxis == Vector3.back)//back layer
            {
                rotation = Quaternion.Euler(new Vector3(-180, -90, 90));
            }
            return rotation;
        }
    }
}
