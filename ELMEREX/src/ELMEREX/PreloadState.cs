/*
 * Loads a battle from the server's RubikCube data. On entry it destroys all views, releases unused
 * assets, applies the theme, sets the progress total and starts a scene-loading coroutine. The
 * coroutine loads the scene bundle and scene, waits until that scene is active, then spawns scene
 * parts and players, reporting progress to the server after each one, and finally calls
 * OnResLoaded on the battle. canHandleData is set as soon as the coroutine starts, not when it
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using protobuf;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    public class PreloadState : FsmState<BattleBase>
    {
        public PreloadState()
        {

        }

        private IFsm<BattleBase> _fsm;
        private int _loadedCount;
        private int _totalCount;

        /// <summary>
        /// Every assignment also sends the percentage to the server through C2S_Loading, truncated
        /// to an int. With 3 elements and 2 roles the total is 6, so 1 loaded sends 16 and 6 loaded
        /// sends 100.
        /// </summary>
        protected int LoadedCount
        {
            get
            {
                return _loadedCount;
            }
            set
            {
                _loadedCount = value;
                float process = (float)_loadedCount / (float)_totalCount;

                FightPresent fg = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
                FightModel model = fg.GetModel();
                model.C2S_Loading((int)(process * 100));
            }
        }

        public override string name
        {
            get
            {
                return "Preload";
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
            PresenterMgr.Instance.DestroyAllViews();
            // 释放所有资源
            ResourceManager.Instance.ReleaseUnUseAsset();

            FightPresent fg = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel m = fg.GetModel();

            // Without RubikCube or a matching theme, the state logs an error and stops, leaving
            // canHandleData and progress untouched.
            if (m.RubikCube == null)
            {
                Util.LogError("Service data not find!");
                return;
            }

            int theme_id = m.RubikCube.theme_id.GetValueOrDefault();

            config_theme table = null;
            if (!Data.Themes.TryGetValue(theme_id, out table))
            {
                Util.LogError("Table data not find, id ={0}", theme_id);
                return;
            }

            fsm.Owner.SetTheme(table);
            // One unit per scene element, one per role, plus one final unit added after the
            // players. The extra unit also keeps the total at least 1 for the division in
            // LoadedCount.
            _totalCount = table.scene_elements.Length + m.RubikCube.role_list.Count + 1;
            LoadedCount = 0;

            // If the theme has no scene, no coroutine runs, progress stays at 0 and OnResLoaded is
            // not called here.
            if (!string.IsNullOrEmpty(table.scene))
                GameManager.Instance.StartCoroutine(LoadScene(table));
            fsm.Owner.canHandleData = true;
        }

        IEnumerator LoadScene(config_theme table)
        {
            AssetBundleLoader loader = 
                ResourceManager.Instance.LoadAndCacheAll("scene/" + table.scene.ToLower());
            _fsm.Owner.Loaders.Add(loader);
            SceneManager.LoadScene(table.scene);

            // Polls every 0.1 s until the named scene is the active one, so the parts below are
            // created only after the switch.
            while(SceneManager.GetActiveScene().name != table.scene)
            {
                yield return new WaitForSeconds(0.1f);
            }
            FightPresent fg = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel m = fg.GetModel();


            // 加载场景部件
            GameObject obj = null;
            for (int i = 0; i < table.scene_elements.Length; i++)
            {
                obj = ResourceManager.Instance.LoadGameObject("theme/" + table.scene_elements[i].ToLower(), table.scene_elements[i]);
                _fsm.Owner.SceneElements.Add(obj);
                LoadedCount += 1;
            }
            // The last spawned element becomes the cube, so scene_elements must end with it and
            // must not be empty.
            _fsm.Owner.Cube = _fsm.Owner.SceneElements[_fsm.Owner.SceneElements.Count - 1];
            _fsm.Owner.TM = new TurnManager(m.RubikCube);

            _fsm.Owner.ViewAnim = new ViewAnimation(_fsm.Owner, m.RubikCube);

            Animator anim;
            anim = _fsm.Owner.Cube.GetComponent<Animator>();
            // The cube's animator is stopped here; TransitionState turns it back on and waits for
            // it to play through.
            if (anim != null)
                anim.enabled = false;


            // 加载玩家
            for (int i = 0; i < m.RubikCube.role_list.Count; i++)
            {
                Player player = new Player(m.RubikCube.role_list[i]);
                _fsm.Owner.AddPlayer(player);
                player.InitHideOrShowBuffer(false);
                LoadedCount += 1;
            }
            // Final unit that brings reported progress to 100 just before OnResLoaded.
            LoadedCount += 1;

            _fsm.Owner.OnResLoaded();

        }

        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);

        }

        protected internal override void OnDestroy(IFsm<BattleBase> fsm)
        {
            base.OnDestroy(fsm);
        }
    }
}
