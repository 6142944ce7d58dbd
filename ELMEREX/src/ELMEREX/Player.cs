/*
 * Runs one battle participant on the cube: a hero model and a tower are built from player, skin
 * and tower config at construction and stay hidden until the tower's Appear state or ShowModel
 * reveals them. Stage events from the battle's turn manager switch the pair between start and
 * sleep animations and a pulsing rim glow. Move, StartMove, the private Move and OnStepFinished
 * walk the hero one tween per step around an eight-point ring path, and CheckToMove decides
 * whether another step follows. The ring index _ind, the remaining step count and _isMoving are
 * shared by that walk and by MoveToEnd, which cuts it short. Death handling swaps the tower for a
 * death model parented to the layer's center cube, and PlayerReset removes it again.
 */
namespace ELMEREX
{
    using DG.Tweening;
    using DG.Tweening.Plugins.Options;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using UnityEngine;

    public class Player : PlayerBase
    {
        /// <summary>
        /// Hero animator; SetState plays clips on it by the lowercased ActorState name, and
        /// ChangeRole replaces it with the new model's animator.
        /// </summary>
        private Animator _anim;
        /// <summary>
        /// Tower animator, read by the TowerState getter and driven by SetTowerState; ChangeTower
        /// swaps it for the new tower's animator.
        /// </summary>
        private Animator _towerAnim;
        private GameObject _shield;
        private Animator shieldAnimator;
        /// <summary>
        /// Cached from the shield's SphereCollider when Shield is assigned, or 0 when the shield
        /// has no such collider.
        /// </summary>
        private float shieldRadius;
        /// <summary>
        /// The shield's local position plus the collider center rotated by the shield transform,
        /// computed once on assignment and not refreshed if the shield moves afterwards.
        /// </summary>
        private Vector3 shieldCenter;
        /// <summary>
        /// Death tower model spawned by HidePlayer's delayed callback and destroyed by PlayerReset.
        /// </summary>
        private GameObject player_dead;
        /// <summary>
        /// Waypoints the hero walks. Every index into it wraps from 7 back to 0, so the path must
        /// hold at least eight points.
        /// </summary>
        private Vector3[] _path;
        /// <summary>
        /// Current battle, cast by battle type in the constructor; its TM supplies stage events,
        /// the current stage and turn ownership.
        /// </summary>
        private BattleBase _battle;
        private bool _startDetect;
        private Renderer _modelRender;
        private Tween _tween;
        /// <summary>
        /// Baseline rim strength. It is tweened up to 1.2 and back on this player's turn and
        /// restored to 0.5 when another player's turn starts.
        /// </summary>
        private float _rimPower = 0.5f;
        private ActorState _state;
        private TowerState _towerState;
        /// <summary>
        /// Player config row found for the role's player id; ChangeRole looks it up again and
        /// HidePlayer reads its disappear effect.
        /// </summary>
        private config_player _table;
        /// <summary>
        /// Steps still to walk in the current move; OnStepFinished decrements it and CheckToMove
        /// continues while it is above zero.
        /// </summary>
        private int _stepToMove;
        /// <summary>
        /// Current ring index into _path, kept within 0..7 by each increment's wrap.
        /// </summary>
        private int _ind;
        private int _startInd;
        private int _stepNo;
        private Sequence _sequence;
        /// <summary>
        /// Animation state used for the next step: Run for the first step, then alternating
        /// Move_Left and Move_Right.
        /// </summary>
        private ActorState _ms;
        /// <summary>
        /// Walk command effect of the current move; OnStepFinished reports each step to it and
        /// MoveToEnd flushes and drops it.
        /// </summary>
        private WalkCommandEffect walkEffect;
        /// <summary>
        /// Passed as the duration in seconds of each single-step tween, so a larger value walks
        /// more slowly.
        /// </summary>
        private float _actorMoveSpeed = 0.35f;

        public GameObject Shield
        {
            get
            {
                return this._shield;
            }
            set
            {
                // Assigning the object already held does nothing, so the radius and center are
                // only recomputed on a real change; assigning null keeps the previous radius and
                // center.
                if (this._shield != value)
                {
                    this._shield = value;
                    // Clearing the cached animator makes ShieldAni fetch it again from the new
                    // shield on its next access.
                    this.shieldAnimator = null;
                    if (this._shield != null)
                    {
                        SphereCollider component = this._shield.GetComponent<SphereCollider>();
                        if (component != null)
                        {
                            this.shieldRadius = component.radius;
                            this.shieldCenter = this._shield.transform.localPosition + this._shield.transform.TransformDirection(component.center);
                        }
                        else
                        {
                            this.shieldRadius = 0f;
                            this.shieldCenter = this._shield.transform.localPosition;
                        }
                    }
                }
            }
        }

        public Animator ShieldAni
        {
            get
            {
                // Fetched lazily and cached; with no shield this returns whatever cache remains,
                // which the setter has already cleared.
                if ((this._shield != null) && (this.shieldAnimator == null))
                {
                    this.shieldAnimator = this._shield.GetComponent<Animator>();
                }
                return this.shieldAnimator;
            }
        }

        public float ShieldRadius
        {
            get
            {
                return this.shieldRadius;
            }
        }

        public Vector3 ShieldCenter
        {
            get
            {
                return this.shieldCenter;
            }
        }

        public int PlayerId
        {
            get
            {
                // A role without a player id reads as 0; TowerId treats a missing tower id the
                // same way.
                return this._pbRole.player_id.GetValueOrDefault();
            }
        }

