/*
 * Shows or hides scene objects for a skill effect, based on a config_action_chang_status entry
 * attached to the action frame. begin reads that config, calls GetAllValue to work out which
 * GameObjects the config's offsetTarget points at, then calls SetActive(data.setActive) on each
 * usable one. GetAllValue builds an AllValue array from the battle's players, towers, skill
 * targets, cube or fight UI. When formatName is set, it also records a resource id for each entry,
 * which begin uses to look up a named child. update and end add no behaviour of their own, so all
 * the work happens once, at begin.
 */
using System.Collections.Generic;
using UnityEngine;

public class action_chang_status : action_processor {
    /// <summary>
    /// Set in begin from frame.data. GetAllValue reads it, so GetAllValue must only be called after
    /// begin has assigned it.
    /// </summary>
    private config_action_chang_status data;
    /// <summary>
    /// Reset to 0 by the Target case when the frame spans several frames, together with
    /// intervalTarget and intervalFrame.
    /// </summary>
    private int skillTargetIndex;
    /// <summary>
    /// Copy of the skill's "effect" targets, kept by the Target case only when the frame length is
    /// above 1.
    /// </summary>
    private List<ELMEREX.SkillTarget> intervalTarget;

    /// <summary>
    /// Defaults to false. When true, most cases leave the default entry untouched, and the tower
    /// cases read from FireType._instance instead of the battle.
    /// </summary>
    private bool _inEditor;
    /// <summary>
    /// Stays -1 until the Target case computes how many frames each target gets.
    /// </summary>
    private int intervalFrame = -1;
    public action_chang_status()
    {
    }
    /// <summary>
    /// Runs the visibility change once, at the start of the action, over every entry GetAllValue
    /// returns.
    /// </summary>
    public override void begin()
    {
        base.begin();
        // The cast gives null if frame.data is a different config type, so this action expects its
        // own config class.
        data = frame.data as config_action_chang_status;
        AllValue[] obj = GetAllValue();
        string tmpName = null;

        for (int i = 0; i < obj.Length; i++)
        {
            // Entries for dead players, or players without a shield where one is required, are
            // flagged _notUse and left alone.
            if (obj[i]._notUse)
            {
                continue;
            }
            // Slots the switch never filled keep a null obj, for example a missing opponent or an
            // empty UI name, and are skipped here.
            if (obj[i].obj == null)
            {
                continue;
            }
            // The name is a format string with the resource id as argument. For example, name
            // "fx_{0}" with resourceId 12 gives "fx_12". If the child is found, it is toggled
            // instead of the root object; otherwise the root itself is toggled.
            if (data.formatName && !string.IsNullOrEmpty(data.name))
            {
                tmpName = string.Format(data.name, obj[i].resourceId);
                Transform tmpTrans = obj[i].obj.transform.Find(tmpName);
                if (tmpTrans != null)
                {
                    obj[i].obj = tmpTrans.gameObject;
                };
            }
            obj[i].obj.SetActive(data.setActive);
        }
    }
    /// <summary>
    /// Returns one AllValue per candidate object. Single-target cases fill the default one-slot
    /// array. The All* and Target cases replace it with an array sized to the player or target
    /// list, so indices line up with list positions.
    /// </summary>
    public AllValue[] GetAllValue()
    {
        AllValue[] obj = new AllValue[1];

        ELMEREX.Player local = null;
        local = this._effect.skill.Player;
        ELMEREX.Player target = null;
        target = this._effect.skill.OPlayer;
        List<ELMEREX.Player> list = new List<ELMEREX.Player>();

        if (!_inEditor)
        {
            // Only the All* cases index this list. AllOther* cases first remove the local player
            // from it.
            list.AddRange(ELMEREX.BattleManager.Instance.CurrentBattle.GetAllPlayers());
        }
        EffectOffsetTarget offsetTarget = data.offsetTarget;
        GameObject tempTarget = null;
        Quaternion rot = Quaternion.identity;
        switch (offsetTarget)
        {
            case EffectOffsetTarget.MyPlayer:
                if (_inEditor)
                {
                    break;
                }
                // The lifted comparison on hp is false when hp has no value, so a player with
                // unknown hp is treated like a dead one and flagged _notUse.
                if (local != null && local.RoleData.hp > 0)
                {
                    obj[0].obj = local.Model;
                    if (data.formatName)
                    {
                        obj[0].resourceId = local.RoleData.player_id.GetValueOrDefault();
                    }
                }
                else
                {
                    obj[0]._notUse = true;
                }
                break;
            case EffectOffsetTarget.MyTower:
                if (!_inEditor)
                {
                    if (local != null && local.RoleData.hp > 0)
                    {
                        obj[0].obj = local.Tower;
                        if (data.formatName)
                        {
                            obj[0].resourceId = local.RoleData.tower_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        obj[0]._notUse = true;
                    }
                }
                else
                {
                    // Outside battle the tower comes from FireType._instance, and its resource id
                    // is the id of the list_tower entry at the current index.
                    obj[0].obj = FireType._instance.tower;
                    if (data.formatName)
                    {
                        obj[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            case EffectOffsetTarget.OpPlayer:
                if (_inEditor)
                {
                    break;
                }
                // A missing opponent leaves the slot empty rather than flagged. begin skips both
                // kinds the same way.
                if (target == null)
                {
                    break;
                }
                if (target != null && target.RoleData.hp.GetValueOrDefault() > 0)
                {
                    obj[0].obj = target.Model;
                    if (data.formatName)
                    {
                        obj[0].resourceId = target.RoleData.player_id.GetValueOrDefault();
                    }
                }
                else
                {
                    obj[0]._notUse = true;
                }
                break;
            case EffectOffsetTarget.OpTower:
                if (!_inEditor)
                {
                    if (target == null)
                    {
                        break;
                    }
                    if (target != null && target.RoleData.hp.GetValueOrDefault() > 0)
                    {
                        obj[0].obj = target.Tower;
                        if (data.formatName)
                        {
                            obj[0].resourceId = target.RoleData.tower_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        obj[0]._notUse = true;
                    }
                }
                else
                {
                    obj[0].obj = FireType._instance.tower;
                    if (data.formatName)
                    {
                        obj[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            case EffectOffsetTarget.MyUnderFootCube:
                if (_inEditor)
                {
                    break;
                }
                // Unlike the player cases, local is not null-checked here before RoleData is read.
                if (local.RoleData.hp > 0)
                {
                    // A temporary object is rotated to the axis of the player's layer. It is
                    // destroyed once the switch ends.
                    tempTarget = new GameObject();
                    tempTarget.transform.rotation = Quaternion.identity;
                    rot = ELMEREX.RubikUtils.RotateGameobject(tempTarget, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(local.SquareId).Axis);
                    // The cube on the player's square and face supplies the object to toggle,
                    // which is whatever it is currently showing.
                    ELMEREX.Cube tempCube = ELMEREX.RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(local.SquareId, local.FaceId);
                    obj[0].obj = tempCube.CurrShowGO;
                }
                else
                {
                    obj[0]._notUse = true;
                }
                break;
            case EffectOffsetTarget.Target:
                if (_inEditor)
                {
                    break;
                }
                List<ELMEREX.SkillTarget> skillTargetList = _effect.skill.GetTarget("effect");
                List<AllValue> tmpTargetCube = new List<AllValue>();
                if (skillTargetList != null)
                {
                    // For multi-frame actions, the targets are spread over the frame length
                    // instead of being toggled at once. For example, 10 frames over 3 targets
                    // gives 10 / 3 = 3 frames each. With 2 frames over 5 targets the division
                    // gives 0, which is raised to 1. An empty list also gives 1.
                    if (_frame.frame_length > 1)
                    {
                        this.intervalTarget = new List<ELMEREX.SkillTarget>();
                        intervalFrame = skillTargetList.Count > 0 ? _frame.frame_length / skillTargetList.Count : 1;
                        if (intervalFrame <= 0)
                        {
                            intervalFrame = 1;
                        }
                        skillTargetIndex = 0;
                        intervalTarget.AddRange(skillTargetList);
                        // Leaving here returns the untouched one-slot array, whose obj is null, so
                        // begin toggles nothing in this branch.
                        break;
                    }
                    for (int j = 0; j < skillTargetList.Count; j++)
                    {
                        AllValue allTarget;
                        allTarget = new AllValue();
                        if (skillTargetList[j].go != null)
                        {
                            GameObject tmpGO = skillTargetList[j].go;
                            allTarget.obj = tmpGO;

                        }
                        // The check compares the exact runtime type. Because this assignment comes
                        // after the go one, a GameObject in param[0] takes precedence over go.
                        if (skillTargetList[j].param.Count > 0 && skillTargetList[j].param[0].GetType() == typeof(GameObject))
                        {
                            GameObject tmpGO = skillTargetList[j].param[0] as GameObject;
                            allTarget.obj = tmpGO;

                        }
                        tmpTargetCube.Add(allTarget);
                    }
                    obj = tmpTargetCube.ToArray();
                }
                break;
            case EffectOffsetTarget.AllPlayer:
                if (_inEditor)
                {
                    break;
                }
                // Every battle player gets a slot. Dead ones are flagged rather than dropped, so
                // the array length always equals list.Count.
                obj = new AllValue[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].RoleData.hp > 0)
                    {
                        obj[i].obj = list[i].Model;
                        if (data.formatName)
                        {
                            obj[i].resourceId = list[i].RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        obj[i]._notUse = true;
                    }
                }
                break;
            case EffectOffsetTarget.AllTower:
                if (!_inEditor)
                {
                    obj = new AllValue[list.Count];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].RoleData.hp > 0)
                        {
                            obj[i].obj = list[i].Tower;
                            if (data.formatName)
                            {
                                obj[i].resourceId = list[i].RoleData.tower_id.GetValueOrDefault();
                            }
                        }
                        else
                        {
                            obj[i]._notUse = true;
                        }
                    }
                }
                else
                {
                    // The editor case yields two entries, the player tower and the target tower.
                    // Both take the resource id of the same list_tower entry.
                    obj = new AllValue[2];
                    obj[0].obj = FireType._instance.tower;
                    if (data.formatName)
                    {
                        obj[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                    obj[1].obj = FireType._instance.targetTower;
                    if (data.formatName)
                    {
                        obj[1].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            case EffectOffsetTarget.AllOtherTowerHasShield:
                if (!_inEditor)
                {
                    // Remove deletes only the first match. If local is null or not in the list,
                    // the list is unchanged and every player is kept.
                    list.Remove(local);
                    obj = new AllValue[list.Count];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].RoleData.hp > 0)
                        {
                            // Only living players whose shield is above zero keep their tower. All
                            // others fall through to be flagged _notUse.
                            if (list[i].RoleData.shield > 0)
                            {
                                obj[i].obj = list[i].Tower;
                                if (data.formatName)
                                {
                                    obj[i].resourceId = list[i].RoleData.tower_id.GetValueOrDefault();
                                }
                                continue;
                            }
                        }

                        obj[i]._notUse = true;
                    }
                }
                else
                {
                    obj = new AllValue[1];
                    obj[0].obj = FireType._instance.tower;
                    if (data.formatName)
                    {
                        obj[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            case EffectOffsetTarget.AllOtherPlayer:
                if (_inEditor)
                {
                    break;
                }
                list.Remove(local);
                obj = new AllValue[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].RoleData.hp > 0)
                    {
                        obj[i].obj = list[i].Model;
                        if (data.formatName)
                        {
                            obj[i].resourceId = list[i].RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        obj[i]._notUse = true;
                    }
                }
                break;
            case EffectOffsetTarget.AllOtherTower:
                if (!_inEditor)
                {
                    list.Remove(local);
                    obj = new AllValue[list.Count];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].RoleData.hp > 0)
                        {
                            obj[i].obj = list[i].Tower;
                            if (data.formatName)
                            {
                                obj[i].resourceId = list[i].RoleData.tower_id.GetValueOrDefault();
                            }
                        }
                        else
                        {
                            obj[i]._notUse = true;
                        }
                    }
                }
                else
                {
                    // The editor case reuses the initial one-slot array and points it at the
                    // target tower.
                    obj[0].obj = FireType._instance.targetTower;
                    if (data.formatName)
                    {
                        obj[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            case EffectOffsetTarget.UI:
                if (_inEditor)
                {
                    break;
                }
                Transform tempFatherui = null;
                ELMEREX.FightRoot tempFightRoot = null;
                // The fight root comes from the observer presenter in observer battles and from
                // the normal fight presenter otherwise. The same lookup is repeated in TargetUI.
                if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                {
                    var tempResult = PresenterMgr.Instance.GetPresenter<ELMEREX.ObserverFightPresent>("observerfight");
                    tempFightRoot = (tempResult.GetView("observerfight") as ELMEREX.ObserverFightView).root as ELMEREX.FightRoot;
                }
                else
                {
                    var tempResult = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                    tempFightRoot = (tempResult.GetView("fight") as ELMEREX.FightView).FRoot;
                }

                // data.path selects a sub-object of the fight root through GetGO. If it resolves
                // to nothing, the root's own transform is used as parent.
                if (!string.IsNullOrEmpty(data.path))
                {
                    tempFatherui = tempFightRoot.GetGO(data.path).transform;
                }
                if (tempFatherui == null)
                {
                    tempFatherui = tempFightRoot.transform;
                }
                // data.name is used here as a direct child path, not as a format string. In this
                // case resourceId is never set.
                if (!string.IsNullOrEmpty(data.name))
                {
                    GameObject tempTargetGo = tempFatherui.Find(data.name).gameObject;
                    obj[0].obj = tempTargetGo;
                }
                break;
            case EffectOffsetTarget.TargetUI:
                #region
                if (_inEditor)
                {
                    break;
                }
                if (target == null)
                {
                    break;
                }
                // The target's UI is touched only when the opponent is the local player. For any
                // other player this case yields the empty default entry.
                if (!target.IsLocal)
                {
                    break;
                }
                tempFatherui = null;
                tempFightRoot = null;
                if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                {
                    var tempResult = PresenterMgr.Instance.GetPresenter<ELMEREX.ObserverFightPresent>("observerfight");
                    tempFightRoot = (tempResult.GetView("observerfight") as ELMEREX.ObserverFightView).root as ELMEREX.FightRoot;
                }
                else
                {
                    var tempResult = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                    tempFightRoot = (tempResult.GetView("fight") as ELMEREX.FightView).FRoot;
                }

                if (!string.IsNullOrEmpty(data.path))
                {
                    tempFatherui = tempFightRoot.GetGO(data.path).transform;
                }
                if (tempFatherui == null)
                {
                    tempFatherui = tempFightRoot.transform;
                }
                if (!string.IsNullOrEmpty(data.name))
                {
                    GameObject tempTargetGo = tempFatherui.Find(data.name).gameObject;
                    obj[0].obj = tempTargetGo;

                }
                break;
            #endregion
        }
        // Removes the helper object made in the MyUnderFootCube case. Unity destroys it at the end
        // of the frame.
        if (tempTarget != null)
        {
            GameObject.Destroy(tempTarget);
        }
        return obj;

    }
    /// <summary>
    /// Returns true on every frame and does nothing else; all visibility changes were made in
    /// begin.
    /// </summary>
    public override bool update(int current_skill_frame, float time)
    {
        return true;
    }
    public override void end()
    {
        base.end();
    }
}
