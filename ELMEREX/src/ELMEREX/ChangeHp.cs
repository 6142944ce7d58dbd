/*
 * Reports an HP change to the fight model. For an AddHp effect on a target whose HP is above 0, it
 * also spawns the heal prop's use effect at the target's tower and rotates it to the axis of the
 * target's layer.
 */
using protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class ChangeHp:EffectBase
    {
        public ChangeHp(pbFightEffect fe) : base(fe)
        {

        }

        public override void Logic()
        {
            //一切骚操作的for the UI
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(fightEffect);

            // Under a Rock command act only the model update happens, and no effect is spawned.
            if (cmd !=null && cmd.act == (int)CmdActEnum.Act_Rock)
            {
                return;
            }
            
            // Without a target id there is no tower to place the effect on.
            if(fightEffect.target_id == null)
            {
                return;
            }
            
            // A target at 0 HP or below gets no effect.
            if (oppPlayer.RoleData.hp.Value > 0)
            {
                if (fightEffect.type == (int)FightEffType.AddHp)
                {
                    string effName = Data.Props[(int)PropType.Heal].use_effect;
                    GameObject AddHp = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                    CubeMono tempCubeMono = oppPlayer.Tower.GetComponentInParent<CubeMono>();
                    AddHp.transform.position = oppPlayer.Tower.transform.position;
                    AddHp.transform.rotation = Quaternion.identity;
                    RubikUtils.RotateGameobject(AddHp, RubikMgr.Instance.RubikInstance.GetLayer(oppPlayer.SquareId).Axis);
                }
            }
        }
    }
}