        public int TowerId
        {
            get
            {
                return this._pbRole.tower_id.GetValueOrDefault();
            }
        }

        public ActorState State
        {
            get
            {
                return this._state;
            }
        }

        public TowerState TowerState
        {
            get
            {
                // The tower state is read back from the clip the animator is playing on layer 0.
                // The clip name is title-cased and parsed as a TowerState, so a clip named sleep
                // becomes TowerState.Sleep. The last clip with a non-null clip wins, Enum.Parse
                // throws for a name with no matching member, and with no tower animator the cached
                // value is returned.
                if (this._towerAnim != null)
                {
                    AnimatorClipInfo[] clipInfos = this._towerAnim.GetCurrentAnimatorClipInfo(0);
                    for (int i = 0; i < clipInfos.Length; i++)
                    {
                        if (clipInfos[i].clip != null)
                        {
                            string clipName = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(clipInfos[i].clip.name);
                            this._towerState = (global::TowerState)Enum.Parse(typeof(global::TowerState), clipName);
                        }
                    }
                }
                return this._towerState;
            }
        }

        public override bool IsLocal
        {
            get
            {
                // When observing, the first role in the fight model's cube role list counts as
                // local, so the spectated player's side is drawn as the local one.
                if (BattleManager.battleType == BattleType.Observer)
                {
                    FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                    FightModel model = present.GetModel();
                    return this._pbRole.user_id == model.RubikCube.role_list[0].user_id;
                }
                UserPresent userPresent = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
                UserModel userModel = userPresent.GetModel();
                // A role whose user id is 0 counts as local whoever is logged in; any other id
                // must match the current user's id.
                if (this._pbRole.user_id == 0)
                {
                    return true;
                }
                return this._pbRole.user_id == userModel.userInfo.id;
            }
        }

        public Player(protobuf.pbRole role) : base()
        {
            // Each battle type maps to its battle class, and Default and Dungeon both use
            // RubikBattle. _battle.TM is read right after, so construction needs a current battle
            // of one of these types.
            if (BattleManager.battleType == BattleType.Default)
            {
                this._battle = BattleManager.Instance.CurrentBattle as RubikBattle;
            }
            if (BattleManager.battleType == BattleType.Guide)
            {
                this._battle = BattleManager.Instance.CurrentBattle as GuideBattle;
            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                this._battle = BattleManager.Instance.CurrentBattle as ObserverBattle;
            }
            else if (BattleManager.battleType == BattleType.Pve)
            {
                this._battle = BattleManager.Instance.CurrentBattle as PveBattle;
            }
            else if (BattleManager.battleType == BattleType.Dungeon)
            {
                this._battle = BattleManager.Instance.CurrentBattle as RubikBattle;
            }
            else if (BattleManager.battleType == BattleType.Test)
            {
                this._battle = BattleManager.Instance.CurrentBattle as TestBattle;
            }
            base._pbRole = role;
            // Stage changes drive the turn-start glow and the end-of-turn sleep in
            // OnTurnStageChange; without a TM the player never reacts to stages.
            if (this._battle.TM != null)
            {
                this._battle.TM.OnStageChange += new Action<GameStage>(this.OnTurnStageChange);
            }
            // The network view id is the user id, or 0 when the role has none; Move and StartMove
            // use it to key the walk effect and the bubble update.
            base.NetViewId = base._pbRole.user_id.GetValueOrDefault();
            // All model and tower creation below depends on the player id having a config row.
            // Without one, the model and tower are left unset.
            if (Data.Players.TryGetValue(role.player_id.GetValueOrDefault(), out this._table))
            {
                string str;
                config_player_skin skin = null;
                // An explicit skin from the role wins; otherwise the player's default skin from
                // its config row supplies the model.
                if (Data.Player_skins.TryGetValue(role.player_skin.GetValueOrDefault(), out skin))
                {
                    str = skin.model;
                }
                else
                {
                    str = Data.Player_skins[Data.Players[role.player_id.GetValueOrDefault()].skin].model;
                }
                base._model = ResourceManager.Instance.LoadGameObject(str);
                // Mount attachments are read only when an explicit skin was found, never for the
                // default skin fallback.
                if ((skin != null) && !string.IsNullOrEmpty(skin.mount))
                {
                    Dictionary<string, object> dictionary = fastJSON.JSON.Parse(skin.mount) as Dictionary<string, object>;
                    if (dictionary.ContainsKey("appear"))
                    {
                        // Each appear entry is a pair of a child path under the model and a prefab
                        // path. The prefab is parented to that child, keeping its local transform,
                        // and moved to the model's layer.
                        List<object> list = dictionary["appear"] as List<object>;
                        for (int i = 0; i < list.Count; i++)
                        {
                            List<object> list2 = list[i] as List<object>;
                            Transform transform = base._model.transform.Find(list2[0].ToString());
                            GameObject parent = ResourceManager.Instance.LoadGameObject(list2[1].ToString());
                            parent.transform.SetParent(transform.transform, false);
                            GameUtil.changeGOLayer(parent, base._model.layer);
                        }
                    }
                }
                GoUtils.SetLayer(base._model, 13);
                this._anim = base._model.GetComponentInChildren<Animator>();
                this._modelRender = base._model.GetComponentInChildren<Renderer>();
                // The hero stays inactive until ActorAppear or ShowModel activates it.
                base._model.gameObject.SetActive(false);
                config_tower table = null;
                if (Data.Towers.TryGetValue(role.tower_id.GetValueOrDefault(), out table))
                {
                    base._tower = ResourceManager.Instance.LoadGameObject(table.tower);
                    // The tower object is named after its tower id; ShowModel, ShowFailed and
                    // HidePlayer parse this name back to find the tower config.
                    base._tower.name = role.tower_id.ToString() + string.Empty;
                    Tower tower = base._tower.AddComponent<Tower>();
                    tower.Init(role.tower_id.Value, this);
                    this._towerAnim = base._tower.GetComponentInChildren<Animator>();
                    // Tower renderers start disabled so the tower is invisible until
                    // SetTowerState(Appear) or ShowModel enables them.
                    Renderer[] componentsInChildren = base._tower.GetComponentsInChildren<Renderer>();
                    for (int j = 0; j < componentsInChildren.Length; j++)
                    {
                        componentsInChildren[j].enabled = false;
                    }
                }
                if (this.IsLocal)
                {
                    base.Type = global::PlayerType.LocalPlayer;
                }
                else
                {
                    base.Type = global::PlayerType.OtherPlayer;
                }
                // Runs after the model exists so the buff markers under its buffer node reflect
                // the role's initial buff list.
                this.UpdateBufferShow();
            }
        }

