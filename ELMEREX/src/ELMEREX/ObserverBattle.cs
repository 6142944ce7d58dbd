/*
 * Runs a spectated fight. Init clears earlier players and scene objects, then builds a five-state
 * FSM. It starts the FSM in "Preload" for a normal entry or "FastInit" for an inserted entry.
 * OnResLoaded adds a reward camera and raises the flag that IsResourceLoaded reports. Each Update
 * steps the running FSM and then every player. Cube taps are throttled and turned into fight
 * commands for the selected prop. OnDestroy tears down players, scene objects, the FSM, the fight
 * model, the views, the network fight, the cube and the transition, in that order, and finally
 * clears BattleManager's current battle.
 */
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    public class ObserverBattle : BattleBase
    {
        bool _isDestroy;
        public UnityEngine.UI.Image TransitionMask;

        bool _isResLoaded;

        FightModel _model;
        public Camera BgCamera;
        private float lastSelectCubeTime = 0f;


        public bool IsDestroy { get { return _isDestroy; } }

        /// <summary>
        /// Reads the item chosen in the view. View must be an ObserverFightView: otherwise the `as`
        /// cast yields null and the property access throws.
        /// </summary>
        private PropType SelectedPropId
        {
            get
            {
                var view = (this.View as ObserverFightView);
                return (PropType)(view.SelectItemId);
            }
        }

        public ObserverBattle()
          : base()
        {
        }

        public override void Init()
        {
            _isResLoaded = false;
            SceneElements.Clear();
            _allPlayers.Clear();

            FsmState<BattleBase>[] states = new FsmState<BattleBase>[] 
            { 
                new PreloadState(),
                new TransitionState(),
                new PrepareState(), 
                new FinishState(),
                new FastInitState()
            };
            _fsm = FsmManager.Instance.CreateFsm<BattleBase>("ObserverBattle", this, states);
            var fp = PresenterMgr.Instance.GetPresenter(FormType.Fight) as FightPresent;
            // An enter mode other than Normal or Insert leaves the FSM created but not started.
            if (fp.FightEnterMode == EnterMode.Normal)
            {
                _fsm.Start("Preload");
            }
            if (fp.FightEnterMode == EnterMode.Insert)
            {
                _fsm.Start("FastInit");
            }
        }

        public override void OnResLoaded()
        {
            _fsm.Owner.CubeCamera = SceneAnims.Instance.CubeCamera;
            // The clone copies the cube camera's components. It is parented with identity local
            // transform so it moves with the original. It renders only layer 23, and with depth 4
            // it draws after cameras of lower depth.
            Camera camera = GameObject.Instantiate(SceneAnims.Instance.CubeCamera);
            camera.transform.SetParent(SceneAnims.Instance.CubeCamera.transform, false);
            camera.transform.localPosition = Vector3.zero;
            camera.transform.localEulerAngles = Vector3.zero;
            camera.transform.localScale = Vector3.one;
            camera.cullingMask = 1 << 23;
            camera.depth = 4;
            camera.name = "RewardCamera";
            var viewO = camera.GetComponent<ViewOritentation>();
            viewO.SetPosition = false;
            // The copied Animator is removed so the clone does not play the original camera's
            // animation on its own.
            var ani = camera.GetComponent<Animator>();
            if (ani != null)
            {
                Object.Destroy(ani);
            }
            _isResLoaded = true;
        }
        public override bool IsResourceLoaded()
        {
            return _isResLoaded;
        }
        /// <summary>
        /// Returns false when there is no local player.
        /// </summary>
        public override bool IsLocal(int? uid)
        {
            if (_localPlayer != null && _localPlayer.RoleData.user_id == uid)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns a message key describing why rotation is blocked, or an empty string when it is
        /// allowed. Checks run in order: wrong prop gives "fight_1", local player moving gives
        /// "fight_3", and none of the rotation item left gives "fight_4". From the second check on,
        /// _localPlayer must be set.
        /// </summary>
        public override string IsRotationAwailable()
        {
            string ret = string.Empty;

            if (SelectedPropId != PropType.Rotation)
            {
                ret = "fight_1";
                return ret;
            }

            if (_localPlayer.IsMoving)
            {
                ret = "fight_3";
                return ret;
            }
            const int ROTATE_PROP_ID = 100004;

            bool isEnough = IsPropEnough(ROTATE_PROP_ID);
            if (!isEnough)
            {
                ret = "fight_4";
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// The first goods entry whose key matches decides the result: stock above zero means true.
        /// A missing key gives false, and a null key is compared as 0.
        /// </summary>
        private bool IsPropEnough(int id)
        {
            bool ret = false;
            for (var i = 0; i < _localPlayer.RoleData.goods_list.Count; i++)
            {
                var data = _localPlayer.RoleData.goods_list[i];
                if (data.key.GetValueOrDefault() == id)
                {
                    return data.value > 0;
                }
            }

            return ret;
        }

        public override void OnDestroy()
        {
            _isDestroy = true;

            // Players are destroyed and the list is cleared, so a second OnDestroy finds nothing
            // left to destroy.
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

            // Dropping the model's cube and results keeps the next fight from seeing stale data
            // after the views close.
            FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>(FormType.Fight);
            var model = fp.GetModel();
            model.RubikCube = null;
            model.ResultList = null;
            fp.CloseAllView();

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
        }
        public override int GetPlayerAlive()
        {
            int ret = 0;
            foreach (var item in _allPlayers)
            {
                // Counts only players whose hp is above zero. An empty player list gives 0.
                if (item.RoleData.hp > 0)
                {
                    ++ret;
                }
            }
            return ret;
        }
        public override void Update(float delta)
        {
            // The FSM steps before the players each frame, so state changes apply before players
            // update.
            if (_fsm != null && _fsm.IsRunning)
            {
                _fsm.Update(delta);
            }
            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].Update(delta);
            }
        }

        public override void OnSelectedCube(GameObject cube)
        {
            // Taps within 0.15 s of the last accepted tap are ignored. For example, taps at 1.00 s
            // and 1.10 s give one command. Real time is used, so Time.timeScale does not affect
            // this.
            if (Time.realtimeSinceStartup - lastSelectCubeTime < 0.15f)
            { return; }
            lastSelectCubeTime = Time.realtimeSinceStartup;

            switch (SelectedPropId)
            {
                case PropType.Attack:
                    FightCmdMgr.Instance.ExecuteCommand(CommandType.Attack, cube);
                    break;
                case PropType.Sheild:
                    FightCmdMgr.Instance.ExecuteCommand(CommandType.Def, cube);
                    break;
                case PropType.Heal:
                    FightCmdMgr.Instance.ExecuteCommand(CommandType.Heal, cube);
                    break;
                // Rotation, Random, Energy and None issue no command here.
                case PropType.Rotation:
                    break;
                case PropType.Random:
                    break;
                case PropType.Energy:
                    break;
                case PropType.None:
                    break;
            }
        }

        public override void OpenView()
        {
            var curPresenter = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>(FormType.ObserverFight);
            curPresenter.OpenView(FormName.ObserverFight);
        }
    }
}
