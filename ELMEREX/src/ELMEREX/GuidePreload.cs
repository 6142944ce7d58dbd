/*
 * Sets up a battle from Data.GuideInitData instead of the server's theme id. On entry it applies
 * the theme and, when the theme names a scene, starts a coroutine that loads the scene, spawns the
 * scene parts and players, builds the cube and opens the battle view. That coroutine does in one
 * pass both the loading PreloadState does and the cube placement PrepareState does, and it uses
 * GuideTurn where PreloadState uses TurnManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using protobuf;
using UnityEngine.SceneManagement;

namespace ELMEREX
{

    /// <summary>
    /// Holds the state name as a constant equal to the string GuidePreload.name returns.
    /// </summary>
    public class GuideStateDefine
    {
        public const string GuidePreload = "GuidePreload";
    }

    public class GuidePreload : FsmState<BattleBase>
    {
        public GuidePreload()
        {

        }

        private IFsm<BattleBase> _fsm;
        public override string name
        {
            get
            {
                return "GuidePreload";
            }
        }

        // 初始化
        protected internal override void OnInit(IFsm<BattleBase> fsm)
        {
            base.OnInit(fsm);
            _fsm = fsm;
        }

        // 进入
        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);

            int theme_id = Data.GuideInitData.theme_id;

            config_theme table = null;
            // An unknown theme id logs an error and leaves the state with no theme set and no
            // scene loaded.
            if (!Data.Themes.TryGetValue(theme_id, out table))
            {
                Util.LogError("Table data not find, id ={0}", theme_id);
                return;
            }

            fsm.Owner.SetTheme(table);

            if (!string.IsNullOrEmpty(table.scene))
                GameManager.Instance.StartCoroutine(LoadScene(table));
        }


        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }

        protected internal override void OnDestroy(IFsm<BattleBase> fsm)
        {
            base.OnDestroy(fsm);
        }

        IEnumerator LoadScene(config_theme table)
        {
            // Waits 1 s before the outgoing transition and the load begin.
            yield return new WaitForSeconds(1.0f);
            GameTransition.Instance.StartOut();

            ResourceManager.Instance.LoadAndCacheAll("scene/" + table.scene.ToLower());
            SceneManager.LoadScene(table.scene);
            // A fixed 0.1 s wait, where PreloadState instead polls the active scene name, gives
            // SceneManager.LoadScene time to switch scenes before parts are spawned.
            yield return new WaitForSeconds(0.1f);


            FightPresent fg = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel m = fg.GetModel();

            // 加载场景部件
            GameObject obj = null;
            for (int i = 0; i < table.scene_elements.Length; i++)
            {
                obj = ResourceManager.Instance.LoadGameObject("theme/" + table.scene_elements[i].ToLower(), table.scene_elements[i]);
                _fsm.Owner.SceneElements.Add(obj);
            }
            // The last spawned scene element is taken as the cube, so scene_elements must list it
            // last and must not be empty.
            _fsm.Owner.Cube = _fsm.Owner.SceneElements[_fsm.Owner.SceneElements.Count - 1];


            Animator anim;
            anim = _fsm.Owner.Cube.GetComponent<Animator>();
            anim.enabled = false;

            _fsm.Owner.TM = new GuideTurn(m.RubikCube);

            // 加载玩家
            for (int i = 0; i < m.RubikCube.role_list.Count; i++)
            {
                Player player = new Player(m.RubikCube.role_list[i]);
                
                _fsm.Owner.AddPlayer(player);

            }

            _fsm.Owner.OnResLoaded();

            PresenterMgr.Instance.CloseView("battleloading");

            // Players are added before the cube is built, because InitPlayerPosition places the
            // full player list starting from the local player's SquareId.
            RubikMgr.Instance.CreateRubik(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.Cube.name);
            RubikMgr.Instance.RubikInstance.InitPlayerPosition(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.GetAllPlayers());
            RubikMgr.Instance.RubikInstance.InitItem();

            List<Player> Players = _fsm.Owner.GetAllPlayers();
            _fsm.Owner.OpenView();

            SoundMgr.Instance.PlayBgMusic(Data.GuideInitData.bg_sound);
        }
    }
}