        public void EnableTowerRecast(bool enable)
        {
            // Turns the tower's first MeshCollider in its children on or off; with no tower, or no
            // such collider, nothing changes.
            if (base._tower != null)
            {
                if (enable)
                {
                    MeshCollider componentInChildren = base._tower.GetComponentInChildren<MeshCollider>();
                    if (componentInChildren != null)
                    {
                        componentInChildren.enabled = true;
                    }
                }
                else
                {
                    MeshCollider collider2 = base._tower.GetComponentInChildren<MeshCollider>();
                    if (collider2 != null)
                    {
                        collider2.enabled = false;
                    }
                }
            }
        }

        public void ChangeRole(int roleid)
        {
            // Only swaps when the new role has a config row. The skin comes from the prefab
            // presenter's HeroSkin map keyed by role id, not from the role's own skin field.
            if (Data.Players.TryGetValue(roleid, out this._table))
            {
                string model = Data.Player_skins[PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab").HeroSkin[roleid]].model;
                GameObject obj2 = ResourceManager.Instance.LoadGameObject(model);
                // The new model takes the old model's position and rotation before the old one is
                // destroyed, so the hero does not jump on the board.
                obj2.transform.position = base._model.transform.position;
                obj2.transform.rotation = base._model.transform.rotation;
                GoUtils.SetLayer(obj2, 13);
                this._anim = obj2.GetComponentInChildren<Animator>();
                this._modelRender = obj2.GetComponentInChildren<Renderer>();
                UnityEngine.Object.Destroy(base._model);
                base._model = obj2;
                // Updating player_id keeps PlayerId, and lookups such as the walk sound, in step
                // with the new model.
                base._pbRole.player_id = new int?(roleid);
            }
        }

        public void ChangeTower(int towerid)
        {
            config_tower table = null;
            // An unknown tower id leaves the current tower in place. Otherwise the new tower takes
            // the old one's pose and parent, is named after its id for later parsing, and gets its
            // own Tower component.
            if (Data.Towers.TryGetValue(towerid, out table))
            {
                GameObject obj2 = ResourceManager.Instance.LoadGameObject(table.tower);
                obj2.transform.position = base._tower.transform.position;
                obj2.transform.rotation = base._tower.transform.rotation;
                obj2.transform.parent = base._tower.transform.parent;
                obj2.name = towerid.ToString() + string.Empty;
                Tower tower = obj2.AddComponent<Tower>();
                tower.Init(towerid, this);
                this._towerAnim = obj2.GetComponentInChildren<Animator>();
                // DestroyImmediate removes the old tower at once, so lookups later in this frame
                // do not find two towers.
                UnityEngine.Object.DestroyImmediate(base._tower);
                base._tower = obj2;
                base._pbRole.tower_id = new int?(towerid);
                // Only the local player's fight view is told about the change.
                if (this.IsLocal)
                {
                    FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                    FightView view = present.GetView("fight") as FightView;
                    if (view != null)
                    {
                        view.OnChangeTower();
                    }
                }
            }
        }

        public void InitHideOrShowBuffer(bool show = false)
        {
            // Does nothing unless show is true.
            if (show)
            {
                // Searches the whole hierarchy, including inactive objects and the model root
                // itself, for the first transform whose name contains buffer.
                Transform[] componentsInChildren = this.Model.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    if (componentsInChildren[i].name.Contains("buffer"))
                    {
                        // All children of the buffer node are hidden first so that only current
                        // buffs stay visible. For example, children named 101 and 102 with buff
                        // ids {102} leave only 102 shown.
                        foreach (Transform transform2 in componentsInChildren[i])
                        {
                            transform2.gameObject.SetActive(false);
                        }
                        foreach (Transform transform3 in componentsInChildren[i])
                        {
                            int num;
                            // Children whose names are not integers stay hidden; a numeric child
                            // is shown when any buff in the role's list has that id.
                            if (int.TryParse(transform3.name, out num))
                            {
                                for (int j = 0; j < base._pbRole.buff_list.Count; j++)
                                {
                                    if (base._pbRole.buff_list[j].id == num)
                                    {
                                        transform3.gameObject.SetActive(true);
                                        break;
                                    }
                                }
                            }
                        }
                        // Only the first buffer node found is processed.
                        return;
                    }
                }
            }
        }

