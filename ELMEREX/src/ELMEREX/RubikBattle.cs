/*
 * Drives a networked cube battle. Init builds a five-state machine and starts it at "Preload" for
 * a normal entry or "FastInit" for an insert entry, taking the mode from the fight presenter.
 * OnResLoaded wires the cube camera and a reward camera, creates input and turns on a Trusteeship
 * over the turn manager. Each frame, Update runs the base class, the machine, the players and the
 * trusteeship, with any left click resetting the trusteeship first. Cube clicks are debounced and
 * only attacks become commands. OnDestroy tears the battle down and finally releases unused
 * assets.
 */
using UnityEngine;
using protobuf;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ELMEREX
{
    public partial class RubikBattle : BattleBase
    {
        bool _isDestroy;

        public Image TransitionMask;

        bool _isResLoaded;

        FightModel _model;

        public Camera BgCamera;

        public bool IsDestroy { get { return _isDestroy; } }
        /// <summary>
        /// Reads the fight view's selected item; throws when View is not a FightView.
        /// </summary>
        private PropType SelectedPropId
        {
            get
            {
                var fightView = View as FightView;
                return (PropType)fightView.SelectItemId;
            }
        }
        float lastSelectCubeTime;
        /// <summary>
        /// Created in OnResLoaded, so it stays null until resources are loaded; Update checks for
        /// that.
        /// </summary>
        public Trusteeship GameTrusteeship;

        public override void Init()
        {
            _isResLoaded = false;
            SceneElements.Clear();
            _allPlayers.Clear();

            FsmState<BattleBase>[] allState = new FsmState<BattleBase>[]
            {
                new PreloadState(),
                new TransitionState(),
                new PrepareState(),
                new FinishState(),
                new FastInitState(),
            };

            _fsm = FsmManager.Instance.CreateFsm("RubikBattle", this, allState);
            var presenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            // An enter mode other than Normal or Insert starts no state.
            if (presenter.FightEnterMode == EnterMode.Normal)
                _fsm.Start("Preload");

            if (presenter.FightEnterMode == EnterMode.Insert)
                _fsm.Start("FastInit");
        }

        public override void OnResLoaded()
        {
            _fsm.Owner.CubeCamera = SceneAnims.Instance.CubeCamera;
            //复制一个奖励镜头
            Camera cam = GameObject.Instantiate(SceneAnims.Instance.CubeCamera);
            cam.transform.SetParent(SceneAnims.Instance.CubeCamera.transform, false);
            cam.transform.localPosition = Vector3.zero;
            cam.transform.localEulerAngles = Vector3.zero;
            cam.transform.localScale = Vector3.one;
            cam.cullingMask = 1 << 23;
            cam.depth = 4;
            cam.name = "RewardCamera";

            ViewOritentation vo = cam.GetComponent<ViewOritentation>();
            vo.SetPosition = false;

            Animator anim = cam.GetComponent<Animator>();
            if (anim != null)
                GameObject.Destroy(anim);

            // Input on the cube camera, restricted to layer 13.
            InputMgr.Instance.CreateInput(CubeCamera, this, 1 << 13);
            _isResLoaded = true;

            // The trusteeship gets the battle and the turn manager cast to TurnManager, so TM must
            // be of that type here.
            GameTrusteeship = new Trusteeship(this, (TurnManager)TM);
            GameTrusteeship.Enable = true;
        }

        public override bool IsResourceLoaded()
        {
            return _isResLoaded;
        }

        public override bool IsLocal(int? uid)
        {
            if (_localPlayer != null)
            {
                if (this._localPlayer.RoleData.user_id == uid)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An empty string means a rotation may go ahead. Otherwise it returns the key of the first
        /// failing check, tested in the order: prop selected, player moving, item count.
        /// </summary>
        public override string IsRotationAwailable()
        {

            string msg = string.Empty;
            if (SelectedPropId != PropType.Rotation)
            {
                msg = "fight_1";
                return msg;
            }

            if (_localPlayer.IsMoving)
            {
                msg = "fight_3";
                return msg;
            }

            int itemid = (int)PropType.Rotation;
            if (!IsPropEnough(itemid))
            {
                msg = "fight_4";
                return msg;
            }

            return msg;

        }
        /// <summary>
        /// Looks only at the first entry with the given key; false when none matches or its value
        /// is 0 or less.
        /// </summary>
        bool IsPropEnough(int id)
        {
            bool result = false;
            for (int i = 0; i < _localPlayer.RoleData.goods_list.Count; i++)
            {
                var prop = _localPlayer.RoleData.goods_list[i];
                if (prop.key == id)
                {
                    return prop.value > 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Base cleanup runs first. Input is cleared before the state machine is destroyed, and
        /// unused assets are released only after CurrentBattle is null.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            _isDestroy = true;
            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].OnDestroy();
            }
            _allPlayers.Clear();

            for (int i = 0; i < SceneElements.Count; i++)
            {
                GameObject.Destroy(SceneElements[i]);
            }
            SceneElements.Clear();
            InputMgr.Instance.Clear();
            if (_fsm != null)
            {
                FsmManager.Instance.DestroyFsm(_fsm);
            }
            var presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            var model = presenter.GetModel();

            model.RubikCube = null;
            model.ResultList = null;
            presenter.CloseAllView();
            GameNetManager.instance.ExitFight(true);
            if (RubikMgr.Instance != null)
            {
                RubikMgr.Instance.DestroyRubik();
            }
            if (GameTransition.Instance != null)
            {
                GameTransition.Instance.OnDestroy();
            }

            BattleManager.Instance.CurrentBattle = null;
            ResourceManager.Instance.ReleaseUnUseAsset();
        }

        /// <summary>
        /// Counts over GetAllPlayers rather than the raw list; players with hp above 0 count as
        /// alive.
        /// </summary>
        public override int GetPlayerAlive()
        {
            List<Player> allPlayer = GetAllPlayers();
            int alive = 0;
            foreach (var p in allPlayer)
            {
                if (p.RoleData.hp > 0)
                {
                    alive++;
                }
            }
            return alive;
        }
        public override void Update(float delta)
        {
            base.Update(delta);
            // A left click this frame resets the trusteeship before it updates below.
            if (Input.GetMouseButtonDown(0) && GameTrusteeship != null)
            {
                GameTrusteeship.Reset();
            }

            if (_fsm != null && _fsm.IsRunning)
            {
                _fsm.Update(delta);
            }

            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].Update(delta);
            }

            // Updated last, after the machine and the players for this frame.
            if (GameTrusteeship != null)
                GameTrusteeship.Update(delta);
        }

        public override void OnSelectedCube(GameObject cube)
        {
            // A 0.15 s real-time debounce; only accepted clicks update the timestamp.
            if (Time.realtimeSinceStartup - lastSelectCubeTime < 0.15f)
                return;

            lastSelectCubeTime = Time.realtimeSinceStartup;
            // Only Attack issues a command here; every other prop is ignored.
            switch (SelectedPropId)
            {
                case PropType.Attack:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Attack, cube);
                    break;
                case PropType.Sheild:
                    break;
                case PropType.Heal:
                    break;
                case PropType.Rotation:
                    break;
                case PropType.Random:
                    break;
                case PropType.Energy:
                    break;
                case PropType.None:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens only the fight view.
        /// </summary>
        public override void OpenView()
        {
            var fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            fightPresent.OpenView("fight");
        }

    }
}
