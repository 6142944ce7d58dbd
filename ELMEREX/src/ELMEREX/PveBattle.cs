/*
 * Drives a single-player battle on the cube. Init clears the scene lists and starts a three-state
 * machine at "Preload", and Update steps that machine, every player, the trigger manager and then
 * the base class each frame. Once resources are in, OnResLoaded wires the cube camera, adds a
 * reward camera, creates input and pushes a locally built NewTurn stage into the fight model. Cube
 * clicks are debounced and turned into fight commands according to the item chosen in the fight
 * view. OnDestroy tears down players, scene objects, the machine, the fight model, network, cube
 * and input in turn.
 */
using UnityEngine;
using protobuf;
using UnityEngine.UI;

namespace ELMEREX
{
    public partial class PveBattle : BattleBase
    {
        bool _isDestroy;

        public Image TransitionMask;

        bool _isResLoaded;

        FightModel _model;

        public Camera BgCamera;

        public bool IsDestroy { get { return _isDestroy; } }
        /// <summary>
        /// The fight view's selected item read as a PropType. View must be a FightView; otherwise
        /// the as-cast gives null and the read throws.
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

        public override void Init()
        {
            _isResLoaded = false;
            SceneElements.Clear();
            _allPlayers.Clear();

            FsmState<BattleBase>[] allState = new FsmState<BattleBase>[]
            {
                new PvePreload(),
                new PvePrepare(),
                new PveFinish(),
            };

            _fsm = FsmManager.Instance.CreateFsm("PveBattle", this, allState);
            _fsm.Start("Preload");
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

            // The copied Animator is removed so that only the parent's motion moves the clone.
            Animator anim = cam.GetComponent<Animator>();
            if (anim != null)
                GameObject.Destroy(anim);

            _isResLoaded = true;

            // Input is built on the cube camera and limited to layer 13 by the mask 1 << 13.
            InputMgr.Instance.CreateInput(CubeCamera, this, 1 << 13);

            // A cube record set to the NewTurn stage is built locally and fed to the fight model
            // as if it were a server update; TM.OnChange then makes the turn manager act on it.
            var rubikInfo = new pbRubikCube();
            rubikInfo.game_stage = (int)GameStage.NewTurn;

            var presenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            presenter.GetModel().S2C_FightUpdate(rubikInfo);
            TM.OnChange();

            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].SetState(ActorState.Appear);
                _allPlayers[i].SetTowerState(TowerState.Appear);
            }

            // Set only after players are told to appear, marking the battle ready to the battle
            // manager.
            BattleManager.Instance.battleReady = true;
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
        /// Returns an empty string when a rotation may start, else the key of the first failed
        /// check. The keys are fight_1 when a prop other than Rotation is selected, fight_3 while
        /// the local player moves, and fight_4 when no Rotation item is left. Unlike IsLocal, this
        /// needs _localPlayer to be set.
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
        /// True only when the first goods entry with this key has a value above 0; a missing entry,
        /// or a null key or value, gives false.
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
        /// Triggers are cleared and the destroyed flag set before players and scene objects go.
        /// CurrentBattle is cleared last, after the fight model's cube and results are nulled,
        /// views are closed and the fight is exited on the network.
        /// </summary>
        public override void OnDestroy()
        {
            TriggerMgr.Instance.Clear();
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

            InputMgr.Instance.Clear();
            BattleManager.Instance.CurrentBattle = null;
        }

        /// <summary>
        /// Counts players whose role hp is above 0; an empty list gives 0.
        /// </summary>
        public override int GetPlayerAlive()
        {
            int alive = 0;
            foreach (var p in _allPlayers)
            {
                if (p.RoleData.hp > 0)
                {
                    alive++;
                }
            }
            return alive;
        }
        /// <summary>
        /// Order each frame: the state machine (only while running), then players, then triggers,
        /// then the base class.
        /// </summary>
        public override void Update(float delta)
        {
            if (_fsm != null && _fsm.IsRunning)
            {
                _fsm.Update(delta);
            }

            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].Update(delta);
            }

            TriggerMgr.Instance.UpdateLogic(delta);
            base.Update(delta);
        }

        public override void OnSelectedCube(GameObject cube)
        {
            // Clicks within 0.15 s of real time after the last accepted one are dropped. For
            // example, after a click accepted at 10.00, one at 10.10 is ignored and one at 10.20
            // goes through. Ignored clicks do not move the timestamp.
            if (Time.realtimeSinceStartup - lastSelectCubeTime < 0.15f)
                return;

            lastSelectCubeTime = Time.realtimeSinceStartup;
            // Only Attack, Sheild and Heal send a command; the other props do nothing on a cube
            // click.
            switch (SelectedPropId)
            {
                case PropType.Attack:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Attack, cube);
                    break;
                case PropType.Sheild:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Sheild, cube);
                    break;
                case PropType.Heal:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Heal, cube);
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
        /// Opens both the fight view and the pve view.
        /// </summary>
        public override void OpenView()
        {
            var fightPresent = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            fightPresent.OpenView("fight");
            var pvePresent = PresenterMgr.Instance.GetPresenter<PvePresent>("pve");
            pvePresent.OpenView("pve");
        }
    }
}
