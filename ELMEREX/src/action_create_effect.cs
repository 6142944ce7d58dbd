/*
 * Spawns a named effect prefab from the effect resources at positions chosen by the action's
 * config, either all at once or, for multi-frame target effects, one skill target at a time. begin
 * either runs Logic at once or stores a delay that update counts down. Logic asks GetAllValue for
 * one AllValue per anchor (player, tower, cube, face, UI object or skill target), then loads,
 * parents, rotates and places a prefab for each usable entry. When the Target case sees a frame
 * length above one, GetAllValue sets intervalFrame instead of filling entries, Logic stops, and
 * update calls EffectCreateToTarget once per interval to spawn the next target from st. end spawns
 * any targets still left before the base end runs, and in the scene named FireTest the code sets
 * _inEditor, takes its fire source from FireType and skips the battle player list.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Action processor driven by begin, update and end; the state below is shared between the
/// immediate path (Logic) and the staggered path (EffectCreateToTarget).
/// </summary>
public class action_create_effect : action_processor
{

    /// <summary>
    /// Config for this frame, cast from frame.data in begin; every path reads offsets, names and
    /// flags from it.
    /// </summary>
    config_action_create_effect data;
    /// <summary>
    /// Frames still to wait before Logic runs; only a positive count is counted down by update.
    /// </summary>
    int leastStartFrame;
    /// <summary>
    /// Frames between two staggered spawns; -1 means no staggering, and GetAllValue sets it to at
    /// least 1 only in the multi-frame Target case.
    /// </summary>
    int intervalFrame = -1;
    /// <summary>
    /// Index of the next entry of st to spawn; it also scales the frame at which update fires the
    /// next spawn.
    /// </summary>
    int skillTargetIndex = 0;
    /// <summary>
    /// Filled with the skill's effect targets when staggering starts.
    /// </summary>
    List<ELMEREX.SkillTarget> intervalTarget;
    /// <summary>
    /// Effect targets read by Logic; EffectCreateToTarget walks this list by skillTargetIndex.
    /// </summary>
    List<ELMEREX.SkillTarget> st;

    ELMEREX.Player player;
    /// <summary>
    /// Source of fire position, rotation and last position for the FirePos and FireDes cases.
    /// </summary>
    FireBase fireBase;

    /// <summary>
    /// Set by Logic from the active scene name; when true, GetAllValue reads FireType instead of
    /// the battle and skips player-based cases.
    /// </summary>
    bool _inEditor;
    public action_create_effect()
    {
    }

    /// <summary>
    /// Reads the config, then either spawns now or arms the countdown that update uses to call
    /// Logic later.
    /// </summary>
    public override void begin()
    {
        base.begin();
        data = frame.data as config_action_create_effect;
        // A zero delay spawns within begin itself; for example delayFrame 3 leaves leastStartFrame
        // at 3 and Logic runs on the third update call.
        if (data.delayFrame == 0)
        {
            Logic();
        }
        else
        {
            leastStartFrame = data.delayFrame;
        }
    }
    /// <summary>
    /// Resolves the fire source and edit mode, gathers anchor entries from GetAllValue and creates
    /// one prefab per usable entry; any failure ends the whole action.
    /// </summary>
    void Logic()
    {
        // Without a resource name nothing can be loaded, so the action ends at once.
        if (String.IsNullOrEmpty(data.name))
        {
            end();
            return;
        }
        // Cached for the staggered path, which reads st rather than re-querying the skill.
        st = _effect.skill.GetTarget("effect");
        // The attack fire source is preferred; the effect fire source is used only when no attack
        // one exists, and param[0] of the found target is taken as the FireBase.
        ELMEREX.SkillTarget temp = _effect.skill.GetTarget("attack", "firebase");
        if (temp == null)
        {
            temp = _effect.skill.GetTarget("effect", "firebase");
        }
        if (temp != null)
        {
            fireBase = temp.param[0] as FireBase;
        }
        // In the FireTest scene the fire source comes from FireType and overrides anything found
        // on the skill.
        if (SceneManager.GetActiveScene().name == "FireTest")
        {
            _inEditor = true;
            fireBase = FireType._instance.fireScrpit;
        }
        else
        {
            _inEditor = false;
        }

        // Must run after _inEditor and fireBase are set, since GetAllValue reads both; it may also
        // switch on staggering by setting intervalFrame.
        AllValue[] g_value = GetAllValue();

        string name = null;
        for (int i = 0; i < g_value.Length; i++)
        {
            // Entries flagged _notUse (dead owner, missing shield, an existing effect with
            // showName, non-local target) are skipped without ending the action.
            if (g_value[i]._notUse)
            {
                continue;
            }
            // With formatName the entry's resourceId fills the name's placeholder; for example a
            // name of "hit_{0}" with resourceId 12 loads "hit_12".
            if (data.formatName)
            {
                name = string.Format(data.name, g_value[i].resourceId);
            }
            else
            {
                name = data.name;
            }

            GameObject axis_GO = new GameObject();
            axis_GO.transform.rotation = Quaternion.identity;

            Vector3 position = Vector3.zero;
            Vector3 scale = g_value[i].scale;
            Quaternion rotation = Quaternion.identity;

            position = g_value[i].position;
            rotation = g_value[i].rotation;

            Transform parent = g_value[i].parent;

            GameObject.Destroy(axis_GO);

            // A non-negative intervalFrame means GetAllValue chose staggered spawning, so nothing
            // is created here and update drives the spawns instead.
            if (intervalFrame >= 0)
            {
                return;
            }
            // An effect with the same showName already under the parent ends the action, so the
            // same effect is not stacked on one anchor.
            if (parent != null && !string.IsNullOrEmpty(data.showName) && parent.Find(data.showName) != null)
            {
                end();
                return;
            }
            // When the config asks for parenting but no parent was found, the action ends rather
            // than place an unparented effect; this also stops later entries in the loop.
            if (data.inParent && parent == null)
            {
                end();
                return;
            }

            // The prefab is loaded from the effect folder using the resolved name for both the
            // path suffix and the object name.
            GameObject effect_prefab = ResourceManager.Instance.LoadGameObject("effect/" + name, name);

            if (effect_prefab == null)
            {
                end();
                return;
            }

            // Renaming to showName is what lets the duplicate check above find this instance next
            // time.
            if (!string.IsNullOrEmpty(data.showName))
            {
                effect_prefab.name = data.showName;
            }

            // Parenting happens before rotation and position are set, so the world-space values
            // below are kept under the new parent.
            if (parent != null)
            {
                effect_prefab.transform.SetParent(parent);
            }

            // Resets scale after parenting so the effect does not inherit a size from the parent
            // transform.
            if (data.resetScale)
            {
                effect_prefab.transform.localScale = Vector3.one;
            }

            // Rotation is the sum of the prefab's own Euler angles, the anchor's angles and the
            // configured rotationOffset, rebuilt as one quaternion.
            effect_prefab.transform.rotation = Quaternion.Euler(effect_prefab.transform.rotation.eulerAngles + rotation.eulerAngles + data.rotationOffset);
            // The position offset is expressed in the effect's final rotation; for example a yaw
            // of 90 degrees turns an offset of (0,0,1) into (1,0,0) in world space.
            position += effect_prefab.transform.rotation * data.positionOffset;
            effect_prefab.transform.position = position;
        }
    }


    /// <summary>
    /// Builds the anchor entries for the configured offsetTarget; most cases fill the single preset
    /// slot, while Target and the All cases replace the array with one entry per target or player.
    /// </summary>
    public AllValue[] GetAllValue()
    {//填满所有变量

        // Starts with one default entry, so any case that breaks early returns a single entry with
        // default position and rotation rather than an empty array.
        AllValue[] g_value = new AllValue[1];

        ELMEREX.Player player_this = null;
        player_this = _effect.skill.Player;
        ELMEREX.Player player_target = null;
        player_target = _effect.skill.OPlayer;

        // In edit mode the list stays empty, and the All cases that run there use FireType
        // instead.
        List<ELMEREX.Player> players = new List<ELMEREX.Player>();
        if (!_inEditor)
        {
            players.AddRange(ELMEREX.BattleManager.Instance.CurrentBattle.GetAllPlayers());
        }

        // The offset target is read from frame.data again rather than from the cached data field.
        EffectOffsetTarget type = (frame.data as config_action_create_effect).offsetTarget;


        //用轴向确定朝向
        GameObject axis_GO = null;

        Quaternion rotation = Quaternion.identity;

        // Each case sets position and rotation, optionally a parent, and marks the entry _notUse
        // when its owner has no hp or the anchor should not get an effect.
        switch (type)
        {
            // Uses the fire source's current position and its Euler fire rotation; without a fire
            // source the entry keeps its default values.
            case EffectOffsetTarget.FirePos:
                if (fireBase != null)
                {
                    g_value[0].position = fireBase.FirePos;
                    g_value[0].rotation = Quaternion.Euler(fireBase.FireRotation);
                }
                break;
            // Places the effect at the fire source's last position and orients it along a cube
            // layer axis through a temporary helper object.
            case EffectOffsetTarget.FireDes:
                if (fireBase != null)
                {
                    g_value[0].position = fireBase.LastPos;

                    axis_GO = new GameObject();
                    axis_GO.transform.rotation = Quaternion.identity;
                    if (player_this != null)
                    {
                        // rotByAxis uses the layer axis of the player's TowerToward; deepRotByAxis
                        // passes that axis twice; with neither flag the rotation stays identity.
                        if (data.rotByAxis)
                        {
                            rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(player_this.TowerToward).Axis);
                        }
                        else if (data.deepRotByAxis)
                        {
                            Vector3 forwardAxis = ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(player_this.TowerToward).Axis;
                            rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, forwardAxis, forwardAxis);
                        }
                    }
                    else
                    {
                        // With no owning player the rotation is derived from Vector3.back instead
                        // of a layer axis.
                        rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, Vector3.back);
                    }
                    GameObject.Destroy(axis_GO);
                    g_value[0].rotation = rotation;
                }
                break;
            // Anchors to the casting player's model; a player with no hp, or no player at all,
            // marks the entry as not used.
            case EffectOffsetTarget.MyPlayer:
                if (_inEditor)
                {
                    break;
                }

                if (player_this != null)
                {
                    // hp of null counts as 0 through GetValueOrDefault, so a missing value is
                    // treated as dead.
                    if (player_this.RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[0] = SetPlayerOrTowerValueDate(player_this.Model.transform, ref g_value[0]);
                        if (data.formatName)
                        {
                            g_value[0].resourceId = player_this.RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[0]._notUse = true;
                    }
                }
                else
                {
                    g_value[0]._notUse = true;
                }

                break;
            // Anchors to the caster's tower; in edit mode the FireType tower stands in and the
            // resource id comes from the currently selected entry of list_tower.
            case EffectOffsetTarget.MyTower:
                if (!_inEditor)
                {
                    if (player_this != null && player_this.RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[0] = SetPlayerOrTowerValueDate(player_this.Tower.transform, ref g_value[0]);
                        if (data.formatName)
                        {
                            g_value[0].resourceId = player_this.RoleData.tower_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[0]._notUse = true;
                    }
                }
                else
                {
                    // Edit mode skips the hp check because no battle players exist there.
                    g_value[0] = SetPlayerOrTowerValueDate(FireType._instance.tower.transform, ref g_value[0]);

                    if (data.formatName)
                    {
                        g_value[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }

                }

                break;
            // Anchors to the opposing player's model; with no opposing player the default entry is
            // left as is instead of being marked unused.
            case EffectOffsetTarget.OpPlayer:

                if (_inEditor)
                {
                    break;
                }

                if (player_target == null)
                {
                    break;
                }

                if (player_target != null)
                {
                    if (player_target.RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[0] = SetPlayerOrTowerValueDate(player_target.Model.transform, ref g_value[0]);
                        if (data.formatName)
                        {
                            g_value[0].resourceId = player_target.RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[0]._notUse = true;
                    }
                }
                else
                {
                    g_value[0]._notUse = true;
                }

                break;
            // Same as OpPlayer but anchored to the opposing tower; in edit mode position and
            // rotation are copied from the FireType tower without parenting.
            case EffectOffsetTarget.OpTower:
                if (!_inEditor)
                {

                    if (player_target == null)
                    {
                        break;
                    }
                    if (player_target != null && player_target.RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[0] = SetPlayerOrTowerValueDate(player_target.Tower.transform, ref g_value[0]);
                        if (data.formatName)
                        {
                            g_value[0].resourceId = player_target.RoleData.tower_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[0]._notUse = true;
                    }
                }
                else
                {
                    // This branch does not go through SetPlayerOrTowerValueDate, so inParent and
                    // showName are not applied in edit mode.
                    g_value[0].position = FireType._instance.tower.transform.position;
                    g_value[0].rotation = FireType._instance.tower.transform.rotation;

                    if (data.formatName)
                    {
                        g_value[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            // Anchors to the centre of the cube under the caster's current square and face,
            // rotated along that square's layer axis.
            case EffectOffsetTarget.MyUnderFootCube:
                if (_inEditor)
                {
                    break;
                }

                if (player_this.RoleData.hp.GetValueOrDefault() > 0)
                {
                    axis_GO = new GameObject();
                    axis_GO.transform.rotation = Quaternion.identity;
                    // The helper object created here is destroyed after the switch.
                    rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(player_this.SquareId).Axis);

                    var cube = ELMEREX.RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(player_this.SquareId, player_this.FaceId);
                    g_value[0].position = cube.CenterPos;

                    g_value[0].rotation = rotation;

                    // With inParent the parent is the cube's visible object, optionally narrowed
                    // by parentPath.
                    if (data.inParent)
                    {
                        g_value[0].parent = cube.CurrShowGO.transform;
                        if (g_value[0].parent != null && !string.IsNullOrEmpty(data.parentPath))
                        {
                            g_value[0].parent = g_value[0].parent.Find(data.parentPath);
                        }
                        // An existing effect with showName under the parent marks the entry
                        // unused, so Logic skips it rather than ending.
                        if (!string.IsNullOrEmpty(data.showName) && g_value[0].parent.Find(data.showName) != null)
                        {
                            g_value[0]._notUse = true;
                        }
                    }
                }
                else
                {
                    g_value[0]._notUse = true;
                }
                break;
            // Like MyUnderFootCube but positioned at the face position from the Rubik instance,
            // with no parenting.
            case EffectOffsetTarget.MyUnderFootFace:
                if (_inEditor)
                {
                    break;
                }

                if (player_this.RoleData.hp.GetValueOrDefault() > 0)
                {
                    axis_GO = new GameObject();
                    axis_GO.transform.rotation = Quaternion.identity;
                    rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(player_this.SquareId).Axis);

                    g_value[0].position = ELMEREX.RubikMgr.Instance.RubikInstance.GetFacePos(player_this.SquareId, player_this.FaceId);
                    g_value[0].rotation = rotation;
                }
                else
                {
                    g_value[0]._notUse = true;
                }
                break;
            // Anchors to each skill effect target; a frame length above one switches to staggered
            // spawning instead of filling entries.
            case EffectOffsetTarget.Target:
                if (_inEditor)
                {
                    break;
                }

                List<ELMEREX.SkillTarget> _st = _effect.skill.GetTarget("effect");

                List<AllValue> value_list = new List<AllValue>();
                if (_st != null)
                {
                    // Staggered mode leaves g_value at its single default entry, and Logic then
                    // returns on seeing intervalFrame set.
                    if (_frame.frame_length > 1)
                    {
                        intervalTarget = new List<ELMEREX.SkillTarget>();
                        // The frame length is split evenly over targets; for example 10 frames and
                        // 3 targets give 3, while 10 frames and 20 targets give 0, which is raised
                        // to 1, and no targets give 1.
                        intervalFrame = _st.Count > 0 ? _frame.frame_length / _st.Count : 1;
                        if(intervalFrame <= 0)
                        {
                            intervalFrame = 1;
                        }
                        skillTargetIndex = 0;
                        intervalTarget.AddRange(_st);
                        break;
                    }
                    // Later sources override earlier ones in this order: a Vector3 in param[0],
                    // the target's go, a GameObject in param[0], a rotation in param[1], and
                    // finally a UI object.
                    for (int i = 0; i < _st.Count; i++)
                    {
                        AllValue value = new AllValue();
                        // Checks the exact runtime type, so only an unboxed Vector3 in the first
                        // parameter sets the position.
                        if (_st[i].param.Count > 0 && _st[i].param[0].GetType() == typeof(Vector3))
                        {
                            value.position = (Vector3)_st[i].param[0];
                        }
                        // The target's own object supplies position, rotation and, with inParent,
                        // the parent narrowed by parentPath.
                        if (_st[i].go != null)
                        {
                            GameObject go = _st[i].go;
                            value.position = go.transform.position;
                            value.rotation = go.transform.rotation;

                            if (data.inParent)
                            {
                                value.parent = go.transform;
                                if (value.parent != null && !string.IsNullOrEmpty(data.parentPath))
                                {
                                    value.parent = value.parent.Find(data.parentPath);
                                }
                            }
                        }

                        // A GameObject passed in the first parameter replaces what the go field
                        // set.
                        if (_st[i].param.Count > 0 && _st[i].param[0].GetType() == typeof(GameObject))
                        {
                            GameObject go = _st[i].param[0] as GameObject;
                            value.position = go.transform.position;
                            value.rotation = go.transform.rotation;

                            if (data.inParent)
                            {
                                value.parent = go.transform;
                                if (value.parent != null && !string.IsNullOrEmpty(data.parentPath))
                                {
                                    value.parent = value.parent.Find(data.parentPath);
                                }
                            }
                        }
                        // A second parameter is read as Euler angles when it is a Vector3 or used
                        // directly when it is a Quaternion; other types leave the rotation alone.
                        if (_st[i].param.Count > 1)
                        {
                            if (_st[i].param[1].GetType() == typeof(Vector3))
                            {
                                value.rotation = Quaternion.Euler((Vector3)(_st[i].param[1]));
                            }
                            else if (_st[i].param[1].GetType() == typeof(Quaternion))
                            {
                                value.rotation = (Quaternion)_st[i].param[1];
                            }

                        }

                        // Outside observer battles a named UI object from the fight view replaces
                        // both position and parent for every target.
                        if (!string.IsNullOrEmpty(data.uiObj) && ELMEREX.BattleManager.battleType != BattleType.Observer)
                        {
                            ELMEREX.FightPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                            ELMEREX.FightRoot root = (presenter.GetView("fight") as ELMEREX.FightView).FRoot;
                            Transform _transform = root.GetGO(data.uiObj).transform;
                            // For an object named "Dice" its first child is used as the anchor.
                            if (_transform.name == "Dice")
                            {
                                _transform = _transform.GetChild(0);
                            }
                            value.position = _transform.position;
                            value.parent = _transform;
                        }
                        value_list.Add(value);
                    }
                    g_value = value_list.ToArray();
                }
                break;

            // One entry per battle player, each parented to that player's model when inParent is
            // set; players with no hp keep a slot but are marked unused.
            case EffectOffsetTarget.AllPlayer:
                if (_inEditor)
                {
                    break;
                }

                g_value = new AllValue[players.Count];
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[i] = SetPlayerOrTowerValueDate(players[i].Model.transform, ref g_value[i]);
                        if (data.formatName)
                        {
                            g_value[i].resourceId = players[i].RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[i]._notUse = true;
                    }
                }
                break;
            // One entry per battle player tower; edit mode instead yields two entries, the
            // FireType tower and target tower, both using the selected list_tower id.
            case EffectOffsetTarget.AllTower:
                if (!_inEditor)
                {
                    g_value = new AllValue[players.Count];
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (players[i].RoleData.hp.GetValueOrDefault() > 0)
                        {
                            g_value[i] = SetPlayerOrTowerValueDate(players[i].Tower.transform, ref g_value[i]);
                            if (data.formatName)
                            {
                                g_value[i].resourceId = players[i].RoleData.tower_id.GetValueOrDefault();
                            }
                        }
                        else
                        {
                            g_value[i]._notUse = true;
                        }
                    }
                }
                else
                {
                    // Both editor entries take the same resource id from the selected list_tower
                    // entry.
                    g_value = new AllValue[2];
                    g_value[0].position = FireType._instance.tower.transform.position;
                    g_value[0].rotation = FireType._instance.tower.transform.rotation;
                    if (data.formatName)
                    {
                        g_value[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }

                    g_value[1].position = FireType._instance.targetTower.transform.position;
                    g_value[1].rotation = FireType._instance.targetTower.transform.rotation;
                    if (data.formatName)
                    {
                        g_value[1].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            // One entry per other player's tower, used only when that player has both hp and a
            // shield above zero.
            case EffectOffsetTarget.AllOtherTowerHasShield:
                if (!_inEditor)
                {
                    // Removing the caster from the local list changes only this copy, so slot
                    // indexes line up with the remaining players.
                    players.Remove(player_this);
                    g_value = new AllValue[players.Count];
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (players[i].RoleData.hp.GetValueOrDefault() > 0)
                        {
                            if (players[i].RoleData.shield.GetValueOrDefault() > 0)
                            {
                                g_value[i] = SetPlayerOrTowerValueDate(players[i].Tower.transform, ref g_value[i]);
                                if (data.formatName)
                                {
                                    g_value[i].resourceId = players[i].RoleData.tower_id.GetValueOrDefault();
                                }
                            }
                            else
                            {
                                g_value[i]._notUse = true;
                            }
                        }
                        else
                        {
                            g_value[i]._notUse = true;
                        }
                    }
                }
                else
                {
                    g_value = new AllValue[1];
                    g_value[0].position = FireType._instance.tower.transform.position;
                    g_value[0].rotation = FireType._instance.tower.transform.rotation;
                    if (data.formatName)
                    {
                        g_value[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            // One entry per other player's model, skipping the caster and marking players with no
            // hp as unused.
            case EffectOffsetTarget.AllOtherPlayer:
                if (_inEditor)
                {
                    break;
                }

                players.Remove(player_this);
                g_value = new AllValue[players.Count];
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].RoleData.hp.GetValueOrDefault() > 0)
                    {
                        g_value[i] = SetPlayerOrTowerValueDate(players[i].Model.transform, ref g_value[i]);
                        if (data.formatName)
                        {
                            g_value[i].resourceId = players[i].RoleData.player_id.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        g_value[i]._notUse = true;
                    }
                }
                break;
            // One entry per other player's tower; in edit mode the single preset entry is moved to
            // the FireType target tower.
            case EffectOffsetTarget.AllOtherTower:
                if (!_inEditor)
                {
                    players.Remove(player_this);
                    g_value = new AllValue[players.Count];
                    for (int i = 0; i < players.Count; i++)
                    {
                        if (players[i].RoleData.hp.GetValueOrDefault() > 0)
                        {
                            g_value[i] = SetPlayerOrTowerValueDate(players[i].Tower.transform, ref g_value[i]);
                            if (data.formatName)
                            {
                                g_value[i].resourceId = players[i].RoleData.tower_id.GetValueOrDefault();
                            }
                        }
                        else
                        {
                            g_value[i]._notUse = true;
                        }
                    }
                }
                else
                {
                    // Writes into the initial one-entry array, so edit mode yields exactly one
                    // entry here.
                    g_value[0].position = FireType._instance.targetTower.transform.position;
                    g_value[0].rotation = FireType._instance.targetTower.transform.rotation;
                    if (data.formatName)
                    {
                        g_value[0].resourceId = FireType._instance.list_tower[FireType._instance.index].id;
                    }
                }
                break;
            // Anchors to a named object in the fight UI and parents the effect to it; observers
            // and edit mode get the default entry.
            case EffectOffsetTarget.UI:
                if (_inEditor)
                {
                    break;
                }
                // Observer battles leave the default entry untouched.
                if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                {
                    break;
                }
                if (!String.IsNullOrEmpty(data.uiObj))
                {
                    ELMEREX.FightRoot root = null;
                    if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                    {
                        ELMEREX.ObserverFightPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.ObserverFightPresent>("observerfight");
                        root = (presenter.GetView("observerfight") as ELMEREX.ObserverFightView).root as ELMEREX.FightRoot;
                    }
                    else
                    {
                        ELMEREX.FightPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                        root = (presenter.GetView("fight") as ELMEREX.FightView).FRoot;
                    }

                    GameObject obj = root.GetGO(data.uiObj);
                    Transform obj_t = null;
                    if (obj != null)
                    {
                        obj_t = root.GetGO(data.uiObj).transform;
                    }

                    if (obj_t != null)
                    {
                        if (obj_t.name == "Dice")
                        {
                            obj_t = obj_t.GetChild(0);
                        }
                        g_value[0].position = obj_t.position;
                        g_value[0].parent = obj_t;
                    }
                }
                break;
            // Like UI, but only when the opposing player is the local one; otherwise, or when no
            // UI name is set, the entry is marked unused.
            case EffectOffsetTarget.TargetUI:
                if (_inEditor)
                {
                    break;
                }
                else
                {
                    if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                    {
                        break;
                    }
                    if (!String.IsNullOrEmpty(data.uiObj))
                    {
                        // IsLocal restricts the UI effect to the client whose player is the
                        // target.
                        if (player_target != null && player_target.IsLocal)
                        {
                            ELMEREX.FightRoot root = null;
                            if (ELMEREX.BattleManager.battleType == BattleType.Observer)
                            {
                                ELMEREX.ObserverFightPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.ObserverFightPresent>("observerfight");
                                root = (presenter.GetView("observerfight") as ELMEREX.ObserverFightView).root as ELMEREX.FightRoot;
                            }
                            else
                            {
                                ELMEREX.FightPresent presenter = PresenterMgr.Instance.GetPresenter<ELMEREX.FightPresent>("fight");
                                root = (presenter.GetView("fight") as ELMEREX.FightView).FRoot;
                            }

                            GameObject obj = root.GetGO(data.uiObj);
                            Transform obj_t = null;
                            if (obj != null)
                            {
                                obj_t = root.GetGO(data.uiObj).transform;
                            }

                            if (obj_t != null)
                            {
                                if (obj_t.name == "Dice")
                                {
                                    obj_t = obj_t.GetChild(0);
                                }
                                g_value[0].position = obj_t.position;
                                g_value[0].parent = obj_t;
                            }
                        }
                        else
                        {
                            g_value[0]._notUse = true;
                        }
                    }
                    else
                    {
                        g_value[0]._notUse = true;
                    }
                    break;
                }
        }

        // Releases the temporary axis object left by the cube and face cases so no helper objects
        // remain in the scene.
        if (axis_GO != null)
        {
            GameObject.Destroy(axis_GO);
        }
        return g_value;
    }

    /// <summary>
    /// Copies a transform's position and rotation into the entry and, with inParent, resolves the
    /// parent and the duplicate check; the result is both written through ref and returned.
    /// </summary>
    AllValue SetPlayerOrTowerValueDate(Transform parent, ref AllValue value)
    {
        // Before begin sets data there are no flags to apply, so the entry is returned unchanged.
        if (data == null)
        {
            return value;
        }
        value.position = parent.position;
        value.rotation = parent.rotation;
        // With inParent the parent may be a child found by parentPath, and the final position and
        // rotation come from that child rather than from the given transform.
        if (data.inParent)
        {
            value.parent = parent;
            if (value.parent != null && !string.IsNullOrEmpty(data.parentPath))
            {
                value.parent = value.parent.Find(data.parentPath);
            }
            // Marks the entry unused when an effect with the same showName already sits under the
            // resolved parent.
            if (!string.IsNullOrEmpty(data.showName) && value.parent.Find(data.showName) != null)
            {
                value._notUse = true;
            }
            // Taking position and rotation from the resolved parent keeps the effect aligned with
            // the child it will be attached to.
            value.position = value.parent.position;
            value.rotation = value.parent.rotation;
        }

        return value;
    }

    /// <summary>
    /// Spawns the effect for the next entry of st and advances skillTargetIndex; returns true on a
    /// spawn and false when not staggering, when targets run out or on failure, and failures also
    /// end the action.
    /// </summary>
    bool EffectCreateToTarget()
    {
        try
        {
            // Only staggered mode spawns here; the -1 default makes every call from update a
            // no-op.
            if (intervalFrame < 0)
            {
                return false;
            }
            // Once every target has been used the method reports false, which is what stops the
            // loop in end.
            if (st == null || st.Count <= skillTargetIndex)
            {
                return false;
            }
            ELMEREX.SkillTarget sTarget = st[skillTargetIndex];
            // The index is advanced before spawning, so a failed target is not retried.
            skillTargetIndex++;


            config_action_create_effect data = frame.data as config_action_create_effect;

            GameObject effect_prefab = null;
            GameObject axis_GO = new GameObject();
            axis_GO.transform.rotation = Quaternion.identity;

            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            if (sTarget.param != null || sTarget.param.Count == 0)
            {
                effect_prefab = ResourceManager.Instance.LoadGameObject("effect/" + data.name, data.name);

                if (effect_prefab == null)
                {
                    end();
                    return false;
                }

                // The position offset is applied in the target object's local space through
                // TransformPoint.
                position = sTarget.go.transform.TransformPoint(data.positionOffset);
                effect_prefab.transform.position = position;
                effect_prefab.transform.rotation = Quaternion.identity;
                // With rotByAxis the rotation follows the layer axis of the cube that owns the
                // target, found through CubeMono in its parents.
                if (data.rotByAxis)
                {
                    axis_GO.transform.rotation = Quaternion.identity;
                    ELMEREX.CubeMono cubeMono = sTarget.go.GetComponentInParent<ELMEREX.CubeMono>();
                    if (cubeMono == null)
                    {
                        GameObject.Destroy(axis_GO);
                        end();
                        return false;
                    }
                    // Cube_Layer maps the cube id to the layer whose axis orients the effect.
                    rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(ELMEREX.RubikDefine.Cube_Layer[cubeMono.CubeID]).Axis);
                    effect_prefab.transform.rotation = Quaternion.Euler(effect_prefab.transform.rotation.eulerAngles + rotation.eulerAngles + data.rotationOffset);
                }
            }
            else if (data.rotByAxis)
            {
                if (sTarget.param == null || sTarget.param.Count == 0)
                {
                    GameObject.Destroy(axis_GO);
                    return false;
                }
                ELMEREX.Cube cube = ELMEREX.RubikMgr.Instance.RubikInstance.GetCubeByCubeObj(sTarget.go);
                if (cube == null)
                {
                    GameObject.Destroy(axis_GO);
                    end();
                    return false;
                }
                for (int i = 0; i < sTarget.param.Count; i++)
                {
                    ELMEREX.Face face = cube.GetFace((int)sTarget.param[i]);
                    axis_GO.transform.rotation = Quaternion.identity;
                    rotation = ELMEREX.RubikUtils.RotateGameobject(axis_GO, ELMEREX.RubikMgr.Instance.RubikInstance.GetLayer(face.FaceType).Axis);
                    effect_prefab.transform.rotation = Quaternion.Euler(effect_prefab.transform.rotation.eulerAngles + rotation.eulerAngles + data.rotationOffset);
                }
            }
            GameObject.Destroy(axis_GO);

            return true;
        }
        catch (Exception)
        {
            end();
            return false;
        }
    }

    /// <summary>
    /// Called each skill frame; fires at most one staggered spawn per call and runs the delayed
    /// Logic when the countdown reaches zero, returning true only on that call.
    /// </summary>
    public override bool update(int current_skill_frame, float time)
    {

        // The next spawn is due at frame_index plus index times interval; for example frame_index
        // 5 and interval 3 spawn targets at frames 5, 8 and 11.
        if (frame.frame_index + (skillTargetIndex) * intervalFrame <= current_skill_frame)
        {
            EffectCreateToTarget();
        }

        // Counts the begin delay down one call at a time and starts Logic when it hits zero.
        if (leastStartFrame > 0)
        {
            leastStartFrame--;
            if (leastStartFrame == 0)
            {
                Logic();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// In staggered mode every target not yet spawned is created before the action finishes, so
    /// ending early still shows all effects.
    /// </summary>
    public override void end()
    {
        // Loops until EffectCreateToTarget reports no more spawns, then hands over to the base
        // end.
        if (intervalFrame >= 0)
        {
            while (true)
            {
                if (!EffectCreateToTarget())
                {
                    break;
                }
            }
        }
        base.end();
    }
}