        private void UpdateBufferShow()
        {
            Transform[] componentsInChildren = this.Model.GetComponentsInChildren<Transform>(true);
            if (componentsInChildren != null)
            {
                for (int j = 0; j < componentsInChildren.Length; j++)
                {
                    // Unlike InitHideOrShowBuffer, this only switches markers on and never hides
                    // ones already shown.
                    if (componentsInChildren[j].name.Contains("buffer"))
                    {
                        config_player_skin skin;
                        // The skin is resolved the same way as in the constructor: the role's
                        // explicit skin, else the player's default skin.
                        if (!Data.Player_skins.TryGetValue(base._pbRole.player_skin.GetValueOrDefault(), out skin))
                        {
                            // The player id uses .Value, unlike the other lookups, so a role with
                            // no player id throws here.
                            skin = Data.Player_skins[Data.Players[base._pbRole.player_id.Value].skin];
                        }
                        for (int i = 0; i < base._pbRole.buff_list.Count; i++)
                        {
                            // A buff gets a marker only if the skin lists its id in buf_skills;
                            // the child whose name equals the buff id is then activated.
                            if (skin.buf_skills.Contains(base._pbRole.buff_list[i].id.GetValueOrDefault()))
                            {
                                foreach (Transform transform in componentsInChildren[j])
                                {
                                    if (transform.gameObject.name == base._pbRole.buff_list[i].id.ToString())
                                    {
                                        transform.gameObject.SetActive(true);
                                        break;
                                    }
                                }
                            }
                        }
                        // Stops after the first buffer node, as InitHideOrShowBuffer does.
                        break;
                    }
                }
            }
        }

        public override void Init()
        {
            base.Init();
        }

        public void LoadThemeMaterial()
        {
            SkinnedMeshRenderer componentInChildren = this._model.GetComponentInChildren<SkinnedMeshRenderer>(true);
            // Renderer.materials hands back a copy of the array, so each branch assigns the array
            // back for the slot change to take effect.
            Material[] materials = componentInChildren.materials;
            config_player_skin skin = null;
            if (!Data.Player_skins.TryGetValue(base.RoleData.player_skin.GetValueOrDefault(), out skin))
            {
                skin = Data.Player_skins[Data.Players[base.RoleData.player_id.GetValueOrDefault()].skin];
            }
            // Only slot 0 is replaced. The local player uses skin material 1, a player on a left
            // layer uses material 0 and any other player uses material 2, so the skin must list at
            // least three materials.
            if (this.IsLocal)
            {
                Material material = ResourceManager.Instance.LoadMaterial(skin.materials[1], this._model);
                materials[0] = material;
                componentInChildren.materials = materials;
            }
            else if (RubikMgr.Instance.RubikInstance.IsLayerLeft(base._pbRole.square_id.GetValueOrDefault()))
            {
                Material material2 = ResourceManager.Instance.LoadMaterial(skin.materials[0], this._model);
                materials[0] = material2;
                componentInChildren.materials = materials;
            }
            else
            {
                Material material3 = ResourceManager.Instance.LoadMaterial(skin.materials[2], this._model);
                materials[0] = material3;
                componentInChildren.materials = materials;
            }
        }

        public void SetPath(Vector3[] path)
        {
            this._path = path;
        }

        public void SetState(ActorState state)
        {
            this._state = state;
            if (state == ActorState.Fail)
            {
                if (((BattleManager.battleType != BattleType.Default) && (BattleManager.battleType != BattleType.Dungeon)) && (BattleManager.battleType == BattleType.Guide))
                {
                    GuideFightPresent present = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
                    (present.GetView("guidefight") as GuideFightView).GetPlayerItem(base.RoleData.user_id);
                }
            }
            // Every state change restarts the hero animation; the clip name is the lowercased enum
            // name, such as Move_Left becoming move_left.
            this.PlayAnim();
        }


        private void PlayAnim()
        {
            if (this._anim != null)
            {
                this._anim.Play(this._state.ToString().ToLower());
            }
        }

        public void SetTowerState(TowerState state)
        {
            if (this.Tower != null)
            {
                this._towerState = state;
                // A role with a nonzero ban status is always shown asleep, whatever state was
                // requested.
                if ((base.RoleData.ban_status != null) && (base.RoleData.ban_status.Value != 0))
                {
                    this._towerState = TowerState.Sleep;
                }
                if (this._towerAnim != null)
                {
                    // The prepare sound is looked up through the current TowerId, so that tower
                    // must have a config row.
                    if (this._towerState == TowerState.Attack_prepare)
                    {
                        SoundMgr.Instance.PlaySoundEffect(Data.Towers[this.TowerId].prepare_attack_sound_id);
                    }
                    this._towerAnim.Play(this._towerState.ToString().ToLower());
                    // The shield reacts to the requested state, not the stored one, so a banned
                    // player's shield still follows Finish and Start.
                    if (state == TowerState.Finish)
                    {
                        if (this.Shield != null)
                        {
                            if (this.ShieldAni != null)
                            {
                                // Finish plays the shield's sleep clip forward from its start.
                                this.ShieldAni.SetFloat("speed", 1f);
                            }
                            if (this.ShieldAni != null)
                            {
                                this.ShieldAni.Play("sleep", 0, 0f);
                            }
                        }
                    }
                    else if ((state == TowerState.Start) && (this.Shield != null))
                    {
                        if (this.ShieldAni != null)
                        {
                            // Start plays the same sleep clip backwards from its end by setting
                            // the speed parameter to -1 and the normalized start time to 1,
                            // undoing the sleep pose.
                            this.ShieldAni.SetFloat("speed", -1f);
                        }
                        if (this.ShieldAni != null)
                        {
                            this.ShieldAni.Play("sleep", 0, 1f);
                        }
                    }
                }
                if (this.Tower != null)
                {
                    // Appear makes the tower visible at once and schedules ActorAppear 1.2 seconds
                    // later through a timer keyed by user id, so the hero shows up after the
                    // tower.
                    if (state == TowerState.Appear)
                    {
                        Renderer[] componentsInChildren = this.Tower.GetComponentsInChildren<Renderer>();
                        for (int i = 0; i < componentsInChildren.Length; i++)
                        {
                            componentsInChildren[i].enabled = true;
                        }
                        TimerItem timer = TimeManager.Instance.GetTimer("ActorAppear_" + this._pbRole.user_id);
                        timer.RegistCallBack(1.2f, 1, new Action<object>(this.ActorAppear), null, true);
                    }
                }
            }
        }

