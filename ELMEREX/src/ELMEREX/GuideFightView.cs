/*
 * Runs the tutorial fight screen. When the view opens it takes the shared fight model from the
 * "fight" presenter and the current GuideBattle, subscribes to turn-stage and model-change events,
 * and builds items, player panels, dice and the skill gauge before starting guide 10001. Stage
 * changes (OnGSChange) show turn banners, reset dice and rebuild event badges. The per-frame
 * UpdateView counts the turn timer down, but the count stops while a guide step is running. Model
 * changes (OnChange) update the energy gauge, play defeat sequences and refresh active player
 * panels, and closing the view removes every handler it added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using fastJSON;
using protobuf;
using UnityEngine.UI;
using DG.Tweening;

namespace ELMEREX
{
    /// <summary>
    /// View half of the guide fight, paired with a GuideFightPresent and a FightRoot that holds
    /// every widget reference the handlers touch.
    /// </summary>
    public class GuideFightView : BaseView
    {
        GuideFightPresent _present;

        /// <summary>
        /// Widget root cast from the root passed to Init; every UI step in this class goes through
        /// it.
        /// </summary>
        FightRoot _root;

        /// <summary>
        /// Assigned on view open from BattleManager.CurrentBattle and used for the turn manager,
        /// player lookup and guide rotation steps.
        /// </summary>
        GuideBattle _battle;

        /// <summary>
        /// True while a turn banner tween is running, so a second EventJudge in that window does
        /// not start an overlapping banner; each banner's OnComplete sets it back to false.
        /// </summary>
        bool _isDoTurnTip;

        /// <summary>
        /// The top die belongs to the local player; the left and right dice show other players'
        /// rolls, chosen by which side of the cube their square is on.
        /// </summary>
        DiceItem _topDice;
        DiceItem _leftDice;
        DiceItem _rightDice;

        public DiceItem Dice
        {
            get { return _topDice; }
        }

        /// <summary>
        /// Id of the selected prop, or -1 for none; OnItemSelected compares against it so that
        /// tapping the same item again deselects it.
        /// </summary>
        int _selectItemId = -1;

        List<Vector3> _pos1 = new List<Vector3>()
        {
            new Vector3(9f,-170f,0f),
        };

        List<Vector3> _pos2 = new List<Vector3>()
        {
            new Vector3(-99f,-170f,0f),Vector3.zero,new Vector3(117f,-170f,0f),
        };

        List<Vector3> _pos3 = new List<Vector3>()
        {
            new Vector3(-226f,-170f,0f),new Vector3(-96f,-170f,0f),new Vector3(9f,-170f,0f),new Vector3(126f,-170f,0f),new Vector3(230f,-170f,0f),
        };

        /// <summary>
        /// Calls the base Init first, then casts the presenter and root to their guide types before
        /// InitOnce wires the buttons, which need _root; the base result is returned unchanged.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool result = base.Init(name, pre, root);
            _present = pre as GuideFightPresent;
            _root = root as FightRoot;
            InitOnce();
            return result;
        }

        /// <summary>
        /// Roll's onClick is assigned with =, so it replaces any earlier handler, while the
        /// hand-over handler is added with +=.
        /// </summary>
        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            EventTriggerListener.Get(_root.RollBt).onClick = OnRollBt;
            EventTriggerListener.Get(_root.HandeOverBt).onClick += OnFinishedTurn;
        }

        /// <summary>
        /// The fight model shared with the "fight" presenter; this view reads and writes the same
        /// RubikCube data, for example is_roll and the stage timestamps.
        /// </summary>
        FightModel _model;

        /// <summary>
        /// _model and _battle must be set before Init runs, because InitPlayers, InitDice and
        /// InitSkill read them. The stage-begin timestamp is written as local Unix seconds from
        /// DateTimeToStamp.
        /// </summary>
        void OnViewOpen(BaseView v)
        {
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            _model = fp.GetModel();  
            _model.RubikCube.user_stage_begin_timestamp = DateTimeToStamp(DateTime.Now);
            _battle = BattleManager.Instance.CurrentBattle as GuideBattle;
            _battle.TM.OnStageChange += OnGSChange;
            _model.OnChangeEvent += OnChange;
            Init();
        }

        /// <summary>
        /// For the local player, clears item selection, animates the top die and sets is_roll to 1,
        /// which stops UpdateView from showing the Roll button again. For another player, the left
        /// or right die plays depending on the cube layer of that player's square (a null square_id
        /// counts as 0).
        /// </summary>
        public void PlayRollAnim(pbRubikCube data)
        {
            SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Roll);
            _root.Mask.SetActive(true);
            int index = data.fight_cmd.point[0];
            Player p = _battle.GetPlayer(data.fight_cmd.user_id.Value);
            if (p.IsLocal)
            {
                _present.UnSelectItem();
                _topDice.PlayAnim(data);
                _model.RubikCube.is_roll = 1;
            }
            else if (RubikMgr.Instance.RubikInstance.IsLayerLeft(p.RoleData.square_id.GetValueOrDefault()))
            {
                _leftDice.PlayAnim(data);
            }
            else
            {
                _rightDice.PlayAnim(data);
            }
        }

        public void SetAsMyTurn()
        {
        }

        /// <summary>
        /// Mirror of OnViewOpen and Init: removes the model, stage and "EventTip" handlers so that
        /// a closed view gets no more callbacks.
        /// </summary>
        void OnViewClose(BaseView v)
        {
            _model.OnChangeEvent -= OnChange;
            _battle.TM.OnStageChange -= OnGSChange;
            MessageCenter.RemoveMsgListener("EventTip", EventTip);
        }


        /// <summary>
        /// Hides most of the regular fight HUD for the tutorial and registers itself as
        /// GuideManager.GFV so guide steps can call back into this view. It then builds items,
        /// players, dice and skill in that order.
        /// </summary>
        void Init()
        {
            _root.ChatBt.SetActive(false);
            _root.SettingBt.transform.parent.gameObject.SetActive(false);
            _root.EmojiP.SetActive(false);
            _root.Tip.gameObject.SetActive(false);
            GuideManager.Instance.GFV = this;
            _root.TrusteeshipMask.SetActive(false);
            for (int i = 0; i < _root.Num.Length; i++)
            {
                _root.Num[i].gameObject.SetActive(false);
            }
            _root.Mask.SetActive(false);
            _root.EventItem.gameObject.SetActive(false);
            _root.RollBt.SetActive(true);
            _root.HandeOverBt.SetActive(false);
            _root.ExitOb.SetActive(false);
            _root.PropBox.SetActive(true);
            _root.BigTurn.SetActive(false);
            _root.Prepare.gameObject.SetActive(false);
            _root.PropBg.overrideSprite = null;
            _root.PrepareMask.SetActive(false);
            _root.SettingBt.SetActive(false);
            InitItems();
            InitPlayers();
            InitDice();
            InitSkill();
            
            SetAsMyTurn();
            // The guide starts only after every widget is set up, so its first step finds items,
            // dice and panels ready.
            GuideManager.Instance.StartGuide(10001);
            MessageCenter.AddMsgListener("EventTip",EventTip);
            // Optional visibility overrides from dungeon 10000's go_ctl JSON: each key is a scene
            // object name looked up with GameObject.Find, and each value is converted to an int,
            // where nonzero shows the object and zero hides it. For example, {"A":1,"B":0} shows A
            // and hides B; names that are not found are skipped.
            config_dungeon cd = null;
            if (Data.Dungeon.TryGetValue(10000,out cd))
            {
                if(!string.IsNullOrEmpty(cd.go_ctl))
                {
                    Dictionary<string, object> d1 = fastJSON.JSON.Parse(cd.go_ctl) as Dictionary<string, object>;
                    foreach (var v in d1)
                    {
                        int isShow = Convert.ToInt32(v.Value);
                        GameObject ob = GameObject.Find(v.Key);
                        if(ob != null)
                        {
                            ob.SetActive(isShow != 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Seconds between the given time and 1970-01-01 taken in the local time zone; because both
        /// sides are local, the difference is Unix time. For example, one hour after the local
        /// epoch gives 3600; the result is truncated to int.
        /// </summary>
        int DateTimeToStamp(DateTime time)
        {
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (int)(time - startTime).TotalSeconds;
        }

        void OnFinishedTurn(GameObject g)
        {

        }

        /// <summary>
        /// Shows the guide mask over the dice area; DisHightLightDice hides it again.
        /// </summary>
        public void HightLightDice()
        {
            _root.GuideMask.SetActive(true);
        }

        public void DisHightLightDice()
        {
            _root.GuideMask.SetActive(false) ;
        }

        /// <summary>
        /// Binds four props in a fixed order (Sheild, Heal, Attack, Rotation) to the first four
        /// Items slots, so Items needs at least four entries.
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
        /// While the local player is moving, shows the "fight_7" tip and ignores the tap. Otherwise
        /// it clears the presenter's selection, and if the id matches the stored one it resets the
        /// id to -1 and stops. If not, it marks the item, tells the battle, runs the OnSendItemOver
        /// command, updates the tower state through UpdateBubble and records the id.
        /// </summary>
        public void OnItemSelected(PropItem item)
        {
            if (_battle.LocalPlayer.IsMoving)
            {
                TipsPresent p = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");

                TipsParam tp = new TipsParam();
                tp.Key = "fight_7";
                tp.Type = TipsType.Default;
                p.ShowTip(tp);
                return;
            }
            _present.UnSelectItem();
            if(_selectItemId == item.ID)
            {
                _selectItemId = -1;
                return;
            }
            item.OnSelected();
            _battle.OnSelectedItem(item.ID);
            FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, item.ID);
            UpdateBubble(_battle.LocalPlayer.RoleData.user_id, item.ID);
            _selectItemId = item.ID;
        }

        /// <summary>
        /// Clears the selected look on every item widget and forgets the selection; StageEnd calls
        /// it so a new stage begins with nothing selected.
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
        /// Hides the Roll button and reads the config for the current guide id; the dictionary
        /// indexer needs that id to exist in NewPlayerGuides.
        /// </summary>
        public void OnRollBt(GameObject g)
        {
            _root.RollBt.SetActive(false);
            int currentId = GuideManager.Instance.CurrentId;
            config_new_player_guide gpg = Data.NewPlayerGuides[currentId];
        }

        List<GameObject> _caches = new List<GameObject>();

        List<EventItem> _cachesEv = new List<EventItem>();

        /// <summary>
        /// Effect instances loaded by LoadEffect, found again by their GameObject name.
        /// </summary>
        List<GameObject> _effList = new List<GameObject>();

        /// <summary>
        /// Renames the instance to effName so HideEffect can find it by name; loading the same name
        /// twice adds two entries, and Find returns the first one.
        /// </summary>
        public void LoadEffect(string effName)
        {
            GameObject eff = ResourceManager.Instance.LoadGameObject(effName);
            _effList.Add(eff);
            eff.name = effName;
        }

        /// <summary>
        /// Finds the first loaded effect with this name and enables its Animator if it has one; an
        /// unknown name or a missing Animator does nothing.
        /// </summary>
        public void HideEffect(string effName)
        {
            GameObject go = _effList.Find(delegate (GameObject g) { return g.name == effName; });
            if (go != null)
            {
                Animator ani = go.GetComponent<Animator>();
                if(ani != null)
                {
                    ani.enabled = true;
                }
            }
        }

        /// <summary>
        /// Hides all panels, then puts role 0 on panel 0 and shows it. With two roles the second
        /// goes to panel 2, and with three roles the second goes to panel 2 and the third to panel
        /// 1; those panels are initialised but not activated here. role_list must not be empty.
        /// </summary>
        void InitPlayers()
        {
            for (int i = 0; i < _root.Players.Length; i++)
            {
                _root.Players[i].gameObject.SetActive(false);
            }
            FightPresent fp = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel m = fp.GetModel();
            pbRole p = m.RubikCube.role_list[0];
            _root.Players[0].gameObject.SetActive(true);
            _root.Players[0].Init(p,this, _model.RubikCube);

            if (m.RubikCube.role_list.Count == 2)
            {
                p = m.RubikCube.role_list[1];
                _root.Players[2].Init(p, this, _model.RubikCube);
            }
            else if (m.RubikCube.role_list.Count == 3)
            {
                p = m.RubikCube.role_list[1];
                _root.Players[2].Init(p, this, _model.RubikCube);
                p = m.RubikCube.role_list[2];
                _root.Players[1].Init(p, this, _model.RubikCube);
            }
            
        }

        /// <summary>
        /// Creates the three dice on the shared root. The top die idles only if the local player
        /// acts first and is hidden otherwise; UpdateView and StageStart start its idle animation
        /// again on later turns.
        /// </summary>
        void InitDice()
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
        /// The sign of itemId matters: its absolute value is the prop type. Attack with a positive
        /// id sets Attack_prepare, and with a negative id sets Attack_end; for example,
        /// -(int)PropType.Attack gives Attack_end. Any other prop ends the tower's attack if it is
        /// in Attack, Attack_prepare or Attack_idle. uid must have a value.
        /// </summary>
        public void UpdateBubble(int? uid, int itemId)
        {
            Player p = _battle.GetPlayer(uid.Value);
            if (!p.IsLocal)
            {
                for (int i = 0; i < _root.Players.Length; i++)
                {
                    if (_root.Players[i].isActiveAndEnabled)
                    {
                    }
                }
            }

            PropType type = (PropType)Mathf.Abs(itemId);
            if(type == PropType.Attack)
            {
                if(itemId >0)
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
                if(p.TowerState == TowerState.Attack
                     || p.TowerState == TowerState.Attack_prepare
                     || p.TowerState == TowerState.Attack_idle)
                {
                    p.SetTowerState(TowerState.Attack_end);
                }
            }
        }

        List<RewardData> _rewardList = new List<RewardData>();

        List<EventReward> _eventRewardList = new List<EventReward>();
        /// <summary>
        /// Builds _rewardList from fight effects and changes the caller's list as it goes. Event
        /// chunks are removed first, then each Random effect becomes a reward paired with a later
        /// result. For example, [(Random,1),(Heal,1),(Attack,2)] gives Random with ResultId Heal
        /// and Num 1, plus Attack with Num 2.
        /// </summary>
        public void OnGetReward(List<pbFightEffect> list)
        {
            List<RewardData> realList = new List<RewardData>();

           
            HandleEventReward(ref list);
            // Runs backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = list.Count-1; i >= 0; i--)
            {
                pbFightEffect e = list[i];
                if(e.args[0] == (int)PropType.Random)
                {
                    RewardData rd = new RewardData();
                    rd.Id = e.args[0];
                    rd.Num = e.args[1];
                    rd.Type = (PropType)e.args[0];
                    rd.IsOverFlow = false;
                    realList.Add(rd);
                    list.RemoveAt(i);
                }
            }
            for (int i = 0; i < realList.Count; i++)
            {
                // For each random reward, searches from the end for an effect with args[1] == 1,
                // uses its args[0] as the result and removes it so it cannot be paired twice; a
                // random reward with no match keeps the default ResultId.
                for (int j = list.Count -1;j >= 0; j--)
                {
                    if(list[j].args[1] == 1)
                    {
                        realList[i].ResultId = list[j].args[0];
                        list.RemoveAt(j);
                        break;
                    }
                }
            }
            // Whatever is left becomes a plain reward whose result is its own id.
            for (int i = 0; i < list.Count; i++)
            {
                pbFightEffect e = list[i];
                RewardData rd = new RewardData();
                rd.Id = e.args[0];
                rd.ResultId = rd.Id;
                rd.Num = e.args[1];
                rd.Type = (PropType)e.args[0];
                rd.IsOverFlow = false;
                realList.Add(rd);
            }
            _rewardList = realList;
        }

        /// <summary>
        /// Starts a fresh event list, then repeatedly takes the first TriggerEventProp effect and
        /// builds an EventReward from it, with the list passed by ref. The body runs once even if
        /// there is no trigger, and the loop only ends after EventReward has removed the trigger
        /// entries from the list.
        /// </summary>
        void HandleEventReward(ref List<pbFightEffect> list)
        {
            _eventRewardList = new List<EventReward>();
            
            do
            {
                int index = -1;
                for (int i = 0; i < list.Count; i++)
                {
                    pbFightEffect e = list[i];
                    if (e.type.Value == (int)CommandEffType.TriggerEventProp)
                    {
                        index = i;
                        break;
                    }
                }
                if (index != -1)
                {
                    EventReward er = new EventReward(index, ref list);
                    _eventRewardList.Add(er);
                }
            } while (IsHasEvent(ref list));
            


        }

        /// <summary>
        /// Linear scan for any TriggerEventProp effect; each effect's type must have a value.
        /// </summary>
        bool IsHasEvent(ref List<pbFightEffect> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                pbFightEffect e = list[i];
                if (e.type.Value == (int)CommandEffType.TriggerEventProp)
                {
                    return true;
                }
            }

            return false;
        }

        void OnShowRewardFinished()
        {
        }

        void Delay(object o = null)
        {
        }

        /// <summary>
        /// Tick of the "FightCountDown" timer; does nothing once the battle is destroyed. When 5 or
        /// fewer seconds remain until the stage-end timestamp (negative counts too), it plays the
        /// local panel's countdown effect and sound. For example, an end of 1000 with now at 997
        /// gives 3, so the effect plays.
        /// </summary>
        void DoCountDownEff(object o = null)
        {
            if(_battle.IsDestroy)
            {
                return;
            }
            int currentStamp = DateTimeToStamp(System.DateTime.Now);
            int time = _model.RubikCube.user_stage_end_timestamp.GetValueOrDefault() - currentStamp;
            if (time <= 5)
            {
                PlayerItem p1 = GetPlayerItem();
                p1.DoCoundownEff();
                SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Count_Down);
            }
        }

        /// <summary>
        /// Acts only on rotation steps whose data asks for a frame. The rotator effect is loaded
        /// once and reused, then attached to the target cube's display object with its local
        /// transform kept (SetParent with false) and placed from the guide data.
        /// </summary>
        public void OnEnterGuide()
        {
            if (_battle.IsRotationStep())
            {
                GuideRotateValid grv = _battle.GetRotationData();
                if (!grv.IsShowFrame)
                {
                    return;
                }
                Cube c = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(grv.CubeId);
                if (_rotateEff == null)
                    _rotateEff = ResourceManager.Instance.LoadGameObject("effect/vfx_item_100004_guiderotator");
                _rotateEff.transform.SetParent(c.ShowGO.transform, false);
                _rotateEff.SetActive(true);
                _rotateEff.transform.localPosition = grv.Position;
                _rotateEff.transform.localEulerAngles = grv.Rotation;
            }
        }

        /// <summary>
        /// Hides the rotator frame when a rotation step's guide ends; it is kept for reuse by
        /// OnEnterGuide.
        /// </summary>
        public void OnGuideFinish()
        {
            if (_battle.IsRotationStep() && _rotateEff != null)
            {
                _rotateEff.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the "fight_6" text with the two names and, after 2 s, squashes Y to 0.01 while
        /// stretching X to 6 over 0.2 s (Join runs both at once). It then hides the tip and
        /// restores the scale so the next kill tip starts at normal size.
        /// </summary>
        public void ShowKillTip(string killer,string killed)
        {
            _root.KillTip.SetActive(true);
            Text t = _root.KillTip.GetComponentInChildren<Text>();
            t.Format("fight_6", new object[] { killer, killed });
            Sequence s = DOTween.Sequence();
            s.AppendInterval(2f);
            s.Append(_root.KillTip.transform.DOScaleY(0.01f, 0.2f));
            s.Join(_root.KillTip.transform.DOScaleX(6f, 0.2f));
            s.OnComplete(()=> {
                _root.KillTip.SetActive(false);
                _root.KillTip.transform.localScale = Vector3.one;
            });
        }

        /// <summary>
        /// Rotator effect instance, created on the first rotation guide step and reused after that.
        /// </summary>
        GameObject _rotateEff;


        /// <summary>
        /// A null uid means the local player. The method returns the first panel, active or not,
        /// whose RoleData.user_id equals uid, or null if there is none.
        /// </summary>
        public PlayerItem GetPlayerItem(int? uid = null)
        {
            if(uid == null)
            {
                uid = _battle.LocalPlayer.RoleData.user_id;
            }
            for (int i = 0; i < _root.Players.Length; i++)
            {
                if(_root.Players[i].RoleData.user_id == uid)
                {
                    return _root.Players[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the local tower's active skill to set the skill icon, the energy cost and the
        /// gauge sprites for costs 2 to 4; other costs keep the current sprites. If either lookup
        /// fails, _costEnergy stays 0. UdateSkill(true) then sets the first fill without playing
        /// the full-charge sound.
        /// </summary>
        void InitSkill()
        {
            PlayerBase p = BattleManager.Instance.CurrentBattle.LocalPlayer;
            int tid = p.RoleData.tower_id.GetValueOrDefault();
            config_tower ct = null;
            config_active_skill cas = null;
            if (Data.Towers.TryGetValue(tid, out ct) &&
                Data.ActiveSkills.TryGetValue(ct.active_skill_id, out cas))
            {
                Image i1 = _root.SkillBt.GetComponent<Image>();
                i1.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cas.icon);
                _costEnergy = cas.cost_energy;
                _root.Skill.imgList[1].fillAmount = 0f;
                switch (cas.cost_energy)
                {
                    case 2:
                        _root.Skill.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02_3");
                        _root.Skill.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02_2");
                        break;
                    case 3:
                        _root.Skill.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02_1");
                        _root.Skill.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02");
                        break;
                    case 4:
                        _root.Skill.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02_5");
                        _root.Skill.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_jindubg_02_4");
                        break;
                    default:
                        break;
                }
            }
            UdateSkill(true);

        }

        /// <summary>
        /// Adds up all Energy entries in the local goods_list and sets the fill to num/cost clamped
        /// to 0..1; for example, cost 3 and 2 energy gives 0.667, and 4 energy clamps to 1. At or
        /// above the cost it makes sure the glow is loaded and shown. The full sound plays once per
        /// charge-up, not while initialising, because _isFul stays true until energy falls below
        /// the cost.
        /// </summary>
        public void UdateSkill(bool isIni = false)
        {
            // A cost of 0 (no skill config found) is treated as 1 so the fill ratio never divides
            // by zero.
            if (_costEnergy == 0)
                _costEnergy = 1;
            PlayerBase p = BattleManager.Instance.CurrentBattle.LocalPlayer;
            int num = 0;
            for (int i = 0; i < p.RoleData.goods_list.Count; i++)
            {
                pbKv item = p.RoleData.goods_list[i];
                if (item.key == (int)PropType.Energy)
                {
                    num += item.value.GetValueOrDefault();
                }
            }
            _root.Skill.imgList[1].fillAmount = Mathf.Clamp01(num * 1.0f / _costEnergy);

            if (num >= _costEnergy)
            {
                if (_root.SkillEff[0]._eff == null)
                {
                    _root.SkillEff[0].LoadEffect();
                }
                if (!_root.SkillEff[0].gameObject.activeInHierarchy)
                {
                    _root.SkillEff[0].gameObject.SetActive(true);
                }
                if(!isIni && !_isFul)
                {
                    SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Skill_Charge_Full);
                    _isFul = true;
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
            }
        }

        /// <summary>
        /// Energy needed for the active skill, set by InitSkill.
        /// </summary>
        int _costEnergy;

        /// <summary>
        /// Listener for "EventTip" messages. "start" shows objs[2] with the event's text and "end"
        /// hides it, but only for events with disposable == 1; disposable 2 events are shown as
        /// badges by InitEvents.
        /// </summary>
        public void EventTip(KeyValuesUpdate kvu)
        {
            if (kvu.Key == "start")
            {
                config_event ce = kvu.Values as config_event;
                if (ce != null)
                {
                    if (ce.disposable == 1)
                    {
                        _root.objs[2].SetActive(true);
                        Text t = _root.objs[2].GetComponentInChildren<Text>();
                        t.SetText(ce.dec);
                    }
                }
            }
            else if (kvu.Key == "end")
            {
                config_event ce = kvu.Values as config_event;
                if (ce != null)
                {
                    if (ce.disposable == 1)
                    {
                        _root.objs[2].SetActive(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Keeps the event badges in step with the model's event_list. It first removes badges
        /// whose id is no longer listed, then removes badges whose rest_round reached 0. A badge is
        /// created only for a configured disposable == 2 event on the local player's turn that is
        /// not already shown.
        /// </summary>
        public void InitEvents()
        {
            // Keys are copied first because removing from the dictionary while enumerating its
            // Keys would throw.
            List<int> list = new List<int>(_eventDic.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                bool isFind = false;
                for (int j = 0; j < _model.RubikCube.event_list.Count; j++)
                {
                    if(list[i] == _model.RubikCube.event_list[j].id)
                    {
                        isFind = true;
                        break;
                    }
                }                
                if(!isFind)
                {
                    UnityEngine.Object.Destroy(_eventDic[list[i]].gameObject);
                    _eventDic.Remove(list[i]);
                }
            }
            for (int i = 0; i < _model.RubikCube.event_list.Count; i++)
            {
                pbEvent pe = _model.RubikCube.event_list[i];
                int id = pe.id.GetValueOrDefault();

                if (pe.rest_round.GetValueOrDefault() == 0)
                {
                    if(_eventDic.ContainsKey(id))
                    {
                        UnityEngine.Object.Destroy(_eventDic[id].gameObject);
                        _eventDic.Remove(id);
                    }
                }
                else
                {
                    config_event ce = null;
                    if(!Data.Events.TryGetValue(id,out ce))
                    {
                        continue;
                    }
                    if(ce.disposable != 2)
                    {
                        continue;
                    }
                    if(!_battle.TM.IsMyTurn())
                    {
                        continue;
                    }
                    if (_eventDic.ContainsKey(id))
                    {
                        continue;
                    }
                    EventItem ei = UnityEngine.Object.Instantiate<EventItem>(_root.EventItem);
                    ei.transform.SetParent(_root.EventItem.transform.parent, false);
                    ei.transform.localScale = Vector3.one;
                    ei.gameObject.SetActive(true);
                    // Offset is computed before Add, so each new badge sits 87 units below the
                    // template per existing badge; with two badges already shown the new one is at
                    // -174.
                    ei.transform.localPosition = _root.EventItem.transform.localPosition + new Vector3(0f, -_eventDic.Count * 87,0f);
                    ei.Init(pe,true);
                    _eventDic.Add(id, ei);
                }
                
            }
            
        }


        /// <summary>
        /// Handles model change events. AddProp updates the skill gauge only when the local player
        /// gains energy. Hurt that takes a player to 0 hp or below plays show-failed, waits 1.5 s
        /// and then hides the player, which for the local player happens only when exactly two
        /// players are alive. DeProp refreshes every item and, for energy, the gauge, and then
        /// every active panel is refreshed.
        /// </summary>
        void OnChange(ActionParam ap)
        {
            switch (ap.Type)
            {
                case FightEffType.AddProp:
                    if(_battle.IsLocal(ap.Uid))
                    {
                        if (ap.id == (int)PropType.Energy)
                        {
                            UdateSkill(false);
                        }
                    }
                    break;
                case FightEffType.Hurt:
                    Player p = _battle.GetPlayer(ap.TargetId.Value);
                    int? hp = p.RoleData.hp;
                    if(hp != null && hp <= 0)
                    {
                        if(p.IsLocal)
                        {
                            if(_battle.GetPlayerAlive() == 2)
                            {
                                Sequence seq = DOTween.Sequence();
                                seq.AppendCallback(p.ShowFailed);
                                seq.AppendInterval(1.5f);
                                seq.AppendCallback(p.HidePlayer);
                            }
                        }
                        else
                        {
                            Sequence seq = DOTween.Sequence();
                            seq.AppendCallback(p.ShowFailed);
                            seq.AppendInterval(1.5f);
                            seq.AppendCallback(p.HidePlayer);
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
                        UdateSkill(false);
                    }
                    break;
                case FightEffType.Heal:
                    break;
                case FightEffType.AddSheild:
                    break;
                default:
                    break;
            }
            for (int i = 0; i < _root.Players.Length; i++)
            {
                if (_root.Players[i].isActiveAndEnabled)
                    _root.Players[i].Refresh();
            }
        }
        /// <summary>
        /// Seconds counted during the current StageStart, reset to 0 when the stage starts and not
        /// advanced while paused.
        /// </summary>
        float _timeElapse;

        /// <summary>
        /// Set at the end of each StageStart frame from GuideManager.IsGuiding, so a guide step
        /// pauses the timer from the next frame on.
        /// </summary>
        bool _isPauseTimer;

        /// <summary>
        /// Last whole second sent to the panels, so they are updated once per second rather than
        /// every frame.
        /// </summary>
        int _lastTime;

        public int TotalReward;

        /// <summary>
        /// Skill-mask slide-out tween; not null while it runs, so StageStart does not start a
        /// second one.
        /// </summary>
        DG.Tweening.Tweener _skillMaskTweener;

        /// <summary>
        /// Only GameStage.StageStart does work per frame; every other stage is handled by
        /// OnGSChange.
        /// </summary>
        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);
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
                    if (!_isPauseTimer)
                    {
                        if (_battle.TM.IsMyTurn())
                        {
                            // Shows the Roll button and idle die every frame until a roll sets
                            // is_roll to 1.
                            if(_model.RubikCube.is_roll.GetValueOrDefault() == 0)
                            {
                                _topDice.PlayAnim("idle");
                                _root.RollBt.SetActive(true);
                            }
                        }
                        _timeElapse += deltatime;

                        int currentStamp = DateTimeToStamp(DateTime.Now);
                        // Remaining whole seconds, truncated toward zero; for example, TurnTime 30
                        // and elapsed 24.6 gives 5. Because the check runs only when the value
                        // changes, reaching 5 starts the 5-tick countdown timer once and reaching
                        // 0 starts the one-shot Delay timer once, with its sound.
                        int time = (int)(_battle.TM.TurnTime - _timeElapse);
                        if (time != _lastTime)
                        {
                            _lastTime = time;
                            for (int i = 0; i < _root.Players.Length; i++)
                            {
                                if (_root.Players[i].isActiveAndEnabled)
                                    _root.Players[i].UpdateTimer(time);
                            }
                            if (time == 0)
                            {
                                TimerItem ti = TimeManager.Instance.GetTimer("GuideFightViewDelay");
                                ti.RegistCallBack(1f, 1, Delay, null,true);
                                SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Redlight);
                            }
                            else if(time == 5)
                            {
                                TimerItem ti = TimeManager.Instance.GetTimer("FightCountDown");
                                ti.RegistCallBack(1f, 5, DoCountDownEff, null, true);                            
                            }
                        }
                    }
                    _isPauseTimer = GuideManager.Instance.IsGuiding();
                    break;
                case GameStage.StagePrefinish:
                    break;
                case GameStage.StageEnd:
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Round seen at the last StageStart, -1 until the first one.
        /// </summary>
        int _round = -1;

        /// <summary>
        /// True once the full-charge sound has played for the current charge; reset when energy
        /// falls below the cost.
        /// </summary>
        bool _isFul;

        /// <summary>
        /// Handles turn-stage changes. Prepare shows the prepare mask. EventJudge announces the
        /// turn, resets buttons and the skill mask, updates the round counter and rebuilds event
        /// badges. StageStart restarts the timer and idles the local die, and StageEnd closes the
        /// turn's selection and die.
        /// </summary>
        void OnGSChange(GameStage gameStage)
        {
            switch (gameStage)
            {
                case GameStage.None:
                    break;
                case GameStage.Loading:
                    break;
                case GameStage.Transition:
                    break;
                case GameStage.Prepare:
                    _root.PrepareMask.SetActive(true);
                    int? uid = _model.RubikCube.current_act_user_id;
                    break;
                case GameStage.NewTurn:
                    break;
                case GameStage.EventJudge:
                    if(_root.PrepareMask.activeInHierarchy)
                    {
                        _root.PrepareMask.SetActive(false);
                    }
                    // The banner shows the local player's turn only when it is the local turn and
                    // the local player is alive; otherwise it names the current actor if alive.
                    // Each banner slides in from x=1050 (From), holds 1 s, slides out to -1050,
                    // then returns to (0,100,0) hidden.
                    bool isSelfTurn = false;
                    if (_battle.TM.IsMyTurn())
                    {
                        int? hp = _battle.LocalPlayer.RoleData.hp;
                        if (hp != null && hp > 0)
                        {
                            isSelfTurn = true;
                            if (!_isDoTurnTip)
                            {
                                _isDoTurnTip = true;
                                Sequence seq = DOTween.Sequence();
                                _root.TurnTipSelf.gameObject.SetActive(true);
                                seq.Append(_root.TurnTipSelf.DOLocalMoveX(1050f, 0.2f).From());
                                seq.AppendInterval(1f);
                                seq.Append(_root.TurnTipSelf.DOLocalMoveX(-1050f, 0.2f));
                                seq.OnComplete(() =>
                                {
                                    _root.TurnTipSelf.localPosition = new Vector3(0f, 100f, 0f);
                                    _root.TurnTipSelf.gameObject.SetActive(false);
                                    _isDoTurnTip = false;
                                });
                                if (Data.Setting.EnableVibrate)
                                {
                                    Handheld.Vibrate();
                                }
                            }
                        }
                    }
                    if (!isSelfTurn)
                    {
                        if (!_isDoTurnTip)
                        {
                            // current_act_user_id must have a value here.
                            Player p = _battle.GetPlayer(_model.RubikCube.current_act_user_id.Value);
                            int? hp = p.RoleData.hp;
                            if (hp != null && hp > 0)
                            {
                                _isDoTurnTip = true;
                                Sequence seq = DOTween.Sequence();
                                _root.TurnTipOther.gameObject.SetActive(true);
                                Text[] ts = _root.TurnTipOther.GetComponentsInChildren<Text>();
                                ts[0].text = p.RoleData.nickname;
                                seq.Append(_root.TurnTipOther.DOLocalMoveX(1050f, 0.2f).From());
                                seq.AppendInterval(1f);
                                seq.Append(_root.TurnTipOther.DOLocalMoveX(-1050f, 0.2f));
                                seq.OnComplete(() =>
                                {
                                    _isDoTurnTip = false;
                                    _root.TurnTipOther.localPosition = new Vector3(0f, 100f, 0f);
                                    _root.TurnTipOther.gameObject.SetActive(false);
                                });
                            }
                          
                        }
                    }

                    _root.RollBt.SetActive(true);
                    // A visible hand-over button means the previous turn is still shown: it is
                    // hidden, and the skill mask is shown and slides up from y=-95 to its set
                    // position of 76.
                    if (_root.HandeOverBt.activeInHierarchy)
                    {
                        _root.HandeOverBt.SetActive(false);
                        if (!_root.SkillMask.activeInHierarchy)
                        {
                            RectTransform rt = _root.SkillMask.transform as RectTransform;
                            rt.anchoredPosition = new Vector3(0f, 76f, 0f);
                            _root.SkillMask.SetActive(true);
                            rt.DOAnchorPosY(-95, 0.6f).From();
                        }
                    }

                    if (!_root.BigTurn.activeInHierarchy)
                    {
                        _root.BigTurn.SetActive(true);
                    }
                    _root.BigTurnCount.SetNum(_model.RubikCube.round.GetValueOrDefault());
                    SoundMgr.Instance.PlaySoundEffect((int)SoundEffectId.Turn_Notice);
                    InitEvents();
                    break;
                case GameStage.StageStart:
                    _timeElapse = 0f;
                    int? uid1 = _model.RubikCube.current_act_user_id;
                    if (_round < 0)
                    {
                        _round = _model.RubikCube.round.GetValueOrDefault();
                    }
                    if (_round != _model.RubikCube.round.GetValueOrDefault())
                    {
                        _round = _model.RubikCube.round.GetValueOrDefault();
                    }
                    if (_battle.TM.IsMyTurn())
                    {

                        // On the local turn, a visible skill mask slides down to -252, is hidden
                        // and is put back at -95 for the next slide-in. is_roll is reset to 0 so
                        // UpdateView offers the Roll button again.
                        if (_root.SkillMask.activeInHierarchy && _skillMaskTweener == null)
                        {
                            RectTransform rt = _root.SkillMask.transform as RectTransform;
                            _skillMaskTweener = rt.DOAnchorPosY(-252, 0.6f).OnComplete(() =>
                            {
                                _root.SkillMask.SetActive(false);
                                _skillMaskTweener = null;
                                rt.anchoredPosition = new Vector3(0f, -95f, 0f);
                            });
                        }
                        _model.RubikCube.is_roll = 0;
                        _topDice.PlayAnim("idle");
                       
                    }

                    // Clears each active panel's bubble and countdown effect so none carry over
                    // from the previous stage.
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
                    break;
                case GameStage.StageEnd:
                    if (_root.HandeOverBt.activeInHierarchy)
                    {
                        _root.HandeOverBt.SetActive(false);
                        if (!_root.SkillMask.activeInHierarchy)
                        {
                            // From() makes the mask rise from -252 to its set position of -95.
                            RectTransform rt = _root.SkillMask.transform as RectTransform;
                            rt.anchoredPosition = new Vector3(0f, -95f, 0f);
                            _root.SkillMask.SetActive(true);
                            rt.DOAnchorPosY(-252, 0.6f).From();
                        }
                    }
                    UnSelectItem();
                    _battle.OnUnSelectedItem();
                    int? uid2 = _model.RubikCube.current_act_user_id;
                    // Moves the top die's background to Finish unless it is already Finish or
                    // Sleep, so the animation is not restarted.
                    if (_topDice.CurrentBgState != DiceState.Finish && _topDice.CurrentBgState != DiceState.Sleep)
                    {
                        _topDice.PlayBgAnim(DiceState.Finish);
                    }
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Event id to badge instance, owned by InitEvents, which creates and destroys the badge
        /// objects.
        /// </summary>
        Dictionary<int, EventItem> _eventDic = new Dictionary<int, EventItem>();
    }
}
