/*
 * Implements the attack command: it checks locally whether the selected cube can be attacked,
 * sends the attack to the server (or builds a simulated server reply in PvE), and plays the
 * server's reply as projectile skills. SetParam stores the cube under the clicked object, and
 * CanExecute, Execute and ExecuteLocal all read that cube, so SetParam must run first, as
 * FightCmdMgr.ExecuteCommand does. HandleUpdateData splits the returned effects at the first
 * Attack-typed effect. Effects before it run at once. Effects from it onward are registered under
 * a skill name and run only when that skill's FinishCallBack fires.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using protobuf;
using System;
using UnityEngine;

namespace ELMEREX
{
    public class AttackCmd : FightCommand
    {
        /// <summary>
        /// Cube found on or above the object passed to SetParam; null when there is none, which
        /// makes CanExecute refuse.
        /// </summary>
        private CubeMono cube;
        private int faceId;

        public AttackCmd(int cid) : base(cid)
        {
        }

        /// <summary>
        /// Returns true only when all of these hold: the local player exists; any Attack entry in
        /// goods_list has a nonzero count; a cube is selected; the cube lies in the layer the tower
        /// faces; and, for that layer's center cube, the player on that square still has hp above
        /// zero.
        /// </summary>
        public override bool CanExecute()
        {
            BattleBase CurrentBattle = BattleManager.Instance.CurrentBattle;
            PlayerBase localPlayer = BattleManager.Instance.CurrentBattle.LocalPlayer;
            if (localPlayer == null)
            {
                return false;
            }

            TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            // Only the first goods_list entry keyed PropType.Attack is checked. A count of zero
            // unselects the item in the presenter matching the battle type and refuses. With no
            // Attack entry at all, the loop ends without refusing.
            for (var i = 0; i < localPlayer.RoleData.goods_list.Count; i++)
            {
                if(localPlayer.RoleData.goods_list[i].key.Value == (int)PropType.Attack)
                {
                    if(localPlayer.RoleData.goods_list[i].value.Value == 0)
                    {
                        if(BattleManager.battleType == BattleType.Pvp)
                        {
                            FightPresent FightP = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                            FightP.UnSelectItem();
                        }
                        else if(BattleManager.battleType == BattleType.Dungeon)
                        {
                            FightPresent FightP = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                            FightP.UnSelectItem();
                        }
                        else if(BattleManager.battleType == BattleType.Guide)
                        {
                            GuideFightPresent FightP = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
                            FightP.UnSelectItem();
                        }
                        else if(BattleManager.battleType == BattleType.Observer)
                        {

                        }

                        return false;
                    }
                    // A nonzero count passes, and the search stops at the first Attack entry.
                    break;
                }
            }

            if (cube == null)
            {
                return false;
            }

            // TowerToward is used as the layer index for the local tower's target. A cube outside
            // that layer plays sound 20004 and returns false.
            bool isContain = RubikMgr.Instance.RubikInstance.CheckLayerContainsCube(localPlayer.TowerToward, cube);

            Layer currentLayer = RubikMgr.Instance.RubikInstance.GetLayer(localPlayer.TowerToward);
            if (!isContain)
            {
                SoundMgr.Instance.PlaySoundEffect(20004);
                return isContain;
            }
            else if (currentLayer.CheckCubeIsCenterCube(cube))
            {
                // For the layer's center cube, the first player whose square_id equals TowerToward
                // is checked. If that player's hp is zero or below, tip "fight_13" is shown and
                // the attack is refused. If no player matches, the attack is allowed.
                List<Player> players = BattleManager.Instance.CurrentBattle.GetAllPlayers();
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].RoleData.square_id.Value == localPlayer.TowerToward)
                    {
                        if (players[i].RoleData.hp.Value <= 0)
                        {
                            tp.ShowFloatTipWithKey("fight_13");
                            SoundMgr.Instance.PlaySoundEffect(20004);
                            return false;
                        }
                        break;
                    }
                }
            }


            return isContain;
        }

        /// <summary>
        /// objs[0] must be a GameObject, or the cast throws. GetComponentInParent searches the
        /// object itself and its ancestors, so clicking any child of a cube selects that cube.
        /// </summary>
        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            GameObject sel = (GameObject)objs[0];
            cube = sel.transform.GetComponentInParent<CubeMono>();
        }

        /// <summary>
        /// Sets the acting player's tower to attack state, then partitions the effects. Example:
        /// [Hurt, Attack, AttackCube]. Hurt starts a skill and goes to list1. Attack sets
        /// PierceHappend and goes to list2. AttackCube starts a skill and goes to list2. list1 runs
        /// now, and list2 waits for the AttackCube skill to finish.
        /// </summary>
        public override void HandleUpdateData(pbRubikCube data)
        {
            base.HandleUpdateData(data);
            pbFightCmd cmd = data.fight_cmd;
            int userId = cmd.user_id.Value;
            BattleBase battleBase = BattleManager.Instance.CurrentBattle;
            Player owner = battleBase.GetPlayer(userId);
            owner.SetTowerState(TowerState.Attack);

            // 破甲攻击先播放子弹轨迹，再更新数据
            List<pbFightEffect> list = cmd.effect_list.list;
            List<pbFightEffect> list1 = new List<pbFightEffect>();
            List<pbFightEffect> list2 = new List<pbFightEffect>();
            // Once set, this stays true for the rest of the loop, so every later effect is
            // deferred into list2.
            bool PierceHappend = false;

            string GUID = null;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].type.Value == (int)CommandEffType.Attack)
                {
                    PierceHappend = true;
                    list2.Add(list[i]);
                }
                else
                {
                    if (list[i].type.Value == (int)CommandEffType.Hurt ||
                        list[i].type.Value == (int)CommandEffType.DeSheild ||
                        list[i].type.Value == (int)CommandEffType.AttackCube)
                    {
                        // The name combines the effect's user_id with the effect object's hash
                        // code. AttackEndCallBack later looks up the deferred batch by this name.
                        // After the loop, GUID holds the last name assigned, or null if no skill
                        // was started.
                        GUID = list[i].user_id.Value + "_attack_" + list[i].GetHashCode();
                        Skill skill = ParseDataCreateSkill(list[i], owner);
                        skill.Name = GUID;
                        skill.FinishCallBack = AttackEndCallBack;
                        SkillManager.Instance.StartSkill(skill);
                    }

                    if (!PierceHappend)
                    {
                        list1.Add(list[i]);
                    }
                    else
                    {
                        list2.Add(list[i]);
                    }
                }
            }

            if (list1.Count > 0)
            {
                CommandEffectMgr.Instance.ExecCommandEffect(list1, false, false);
            }

            if (list2.Count > 0)
            {
                // The deferred batch is keyed by the last started skill's name, so it runs when
                // that skill ends.
                CommandEffectMgr.Instance.RegistData(GUID, list2);
            }
        }

        /// <summary>
        /// Runs the effect batch registered under the finished skill's name, which releases effects
        /// deferred by HandleUpdateData.
        /// </summary>
        void AttackEndCallBack(Skill sk)
        {
            CommandEffectMgr.Instance.ExecRegist(sk.Name);
        }

        /// <summary>
        /// Builds a projectile skill for one effect. It finds a target position, loads the tower's
        /// attack effect prefab, rotates it from the attacker's square axis to the target layer's
        /// axis, and creates a FireBase script named by fire package and local face. A null effect
        /// yields an empty Skill.
        /// </summary>
        Skill ParseDataCreateSkill(pbFightEffect fightEff, Player player)
		{
            if(fightEff == null)
			{
                return new Skill();
			}

            Vector3 targetPos = Vector3.zero;
            Layer currentLayer = RubikMgr.Instance.RubikInstance.GetLayer(player.TowerToward);
            // Both values default to 8. They keep that value for Hurt and DeSheild, and localFace
            // 8 selects the random fire package branch below.
            int distance = 8;
            int localFace = 8;
            Player localPlayer = BattleManager.Instance.CurrentBattle.LocalPlayer as Player;

            if (fightEff.type.Value == (int)CommandEffType.AttackCube)
            {
                // For AttackCube, args[0] is the cube id. Its index in the current layer picks the
                // target face, and it also picks the local face from Fire_StandSquareToLocalFace.
                // That table is indexed by the local player's square, then the attacker's square,
                // then the layer type and the index.
                Cube cube = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(fightEff.args[0]);
                distance = currentLayer.GetCubeIndex(cube._cubeMono);
                localFace = RubikDefine.Fire_StandSquareToLocalFace[localPlayer.SquareId][player.SquareId][currentLayer.Type, distance];
                Face face = currentLayer.GetFace(distance);
                targetPos = face.ItemSurfacePos;
            }
            else if (fightEff.type.Value == (int)CommandEffType.Hurt ||
                     fightEff.type.Value == (int)CommandEffType.DeSheild)
            {
                // Hurt and DeSheild aim at the target player's tower position instead of a face.
                Player target = BattleManager.Instance.CurrentBattle.GetPlayer(fightEff.target_id.Value);
                targetPos = target.Tower.transform.position;
                distance = 8;// 目标方式特殊处理盾值改变的效果
            }

            config_tower tow = Data.Towers[player.TowerId];
            GameObject child_fire = ResourceManager.Instance.LoadGameObject("Effect/" + tow.attack_effect, tow.attack_effect);
            string firePackage = null;
            // With localFace 8, any fireId entry may be picked, since Random.Range with ints
            // excludes the upper bound. Otherwise the first entry is used. An empty fireId falls
            // back to "2_0".
            if (tow.fireId.Length > 0)
            {
                if (localFace == 8)
                {
                    firePackage = tow.fireId[UnityEngine.Random.Range(0, tow.fireId.Length)]; // 打正面随机
                }
                else
                {
                    firePackage = tow.fireId[0]; // 打侧面确定
                }
            }
            else
            {
                firePackage = "2_0";
            }

            Vector3 fromDir = RubikMgr.Instance.RubikInstance.GetLayer(player.SquareId).Axis;
            Vector3 toDir = currentLayer.Axis;
            RubikUtils.RotateGameobject(child_fire, fromDir, toDir);
            // The script name is package, underscore, local face. For example, the fallback
            // package with a Hurt effect gives "2_0_8".
            FireBase fire = RubikUtils.CreateFireScript(firePackage + "_" + localFace, player.SquareId, player.TowerToward, targetPos, player.Tower.transform);
            SkillTarget st = new SkillTarget(player.Model, "attack", new object[] { fire, child_fire }, "firebase");
            // The skill is created from the tower config's ballistic entry. The fire script and
            // the prefab reach the model through the SkillTarget.
            Skill sk = SkillManager.Instance.CreateSkill(Data.Towers[player.TowerId].ballistic, player.Tower, new SkillTarget[] { st }, null, player);
            return sk;
        }

        /// <summary>
        /// 执行指令，向服务器发送
        /// </summary>
        public override void Execute()
        {
            BinaryWriter br = GameNetManager.BeginSend(FightModel.RubikAction, TinyNet.ClientType.Fight, TinyNet.PackageType.RC4);
            pbFightCmd fc = new pbFightCmd();
            fc.act = cid;
            fc.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            // A center cube is sent with cube_id left null; any other cube sends its id. The cube
            // must be set, which CanExecute guarantees before Execute runs.
            bool isCenterCube = RubikDefine.CheckCubeIsCenterCube(cube.CubeID);
            if (isCenterCube)
            {
                fc.cube_id = null;
            }
            else
            {
                fc.cube_id = cube.CubeID;
            }
            Serializer.Serialize(br.BaseStream, fc);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        /// <summary>
        /// 本地执行指令
        /// </summary>
        public override void ExecuteLocal()
        {
            // Simulates the server reply for PvE. The final cube state is deep-cloned so edits do
            // not touch the model's copy. The attacked cube's status is set to the auto-repair
            // round constant, and its faces lose prop and event_prop. An act 2 (Attack) command
            // with three effects is built, stored in _pve_Data, and fed to S2C_FightUpdate as if
            // it came from the server.
            base.ExecuteLocal();
            PvePresent pve_p = PresenterMgr.Instance.GetPresenter("pve") as PvePresent;
            pve_p._pve_Data.Clear();
            FightPresent fight_p = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            pbRubikCube cube_data = fight_p.GetModel().FinalRubkCube;
            pbRubikCube local_data = Serializer.DeepClone<pbRubikCube>(cube_data);
            pbCube c1 = local_data.cube_list.Find(x => x.id.Value == cube.CubeID);
            if(c1 != null)
            {
                c1.status = Data.Constant.cube_auto_repair_round;
            }

            int centerRedCube = -1;
            Layer layer = null;
            int face_idx = -1;
            // Checks layers 0 to 2. A non-negative GetCubeIndex is the position in that square's
            // face_list; a negative one means the cube is not a face cube of that layer.
            for (int i = 0; i < 3; i++)
            {
                layer = RubikMgr.Instance.RubikInstance.GetLayer(i);
                face_idx = layer.GetCubeIndex(cube);
                if (face_idx >= 0)
                {
                    local_data.square_list[i].face_list[face_idx].prop = 0;
                    local_data.square_list[i].face_list[face_idx].event_prop = 0;
                }
                else if (layer.CheckCubeIsCenterCube(cube))
                {
                    // For a center cube, the layer type (0, 1 or 2) is kept and later passed to
                    // GetPlayer as the player id.
                    if (layer.Type == 0)
                    {
                        centerRedCube = 0;
                    }
                    else if (layer.Type == 1)
                    {
                        centerRedCube = 1;
                    }
                    else if (layer.Type == 2)
                    {
                        centerRedCube = 2;
                    }
                }
            }

            local_data.fight_cmd = new pbFightCmd();
            local_data.fight_cmd.act = 2;
            // role_list[0] is taken as the acting user for all the simulated effects.
            local_data.fight_cmd.user_id = local_data.role_list[0].user_id;
            local_data.fight_cmd.effect_list = new pbFightEffectList();

            pbFightEffect ef = new pbFightEffect();
            ef.type = 7;
            ef.target_id = local_data.role_list[0].user_id;
            ef.args.Add((int)PropType.Attack);
            ef.args.Add(1);
            local_data.fight_cmd.effect_list.list.Add(ef);

            ef = new pbFightEffect();
            ef.type = 22;
            ef.user_id = local_data.role_list[0].user_id;
            local_data.fight_cmd.effect_list.list.Add(ef);

            ef = new pbFightEffect();
            // Picks the third effect. A non-center cube gives type 8 carrying the cube id. A
            // center cube gives type 6 if that player has shield, otherwise type 5 if hp is above
            // zero. Example: a center cube of layer type 1 whose player has shield 2 gives type 6
            // targeting 1 with arg 1.
            if (centerRedCube < 0)
            {
                ef.type = 8;
                ef.user_id = local_data.role_list[0].user_id;
                ef.args.Add(cube.CubeID);// 使用盾牌
            }
            else if ((BattleManager.Instance.CurrentBattle.GetPlayer(centerRedCube).RoleData.shield.GetValueOrDefault() > 0)) // 护盾优先减护盾
            {
                ef.type = 6;
                ef.user_id = local_data.role_list[0].user_id;
                ef.target_id = centerRedCube;
                ef.args.Add(1);
            }
            else if ((BattleManager.Instance.CurrentBattle.GetPlayer(centerRedCube).RoleData.hp.Value > 0)) // 血量其次减
            {
                ef.type = 5;
                ef.user_id = local_data.role_list[0].user_id;
                ef.target_id = centerRedCube;
                ef.args.Add(1);
            }
            else
            {
                // With no shield and no hp left, nothing is stored or fed back; _pve_Data stays
                // empty because it was cleared above.
                return;
            }
            local_data.fight_cmd.effect_list.list.Add(ef);

            pve_p._pve_Data.Add(local_data);
            fight_p.GetModel().S2C_FightUpdate(local_data);
        }
    }
}
