/*
 * Plays the shield visuals for a shield effect aimed at a player and keeps that player's
 * persistent shield object in step with the shield count. Exec resolves the caster and the target,
 * then passes the data to the fight model before reading the target's shield count. A positive
 * count loads a gain projectile chosen by the effect source and creates the shield object if the
 * target has none. A count of zero destroys any shield object and plays a break effect. The effect
 * names come from the shield prop's use_effect JSON list, which is parsed once and cached per
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using fastJSON;

namespace ELMEREX
{
    //使用火把或者破盾弹道命令解析缓存。
    /// <summary>
    /// 使用火把或者破盾弹道命令解析缓存。type = 13
    /// </summary>
    public class DeShieldCommandEffect : CommandEffectBase
    {
        /// <summary>
        /// Parsed list of effect names. Index 0 is the persistent shield, indexes 2 and 3 are the
        /// break effects, and indexes 4 and 5 are the gain projectiles for the normal/walk and
        /// attack sources.
        /// </summary>
        List<object> shieldEffName;
        bool _normalBreak = false;
        Quaternion allObjRotation;
        Player OppPlayer;
        public DeShieldCommandEffect(CommandEffType type) : base(type)
        {
            
        }
        public bool NormalBreak
        {
            get
            {
                return _normalBreak;
            }
            set {
                _normalBreak = value;
            }
        }

        public override void Exec(protobuf.pbFightEffect data)
        {
            // GetValueOrDefault turns a missing id into 0. The rotation is computed only when a
            // target player is found.
            player = BattleManager.Instance.CurrentBattle.GetPlayer(data.user_id.GetValueOrDefault());
            OppPlayer = BattleManager.Instance.CurrentBattle.GetPlayer(data.target_id.GetValueOrDefault());
            if (OppPlayer != null)
                allObjRotation = GetObjectRotation(OppPlayer);

            FightPresent fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>(PlayMode.Fight);
            FightModel fightModel = fightPresent.GetModel();
            // The model is updated before the shield count is read below.
            fightModel.OnChange(data);

            // Parsed on the first Exec and reused by later calls and by CreateShieldCallBack,
            // which reads index 0.
            if (shieldEffName == null)
                shieldEffName = JSON.Parse(Data.Props[(int)PropType.Sheild].use_effect) as List<object>;

            if (data.target_id.HasValue)
            {
                if ( OppPlayer.RoleData.shield.Value > 0)//玩家非第一次拿受到弹道的影响，拿盾。第一次拿盾弹道消失关闭，不播特效不创建盾
                {
                    GameObject normal = null;
                    // Normal and Walk sources use entry 4 with the target's facing. Attack uses
                    // entry 5, turned from the target's layer axis toward the caster's. Any other
                    // source finishes here without visuals and without creating a shield.
                    if (eSource == EffectSource.Normal || eSource == EffectSource.Walk) {
                        //普通攻击的拿盾弹道
                        normal = ResourceManager.Instance.LoadGameObject("effect/" + shieldEffName[4].ToString(), shieldEffName[4].ToString());
                        normal.transform.rotation = allObjRotation;
                    }else if(eSource == EffectSource.Attack){
                        normal = ResourceManager.Instance.LoadGameObject("effect/" + shieldEffName[5].ToString(), shieldEffName[5].ToString());
                        Vector3 face1Axis = RubikMgr.Instance.RubikInstance.GetLayerAxis(OppPlayer.SquareId);
                        Vector3 face2Axis = RubikMgr.Instance.RubikInstance.GetLayerAxis(player.SquareId);
                        RubikUtils.RotateGameobject(normal,face1Axis,face2Axis);
                    }
                    else
                    {
                        isFinish = true;
                        return;
                    }

                    if (normal != null)
                    {
                        // If the target is the current acting user, the effect sits on the tower.
                        // Otherwise GetObjectPos with -0.45 moves it 0.45 against the target
                        // layer's axis direction.
                        if(fightModel._finalRubkCube.current_act_user_id.GetValueOrDefault() == OppPlayer.NetViewId)
                        {
                            normal.transform.position = OppPlayer.Tower.transform.position;
                        }
                        else
                        {
                            normal.transform.position = GetObjectPos(OppPlayer, OppPlayer.Tower.transform.position, -0.45f);
                        }                      
                    }

                    // The shield is created only when none exists, so repeated gains do not stack
                    // shield objects.
                    if (OppPlayer.Shield == null) {
                        CreateShieldCallBack();
                    }

                }
                else if (OppPlayer.RoleData.shield.Value == 0)
                {//玩家第一次拿受到弹道的影响，拿盾。
                    // A count of zero means the persistent object is destroyed and the reference
                    // cleared before the break effect is loaded.
                    if (OppPlayer.Shield != null)
                    {
                        ResourceManager.Instance.DestroyGameObject(OppPlayer.Shield);
                    }
                    OppPlayer.Shield = null;
                    GameObject first = null;
                    // Attack and Walk sources use break entry 2. Every other source uses entry 3.
                    if (eSource == EffectSource.Attack || eSource == EffectSource.Walk)
                    {
                        //一次碎盾弹道创建，玩家受到影响。效果初始状态播放碎盾动画
                        first = ResourceManager.Instance.LoadGameObject("effect/" + shieldEffName[2].ToString(), shieldEffName[2].ToString());
                    }
                    else
                    {
                        //一次碎盾弹道创建，玩家受到影响。效果初始状态播放碎盾动画
                        first = ResourceManager.Instance.LoadGameObject("effect/" + shieldEffName[3].ToString(), shieldEffName[3].ToString());
                    }
                    
                    if (fightModel._finalRubkCube.current_act_user_id.GetValueOrDefault() == OppPlayer.NetViewId)
                    {
                        first.transform.position = OppPlayer.Tower.transform.position;
                    } else
                    {
                        first.transform.position = GetObjectPos(OppPlayer, OppPlayer.Tower.transform.position, -0.45f);
                    }
                    first.transform.rotation = allObjRotation;


                }
            }
            isFinish = true;
        }

        /// <summary>
        /// Loads entry 0 as the persistent shield on the target's tower and stores it on the
        /// player. Later Exec calls test and destroy that stored object.
        /// </summary>
        void CreateShieldCallBack(object o = null)
        {
            if(OppPlayer == null)
            {
                isFinish = true;
                return;
            }
            string shieldName = shieldEffName[0].ToString();
            GameObject shield = ResourceManager.Instance.LoadGameObject("effect/" + shieldName, shieldName);
            shield.transform.rotation = GetObjectRotation(OppPlayer);
            shield.transform.position = OppPlayer.Tower.transform.position;
            OppPlayer.Shield = shield;
        }

        /// <summary>
        /// Maps the player's layer axis to a fixed orientation. Left and back layers get set Euler
        /// rotations, and any other axis, up included, keeps identity.
        /// </summary>
        public Quaternion GetObjectRotation(Player p)
        {
            Quaternion rotation = Quaternion.identity;
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayer(p.SquareId).Axis;
            if (layerAxis == Vector3.left)//left layer
            {
                rotation = Quaternion.Euler(new Vector3(90f, 0, 90f));
            }
            else if (layerAxis == Vector3.back)//back layer
            {
                rotation = Quaternion.Euler(new Vector3(-180,-90,90));
            }
            return rotation;
        }
        /// <summary>
        /// Shifts pos along one world axis by offset, chosen by the layer axis. With offset -0.45
        /// on a left layer, x grows by 0.45. Axes other than left, back and up return pos
        /// unchanged.
        /// </summary>
        public Vector3 GetObjectPos(Player p,Vector3 pos,float offset)
        {
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayer(p.SquareId).Axis;
            if (layerAxis == Vector3.left)
            {
                pos = new Vector3(pos.x - offset,pos.y, pos.z);
            }
            else if (layerAxis == Vector3.back)
            {
                pos = new Vector3(pos.x, pos.y, pos.z - offset);
            }
            else if (layerAxis == Vector3.up)
            {
                pos = new Vector3(pos.x, pos.y + offset, pos.z);
            }
            return pos;
        }        

    }

}
