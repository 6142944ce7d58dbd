/*
 * Runs a single-player guided battle on top of BattleBase. Init registers a fixed table of allowed
 * cube rotations, keyed by guide step id, and starts a state machine in its preload state.
 * OnResLoaded wires up the cameras and guide input, and Update then ticks the state machine and
 * every player each frame. The current step from GuideManager decides which rotation, if any, is
 * accepted, and the prop id set by OnSelectedItem decides which fight command a cube tap sends.
 * OnDestroy tears down players, scene objects, effects, input, the state machine and the fight
 * model, then clears the current battle.
 */
namespace ELMEREX
{
    using UnityEngine;
    using System.Collections.Generic;
    public class GuideBattle : BattleBase
    {
        /// <summary>
        /// Set only by OnDestroy and exposed through IsDestroy, so callers can tell the battle has
        /// been torn down.
        /// </summary>
        private bool _isDestroy;
        private bool _isResLoaded;
        /// <summary>
        /// Fetched from the fight presenter on the first UpdatePreloadProgress call and reused
        /// after that.
        /// </summary>
        private FightModel _model;

        public Camera BgCamera;


        public List<GameObject> TowerEff;

        /// <summary>
        /// Real-time seconds of the last accepted cube selection, used to ignore taps that come
        /// within 0.15 seconds of it.
        /// </summary>
        private float _lastSelectCubeTime;

        /// <summary>
        /// Maps a guide step id to the single rotation that step allows; a step with no entry
        /// allows no rotation.
        /// </summary>
        private Dictionary<int, GuideRotateValid> _validRotation;

        /// <summary>
        /// -1 marks no prop selected; OnUnSelectedItem restores it.
        /// </summary>
        private int _selectedId = -1;

        public GuideBattle()
        {
            this._battleType = BattleType.Guide;
        }

        public bool IsDestroy { get { return _isDestroy; } }

        public PropType SelectedPropId
        {
            get
            {
                return (PropType)_selectedId;
            }
        }

        public override void Init()
        {
            _validRotation = new Dictionary<int, GuideRotateValid>();

            //装配

            GuideRotateValid temp = new GuideRotateValid();
            temp = new GuideRotateValid();
            // Ids must be distinct, because Dictionary.Add throws on a duplicate key and Init
            // would fail there.
            temp.Id = 10028;
            temp.RA = RotateAxis.Y;
            temp.RD = RotateDirection.ClockWise;
            temp.RL = RotateLayer.Layer2;
            temp.Position = new Vector3(0, 1, 0);
            temp.Rotation = new Vector3(0, 0, 180);
            temp.CubeId = 22;
            temp.IsShowFrame = true;
            _validRotation.Add(temp.Id, temp);

            temp = new GuideRotateValid();
            temp.Id = 10047;
            temp.RA = RotateAxis.Y;
            temp.RD = RotateDirection.AntiClock;
            temp.RL = RotateLayer.Layer2;
            temp.Position = new Vector3(0, 1, 0);
            temp.Rotation = new Vector3(0, 0, 0);
            temp.CubeId = 22;
            temp.IsShowFrame = true;
            _validRotation.Add(temp.Id, temp);

            temp = new GuideRotateValid();
            temp.Id = 10057;
            temp.RA = RotateAxis.Z;
            temp.RD = RotateDirection.ClockWise;
            temp.RL = RotateLayer.Layer2;
            temp.Position = new Vector3(0, 0, 1);
            temp.Rotation = new Vector3(0, 90, -90);
            temp.CubeId = 16;
            temp.IsShowFrame = false;
            _validRotation.Add(temp.Id, temp);


            this._isResLoaded = false;
            this.SceneElements.Clear();
            this._allPlayers.Clear();
            // The machine holds only the GuidePreload state and starts in it; Update ticks it only
            // while it is running.
            this._fsm = FsmManager.Instance.CreateFsm<BattleBase>("GuideBattle", this, new FsmState<BattleBase>[] { new GuidePreload() });
            this._fsm.Start("GuidePreload");
        }

