/*
 * Handles the dice-roll fight command. Execute sends the roll request to the fight server.
 * ExecuteLocal simulates a whole roll on the client, and HandleUpdateData reacts to the resulting
 * cube update in each battle mode. The simulation walks the player face by face around its square
 * and applies the damage of any trap it crosses. It then records the final role state and removes
 * the item on the landing face together with matching neighbours. Results collect in the static
 * PVEData cube, which ClearItem also appends to, so ExecuteLocal must create PVEData before any
 * item is cleared.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using protobuf;
using TinyNet;
using ProtoBuf;
using ELMEREX;

namespace ELMEREX
{
    public class RollCmd : FightCommand
    {
        /// <summary>
        /// Shared by all RollCmd instances. ExecuteLocal replaces it on every simulated roll, and
        /// ClearItem appends UpdateItem effects to its effect list, so it must be non-null and hold
        /// an effect list whenever ClearItem runs.
        /// </summary>
        public static protobuf.pbRubikCube PVEData = null;
        /// <summary>
        /// Net view id of the rolling player, taken from the first SetParam argument. It is used to
        /// find the player in CanExecute and as the user and target id of every simulated effect.
        /// </summary>
        private int playerId;

        public RollCmd(int id) : base(id)
        {
        }

        /// <summary>
        /// Refuses the roll when the player whose NetViewId equals playerId has 0 hp; a missing hp
        /// also reads as 0. Otherwise, or when no player matches, the base command decides.
        /// </summary>
        public override bool CanExecute()
        {
            int maxPoint = 0;
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            List<Player> allPlayers = battle.GetAllPlayers();
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (allPlayers[i].NetViewId == playerId)
                {
                    maxPoint = allPlayers[i].RoleData.hp.GetValueOrDefault();
                    if (allPlayers[i].RoleData.hp.GetValueOrDefault() == 0)
                    {
                        return false;
                    }
                    break;
                }
            }
            return base.CanExecute();
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            // A cast, not a conversion: the first argument must be a boxed int, or
            // InvalidCastException is thrown.
            playerId = (int)objs[0];
        }

        /// <summary>
        /// Sends only the command id and the local user's id; the outcome of the roll arrives later
        /// as an update for HandleUpdateData.
        /// </summary>
        public override void Execute()
        {
            BinaryWriter bw = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd cmdContent = new pbFightCmd();
            cmdContent.act = cid;
            UserPresent presenter = PresenterMgr.Instance.GetPresenter<UserPresent>(PresenterMgr.USER_PRESENTER);
            cmdContent.user_id = presenter.GetUserId();
            Serializer.Serialize(bw.BaseStream, cmdContent);
            GameNetManager.EndSend(ClientType.Fight, true);
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            // Only act 5, the act ExecuteLocal writes for a roll, is handled; any other update is
            // ignored.
            if (data.fight_cmd.act.GetValueOrDefault() != 5) return;

            // PvP, PvE and Dungeon share the same steps: settle any pending rotation with
            // CheckRotateException, register the effects, play the roll animation and unselect the
            // item. Guide and Observer skip the rotation check and the unselect.
            if (BattleManager.battleType == BattleType.Pvp)
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException();
                //更新buff效果
                if (data.fight_cmd.effect_list != null)
                {
                    // The key is the acting user's id followed by "Walk", e.g. user 42 registers
                    // under "42Walk".
                    CommandEffectMgr.Instance.RegistData(
                        data.fight_cmd.user_id.Value + "Walk",
                        data.fight_cmd.effect_list.list
                    );
                }
                FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
                FightView view = presenter.GetView(PresenterMgr.FIGHT_PRESENTER) as FightView;
                if (view != null)
                {
                    view.PlayRollAnim(data);
                }
                presenter.UnSelectItem();
            }
            else if (BattleManager.battleType == BattleType.Guide)
            {
                //更新buff效果
                if (data.fight_cmd.effect_list != null)
                {
                    CommandEffectMgr.Instance.RegistData(
                        data.fight_cmd.user_id.Value + "Walk",
                        data.fight_cmd.effect_list.list
                    );
                }
                GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>(PresenterMgr.GUIDEFIGHT_PRESENTER);
                GuideFightView view = presenter.GetView(PresenterMgr.GUIDEFIGHT_PRESENTER) as GuideFightView;
                if (view != null)
                {
                    view.PlayRollAnim(data);
                }
            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                //更新buff效果
                if (data.fight_cmd.effect_list != null)
                {
                    CommandEffectMgr.Instance.RegistData(
                        data.fight_cmd.user_id.Value + "Walk",
                        data.fight_cmd.effect_list.list
                    );
                }

                ObserverFightPresent presenter = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>(PresenterMgr.OBSERVERFIGHT_PRESENTER);
                ObserverFightView view = presenter.GetView(PresenterMgr.OBSERVERFIGHT_PRESENTER) as ObserverFightView;
                if (view != null)
                {
                    view.PlayRollAnim(data);
                }
            }
            else if(BattleManager.battleType== BattleType.Pve)
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException();
                //更新buff效果
                if (data.fight_cmd.effect_list != null)
                {
                    CommandEffectMgr.Instance.RegistData(
                        data.fight_cmd.user_id.Value + "Walk",
                        data.fight_cmd.effect_list.list
                    );
                }
                FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
                FightView view = presenter.GetView(PresenterMgr.FIGHT_PRESENTER) as FightView;
                if (view != null)
                {
                    view.PlayRollAnim(data);
                }
                presenter.UnSelectItem();
            }
            else if (BattleManager.battleType == BattleType.Dungeon)
            {
                RubikMgr.Instance.RubikInstance.CheckRotateException();
                //更新buff效果
                if (data.fight_cmd.effect_list != null)
                {
                    CommandEffectMgr.Instance.RegistData(
                        data.fight_cmd.user_id.Value + "Walk",
                        data.fight_cmd.effect_list.list
                    );
                }
                FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
                FightView view = presenter.GetView(PresenterMgr.FIGHT_PRESENTER) as FightView;
                if (view != null)
                {
                    view.PlayRollAnim(data);
                }
                presenter.UnSelectItem();
            }
            // The stay-in-place effect is shown unless some effect in the list is a Walk step; an
            // update with no effect list at all also shows it.
            bool showEff = true;
            if (data.fight_cmd.effect_list != null)
            {
                List<pbFightEffect> lst = data.fight_cmd.effect_list.list;
                for (int i = 0; i < lst.Count; ++i)
                {
                    // 有移动时，不播放原地停留特效
                    if (lst[i].type.Value == (int)FightEffectType.Walk)
                    {
                        showEff = false;
                        break;
                    }
                }
            }
            if (showEff)
            {
                Player cur = BattleManager.Instance.CurrentBattle.GetPlayer(data.fight_cmd.user_id.Value);
                // Queues DelayShowEff on the "DelayCreateNotMoveEff" timer with a 1.5 delay,
                // passing the acting player, looked up when the update arrives, as its argument.
                TimeManager.Instance.GetTimer("DelayCreateNotMoveEff").RegistCallBack(1.5f, 1, DelayShowEff, cur, true);
            }
        }

        /// <summary>
        /// Spawns the stay-in-place prefab at the player model's position and rotation; the
        /// argument must be the Player queued by HandleUpdateData.
        /// </summary>
        void DelayShowEff(object o)
        {
            Player p = o as Player;
            GameObject tempEffObj = ResourceManager.Instance.LoadGameObject("effect/" + "vfx_item_111301_show",
                                  "vfx_item_111301_show");
            tempEffObj.transform.position = p.Model.transform.position;
            tempEffObj.transform.rotation = p.Model.transform.rotation;
        }

        /// <summary>
        /// Builds a complete roll result on the client, walk, trap damage, final role state and
        /// item pickup, and hands the cube to the fight model's S2C_FightUpdate.
        /// </summary>
        public override void ExecuteLocal()
        {
            FightPresent presenter = PresenterMgr.Instance.GetPresenter(PresenterMgr.FIGHT_PRESENTER) as FightPresent;
            protobuf.pbRubikCube oriData = presenter.GetModel().FinalRubkCube;
            // Random.Range with int arguments excludes the upper bound, hence the +1: a level
            // range of [1, 6] yields 1 to 6 inclusive.
            int point = Random.Range(Data.CurrLevelInitData.dice_num_range[0], Data.CurrLevelInitData.dice_num_range[1] + 1);
            PVEData = new protobuf.pbRubikCube();
            PVEData.current_act_user_id = playerId;
            pbFightCmd cmd = new pbFightCmd();
            PVEData.fight_cmd = cmd;
            cmd.act = 5;
            cmd.user_id = playerId;
            cmd.point.Add(point);
            // Start face, hp and shield are copied into locals so each step can change them; they
            // leave the loop only through the final pbRole.
            Player player = BattleManager.Instance.CurrentBattle.GetPlayer(playerId);
            int squareId = player.SquareId;
            int faceId = player.FaceId;
            int hp = player.RoleData.hp.GetValueOrDefault();
            int shield = player.RoleData.shield.GetValueOrDefault();
            pbFightEffectList elst = new pbFightEffectList();
            cmd.effect_list = elst;
            // One iteration per dice point. Death sets i to point - 1, so the current iteration
            // becomes the last and the final-state block below still runs.
            for (int i = 0; i < point; i++)
            {
                pbFightEffect effect = new pbFightEffect();
                effect.user_id = playerId;
                effect.target_id = playerId;
                effect.type = (int)FightEffectType.Walk;
                // Faces run 0 to 7 and each step moves one face down, wrapping 0 to 7: from face 1
                // with 3 points the player visits 0, 7 and 6.
                faceId--;
                if (faceId < 0)
                {
                    faceId = 7;
                }
                // 固定格数
                effect.args.Add(faceId);
                elst.list.Add(effect);
                // 停留格子
                int ep = oriData.square_list[squareId].face_list[faceId].event_prop.GetValueOrDefault();
                // Any trap adds an EmbedTrigger effect with argument 101101, but only a trap whose
                // value is exactly 101101 is cleared and deals damage below.
                if (ep > 0)
                {
                    #region 播放格子特效
                    effect = new pbFightEffect();
                    //等效播放触发了地形效果
                    effect.user_id = playerId;
                    effect.target_id = playerId;
                    effect.type = (int)FightEffectType.EmbedTrigger;
                    effect.args.Add(101101);
                    elst.list.Add(effect);
                    #endregion

                    #region 破盾
                    effect = new pbFightEffect();
                    effect.user_id = playerId;
                    effect.target_id = playerId;
                    // The damage is 2 and the shield absorbs first. With shield 2 or more only the
                    // shield drops by 2; with shield 1 the shield and hp each lose 1; with no
                    // shield hp loses 2.
                    if (ep == 101101)
                    {
                        // Zeroing event_prop makes the trap fire once; a later step of this walk
                        // that reads the same face finds no trap.
                        oriData.square_list[squareId].face_list[faceId].event_prop = 0;
                        if (shield >= 2)
                        {
                            shield -= 2;
                            effect.type = (int)FightEffectType.BreakShield;
                            effect.args.Add(2);
                            elst.list.Add(effect);
                        }
                        else if (shield == 1)
                        {
                            shield--;
                            effect.type = (int)FightEffectType.BreakShield;
                            effect.args.Add(1);
                            elst.list.Add(effect);
                            #region 扣血
                            hp--;
                            if (hp <= 0)
                            {
                                hp = 0;
                                // Death ends the walk, as in the unshielded case.
                                i = point - 1;
                            }
                            effect = new pbFightEffect();
                            effect.user_id = playerId;
                            effect.target_id = playerId;
                            effect.type = (int)FightEffectType.ReduceHp;
                            effect.args.Add(1);
                            elst.list.Add(effect);
                            #endregion
                        }
                        else
                        {
                            hp -= 2;
                            effect.type = (int)FightEffectType.ReduceHp;
                            // The reported damage is what hp actually lost. At hp 1 with no
                            // shield, hp goes to -1, is clamped to 0 and reports 1. At hp 2 it
                            // reaches exactly 0 and reports 2. Either way death ends the walk.
                            if (hp <= 0)
                            {
                                if (hp == 0)
                                {
                                    effect.args.Add(2);
                                }
                                else
                                {
                                    hp = 0;
                                    effect.args.Add(1);
                                }
                                i = point - 1;
                            }
                            else
                            {
                                effect.args.Add(2);
                            }
                            elst.list.Add(effect);
                        }
                    }
                    #endregion
                }

                // Final-state block, reached on the last step or right after death: it records
                // face, hp and shield as a pbRole and, if the player survived, removes the item on
                // the landing face. With a point of 0 the loop never runs and no role is added.
                if (i == point - 1)
                {
                    pbRole role = new pbRole();
                    role.user_id = playerId;
                    role.face_id = faceId;
                    role.hp = hp;
                    role.shield = shield;
                    PVEData.role_list.Add(role);

                    // 移除道具
                    if (hp > 0)
                    {
                        // Unlike the trap lookup, this finds the square and face by their id
                        // fields; if no face id matches, itemID stays 0 and nothing is removed.
                        pbSquare s = null;
                        for (int j = 0; j < oriData.square_list.Count; j++)
                        {
                            if (oriData.square_list[j].id.Value == squareId)
                            {
                                s = oriData.square_list[j];
                                break;
                            }
                        }
                        int itemID = 0;
                        for (int j = 0; j < s.face_list.Count; j++)
                        {
                            if (s.face_list[j].id == faceId)
                            {
                                itemID = s.face_list[j].prop.Value;
                                break;
                            }
                        }
                        if (itemID > 0)
                        {
                            // GetItemOnLayer clears matching neighbours and ClearItem clears the
                            // landing face, each adding an UpdateItem effect to PVEData. Then one
                            // GetItem effect with args (itemID, 1) is added per removed item, e.g.
                            // 3 for the landing face plus one matching pair.
                            int removeNum = GetItemOnLayer(squareId, faceId, itemID);
                            ClearItem(squareId, faceId);
                            for (int j = 0; j < removeNum; j++)
                            {
                                pbFightEffect item = new pbFightEffect();
                                item.user_id = playerId;
                                item.target_id = playerId;
                                item.type = (int)FightEffectType.GetItem;
                                item.args.Add(itemID);
                                item.args.Add(1);//移除
                                elst.list.Add(item);
                            }
                        }
                    }
                }
            }

            presenter.GetModel().S2C_FightUpdate(PVEData);
        }

        /// <summary>
        /// Wraps only one step past either end: any negative index gives 7 and anything above 7
        /// gives 0. Callers here pass an already wrapped index plus or minus one, so results stay
        /// correct.
        /// </summary>
        int CorrectIndex(int index)
        {
            if (index < 0)
            {
                return 7;
            }
            else if (index > 7)
            {
                return 0;
            }
            return index;
        }

        /// <summary>
        /// Returns the prop of the face whose id is index, inside the square whose id is layer, in
        /// the model's FinalRubkCube; returns 0 when either id is not found.
        /// </summary>
        int GetLayerItem(int layer, int index)
        {
            FightPresent presenter = PresenterMgr.Instance.GetPresenter(PresenterMgr.FIGHT_PRESENTER) as FightPresent;
            protobuf.pbRubikCube cur = presenter.GetModel().FinalRubkCube;
            for (int i = 0; i < cur.square_list.Count; i++)
            {
                if (cur.square_list[i].id.Value == layer)
                {
                    for (int j = 0; j < cur.square_list[i].face_list.Count; j++)
                    {
                        if (cur.square_list[i].face_list[j].id.Value == index)
                        {
                            return cur.square_list[i].face_list[j].prop.Value;
                        }
                    }
                    break;
                }
            }
            return 0;
        }
        /// <summary>
        /// Finds the face by square id and face id and sets its prop to 0. It then appends an
        /// UpdateItem effect (layer, index, 0) to PVEData's effect list. Nothing happens when no id
        /// matches.
        /// </summary>
        public void ClearItem(int layer, int index)
        {
            FightPresent presenter = PresenterMgr.Instance.GetPresenter(PresenterMgr.FIGHT_PRESENTER) as FightPresent;
            protobuf.pbRubikCube cur = presenter.GetModel().FinalRubkCube;
            for (int i = 0; i < cur.square_list.Count; i++)
            {
                if (cur.square_list[i].id.Value == layer)
                {
                    for (int j = 0; j < cur.square_list[i].face_list.Count; j++)
                    {
                        if (cur.square_list[i].face_list[j].id.Value == index)
                        {
                            cur.square_list[i].face_list[j].prop = 0;
                            pbFightEffect update = new pbFightEffect();
                            update.user_id = playerId;
                            update.type = (int)FightEffectType.UpdateItem;
                            update.args.Add(layer);
                            update.args.Add(index);
                            update.args.Add(0);
                            PVEData.fight_cmd.effect_list.list.Add(update);
                            break;
                        }
                    }
                    break;
                }
            }

        }
        /// <summary>
        /// Returns how many faces lose the item, clearing matching neighbours on the way; the
        /// landing face counts as 1 but is cleared by the caller. An even face checks the two faces
        /// before it and the two after it as separate pairs. An odd face checks its two direct
        /// neighbours. A pair adds 2 only when both of its faces hold itemid.
        /// </summary>
        public int GetItemOnLayer(int layer, int index, int itemid)
        {
            int removeno = 1;
            // Example, even index 0: the pairs are faces 7 and 6, then 1 and 2, so the result is
            // 1, 3 or 5. Odd index 7 checks faces 6 and 0, giving 1 or 3.
            if (index % 2 == 0)
            {
                int preindex = CorrectIndex(index - 1);
                int prepreindex = CorrectIndex(preindex - 1);
                if (GetLayerItem(layer, preindex) == itemid && GetLayerItem(layer, prepreindex) == itemid)
                {
                    removeno += 2;
                    ClearItem(layer, preindex);
                    ClearItem(layer, prepreindex);
                }
                int nextindex = CorrectIndex(index + 1);
                int nextnextindex = CorrectIndex(nextindex + 1);
                if (GetLayerItem(layer, nextindex) == itemid && GetLayerItem(layer, nextnextindex) == itemid)
                {
                    removeno += 2;
                    ClearItem(layer, nextindex);
                    ClearItem(layer, nextnextindex);
                }
            }
            else
            {
                int preindex = CorrectIndex(index - 1);
                int nextindex = CorrectIndex(index + 1);
                if (GetLayerItem(layer, preindex) == itemid && GetLayerItem(layer, nextindex) == itemid)
                {
                    removeno += 2;
                    ClearItem(layer, preindex);
                    ClearItem(layer, nextindex);
                }
            }
            return removeno;
        }
    }
}
