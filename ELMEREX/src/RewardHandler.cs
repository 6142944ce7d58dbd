/*
 * Turns one batch of fight effects into reward objects that fly across the battle screen, with the
 * steps chosen by how the reward came about and by the battle type. Init stores the batch and runs
 * HandleData at once. HandleData keeps the effects that concern the local player and uses
 * HandleEventReward to group the TriggerEventProp effects into EventReward objects, kept in
 * _result1. The remaining effects become RewardData entries in _result2. ShowReward reads both
 * lists, spawns a prefab with an icon for each entry and plays a sound chosen by the count.
 * Release then passes the instance back to the current battle's RHandler.
 */
using protobuf;
using ELMEREX;
using System;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine;

/// <summary>
/// Each instance handles one batch from Init to Release, and ShowReward reads the fields that
/// HandleData left behind, possibly later through a timer callback.
/// </summary>
public class RewardHandler
{
    private float _delay2Handle;
    /// <summary>
    /// The effects given to Init, kept by reference. Every path builds a filtered list or a copy
    /// before grouping, so the methods here never change this list.
    /// </summary>
    private List<pbFightEffect> _list;
    /// <summary>
    /// EventReward groups made from TriggerEventProp effects. HandleData overwrites RT and ST on
    /// their Datas, and ShowReward spawns one itempoint_item object for each entry.
    /// </summary>
    private List<EventReward> _result1;
    /// <summary>
    /// Discrete rewards, one RewardData for each remaining effect. Random effects count once with
    /// Num 1. ShowReward spawns one itempoint_hero object for each entry.
    /// </summary>
    private List<RewardData> _result2;
    /// <summary>
    /// Assigned in each discrete loop of the Push and TriggerEventProp cases from the effect's
    /// user_id, so it ends up as the player from the last such effect. The Push branch of
    /// ShowReward places discrete rewards at this player's Tower.
    /// </summary>
    private Player _defeatPlayer;
    /// <summary>
    /// Selects the HandleData case and the ShowReward branch. TriggerEventProp results are tagged
    /// Push, but ShowReward sends them through its Walk branch because this field stays
    /// TriggerEventProp.
    /// </summary>
    private SourceType _sourceType;

    #region public method

    public RewardHandler() { }

    /// <summary>
    /// The caller needs no other call: HandleData ends by showing the rewards, by scheduling them
    /// on a timer, or by calling Release.
    /// </summary>
    public void Init(List<pbFightEffect> list, SourceType st)
    {
        _list = list;
        _sourceType = st;
        HandleData();
    }

    #endregion