        //和战斗系统里的不一样 专用 
        //单人简易版本
        public override void OnResLoaded()
        {
            // The state machine's owner shares the scene cube camera, and a clone of it is
            // parented with an identity local transform so the clone follows that camera exactly.
            _fsm.Owner.CubeCamera = SceneAnims.Instance.CubeCamera;
            Camera rewardCamera = Object.Instantiate(SceneAnims.Instance.CubeCamera);
            rewardCamera.transform.SetParent(SceneAnims.Instance.CubeCamera.transform, false);
            rewardCamera.transform.localPosition = Vector3.zero;
            rewardCamera.transform.localEulerAngles = Vector3.zero;
            rewardCamera.transform.localScale = Vector3.one;
            // The clone renders only layer 23, at depth 4, so it draws after cameras with a lower
            // depth.
            rewardCamera.cullingMask = (1 << 23);
            rewardCamera.depth = 4;
            rewardCamera.name = "RewardCamera";
            // The clone's ViewOritentation is told not to set position, and its Animator is
            // removed if present, so only the parent transform moves it.
            var ori = rewardCamera.GetComponent<ViewOritentation>();
            ori.SetPosition = false;
            var ani = rewardCamera.GetComponent<Animator>();
            if (ani != null)
                Object.Destroy(ani);
            // Guide input uses the cube camera with a layer mask of layer 13 only.
            InputMgr.Instance.CreateSingleInput(InputType.Guide, this.CubeCamera, this,(1<< 13));
        }

        public override bool IsLocal( int? uid )
        {
            if( this._localPlayer != null )
            {
                System.Nullable<int> num1 = this._localPlayer.RoleData.user_id;
                // Gives true when both ids hold the same value or both are null; a null on one
                // side only gives false. Without a local player the result is always false.
                return num1.GetValueOrDefault() == uid.GetValueOrDefault() & num1 == null == (uid == null);
            }
            return false;
        }

        public GameObject GetSceneElement( string name )
        {
            // Returns the first non-null element with a matching name, or null when none matches.
            for( int i = 0; i < this.SceneElements.Count; ++i )
            {
                if( this.SceneElements[i] != null && this.SceneElements[i].name == name )
                {
                    return this.SceneElements[i];
                }
            }
            return null;
        }

        public void UpdatePreloadProgress( float r )
        {
            if( this._model == null )
            {
                FightPresent presenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
                this._model = presenter.GetModel();
            }
            // The ratio is sent as a truncated whole percent: r = 0.456 gives 45.6, which becomes
            // 45.
            this._model.C2S_Loading((int)(r * 100f));
        }

        public void AddPlayer( Player player )
        {
            // Only a local player becomes _localPlayer, but every player is added to _allPlayers.
            if( player.IsLocal )
            {
                this._localPlayer = player;
            }
            this._allPlayers.Add(player);
        }

        public override string IsRotationAwailable()
        {
            // The step ids listed here are the same keys registered in _validRotation.
            var guideId = GuideManager.Instance.CurrentId;
            string str = "fight_3";
            List<int> opening = new List<int>() { 10028, 10047, 10057 };
            if(opening.Contains(guideId))
            {
                // An empty string is returned for those steps; every other step gets "fight_3".
                return string.Empty;
            }
            return str;
        }