        public void Move(int step)
        {
            // A negative step, or a call while a walk is running, is ignored. A zero step still
            // registers the walk effect and then returns without moving.
            if (step >= 0 && !_isMoving)
            {
                CommandEffectMgr.Instance.ExecRegist(base.NetViewId + "Walk", EffectSource.Walk);
                if (step <= 0)
                {
                    return;
                }
                else
                {
                    walkEffect = CommandEffectMgr.Instance.GetCommandEffect(CommandEffType.Walk) as WalkCommandEffect;
                }
                // Each move restarts the step count and starts the animation cycle at Run.
                _stepNo = 0;
                var _s = ActorState.Run;
                _ms = _s;
                _stepToMove = step;
                // The start index is the path point equal to the model's position under Unity's
                // Vector3 equality, which tolerates tiny differences. If several points match, the
                // last one wins; if none does, _ind keeps its previous value.
                for (int i = 0; i < _path.Length; i++)
                {
                    if (_path[i] == base.Model.transform.position)
                    {
                        _startInd = i;
                        _ind = i;
                    }
                }
                // Only the first step is started here; later steps need CheckToMove after each
                // step finishes.
                this.StartMove();
            }
        }

        private void StartMove()
        {
            int num = _ind + 1;
            if (num > 7)
            {
                num = 0;
            }
            this.Move();
            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightView view = present.GetView("fight") as FightView;
            if (view != null)
            {
                view.UpdateBubble(new int?(base.NetViewId), (int)PropType.Walk);
            }
        }

        private void Move()
        {
            // A fresh sequence is created per step and stored so that MoveToEnd can kill the step
            // in progress.
            this._sequence = DOTween.Sequence();
            // The target is the next ring point, wrapping after 7; for example, _ind 7 targets
            // path[0].
            int num = _ind + 1;
            if (num > 7)
            {
                num = 0;
            }
            // The stored animation is played and the next one alternates. Four steps play Run,
            // Move_Left, Move_Right, Move_Left.
            this.SetState(this._ms);
            if (this._ms == ActorState.Move_Left)
            {
                this._ms = ActorState.Move_Right;
            }
            else
            {
                this._ms = ActorState.Move_Left;
            }
            SoundMgr.Instance.PlaySoundEffect(Data.Players[this.PlayerId].walk_sound_id);

            // The flag is set before the tween starts and cleared only by MoveToEnd,
            // OnMoveFinished or a turn start.
            _isMoving = true;
            // A linear tween to the next point runs for _actorMoveSpeed seconds, and its
            // completion calls OnStepFinished.
            this._sequence.Append(this.Model.transform.DOMove(this._path[num], this._actorMoveSpeed, false).SetEase(Ease.Linear).OnComplete(
                new TweenCallback(this.OnStepFinished)));

        }


        public void MoveToEnd()
        {
            // Killing without completion stops the current step's tween without running its
            // OnComplete, so OnStepFinished is not called for it.
            this._sequence.Kill(false);
            // All remaining steps are applied at once with the same wrap; for example, _ind 6 with
            // 3 steps left ends at 1.
            for (int i = 0; i < this._stepToMove; i++)
            {
                this._ind++;
                if (this._ind > 7)
                {
                    this._ind = 0;
                }
            }
            this._model.transform.position = this._path[this._ind];
            int index = this._ind + 1;
            if (index > 7)
            {
                index = 0;
            }
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayerAxis(this.SquareId);
            // The hero faces the following ring point, using the layer's axis as up so it stays
            // upright on its cube face.
            this._model.transform.LookAt(this._path[index], layerAxis);
            if (walkEffect != null)
            {
                // The walk effect is flushed and dropped so a later move starts with a fresh one.
                walkEffect.HandleAndClear();
                walkEffect = null;
            }

            _isMoving = false;
            this.SetState(ActorState.Idle);
        }

        public void MoveDirect(int index)
        {
            // This table maps a direct index k to path index (8 - k) % 8, so direct indices run
            // around the ring opposite to walking order; for example, index 2 places the hero at
            // path[6].
            int[] numArray = new int[] { 0, 7, 6, 5, 4, 3, 2, 1 };
            this._model.transform.position = this._path[numArray[index]];
            // _ind stores the direct index itself, not the mapped path index.
            this._ind = index;
            // The facing target is direct index minus one, wrapping from 0 to 7. For index 2 that
            // is direct 1, which is path[7], the point a walk would reach next.
            int num2 = this._ind - 1;
            if (num2 < 0)
            {
                num2 = 7;
            }
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayerAxis(this.SquareId);
            this._model.transform.LookAt(this._path[numArray[num2]], layerAxis);
        }

