/*
 * Drives one player's panel on the fight screen from a pbRole: HP pips, shield, energy fill, item
 * counts, turn timer, chat and emoji bubbles, and a skill-charge effect placed on the player's
 * tower. Init must run first. It stores the role, view and rule data, indexes item widgets by
 * numeric name, records HP and shield baselines, subscribes to turn-stage changes for some battle
 * types and looks up the skill's energy cost. Refresh later redraws from the same role object,
 * spawns number popups for HP and shield changes against those baselines, then moves the baselines
 * forward. Both Init and Refresh end in UpdateTip, which toggles the charge effect and updates the
 * FightRoot tip panel. That tip panel is shared by all players' panels; ShowTip opens or closes
 * it, and each panel checks ownership with IsMine before touching it.
 */
namespace ELMEREX
{
    using System;
    using System.Collections.Generic;
    using DG.Tweening;
    using protobuf;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerItem : MonoBehaviour
    {
        /// <summary>
        /// Goods entries with this key are summed as the player's energy, and Data.Props at this
        /// key supplies bag_max for the energy fill.
        /// </summary>
        private const int EnergyKey = 100006;
        /// <summary>
        /// Goods entries with this key are skipped when item counts are written to the item
        /// widgets.
        /// </summary>
        private const int HiddenItemKey = 100005;
        public ItemChildren HP;
        public ItemChildren Sheild;
        public ItemChildren Energy;
        public GameObject FrameBg;
        public Transform Pos;
        public Text Name;
        public Image PhotoImage;
        private pbRole _role = null;
        private GuideBattle _guideBattle;
        public ItemChildren Bubble;
        public GameObject Msg;
        public GameObject Alarm;
        public GameObject NetState;
        public ImageFont Time;
        /// <summary>
        /// Filled in Init from Items, keyed by int.Parse of each widget's GameObject name, so every
        /// item widget must be named with its integer item id. A duplicate name overwrites the
        /// earlier widget.
        /// </summary>
        private Dictionary<int, ItemChildren> AllItems = new Dictionary<int, ItemChildren>();
        public ItemChildren[] Items;
        /// <summary>
        /// _lastHP and _lastSheild are the baselines Refresh compares against to choose number
        /// popups. They are set in Init and updated only after the popups have spawned.
        /// </summary>
        private int _lastHP;
        private int _lastSheild;
        private BaseView _view;
        private GameObject _itemParent;
        public int Ind;
        public Vector3 NFPos;
        private BattleType _battleType;
        private Emoji _current;
        public pbRole RoleData
        {
            get
            {
                return this._role;
            }
        }
        /// <summary>
        /// Read fresh from BattleManager on every access rather than cached, so it follows
        /// whichever battle is current at call time.
        /// </summary>
        private BattleBase _battle
        {
            get
            {
                return BattleManager.Instance.CurrentBattle;
            }
        }
        private int _lastSoundId = 0;
        /// <summary>
        /// Energy needed for the tower's active skill, set in Init. It stays 0 if the tower or
        /// skill lookup fails, and then any energy total meets it.
        /// </summary>
        private int _cost_energy;
        /// <summary>
        /// Charge effect loaded on first need and then only toggled. It is positioned on the tower,
        /// not made a child of this panel, so OnDestroy must destroy it separately.
        /// </summary>
        private GameObject _skillEff;
        private pbRubikCube _data;
        private void Start()
        {
        }

        /// <summary>
        /// Toggles the shared tip panel for this player. It is skipped entirely while the dungeon
        /// data still has an entry with id 10001 or 10002 at status 0.
        /// </summary>
        public void ShowTip()
        {
            FightPresent prenster = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            var model = prenster.GetModel();
            var dunData = model.DungeonData;
            // Only entries with those two ids are checked. The first such entry found at status 0
            // ends the method before the tip is touched.
            if(dunData != null)
            {
                for (int i = 0; i < dunData.list.Count; i++)
                {
                    var data = dunData.list[i];
                    if (data.id != 10001 && data.id != 10002)
                    {
                        continue;
                    }
                    if(data.status == 0)
                    {
                        return;
                    }
                }
            }
            // The tip panel is shared by all player panels. A second click on the same player
            // closes it; a click on another player moves it to this panel's Pos and re-inits it
            // for this role.
            var root = this._view.root as FightRoot;
            if (root.Tip.gameObject.activeInHierarchy && root.Tip.IsMine(this._role))
            {
                root.Tip.gameObject.SetActive(false);
                return;
            }
            root.Tip.gameObject.SetActive(true);
            root.Tip.transform.position = this.Pos.position;
            root.Tip.Init(this._role);
        }
        /// <summary>
        /// Shows or hides the skill-charge effect from the role's current energy and HP, then
        /// refreshes the tip's skill info only when the open tip belongs to this role. Example: two
        /// energy entries of 2 and 1 against a cost of 3 give 3 &gt;= 3, so the effect shows while
        /// hp &gt; 0.
        /// </summary>
        private void UpdateTip()
        {
            // Replay, Dungeon, Observer and Guide run the same steps. Any other battle type leaves
            // the effect untouched and goes straight to the tip check.
            if (_battleType == BattleType.Replay || _battleType == BattleType.Dungeon)
            {
                var player = _battle.GetPlayer(_role.user_id.GetValueOrDefault());

                int energy = 0;
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    var goods = this._role.goods_list[i];
                    if (goods.key == EnergyKey)
                    {
                        energy += goods.value.GetValueOrDefault();
                    }
                }
                // Zero or negative HP hides the effect even when energy is enough.
                if (this._role.hp > 0)
                {
                    if (energy >= _cost_energy)
                    {
                        // Loaded once, placed with the tower's position and rotation, and moved to
                        // layer 13. Later passes only reactivate the same object.
                        if (_skillEff == null)
                        {
                            _skillEff = ResourceManager.Instance.LoadGameObject("effect/vfx_skill_charge");
                            _skillEff.transform.position = player.Tower.transform.position;
                            _skillEff.transform.rotation = player.Tower.transform.rotation;
                            _skillEff.transform.localScale = Vector3.one;
                            GoUtils.SetLayer(_skillEff, 13);
                        }
                        else
                        {
                            _skillEff.SetActive(true);
                        }
                    }
                    else
                    {
                        if (_skillEff != null)
                        {
                            _skillEff.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (_skillEff != null)
                    {
                        _skillEff.SetActive(false);
                    }
                }
            }
            else if (_battleType == BattleType.Observer)
            {
                var player = _battle.GetPlayer(_role.user_id.GetValueOrDefault());
                int energy = 0;
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    var goods = this._role.goods_list[i];
                    if (goods.key == EnergyKey)
                    {
                        energy += goods.value.GetValueOrDefault();
                    }
                }
                if (this._role.hp > 0)
                {
                    if (energy >= _cost_energy)
                    {
                        if (_skillEff == null)
                        {
                            _skillEff = ResourceManager.Instance.LoadGameObject("effect/vfx_skill_charge");
                            _skillEff.transform.position = player.Tower.transform.position;
                            _skillEff.transform.rotation = player.Tower.transform.rotation;
                            _skillEff.transform.localScale = Vector3.one;
                            GoUtils.SetLayer(_skillEff, 13);
                        }
                        else
                        {
                            _skillEff.SetActive(true);
                        }
                    }
                    else
                    {
                        if (_skillEff != null)
                        {
                            _skillEff.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (_skillEff != null)
                    {
                        _skillEff.SetActive(false);
                    }
                }
            }else if(_battleType == BattleType.Guide)
            {
                var player = _battle.GetPlayer(_role.user_id.GetValueOrDefault());
                int energy = 0;
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    var goods = this._role.goods_list[i];
                    if (goods.key == EnergyKey)
                    {
                        energy += goods.value.GetValueOrDefault();
                    }
                }
                if (this._role.hp > 0)
                {
                    if (energy >= _cost_energy)
                    {
                        if (_skillEff == null)
                        {
                            _skillEff = ResourceManager.Instance.LoadGameObject("effect/vfx_skill_charge");
                            _skillEff.transform.position = player.Tower.transform.position;
                            _skillEff.transform.rotation = player.Tower.transform.rotation;
                            _skillEff.transform.localScale = Vector3.one;
                            GoUtils.SetLayer(_skillEff, 13);
                        }
                        else
                        {
                            _skillEff.SetActive(true);
                        }
                    }
                    else
                    {
                        if (_skillEff != null)
                        {
                            _skillEff.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (_skillEff != null)
                    {
                        _skillEff.SetActive(false);
                    }
                }
            }
            // Both checks are needed because the shared tip may be hidden or may be showing
            // another player's data.
            var root = this._view.root as FightRoot;
            if (!root.Tip.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!root.Tip.IsMine(this._role))
            {
                return;
            }
            root.Tip.UdateSkill();
        }
        /// <summary>
        /// Plays the entry slide for slots 0–2. DOAnchorPos(...).From() moves the panel from the
        /// given anchored position back to its current one over one second. The panel is activated
        /// when the tween starts, and on completion the "fight_5" message shows if this player acts
        /// first. Any other Ind plays nothing and leaves active state as is.
        /// </summary>
        public void OnAppear()
        {
            RectTransform rect = base.transform as RectTransform;
            switch (this.Ind)
            {
                case 0:
                    // Slot 0 passes the 2-second delay explicitly; slots 1 and 2 rely on the same
                    // default.
                    rect.DOAnchorPos(new Vector2(-240.0f, -80.9f), 1.0f, false).From().OnStart(()=> 
                    {
                        base.gameObject.SetActive(true);
                    ;}).OnComplete(() =>
                    {
                        if (this._isFirst)
                        {
                            this.ShowQuickMsg("fight_5",2);
                        }
                    ;});
                    break;
                case 1:
                    rect.DOAnchorPos(new Vector2(-240.0f, 254.45f), 1.0f, false).From().OnStart(() =>
                    {
                        base.gameObject.SetActive(true);
                    ;
                    }).OnComplete(() =>
                       {
                           if (this._isFirst)
                           {
                               this.ShowQuickMsg("fight_5");
                           }
                       ;
                       });
                    break;
                case 2:
                    rect.DOAnchorPos(new Vector2(240.0f, 254.45f), 1.0f, false).From().OnStart(() =>
                    {
                        base.gameObject.SetActive(true);
                    ;
                    }).OnComplete(() =>
                       {
                           if (this._isFirst)
                           {
                               this.ShowQuickMsg("fight_5");
                           }
                       ;
                       });
                    break;
                default:
                    break;
            }
            
        }
        /// <summary>
        /// Updates the cooldown line of the shared tip only when the tip shows this role. A cd of 0
        /// clears it; any other value sets the text through the "fight_17" key.
        /// </summary>
        public void RefreshPassiveCD(int cd)
        {
            var root = this._view.root as FightRoot;
            if (cd == 0)
            {
                if (root.Tip.IsMine(this._role))
                {
                    root.Tip.CDTip.text = string.Empty;
                }
            }
            else
            {
                if (root.Tip.IsMine(this._role))
                {
                    root.Tip.CDTip.SetText("fight_17");
                }
            }
        }
        /// <summary>
        /// Clears any selected item on the fight presenter before toggling this player's tip.
        /// </summary>
        private void OnClick(GameObject g)
        {
            FightPresent prenster = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            prenster.UnSelectItem();
            this.ShowTip();
        }
        public void UpdatePlayerInfo(int pid)
        {
            config_player cp = Data.Players[pid];
            PhotoImage.overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", cp.photo);
        }
        /// <summary>
        /// Must run before every other method here, since all of them read the role, view or battle
        /// type it stores. The click handler is assigned rather than added, so calling Init again
        /// replaces it.
        /// </summary>
        public void Init(pbRole role, BaseView view,pbRubikCube data)
        {
            this._data = data;
            EventTriggerListener.Get(FrameBg).onClick = OnClick;
            _battleType = BattleManager.battleType;
            this._view = view;
            this.Alarm.SetActive(false);
            this.Msg.SetActive(false);
            this._role = role;
            this.Bubble.gameObject.SetActive(false);
            this.Name.text = role.nickname;
            // Zero shield shows an empty-shield sprite with no text. Otherwise the number is shown
            // and overrideSprite is reset to null so the image's own sprite returns.
            if (role.shield == 0)
            {
                Sheild.textList[0].text = string.Empty;
                Sheild.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_shield02");
            }
            else
            {
                Sheild.textList[0].text = role.shield + string.Empty;
                Sheild.imgList[0].overrideSprite = null;
            }
            // Sets the baselines to the role's starting values, so the first Refresh spawns popups
            // only for changes made after Init.
            this._lastHP = (int)role.hp;
            this._lastSheild = role.shield.GetValueOrDefault();
            // Pip i shows when i < hp. For example, hp 3 with five pips shows pips 0–2. A null hp
            // makes the lifted comparison false, so every pip hides.
            for (int i = 0; i < this.HP.imgList.Length; i++)
            {
                this.HP.imgList[i].gameObject.SetActive(i < this._role.hp);
            }
            config_player cp = Data.Players[(int)role.player_id];
            PhotoImage.overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", cp.photo);
            // Builds the id-to-widget map that Refresh uses for later item updates.
            for (int i = 0; i < Items.Length; i++)
            {
                AllItems[int.Parse(Items[i].name)] = Items[i];
            }

            // A rule of null shows both items and HP. Otherwise item_visual and hp_visual must
            // equal 1 to show them.
            if (Items != null && Items.Length > 0)
            {
                bool itemView = true;
                bool view2 = true;
                if (data.rule != null)
                {
                    itemView = data.rule.item_visual == 1;
                }
                if (data.rule != null)
                {
                    view2 = data.rule.hp_visual == 1;
                }

                // This object shows only when the rule hides HP.
                HP.objList[0].SetActive(!view2);
                // Collects visible goods by key. A later duplicate key overwrites an earlier
                // value, and .Value throws if key or value is null.
                Dictionary<int, int> _showTemp = new Dictionary<int, int>();
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    if (_role.goods_list[i].key.Value == HiddenItemKey) continue;
                    _showTemp[this._role.goods_list[i].key.Value] = this._role.goods_list[i].value.Value;
                }
                // Items missing from goods show "0". objList[0] is active exactly when the text is
                // "0". When items are hidden, the text is "?" and the marker is off.
                int t = 0;
                foreach (var itemChildren in Items)
                {
                    if (_showTemp.TryGetValue(int.Parse(itemChildren.name), out t))
                    {
                        itemChildren.textList[0].text = t + string.Empty;
                    }
                    else
                    {
                        itemChildren.textList[0].text = 0 + string.Empty;
                    }
                    // Refresh sets this same marker from value <= 0 instead of from the text.
                    itemChildren.objList[0].SetActive(itemChildren.textList[0].text == "0");
                    if (!itemView)
                    {
                        itemChildren.textList[0].text = "?";
                        itemChildren.objList[0].SetActive(false);
                    }
                }
            }

            // Replay and Dungeon listen for turn stages and mark this player as first when their
            // user id heads the action queue. _isFirst is read later by OnAppear's completion
            // callback.
            if (_battleType == BattleType.Replay || this._battleType == BattleType.Dungeon)
            {
                this._battle.TM.OnStageChange += OnTurnStageChange;
                // Reads index 0 directly, so the action queue must be non-empty here.
                int t = this._battle.TM.ActQueue[0];
                if (t == role.user_id)
                {
                    this._isFirst = true;
                }
                // alive_status 0 hides NetState, 1 shows it, and any other value deactivates the
                // whole panel. Refresh repeats the same mapping.
                if (this._role.alive_status.GetValueOrDefault() == 0)
                {
                    this.NetState.SetActive(false);
                }
                else if (this._role.alive_status.GetValueOrDefault() == 1)
                {
                    this.NetState.SetActive(true);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
                // Zero or less HP hides NetState whatever alive_status is.
                if (this._role.hp.GetValueOrDefault() <= 0)
                {
                    this.NetState.SetActive(false);
                }
                CutPhoto(!this._battle.TM.IsPlayerTurn(role.user_id));
            }
            else if (_battleType == BattleType.Guide)
            {
                _guideBattle = BattleManager.Instance.CurrentBattle as GuideBattle;
                this._guideBattle.TM.OnStageChange += OnTurnStageChange;
                CutPhoto(true);
                this.NetState.SetActive(false);
            }
            else if (_battleType == BattleType.Observer)
            {
                this.NetState.SetActive(false);
            }
            // Both lookups must succeed for the cost to be set. Otherwise _cost_energy keeps its
            // previous value.
            config_tower tower = null;
            config_active_skill skill = null;
            if (Data.Towers.TryGetValue(role.tower_id.GetValueOrDefault(), out tower) && Data.ActiveSkills.TryGetValue(tower.active_skill_id, out skill))
            {
                _cost_energy = skill.cost_energy;
            }

            // Sums every energy entry and fills the bar as a fraction of bag_max, clamped to 0–1.
            // For example, energy 3 with bag_max 5 fills 0.6, and energy 7 clamps to 1.
            if (Energy != null)
            {
                int energy = 0;
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    var goods = this._role.goods_list[i];
                    if (goods.key == EnergyKey)
                    {
                        energy += goods.value.GetValueOrDefault();
                    }
                }
                config_prop cp3 = Data.Props[EnergyKey];
                Energy.imgList[1].fillAmount = Mathf.Clamp01(energy * 1f / cp3.bag_max);
            }

            UpdateTip();
        }
        /// <summary>
        /// Set only in Init's Replay/Dungeon branch and read by OnAppear.
        /// </summary>
        private bool _isFirst;
        /// <summary>
        /// Resets the pulse scale applied by DoCoundownEff.
        /// </summary>
        public void ResetCoundownEff()
        {
            this.Time.transform.localScale = Vector3.one;
        }
        /// <summary>
        /// Pulses the timer from three times its size back to its current scale in 0.2 s, but only
        /// while the alarm is visible.
        /// </summary>
        public void DoCoundownEff()
        {
            if (this.Alarm.activeInHierarchy)
            {
                this.Time.transform.DOScale(new Vector3(3.0f, 3.0f, 3.0f), 0.2f).From();
            }
        }
        public void HideBubble()
        {
            if (this.Bubble.gameObject.activeInHierarchy)
            {
                this.Bubble.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows an item-thought bubble for the player with user id uid. It does nothing while any
        /// emoji child is visible, so emojis take priority. It hides the bubble for any other uid
        /// and ignores negative item ids.
        /// </summary>
        public void SetBubble(int? uid, int itemId)
        {
            for (int i = 0; i < this.Bubble.Monos.Length; i++)
            {
                if (this.Bubble.Monos[i].gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (this._role.user_id != uid)
            {
                this.HideBubble();
                return;
            }
            if(itemId < 0)
            {
                return;
            }
            // Completing the emoji sequence first runs its hide callback now. That callback
            // therefore cannot fire later and hide the bubble about to be shown.
            if (_emojiShowTime != null)
            {
                TweenExtensions.Complete(_emojiShowTime);
            }
            this.Bubble.gameObject.SetActive(true);
            // Dice, Walk and Ruminate use fixed bubble sprites. Any other id must exist in
            // Data.Props, which supplies think_icon.
            PropType type = (PropType)itemId;
            this.Bubble.imgList[0].gameObject.SetActive(true);
            if (type == PropType.Dice)
            {
                
                this.Bubble.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_qipao_dice");
            }
            else if (type == PropType.Walk)
            {
                this.Bubble.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_qipao_go");
            }
            else if (type == PropType.Ruminate)
            {
                this.Bubble.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_qipao_think");
            }
            else
            {
                var cp = Data.Props[itemId];
                this.Bubble.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", cp.think_icon);
            }
        }

        private Sequence _emojiShowTime;
        /// <summary>
        /// Shows the emoji child whose GameObject name equals id as a string, hides all others and
        /// the item icon, and then hides everything again after 3 seconds. For example, id 7
        /// activates the child named "7".
        /// </summary>
        public void SetEmoji(int id)
        {
            // Completing the previous sequence runs its hide callback immediately. The new emoji
            // then starts from a hidden bubble and gets a fresh 3-second timer.
            if (_emojiShowTime != null)
            {
                TweenExtensions.Complete(_emojiShowTime);
            }
            this.Bubble.imgList[0].gameObject.SetActive(false);
            for (int i = 0; i < this.Bubble.Monos.Length; i++)
            {
                if (this.Bubble.Monos[i].name == id.ToString())
                {
                    this.Bubble.gameObject.SetActive(true);
                    this.Bubble.Monos[i].gameObject.SetActive(true);
                }
                else
                {
                    this.Bubble.Monos[i].gameObject.SetActive(false);
                }
            }
            // If no child name matched and the bubble is still active from SetBubble, the 3-second
            // hide also applies to that bubble.
            if (this.Bubble.gameObject.activeInHierarchy)
            {
                _emojiShowTime = DOTween.Sequence();
                _emojiShowTime.AppendInterval(3f);
                _emojiShowTime.AppendCallback(()=>
                {
                    for (int i = 0; i < this.Bubble.Monos.Length; i++)
                    {
                        this.Bubble.Monos[i].gameObject.SetActive(false);
                    }
                    this.Bubble.gameObject.SetActive(false);
                });
            }
            // Plays the emoji's sound only when a config entry exists and its sound is nonzero.
            config_emoji ce = Data.Emojis.GetValueOrDefault(id);
            if (ce != null)
            {
                if (ce.sound != 0)
                {
                    SoundMgr.Instance.PlaySoundEffect(ce.sound);
                }
            }
        }

        /// <summary>
        /// Redraws from the role object held since Init, which the caller is expected to have
        /// updated in place. It spawns number popups for HP and shield changes against the
        /// baselines, then moves the baselines forward.
        /// </summary>
        public void Refresh()
        {
            if (this._role.hp.GetValueOrDefault() <= 0)
            {
                if (_skillEff != null)
                {
                    _skillEff.SetActive(false);
                }
            }
            // Uses the same alive_status mapping as Init.
            if (this._role.alive_status.GetValueOrDefault() == 0)
            {
                this.NetState.SetActive(false);
            }
            else if (this._role.alive_status.GetValueOrDefault() == 1)
            {
                this.NetState.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
            if (this._role.shield == 0)
            {
                Sheild.textList[0].text = string.Empty;
                Sheild.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zd_shield02");
            }
            else
            {
                Sheild.textList[0].text = this._role.shield + string.Empty;
                Sheild.imgList[0].overrideSprite = null;
            }

            // Uses the same pip rule as Init: pip i shows when i < hp.
            for (int i = 0; i < this.HP.imgList.Length; i++)
            {
                this.HP.imgList[i].gameObject.SetActive(i < this._role.hp);
            }

            if (Energy != null)
            {
                int energy = 0;
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    var goods = this._role.goods_list[i];
                    if (goods.key == EnergyKey)
                    {
                        energy += goods.value.GetValueOrDefault();
                    }
                }
                config_prop cp3 = Data.Props[EnergyKey];
                Energy.imgList[1].fillAmount = Mathf.Clamp01(energy * 1f / cp3.bag_max);
            }

            
            // A loss spawns the Num[0] popup only when it is smaller than 5, and any gain spawns
            // Num[1]. Examples: HP 6 to 4 gives hpCha -2 and shows -2; HP 8 to 2 gives -6 and
            // shows nothing.
            if(this._lastHP != this._role.hp)
            {
                int hpCha = (int)this._role.hp - this._lastHP;
                if (hpCha < 0)
                {
                    // Popups are clones of template NumEff objects, parented beside the template,
                    // placed at NFPos and played with the signed difference.
                    if (Mathf.Abs(hpCha) < 5)
                    {
                        var root = this._view.root as FightRoot;
                        var item = GameObject.Instantiate<NumEff>(root.Num[0]);
                        item.transform.SetParent(root.Num[0].transform.parent,false);
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = this.NFPos;
                        item.gameObject.SetActive(true);
                        item.Play(hpCha);
                    }
                }
                else
                {
                    var root = this._view.root as FightRoot;
                    var item = GameObject.Instantiate<NumEff>(root.Num[1]);
                    item.transform.SetParent(root.Num[1].transform.parent, false);
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = this.NFPos;
                    item.gameObject.SetActive(true);
                    item.Play(hpCha);
                }
            }
            // Any shield change spawns a Num[2] popup with the signed difference. For example,
            // shield 3 to 1 plays -2.
            if(this._lastSheild != this._role.shield.GetValueOrDefault())
            {
                int num = (int)this._role.shield - this._lastSheild;
                var root = this._view.root as FightRoot;
                var item = GameObject.Instantiate<NumEff>(root.Num[2]);
                item.transform.SetParent(root.Num[2].transform.parent, false);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = this.NFPos;
                item.gameObject.SetActive(true);
                item.Play(num);
            }
            // Baselines update only after both popups are decided, so each change produces exactly
            // one popup.
            if (this._lastSheild != this._role.shield.GetValueOrDefault())
            {
                this._lastSheild  = this._role.shield.GetValueOrDefault();
            }
            if(this._lastHP != this._role.hp)
            {
                this._lastHP = this._role.hp.Value;
            }
            // Only goods keys that have a widget are redrawn. Widgets whose key is missing from
            // goods keep their previous text, unlike in Init, which writes "0".
            if (Items != null && Items.Length > 0)
            {
                for (int i = 0; i < this._role.goods_list.Count; i++)
                {
                    if (_role.goods_list[i].key.Value == HiddenItemKey) continue;
                    if (AllItems.ContainsKey(this._role.goods_list[i].key.Value))
                    {
                        // Writing the nullable value with string.Empty gives an empty string when
                        // it is null.
                        AllItems[this._role.goods_list[i].key.Value].textList[0].text = this._role.goods_list[i].value + string.Empty;
                        AllItems[this._role.goods_list[i].key.Value].objList[0].SetActive(this._role.goods_list[i].value <= 0);
                        bool view = true;
                        if (_data.rule != null)
                        {
                            view = _data.rule.item_visual == 1;
                        }
                        if (!view)
                        {
                            AllItems[this._role.goods_list[i].key.Value].textList[0].text = "?";
                            AllItems[this._role.goods_list[i].key.Value].objList[0].SetActive(false);
                        }
                    }
                    
                }
            }
            UpdateTip();
        }
        /// <summary>
        /// Shows the message set by key and schedules its hide after delay seconds. Each call
        /// schedules its own hide.
        /// </summary>
        public void ShowQuickMsg(string key,float delay = 2f)
        {
            this.Msg.SetActive(true);
            this.Msg.GetComponentInChildren<Text>().SetText(key);
            // Invoke finds the method by its string name, so renaming HideQuickMsg stops the hide
            // from happening.
            base.Invoke("HideQuickMsg",delay);
        }
        /// <summary>
        /// Called only through the named Invoke in ShowQuickMsg.
        /// </summary>
        private void HideQuickMsg()
        {
            this.Msg.SetActive(false);
        }

        /// <summary>
        /// Negative times are ignored. Times of 5 or more reset any pulse scale from DoCoundownEff.
        /// </summary>
        public void UpdateTimer(int time)
        {
            if (time < 0)
                return;
            if(time >= 5)
            {
                this.Time.transform.localScale = Vector3.one;
            }
            // For Replay, Dungeon and Observer, the alarm and number show only during this
            // player's turn, and the alarm hides otherwise. The Guide branch writes the number on
            // this player's turn.
            if ((_battleType == BattleType.Replay || this._battleType == BattleType.Dungeon))
            {
                if(this._battle.TM.IsPlayerTurn(this._role.user_id))
                {
                    if (!this.Alarm.activeInHierarchy)
                    {
                        this.Alarm.SetActive(true);
                    }
                    this.Time.SetNum(time);
                }
                else
                {
                    if (this.Alarm.activeInHierarchy)
                        this.Alarm.SetActive(false);
                }
            }
            else if (_battleType == BattleType.Guide)
            {
                if(_guideBattle.TM.IsPlayerTurn(this._role.user_id))
                {
                    if (this.Alarm.activeInHierarchy)
                        this.Alarm.SetActive(false);
                    this.Time.SetNum(time);
                }
                else
                {
                    if (this.Alarm.activeInHierarchy)
                        this.Alarm.SetActive(false);
                }
            }
            else if (_battleType == BattleType.Observer)
            {
                if (this._battle.TM.IsPlayerTurn(this._role.user_id))
                {
                    if (!this.Alarm.activeInHierarchy)
                    {
                        this.Alarm.SetActive(true);
                    }
                    this.Time.SetNum(time);
                }
                else
                {
                    if (this.Alarm.activeInHierarchy)
                        this.Alarm.SetActive(false);
                }
            }
        }
        public void CutPhoto(bool flag = true)
        {
        }

        /// <summary>
        /// Handler added in Init for Replay, Dungeon and Guide battles and raised by the turn
        /// manager on each stage change.
        /// </summary>
        private void OnTurnStageChange(GameStage gameStage)
        {
            switch (gameStage)
            {
                case GameStage.Prepare:
                    break;
                case GameStage.NewTurn:
                    break;
                // At EventJudge, CutPhoto gets false for the player whose turn it is and true for
                // everyone else. Replay and Dungeon read turns from the current battle; Guide
                // reads them from the stored guide battle.
                case GameStage.EventJudge:
                    if (_battleType == BattleType.Replay || this._battleType == BattleType.Dungeon)
                    {
                        if (this._battle.TM.IsPlayerTurn(this._role.user_id))
                        {
                            this.CutPhoto(false);
                        }
                        else
                        {
                            this.CutPhoto(true);
                        }
                    }
                    else if (_battleType == BattleType.Guide)
                    {
                        if (this._guideBattle.TM.IsPlayerTurn(this._role.user_id))
                        {
                            this.CutPhoto(false);
                        }
                        else
                        {
                            this.CutPhoto(true);
                        }
                    }
                    else if (_battleType == BattleType.Observer)
                    {

                    }
                    break;
                case GameStage.StageStart:
                    if (_battleType == BattleType.Replay)
                    {
                        if (this._battle.TM.IsPlayerTurn(this._role.user_id))
                        {
                        }
                    }
                    else if (_battleType == BattleType.Guide)
                    {

                    }
                    else if (_battleType == BattleType.Observer)
                    {

                    }
                    break;
                case GameStage.StagePrefinish:
                    if (_battleType == BattleType.Replay)
                    {
                    }
                    else if (_battleType == BattleType.Guide)
                    {
                        if (this._guideBattle.TM.IsPlayerTurn(this._role.user_id))
                        {
                        }
                    }
                    else if (_battleType == BattleType.Observer)
                    {

                    }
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
        /// The charge effect is not a child of this panel, so destroying the panel alone would
        /// leave it in the scene.
        /// </summary>
        private void OnDestroy()
        {
            if(_skillEff != null)
            {
                UnityEngine.Object.Destroy(_skillEff);
            }
        }
        private void HideAllEmoji()
        {
            for (int i = 0; i < this.Bubble.Monos.Length; i++)
            {
                this.Bubble.Monos[i].gameObject.SetActive(false);
            }
            this.Bubble.gameObject.SetActive(false);
        }
    }
}
