/*
 * Shared base for battle modes. It holds scene objects, asset loaders, players, turn logic and a
 * state machine, and leaves initialisation, view opening and liveness checks to subclasses.
 * Instances come from Create<T>, which stamps the mode from BattleManager.battleType. Update runs
 * each frame, feeds input, and after WaitForFinish polls the fight model until results arrive.
 * OnDestroy tears down animation, input and loaders.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public abstract class BattleBase : IBattle
    {
        protected BattleType _battleType;
        protected config_theme Theme;
        public Camera CubeCamera;
            
        public System.Collections.Generic.List<GameObject> SceneElements = new System.Collections.Generic.List<GameObject>();
        /// <summary>
        /// In OnDestroy these loaders are only flagged for automatic collection and then dropped
        /// from the list, not unloaded directly.
        /// </summary>
        public System.Collections.Generic.List<AssetBundleLoader> Loaders = new System.Collections.Generic.List<AssetBundleLoader>();

        /// <summary>
        /// 魔方物体
        /// </summary>
        public GameObject Cube;
        //方块视图管理
        public ViewAnimation ViewAnim;

        public bool IsFastInit = false;

        //回合逻辑
        public TurnBase TM;

        public BaseView View;

        private ObjectPool<RewardHandler> _rhandler;

        public bool canHandleData = false;

        public BattleType Type
        {
            get
            {
                return _battleType;
            }
        }

        /// <summary>
        /// Not assigned here: a subclass must create it before ChangeState or GetState is called.
        /// </summary>
        protected Fsm<BattleBase> _fsm;
        protected PlayerBase _localPlayer;
        protected List<Player> _allPlayers = new List<Player>();

        /// <summary>
        /// 设置战斗类型
        /// </summary>
        /// <param name="bt"></param>
        public void SetType(BattleType bt)
        {
            _battleType = bt;
        }

        public virtual void Update(float delta)
        {
            InputMgr.Instance.Update(delta);
            // The flag limits this poll to the frames between WaitForFinish and the first frame
            // with a non-null ResultList; clearing it afterwards stops the Finish state from being
            // entered again.
            if (_waitFinish)
            {
                FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel fm = fp.GetModel();
                if (fm.ResultList != null)
                {
                    ChangeState("Finish");
                    _waitFinish = false;
                }
            }
        }

        public virtual void OnDestroy()
        {
            if (ViewAnim != null)
            {
                ViewAnim.OnDestroy();
            }
            if (InputMgr.Instance != null)
            {
                InputMgr.Instance.Clear();
            }
            LoginPresent lp = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
            LoginModel lm = lp.GetModel();
            lm.InFightStatus = 2;

            for (int i = 0; i < Loaders.Count; i++)
            {
                Loaders[i].MarkAutoGC(true);
            }

            // Clearing after marking means a second OnDestroy call has no loaders left to mark.
            Loaders.Clear();

        }

        public void SetTheme(config_theme s)
        {
            Theme = s;
        }

        public config_theme GetTheme()
        {
            return Theme;
        }

        /// <summary>
        /// The type is copied from the static BattleManager.battleType at creation, so that field
        /// must be set first; changing it later does not affect existing battles.
        /// </summary>
        public static T Create<T>() where T : IBattle, new()
        {
            T t = new T();
            t.SetType(BattleManager.battleType);
            return t;
        }
        public ObjectPool<RewardHandler> RHandler
        {
            get
            {
                // Created lazily on first access, with null for both constructor arguments.
                if (_rhandler == null)
                {
                    _rhandler = new ObjectPool<RewardHandler>(null, null);
                }
                return _rhandler;
            }
        }

        public abstract void Init();
        //打开对战场景
        public abstract void OpenView();
        public abstract int GetPlayerAlive();
        /// <summary>
        /// id为null表示本人的角色id
        /// </summary>
        /// <param name="id"></param>
        public abstract bool IsLocal(int? id);

        public PlayerBase LocalPlayer
        {
            get
            {
                return _localPlayer;
            }
        }

        public virtual void AddPlayer(Player player)
        {
            // In Observer mode the local player is the added player whose user_id appears in
            // TM.ActQueue, so TM must be set before players are added; once one is found, later
            // players are not checked.
            if (Type == BattleType.Observer)
            {
                //只有第一次添加时才检查
                if (_localPlayer == null)
                {
                    for (int i = 0; i < TM.ActQueue.Count; i++)
                    {
                        if (player.RoleData.user_id == TM.ActQueue[i])
                        {
                            _localPlayer = player;
                        }
                    }
                }
            }
            else if (Type == BattleType.Test)
            {
                // In every other mode a player flagged IsLocal becomes local, and a later such
                // player replaces an earlier one.
                if (player.IsLocal)
                {
                    _localPlayer = player;
                }
            }
            else if(player.IsLocal)
            {
                _localPlayer = player;
            }
            // Every player is recorded, whether or not it became the local one.
            _allPlayers.Add(player);

        }

        public virtual Player GetPlayer(int viewId)
        {
            // Linear search by NetViewId that skips null entries and returns the first match; null
            // means no player has that id.
            for (int i = 0; i < _allPlayers.Count; i++)
            {
                if (_allPlayers[i] == null)
                {
                    continue;
                }
                if (_allPlayers[i].NetViewId == viewId)
                {
                    return _allPlayers[i];
                }
            }
            return null;
        }

        public virtual List<Player> GetAllPlayers()
        {
            // The live list is returned, so callers that add or remove entries change the battle's
            // own roster.
            return _allPlayers;
        }

        /// <summary>
        /// 当前角色无法旋转的原因
        /// </summary>
        /// <returns>空白表示可以旋转</returns>
        public virtual string IsRotationAwailable()
        {
            // The base always allows rotation; an override returns a non-empty reason to block it.
            return string.Empty;
        }


        public virtual void OnSelectedCube(GameObject go)
        {

        }


        public virtual void OnResLoaded()
        {

        }

        public virtual bool IsResourceLoaded()
        {
            // Reports not loaded until a subclass overrides it.
            return false;
        }

        /// <summary>
        /// 状态切换
        /// </summary>
        /// <param name="stateName"></param>
        public void ChangeState(string stateName)
        {
            _fsm.ChangeState(stateName);
        }
        /// <summary>
        /// 获取当前状态
        /// </summary>
        /// <returns></returns>
        public string GetState()
        {
            // Depends on the state machine already having a current state.
            return _fsm.CurrentState.name;
        }


        private bool _waitFinish;

        public void WaitForFinish()
        {
            // Only sets the flag; the switch to "Finish" happens in a later Update once results
            // exist.
            _waitFinish = true;
        }

    }
}