        public Vector3 GetMoveDirectPos(int index)
        {
            int[] numArray = new int[] { 0, 7, 6, 5, 4, 3, 2, 1 };
            // Same mapping as MoveDirect, without moving anything.
            return this._path[numArray[index]];
        }

        public Vector3 GetMoveDirectNextPos(int index)
        {
            int[] numArray = new int[] { 0, 7, 6, 5, 4, 3, 2, 1 };
            // Returns the point after index in walking order: index 0 wraps to 7, which maps to
            // path[1].
            index--;
            if (index < 0)
            {
                index = 7;
            }
            return this._path[numArray[index]];
        }

        public Vector3[] GetMoveDirectPos(int[] index)
        {
            int[] numArray = new int[] { 0, 7, 6, 5, 4, 3, 2, 1 };
            Vector3[] vectorArray = new Vector3[index.Length];
            // Each entry of index is mapped separately, so the result has one position per given
            // index, in the same order.
            for (int i = 0; i < vectorArray.Length; i++)
            {
                vectorArray[i] = this._path[numArray[index[i]]];
            }
            return vectorArray;
        }

        public int[] GetDestinationPath(int index)
        {
            List<int> list = new List<int>();
            int i = this.FaceId;
            // Counts down from the current face id, wrapping below 0 to 7, and lists every value
            // until index is reached, which is added last. FaceId 2 and index 6 give 2, 1, 0, 7,
            // 6; equal values give just the index. The countdown only visits 0..7, so index must
            // lie in that range.
            while (i != index)
            {
                list.Add(i);
                i--;
                if (i < 0)
                {
                    i = 7;
                }
            }
            list.Add(index);
            return list.ToArray();
        }

        public void ShowModel()
        {
            
            // A living role shows its hero, its tower renderers and its buff markers. A role with
            // no hp value, or hp of 0 or less, is treated as dead.
            if ((base.RoleData.hp != null) && (base.RoleData.hp.Value > 0))
            {
                if (this._model != null)
                {
                    this._model.gameObject.SetActive(true);
                }
                Renderer[] componentsInChildren = this.Tower.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    componentsInChildren[i].enabled = true;
                }
                this.UpdateBufferShow();
            }
            else
            {
                this._model.gameObject.SetActive(false);
                if (this._model != null)
                {
                    this._model.SetActive(false);
                }
                this._tower.SetActive(false);
                // The death tower model is placed where the hidden tower stands and is parented to
                // the layer's center cube, so it moves with the cube.
                int result = 0;
                if (int.TryParse(this._tower.name, out result))
                {
                    config_tower table = null;
                    if (Data.Towers.TryGetValue(result, out table))
                    {
                        GameObject tower = ResourceManager.Instance.LoadGameObject(table.death_tower_model);
                        if (tower != null)
                        {
                            Cube centerCube = RubikMgr.Instance.RubikInstance.GetLayer(this.SquareId).CenterCube;
                            tower.transform.SetParent(centerCube._cubeMono.transform);
                            tower.transform.position = this._tower.transform.position;
                            tower.transform.rotation = this._tower.transform.rotation;
                            tower.transform.localScale = this._tower.transform.localScale;
                            GoUtils.SetLayer(tower, this._tower.layer);
                        }
                    }
                }
            }
            // A positive shield count with no shield yet spawns one. Its effect name is the first
            // entry of the shield prop's use_effect JSON, loaded from the effect folder and placed
            // at the tower.
            if ((base._pbRole.shield != null) && (base._pbRole.shield.Value > 0))
            {
                if (this.Shield == null)
                {
                    List<object> list = fastJSON.JSON.Parse(Data.Props[(int)PropType.Sheild].use_effect) as List<object>;
                    string str = list[0].ToString();
                    GameObject shield = ResourceManager.Instance.LoadGameObject("effect/" + str, str);
                    shield.transform.rotation = ChangeShield.GetObjectRotation(this);
                    shield.transform.position = this.Tower.transform.position;
                    this.Shield = shield;
                }
            }
        }

        private void ActorAppear(object o = null)
        {
            // The appear sequence runs only while the hero is inactive, so a repeated call does
            // not restart its Appear animation.
            if ((this._model != null) && !this._model.activeInHierarchy)
            {
                this._startDetect = false;
                this._model.SetActive(true);
                this.SetState(ActorState.Appear);
                this.InitHideOrShowBuffer(true);
            }
            // The portrait is updated even when the hero was already shown.
            this.ShowPhoto();
        }

        private void ShowPhoto()
        {
            // Only Default and Dungeon battles notify the fight view's player item; other battle
            // types do nothing here.
            if (BattleManager.battleType == BattleType.Default)
            {
                FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightView view = present.GetView("fight") as FightView;
                if (view != null)
                {
                    view.GetPlayerItem(base.RoleData.user_id).OnAppear();
                }
            }
            else if (BattleManager.battleType == BattleType.Dungeon)
            {
                FightPresent present2 = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightView view2 = present2.GetView("fight") as FightView;
                if (view2 != null)
                {
                    view2.GetPlayerItem(base.RoleData.user_id).OnAppear();
                }
            }
        }

        public override void Update(float delta)
        {
        }

