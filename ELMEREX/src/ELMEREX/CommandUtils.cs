/*
 * Builds lists of SkillTarget entries from a batch of server fight effects, with one list each for
 * general effects, animations and attack projectiles. Each builder walks the effects in order and
 * resolves the object each one affects: a player's tower through the current battle, or a cube's
 * shown GameObject through the Rubik instance. Every object goes through TargetCheck, which merges
 * repeats, so any GameObject added this way appears at most once per list. When an object repeats,
 * the entry created first is kept. A later effect can still add to that entry only by appending to
 * the param of the returned entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 命令效果计算工具
/// </summary>
namespace ELMEREX
{
    public class CommandUtils
    {
        public CommandUtils()
        {
        }

        /// <summary>
        /// 把效果数据中的影响目标都列出来
        /// </summary>
        /// <returns></returns>
        public static List<SkillTarget> CreateAllTargetEffect(List<protobuf.pbFightEffect> eData)
        {
            // The battle is read once per call and used for every player lookup in the loop. An
            // empty eData returns an empty list.
            BattleBase battle = BattleManager.Instance.CurrentBattle;//获取现在的战斗玩家信息
            List<SkillTarget> targets = new List<SkillTarget>();

            for (int i = 0; i < eData.Count; i++)
            {
                protobuf.pbFightEffect dEffect = eData[i];

                #region 玩家tower
                // target_id.Value is read only after target_idSpecified is checked. Player moves
                // and event-prop effects are excluded here even when they name a target.
                if (dEffect.target_idSpecified == true && dEffect.target_id.Value != 0 
                    && dEffect.type.Value != (int)CommandEffType.MovePlayer 
                    && dEffect.type.Value != (int)CommandEffType.EventProp)
                {
                    Player targetInfo = battle.GetPlayer(dEffect.target_id.Value);

                    TargetCheck(targets, targetInfo.Tower);

                    if (dEffect.type.Value == (int)CommandEffType.Attack)
                    {//当效果是攻击的时候
                        TargetCheck(targets, targetInfo.Tower, "effect", null, "parent");
                    }
                }
                #endregion
                //活动道具=> 旋转
                if(dEffect.type.Value == (int)CommandEffType.CreateProp || dEffect.type.Value == (int)CommandEffType.CreateEventProp)
                {
                    // args[0] and args[1] pick the cube through GetCubeByFaceIndex. args[0] is
                    // appended to the entry's param once per such effect, even when the cube's
                    // entry already existed.
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(dEffect.args[0], dEffect.args[1]);
                    SkillTarget skillTarget = TargetCheck(targets, cube.CurrShowGO);
                    skillTarget.param.Add(dEffect.args[0]);
                }

                //汽油爆炸方块
                if (dEffect.type.Value == (int)CommandEffType.OilBoom)
                {
                    // Oil explosions name the cube directly by its id in args[0].
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(dEffect.args[0]);
                    TargetCheck(targets, cube.CurrShowGO);
                }

                //汽油升起方块
                if (dEffect.type.Value == (int)CommandEffType.OilUp
                    && dEffect.args[1] == 0)
                {
                    // Oil-rise effects add their cube only when args[1] is 0. Any other value
                    // leaves the cube out of this list.
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(dEffect.args[0]);
                    TargetCheck(targets, cube.CurrShowGO);
                }
            }

            return targets;
        }

        /// <summary>
        /// 一次命令执行的所有动画计算
        /// </summary>
        /// <param name="eData"></param>
        /// <returns></returns>
		public static List<SkillTarget> CreateAllTargetAnimate(List<protobuf.pbFightEffect> eData)
		{
			// Walks the effects like CreateAllTargetEffect, but it collects only player towers and
			// oil-explosion cubes, and names every entry "animate".
			BattleBase battle = BattleManager.Instance.CurrentBattle;//获取现在的战斗玩家信息
			List<SkillTarget> targets = new List<SkillTarget>();

            for (int i = 0; i < eData.Count; i++)
            {
                protobuf.pbFightEffect dEffect = eData[i];

                //玩家动画
                if (dEffect.target_idSpecified == true && dEffect.target_id.Value != 0
                    && dEffect.type.Value != (int)CommandEffType.MovePlayer
                    && dEffect.type.Value != (int)CommandEffType.EventProp)
                {
                    Player targetInfo = battle.GetPlayer(dEffect.target_id.Value);

                    TargetCheck(targets, targetInfo.Tower, "animate");
                }

                //小方块动画
                if (dEffect.type.Value == (int)CommandEffType.OilBoom)
                {
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(dEffect.args[0]);
                    TargetCheck(targets, cube.CurrShowGO, "animate");
                }
            }

			return targets;
		}

        /// <summary>
        /// 一次命令执行的所有攻击效果计算
        /// </summary>
        /// <returns></returns>
        public static List<SkillTarget> CreateAllTargetAttack(List<protobuf.pbFightEffect> eData)
        {
            // Only oil explosions yield attack targets. Each one carries a fire script and a
            // loaded meteor effect object as parameters.
            BattleBase battle = BattleManager.Instance.CurrentBattle;//获取现在的战斗玩家信息
            List<SkillTarget> targets = new List<SkillTarget>();

            for (int i = 0; i < eData.Count; i++)
            {
                protobuf.pbFightEffect dEffect = eData[i];

                //小方块动画
                if (dEffect.type.Value == (int)CommandEffType.OilBoom)
                {
                    Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(dEffect.args[0]);
                    cube.GetFace(1);
                    // The Cube_Layer table, indexed by cube ID, gives the layer. That layer picks
                    // the face and the Layer object, and it offsets the gasoline skill id: layer 2
                    // gives GSID_Gasoline + 2.
                    int layer = RubikDefine.Cube_Layer[cube.ID];
                    int fireSkillId = (int)GameSkillId.GSID_Gasoline + layer;

                    Face fire = cube.GetFace(layer);
                    Layer layerInfo = RubikMgr.Instance.RubikInstance.GetLayer(layer);
                    int faceIndex = layerInfo.GetCubeIndex(cube._cubeMono);
                    // Joins the skill id, the literal 1 and the face index with underscores. If
                    // fireSkillId were 105 and faceIndex 3, the string would read "105_1_3".
                    string skillWayAndNum = fireSkillId + "_1_" + faceIndex;
                    GameObject parentGo = ResourceManager.Instance.LoadGameObject("effect/vfx_event_540301_meteor01", "vfx_event_540301_meteor01");
                    FireBase fireBase = RubikUtils.CreateFireScript(skillWayAndNum, 0, layer, fire.CenterPos);

                    // The parameters are ordered fire script first, then effect object.
                    // MovePropCommandEffect builds its attack targets in the same order.
                    TargetCheck(targets, cube.CurrShowGO, "attack",
                        new object[] {fireBase, parentGo});

                }
            }
            return targets;
        }



        /// <summary>
        /// 攻击效果需要执行
        /// </summary>
        /// <returns></returns>
        public static SkillTarget TargetCheck(List<SkillTarget> targets, GameObject go,string name = "effect",object[] _param = null,string _subName = null)
        {
            // Matches by GameObject reference with Unity's == operator. A match is returned
            // unchanged, so name, _param and _subName are used only when a new entry is created.
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].go == go)
                {
                    return targets[i];
                }
            }
            SkillTarget newOb = new SkillTarget(go, name, _param, _subName);
            targets.Add(newOb);

            return newOb;
        }

    }

}
