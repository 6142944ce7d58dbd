/*
 * Drives the battle screen's interface for the local player. When the view opens it subscribes to
 * the fight model's change event, the current battle's stage-change event and the reward-finished
 * event, and it removes the same subscriptions when the view closes. Button handlers check the
 * turn, movement and buffs, show a localized tip when they refuse, and otherwise send a
 * FightCommand through FightCmdMgr. Server-driven changes come back through OnChange,
 * OnTurnStageChange and the per-frame UpdateView, which refresh the energy bar, dice, player
 * panels, event list and countdown. Skill readiness compares _energy with _costEnergy, which is
 * loaded from the tower's active-skill config.
 */
using DG.Tweening;
using fastJSON;
using protobuf;
using ELMEREX;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ELMEREX
{
    /// <summary>
    /// View for one battle. It owns no game rules: it reads the model and battle state, and sends
    /// every player action through FightCmdMgr.
    /// </summary>
    public class FightView : BaseView
    {
        #region 参数
        /// <summary>
        /// Typed presenter, set in Init; the _model property reads the model through it on every
        /// access.
        /// </summary>
        FightPresent _present;
        /// <summary>
        /// Battle that was current when the view opened. It is captured in OnViewOpen, and the
        /// private Init and most handlers rely on it.
        /// </summary>
        BattleBase _rubikBattle;
        /// <summary>
        /// Typed widget root, set in Init; every UI reference below goes through it.
        /// </summary>
        FightRoot _root;
            
        /// <summary>
        /// True while the emoji panel's scale tween is running. While it is set, OnChatBt and
        /// SendEmojiBt ignore clicks so tweens do not overlap.
        /// </summary>
        bool _emojiBussy = false;

        int _rewardCount;

        /// <summary>
        /// Rate limit for emojis. SendEmojiBt sets it and grays the panel; EmojiTimer clears it
        /// after Data.Constant.expression_send_interval.
        /// </summary>
        bool _isSendingBusy = false;
        /// <summary>
        /// Makes sure FinishTurn is sent only once during StagePrefinish. The EventJudge stage
        /// resets it for the next turn.
        /// </summary>
        bool _isSendEnturn = false;
        /// <summary>
        /// Records that the charge-full sound has already played, so it plays once each time energy
        /// rises to the skill cost and not on every refresh. It is cleared whenever energy falls
        /// below the cost.
        /// </summary>
        bool _isFul;
            
        /// <summary>
        /// One dice widget for the local player (top) and one each for opponents on the left and
        /// right layers. InitDice creates them and OnViewClose destroys them.
        /// </summary>
        DiceItem _topDice;
        DiceItem _leftDice;
        DiceItem _rightDice;

        public int TotalReward = 0;

        /// <summary>
        /// Energy the local tower's active skill needs. InitSkill and OnChangeTower set it.
        /// OnSkillBt and UdateSkill raise a value of 0 to 1, so the skill never counts as free.
        /// </summary>
        int _costEnergy = 0;
        /// <summary>
        /// Non-null while the skill mask slide-out tween is running, which stops UpdateView from
        /// starting a new tween every frame.
        /// </summary>
        Tweener _skillMaskTweener;
        /// <summary>
        /// Last remaining-seconds value sent to the player panels. Starting at -1 forces the first
        /// StageStart frame to push an update.
        /// </summary>
        int _lastTime = -1;
            
        #endregion

        /// <summary>
        /// Event ids that already have a spawned EventItem. Its count also sets the vertical offset
        /// of the next spawned item.
        /// </summary>
        List<int> _eventList = new List<int>();
        /// <summary>
        /// Round number cached at StageStart; -1 until the first StageStart arrives.
        /// </summary>
        int _round = -1;
            
        List<GameObject> _caches = new List<GameObject>();
        List<RewardData> _rewardList = new List<RewardData>();
        List<EventReward> _eventRewardList = new List<EventReward>();
        List<Vector3> _pos1 = new List<Vector3>() { new Vector3(9f, -170f, 0) };
        List<Vector3> _pos2 = new List<Vector3>() { new Vector3(-99f, -170f, 0f), Vector3.zero, new Vector3(117f, -170f, 0f) };
        List<Vector3> _pos3 = new List<Vector3>() { new Vector3(-226f, -170f, 0), new Vector3(-96f, -170f, 0f), new Vector3(9f, -170f, 0), new Vector3(126f, -170f, 0f), new Vector3(230f, -170f, 0f) };
        /// <summary>
        /// Dice-value buttons spawned by OpenDiceSelect. They are destroyed and rebuilt each time
        /// the selector opens.
        /// </summary>
        List<GameObject> _numCaches = new List<GameObject>();

        /// <summary>
        /// Energy count the skill bar shows. AddEnergy raises it by one, OnCorrectEnergyNum
        /// recounts it and UdateSkill only lowers it.
        /// </summary>
        int _energy;

        public FightRoot FRoot { get { return _root; } }

        /// <summary>
        /// Resolved on every access through _present, so it cannot be used before Init has assigned
        /// _present.
        /// </summary>
        FightModel _model { get { return _present.GetModel(); } }
        /// <summary>
        /// Id of the prop item that is currently selected, or -1 when none is.
        /// </summary>
        public int SelectItemId
        {
            get
            {
                return _selectItemId;
            }
        }
        /// <summary>
        /// Local player's dice widget; null until InitDice runs.
        /// </summary>
        public DiceItem TopDice
        {
            get
            {
                return _topDice;
            }
        }
        #region Init
        /// <summary>
        /// Runs base initialization first, then casts the presenter and root, registers listeners
        /// once, and finally runs the presenter's pending init callback. The callback is nulled
        /// after it runs so a later Init does not fire it again.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool r = base.Init(name, pre, root);

            //初始化presenter的指向
            _present = pre as FightPresent;
            _root = root as FightRoot;

            InitOnce();
            if (_present.initCallBack != null)
            {
                _present.initCallBack();
                _present.initCallBack = null;
            }
            return r;
        }

        /// <summary>
        /// Must run only once per view instance: each += adds another delegate, so a second call
        /// would run every handler twice per click.
        /// </summary>
        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            EventTriggerListener.Get(_root.SettingBt).onClick += OnSettingBt;
            EventTriggerListener.Get(_root.RollBt).onClick += OnRollBt;
            EventTriggerListener.Get(_root.HandeOverBt).onClick += OnFinishedTurn;
            EventTriggerListener.Get(_root.ExitOb).onClick += OnExitOb;
            EventTriggerListener.Get(_root.SkillBt).onClick += OnSkillBt;
            EventTriggerListener.Get(_root.ChatBt).onClick += OnChatBt;

            // objs[7] is the event-instruction button; allItemChildren[0].objList[0] below is the
            // close button of that panel.
            EventTriggerListener.Get(_root.objs[7]).onClick += OnClickEventInstructionBt;

            EventTriggerListener.Get(_root.allItemChildren[0].objList[0]).onClick += OnCloseEventInstruction;

            // Every child of the emoji panel is an emoji button. SendEmojiBt later parses the
            // child's GameObject name as the emoji id, so these children must be named with
            // integers.
            for (int i = 0; i < _root.EmojiP.transform.childCount; i++)
            {
                EventTriggerListener.Get(_root.EmojiP.transform.GetChild(i).gameObject).onClick += SendEmojiBt;
            }

           

        }

        /// <summary>
        /// 加载之后开始游戏
        /// </summary>
        /// <param name="v"></param>
        void OnViewOpen(BaseView v)
        {
            // Each subscription here has a matching removal in OnViewClose. The battle is fetched
            // before calling the private Init because Init and InitPlayers read _rubikBattle.
            _model.OnChangeEvent += OnChange;
            _rubikBattle = BattleManager.Instance.CurrentBattle;
            _rubikBattle.View = v;
            _rubikBattle.TM.OnStageChange += OnTurnStageChange;
            // OnAllFinished gets two handlers, so prop slot counts and energy are both recounted
            // from role data once reward animations end.
            RewardItem.OnAllFinished += OnCorrectItemNum;
            RewardItem.OnAllFinished += OnCorrectEnergyNum;
            // Parameterless overload: the private Init below, not the framework Init(string,
            // Presenter, UIViewRoot).
            Init();
        }

        /// <summary>
        /// 结束回合
        /// </summary>
        /// <param name="g"></param>
        public void OnFinishedTurn(GameObject g)
        {
            //当不是自己的回合时
            if (!_rubikBattle.TM.IsMyTurn())
            {
                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_2";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }
            _root.HandeOverBt.SetActive(false);
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.PlayerFinishTurn);

        }

        /// <summary>
        /// 使用技能
        /// </summary>
        /// <param name="go"></param>
        void OnSkillBt(GameObject go)
        {
            _root.Content.objList[3].SetActive(false);
            _present.UnSelectItem();

            _root.Tip.gameObject.SetActive(false);
            // Checked in order, each with its own tip: not the local turn, local player still
            // moving, then buff id 3 active on the local role.
            if (_rubikBattle != null)
            {
                if (!_rubikBattle.TM.IsMyTurn())
                {
                    TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tpm = new TipsParam();
                    tpm.Key = "fight_2";
                    tpm.Type = TipsType.Default;
                    tpre.ShowTip(tpm);
                    return;
                }

                if (_rubikBattle.LocalPlayer.IsMoving)
                {
                    TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tpm = new TipsParam();
                    tpm.Key = "fight_7";
                    tpm.Type = TipsType.Default;
                    tpre.ShowTip(tpm);
                    return;
                }

                if (CheckBuf(_rubikBattle.LocalPlayer.RoleData, 3))
                {
                    TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                    TipsParam tpm = new TipsParam();
                    tpm.Key = "fight_ban2";
                    tpm.Type = TipsType.Default;
                    tpre.ShowTip(tpm);
                    return;
                }

            }

            // A cost of 0 means no skill config was found. Treating it as 1 means the player needs
            // at least one energy.
            if (_costEnergy == 0)
            {
                _costEnergy = 1;
            }
            PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;
            // Sums every Energy entry in goods_list, because the list can hold more than one.
            // Example: entries 2 and 1 give cte = 3; with a cost of 4 the tip "fight_16" is shown
            // and nothing is sent.
            int cte = 0;
            for (int i = 0; i < player.RoleData.goods_list.Count; i++)
            {
                pbKv prop = player.RoleData.goods_list[i];
                if (prop.key.GetValueOrDefault() == (int)PropType.Energy)
                {
                    cte += prop.value.GetValueOrDefault();
                }

            }
            if (cte < _costEnergy)
            {

                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_16";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }

            // No energy is deducted here. The displayed energy drops later, when the model reports
            // a DeProp or SkillDeProp change and OnChange calls UdateSkill.
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.BeginUseSkill);
        }

        /// <summary>
        /// Finds the first buff whose id equals the given id and returns true unless its
        /// rest_exist_round is exactly 0. A null rest_exist_round counts as active. Only the first
        /// match is examined: a matching buff with 0 rounds returns false even if a later entry has
        /// the same id. A null or empty buff list returns false.
        /// </summary>
        bool CheckBuf(pbRole role, int id)
        {

            if (role.buff_list == null || role.buff_list.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < role.buff_list.Count; i++)
            {
                // The lifted == is already false when id is null, so HasValue only restates that.
                if (role.buff_list[i].id == id && role.buff_list[i].id.HasValue)
                {
                    if (role.buff_list[i].rest_exist_round == 0 && role.buff_list[i].rest_exist_round.HasValue)
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// Closes the dice popup, the selection and the tip before opening the settings view
        /// through its presenter.
        /// </summary>
        void OnSettingBt(GameObject g)
        {
            _root.Content.objList[3].SetActive(false);
            _present.UnSelectItem();
            _root.Tip.gameObject.SetActive(false);

            SettingPresent sp = PresenterMgr.Instance.GetPresenter("setting") as SettingPresent;
            sp.OpenView("setting");
        }

        /// <summary>
        /// Finds the panel whose RoleData.user_id matches uid; a null uid means the local player.
        /// Panels without RoleData or user_id are skipped, and null is returned when nothing
        /// matches. A plain int argument binds to the GetPlayerItem(int ind) overload instead, so
        /// searching by user id needs an int? value or no argument.
        /// </summary>
        public PlayerItem GetPlayerItem(int? uid = null)
        {
            if (uid == null)
            {
                uid = _rubikBattle.LocalPlayer.RoleData.user_id;
            }

            for (int i = 0; i < _root.Players.Length; i++)
            {
                if (_root.Players[i].RoleData == null || !_root.Players[i].RoleData.user_id.HasValue)
                {
                    continue;
                }

                if (_root.Players[i].RoleData.user_id == uid)
                {
                    return _root.Players[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up a panel by its Ind field rather than by user id; null when no panel matches.
        /// </summary>
        public PlayerItem GetPlayerItem(int ind)
        {
            for (int i = 0; i < _root.Players.Length; i++)
            {
                if (_root.Players[i].Ind == ind)
                {
                    return _root.Players[i];
                }
            }
            return null;
        }



        /// <summary>
        /// Looks up the local tower by tower_id, then its active skill. On success it sets the
        /// skill icon and _costEnergy, empties the fill image and shows one pip per energy of cost.
        /// Example: cost 3 with five pip objects shows the first three, and ObjectAlign re-lays
        /// them out. Whatever the lookups return, the energy is then recounted, using any earlier
        /// _costEnergy if the lookups failed.
        /// </summary>
        void InitSkill()
        {
            PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;

            int tid = player.RoleData.tower_id.GetValueOrDefault();
            config_tower tower = null;

            config_active_skill skill = null;
            if (Data.Towers.TryGetValue(tid, out tower))
            {
                if (Data.ActiveSkills.TryGetValue(tower.active_skill_id, out skill))
                {
                    Image icon = _root.SkillBt.GetComponent<Image>();
                    icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", skill.icon);
                    _costEnergy = skill.cost_energy;

                    _root.Skill.imgList[1].fillAmount = 0;
                    ObjectAlign oa = _root.Skill.Monos[0] as ObjectAlign;
                    for (int i = 0; i < oa.Objs.Length; i++)
                    {
                        oa.Objs[i].gameObject.SetActive(i < _costEnergy);
                    }
                    oa.Align();
                }
            }

            OnCorrectEnergyNum();
        }

        /// <summary>
        /// 当收集到魔法球
        /// </summary>
        public void AddEnergy()
        {
            config_prop prop = null;
            Data.Props.TryGetValue((int)PropType.Energy, out prop);

            _energy += 1;
            if (_energy > prop.bag_max)
            {
                _energy = prop.bag_max;
            }

            _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(_energy * 1f / prop.bag_max);
            if (_energy >= _costEnergy)
            {
                // The effect is loaded if absent before its active state is toggled, so the effect
                // instance exists in both branches.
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
        /// Recounts energy from every Energy entry in goods_list instead of adding to it, so the
        /// bar matches server data after reward animations and at start-up. The count is not capped
        /// here, but the fill is clamped: energy 7 with bag_max 5 still fills to 1. The ready and
        /// not-ready branches are the same as in AddEnergy.
        /// </summary>
        public void OnCorrectEnergyNum()
        {
            PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;

            _energy = 0;

            for (int i = 0; i < player.RoleData.goods_list.Count; i++)
            {
                pbKv prop = player.RoleData.goods_list[i];
                if (prop.key.GetValueOrDefault() == (int)PropType.Energy)
                {
                    _energy += prop.value.GetValueOrDefault();
                }
            }

            config_prop prop1 = null;
            Data.Props.TryGetValue((int)PropType.Energy, out prop1);

            _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(_energy * 1f / prop1.bag_max);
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
        /// Only moves the displayed energy down. If the server total is at least _energy it
        /// returns, leaving increases to AddEnergy and OnCorrectEnergyNum. Example: _energy 4 and a
        /// server total of 2 set _energy to 2 and the fill to 2 / bag_max.
        /// </summary>
        public void UdateSkill()
        {
            if (_costEnergy == 0)
            {
                _costEnergy = 1;
            }
            PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;
            int cte = 0;
            for (int i = 0; i < player.RoleData.goods_list.Count; i++)
            {
                pbKv prop = player.RoleData.goods_list[i];
                if (prop.key.GetValueOrDefault() == (int)PropType.Energy)
                {
                    cte += prop.value.GetValueOrDefault();
                }

            }

            if (cte >= _energy)
            {
                return;
            }
            _energy = cte;

            config_prop prop1 = null;
            Data.Props.TryGetValue((int)PropType.Energy, out prop1);

            _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(cte * 1f / prop1.bag_max);
            // Shows the overlay before the branch; the ready branch below hides it again when the
            // lowered energy still covers the cost.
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
        /// Keeps the event list in step with the cube's event_list. A first pass drops ids the cube
        /// no longer has; it iterates over a copy because _eventList is modified inside the loop. A
        /// second pass drops ids whose rest_round is 0 and spawns an item only for configured
        /// events with disposable 2, during the local turn, that are not already listed.
        /// </summary>
        public void InitEvents()
        {
            List<int> temp = new List<int>(_eventList);
            for (int i = 0; i < temp.Count; i++)
            {
                bool isFind = false;
                for (int j = 0; j < _model.RubikCube.event_list.Count; j++)
                {
                    if (temp[i] == _model.RubikCube.event_list[j].id)
                    {
                        isFind = true;
                        break;
                    }
                }

                if (!isFind)
                {
                    _eventList.Remove(temp[i]);
                }
            }

            for (int i = 0; i < _model.RubikCube.event_list.Count; i++)
            {
                pbEvent evt = _model.RubikCube.event_list[i];
                int type = evt.id.GetValueOrDefault();


                // A missing rest_round reads as 0 here, so such an event is treated as expired.
                if (evt.rest_round.GetValueOrDefault() == 0)
                {
                    if (_eventList.Contains(type))
                    {
                        _eventList.Remove(type);
                    }
                    continue;
                }
                else
                {
                    config_event evtConfig = null;
                    if (!Data.Events.TryGetValue(type, out evtConfig))
                    {
                        continue;
                    }

                    if (evtConfig.disposable != 2)
                    {
                        continue;
                    }

                    if (!_rubikBattle.TM.IsMyTurn())
                    {
                        continue;
                    }

                    if (_eventList.Contains(type))
                    {
                        continue;
                    }

                    EventItem item = GameObject.Instantiate(_root.EventItem);
                    item.transform.SetParent(_root.EventItem.transform.parent, false);
                    item.transform.localScale = Vector3.one;
                    item.gameObject.SetActive(true);
                    // Each new item is placed 87 units below the template for every id already
                    // listed. Example: with two listed ids the new item sits 174 units below the
                    // template.
                    item.transform.localPosition = _root.EventItem.transform.localPosition + new Vector3(0, -_eventList.Count * 87, 0);
                    item.Init(evt);
                    _eventList.Add(type);
                }
            }
        }

        /// <summary>
        /// Waits 2.5 s, shows the kill tip filled from localized key "fight_6" with both names, and
        /// holds it for 2 s. It then squashes Y to 0.01 while Join stretches X to 6 at the same
        /// time over 0.2 s. On completion it hides the tip and restores its scale so the next tip
        /// starts unscaled.
        /// </summary>
        public void ShowKillTip(string killer, string killed)
        {

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(2.5f);
            seq.AppendCallback(() =>
            {
                _root.KillTip.SetActive(true);
                Text desc = _root.KillTip.GetComponentInChildren<Text>();
                desc.Format("fight_6", killer, killed);
            });
            seq.AppendInterval(2f);
            seq.Append(_root.KillTip.transform.DOScaleY(0.01f, 0.2f));
            seq.Join(_root.KillTip.transform.DOScaleX(6, 0.2f));
            seq.OnComplete(() =>
            {
                _root.KillTip.SetActive(false);
                _root.KillTip.transform.localScale = Vector3.one;
            });
        }

        /// <summary>
        /// In PvE the dice and roll button are shown only when the level's self_dice is nonzero; in
        /// other battle types they are always shown. With _update false all three dice are
        /// recreated; with true only null ones are created, so existing widgets are kept. The top
        /// dice then idles on the local turn and is hidden otherwise.
        /// </summary>
        public void InitDice(bool _update = false)
        {
            if (BattleManager.battleType == BattleType.Pve)
            {
                if (Data.CurrLevelInitData.self_dice == 0)
                {
                    _root.Dice.gameObject.SetActive(false);
                    _root.RollBt.SetActive(false);
                }
                else
                {
                    _root.Dice.gameObject.SetActive(true);
                    _root.RollBt.SetActive(true);
                }
            }
            else
            {
                _root.Dice.gameObject.SetActive(true);
                _root.RollBt.SetActive(true);
            }

            if (!_update)
            {
                _topDice = new DiceItem(DiceType.Top, _root);
                _leftDice = new DiceItem(DiceType.Left, _root);
                _rightDice = new DiceItem(DiceType.Right, _root);

            }
            else
            {
                if (_topDice == null)
                {
                    _topDice = new DiceItem(DiceType.Top, _root);
                }
                if (_leftDice == null)
                {
                    _leftDice = new DiceItem(DiceType.Left, _root);
                }
                if (_rightDice == null)
                {
                    _rightDice = new DiceItem(DiceType.Right, _root);
                }
            }


            if (_rubikBattle.TM.IsMyTurn())
            {
                _topDice.PlayAnim("idle");

            }
            else
            {
                _topDice.gameObject.SetActive(false);
            }


        }

        /// <summary>
        /// Toggles the emoji panel with a 0.2 s scale tween, out to 0.01 before hiding or in from
        /// 0.01 after showing. _emojiBussy blocks clicks until the tween completes.
        /// </summary>
        void OnChatBt(GameObject go)
        {
            _root.Content.objList[3].SetActive(false);
            _present.UnSelectItem();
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
                _root.EmojiP.transform.DOScale(1, 0.2f).OnComplete(() =>
                {
                    _emojiBussy = false;
                });
            }
        }

        /// <summary>
        /// Timer callback fired once after the send interval. It lifts the send lock and restores
        /// color on every graphic in the emoji panel.
        /// </summary>
        void EmojiTimer(object o = null)
        {
            _isSendingBusy = false;

            MaskableGraphic[] gs = _root.EmojiP.GetComponentsInChildren<MaskableGraphic>();
            for (int i = 0; i < gs.Length; i++)
            {
                gs[i].UnSetGray();
            }
        }

        /// <summary>
        /// Always starts closing the panel over 0.1 s first, so the panel closes even when the send
        /// is then refused by the rate limit. A successful send grays the panel, registers a
        /// one-shot timer for expression_send_interval and sends the emoji id parsed from the
        /// button's name.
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

            Image img = go.GetComponent<Image>();
            PlayerItem player = GetPlayerItem();

            if (_isSendingBusy)
            {
                return;
            }
            _isSendingBusy = true;
            MaskableGraphic[] gs = _root.EmojiP.GetComponentsInChildren<MaskableGraphic>();
            for (int i = 0; i < gs.Length; i++)
            {
                gs[i].SetGray();
            }

            TimerItem ti = TimeManager.Instance.GetTimer("EmojiTimer");
            ti.RegistCallBack(Data.Constant.expression_send_interval, 1, EmojiTimer);

            int eid = 0;

            // A name that is not an integer sends nothing, but the lock and gray state set above
            // still apply until the timer fires.
            if (int.TryParse(go.name, out eid))
            {
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.SendEmoji, eid);
            }

        }

        /// <summary>
        /// uid must have a value, since .Value throws on null. Bubbles are pushed only for
        /// non-local players, to every active panel. The sign of itemId carries the action:
        /// positive for select and negative for deselect, as OnItemSelected sends -item.ID. The
        /// absolute value gives the prop type.
        /// </summary>
        public void UpdateBubble(int? uid, int itemId)
        {
            Player p = _rubikBattle.GetPlayer(uid.Value);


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

            //炮塔动画
            PropType t = (PropType)Mathf.Abs(itemId);

            // For Attack, a positive id puts the tower into Attack_prepare and a negative one into
            // Attack_end. Any other prop ends an attack state that is in progress, so switching
            // items stops the attack pose.
            if (t == PropType.Attack)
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
            else
            {
                if (p.TowerState == TowerState.Attack || p.TowerState == TowerState.Attack_prepare || p.TowerState == TowerState.Attack_idle)
                {
                    p.SetTowerState(TowerState.Attack_end);
                }
            }
        }

        /// <summary>
        /// Does nothing once a RubikBattle or PveBattle has been destroyed, then closes the dice
        /// popup and the tip before the turn check.
        /// </summary>
        public void OnRollBt(GameObject g)
        {
            if (_rubikBattle is RubikBattle)
            {
                if ((_rubikBattle as RubikBattle).IsDestroy)
                {
                    return;
                }
            }
            if (_rubikBattle is PveBattle)
            {
                if ((_rubikBattle as PveBattle).IsDestroy)
                {
                    return;
                }
            }
            _root.Content.objList[3].SetActive(false);
            _root.Tip.gameObject.SetActive(false);
            if (!_rubikBattle.TM.IsMyTurn())
            {
                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_2";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }
            // is_roll above 0 means the dice was already rolled this turn. A null is_roll makes
            // the lifted comparison false, so it counts as not rolled.
            if (_model.RubikCube.is_roll > 0)
            {
                Debug.LogError("已经没有次数了");
                return;
            }

            // The button is hidden before the command is sent, so a second tap cannot send
            // RollDice twice.
            _root.RollBt.SetActive(false);
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.RollDice, _rubikBattle.LocalPlayer.NetViewId);
        }

        /// <summary>
        /// Refreshes the consumable counters and overlays first, because rolling changes whether
        /// the time prop can still be used. The mask blocks input during the animation. The local
        /// roll plays on the top dice with the Shoot background state; an opponent's roll plays on
        /// the left or right dice according to the layer of its square, the same split InitPlayers
        /// uses for panels.
        /// </summary>
        public void PlayRollAnim(pbRubikCube data)
        {
            UpdateComsumeProp();
            SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Roll);
            _root.Mask.SetActive(true);
            int point = data.fight_cmd.point[0];
            Player p = _rubikBattle.GetPlayer(data.fight_cmd.user_id.Value);
            if (p.IsLocal)
            {
                _topDice.PlayBgAnim(DiceState.Shoot);
                _topDice.PlayAnim(data);
            }
            else
            {
                if (RubikMgr.Instance.RubikInstance.IsLayerLeft(p.RoleData.square_id.GetValueOrDefault()))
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
        /// Asks every prop slot to correct its displayed count; this is hooked to
        /// RewardItem.OnAllFinished and also called at StageStart.
        /// </summary>
        public void OnCorrectItemNum()
        {
            for (int i = 0; i < _root.Items.Length; i++)
            {
                _root.Items[i].OnCorrectNum();
            }
        }

        /// <summary>
        /// Reacts to one model change and then refreshes every active player panel; the refresh
        /// also runs when ap is null. TurnEnery adds energy only for the local target. DeProp and
        /// SkillDeProp refresh every prop slot and, for Energy, lower the skill bar through
        /// UdateSkill.
        /// </summary>
        void OnChange(ActionParam ap)
        {
            if (ap != null)
            {
                switch (ap.Type)
                {
                    case FightEffType.TurnEnery:
                        Player p = _rubikBattle.GetPlayer(ap.TargetId.Value);
                        if (p.IsLocal)
                        {
                            AddEnergy();
                        }
                        break;
                    case FightEffType.AddProp:
                        break;
                    case FightEffType.Hurt:
                        Player player = _rubikBattle.GetPlayer(ap.TargetId.Value);
                        int? hp = player.RoleData.hp;
                        // A null hp is not treated as dead; only a value of 0 or below is.
                        if (hp.HasValue && hp.GetValueOrDefault() <= 0)
                        {
                            if (player.IsLocal)
                            {
                                // The local player's defeat is animated and observer mode entered
                                // only when GetPlayerAlive() returns 2; another player's defeat is
                                // always animated. Both show the failed state, wait 1.5 s and then
                                // hide the player.
                                if (_rubikBattle.GetPlayerAlive() == 2)
                                {
                                    Sequence seq = DOTween.Sequence();
                                    seq.AppendCallback(player.ShowFailed);
                                    seq.AppendInterval(1.5f);
                                    seq.AppendCallback(player.HidePlayer);
                                    SetAsOb();
                                }
                            }
                            else
                            {
                                Sequence seq = DOTween.Sequence();
                                seq.AppendCallback(player.ShowFailed);
                                seq.AppendInterval(1.5f);
                                seq.AppendCallback(player.HidePlayer);
                            }
                        }
                        break;
                    case FightEffType.DeSheild:
                        break;
                    case FightEffType.DeProp:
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
                        // Plays a smoke effect over the prop slot whose ID matches the removed
                        // prop, only when the local player is the target. Layer 5 is Unity's
                        // built-in UI layer, so the effect renders with the interface.
                        if (_rubikBattle.IsLocal(ap.TargetId))
                        {
                            for (int i = 0; i < _root.Items.Length; i++)
                            {
                                if (_root.Items[i].ID == ap.id)
                                {
                                    GameObject go = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_item_smoke");
                                    go.transform.position = _root.Items[i].transform.position;
                                    GoUtils.SetLayer(go, 5);
                                }
                            }
                        }
                        for (int i = 0; i < _root.Items.Length; i++)
                        {
                            _root.Items[i].UpdateData(false);
                        }
                        PropType pt = (PropType)ap.id;

                        if (pt == PropType.Energy)
                        {
                            UdateSkill();
                        }
                        break;
                }
            }
            for (int i = 0; i < _root.Players.Length; i++)
            {
                if (_root.Players[i].isActiveAndEnabled)
                {
                    _root.Players[i].Refresh();
                }
            }
        }
        #endregion

        /// <summary>
        /// Reverses what OnViewOpen and the private Init registered: reward, model and stage
        /// events, the EventTip listener and the event-tip timeout timer. It also destroys all
        /// three dice widgets.
        /// </summary>
        void OnViewClose(BaseView v)
        {
            RewardItem.OnAllFinished -= OnCorrectItemNum;
            RewardItem.OnAllFinished -= OnCorrectEnergyNum;
            _model.OnChangeEvent -= OnChange;
            _rubikBattle.TM.OnStageChange -= OnTurnStageChange;
            _topDice.OnDestroy();
            _leftDice.OnDestroy();
            _rightDice.OnDestroy();

            MessageCenter.RemoveMsgListener("EventTip", EventTip);

            TimeManager.Instance.RemoveTimer("EventTipTimeOut");

        }

       
        /// <summary>
        /// Stops the match timer and closes the match view, then resets every battle widget to its
        /// starting visibility. Chat is disabled in PvE. Items, players, dice and skill are then
        /// built in that order; InitDice must run before the turn-state block below, which uses
        /// _topDice. The three DOTween .From() calls slide the side bar, prop box and objs[0] in
        /// from their offset positions over 0.4 s.
        /// </summary>
        void Init()
        {
            TimeManager.Instance.RemoveTimer("MatchTimer");
            PresenterMgr.Instance.CloseView("match");
            _root.EmojiP.SetActive(false);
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
            _root.BigTurnCount.SetNum(_model.RubikCube.round.GetValueOrDefault());
            _root.BigTurn.SetActive(true);
            _root.Prepare.gameObject.SetActive(false);
            _root.SkillMask.SetActive(false);
            _root.PrepareMask.SetActive(false);
            _root.allItemChildren[0].gameObject.SetActive(false);
           

            if (BattleManager.battleType != BattleType.Pve)
            {
                _root.ChatBt.SetActive(true);
            }
            else
            {
                _root.ChatBt.SetActive(false);
                _root.GetGO("EventInstructionBt").SetActive(false);
            }
            InitItems();
            InitPlayers();
            InitDice(false);
            InitSkill();
            _root.SettingBt.transform.parent.DOLocalMoveX(420, 0.4f).From();

            _root.PropBox.transform.DOLocalMoveY(-220, 0.4f).From();
            _root.objs[0].transform.DOLocalMoveY(-734, 0.4f).From();

            // Restores the UI for a battle already in progress. A dead local player becomes an
            // observer. On the local turn, an unrolled dice idles with hand-over hidden, while a
            // rolled one hides the dice and shows hand-over.
            if (_rubikBattle != null)
            {
                if (_rubikBattle.LocalPlayer.RoleData.hp.GetValueOrDefault() <= 0)
                {
                    SetAsOb();
                }
                if (_rubikBattle.TM.IsMyTurn())
                {
                    if (_model.RubikCube.is_roll.GetValueOrDefault() == 0)
                    {
                        _topDice.PlayAnim("idle");

                        //本回合的第一次投掷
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
            MessageCenter.AddMsgListener("EventTip", EventTip);
            InitContent();

            // For dungeons, takes the first list entry with status 0 and applies its go_ctl JSON.
            // Each key names a scene GameObject, and a value of 0 deactivates it while any other
            // value activates it. Names GameObject.Find cannot resolve are skipped. The loop
            // breaks after that first entry, whether or not its go_ctl was empty.
            if (BattleManager.battleType == BattleType.Dungeon)
            {
                config_dungeon dConfig = null;
                List<int> tips = new List<int>();
                for (int i = 0; i < _model.DungeonData.list.Count; i++)
                {
                    if (_model.DungeonData.list[i].status == 0)
                    {
                        dConfig = Data.Dungeon[_model.DungeonData.list[i].id.Value];
                        if (!string.IsNullOrEmpty(dConfig.go_ctl))
                        {
                            Dictionary<string, object> tmps = fastJSON.JSON.Parse(dConfig.go_ctl) as Dictionary<string, object>;

                            foreach (var item in tmps)
                            {
                                int temp = Convert.ToInt32(item.Value);
                                GameObject go = GameObject.Find(item.Key);
                                if (go != null)
                                {
                                    go.SetActive(temp==0?false:true);
                                }

                            }
                        }
                        break;
                    }
                }

            }



        }



        /// <summary>
        /// Rebuilds the event-instruction list from scratch each time the panel opens.
        /// </summary>
        void InitEventInstruction()
        {
            if (_root.allItemChildren[0].objList[1].transform.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so children stay counted while
                // this loop runs, and iterating from the end keeps the index valid.
                for (int i = _root.allItemChildren[0].objList[1].transform.childCount - 1; i >= 0; i--)
                {
                    var a = _root.allItemChildren[0].objList[1].transform.GetChild(i);
                    UnityEngine.Object.Destroy(a.gameObject);
                }
            }

            int thmeID = _model.RubikCube.theme_id.GetValueOrDefault();
            config_theme tconfig = null;
            if (!Data.Themes.TryGetValue(thmeID, out tconfig))
            {
                return;
            }
            // Ends up as the lowest level among the cube's roles, capped at 100. Example: levels
            // 12 and 30 give 12, so events with open_lv above 12 are left out.
            int maxlv = 100;

            for (int i = 0; i < _model.RubikCube.role_list.Count; i++)
            {
                if (_model.RubikCube.role_list[i].lv.GetValueOrDefault() < maxlv)
                {
                    maxlv = _model.RubikCube.role_list[i].lv.GetValueOrDefault();
                }
            }

            ItemChildren item1 = _root.allItemChildren[0];
            RectTransform rt = item1.objList[1].transform as RectTransform;
            rt.anchoredPosition = new Vector2(0, 25);
            item1.children[0].gameObject.SetActive(false);
            item1.children[1].gameObject.SetActive(false);
            Dictionary<int, config_event> dd1 = new Dictionary<int, config_event>();
            Dictionary<int, config_event> dd2 = new Dictionary<int, config_event>();
            // Keeps events of the cube's theme that are open at that level. They are split by
            // exclusive_events == 1 into two groups with one event per type; for a type seen
            // twice, the first one in the enumeration of Data.Events.Values is kept.
            foreach (var eve in Data.Events.Values)
            {
                if (eve.use_scene != thmeID)
                {
                    continue;
                }

                if (eve.open_lv > maxlv)
                {
                    continue;
                }

                if (eve.exclusive_events == 1)
                {
                    if (!dd1.ContainsKey(eve.type))
                    {
                        dd1.Add(eve.type, eve);
                    }
                }
                else
                {
                    if (!dd2.ContainsKey(eve.type))
                    {
                        dd2.Add(eve.type, eve);
                    }
                }
            }

            // Each group is sorted ascending by its sort field and rendered as a header row
            // followed by one row per event. The header appears only when the group is not empty.
            List<config_event> ll1 = new List<config_event>(dd1.Values);
            ll1.Sort(delegate (config_event a, config_event b)
            {
                return a.sort.CompareTo(b.sort);
            });
            if (ll1.Count > 0)
            {
                ItemChildren sub1 = GameObject.Instantiate(item1.children[0]);
                sub1.transform.SetParent(item1.objList[1].transform, false);
                sub1.transform.localScale = Vector3.one;
                sub1.gameObject.SetActive(true);
                sub1.imgList[0].overrideSprite = null;
                // The first group's header is formatted with the theme's localized name; the
                // second header's text is set from the fixed key "fight_event_bar2".
                sub1.textList[0].Format("fight_event_bar1", Data.GetLanguageValue(tconfig.name));

                for (int i = 0; i < ll1.Count; i++)
                {
                    ItemChildren sub11 = GameObject.Instantiate(item1.children[1]);
                    sub11.gameObject.SetActive(true);
                    sub11.imgList[0].overrideSprite = null;
                    if (!string.IsNullOrEmpty(ll1[i].icon))
                    {
                        sub11.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", ll1[i].icon);
                    }
                    sub11.transform.SetParent(item1.objList[1].transform, false);
                    sub11.transform.localScale = Vector3.one;
                    sub11.textList[0].SetText(ll1[i].event_title);
                    sub11.textList[1].SetText(ll1[i].dec);
                }

            }

            List<config_event> ll2 = new List<config_event>(dd2.Values);
            ll2.Sort(delegate (config_event a, config_event b)
            {
                return a.sort.CompareTo(b.sort);
            });

            if (ll2.Count > 0)
            {
                ItemChildren sub2 = GameObject.Instantiate(item1.children[0]);
                sub2.transform.SetParent(item1.objList[1].transform, false);
                sub2.transform.localScale = Vector3.one;
                sub2.gameObject.SetActive(true);
                sub2.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_sjbn_02");
                sub2.textList[0].SetText("fight_event_bar2");
                for (int i = 0; i < ll2.Count; i++)
                {
                    ItemChildren sub22 = GameObject.Instantiate(item1.children[1]);
                    sub22.gameObject.SetActive(true);
                    sub22.transform.SetParent(item1.objList[1].transform, false);
                    // Rows of the second group get a different background sprite, and all rows
                    // load their icon only when one is configured.
                    sub22.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_sjbg_02");
                    if (!string.IsNullOrEmpty(ll2[i].icon))
                    {
                        sub22.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", ll2[i].icon);
                    }
                    sub22.transform.localScale = Vector3.one;
                    sub22.textList[0].SetText(ll2[i].event_title);
                    sub22.textList[1].SetText(ll2[i].dec);
                }

            }


        }

        /// <summary>
        /// Closes the dice popup and selection, then opens the instruction panel and repopulates
        /// it.
        /// </summary>
        void OnClickEventInstructionBt(GameObject g)
        {
            _root.Content.objList[3].SetActive(false);
            _present.UnSelectItem();
            _root.allItemChildren[0].gameObject.SetActive(true);

            InitEventInstruction();

        }

        /// <summary>
        /// Only hides the panel; its rows are destroyed at the next open.
        /// </summary>
        void OnCloseEventInstruction(GameObject g)
        {
            _root.allItemChildren[0].gameObject.SetActive(false);


        }

        /// <summary>
        /// Reloads the skill icon and _costEnergy after the tower changes. Unlike InitSkill, it
        /// leaves the pip count, fill and ready effect as they are.
        /// </summary>
        public void OnChangeTower()
        {
            PlayerBase player = BattleManager.Instance.CurrentBattle.LocalPlayer;

            int tid = player.RoleData.tower_id.GetValueOrDefault();
            config_tower tower = null;

            config_active_skill skill = null;
            if (Data.Towers.TryGetValue(tid, out tower))
            {
                if (Data.ActiveSkills.TryGetValue(tower.active_skill_id, out skill))
                {
                    Image icon = _root.SkillBt.GetComponent<Image>();
                    icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", skill.icon);
                    _costEnergy = skill.cost_energy;
                }
            }
        }

        /// <summary>
        /// Finds uid in the action queue and updates the panel slot chosen by the same rule as
        /// InitPlayers: the logged-in user uses slot 0, the left layer slot 1 and the other side
        /// slot 2. A uid not in the queue changes nothing.
        /// </summary>
        public void OnChangePlayer(int uid, int npid)
        {
            UserPresent up = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
            UserModel um = up.GetModel();
            for (int i = 0; i < _rubikBattle.TM.ActQueue.Count; i++)
            {
                int u = _rubikBattle.TM.ActQueue[i];
                if (uid == u)
                {
                    pbRole role = _rubikBattle.GetPlayer(u).RoleData;
                    if (uid == um.userInfo.id)
                    {
                        _root.Players[0].UpdatePlayerInfo(npid);
                    }
                    else if (RubikMgr.Instance.RubikInstance.IsLayerLeft(role.square_id.GetValueOrDefault()))
                    {
                        _root.Players[1].UpdatePlayerInfo(npid);
                    }
                    else
                    {
                        _root.Players[2].UpdatePlayerInfo(npid);
                    }

                    break;
                }
            }
        }
        
        /// <summary>
        /// 初始化快捷按钮
        /// </summary>
        void InitContent()
        {
            // Shows the quick-use bar, hides the dice-value popup, and wires objList[2] to the
            // time prop and objList[1] to the dice selector.
            _root.Content.gameObject.SetActive(true);
            ItemChildren ic = _root.Content;
            ic.objList[3].gameObject.SetActive(false);
            RigisterButtonObjectEvent(ic.objList[2], OnTimeBt);
            RigisterButtonObjectEvent(ic.objList[1], OpenDiceSelect);

            pbRole player = BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData;
            int numTime = 0;
            int numDice = 0;
            // When several entries share an id, the last one's count wins.
            for (int i = 0; i < player.consume_prop_list.Count; i++)
            {
                if (player.consume_prop_list[i].id == ConsumePropDefine.Time && player.consume_prop_list[i].id.HasValue)
                {
                    numTime = player.consume_prop_list[i].num.GetValueOrDefault();
                }
                if (player.consume_prop_list[i].id == ConsumePropDefine.Dice && player.consume_prop_list[i].id.HasValue)
                {
                    numDice = player.consume_prop_list[i].num.GetValueOrDefault();
                }
            }

            // A shortcut button is shown only when its count is above 0, and ObjectAlign closes
            // the gap left by a hidden one.
            ObjectAlign oa = _root.Content.Monos[0] as ObjectAlign;
            oa.Objs[0].gameObject.SetActive(numTime > 0);
            oa.Objs[1].gameObject.SetActive(numDice > 0);
            oa.Align();
            UpdateComsumeProp();


        }

        /// <summary>
        /// Writes both consumable counts ("0" when the prop entry is missing) and toggles
        /// imgList[0] and imgList[1], the blocking overlays. Outside the local turn both are
        /// blocked. On the local turn a prop is blocked when absent, at zero, or already used this
        /// round.
        /// </summary>
        public void UpdateComsumeProp()
        {
            pbRole player = BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData;
            pbConsumeProp time = null;
            pbConsumeProp dice = null;
            for (int i = 0; i < player.consume_prop_list.Count; i++)
            {
                if (player.consume_prop_list[i].id == ConsumePropDefine.Time && player.consume_prop_list[i].id.HasValue)
                {
                    time = player.consume_prop_list[i];
                }

                if (player.consume_prop_list[i].id == ConsumePropDefine.Dice && player.consume_prop_list[i].id.HasValue)
                {
                    dice = player.consume_prop_list[i];
                }
            }


            config_consume_prop ct = Data.Consume_props[ConsumePropDefine.Time];
            _root.Content.textList[0].text = (time == null) ? "0" : time.num + "";
            config_consume_prop cd = Data.Consume_props[ConsumePropDefine.Dice];
            _root.Content.textList[1].text = (dice == null) ? "0" : dice.num + "";

            bool isMyTurn = BattleManager.Instance.CurrentBattle.TM.IsMyTurn();
            if (isMyTurn)
            {
                // The time prop is also blocked once the dice has been rolled (is_roll == 1).
                if (time == null || time.num == 0 || _model.RubikCube.is_roll == 1)
                {
                    _root.Content.imgList[0].gameObject.SetActive(true);
                }
                else
                {
                    // Used this round means last_use_round >= round. Example: in round 4, a
                    // last_use_round of 4 blocks and 3 leaves it open. If either value is null the
                    // lifted comparison is false and the overlay hides.
                    _root.Content.imgList[0].gameObject.SetActive(time.last_use_round >= _model.RubikCube.round);
                }

                if (dice == null || dice.num == 0)
                {
                    _root.Content.imgList[1].gameObject.SetActive(true);
                }
                else
                {
                    _root.Content.imgList[1].gameObject.SetActive(dice.last_use_round >= _model.RubikCube.round);
                }
            }
            else
            {
                _root.Content.imgList[0].gameObject.SetActive(true);
                _root.Content.imgList[1].gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Toggles the dice-value popup. On opening it destroys the previous buttons and collects
        /// the distinct point values from the first column of the dice's point_weight, in
        /// first-seen order. Six or fewer values use a 355-wide, three-column grid; more use a
        /// 457-wide, four-column grid.
        /// </summary>
        void OpenDiceSelect(GameObject go)
        {
            _present.UnSelectItem();
            UIEffect uieff = go.GetComponentInParent<UIEffect>();
            uieff.LoadEffect();
            _root.Mask.SetActive(false);
            _root.Content.objList[0].SetActive(false);
            if (_root.Content.objList[3].gameObject.activeSelf)
            {
                _root.Content.objList[3].gameObject.SetActive(false);
            }
            else
            {
                _root.Content.objList[3].gameObject.SetActive(true);
                for (int i = 0; i < _numCaches.Count; i++)
                {
                    GameObject.Destroy(_numCaches[i]);
                }
                _numCaches.Clear();
                int diceId = _rubikBattle.LocalPlayer.RoleData.dice.GetValueOrDefault();
                config_fight_dice fd = Data.Fight_dices[diceId];
                List<int> tempV = new List<int>();
                for (int i = 0; i < fd.point_weight.Length; i++)
                {
                    if (!tempV.Contains(fd.point_weight[i][0]))
                    {
                        tempV.Add(fd.point_weight[i][0]);
                    }
                }
                if (tempV.Count <= 6)
                {
                    RectTransform tempRT1 = _root.Content.imgList[2].rectTransform;
                    tempRT1.sizeDelta = new Vector2(355, tempRT1.sizeDelta.y);

                    for (int i = 0; i < tempV.Count; i++)
                    {
                        GameObject p = GameObject.Instantiate(_root.Content.objList[0]);
                        p.SetActive(true);
                        RigisterButtonObjectEvent(p, OnDiceValueClick);
                        p.name = tempV[i] + "";
                        p.GetComponentInChildren<Text>().text = tempV[i] + "";

                        p.transform.SetParent(_root.Content.imgList[2].transform, false);
                        // Column i % 3 steps 110 across and row i / 3 steps 114 down. Example: i =
                        // 4 gives x = 0 and y = -60.
                        p.transform.localPosition = (new Vector3(-110 + (i % 3) * 110, 54 - 114 * (i / 3)));
                        _numCaches.Add(p);
                    }
                }
                else
                {
                    RectTransform tempRT1 = _root.Content.imgList[2].rectTransform;
                    tempRT1.sizeDelta = new Vector2(457, tempRT1.sizeDelta.y);

                    for (int i = 0; i < tempV.Count; i++)
                    {
                        GameObject p = GameObject.Instantiate(_root.Content.objList[0]);
                        p.SetActive(true);
                        RigisterButtonObjectEvent(p, OnDiceValueClick);
                        p.name = tempV[i] + "";
                        p.GetComponentInChildren<Text>().text = tempV[i] + "";

                        p.transform.SetParent(_root.Content.imgList[2].transform, false);
                        // Four-column layout. Example: i = 5 gives column 1 and row 1, so x = -53
                        // and y = -60.
                        p.transform.localPosition = (new Vector3(-163 + (i % 4) * 110, 54 - 114 * (i / 4)));
                        _numCaches.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the button's parent effect, then asks the command layer to use the time
        /// consumable.
        /// </summary>
        void OnTimeBt(GameObject g)
        {
            UIEffect uieff = g.GetComponentInParent<UIEffect>();
            uieff.LoadEffect();
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectConsumeProp, ConsumePropDefine.Time);
        }

        /// <summary>
        /// Toggles the objList[13] selection panel. On opening, "Role" fills it with heroes and
        /// "Tower" with towers; any other name only shows the empty panel.
        /// </summary>
        void InitSelection(string name)
        {
            if (_root.Content.objList[13].gameObject.activeSelf)
            {
                _root.Content.objList[13].gameObject.SetActive(false);
                _root.Mask.SetActive(false);
            }
            else
            {
                _root.Content.objList[13].gameObject.SetActive(true);

                if (name == "Role")
                {
                    ShowRole();
                }
                if (name == "Tower")
                {
                    ShowTower();
                }
            }
        }


        /// <summary>
        /// Does nothing while the local player is moving. Otherwise it fills the looping scroll
        /// with the heroes from the prefab presenter's HasHero, sorted by the room presenter with
        /// SelectType 0. Dragging is enabled only for more than five entries.
        /// </summary>
        void ShowRole()
        {
            if (_rubikBattle.LocalPlayer.IsMoving)
            {
                return;
            }
            _root.Mask.SetActive(true);
            LoopHorizontalScrollRect sr = _root.Content.objList[13].gameObject.GetComponentInChildren<LoopHorizontalScrollRect>();
            PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = pp.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            RoomPresent rp = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            rp.SelectType = 0;
            rp.Ids = new List<int>(pp.HasHero);
            rp.SortHero();
            sr.ClearCells();
            sr.totalCount = rp.Ids.Count;
            sr.RefillCells(0);
            sr.EnableDrag = rp.Ids.Count > 5;
        }

        /// <summary>
        /// Hides the mask and the selection panel opened by InitSelection.
        /// </summary>
        public void CloseContentShow()
        {
            _root.Mask.SetActive(false);
            _root.Content.objList[13].gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as ShowRole, but lists the towers from the fight setting with SelectType 1, and it
        /// has no movement check.
        /// </summary>
        void ShowTower()
        {
            _root.Mask.SetActive(true);
            LoopHorizontalScrollRect sr = _root.Content.objList[13].gameObject.GetComponentInChildren<LoopHorizontalScrollRect>();
            PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            PrefabModel pm = pp.GetModel();
            pbFightSetting fs = pm.GetFightSetting();
            RoomPresent rp = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            rp.SelectType = 1;
            rp.Ids = new List<int>(fs.tower_list);
            rp.SortTower();
            sr.ClearCells();
            sr.totalCount = rp.Ids.Count;
            sr.RefillCells(0);
            sr.EnableDrag = rp.Ids.Count > 5;
        }

        /// <summary>
        /// The button's name was set to its point value in OpenDiceSelect, so the parse reads back
        /// the chosen value. The popup is closed after the command is sent.
        /// </summary>
        void OnDiceValueClick(GameObject g)
        {
            int dice = int.Parse(g.name);
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectConsumeProp, ConsumePropDefine.Dice, dice);
            _root.Content.objList[3].gameObject.SetActive(false);



        }

        /// <summary>
        /// 收到提示消息
        /// </summary>
        /// <param name="kvu"></param>
        public void EventTip(KeyValuesUpdate kvu)
        {

            if (kvu.Key == "start")
            {
                config_event evt = kvu.Values as config_event;
                if (evt != null)
                {
                    if (evt.disposable == 1)
                    {
                        TimeManager.Instance.RemoveTimer("EventTipTimeOut");
                        TimerItem ti = TimeManager.Instance.GetTimer("EventTipTimeOut");
                        ti.RegistCallBack(Data.Constant.user_pre_delay / 1000f + 0.5f, 1, EventTipTimeOut);
                        _root.objs[2].SetActive(true);

                        Text title = _root.objs[2].GetComponentInChildren<Text>();
                        title.SetText(evt.event_title);
                    }

                   

                }
                
            }
            else if (kvu.Key == "end")
            {
                config_event evt = kvu.Values as config_event;
                if (evt != null)
                {
                    if (evt.disposable == 1)
                    {
                        TimeManager.Instance.RemoveTimer("EventTipTimeOut");
                        _root.objs[2].SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// One-shot fallback that hides the banner if no "end" message arrived. It checks _root
        /// before using it.
        /// </summary>
        void EventTipTimeOut(object o)
        {
            if (_root != null)
            {
                if (_root.objs[2].activeInHierarchy)
                {
                    _root.objs[2].SetActive(false);
                }
            }

        }


        /// <summary>
        /// 设置为旁观者
        /// </summary>
        public void SetAsOb()
        {
            GameMode gm = (GameMode)_model.RubikCube.battle_type.GetValueOrDefault();
            if (gm == GameMode.Practice)
            {
                return;
            }

            if (!_root.PropBox)
            {
                return;
            }
            _root.ExitOb.SetActive(true);
            _root.PropBox.SetActive(false);
            _topDice.OnDestroy();
        }

        /// <summary>
        /// Tells the battle to wait for the finish before sending ExitOb.
        /// </summary>
        void OnExitOb(GameObject g)
        {
            _rubikBattle.WaitForFinish();
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.ExitOb);
        }

        /// <summary>
        /// Binds the first four prop slots, in this order, to Sheild, Heal, Attack and Rotation, so
        /// _root.Items needs at least four entries.
        /// </summary>
        void InitItems()
        {

            List<int> ids = new List<int>() { (int)PropType.Sheild, (int)PropType.Heal, (int)PropType.Attack, (int)PropType.Rotation };

            for (int i = 0; i < ids.Count; i++)
            {
                _root.Items[i].Init(ids[i], this);
            }
        }

        /// <summary>
        /// Declared here but shared with SelectItemId, OnItemSelected and UnSelectItem.
        /// </summary>
        int _selectItemId = -1;

        /// <summary>
        /// Refuses with a tip when it is not the local turn, while the player moves, or while buff
        /// id 1 is active. Tapping the selected item again sends its negated id, which deselects
        /// it. Any other tap first deselects all items.
        /// </summary>
        public void OnItemSelected(PropItem item)
        {
            _root.Content.objList[3].SetActive(false);
            _root.Tip.gameObject.SetActive(false);

            if (!_rubikBattle.TM.IsMyTurn())
            {
                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_2";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }

            if (_rubikBattle.LocalPlayer.IsMoving)
            {
                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_7";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }

            if (CheckBuf(_rubikBattle.LocalPlayer.RoleData, 1))
            {
                TipsPresent tpre = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam tpm = new TipsParam();
                tpm.Key = "fight_ban1";
                tpm.Type = TipsType.Default;
                tpre.ShowTip(tpm);
                return;
            }

            if (_selectItemId == item.ID)
            {
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, -item.ID);
                _selectItemId = -1;
                SoundMgr.Instance.PlaySoundEffect(20003);
                _present.UnSelectItem();
                return;
            }

            UnSelectItem();

            SoundMgr.Instance.PlaySoundEffect(20002);
            // These two ids are routed to SelectFight or SelectDefense with the local tower and
            // are never stored as the selection.
            if (item.ID == 100002)
            {
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectFight, _rubikBattle.LocalPlayer.Tower);
                return;
            }

            if (item.ID == 100003)
            {
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectDefense, _rubikBattle.LocalPlayer.Tower);
                return;
            }

            // A regular item is marked selected, its positive id is sent, and it is remembered so
            // the next tap can deselect it.
            item.OnSelected();

            FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, item.ID);

            _selectItemId = item.ID;


        }

        /// <summary>
        /// Clears the selected look on every slot and resets the stored selection to -1. The
        /// presenter's UnSelectItem is a different method.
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
        /// Hides every panel, then assigns each queued player to a slot. The logged-in user, or an
        /// id of 0, goes to slot 0, a square on the left layer to slot 1 and all others to slot 2.
        /// Panels become visible right away only when the battle's IsFastInit is true.
        /// </summary>
        void InitPlayers()
        {
            for (int i = 0; i < _root.Players.Length; i++)
            {
                _root.Players[i].gameObject.SetActive(false);
            }

            UserPresent up = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
            UserModel um = up.GetModel();
            for (int i = 0; i < _rubikBattle.TM.ActQueue.Count; i++)
            {
                int pid = _rubikBattle.TM.ActQueue[i];
                pbRole player = _rubikBattle.GetPlayer(pid).RoleData;

                if (pid == um.userInfo.id.GetValueOrDefault() || pid == 0)
                {
                    _root.Players[0].gameObject.SetActive(_rubikBattle.IsFastInit);
                    _root.Players[0].Init(player, this, _model.RubikCube);
                    continue;
                }
                if (RubikMgr.Instance.RubikInstance.IsLayerLeft(player.square_id.GetValueOrDefault()))
                {
                    _root.Players[1].gameObject.SetActive(_rubikBattle.IsFastInit);
                    _root.Players[1].Init(player, this, _model.RubikCube);
                    continue;
                }
                _root.Players[2].gameObject.SetActive(_rubikBattle.IsFastInit);
                _root.Players[2].Init(player, this, _model.RubikCube);

            }
        }


        void SetMask()
        {
        }

        /// <summary>
        /// Runs each time the battle's stage changes.
        /// </summary>
        void OnTurnStageChange(GameStage gameStage)
        {

            switch (gameStage)
            {
                // Prepare shows the prepare mask and the "ReadyGo" animation with its sound. For
                // theme id 3 it also recalculates every CameraAdapter under SceneAnims.
                case GameStage.Prepare:
                    _root.PrepareMask.SetActive(true);
                    int? uid = _model.RubikCube.current_act_user_id;
                    PlayerItem player = GetPlayerItem(uid);

                    _root.Prepare.transform.localScale = Vector3.one;

                    _root.Prepare.gameObject.SetActive(true);
                    _root.Prepare.Play("ReadyGo");

                    SoundMgr.Instance.PlaySoundEffect(30008);
                    config_theme mt = _rubikBattle.GetTheme();

                    if (mt.id==3)
                    {
                        if (SceneAnims.Instance != null)
                        {
                            CameraAdapter[] cas = SceneAnims.Instance.GetComponentsInChildren<CameraAdapter>();
                            for (int i = 0; i < cas.Length; i++)
                            {
                                cas[i].Recaculate();
                            }
                        }
                    }

                    break;
                case GameStage.NewTurn:
                    break;
                // EventJudge starts a new turn cycle. It re-arms the single FinishTurn send, shows
                // the roll button, hides hand-over, updates the round counter and refreshes the
                // event items.
                case GameStage.EventJudge:

                    _isSendEnturn = false;

                    _root.RollBt.SetActive(true);
                    _root.HandeOverBt.SetActive(false);
                    if (!_root.BigTurn.activeInHierarchy)
                    {
                        _root.BigTurn.SetActive(true);
                    }

                    _root.BigTurnCount.SetNum(_model.RubikCube.round.GetValueOrDefault());

                    SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Turn_Notice);

                    InitEvents();

                    break;

                case GameStage.StageStart:

                    // Prop counts are corrected now only when no reward animation is running;
                    // otherwise OnAllFinished does it once the rewards land.
                    if (!RewardItem.IsHasItem())
                    {
                        OnCorrectItemNum();
                    }

                    if (_root.PrepareMask.activeInHierarchy)
                    {
                        _root.PrepareMask.SetActive(false);
                    }
                    // Shows the own-turn banner when it is the local turn and the player's hp is
                    // above 0. Otherwise it shows the other banner with the acting player's
                    // nickname, but only if that player is alive. _isDoTurnTip stops a new banner
                    // from starting while one is animating. The banner slides in from x 1050,
                    // holds 1 s, leaves to -1050 and is reset to (0, 100) for reuse.
                    if (_rubikBattle.TM.IsMyTurn() && _rubikBattle.LocalPlayer.RoleData.hp.HasValue && _rubikBattle.LocalPlayer.RoleData.hp > 0)
                    {
                        if (!_isDoTurnTip)
                        {
                            _isDoTurnTip = true;
                            Sequence seq = DOTween.Sequence();
                            _root.TurnTipSelf.gameObject.SetActive(true);
                            seq.Append(_root.TurnTipSelf.DOLocalMoveX(1050, 0.2f).From());
                            seq.AppendInterval(1f);
                            seq.Append(_root.TurnTipSelf.DOLocalMoveX(-1050, 0.2f));
                            seq.OnComplete(() =>
                            {
                                _root.TurnTipSelf.localPosition = new Vector3(0, 100f, 0);
                                _root.TurnTipSelf.gameObject.SetActive(false);
                                _isDoTurnTip = false;
                            });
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
                            Player tmpP = _rubikBattle.GetPlayer(_model.RubikCube.current_act_user_id.Value);
                            if (tmpP.RoleData.hp.HasValue && tmpP.RoleData.hp > 0)
                            {
                                _isDoTurnTip = true;
                                Sequence seq = DOTween.Sequence();
                                _root.TurnTipOther.gameObject.SetActive(true);
                                Text[] tts = _root.TurnTipOther.GetComponentsInChildren<Text>();
                                tts[0].text = tmpP.RoleData.nickname;
                                seq.Append(_root.TurnTipOther.DOLocalMoveX(1050, 0.2f).From());
                                seq.AppendInterval(1f);
                                seq.Append(_root.TurnTipOther.DOLocalMoveX(-1050, 0.2f));
                                seq.OnComplete(() =>
                                {
                                    _isDoTurnTip = false;
                                    _root.TurnTipOther.localPosition = new Vector3(0, 100f, 0);
                                    _root.TurnTipOther.gameObject.SetActive(false);
                                });
                            }

                        }
                    }



                    if (_round < 0)
                    {
                        _round = _model.RubikCube.round.GetValueOrDefault();

                    }
                    if (_round != _model.RubikCube.round.GetValueOrDefault())
                    {
                        _round = _model.RubikCube.round.GetValueOrDefault();

                    }

                    // On the local turn it sends the Ruminate prop as the initial item and starts
                    // the dice background.
                    if (_rubikBattle.TM.IsMyTurn())
                    {
                        FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, (int)PropType.Ruminate);
                        _topDice.PlayBgAnim(DiceState.Start);
                    }

                    //重置气泡
                    for (int i = 0; i < _root.Players.Length; i++)
                    {
                        if (_root.Players[i].isActiveAndEnabled)
                        {
                            _root.Players[i].HideBubble();
                            _root.Players[i].ResetCoundownEff();
                        }
                    }
                    break;

                // Puts the top dice into its Finish background unless it is already finishing or
                // asleep, so the animation is not restarted.
                case GameStage.StagePrefinish:
                    if (_rubikBattle.TM.IsMyTurn())
                    {
                        if (_topDice.CurrentBgState != DiceState.Finish &&
                            _topDice.CurrentBgState != DiceState.Sleep)
                        {
                            _topDice.PlayBgAnim(DiceState.Finish);
                        }
                    }
                    break;
                // Item selection is cleared when a stage ends.
                case GameStage.StageEnd:
                    UnSelectItem();

                    uid = _model.RubikCube.current_act_user_id;

                    for (int i = 0; i < _rubikBattle.TM.ActQueue.Count; i++)
                    {
                        pbRole p = _rubikBattle.GetPlayer(_rubikBattle.TM.ActQueue[i]).RoleData;
                    }

                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:

                    break;
            }

        }

        void Delay(object o = null)
        {
        }

        #region update View

        /// <summary>
        /// True while a turn banner is animating; cleared in the banner's completion callback.
        /// </summary>
        bool _isDoTurnTip;

        /// <summary>
        /// Per-frame refresh. A click that lands on UI returns at once, which skips the rest of
        /// that frame including base.UpdateView; a click elsewhere hides the tip and continues.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (GameUtil.IsPointerOverUIObject())
                {
                    return;
                }
                _root.Tip.gameObject.SetActive(false);
            }
            // Shows the trusteeship mask to match the battle's trusteeship flag, touching it only
            // when the two differ.
            if (_rubikBattle is RubikBattle)
            {
                if (_root.TrusteeshipMask.activeInHierarchy != (_rubikBattle as RubikBattle).GameTrusteeship.IsTrusteeship)
                {
                    _root.TrusteeshipMask.SetActive((_rubikBattle as RubikBattle).GameTrusteeship.IsTrusteeship);
                }
            }

            base.UpdateView(deltatime);


            if (_rubikBattle.TM.GameStage != GameStage.Prepare)
            {
                if (_root.PrepareMask.activeInHierarchy)
                {
                    _root.PrepareMask.SetActive(false);
                }
            }

            // On the local turn, a visible skill mask slides down to y -252 over 0.6 s, except
            // during EventJudge. It then hides, resets to -95 and refreshes the consumable
            // overlays. Outside the local turn the mask is shown and slides in from -252, and the
            // dice popup is closed.
            if (_rubikBattle.TM.IsMyTurn())
            {
                if (_root.SkillMask.activeInHierarchy && _rubikBattle.TM.GameStage != GameStage.EventJudge)
                {

                    if (_skillMaskTweener == null)
                    {
                        RectTransform rt = _root.SkillMask.transform as RectTransform;
                        _skillMaskTweener = rt.DOAnchorPosY(-252, 0.6f).OnComplete(() =>
                        {
                            _root.SkillMask.SetActive(false);
                            _skillMaskTweener = null;
                            rt.anchoredPosition = new Vector3(0, -95, 0);
                            UpdateComsumeProp();
                        });
                    }

                }
            }
            else
            {
                if (!_root.SkillMask.activeInHierarchy)
                {
                    RectTransform rt = _root.SkillMask.transform as RectTransform;
                    rt.anchoredPosition = new Vector3(0, -95, 0);
                    _root.SkillMask.SetActive(true);
                    rt.DOAnchorPosY(-252, 0.6f).From();

                    UpdateComsumeProp();
                }
                if (_root.Content.objList[3].gameObject.activeSelf)
                {
                    _root.Content.objList[3].gameObject.SetActive(false);
                }
            }
            switch (_rubikBattle.TM.GameStage)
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

                    // Keeps the unrolled dice idling and the roll button visible for as long as
                    // the local stage lasts.
                    if (_rubikBattle.TM.IsMyTurn())
                    {
                        if (_model.RubikCube.is_roll.GetValueOrDefault() == 0)
                        {
                            _topDice.PlayAnim("idle");
                            _root.RollBt.SetActive(true);
                        }
                    }

                    int ctime = TimeManager.Instance.ServerTimeStamp;
                    // Remaining seconds equal the stage end timestamp minus server time. Example:
                    // end 1000 and now 995 give 5. Panels are updated only when the value changes,
                    // about once a second rather than every frame.
                    int terTime = _model.RubikCube.user_stage_end_timestamp.GetValueOrDefault() - ctime;
                    if (terTime != _lastTime)
                    {
                        _lastTime = terTime;


                        for (int i = 0; i < _root.Players.Length; i++)
                        {
                            if (_root.Players[i].isActiveAndEnabled)
                            {
                                _root.Players[i].UpdateTimer(terTime);
                            }
                        }

                        // At 0 the red-light sound plays. At 5 a timer fires DoCountDownEff once a
                        // second, five times.
                        if (terTime == 0)
                        {
                            SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Redlight);
                        }
                        else if (terTime == 5)
                        {
                            TimerItem ti = TimeManager.Instance.GetTimer("FightCountDown");
                            ti.RegistCallBack(1, 5, DoCountDownEff);
                        }


                    }

                    break;
                case GameStage.StagePrefinish:

                    // Sends FinishTurn once, only after the dice role animation, movement,
                    // dragging and routine effects have all stopped. Until then the check repeats
                    // every frame, and _isSendEnturn blocks further sends until the next
                    // EventJudge.
                    if (_rubikBattle.TM.IsMyTurn())
                    {
                        if (!_isSendEnturn && !_topDice.IsPlayRoleAnim && !_rubikBattle.LocalPlayer.IsMoving
                            && !InputMgr.Instance.CurrInput.IsDragging && !CommandEffectMgr.Instance.HasRoutineEffect()
                            )
                        {
                            _isSendEnturn = true;
                            FightCmdMgr.Instance.ExecuteCommand(FightCommand.FinishTurn);
                        }
                        else
                        {
                            bool isP = _topDice.IsPlayRoleAnim;
                            bool isM = _rubikBattle.LocalPlayer.IsMoving;
                            bool isD = InputMgr.Instance.CurrInput.IsDragging;
                            bool hasE = FightCmdMgr.Instance.fightEffectMgr.CheckHasFightEffect();
                        }
                    }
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
        /// Countdown tick. It does nothing once a RubikBattle is destroyed, and acts only on the
        /// local turn with 5 or fewer seconds left. The local panel's countdown effect and sound
        /// are skipped while the finish view is open or when no local panel is found.
        /// </summary>
        void DoCountDownEff(object o = null)
        {
            if (_rubikBattle is RubikBattle)
            {
                if ((_rubikBattle as RubikBattle).IsDestroy)
                {
                    return;
                }
            }
            if (_rubikBattle.TM.IsMyTurn())
            {
                int ctime = TimeManager.Instance.ServerTimeStamp;
                int terTime = _model.RubikCube.user_stage_end_timestamp.GetValueOrDefault() - ctime;

                if (terTime <= 5)
                {
                    PlayerItem player = GetPlayerItem();
                    FinishPresent fp = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
                    if (player != null && !fp.HasOpenView())
                    {
                        player.DoCoundownEff();
                        SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Count_Down);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds nothing to the base orientation handling; it only forwards the call.
        /// </summary>
        public override void OnOrientationChange(ScreenOrientation oritentation)
        {

            base.OnOrientationChange(oritentation);
        }
    }
}