        private void OnStepFinished()
        {
            // A step has finished: counters advance and _ind wraps after 7. Starting the next step
            // is left to CheckToMove.
            this._stepNo++;
            this._stepToMove--;
            this._ind++;
            if (this._ind > 7)
            {
                this._ind = 0;
            }
            int index = this._ind + 1;
            if (index > 7)
            {
                index = 0;
            }
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayerAxis(this.SquareId);
            // The hero faces the point after its new index, with the layer axis as up.
            this._model.transform.LookAt(this._path[index], layerAxis);
            if (base.RoleData.face_id != null)
            {
                // face_id advances with each step and wraps at 8, so 7 becomes 0. A role without a
                // face id is left unchanged.
                base.RoleData.face_id += 1;
                if (_pbRole.face_id.Value >= 8)
                    _pbRole.face_id = (int?)(_pbRole.face_id.Value % 8);
            }
                
            // The walk effect is told about each finished step; it was fetched in Move(int) for
            // any positive step.
            walkEffect.WalkStep();
        }

        public void CheckToMove()
        {
            // A dead role ends its walk at once even with steps left.
            if ((this._pbRole.hp != null) && (this._pbRole.hp.GetValueOrDefault() <= 0))
            {
                this.OnMoveFinished();
            }
            else if (this._stepToMove > 0)
            {
                this.StartMove();
            }
            else
            {
                this.OnMoveFinished();
            }
        }

