/*
 * Splits one attack command into four effect groups played in turn. The first holds the effects
 * before the first hit, the second a tower-fire effect carrying the projectile skill, the third
 * the hits on cubes or players, and the fourth whatever is left. Parse empties the command's
 * effect list into allFightEffect in that order, works out the aim point and fire index from the
 * last hit, builds the fire script and projectile skill, and calls NextEffectList. Update ticks
 * allEffect until every entry is complete and then clears it. Once allEffect is empty it disposes
 * when CheckHaveNextEffect reports nothing more, or otherwise calls NextEffectList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class AttackEffect : FightEffectBase
    {
        /// <summary>
        /// Created in Parse and disposed with this effect.
        /// </summary>
        FireBase fireParamScript;
        bool _fire = false;
        bool _finish = false;
        Player oppPlayers;
        /// <summary>
        /// The last cube hit seen by Parse.
        /// </summary>
        Cube oppCubes;
        /// <summary>
        /// Aim point from the last hit: the hit face's surface position for a cube, or the tower
        /// position for a player.
        /// </summary>
        Vector3 targetPos;
        /// <summary>
        /// The index of the last hit cube within the attacker's layer.
        /// </summary>
        int faceIndex;

        /// <summary>
        /// 火球参数组件
        /// </summary>
        public FireBase FireParamScipt { get
            {
                return fireParamScript;
            }
        }

        public bool Finish { get { return _finish; } }

        public override void Init(string name, protobuf.pbFightCmd cmd, bool _parse=true)
        {
            base.Init(name, cmd, _parse);
            _fire = true;
        }

        public override void Update(float delta)
        {
            if(allEffect.Count > 0)
            {
                // _finish ends up true only if every entry reports complete after its update in
                // this call.
                _finish = true;
                for(int i = 0; i < allEffect.Count; i++)
                {
                    allEffect[i].Update(delta);
                    if (!allEffect[i].IsComplete)
                        _finish = false;
                }

                if(_finish)
                {
                    allEffect.Clear();
                }
            }
            else
            {
                if (!CheckHaveNextEffect())
                {
                    Dispose();
                    return;
                }
                NextEffectList();
            }
        }

        /// <summary>
        /// 解析数据   解析后一段为触发效果的动作
        /// </summary>
        public override void Parse()
        {
            // Step one: entries are removed from the front until the first TraverseBoom, ReduceHp,
            // AddShield or ChangeShield. With none of these present, the whole list goes into the
            // first group.
            var effectList = fightEffectCmd.effect_list.list;      
            var fireEffect = new List<EffectBase>();

            int i = 0;
            while(i < effectList.Count)
            {
                if (effectList[i].type == (int)FightEffType.TraverseBoom 
                    || effectList[i].type == (int)FightEffType.ReduceHp 
                    || effectList[i].type == (int)FightEffType.AddShield
                    || effectList[i].type == (int)FightEffType.ChangeShield)
                {
                    break;
                }
                fireEffect.Add(HandleCmd(effectList[i],null));
                effectList.RemoveAt(i);
            }

            allFightEffect.Add(fireEffect);

            Layer layer = RubikMgr.Instance.RubikInstance.GetLayer(player.TowerToward );

            // Default fire index, kept when no hit entry below changes it.
            int hitIndex = 8;

            fireEffect = new List<EffectBase>();
            // A locally built entry with type -1; HandleCmd turns it into the second group's
            // effect, which later receives the projectile skill through SetData.
            var fireTower = new protobuf.pbFightEffect();
            fireTower.type = -1;
            var hittower = HandleCmd(fireTower,null);
            fireEffect.Add(hittower);
            allFightEffect.Add(fireEffect);

            Player mySelf = BattleManager.Instance.CurrentBattle.LocalPlayer as Player;
            fireEffect = new List<EffectBase>();

            // Step three: TraverseBoom, ReduceHp and AddShield entries anywhere in the list form
            // the third group, while ChangeShield stays for the last. Each hit overwrites
            // targetPos and hitIndex, so the last hit in list order decides the aim.
            i = 0;
            while (i < effectList.Count)
            {
                //是cube
                if (effectList[i].type == (int)FightEffType.TraverseBoom)
                {
                    fireEffect.Add(HandleCmd(effectList[i], null));
                    Cube oppCube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(effectList[i].args[0]);
                    oppCubes = oppCube;
                    faceIndex = layer.GetCubeIndex(oppCube._cubeMono);
                    // The fire index is read from a table keyed by the local player's square, the
                    // attacker's square, the layer type and the cube's face index.
                    hitIndex = RubikDefine.Fire_StandSquareToLocalFace[mySelf.SquareId][player.SquareId][layer.Type, faceIndex];
                    Face face = layer.GetFace(faceIndex);
                    targetPos = face.ItemSurfacePos;
                    effectList.RemoveAt(i);
                } 
                else if(effectList[i].type == (int)FightEffType.ReduceHp || effectList[i].type == (int)FightEffType.AddShield)
                {
                    fireEffect.Add(HandleCmd(effectList[i], null));
                    Player oppPlayer = BattleManager.Instance.CurrentBattle.GetPlayer(effectList[i].target_id.Value);
                    oppPlayers = oppPlayer;
                    targetPos = oppPlayer.Tower.transform.position;
                    // Player hits reset the index to 8 and aim at the tower.
                    hitIndex = 8;
                    effectList.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }

            allFightEffect.Add(fireEffect);

            //create new particle
            config_tower towerConfig = Data.Towers[player.TowerId];
            // fire_point is in tower-local space, and TransformPoint gives its world position.
            Vector3 firePoint = new Vector3(towerConfig.fire_point[0], towerConfig.fire_point[1], towerConfig.fire_point[2]);
            Vector3 firePos = player.Tower.transform.TransformPoint(firePoint);
            string effectName = towerConfig.attack_effect;
            GameObject particlePrefab = ResourceManager.Instance.LoadGameObject("Effect/" + effectName, effectName);
            // The fire package as AttackCmd picks it: a random one for the front face (8), else the
            // first, and "2_0" when the tower lists none.
            string firePackage = towerConfig.fireId.Length == 0 ? "2_0" : towerConfig.fireId[hitIndex == 8 ? Random.Range(0, towerConfig.fireId.Length) : 0];
            // The script name joins the package and the hit index, for example "2_0_8" for a tower
            // with no fireId that hits a player.
            fireParamScript = RubikUtils.CreateFireScript(firePackage + "_" + hitIndex, player.SquareId, player.TowerToward, targetPos, player.Tower.transform);

            // Three targets on the player model: "attack" carries the fire script and particle
            // prefab, and two "effect" targets with sub-names "player" and "firebase" carry the
            // player.
            SkillTarget parObj = new SkillTarget(player.Model, "attack", new object[] { fireParamScript, particlePrefab });
            SkillTarget particleObj = new SkillTarget(player.Model, "effect", new object[] { player },"player");
            SkillTarget fireBaseObj = new SkillTarget(player.Model, "effect", new object[] { player }, "firebase");
            Skill skill =  SkillManager.Instance.CreateSkill(Data.Towers[player.TowerId].ballistic, player.Tower, new SkillTarget[] { parObj,particleObj,fireBaseObj } );
            skill.Name = name;
            // The projectile skill is stored in the second group's effect, so it plays only when
            // that group is reached.
            hittower.SetData(skill);
            fireEffect = new List<EffectBase>();
            // Step four: everything left keeps its order in the final group.
            i = 0;
            while (i < effectList.Count)
            {
                fireEffect.Add(HandleCmd(effectList[i], null));
                effectList.RemoveAt(i);
            }
            allFightEffect.Add(fireEffect);

            NextEffectList();
        }

        public override void Dispose()
        {
            // The fire script is disposed before the base disposal.
            if (fireParamScript != null)
            {
                fireParamScript.Dispose(true);
            }

            base.Dispose();
        }
    }

}