    /// <summary>
    /// 处理数据 区分奖励类型 最终传递给奖励展示方法
    /// </summary>
    private void HandleData()
    {
        // Read once for the whole switch. In each case the Observer branch builds nothing, shows
        // nothing and does not call Release.
        BattleType bt = BattleManager.battleType;
        BattleBase bb = BattleManager.Instance.CurrentBattle;

        switch (_sourceType)
        {
            // In Pvp, Dungeon and Pve, Walk goes through DefaultHandleReward, which follows the
            // same steps as the Guide block below.
            case SourceType.Walk:
                //被执行的玩家为自己
                if (bt == BattleType.Pvp || bt == BattleType.Dungeon) DefaultHandleReward();
                else if (bt == BattleType.Guide)
                {
                    // Keeps only AddProp and TriggerEventProp effects whose target is the local
                    // player. A TriggerEventProp whose Event_props entry, looked up by args[0],
                    // has type 1 is dropped.
                    List<pbFightEffect> templist = new List<pbFightEffect>();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        pbFightEffect feff = _list[i];
                        if (!bb.IsLocal(feff.target_id)) continue;
                        FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
                        if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp)
                        {
                            if (feType == FightEffType.TriggerEventProp)
                            {
                                int id = feff.args[0];
                                if (Data.Event_props[id].type != 1) templist.Add(feff);
                                else { }       //引导战斗，符合规则的金币地皮被动奖励不计算
                            }
                            else templist.Add(feff);
                        }
                    }

                    if (templist.Count > 0)
                    {
                        // templist is passed by ref so HandleEventReward can take its
                        // TriggerEventProp effects into EventReward groups. The effects left in
                        // templist afterwards feed the discrete steps below.
                        _result1 = HandleEventReward(ref templist); //1:金币类型事件奖励 走到哪算到哪
                        for (int i = 0; i < _result1.Count; i++)
                        {
                            for (int j = 0; j < _result1[i].Datas.Count; j++)
                            {
                                _result1[i].Datas[j].RT = RewardType.Gift;
                                _result1[i].Datas[j].ST = SourceType.Walk;
                            }
                        }

                        //处理以款项、奖品等形式呈现的奖励(exp和item不是物体)
                        _result2 = new List<RewardData>();
                        // The loop runs backwards so that RemoveAt(i) does not shift entries that
                        // are still to be visited. Each Random effect becomes one reward with Num
                        // 1 and no ResultId, and is removed from the list.
                        for (int i = templist.Count - 1; i >= 0; i--)
                        {
                            pbFightEffect feff = templist[i];
                            if (feff.args[0] == (int)PropType.Random)
                            {   //款项
                                RewardData data = new RewardData();
                                data.RT = RewardType.Default;
                                data.ST = SourceType.Walk;
                                data.Id = feff.args[0];
                                data.Num = 1;
                                data.Type = (PropType)feff.args[0];
                                data.IsOverFlow = false;
                                _result2.Add(data);
                                templist.RemoveAt(i);
                            }
                        }

                        // Each Random reward takes args[0] of the last remaining effect whose
                        // args[1] is 1 as its ResultId and removes that effect. Example: remaining
                        // {5,1} and {7,3} give the Random reward ResultId 5, and only {7,3} is
                        // left. If there are more Random rewards than matches, the extra ones keep
                        // their default ResultId.
                        for (int i = 0; i < _result2.Count; i++)
                        {
                            for (int j = templist.Count - 1; j >= 0; j--)
                            {
                                if (templist[j].args[1] == 1)
                                {
                                    _result2[i].ResultId = templist[j].args[0];
                                    templist.RemoveAt(j);
                                    break;
                                }
                            }
                        }

                        // Every effect still left becomes its own reward. args[0] supplies Id,
                        // ResultId and Type, and args[1] supplies Num. Example: args {7,3} gives
                        // Id 7, ResultId 7, Type (PropType)7 and Num 3.
                        for (int i = 0; i < templist.Count; i++)
                        {
                            pbFightEffect feff = templist[i];
                            RewardData data = new RewardData();
                            data.RT = RewardType.Default;
                            data.ST = SourceType.Walk;
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }

                        // ShowReward calls Release itself, so this path needs no separate Release.
                        ShowReward();
                    }
                    else
                    {
                        // No local reward got through the filter, so the handler is handed back
                        // without showing anything.
                        Release();
                    }
                }
                else if (bt == BattleType.Observer)
                {

                }
                else if (bt == BattleType.Pve)
                {
                    DefaultHandleReward();
                }
                break;
            // Push covers rewards the local player receives from another player's action. In Pvp
            // and Dungeon the whole batch is copied before grouping, with no filter on type.
            case SourceType.Push:
                if (bt == BattleType.Pvp || bt == BattleType.Dungeon)
                {
                    // A new list, so changes that HandleEventReward makes through ref reach list1
                    // and not _list.
                    List<pbFightEffect> list1 = new List<pbFightEffect>(_list);
                    if (list1.Count > 0)
                    {
                        _result1 = HandleEventReward(ref list1); //1:金币类型事件奖励  主动结算
                        // The loop runs backwards so that RemoveAt keeps the unvisited indexes
                        // valid. A group stays only if its FightEff.user_id is local, while the
                        // discrete loop below tests target_id.
                        for (int i = _result1.Count - 1; i >= 0; i--)
                        {
                            if (!bb.IsLocal(_result1[i].FightEff.user_id))
                            {
                                _result1.RemoveAt(i);
                            }
                            else
                            {
                                for (int j = 0; j < _result1[i].Datas.Count; j++)
                                {
                                    _result1[i].Datas[j].RT = RewardType.Gift;
                                    _result1[i].Datas[j].ST = SourceType.Push;
                                }
                            }
                        }

                        //后添加离散奖励
                        _result2 = new List<RewardData>();
                        // Each remaining effect that targets the local player becomes a discrete
                        // reward, whatever its type. RT is Attach when at least one event group
                        // survived and Default otherwise. The Push branch of ShowReward spawns
                        // these entries only when no group exists.
                        for (int i = 0; i < list1.Count; i++)
                        {
                            if (!bb.IsLocal(list1[i].target_id)) continue;
                            pbFightEffect feff = list1[i];
                            _defeatPlayer = bb.GetPlayer(feff.user_id.GetValueOrDefault());
                            RewardData data = new RewardData();
                            data.RT = _result1.Count > 0 ? RewardType.Attach : RewardType.Default;
                            data.ST = SourceType.Push;
                            data.Uid = feff.user_id.GetValueOrDefault();
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }
                    }
                    else
                    {
                        Release();
                        return;
                    }

                    // ShowReward is reached only when the list was not empty.
                    ShowReward();
                }
                else if (bt == BattleType.Guide)
                {
                    // Same filter as the Walk guide block: the target is local, the type is
                    // AddProp or TriggerEventProp, and entries whose Event_props type is 1 are
                    // dropped.
                    List<pbFightEffect> templist = new List<pbFightEffect>();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        pbFightEffect feff = _list[i];
                        if (!bb.IsLocal(feff.target_id)) continue;
                        FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
                        if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp)
                        {
                            if (feType == FightEffType.TriggerEventProp)
                            {
                                int id = feff.args[0];
                                if (Data.Event_props[id].type != 1) templist.Add(feff);
                                else { }       //引导战斗，符合规则的金币地皮被动奖励不计算
                            }
                            else templist.Add(feff);
                        }
                    }

                    if (templist.Count > 0)
                    {
                        // The guide Push path leaves _result1 null when templist is empty, and then
                        // returns before the check of _result1.Count below.
                        _result1 = HandleEventReward(ref templist); //1:金币类型事件奖励  主动结算（无法第一时间展示 延时1s后再展示）
                        for (int i = 0; i < _result1.Count; i++)
                        {
                            for (int j = 0; j < _result1[i].Datas.Count; j++)
                            {
                                _result1[i].Datas[j].RT = RewardType.Gift;
                                _result1[i].Datas[j].ST = SourceType.Push;
                            }
                        }

                        //后添加离散奖励
                        _result2 = new List<RewardData>();
                        // Here each remaining effect becomes a reward directly, with no Random
                        // pairing step, unlike the Walk and Skill paths.
                        for (int i = 0; i < templist.Count; i++)
                        {
                            pbFightEffect feff = templist[i];
                            _defeatPlayer = bb.GetPlayer(feff.user_id.GetValueOrDefault());
                            RewardData data = new RewardData();
                            data.Uid = feff.user_id.GetValueOrDefault();
                            data.RT = _result1.Count > 0 ? RewardType.Attach : RewardType.Default;
                            data.ST = SourceType.Push;
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }
                    }
                    else
                    {
                        Release();
                        return;
                    }

                    // With event groups the rewards show at once. With none, ShowReward is
                    // registered on the timer named RewardHandler with 1f as the first argument,
                    // so both the display and Release wait for that callback.
                    if (_result1.Count > 0) ShowReward();
                    else
                    {
                        TimerItem timer = TimeManager.Instance.GetTimer("RewardHandler");
                        timer.RegistCallBack(1f, 1, ShowReward, null, true);
                    }
                }
                else if (bt == BattleType.Observer)
                {

                }
                break;
            // Rewards from triggering an event prop. _result1 and _result2 are tagged
            // SourceType.Push, but display follows the Walk branch of ShowReward.
            case SourceType.TriggerEventProp:
                //被执行的玩家为自己
                if (bt == BattleType.Pvp || bt == BattleType.Dungeon)
                {
                    List<pbFightEffect> list1 = new List<pbFightEffect>(_list);
                    if (list1.Count > 0)
                    {
                        _result1 = HandleEventReward(ref list1); //1:金币类型事件奖励  主动结算
                        for (int i = _result1.Count - 1; i >= 0; i--)
                        {
                            // Here groups are kept by FightEff.target_id, whereas the Push case
                            // tests user_id.
                            if (!bb.IsLocal(_result1[i].FightEff.target_id))
                            {
                                _result1.RemoveAt(i);
                            }
                            else
                            {
                                for (int j = 0; j < _result1[i].Datas.Count; j++)
                                {
                                    _result1[i].Datas[j].RT = RewardType.Gift;
                                    _result1[i].Datas[j].ST = SourceType.Push;
                                }
                            }
                        }

                        //后添加离散奖励 只为执行方添加
                        //2:物品奖励类型
                        if (list1.Count > 0)
                        {
                            // Created only if list1 still has entries after grouping. Otherwise
                            // _result2 keeps its earlier value, which is null on a fresh instance,
                            // and the null check in the Walk branch of ShowReward skips it.
                            _result2 = new List<RewardData>();
                            for (int i = 0; i < list1.Count; i++)
                            {
                                pbFightEffect feff = list1[i];
                                // Only leftover AddProp effects, compared as CommandEffType, that
                                // target the local player become rewards. Every other leftover
                                // type is skipped.
                                if (feff.type.GetValueOrDefault() != (int)CommandEffType.AddProp) continue;
                                if (!bb.IsLocal(feff.target_id)) continue;

                                _defeatPlayer = bb.GetPlayer(feff.user_id.GetValueOrDefault());
                                RewardData data = new RewardData();
                                data.RT = _result1.Count > 0 ? RewardType.Attach : RewardType.Default;
                                data.ST = SourceType.Push;
                                data.Uid = feff.user_id.GetValueOrDefault();
                                data.Id = feff.args[0];
                                data.ResultId = data.Id;
                                data.Num = feff.args[1];
                                data.Type = (PropType)feff.args[0];
                                data.IsOverFlow = false;
                                _result2.Add(data);
                            }
                        }
                    }
                    else
                    {
                        Release();
                        return;
                    }

                    ShowReward();
                }
                else if (bt == BattleType.Guide)
                {
                    // Same steps as the Guide block of Push, including the delayed display when no
                    // event group exists.
                    List<pbFightEffect> templist = new List<pbFightEffect>();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        pbFightEffect feff = _list[i];
                        if (!bb.IsLocal(feff.target_id)) continue;
                        FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
                        if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp)
                        {
                            if (feType == FightEffType.TriggerEventProp)
                            {
                                int id = feff.args[0];
                                if (Data.Event_props[id].type != 1) templist.Add(feff);
                                else { }       //引导战斗，符合规则的金币地皮被动奖励不计算
                            }
                            else templist.Add(feff);
                        }
                    }

                    if (templist.Count > 0)
                    {
                        _result1 = HandleEventReward(ref templist); //1:金币类型事件奖励 主动结算
                        for (int i = 0; i < _result1.Count; i++)
                        {
                            for (int j = 0; j < _result1[i].Datas.Count; j++)
                            {
                                _result1[i].Datas[j].RT = RewardType.Gift;
                                _result1[i].Datas[j].ST = SourceType.Push;
                            }
                        }

                        //后添加离散奖励
                        _result2 = new List<RewardData>();
                        for (int i = 0; i < templist.Count; i++)
                        {
                            pbFightEffect feff = templist[i];
                            _defeatPlayer = bb.GetPlayer(feff.user_id.GetValueOrDefault());
                            RewardData data = new RewardData();
                            data.Uid = feff.user_id.GetValueOrDefault();
                            data.RT = _result1.Count > 0 ? RewardType.Attach : RewardType.Default;
                            data.ST = SourceType.Push;
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }
                    }
                    else
                    {
                        Release();
                        return;
                    }

                    // With no event group, display and Release wait for the RewardHandler timer
                    // callback, as in the Push guide path.
                    if (_result1.Count > 0) ShowReward();
                    else
                    {
                        TimerItem timer = TimeManager.Instance.GetTimer("RewardHandler");
                        timer.RegistCallBack(1f, 1, ShowReward, null, true);
                    }
                }
                else if (bt == BattleType.Observer)
                {

                }
                break;
            // Skill also accepts SkillAddProp effects and tags discrete rewards
            // RewardType.SkillProp with SourceType.Skill. Apart from that, the steps match
            // DefaultHandleReward.
            case SourceType.Skill:
                //被执行的玩家为自己
                if (bt == BattleType.Pvp || bt == BattleType.Dungeon)
                {
                    List<pbFightEffect> skilllist = new List<pbFightEffect>();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        pbFightEffect feff = _list[i];
                        if (!bb.IsLocal(feff.target_id)) continue;
                        FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
                        if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp || feType == FightEffType.SkillAddProp)
                        {
                            if (feType == FightEffType.TriggerEventProp)
                            {
                                int id = feff.args[0];
                                if (Data.Event_props[id].type != 1) skilllist.Add(feff);
                                else { }
                            }
                            else skilllist.Add(feff);
                        }
                    }

                    if (skilllist.Count > 0)
                    {
                        _result1 = HandleEventReward(ref skilllist); //1:金币类型事件奖励
                        for (int i = 0; i < _result1.Count; i++)
                        {
                            for (int j = 0; j < _result1[i].Datas.Count; j++)
                            {
                                _result1[i].Datas[j].RT = RewardType.Gift;
                                _result1[i].Datas[j].ST = SourceType.Skill;
                            }
                        }

                        //处理以款项、奖品等形式呈现的奖励(exp和item不是物体)
                        _result2 = new List<RewardData>();
                        // Same Random extraction as in the Walk path, walking backwards so
                        // RemoveAt is safe for the indexes still to be visited.
                        for (int i = skilllist.Count - 1; i >= 0; i--)
                        {
                            pbFightEffect feff = skilllist[i];
                            if (feff.args[0] == (int)PropType.Random)
                            {   //款项
                                RewardData data = new RewardData();
                                data.RT = RewardType.SkillProp;
                                data.ST = SourceType.Skill;
                                data.Id = feff.args[0];
                                data.Num = 1;
                                data.Type = (PropType)feff.args[0];
                                data.IsOverFlow = false;
                                _result2.Add(data);
                                skilllist.RemoveAt(i);
                            }
                        }

                        // Same pairing as in the Walk path: each Random reward takes args[0] of
                        // the last remaining effect with args[1] equal to 1 as its ResultId.
                        for (int i = 0; i < _result2.Count; i++)
                        {
                            for (int j = skilllist.Count - 1; j >= 0; j--)
                            {
                                if (skilllist[j].args[1] == 1)
                                {
                                    _result2[i].ResultId = skilllist[j].args[0];
                                    skilllist.RemoveAt(j);
                                    break;
                                }
                            }
                        }

                        for (int i = 0; i < skilllist.Count; i++)
                        {
                            pbFightEffect feff = skilllist[i];
                            RewardData data = new RewardData();
                            data.RT = RewardType.SkillProp;
                            data.ST = SourceType.Skill;
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }

                        // The Skill branch of ShowReward spawns only _result2, so the event groups
                        // tagged above get no object.
                        ShowReward();
                    }
                    else
                    {
                        Release();
                    }
                }
                else if (bt == BattleType.Guide)
                {
                    // The Guide version of Skill repeats the Pvp and Dungeon steps exactly, with
                    // the same filter.
                    List<pbFightEffect> templist = new List<pbFightEffect>();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        pbFightEffect feff = _list[i];
                        if (!bb.IsLocal(feff.target_id)) continue;
                        FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
                        if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp || feType == FightEffType.SkillAddProp)
                        {
                            if (feType == FightEffType.TriggerEventProp)
                            {
                                int id = feff.args[0];
                                if (Data.Event_props[id].type != 1) templist.Add(feff);
                                else { }       //引导战斗，符合规则的金币地皮被动奖励不计算
                            }
                            else templist.Add(feff);
                        }
                    }

                    if (templist.Count > 0)
                    {
                        _result1 = HandleEventReward(ref templist); //1:金币类型事件奖励 走到哪算到哪
                        for (int i = 0; i < _result1.Count; i++)
                        {
                            for (int j = 0; j < _result1[i].Datas.Count; j++)
                            {
                                _result1[i].Datas[j].RT = RewardType.Gift;
                                _result1[i].Datas[j].ST = SourceType.Skill;
                            }
                        }

                        //处理以款项、奖品等形式呈现的奖励(exp和item不是物体)
                        _result2 = new List<RewardData>();
                        // Random extraction and pairing follow the same backward walk as the other
                        // paths.
                        for (int i = templist.Count - 1; i >= 0; i--)
                        {
                            pbFightEffect feff = templist[i];
                            if (feff.args[0] == (int)PropType.Random)
                            {   //款项
                                RewardData data = new RewardData();
                                data.RT = RewardType.SkillProp;
                                data.ST = SourceType.Skill;
                                data.Id = feff.args[0];
                                data.Num = 1;
                                data.Type = (PropType)feff.args[0];
                                data.IsOverFlow = false;
                                _result2.Add(data);
                                templist.RemoveAt(i);
                            }
                        }

                        for (int i = 0; i < _result2.Count; i++)
                        {
                            for (int j = templist.Count - 1; j >= 0; j--)
                            {
                                if (templist[j].args[1] == 1)
                                {
                                    _result2[i].ResultId = templist[j].args[0];
                                    templist.RemoveAt(j);
                                    break;
                                }
                            }
                        }

                        for (int i = 0; i < templist.Count; i++)
                        {
                            pbFightEffect feff = templist[i];
                            RewardData data = new RewardData();
                            data.RT = RewardType.SkillProp;
                            data.ST = SourceType.Skill;
                            data.Id = feff.args[0];
                            data.ResultId = data.Id;
                            data.Num = feff.args[1];
                            data.Type = (PropType)feff.args[0];
                            data.IsOverFlow = false;
                            _result2.Add(data);
                        }

                        ShowReward();
                    }
                    else
                    {
                        Release();
                    }
                }
                else if (bt == BattleType.Observer)
                {

                }
                break;
        }
    }

    /// <summary>
    /// 默认处理 被执行方为自己
    /// </summary>
    private void DefaultHandleReward()
    {
        // Used by Walk in Pvp, Dungeon and Pve. bt is read but not used in the steps below.
        BattleType bt = BattleManager.battleType;
        BattleBase bb = BattleManager.Instance.CurrentBattle;

        // Keeps local-target AddProp and TriggerEventProp effects and drops a TriggerEventProp
        // whose Event_props type is 1.
        List<pbFightEffect> list = new List<pbFightEffect>();
        for (int i = 0; i < _list.Count; i++)
        {
            pbFightEffect feff = _list[i];
            if (!bb.IsLocal(feff.target_id)) continue;
            FightEffType feType = (FightEffType)feff.type.GetValueOrDefault();
            if (feType == FightEffType.AddProp || feType == FightEffType.TriggerEventProp)
            {
                if (feType == FightEffType.TriggerEventProp)
                {
                    int id = feff.args[0];
                    if (Data.Event_props[id].type != 1) list.Add(feff);
                    else { }
                }
                else list.Add(feff);
            }
        }

        if (list.Count > 0)
        {
            // list is passed by ref, so the grouping removes event effects from it before the
            // discrete steps below.
            _result1 = HandleEventReward(ref list); //1:金币类型事件奖励 走到哪算到哪
            for (int i = 0; i < _result1.Count; i++)
            {
                for (int j = 0; j < _result1[i].Datas.Count; j++)
                {
                    _result1[i].Datas[j].RT = RewardType.Gift;
                    _result1[i].Datas[j].ST = SourceType.Walk;
                }
            }

            //处理以款项、奖品等形式呈现的奖励(exp和item不是物体)
            _result2 = new List<RewardData>();
            // The walk runs backwards because each Random effect is removed as it becomes a reward
            // with Num 1.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                pbFightEffect feff = list[i];
                if (feff.args[0] == (int)PropType.Random)
                { //款项
                    RewardData data = new RewardData();
                    data.RT = RewardType.Default;
                    data.ST = SourceType.Walk;
                    data.Id = feff.args[0];
                    data.Num = 1;
                    data.Type = (PropType)feff.args[0];
                    data.IsOverFlow = false;
                    _result2.Add(data);
                    list.RemoveAt(i);
                }
            }

            // Each Random reward takes args[0] of the last remaining effect with args[1] equal to
            // 1 as its ResultId, and that effect is removed so it is not rewarded twice.
            for (int i = 0; i < _result2.Count; i++)
            {
                for (int j = list.Count - 1; j >= 0; j--)
                {
                    if (list[j].args[1] == 1)
                    {
                        _result2[i].ResultId = list[j].args[0];
                        list.RemoveAt(j);
                        break;
                    }
                }
            }

            // Each effect still left becomes a Default, Walk-tagged reward, with Id and Type from
            // args[0] and Num from args[1].
            for (int i = 0; i < list.Count; i++)
            {
                pbFightEffect feff = list[i];
                RewardData data = new RewardData();
                data.RT = RewardType.Default;
                data.ST = SourceType.Walk;
                data.Id = feff.args[0];
                data.ResultId = data.Id;
                data.Num = feff.args[1];
                data.Type = (PropType)feff.args[0];
                data.IsOverFlow = false;
                _result2.Add(data);
            }

            // ShowReward ends with Release, and the empty case releases directly, so both branches
            // hand the instance back.
            ShowReward();
        }
        else
        {
            Release();
        }
    }

    /// <summary>
    /// 展示奖励（事件奖励、离散奖励奖励两个类型 -> EventReward DiscreteReward）
    /// 1.事件奖励 (有自己的特效，从自己建筑上弹出)、
    /// 2.离散奖励 ((有自己的特效，从与自己交互（地块或其他玩家）的玩家建筑上弹出)
    /// </summary>
    private void ShowReward(object obj = null)
    {
        // Returns without spawning anything and without calling Release when no battle is current.
        // This can happen when the call arrives late from the timer.
        if (BattleManager.Instance.CurrentBattle == null) return;

        BattleBase bb = BattleManager.Instance.CurrentBattle;
        BattleBase bm = BattleManager.Instance.CurrentBattle;
        BaseView view = null;

        // Picks the view passed to each RewardItem: the fight view for Pvp, Dungeon and Pve, and
        // the guidefight view for Guide. Observer leaves the view null.
        if (BattleManager.battleType == BattleType.Pvp || BattleManager.battleType == BattleType.Dungeon)
        {
            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            view = present.GetView("fight");
        }
        else if (BattleManager.battleType == BattleType.Guide)
        {
            GuideFightPresent present = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
            view = present.GetView("guidefight");
        }
        else if (BattleManager.battleType == BattleType.Observer)
        {

        }
        else if (BattleManager.battleType == BattleType.Pve)
        {
            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            view = present.GetView("fight");
        }

        // Counts the spawned objects so the sound can be chosen at the end.
        int k = 0;
        // Walk and TriggerEventProp spawn both lists from the local player's model, and each list
        // is skipped when it is null.
        if (_sourceType == SourceType.Walk || _sourceType == SourceType.TriggerEventProp)
        {
            if (_result1 != null)
            {
                for (int i = 0; i < _result1.Count; i++)
                {
                    for (int j = 0; j < _result1[i].Datas.Count; j++)
                    {
                        // One itempoint_item object per event entry. The pooled icon is attached
                        // under the prefab's first child with its world position kept, then reset
                        // to local zero and scale one so it sits at that child's origin.
                        GameObject adg = MonoBehaviour.Instantiate(Resources.Load("itempoint_item")) as GameObject;
                        GameObject icon = ItemPoolMgr.Instance.GetRewardItem(_result1[i].Datas[j].Id);
                        icon.transform.SetParent(adg.transform.GetChild(0), true);
                        icon.transform.localPosition = Vector3.zero;
                        icon.transform.localScale = Vector3.one;
                        GoUtils.SetLayer(adg, 23);
                        adg.transform.position = bb.LocalPlayer.Model.transform.position;
                        RewardItem ri = adg.AddComponent<RewardItem>();
                        ri.Icon = icon;
                        // Gets the entry, the view, the size of its own group and its index within
                        // that group, so the index restarts at 0 for each EventReward.
                        ri.Init(_result1[i].Datas[j], view, _result1[i].Datas.Count, j);
                        ri.SetFlyTarget(0f);
                        k++;
                    }
                }
            }

            if (_result2 != null)
            {
                for (int i = 0; i < _result2.Count; i++)
                {
                    // Discrete entries use the itempoint_hero prefab and pass the size of the
                    // whole _result2 list and their index in it.
                    GameObject adg = MonoBehaviour.Instantiate(Resources.Load("itempoint_hero")) as GameObject;
                    GameObject icon = ItemPoolMgr.Instance.GetRewardItem(_result2[i].Id);
                    icon.transform.SetParent(adg.transform.GetChild(0), true);
                    icon.transform.localPosition = Vector3.zero;
                    icon.transform.localScale = Vector3.one;
                    GoUtils.SetLayer(adg, 23);
                    adg.transform.position = bb.LocalPlayer.Model.transform.position;
                    RewardItem ri = adg.AddComponent<RewardItem>();
                    ri.Icon = icon;
                    ri.Init(_result2[i], view, _result2.Count, i);
                    ri.SetFlyTarget(0f);
                    k++;
                }
            }
        }
        else if (_sourceType == SourceType.Push)
        {
            // _result1 and _result2 are read here without null checks. Every Push path that
            // reaches this point set both of them first. With no event group, only the discrete
            // rewards are spawned.
            if (_result1.Count <= 0)
            {
                for (int i = 0; i < _result2.Count; i++)
                {
                    GameObject adg = MonoBehaviour.Instantiate(Resources.Load("itempoint_hero")) as GameObject;
                    GameObject icon = ItemPoolMgr.Instance.GetRewardItem(_result2[i].Id);
                    icon.transform.SetParent(adg.transform.GetChild(0), true);
                    icon.transform.localPosition = Vector3.zero;
                    icon.transform.localScale = Vector3.one;
                    GoUtils.SetLayer(adg, 23);
                    // When _defeatPlayer is null, the object keeps the position that Instantiate
                    // gave it.
                    if (_defeatPlayer != null) adg.transform.position = _defeatPlayer.Tower.transform.position;
                    RewardItem ri = adg.AddComponent<RewardItem>();
                    ri.Icon = icon;
                    ri.Init(_result2[i], view, _result2.Count, i);
                    ri.SetFlyTarget(0f);
                    k++;
                }
            }
            else
            {
                // When event groups exist, only those are spawned, from the local player's model.
                // The Attach-tagged _result2 entries get no object in this branch.
                for (int i = 0; i < _result1.Count; i++)
                {
                    for (int j = 0; j < _result1[i].Datas.Count; j++)
                    {
                        GameObject adg = MonoBehaviour.Instantiate(Resources.Load("itempoint_item")) as GameObject;
                        GameObject icon = ItemPoolMgr.Instance.GetRewardItem(_result1[i].Datas[j].Id);
                        icon.transform.SetParent(adg.transform.GetChild(0), true);
                        icon.transform.localPosition = Vector3.zero;
                        icon.transform.localScale = Vector3.one;
                        GoUtils.SetLayer(adg, 23);
                        adg.transform.position = bb.LocalPlayer.Model.transform.position;
                        RewardItem ri = adg.AddComponent<RewardItem>();
                        ri.Icon = icon;
                        ri.Init(_result1[i].Datas[j], view, _result1[i].Datas.Count, j);
                        ri.SetFlyTarget(0f);
                        k++;
                    }
                }

                if (_result2.Count > 0)
                {

                }
            }
        }
        else if (_sourceType == SourceType.Skill)
        {
            // Skill spawns only _result2, from the local player's model.
            for (int i = 0; i < _result2.Count; i++)
            {
                GameObject adg = MonoBehaviour.Instantiate(Resources.Load("itempoint_hero")) as GameObject;
                GameObject icon = ItemPoolMgr.Instance.GetRewardItem(_result2[i].Id);
                icon.transform.SetParent(adg.transform.GetChild(0), true);
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = Vector3.one;
                GoUtils.SetLayer(adg, 23);
                adg.transform.position = bb.LocalPlayer.Model.transform.position;
                RewardItem ri = adg.AddComponent<RewardItem>();
                ri.Icon = icon;
                ri.Init(_result2[i], view, _result2.Count, i);
                ri.SetFlyTarget(0f);
                k++;
            }
        }

        // Counts 1, 2, 3 and 5 each have their own sound id. Zero, 4 and every count above 5 fall
        // to the default, which uses the same id as 1.
        switch (k)
        {
            case 1: SoundMgr.Instance.PlaySoundEffect(30003); break;
            case 2: SoundMgr.Instance.PlaySoundEffect(30018); break;
            case 3: SoundMgr.Instance.PlaySoundEffect(30019); break;
            case 5: SoundMgr.Instance.PlaySoundEffect(30020); break;
            default: SoundMgr.Instance.PlaySoundEffect(30003); break;
        }

        // Every ShowReward call that gets past the battle check ends here.
        Release();
    }

    #region

    /// <summary>
    /// 优先处理金币类型
    /// </summary>
    private List<EventReward> HandleEventReward(ref List<pbFightEffect> list)
    {
        // The do body runs once even when no TriggerEventProp exists; it finds none, adds nothing
        // and the method returns an empty list.
        List<EventReward> results = new List<EventReward>();

        do
        {
            int dex = -1;
            for (int i = 0; i < list.Count; i++)
            {
                pbFightEffect feff = list[i];
                // Reads type with .Value, so an effect whose type has no value throws here, unlike
                // the GetValueOrDefault reads in the filters.
                if (feff.type.Value == (int)CommandEffType.TriggerEventProp)
                {
                    dex = i;
                    break;
                }
            }

            if (dex != -1)
            {
                // Each pass builds one group starting at the first TriggerEventProp index, passing
                // list by ref. The loop ends only once no TriggerEventProp remains, so EventReward
                // has to take entries out of list for this to finish.
                EventReward er = new EventReward(dex, ref list);
                results.Add(er);
            }
        }
        while (IsHasEvent(ref list));

        return results;
    }

    /// <summary>
    /// Uses the same test as the search in HandleEventReward and returns true as soon as any effect
    /// has type TriggerEventProp. It only reads list, despite the ref.
    /// </summary>
    private bool IsHasEvent(ref List<pbFightEffect> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            pbFightEffect feff = list[i];
            if (feff.type.Value == (int)CommandEffType.TriggerEventProp)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    /// <summary>
    /// 释放列表
    /// </summary>
    private void Release()
    {
        // Hands this instance to the current battle's RHandler. Every path reaches this except the
        // Observer branches, the timer-deferred path until its callback runs, and a ShowReward
        // call that finds no battle.
        BattleBase bb = BattleManager.Instance.CurrentBattle;
        bb.RHandler.Release(this);
    }
}