        private void OnMoveFinished()
        {
            // _isMoving is cleared for both living and dead roles; only a living role returns to
            // Idle.
            _isMoving = false;
            if ((this._pbRole.hp == null) || !(this._pbRole.hp.GetValueOrDefault() <= 0))
            {
                this.SetState(ActorState.Idle);
                // In Default, Dungeon, Guide and Pve battles, the local player reports the walk as
                // finished with the Ruminate prop, unless the stage is StagePrefinish or there is
                // no turn manager. Observer battles send nothing.
                if (BattleManager.battleType == BattleType.Default)
                {
                    if (((this._battle.TM != null) && (this._battle.TM.GameStage != GameStage.StagePrefinish)) && this.IsLocal)
                    {
                        FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, new object[] { (int)PropType.Ruminate });
                    }
                }
                else if (BattleManager.battleType == BattleType.Dungeon)
                {
                    if (((this._battle.TM != null) && (this._battle.TM.GameStage != GameStage.StagePrefinish)) && this.IsLocal)
                    {
                        FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, new object[] { (int)PropType.Ruminate });
                    }
                }
                else if (BattleManager.battleType == BattleType.Guide)
                {
                    if (((this._battle.TM != null) && (this._battle.TM.GameStage != GameStage.StagePrefinish)) && this.IsLocal)
                    {
                        FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, new object[] { (int)PropType.Ruminate });
                    }
                }
                else if (BattleManager.battleType == BattleType.Pve)
                {
                    if (((this._battle.TM != null) && (this._battle.TM.GameStage != GameStage.StagePrefinish)) && this.IsLocal)
                    {
                        FightCmdMgr.Instance.ExecuteCommand(FightCommand.OnSendItemOver, new object[] { (int)PropType.Ruminate });
                    }
                }
                else if (BattleManager.battleType == BattleType.Observer)
                {
                }
            }
        }

        public int JudgePlayer()
        {
            // Judges from the final cube state. It returns 0 when this player is alive and the
            // only survivor, 2 when alive alongside others, and 1 when dead or without hp.
            int num = -1;
            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel model = present.GetModel();
            protobuf.pbRole role = null;
            int num2 = 0;
            // One pass finds this player's role and counts living roles; for example, three roles
            // with only this one alive give a count of 1 and a result of 0.
            for (int i = 0; i < model.FinalRubkCube.role_list.Count; i++)
            {
                if (model.FinalRubkCube.role_list[i].user_id == base.RoleData.user_id)
                {
                    role = model.FinalRubkCube.role_list[i];
                }
                if ((model.FinalRubkCube.role_list[i].hp != null) && (model.FinalRubkCube.role_list[i].hp.GetValueOrDefault() > 0))
                {
                    num2++;
                }
            }
            // This player's user id must appear in the final role list, since the result is read
            // from that entry.
            if ((role.hp != null) && (role.hp.GetValueOrDefault() > 0))
            {
                if (num2 == 1)
                {
                    num = 0;
                }
                else
                {
                    num = 2;
                }
            }
            else
            {
                num = 1;
            }
            return num;
        }

        public void ShowWin()
        {
            // Only the local player spawns the victory fireworks; every player plays the Win
            // animation.
            if (this.IsLocal)
            {
                ResourceManager.Instance.LoadGameObject("effect/vfx_fight_victory_fireworks");
            }
            this.SetState(ActorState.Win);
        }

        public void ShowFailed()
        {
            // The shield is hidden even when the tower is already inactive.
            if (this._shield != null)
            {
                this._shield.SetActive(false);
            }
            // Only an active tower whose name parses to a known tower id gets the death material
            // and the Fail states.
            if (this._tower.activeInHierarchy)
            {
                int result = 0;
                config_tower table = null;
                if (int.TryParse(this._tower.name, out result))
                {
                    if (Data.Towers.TryGetValue(result, out table))
                    {
                        SkinnedMeshRenderer componentInChildren = this.Tower.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (componentInChildren != null)
                        {
                            // Every material slot of the tower's first skinned mesh is replaced by
                            // the tower's death material, if that material loads.
                            Material[] materials = componentInChildren.materials;
                            Material material = ResourceManager.Instance.LoadMaterial(table.materials_death, this.Tower);
                            if (material != null)
                            {
                                for (int i = 0; i < materials.Length; i++)
                                {
                                    materials[i] = material;
                                }
                                componentInChildren.materials = materials;
                            }
                        }
                        // Tower and hero both switch to Fail; a banned role's tower still shows
                        // Sleep because SetTowerState forces it.
                        this.SetTowerState(TowerState.Fail);
                        this.SetState(ActorState.Fail);
                    }
                }
            }
        }

        /// <summary>
        /// 角色阵亡
        /// </summary>
        public void HidePlayer()
        {
            // Runs only for an active tower whose name parses to a known tower config, which the
            // delayed callback captures.
            if (this._tower.activeInHierarchy)
            {
                int result = 0;
                config_tower table = null;
                if (int.TryParse(this._tower.name, out result))
                {
                    if (Data.Towers.TryGetValue(result, out table))
                    {
                        
                        // Nothing changes until a one-second interval has passed. Then the tower
                        // is hidden, the death model and fail effect are placed at the tower, the
                        // player's disappear effect is placed at the hero and the hero is hidden.
                        Sequence sequence = DOTween.Sequence();
                        sequence.AppendInterval(1f);
                        sequence.AppendCallback(() =>
                        {
                            // A fight left within the second (its result's quit) has destroyed the cube.
                            if (RubikMgr.Instance.RubikInstance == null)
                            {
                                return;
                            }
                            _tower.SetActive(false);
                            GameObject tower = ResourceManager.Instance.LoadGameObject(table.death_tower_model);
                            if (tower != null)
                            {
                                Cube centerCube = RubikMgr.Instance.RubikInstance.GetLayer(this.SquareId).CenterCube;
                                tower.transform.SetParent(centerCube._cubeMono.transform);
                                tower.transform.position = this._tower.transform.position;
                                tower.transform.rotation = this._tower.transform.rotation;
                                tower.transform.localScale = this._tower.transform.localScale;
                                GoUtils.SetLayer(tower, this._tower.layer);
                            }

                            GameObject phys_effect = ResourceManager.Instance.LoadGameObject("effect/vfx_tower_fail");
                            if (phys_effect != null)
                            {
                                phys_effect.transform.position = _tower.transform.position;
                                phys_effect.transform.rotation = _tower.transform.rotation;
                            }
                            // The death model is kept so that PlayerReset can remove it.
                            player_dead = tower;
                            phys_effect = ResourceManager.Instance.LoadGameObject(_table.disappear_eff);
                            if (phys_effect != null)
                            {
                                phys_effect.transform.position = _model.transform.position;
                                phys_effect.transform.rotation = _model.transform.rotation;
                            }
                            _model.SetActive(false);
                        });                  
                    }
                }
            }
        }

        public void PlayerReset()
        {
            Model.SetActive(true);
            this.Tower.SetActive(true);
            // Reactivates the hero and tower and destroys the death model HidePlayer left behind,
            // if there is one.
            if (player_dead != null)
            {
                UnityEngine.Object.Destroy(player_dead);
            }
        }

        private void OnTurnStageChange(GameStage gameStage)
        {
            switch (gameStage)
            {
                case GameStage.Prepare:
                    {
                        break;
                    }
                case GameStage.NewTurn:
                    {
                        break;
                    }
                case GameStage.EventJudge:
                    {
                        break;
                    }
                // At the start of this player's stage, the hero and tower play Start and the rim
                // strength pulses between 0.5 and 1.2, one second each way, looping without end.
                // Shaders without the property get no pulse.
                case GameStage.StageStart:
                    // Turn ownership comes from the turn manager, keyed by this role's user id.
                    if (this._battle.TM.IsPlayerTurn(this._pbRole.user_id))
                    {
                        // A turn start clears _isMoving, so a walk cut off in the previous stage
                        // cannot block Move.
                        this._isMoving = false;
                        this.SetState(ActorState.Start);
                        this.SetTowerState(TowerState.Start);
                        if (this._modelRender.material.HasProperty("_RimStrenth"))
                        {
                            this._tween = DOTween.To(() => this._rimPower, x =>
                            {
                                this._rimPower = x;
                                this._modelRender.material.SetFloat("_RimStrenth", this._rimPower);
                            }, 1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
                        }
                    }
                    else if (this._tween != null)
                    {
                        // When another player's stage starts, the running pulse is killed and the
                        // rim strength is reset to its 0.5 baseline.
                        this._tween.Kill(false);
                        this._rimPower = 0.5f;
                        this._modelRender.material.SetFloat("_RimStrenth", this._rimPower);
                    }
                    break;
                case GameStage.StagePrefinish:
                    break;
                case GameStage.StageEnd:
                    // At the end of this player's stage, the hero sleeps and the tower plays
                    // Finish, which also puts the shield to sleep.
                    if (this._battle.TM.IsPlayerTurn(this._pbRole.user_id))
                    {
                        this.SetState(ActorState.Sleep);
                        this.SetTowerState(TowerState.Finish);
                    }
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;
            }
        }

        public override void OnDestroy()
        {
            // After the base cleanup, the hero and tower objects this player created are
            // destroyed.
            base.OnDestroy();
            if (this._model != null)
            {
                UnityEngine.Object.Destroy(this._model);
            }
            if (this._tower != null)
            {
                UnityEngine.Object.Destroy(this._tower);
            }
        }

        public Player GetStandFacePlayer()
        {
            // Returns the player standing on the layer this player's tower faces, as looked up by
            // the cube instance.
            return RubikMgr.Instance.RubikInstance.GetPlayerInLayer(this.TowerToward);
        }
    }
}