        public override void OnSelectedCube(GameObject cube)
        {
            // Ignored taps do not move the timestamp. With taps at 10.00, 10.10 and 10.16, the
            // second is dropped and the third passes, since it comes 0.16 seconds after the first.
            if (Time.realtimeSinceStartup - _lastSelectCubeTime < 0.15f)
            {
                return;
            }
            _lastSelectCubeTime = Time.realtimeSinceStartup;
            // Only Attack, Sheild and Heal send a command, passing the cube as the only argument;
            // every other prop type does nothing.
            switch ((PropType)_selectedId)
            {
                case PropType.Attack:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Attack, new object[] {cube });
                    break;
                case PropType.Sheild:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Sheild, new object[] { cube });
                    break;
                case PropType.Heal:
                    FightCmdMgr.Instance.ExecuteCommand(FightCommandType.Heal, new object[] { cube });
                    break;
                case PropType.Rotation:
                    break;
                case PropType.Random:
                    break;
                case PropType.Energy:
                    break;
                default:
                    break;
            }
        }

        public bool IsPropEnough( int id )
        {
            bool result = false;
            // Needs _localPlayer to be set through AddPlayer. The first entry whose key matches
            // decides the result, and a null key or count counts as 0.
            for( int i = 0; i < this._localPlayer.RoleData.goods_list.Count; ++i )
            {
                protobuf.pbKv kv = this._localPlayer.RoleData.goods_list[i];
                int? num2 = kv.key;
                if (num2.GetValueOrDefault() == id )
                {
                    num2 = kv.value;
                    return num2.GetValueOrDefault() > 0;
                }
            }
            return result;
        }

        public void CloseTowerEff(object o = null)
        {
            // Turns on the Animator of each tower effect; TowerEff must be assigned and its
            // entries must not be null.
            for (int i = 0; i < TowerEff.Count; i++)
            {
                Animator a = TowerEff[i].GetComponent<Animator>();
                a.enabled = true;
            }
        }

        public void OnSelectedItem( int id )
        {
            this._selectedId = id;
        }

        public void OnUnSelectedItem()
        {
            // The pending item command is cleared before the selection returns to -1.
            FightCmdMgr.Instance.SelectItemCmdClear();
            this._selectedId = -1;
        }

        public override void OnDestroy()
        {
            // The flag is set first, so IsDestroy reads true while teardown runs.
            this._isDestroy = true;
            for( int i = 0; i < this._allPlayers.Count; ++i )
            {
                this._allPlayers[i].OnDestroy();
            }
            this._allPlayers.Clear();
            for( int j = 0; j < this.SceneElements.Count; ++j )
            {
                Object.Destroy(this.SceneElements[j]);
            }
            this.SceneElements.Clear();

            if(TowerEff != null && TowerEff.Count>0)
            {
                for (int j = 0; j < this.TowerEff.Count; ++j)
                {
                    Object.Destroy(this.TowerEff[j]);
                }
                this.TowerEff.Clear();
            }

            // Once the scene objects are gone, input and the state machine are released. The fight
            // model loses its cube and results, views close, the fight is exited, the cube is
            // destroyed and the battle unregisters itself.
            InputMgr.Instance.Clear();
            FsmManager.Instance.DestroyFsm<BattleBase>(this._fsm);
            FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel data = presenter.GetModel();
            data.RubikCube = null;
            data.ResultList = null;
            presenter.CloseAllView();
            GameNetManager.instance.ExitFight(true);
            RubikMgr.Instance.DestroyRubik();
            BattleManager.Instance.CurrentBattle = null;
        }

        public override int GetPlayerAlive()
        {
            int num = 0;
            foreach( Player local in this._allPlayers )
            {
                int? num2 = local.RoleData.hp;
                // Counts players whose hp is above zero; a null hp counts as zero.
                if (num2.GetValueOrDefault() > 0) 
                {
                    num2 = num;
                    num = num2.GetValueOrDefault() + 1;
                }
            }
            return num;
        }

        public override void Update( float delta )
        {
            // The base update runs before the state machine, then each player updates in list
            // order.
            base.Update(delta);
            if( this._fsm != null && this._fsm.IsRunning )
            {
                this._fsm.Update(delta);
            }
            for( int i = 0; i < this._allPlayers.Count; ++i )
            {
                this._allPlayers[i].Update(delta);
            }
        }


        public bool CheckRotationValid( RotateAxis RA, RotateDirection RD, RotateLayer RL )
        {
            int guideId = GuideManager.Instance.CurrentId;
            GuideRotateValid data = null;
            // Accepts only an exact match of axis, direction and layer for the current step; steps
            // with no entry reject every rotation.
            if( _validRotation.TryGetValue( guideId, out data ) )
            {
                if( data.RA == RA && data.RD == RD && data.RL == RL )
                {
                    return true;
                }             
            }
            return false;
        }

        public bool IsRotationStep()
        {
            // True exactly when the current step has an entry in _validRotation.
            int guideId = GuideManager.Instance.CurrentId;
            GuideRotateValid data = null;
            if (_validRotation.TryGetValue(guideId, out data))
            {
                return true;
            }
            return false;
        }

        public GuideRotateValid GetRotationData()
        {
            int guideId = GuideManager.Instance.CurrentId;
            GuideRotateValid data = null;
            // Returns null when the current step has no rotation entry.
            _validRotation.TryGetValue(guideId, out data);
            return data;
        }

        public override void OpenView()
        {
            GuideFightPresent gpreset = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
            gpreset.OpenView("guidefight", false, null);
        }
    }
    /// <summary>
    /// Describes one guided rotation step. Id is the guide step key and RA, RD and RL are the
    /// required rotation, while Position, Rotation, CubeId and IsShowFrame ride along for callers
    /// of GetRotationData.
    /// </summary>
    public class GuideRotateValid
    {
        public int Id;
        public RotateAxis RA;
        public RotateDirection RD;
        public RotateLayer RL;
        public Vector3 Position;
        public Vector3 Rotation;
        public int CubeId;
        public bool IsShowFrame;
    }
}
