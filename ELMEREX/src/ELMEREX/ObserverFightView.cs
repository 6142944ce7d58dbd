/*
 * Runs the battle screen for a spectator or an eliminated player. Init hooks the buttons and chat
 * panel once; each open then subscribes to the fight model's change events and the current
 * ObserverBattle's turn-stage events, and resets the chat, items, players, dice, skill gauge and
 * event rows. Model changes go to OnChange, which updates energy, item slots and defeat
 * animations. Stage changes go to OnTurnStageChange, which plays turn banners, camera animations
 * and the end-of-match prompt, while UpdateView keeps masks, chat filtering and the countdown in
 * step each frame. OnViewClose undoes the subscriptions and destroys the three dice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using protobuf;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using System;

namespace ELMEREX
{
/// <summary>
/// View side of the observer fight screen; the presenter, its models and the FightRoot widget
/// references all come from Init.
/// </summary>
public class ObserverFightView : BaseView
{
    private ObserverFightPresent _present;
    private ObserverBattle _battle;
    private FightRoot _root;
    /// <summary>
    /// True while the emoji panel's scale tween runs; OnChatBt and SendEmojiBt return early while
    /// it is set, so taps cannot start overlapping tweens.
    /// </summary>
    private bool _emojiBussy;
    /// <summary>
    /// _scrollRectB is the expanded chat list and _scrollRectS the folded one; Init and OnFoldBt
    /// turn one on and the other off, and OnNewChatMsg fills whichever is active.
    /// </summary>
    private LoopVerticalScrollRect _scrollRectB;
    private LoopVerticalScrollRect _scrollRectS;

    private InputField _input;
    private ObserverFightModel _obModel;

    /// <summary>
    /// Realtime timestamp of the last accepted chat send; SendChat rejects a send made less than
    /// one second after it.
    /// </summary>
    private float _internal;
    /// <summary>
    /// Created on first use by SendChat or UpdateView and then shared, so both filter text with the
    /// same helper.
    /// </summary>
    private FilterHelper _filter;
    private ItemChildren _chatWin;
    /// <summary>
    /// Energy count shown on the skill gauge; OnCorrectEnergyNum rebuilds it from the local
    /// player's goods_list, AddEnergy raises it by one and UdateSkill only lowers it.
    /// </summary>
    private int _energy;

    private int _rewardCount;
    /// <summary>
    /// Set when an emoji is sent and cleared by EmojiTimer once _sandEmojiInteral seconds have
    /// passed, so emoji sends are spaced out.
    /// </summary>
    private bool _isSendingBusy;
    private bool _isSendEnturn;
    private List<GameObject> _caches = new List<GameObject>();
    private List<RewardData> _rewardList = new List<RewardData>();
    private List<EventReward> _eventRewardList = new List<EventReward>();
    private List<Vector3> _pos1 = new List<Vector3>() { new Vector3(9, -170, 0) };
    private List<Vector3> _pos2 = new List<Vector3>() { new Vector3(-99, -170, 0), Vector3.zero, new Vector3(117, -170, 0) };
    private List<Vector3> _pos3 = new List<Vector3>()
    {
        new Vector3(-226, -170, 0), new Vector3(-96, -170, 0), new Vector3(9, -170, 0),
        new Vector3(126, -170, 0), new Vector3(230, -170, 0)
    };
    /// <summary>
    /// Latches after the charge-full sound plays, so the sound plays once each time energy reaches
    /// _costEnergy; it is reset whenever energy is below the cost.
    /// </summary>
    private bool _isFul;
    /// <summary>
    /// -1 until the first StageStart, which copies the model's round number into it.
    /// </summary>
    private int _round = -1;

    public FightRoot FRoot => _root;

    /// <summary>
    /// Read through the presenter on every access rather than stored, so it always reflects the
    /// model the presenter currently returns.
    /// </summary>
    FightModel _model
    {
        get { return _present.GetModel(); }
    }

    /// <summary>
    /// Id of the selected prop item, or -1 when none is selected.
    /// </summary>
    public int SelectItemId

    {
        get { return _selectItemId; }
    }

    /// <summary>
    /// The local player's dice, rebuilt by InitDice on each open.
    /// </summary>
    public DiceItem TopDice
    {
        get { return _topDice; }
    }

    /// <summary>
    /// Base Init runs first, then the presenter and root are cast. pre must be an
    /// ObserverFightPresent and root a FightRoot, because InitOnce dereferences both casts. The
    /// base result is returned unchanged.
    /// </summary>
    public override bool Init(string name, Presenter pre, UIViewRoot root)
    {
        bool r = base.Init(name, pre, root);
        _present = pre as ObserverFightPresent;
        _root = root as FightRoot;
        InitOnce();
        return r;
    }

    /// <summary>
    /// Registers button and view-event handlers with +=, so it must run only once per view
    /// instance; a second call would fire every handler twice.
    /// </summary>
    void InitOnce()
    {
        ViewOpenEvent += OnViewOpen;
        ViewCloseEvent += OnViewClose;

        EventTriggerListener.Get(_root.SettingBt, false).onClick += OnSettingBt;
        EventTriggerListener.Get(_root.RollBt, false).onClick += OnRollBt;
        EventTriggerListener.Get(_root.HandeOverBt, false).onClick += OnFinishedTurn;
        EventTriggerListener.Get(_root.ExitOb, false).onClick += OnExitOb;
        EventTriggerListener.Get(_root.SkillBt, false).onClick += OnSkillBt;

        // The chat window is the first ItemChildren. Its objList slots 0 to 2 are the exit, send
        // and fold buttons, and Monos 0 to 2 hold the big list, the small list and the input
        // field.
        _chatWin = _root.allItemChildren[0];
		RigisterButtonObjectEvent (_chatWin.objList[0], OnExitOb);
		RigisterButtonObjectEvent (_chatWin.objList[1], SendChat);
		RigisterButtonObjectEvent (_chatWin.objList[2], OnFoldBt);
        _scrollRectB = _chatWin.Monos[0].GetComponent<LoopVerticalScrollRect>();
        _scrollRectS = _chatWin.Monos[1].GetComponent<LoopVerticalScrollRect>();
        _input = _chatWin.Monos[2].GetComponent<InputField>();

        // The observer model is fetched once here and reused; Init later sets its View to this
        // view.
        _obModel = _present.GetModel<ObserverFightModel>();
    }

    /// <summary>
    /// Each open pairs with OnViewClose, which removes these same subscriptions. _battle is set
    /// before the stage subscription and before Init, because both use it.
    /// </summary>
    void OnViewOpen(BaseView v)
    {
        _model.OnChangeEvent += OnChange;
        // The current battle must be an ObserverBattle, because the next line uses the cast result
        // directly.
        _battle = BattleManager.Instance.CurrentBattle as ObserverBattle;
        _battle.View = v;
        _battle.TM.OnStageChange += OnTurnStageChange;
        Init();
    }

    /// <summary>
    /// Off-turn taps show the "fight_2" tip. On the player's own turn this only hides the hand-over
    /// button.
    /// </summary>
    public void OnFinishedTurn(GameObject g)
    {
        if (!_battle.TM.IsMyTurn())
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() {  Key = "fight_2",Type =TipsType.Default};
            tp.ShowTip(tparam);
            return;
        }
        _root.HandeOverBt.SetActive(false);
    }

    /// <summary>
    /// The expanded list refreshes its cells in place. The folded list refills starting two from
    /// the end, so only the newest two messages show: with 5 messages RefillCells(3) shows items 3
    /// and 4, and with 2 or fewer it starts at 0.
    /// </summary>
    public void OnNewChatMsg()
    {
        if (_scrollRectB.gameObject.activeInHierarchy)
        {
            _scrollRectB.totalCount = _obModel.ChatDatas.Count;
            _scrollRectB.RefreshCells();
        }
        else
        {
            _scrollRectS.totalCount = _obModel.ChatDatas.Count;
            if (_obModel.ChatDatas.Count > 2)
            {
                _scrollRectS.RefillCells(_obModel.ChatDatas.Count - 2);
            }
            else
            {
                _scrollRectS.RefillCells(0);
            }
        }
    }

    /// <summary>
    /// Empty input is ignored. Sends are limited to one per second by realtimeSinceStartup. The
    /// timestamp only moves on accepted sends, so rejected taps do not lengthen the wait. The text
    /// is filtered before it goes to the model, then the input is cleared.
    /// </summary>
    public void SendChat(GameObject g)
    {
        if (string.IsNullOrEmpty(_input.text))
        {
            return;
        }

        if (Time.realtimeSinceStartup - _internal < 1)
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() { Key = "obfight_1", Type = TipsType.Default };
            tp.ShowTip(tparam);

            return;
        }

        _internal = Time.realtimeSinceStartup;
        if (_filter == null)
        {
            _filter = new FilterHelper();
        }
        _obModel.C2S_SendChat(_filter.Detect(_input.text));
        _input.text = string.Empty;
    }

    /// <summary>
    /// Toggles between the expanded state (height 762, big list) and the folded state (height 172,
    /// small list), and swaps header objects 3 and 4. It then calls OnNewChatMsg so the list that
    /// just became visible is filled.
    /// </summary>
    public void OnFoldBt(GameObject g)
    {
        var child = _root.allItemChildren[0];
        if (_scrollRectB.gameObject.activeInHierarchy)
        {
            child.objList[3].SetActive(true);
            child.objList[4].SetActive(false);

            child.Monos[0].gameObject.SetActive(false);
            child.Monos[1].gameObject.SetActive(true);

            child.imgList[0].rectTransform.sizeDelta = new Vector2(720, 172);
        }
        else
        {
            child.objList[3].SetActive(false);
            child.objList[4].SetActive(true);
            child.Monos[0].gameObject.SetActive(true);
            child.Monos[1].gameObject.SetActive(false);

            child.imgList[0].rectTransform.sizeDelta = new Vector2(720, 762);
        }

        OnNewChatMsg();
    }


    /// <summary>
    /// The turn and movement checks run only when a battle is set. After them the energy check runs
    /// against the summed energy entries.
    /// </summary>
    private void OnSkillBt(GameObject go)
    {
        _root.Tip.gameObject.SetActive(false);
        if (_battle != null)
        {
            if (!_battle.TM.IsMyTurn())
            {
                var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                var tparam = new TipsParam() { Key = "fight_2", Type = TipsType.Default };
                tp.ShowTip(tparam);
                return;
            }
            if (_battle.LocalPlayer.IsMoving)
            {
                var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                var tparam = new TipsParam() { Key = "fight_7", Type = TipsType.Default };
                tp.ShowTip(tparam);
                return;
            }
        }

        // _costEnergy stays 0 when InitSkill found no tower or skill config; raising it to 1 means
        // the check below always needs at least one energy.
        if (_costEnergy == 0)
        {
            _costEnergy = 1;
        }

        var local = BattleManager.Instance.CurrentBattle.LocalPlayer;
        int count = 0;
        // All goods_list entries with the energy key are summed and null values count as 0:
        // entries {energy:2} and {energy:1} give 3, which passes a cost of 3.
        for (int i = 0; i < local.RoleData.goods_list.Count; i++)
        {
            pbKv kv = local.RoleData.goods_list[i];
            if (kv.key == (int)PropType.Energy)
            {
                count += kv.value ?? 0;
            }
        }

        if (count < _costEnergy)
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() { Key = "fight_16", Type = TipsType.Default };
            tp.ShowTip(tparam);
            return;
        }
    }


    private int _selectItemId = -1;
    /// <summary>
    /// Last remaining-seconds value pushed to the player items in UpdateView, so timers and sounds
    /// fire only when that value changes.
    /// </summary>
    int _lastTime = -1;

    void OnSettingBt(GameObject g)
    {
        _root.Tip.gameObject.SetActive(false);

        var setp = PresenterMgr.Instance.GetPresenter("setting") as SettingPresent;
        setp.OpenView("setting");
    }

    /// <summary>
    /// A null uid means the local player. Only player items active in the hierarchy are checked,
    /// and null is returned when none has a matching user_id.
    /// </summary>
    public PlayerItem GetPlayerItem(int? uid = null)
    {
        if (uid == null)
        {
            uid = _battle.LocalPlayer.RoleData.user_id;
        }
        for (int i = 0; i < _root.Players.Length; i++)
        {
            if (!_root.Players[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            var p = _root.Players[i].RoleData.user_id;
            if (p == uid)
            {
                return _root.Players[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the local player's tower (tower_id, or 0 when missing) and that tower's active skill.
    /// On success it sets the button icon and _costEnergy, empties the fill and shows one pip per
    /// energy needed: a cost of 3 with 5 pips shows pips 0 to 2 and hides 3 and 4 before Align. If
    /// either lookup fails, _costEnergy keeps its previous value. OnCorrectEnergyNum then sets the
    /// real count.
    /// </summary>
    private void InitSkill()
    {
        var local = BattleManager.Instance.CurrentBattle.LocalPlayer;
        int towerid = local.RoleData.tower_id ?? 0;
        config_tower ctower = null;
        config_active_skill cskill = null;
        if (Data.Towers.TryGetValue(towerid, out ctower) && Data.ActiveSkills.TryGetValue(ctower.active_skill_id, out cskill))
        {
            Image img = _root.SkillBt.GetComponent<Image>();
            img.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cskill.icon);
            _costEnergy = cskill.cost_energy;

            _root.Skill.imgList[1].fillAmount = 0;

            ObjectAlign align = _root.Skill.Monos[0] as ObjectAlign;
            for (int i = 0; i < align.Objs.Length; i++)
            {
                align.Objs[i].gameObject.SetActive(i < _costEnergy);
            }
            align.Align();
        }

        OnCorrectEnergyNum();
    }

    /// <summary>
    /// 能量条数量增加
    /// </summary>
    public void AddEnergy()
    {
        // Data.Props must hold the energy prop, because cp is used without a null check. Energy
        // goes up by one and is capped at bag_max: with bag_max 5, going from 4 gives 5 and fill
        // 1.0, and a further call stays at 5.
        config_prop cp = null;
        Data.Props.TryGetValue((int)PropType.Energy, out cp);

        _energy++;
        if (_energy > cp.bag_max)
        {
            _energy = cp.bag_max;
        }
        _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(_energy * 1f / cp.bag_max);

        // At or above the skill cost, the charge effect is loaded if needed and shown, the full
        // sound plays once through _isFul, and objList[0] is hidden; the else branch does the
        // reverse.
        if (_energy >= _costEnergy)
        {
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }
            if (!_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(true);
            }

            if (!_isFul)
            {
                SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Skill_Charge_Full);
                _isFul = true;
            }

            if (_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(false);
            }
        }
        else
        {
            _isFul = false;
            // The effect is loaded even in the below-cost branch, so _eff exists for the later
            // show in either case.
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }
            if (_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(false);
            }

            if (!_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// 修正一下能量条的数字
    /// </summary>
    public void OnCorrectEnergyNum()
    {
        // Replaces the locally counted value with the sum of the server-side energy entries.
        // Unlike AddEnergy it does not cap at bag_max; only the fill is clamped, so energy 7 with
        // bag_max 5 shows a full bar.
        var local = BattleManager.Instance.CurrentBattle.LocalPlayer;
        _energy = 0;
        for (int i = 0; i < local.RoleData.goods_list.Count; i++)
        {
            pbKv kv = local.RoleData.goods_list[i];
            if (kv.key == (int)PropType.Energy)
            {
                _energy += kv.value ?? 0;
            }
        }

        config_prop cp = null;
        Data.Props.TryGetValue((int)PropType.Energy, out cp);

        _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(_energy * 1f / cp.bag_max);

        if (_energy >= _costEnergy)
        {
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }
            if (!_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(true);
            }
            if (!_isFul)
            {
                SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Skill_Charge_Full);
                _isFul = true;
            }

            if (_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(false);
            }
        }
        else
        {
            _isFul = false;
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }

            if (_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(false);
            }

            if (!_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only reacts to drops. If the summed energy count is at or above the current _energy it
    /// returns unchanged, so gains must arrive through AddEnergy or OnCorrectEnergyNum. OnChange
    /// calls it when the energy prop is removed.
    /// </summary>
    public void UdateSkill()
    {
        if (_costEnergy == 0)
        {
            _costEnergy = 1;
        }

        var local = BattleManager.Instance.CurrentBattle.LocalPlayer;
        int count = 0;
        for (int i = 0; i < local.RoleData.goods_list.Count; i++)
        {
            pbKv kv = local.RoleData.goods_list[i];
            if (kv.key == (int)PropType.Energy)
            {
                count += kv.value ?? 0;
            }
        }

        // Example: _energy 4 and summed count 1 with cost 3 give _energy 1, which is below cost,
        // so the effect is hidden and _isFul is reset so the full sound plays again next time.
        if (count >= _energy)
        {
            return;
        }

        _energy = count;

        config_prop cp = null;
        Data.Props.TryGetValue((int)PropType.Energy, out cp);

        _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(count * 1f / cp.bag_max);
        // objList[0] is shown before the threshold check, and the branch below hides it again when
        // energy still covers the cost.
        _root.Skill.objList[0].SetActive(true);

        if (_energy >= _costEnergy)
        {
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }
            if (!_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(true);
            }
            if (!_isFul)
            {
                SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Skill_Charge_Full);
                _isFul = true;
            }

            if (_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(false);
            }
        }
        else
        {
            _isFul = false;
            if (_root.SkillEff[0]._eff == null)
            {
                _root.SkillEff[0].LoadEffect();
            }

            if (_root.SkillEff[0].gameObject.activeInHierarchy)
            {
                _root.SkillEff[0].gameObject.SetActive(false);
            }

            if (!_root.Skill.objList[0].activeInHierarchy)
            {
                _root.Skill.objList[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sequence holding the slide-in tweens of the event rows; each InitEvents call replaces it.
    /// </summary>
    private Sequence _eventSeq;

    /// <summary>
    /// Clones the EventItem template for each event that has rounds left and a config entry. Events
    /// with disposable 2 show only on the local player's turn. Each row gets an AutoDestroy with
    /// _time 2 and slides in from x=150 over 0.1s, and the tweens are appended so the rows play one
    /// after another.
    /// </summary>
    public void InitEvents()
    {
        _eventSeq = DOTween.Sequence();
        for (int i = 0; i < _model.RubikCube.event_list.Count; i++)
        {
            pbEvent pevent = _model.RubikCube.event_list[i];
            if ((pevent.rest_round ?? 0) == 0)
            {
                continue;
            }
            int eventID = pevent.id ?? 0;
            config_event ce = null;
            if (!Data.Events.TryGetValue(eventID, out ce))
            {
                continue;
            }

            if (ce.disposable == 2 && !_battle.TM.IsMyTurn())
            {
                continue;
            }

            EventItem ei = UnityEngine.Object.Instantiate<EventItem>(_root.EventItem);
            ei.transform.SetParent(_root.EventItem.transform.parent, false);
            ei.transform.localScale = Vector3.one;
            ei.gameObject.SetActive(true);
            // The offset uses the event's index in event_list, not the count of rows shown, so
            // skipped events leave gaps: index 2 sits 174 units below the template.
            ei.transform.localPosition = _root.EventItem.transform.localPosition + new Vector3(0, -i * 87);
            ei.Init(pevent, true);

            AutoDestroy ad = ei.gameObject.AddComponent<AutoDestroy>();
            ad._time = 2;
            Tweener t1 = ei.transform.DOLocalMoveX(150, 0.1f).From();
            _eventSeq.Append(t1);
        }
    }

    /// <summary>
    /// Fills the "fight_6" text with the two names, holds for 2s, then over 0.2s squashes Y to 0.01
    /// while stretching X to 6 through Join. On completion it hides the tip and restores the scale,
    /// so the next call starts from full size.
    /// </summary>
    public void ShowKillTip(string killer, string killed)
    {
        _root.KillTip.SetActive(true);
        var t = _root.KillTip.GetComponentInChildren<Text>();
        t.Format("fight_6", killer, killed);
        var seq = DOTween.Sequence();
        seq.AppendInterval(2);
        seq.Append(_root.KillTip.transform.DOScaleY(0.01f, 0.2f));
        seq.Join(_root.KillTip.transform.DOScaleX(6, 0.2f));
        seq.OnComplete(() =>
        {
            _root.KillTip.SetActive(false);
            _root.KillTip.transform.localScale = Vector3.one;
        });
    }

    private DiceItem _topDice;
    private DiceItem _leftDice;
    private DiceItem _rightDice;

    /// <summary>
    /// Builds fresh DiceItem objects on each call; OnViewClose destroys the previous ones. When it
    /// is not the local player's turn the top dice is hidden.
    /// </summary>
    public void InitDice()
    {
        _topDice = new DiceItem(DiceType.Top, _root);
        _leftDice = new DiceItem(DiceType.Left, _root);
        _rightDice = new DiceItem(DiceType.Right, _root);

        if (_battle.TM.IsMyTurn())
        {
            _topDice.PlayAnim("idle");
        }
        else
        {
            _topDice.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Toggles the emoji panel with a 0.2s scale tween, and _emojiBussy blocks re-entry until it
    /// finishes. Opening first sets the scale to 0.01 so the panel grows from almost nothing.
    /// </summary>
    void OnChatBt(GameObject go)
    {
        if (_emojiBussy)
        {
            return;
        }

        if (_root.EmojiP.activeInHierarchy)
        {
            _emojiBussy = true;
            _root.EmojiP.transform.DOScale(0.01f, 0.2f).OnComplete(() =>
            {
                _root.EmojiP.SetActive(false);
                _emojiBussy = false;
            });
        }
        else
        {
            _root.EmojiP.SetActive(true);
            _root.EmojiP.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            _emojiBussy = true;
            _root.EmojiP.transform.DOScale(1, 0.2f).OnComplete(() => { _emojiBussy = false; });
        }
    }

    /// <summary>
    /// Seconds the emoji buttons stay grayed and sending stays blocked after a send.
    /// </summary>
    private float _sandEmojiInteral = 3;

    /// <summary>
    /// Timer callback that ends the emoji cooldown: it clears _isSendingBusy and removes the gray
    /// from every graphic under the emoji panel.
    /// </summary>
    void EmojiTimer(object o = null)
    {
        _isSendingBusy = false;
        MaskableGraphic[] mags = _root.EmojiP.GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < mags.Length; i++)
        {
            Extension.UnSetGray(mags[i]);
        }
    }

    /// <summary>
    /// The panel is always closed over 0.1s, even when the cooldown then blocks the send. An
    /// accepted send grays every emoji graphic and registers the "EmojiTimer" timer to fire once
    /// after _sandEmojiInteral seconds.
    /// </summary>
    void SendEmojiBt(GameObject go)
    {
        _root.Tip.gameObject.SetActive(false);

        if (_emojiBussy)
        {
            return;
        }

        _emojiBussy = true;
        _root.EmojiP.transform.DOScale(0.01f, 0.1f).OnComplete(() =>
        {
            _root.EmojiP.SetActive(false);
            _emojiBussy = false;
        });
        var img = go.GetComponent<Image>();

        PlayerItem player = GetPlayerItem();

        //请求发送表情
        if (_isSendingBusy)
        {
            return;
        }
        _isSendingBusy = true;
        MaskableGraphic[] mgs = _root.EmojiP.GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < mgs.Length; i++)
        {
            mgs[i].SetGray();
        }

        TimerItem ti = TimeManager.Instance.GetTimer("EmojiTimer");
        ti.RegistCallBack(_sandEmojiInteral, 1, EmojiTimer);
        //按照选的表情来做表现
        switch (img.overrideSprite.name)
        {
            case "alt1_fight_bt_Seticon01":

                break;
            case "alt1_fight_bt_Seticon02":

                break;
            case "alt1_fight_bt_Seticon03":

                break;
        }
    }

    /// <summary>
    /// uid must have a value, because uid.Value is read directly. For players other than the local
    /// one, the bubble is set on every active player item.
    /// </summary>
    public void UpdateBubble(int? uid, int itemId)
    {
        if (_battle == null)
        {
            return;
        }

        Player p = _battle.GetPlayer(uid.Value);
        if (p == null)
        {
            return;
        }
        if (!p.IsLocal)
        {
            for (int i = 0; i < _root.Players.Length; i++)
            {
                if (_root.Players[i].isActiveAndEnabled)
                {
                    _root.Players[i].SetBubble(uid, itemId);
                }
            }
        }
        //攻击状态的设置

        PropType pt = (PropType)Mathf.Abs(itemId);
        if (pt == PropType.Attack)
        {
            if (itemId > 0)
            {
                p.SetTowerState(TowerState.Attack_prepare);
            }
            else
            {
                p.SetTowerState(TowerState.Attack_end);
            }
        }
        else if (p.TowerState == TowerState.Attack ||
                   p.TowerState == TowerState.Attack_prepare ||
                   p.TowerState == TowerState.Attack_idle)
        {
            p.SetTowerState(TowerState.Attack_end);
        }
    }

    /// <summary>
    /// Ignored once the battle is destroyed. Off-turn taps show a tip, and is_roll above 0 means
    /// this turn has already rolled. Otherwise the item selection is cleared and the roll button
    /// hidden.
    /// </summary>
    public void OnRollBt(GameObject g)
    {
        if (_battle.IsDestroy)
        {
            return;
        }
        _root.Tip.gameObject.SetActive(false);
        if (!_battle.TM.IsMyTurn())
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() { Key = "fight_2", Type = TipsType.Default };
            tp.ShowTip(tparam);
            return;
        }

        if ((_model.RubikCube.is_roll ?? 0) > 0)
        {
            Debug.LogError("已经没有次数了");
            return;
        }
        UnSelectItem();
        _root.RollBt.SetActive(false);
    }

    /// <summary>
    /// The roller's player must be found in the battle, because the non-local branch reads its
    /// RoleData. The local roller uses the top dice with the shoot background. Other rollers use
    /// the left or right dice, chosen by whether their square is on the left layer.
    /// </summary>
    public void PlayRollAnim(pbRubikCube data)
    {
        SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Roll);
        _root.Mask.SetActive(true);
        int p = data.fight_cmd.point[0];

        Player player = _battle.GetPlayer(data.fight_cmd.user_id.Value);


        if (player != null && player.IsLocal)
        {
            _topDice.PlayBgAnim(DiceState.Shoot);
            _topDice.PlayAnim(data);
        }
        else
        {
            if (RubikMgr.Instance.RubikInstance.IsLayerLeft(player.RoleData.square_id ?? 0))
            {
                _leftDice.PlayAnim(data);
            }
            else
            {
                _rightDice.PlayAnim(data);
            }
        }
    }

    /// <summary>
    /// fe.args is a flat list of (prop id, amount) pairs, so it must have an even length and i
    /// steps by 2. Example: args [id, 3] with 4 held and bag_max 6 gives 7 &gt; 6, which returns
    /// true. A null held value makes the sum 0, so it never counts as overflow.
    /// </summary>
    private bool IsOverFlow(pbFightEffect fe)
    {
        pbRole role = _model.RubikCube.role_list.Find(r => r.user_id == fe.user_id);
        if (role != null)
        {
            for (int i = 0; i < fe.args.Count; i += 2)
            {
                int id = fe.args[i];
                int val = fe.args[i + 1];
                for (int j = 0; j < role.goods_list.Count; j++)
                {
                    if (role.goods_list[j].key == id)
                    {
                        config_prop cp = Data.Props[id];
                        int power = (role.goods_list[j].value + val) ?? 0;
                        if (power > cp.bag_max)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public void OnShowRewardFinished()
    {
    }

    /// <summary>
    /// Dispatches on the change type, then refreshes every active player item whatever the type.
    /// Hurt and TurnEnery need ap.TargetId to have a value.
    /// </summary>
    void OnChange(ActionParam ap)
    {
        switch (ap.Type)
        {
            case FightEffType.TurnEnery:
                Player p = _battle.GetPlayer(ap.TargetId.Value);
                if (p.IsLocal)
                {
                    AddEnergy();
                }
                break;
            case FightEffType.AddProp:
                if (_battle.IsLocal(ap.Uid))
                {
                }
                break;
            case FightEffType.Hurt:

                Player hurter = _battle.GetPlayer(ap.TargetId.Value);
                // Defeat shows the fail animation and hides the player 1.5s later. For the local
                // player this happens only when GetPlayerAlive returns 2, and that case also
                // switches the view to observer mode.
                if (hurter.RoleData.hp <= 0)
                {
                    if (hurter.IsLocal)
                    {
                        if (_battle.GetPlayerAlive() == 2)
                        {
                            Sequence seq = DOTween.Sequence();
                            seq.AppendCallback(hurter.ShowFailed);
                            seq.AppendInterval(1.5f);
                            seq.AppendCallback(hurter.HidePlayer);
                            SetAsOb();
                        }
                    }
                    else
                    {
                        Sequence seq = DOTween.Sequence();
                        seq.AppendCallback(hurter.ShowFailed);
                        seq.AppendInterval(1.5f);
                        seq.AppendCallback(hurter.HidePlayer);
                    }
                }

                break;
            case FightEffType.DeSheild:
                break;
            case FightEffType.DeProp:
                // Any prop removal refreshes every item slot; a drop in energy also lowers the
                // skill gauge through UdateSkill.
                for (int i = 0; i < _root.Items.Length; i++)
                {
                    _root.Items[i].UpdateData(false);
                }
                if (ap.id == (int)PropType.Energy)
                {
                    UdateSkill();
                }
                break;
            case FightEffType.Heal:
                break;
            case FightEffType.AddSheild:
                break;
            case FightEffType.SkillAddProp:
                break;
            case FightEffType.SkillDeProp:
                // When the local player loses a prop to a skill, a smoke effect spawns on each
                // slot whose ID matches, on layer 5 (Unity's UI layer), before all slots refresh.
                if (_battle.IsLocal(ap.TargetId))
                {
                    for (int i = 0; i < _root.Items.Length; i++)
                    {
                        if (_root.Items[i].ID == ap.id)
                        {
                            GameObject lost = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_item_smoke");
                            lost.transform.position = _root.Items[i].transform.position;
                            GoUtils.SetLayer(lost, 5);
                        }
                    }
                }
                for (int i = 0; i < _root.Items.Length; i++)
                {
                    _root.Items[i].UpdateData(false);
                }
                break;
            default:
                break;
        }
        for (int i = 0; i < _root.Players.Length; i++)
        {
            if (_root.Players[i].isActiveAndEnabled)
            {
                _root.Players[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Mirrors OnViewOpen. It detaches this view from the observer model, removes both event
    /// subscriptions and destroys the three dice, which the next open rebuilds through InitDice.
    /// </summary>
    private void OnViewClose(BaseView v)
    {
        _obModel.View = null;
        _model.OnChangeEvent -= OnChange;
        _battle.TM.OnStageChange -= OnTurnStageChange;

        _topDice.OnDestroy();
        _leftDice.OnDestroy();
        _rightDice.OnDestroy();
    }

    /// <summary>
    /// Resets the screen for a fresh open. It closes the other listed views, clears chat and puts
    /// it in the folded state, hides overlays, then builds items, players, dice and the skill
    /// gauge. InitDice must come before the turn block below because that block uses _topDice.
    /// </summary>
    void Init()
    {
        PresenterMgr.Instance.CloseView("bulletinboard");
        PresenterMgr.Instance.CloseView("season");
        PresenterMgr.Instance.CloseView("seasonranking");

        _obModel.View = this;
        _obModel.ChatDatas.Clear();
        _scrollRectB.ClearCells();
        _scrollRectS.ClearCells();
        _chatWin.objList[3].SetActive(true);
        _chatWin.objList[4].SetActive(false);
        _chatWin.Monos[0].gameObject.SetActive(false);
        _chatWin.Monos[1].gameObject.SetActive(true);

        _chatWin.imgList[0].rectTransform.sizeDelta = new Vector2(720, 172);
        _root.TrusteeshipMask.SetActive(false);

        for (int i = 0; i < _root.Num.Length; i++)
        {
            _root.Num[i].gameObject.SetActive(false);
        }

        _root.Mask.SetActive(false);
        _root.EventItem.gameObject.SetActive(false);
        _root.RollBt.SetActive(true);
        _root.ExitOb.SetActive(false);
        _root.PropBox.SetActive(true);

        _root.Tip.gameObject.SetActive(false);
        _root.BigTurnCount.SetNum(_model.RubikCube.round ?? 0);
        _root.BigTurn.SetActive(true);
        _root.Prepare.gameObject.SetActive(false);

        _root.SkillMask.SetActive(false);
        _root.PrepareMask.SetActive(false);

        _root.ChatBt.SetActive(false);

        InitItems();
        InitPlayers();
        InitDice();
        InitSkill();
        // Player slots 0 and 1 slide in from x=-480 and slot 2 from x=480, each over 0.4s using
        // From.
        _root.Players[0].transform.DOLocalMoveX(-480, 0.4f).From();
        _root.Players[1].transform.DOLocalMoveX(-480, 0.4f).From();
        _root.Players[2].transform.DOLocalMoveX(480, 0.4f).From();

        _root.SettingBt.transform.parent.DOLocalMoveX(420, 0.4f).From();

        _root.PropBox.transform.DOLocalMoveY(-220, 0.4f).From();
        _root.objs[0].transform.DOLocalMoveY(-734, 0.4f).From();

        if (_battle != null)
        {
            // A local player already at 0 hp on open goes straight to observer mode.
            if ((_battle.LocalPlayer.RoleData.hp ?? 0) <= 0)
            {
                SetAsOb();
            }
            if (_battle.TM.IsMyTurn())
            {
                // On the local player's turn, is_roll 0 means not yet rolled, so the dice idles
                // and hand-over stays hidden. Otherwise the dice is hidden and hand-over shown.
                if ((_model.RubikCube.is_roll ?? 0) == 0)
                {
                    _topDice.PlayAnim("idle");
                    _root.HandeOverBt.SetActive(false);
                }
                else
                {
                    _topDice.gameObject.SetActive(false);
                    _root.HandeOverBt.SetActive(true);
                }
            }
            else
            {
                _root.HandeOverBt.SetActive(false);
            }
        }

        InitEvents();
    }

    /// <summary>
    /// Outside practice mode it shows the exit button, hides the prop box and destroys the top
    /// dice.
    /// </summary>
    public void SetAsOb()
    {
        GameMode gm = (GameMode)(_model.RubikCube.battle_type ?? 0);
        if (gm == GameMode.Practice) //练习模式
        {
            return;
        }

        _root.ExitOb.SetActive(true);
        _root.PropBox.SetActive(false);
        _topDice.OnDestroy();
    }

    /// <summary>
    /// Reached from the chat exit button, the ExitOb button and the end-of-match dialog. It sends
    /// the exit through the "fight" presenter's FightModel, then moves the current battle, if any,
    /// to the "Finish" state.
    /// </summary>
    void OnExitOb(GameObject g)
    {
        FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
        FightModel fm = fp.GetModel<FightModel>();
        fm.C2S_ExitFight();

        if (BattleManager.Instance.CurrentBattle != null)
        {
            BattleManager.Instance.CurrentBattle.ChangeState("Finish");
        }
    }
    /// <summary>
    /// Four fixed prop types fill the first four item slots in this order, so _root.Items needs at
    /// least four entries.
    /// </summary>
    private void InitItems()
    {
        List<int> haveItems = new List<int>() { (int)PropType.Sheild, (int)PropType.Heal, (int)PropType.Attack, (int)PropType.Rotation };
        for (int i = 0; i < haveItems.Count; i++)
        {
            _root.Items[i].Init(haveItems[i], this);
        }
    }

    /// <summary>
    /// Off-turn or while the local player is moving, a tip is shown and nothing changes. Tapping
    /// the selected item deselects it through the presenter; tapping another item deselects every
    /// slot, selects the new one and records its ID.
    /// </summary>
    public void OnItemSelected(PropItem item)
    {
        _root.Tip.gameObject.SetActive(false);
        if (!_battle.TM.IsMyTurn())
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() { Key = "fight_2", Type = TipsType.Default };
            tp.ShowTip(tparam);
            return;
        }

        if (_battle.LocalPlayer.IsMoving)
        {
            var tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            var tparam = new TipsParam() { Key = "fight_7", Type = TipsType.Default };
            tp.ShowTip(tparam);
            return;
        }

        if (_selectItemId == item.ID)
        {
            _present.UnSelectItem();
            _selectItemId = -1;
            SoundMgr.Instance.PlaySoundEffect(20003);
        }
        else
        {
            for (int i = 0; i < _root.Items.Length; i++)
            {
                _root.Items[i].OnUnSelected();
            }
            SoundMgr.Instance.PlaySoundEffect(20002);
            item.OnSelected();
            _selectItemId = item.ID;
        }
    }

    /// <summary>
    /// Clears the selection in the view only; unlike the deselect branch in OnItemSelected it does
    /// not call the presenter.
    /// </summary>
    public void UnSelectItem()
    {
        for (int i = 0; i < _root.Items.Length; i++)
        {
            _root.Items[i].OnUnSelected();
        }
        _selectItemId = -1;
    }

    /// <summary>
    /// Hides every slot, then maps act queue index 0 to slot 0, index 2 to slot 1 and any other
    /// index to slot 2. A queue [a, b, c] puts a in slot 0, b in slot 2 and c in slot 1.
    /// </summary>
    private void InitPlayers()
    {
        for (int i = 0; i < _root.Players.Length; i++)
        {
            _root.Players[i].gameObject.SetActive(false);
        }

        UserPresent up = (PresenterMgr.Instance.GetPresenter("user")) as UserPresent;
        UserModel um = up.GetModel();

        for (int i = 0; i < _battle.TM.ActQueue.Count; i++)
        {
            int uid = _battle.TM.ActQueue[i];
            pbRole p = _battle.GetPlayer(uid).RoleData;
            if (i == 0)
            {
                _root.Players[0].gameObject.SetActive(true);
                _root.Players[0].Init(p, this, _model.RubikCube);
            }
            else if (i == 2)
            {
                _root.Players[1].gameObject.SetActive(true);
                _root.Players[1].Init(p, this, _model.RubikCube);
            }
            else
            {
                _root.Players[2].gameObject.SetActive(true);
                _root.Players[2].Init(p, this, _model.RubikCube);
            }
        }
    }

    
    private void SetMask()
    {
        if (_battle.TM.IsMyTurn())
        {
            return;
        }
    }

    /// <summary>
    /// Reacts once to each stage change; per-frame work for the same stages is in UpdateView.
    /// </summary>
    private void OnTurnStageChange(GameStage gameStage)
    {
        switch (gameStage)
        {
            case GameStage.Prepare:
                _root.PrepareMask.SetActive(true);
                int? cruid = _model.RubikCube.current_act_user_id;
                PlayerItem cp = GetPlayerItem(cruid);

                TimerItem tp = TimeManager.Instance.GetTimer("FightViewDelay");
                // Registers the "FightViewDelay" timer to call Delay once after one second.
                tp.RegistCallBack(1, 1, Delay);

                SoundMgr.Instance.PlaySoundEffect(30008);

                config_theme theme = _battle.GetTheme();
                // For theme 3, every CameraAdapter under the scene animations recalculates,
                // provided the scene animations exist.
                if (theme.id == 3 && SceneAnims.Instance != null)
                {
                    CameraAdapter[] cas = SceneAnims.Instance.GetComponentsInChildren<CameraAdapter>();
                    for (int i = 0; i < cas.Length; i++)
                    {
                        cas[i].Recaculate();
                    }
                }

                break;
            case GameStage.NewTurn:
                break;
            case GameStage.EventJudge:
                // Entering EventJudge hides the prepare mask and shows a turn banner, the player's
                // own or another player's with their nickname, when that player is alive.
                // _isDoTurnTip stops a second banner from starting while one is running.
                _isSendEnturn = false;

                if (_root.PrepareMask.activeInHierarchy)
                {
                    _root.PrepareMask.SetActive(false);
                }

                if (_battle.TM.IsMyTurn() && _battle.LocalPlayer.RoleData.hp > 0)
                {
                    if (!_isDoTurnTip)
                    {
                        _isDoTurnTip = true;
                        var seq = DOTween.Sequence();
                        _root.TurnTipSelf.gameObject.SetActive(true);
                        // The banner slides in from x=1050 over 0.2s, holds for 1s and leaves to
                        // x=-1050. On completion it returns to (0,100) and hides.
                        seq.Append(_root.TurnTipSelf.DOLocalMoveX(1050, 0.2f).From());
                        seq.AppendInterval(1);
                        seq.Append(_root.TurnTipSelf.DOLocalMoveX(-1050, 0.2f));
                        seq.OnComplete(() =>
                        {
                            _root.TurnTipSelf.localPosition = new Vector3(0, 100, 0);
                            _root.TurnTipSelf.gameObject.SetActive(false);
                            _isDoTurnTip = false;
                        });
                        // Vibrates only when vibration is enabled in settings.
                        if (Data.Setting.EnableVibrate)
                        {
                            Handheld.Vibrate();
                        }
                    }
                }
                else
                {
                    if (!_isDoTurnTip)
                    {
                        Player p = _battle.GetPlayer(_model.RubikCube.current_act_user_id.Value);
                        if (p.RoleData.hp > 0)
                        {
                            _isDoTurnTip = true;
                            var seq = DOTween.Sequence();
                            _root.TurnTipOther.gameObject.SetActive(true);
                            Text[] ts = _root.TurnTipOther.GetComponentsInChildren<Text>();
                            ts[0].text = p.RoleData.nickname;
                            seq.Append(_root.TurnTipOther.DOLocalMoveX(1050, 0.2f).From());
                            seq.AppendInterval(1);
                            seq.Append(_root.TurnTipOther.DOLocalMoveX(-1050, 0.2f));
                            seq.OnComplete(() =>
                            {
                                _isDoTurnTip = false;
                                _root.TurnTipOther.localPosition = new Vector3(0, 100, 0);
                                _root.TurnTipOther.gameObject.SetActive(false);
                            });
                        }
                    }
                }

                {
                    // Runs on every EventJudge regardless of whose turn it is: it shows the roll
                    // button, hides hand-over, updates the round count and rebuilds the event
                    // rows.
                    _root.RollBt.SetActive(true);
                    _root.HandeOverBt.SetActive(false);
                    if (!_root.BigTurn.activeInHierarchy)
                    {
                        _root.BigTurn.SetActive(true);
                    }
                    _root.BigTurnCount.SetNum(_model.RubikCube.round ?? 0);
                    SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Turn_Notice);
                }

                InitEvents();

                break;
            case GameStage.StageStart:
                int? id = _model.RubikCube.current_act_user_id;
                // id must have a value. The live player whose turn starts picks the camera and sky
                // animation: the local player gets the 03 pair, a player on the left layer the 02
                // pair, any other the 01 pair.
                Player curP = _battle.GetPlayer(id.Value);
                if (curP != null)
                {
                    if (curP.RoleData.hp > 0)
                    {
                        if (_battle.IsLocal(id))
                        {
                            if (SceneAnims.Instance.TurnAnim != null)
                            {
                                SceneAnims.Instance.TurnAnim.Play("Camera_next_03_anim");
                            }
                            if (SceneAnims.Instance.TurnBgAnim != null)
                            {
                                SceneAnims.Instance.TurnBgAnim.Play("700001_sky_03_anim");
                            }
                        }
                        else
                        {
                            if (RubikMgr.Instance.RubikInstance.IsLayerLeft(curP.RoleData.square_id.Value))
                            {
                                if (SceneAnims.Instance.TurnAnim != null)
                                {
                                    SceneAnims.Instance.TurnAnim.Play("Camera_next_02_anim");
                                }
                                if (SceneAnims.Instance.TurnBgAnim != null)
                                {
                                    SceneAnims.Instance.TurnBgAnim.Play("700001_sky_02_anim");
                                }
                            }
                            else
                            {
                                if (SceneAnims.Instance.TurnAnim != null)
                                {
                                    SceneAnims.Instance.TurnAnim.Play("Camera_next_01_anim");
                                }
                                if (SceneAnims.Instance.TurnBgAnim != null)
                                {
                                    SceneAnims.Instance.TurnBgAnim.Play("700001_sky_01_anim");
                                }
                            }
                        }
                    }
                }

                // After these two checks _round always equals the model's round, whether it was -1
                // or out of date.
                if (_round < 0)
                {
                    _round = _model.RubikCube.round ?? 0;
                }

                if (_round != (_model.RubikCube.round ?? 0))
                {
                    _round = _model.RubikCube.round ?? 0;
                }

                if (_battle.TM.IsMyTurn())
                {
                    _topDice.PlayBgAnim(DiceState.Start);

                }

                // Each new stage clears the bubbles and countdown effects on all active player
                // items.
                for (int i = 0; i < _root.Players.Length; i++)
                {
                    if (_root.Players[i].isActiveAndEnabled)
                    {
                        _root.Players[i].HideBubble();
                        _root.Players[i].ResetCoundownEff();
                    }
                }

                break;
            case GameStage.StagePrefinish:
                // The finish animation starts only when the top dice is not already in Finish or
                // Sleep, so it is not restarted.
                if (_battle.TM.IsMyTurn()
                     && _topDice.CurrentBgState != DiceState.Finish
                     && _topDice.CurrentBgState != DiceState.Sleep)
                {
                    _topDice.PlayBgAnim(DiceState.Finish);
                }


                break;
            case GameStage.StageEnd:
                UnSelectItem();
                int? curId = _model.RubikCube.current_act_user_id;
                break;
            case GameStage.TurnEnd:
                break;
            case GameStage.Over:
                // Each role at 0 hp in the final cube plays the fail animation and is hidden 1.5s
                // later. The fight connection is then closed, and after 6s a confirm dialog
                // appears whose button calls ExistOb.
                for (int i = 0; i < _model.FinalRubkCube.role_list.Count; i++)
                {
                    pbRole role = _model.FinalRubkCube.role_list[i];
                    Player hurter = _battle.GetPlayer(_model.FinalRubkCube.role_list[i].user_id.Value);
                    if (role.hp <= 0)
                    {
                        Sequence seq = DOTween.Sequence();
                        seq.AppendCallback(hurter.ShowFailed);
                        seq.AppendInterval(1.5f);
                        seq.AppendCallback(hurter.HidePlayer);
                    }
                }

                GameNetManager.instance.ExitFight(true);
                Sequence seqs = DOTween.Sequence();
                seqs.AppendInterval(6);

                seqs.AppendCallback(() =>
                {
                    TipsPresent tp = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tparam = new TipsParam()
                    {
                        Key = "obfight_2", Type = TipsType.DialogWithConfirm,
                        OnClickAction = ExistOb
                    };
                    tp.ShowTip(tparam);
                });


                break;
        }
    }
    

    /// <summary>
    /// Dialog callback; the button index is ignored and the exit always runs.
    /// </summary>
    void ExistOb(int i)
    {
        OnExitOb(null);
    }

    void Delay(object o = null)
    {
    }


    /// <summary>
    /// Per-frame update. It filters the input text in place, hides the tip on a click outside the
    /// UI, keeps the prepare and skill masks in step with the stage, and during StageStart pushes
    /// the countdown to the player items.
    /// </summary>
    public override void UpdateView(float deltatime)
    {
        if (!string.IsNullOrEmpty(_input.text))
        {
            if (_filter == null)
            {
                _filter = new FilterHelper();
            }
            _input.text = _filter.Detect(_input.text);
        }

        if (_scrollRectS == null)
        {
            Debug.LogError("空了啊");
        }

        // On a click over UI the rest of this frame's update is skipped, base.UpdateView included.
        if (Input.GetMouseButtonDown(0))
        {
            if (GameUtil.IsPointerOverUIObject())
            {
                return;
            }
            _root.Tip.gameObject.SetActive(false);
        }

        base.UpdateView(deltatime);
        SetMask();

        if (_battle.TM.GameStage != GameStage.Prepare)
        {
            if (_root.PrepareMask.activeInHierarchy)
            {
                _root.PrepareMask.SetActive(false);
            }
        }

        if (_battle.TM.IsMyTurn())
        {
            // On the local player's turn a visible skill mask slides to y=-252 over 0.6s, then
            // hides and resets to -95. _skillMaskTweener being non-null stops the slide from
            // restarting every frame.
            if (_root.SkillMask.activeInHierarchy && _skillMaskTweener == null)
            {
                RectTransform rt = _root.SkillMask.transform as RectTransform;
                _skillMaskTweener = rt.DOAnchorPosY(-252, 0.6f)
                    .OnComplete(() =>
                {
                    _root.SkillMask.SetActive(false);
                    _skillMaskTweener = null;
                    rt.anchoredPosition = new Vector3(0, -95);
                });
            }
        }
        else if (_battle.TM.GameStage == GameStage.Prepare || _battle.TM.GameStage == GameStage.Transition)
        {
            if (_root.SkillMask.activeInHierarchy)
            {
                _root.SkillMask.SetActive(false);
            }
        }
        else
        {
            // Off-turn outside Prepare and Transition, the mask is shown at -95 and slides up from
            // -252 using From.
            if (!_root.SkillMask.activeInHierarchy)
            {
                RectTransform rt = _root.SkillMask.transform as RectTransform;
                rt.anchoredPosition = new Vector3(0, -95);
                _root.SkillMask.SetActive(true);
                rt.DOAnchorPosY(-252, 0.6f).From();
            }
        }

        switch (_battle.TM.GameStage)
        {
            case GameStage.None:
                break;
            case GameStage.Loading:
                break;
            case GameStage.Transition:
                break;
            case GameStage.Prepare:
                break;
            case GameStage.NewTurn:
                break;
            case GameStage.EventJudge:
                break;
            case GameStage.StageStart:

                // While not yet rolled on the local player's turn, the idle dice and roll button
                // are set again every frame.
                if (_battle.TM.IsMyTurn())
                {
                    if ((_model.RubikCube.is_roll ?? 0) == 0)
                    {
                        _topDice.PlayAnim("idle");
                        _root.RollBt.SetActive(true);
                    }
                }

                int curTime1 = TimeManager.Instance.ServerTimeStamp;
                // Remaining seconds are the stage end timestamp minus server time: end 1000 and
                // now 995 give 5. Players are updated only when this value changes. At 0 the
                // red-light sound plays, and at 5 a timer calls DoCountDownEff once a second, five
                // times.
                int curtime2 = (_model.RubikCube.user_stage_end_timestamp ?? 0) - curTime1;

                if (curtime2 != _lastTime)
                {
                    _lastTime = curtime2;
                    for (int i = 0; i < _root.Players.Length; i++)
                    {
                        if (_root.Players[i].isActiveAndEnabled)
                        {
                            _root.Players[i].UpdateTimer(curtime2);
                        }
                    }
                    if (curtime2 == 0)
                    {
                        SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Redlight);
                    }
                    else if (curtime2 == 5)
                    {
                        TimerItem tp = TimeManager.Instance.GetTimer("FightCountDown");
                        tp.RegistCallBack(1, 5, DoCountDownEff);
                    }

                }
                break;
            case GameStage.StagePrefinish:
                break;
            case GameStage.StageEnd:
                break;
            case GameStage.TurnEnd:
                break;
            case GameStage.Over:
                break;
        }

    }

    /// <summary>
    /// Runs each countdown tick. On the local player's turn with 5 or fewer seconds left, the local
    /// player item pulses and the countdown sound plays, unless the finish view is open.
    /// </summary>
    void DoCountDownEff(object o = null)
    {
        if (_battle.IsDestroy)
        {
            return;
        }

        if (_battle.TM.IsMyTurn())
        {
            int curTime = TimeManager.Instance.ServerTimeStamp;
            int remainTime = (_model.RubikCube.user_stage_end_timestamp ?? 0) - curTime;
            if (remainTime <= 5)
            {
                PlayerItem p = GetPlayerItem();
                FinishPresent fp = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                if (p != null && !fp.HasOpenView())
                {
                    p.DoCoundownEff();
                    SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Count_Down);
                }
            }
        }
    }

    public override void OnOrientationChange(ScreenOrientation oritentation)
    {
        base.OnOrientationChange(oritentation);
    }

    public int TotalReward;
    /// <summary>
    /// Energy the skill costs, from the skill config; OnSkillBt and UdateSkill raise 0 to 1 before
    /// comparing.
    /// </summary>
    private int _costEnergy;
    /// <summary>
    /// Non-null while the skill mask's slide-out runs; cleared in that tween's OnComplete.
    /// </summary>
    private Tweener _skillMaskTweener;
    /// <summary>
    /// True while a turn banner is animating; cleared in the banner sequence's OnComplete.
    /// </summary>
    private bool _isDoTurnTip;
}
}
