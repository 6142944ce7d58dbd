/*
 * Shows shield changes on the target's tower after passing the effect to the fight model. The
 * effect name is picked from a list stored as JSON in the shield prop's use_effect, indexed by
 * CreateType, according to the effect type, the command act and the target's shield value. A
 * positive shield plays an add or repair effect, and creates a lasting shield object on the player
 * if it has none. A zero shield destroys that object and plays a break effect. Rotations come from
 * GetObjectRotation, which depends on the target layer's axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class ChangeShield : EffectBase
    {
        /// <summary>
        /// Parsed on the first Logic call and reused by later calls on the same instance.
        /// </summary>
        private List<object> shieldEffName;
        private bool _normalBreak;
        Quaternion allObjRotation;

        public ChangeShield(protobuf.pbFightEffect fe) : base(fe)
        {

        }

        public bool NormalBreak
        {
            get { return _normalBreak; }
            set { _normalBreak = value; }
        }

        public override void Logic()
        {
            allObjRotation = GetObjectRotation(oppPlayer);
            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fightModel = fightPresent.GetModel();
            fightModel.OnChange(fightEffect);

            if(shieldEffName == null)
            {
                // Each entry is picked by casting a CreateType value to a list index.
                shieldEffName = fastJSON.JSON.Parse(Data.Props[(int)PropType.Sheild].use_effect) as List<object>;
            }

            if(fightEffect.target_id == null)
            {
                return;
            }
            
            if(oppPlayer.RoleData.shield.Value > 0)//此方法执行完有可能在profile里设置为0了
            {
                GameObject Shield = null;
                // AddShield plays BreakP for AddDamageAndShield or AoeXiuZhi and PromptP for
                // HitBackDamage. Any other act returns here, which also skips creating the lasting
                // shield below.
                if (fightEffect.type == (int)FightEffType.AddShield)
                {
                    string effName;

                    if (cmd != null && (cmd.act == (int)CmdActEnum.Act_AddDamageAndShield || cmd.act == (int)CmdActEnum.Act_AoeXiuZhi))
                    {
                        effName = shieldEffName[(int)CreateType.BreakP].ToString();
                        Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                        Shield.transform.rotation = allObjRotation;
                    }
                    else if (cmd != null && (cmd.act == (int)CmdActEnum.Act_HitBackDamage))
                    {
                        effName = shieldEffName[(int)CreateType.PromptP].ToString();
                        Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                        // PromptP is rotated between the target's layer axis and the acting
                        // player's layer axis instead of using the shared rotation.
                        Vector3 targetAxis = RubikMgr.Instance.RubikInstance.GetLayerAxis(oppPlayer.SquareId);
                        Vector3 myAxis = RubikMgr.Instance.RubikInstance.GetLayerAxis(myPlayer.SquareId);
                        RubikUtils.RotateGameobject(Shield, targetAxis, myAxis);
                    }
                    else
                    {
                        return;
                    }
                }
                else if(fightEffect.type == (int)FightEffType.RebornShield)
                {
                    // RebornShield plays the repair effect only when a shield object already
                    // exists.
                    if (oppPlayer.Shield != null)
                    {
                        string effName = shieldEffName[(int)CreateType.Repair].ToString();
                        Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                        Shield.transform.rotation = allObjRotation;
                    }
                }
                if(Shield!=null)
                {
                    Shield.transform.position = oppPlayer.Tower.transform.position;
                }

                // The lasting shield is created once; later calls find oppPlayer.Shield set and
                // skip this.
                if (oppPlayer.Shield == null)
                {
                    CreateShieldCallBack();
                }
            }
            else if (oppPlayer.RoleData.shield.Value == 0)
            {
                // A shield of exactly 0 removes the lasting object; a negative value falls past
                // both branches and does nothing.
                if (oppPlayer.Shield != null)
                    ResourceManager.Instance.DestroyGameObject(oppPlayer.Shield);
                oppPlayer.Shield = null;
                //profile 中为置0设置加特效
                GameObject Shield;
                // BreakN is used for AddDamageAndShield or HitBackDamage, and NBreakN otherwise,
                // including when cmd is null.
                if (cmd != null && (cmd.act == (int)CmdActEnum.Act_AddDamageAndShield || cmd.act == (int)CmdActEnum.Act_HitBackDamage))
                {
                    string effName;
                    effName = shieldEffName[(int)CreateType.BreakN].ToString();
                    Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                }
                else
                {
                    string effName;
                    effName = shieldEffName[(int)CreateType.NBreakN].ToString();
                    Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                }
                Shield.transform.position = oppPlayer.Tower.transform.position;
                Shield.transform.rotation = allObjRotation;
            }
        }

        /// <summary>
        /// The lasting shield uses the Normal entry and is kept in oppPlayer.Shield, so later
        /// effects can find and destroy it.
        /// </summary>
        void CreateShieldCallBack(object o= null)
        {
            string effName = shieldEffName[(int)CreateType.Normal].ToString();
            GameObject Shield = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
            Shield.transform.rotation = GetObjectRotation(oppPlayer);
            Shield.transform.position = oppPlayer.Tower.transform.position;
            oppPlayer.Shield = Shield;
        }

        /// <summary>
        /// Maps the layer axis of the player's square to a fixed rotation: the left axis gives
        /// Euler (90, 0, 90), the back axis (-180, -90, 90), and any other axis identity.
        /// </summary>
        public static Quaternion GetObjectRotation(Player player)
        {
            Quaternion quaternion = Quaternion.identity;
            Vector3 axix = RubikMgr.Instance.RubikInstance.GetLayer(player.SquareId).Axis;
            if (axix == Vector3.left)
            {
                quaternion = Quaternion.Euler(new Vector3(90, 0, 90));
            }
            else if (axix == Vector3.back)
            {
                quaternion = Quaternion.Euler(new Vector3(-180, -90, 90));
            }

            return quaternion;
        }
    }
}
