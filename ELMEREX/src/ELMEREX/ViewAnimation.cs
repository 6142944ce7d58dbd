/*
 * Chooses which camera and background animations play at the start of each battle stage. The
 * choice depends on the camera animator's current state, how many players are alive and whose turn
 * it is. The constructor builds the list of known camera states and four transition tables, and
 * subscribes to the battle's stage-change event when a turn manager exists; OnDestroy must be
 * called to unsubscribe. StageStart events and OnJoin both run PlayViewAnim. It reads SceneAnims,
 * the pbRubikCube data and RubikMgr, then hands the chosen state to PlayAnims or to one of the
 * PlayStart helpers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using protobuf;

namespace ELMEREX{
public class ViewAnimation
{
    BattleBase _battle;

    pbRubikCube _data;
    string _stateName;

    /// <summary>
    /// The camera state names PlayViewAnim compares against; a state missing from this list can
    /// never be detected as current.
    /// </summary>
    String[] _camAnimNames;

    /// <summary>
    /// Used whenever three players are alive. Outside the base state the entries form the cycle 01
    /// → 02 → 03 → 01, and 03_iv leads into 03.
    /// </summary>
    Dictionary<string, string> _turnA3;
    /// <summary>
    /// Used when the local player's role has fallen. From 02 onward the camera alternates between
    /// 02 and 02_iv.
    /// </summary>
    Dictionary<string, string> _turnAD0;
    /// <summary>
    /// Used when the fallen role belongs to another player and is not on a left layer; 03 and 03_iv
    /// lead into each other.
    /// </summary>
    Dictionary<string, string> _turnAD1;
    /// <summary>
    /// Used when the other player's fallen role sits on a left layer; after entry, 01 and 01_iv
    /// alternate.
    /// </summary>
    Dictionary<string, string> _turnAD2;

    public ViewAnimation(BattleBase bt, pbRubikCube data)
	{
        _camAnimNames = new string[]{"Camera_next_anim", "Camera_next_01_anim", "Camera_next_02_anim",
				"Camera_next_03_anim", "Camera_next_01_anim_iv","Camera_next_02_anim_iv","Camera_next_03_anim_iv"};

        //-------|Camera_next_anim| 基础状态 Camera_next_01_anim |---------|
        _turnA3 = new Dictionary<string, string>();
        _turnA3.Add("Camera_next_anim", "Camera_next_01_anim");
        _turnA3.Add("Camera_next_01_anim", "Camera_next_02_anim");
        _turnA3.Add("Camera_next_03_anim", "Camera_next_01_anim");
        _turnA3.Add("Camera_next_02_anim", "Camera_next_03_anim");
        _turnA3.Add("Camera_next_03_anim_iv", "Camera_next_03_anim");

        //-------|Camera_next_anim| 基础状态 Camera_next_03_anim_iv  第一层为自己    闭合状态 |---------|
        _turnAD0 = new Dictionary<string, string>();
        _turnAD0.Add("Camera_next_03_anim", "Camera_next_01_anim");
        _turnAD0.Add("Camera_next_01_anim", "Camera_next_02_anim");
        _turnAD0.Add("Camera_next_02_anim", "Camera_next_02_anim_iv");
        _turnAD0.Add("Camera_next_02_anim_iv", "Camera_next_02_anim");

        //-------|Camera_next_anim| 基础状态 Camera_next_03_anim_iv  第二层为自己    第三层为队友 |---------|
        _turnAD1 = new Dictionary<string, string>();
        _turnAD1.Add("Camera_next_anim", "Camera_next_03_anim_iv");
        _turnAD1.Add("Camera_next_03_anim", "Camera_next_03_anim_iv");
        _turnAD1.Add("Camera_next_01_anim", "Camera_next_02_anim");
        _turnAD1.Add("Camera_next_02_anim", "Camera_next_03_anim");
        _turnAD1.Add("Camera_next_03_anim_iv", "Camera_next_03_anim");

        //-------|Camera_next_anim| 基础状态 Camera_next_anim  第一层为左边  第二层为自己 |---------|
        _turnAD2 = new Dictionary<string, string>();
        _turnAD2.Add("Camera_next_anim", "Camera_next_01_anim");
        _turnAD2.Add("Camera_next_03_anim", "Camera_next_01_anim");
        _turnAD2.Add("Camera_next_02_anim", "Camera_next_03_anim");
        _turnAD2.Add("Camera_next_01_anim", "Camera_next_01_anim_iv");
        _turnAD2.Add("Camera_next_01_anim_iv", "Camera_next_01_anim");

        _battle = bt;
        if (_battle.TM != null)
        {
            // Without a turn manager no stage events arrive, so only OnJoin can trigger the
            // animation.
            _battle.TM.OnStageChange += OnTurnStageChange;
        }
        _data = data;

    }
    #region 回合控制
    public void OnDestroy()
    {
        if (_battle != null && _battle.TM != null)
        {
            // Unsubscribing stops the turn manager from holding and calling this instance after it
            // is discarded.
            _battle.TM.OnStageChange -= OnTurnStageChange;
        }
    }

    public void OnTurnStageChange(GameStage gameStage)
    {
        switch (gameStage)
        {
            case GameStage.EventJudge:
                break;
            case GameStage.StageStart:
                PlayViewAnim();
                break;
			case GameStage.StagePrefinish:
			case GameStage.TurnEnd:
                break;
        }
    }
    #endregion

    public void OnJoin()
    {
        PlayViewAnim();
    }

    void PlayViewAnim()
    {
        if (SceneAnims.Instance == null || SceneAnims.Instance.TurnAnim == null)
        {
            return;
        }
        // Only layer 0 of the camera animator is inspected.
        AnimatorStateInfo state = SceneAnims.Instance.TurnAnim.GetCurrentAnimatorStateInfo(0);
        for (int i = 0; i < _camAnimNames.Length; ++i)
        {
            if (state.IsName(_camAnimNames[i]))
            {
                // If no listed name matches, _stateName keeps the value found on the previous
                // call.
                _stateName = _camAnimNames[i];
                break;
            }
        }
        // Requires current_act_user_id to have a value, since reading Value on an empty nullable
        // throws.
        int id = _data.current_act_user_id.Value;
        var curPlayer = _battle.GetPlayer(id);

        // Exactly three alive players selects the turn-based table; any other count uses the
        // fallen-role tables below.
        if (_battle.GetPlayerAlive() == 3)
        {
            //自己回合
            if (_battle.IsLocal(id))
            {
                //基础状态 特殊变换当前状态
                if (_stateName == "Camera_next_anim")
                {
                    // On the local turn in the base state, only the background animation changes
                    // and the camera stays put.
                    PlayStart0();
                }
                else if (_turnA3.ContainsKey(_stateName))
                {
                    // Once the camera has left the base state, the same table applies whether the
                    // turn is local or not. Each stage start advances one step, for example 02
                    // goes to 03.
                    PlayAnims(_turnA3[_stateName]);
                }
            }
            else
            {
                //判断当前角色的方向和位置及是否闭合
                if (RubikMgr.Instance.RubikInstance.IsLayerLeft(curPlayer.RoleData.square_id.Value))
                {
                    if (_stateName == "Camera_next_anim")
                    {
                        PlayStart2();
                    }
                    else if (_turnA3.ContainsKey(_stateName))
                    {
                        PlayAnims(_turnA3[_stateName]);
                    }
                }
                else
                {
                    if (_stateName == "Camera_next_anim")
                    {
                        PlayStart1();
                    }
                    else if (_turnA3.ContainsKey(_stateName))
                    {
                        PlayAnims(_turnA3[_stateName]);
                    }
                }
            }
        }
        else
        {
            //只有一对方倒下 根据敌我判断
            //倒下的角色 是角色倒下  可以使用当前角色的id而不用动画播放的id
            pbRole role = null;
            // Picks the first role with hp at or below 0, where missing hp counts as 0. If no role
            // matches, nothing plays.
            for (int i = 0; i < _data.role_list.Count; ++i)
            {
                if (_data.role_list[i].hp.GetValueOrDefault() <= 0)
                {
                    role = _data.role_list[i];
                    break;
                }
            }
            if (role != null)
            {
                //自己角色倒下  角色视角转到对方左右任意层  当前层为过度层
                if (_battle.IsLocal(role.user_id))
                {
                    if (_turnAD0.ContainsKey(_stateName))
                    {
                        PlayAnims(_turnAD0[_stateName]);
                    }
                }
                else
                {
                    // The side is decided by the fallen role's square, not by the acting player's.
                    if (RubikMgr.Instance.RubikInstance.IsLayerLeft(role.square_id.Value))
                    {
                        if (_turnAD2.ContainsKey(_stateName))
                        {
                            PlayAnims(_turnAD2[_stateName]);
                        }
                    }
                    else
                    {
                        if (_turnAD1.ContainsKey(_stateName))
                        {
                            PlayAnims(_turnAD1[_stateName]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays on both animators. It relies on SceneAnims.Instance existing, which PlayViewAnim
    /// checks before it gets here.
    /// </summary>
    void PlayAnims(string state)
    {
        if (SceneAnims.Instance.TurnAnim != null)
        {
            SceneAnims.Instance.TurnAnim.Play(state);
        }
        if (SceneAnims.Instance.TurnBgAnim != null)
        {
            // Background states reuse the camera names with the prefix swapped; for example,
            // Camera_next_02_anim becomes scenes_next_02_anim.
            string str = state.Replace("Camera", "scenes");
            SceneAnims.Instance.TurnBgAnim.Play(str);
        }
    }


    void PlayStart0()
    {
        if (SceneAnims.Instance.TurnBgAnim != null)
        {
            SceneAnims.Instance.TurnBgAnim.Play("scenes_next_02_anim");
        }
    }

    /// <summary>
    /// Leaves the base state toward a player who is not on a left layer: the camera goes to 01 and
    /// the background to 03.
    /// </summary>
    void PlayStart1()
    {
        if (SceneAnims.Instance.TurnAnim != null)
        {
            SceneAnims.Instance.TurnAnim.Play("Camera_next_01_anim");
        }
        if (SceneAnims.Instance.TurnBgAnim != null)
        {
            SceneAnims.Instance.TurnBgAnim.Play("scenes_next_03_anim");
        }
    }

    /// <summary>
    /// Leaves the base state toward a player on a left layer: the camera goes to 03_iv and the
    /// background to 01.
    /// </summary>
    void PlayStart2()
    {
        if (SceneAnims.Instance.TurnAnim != null)
        {
            SceneAnims.Instance.TurnAnim.Play("Camera_next_03_anim_iv");
        }
        if (SceneAnims.Instance.TurnBgAnim != null)
        {
            SceneAnims.Instance.TurnBgAnim.Play("scenes_next_01_anim");
        }
    }
}
}
