/*
 * Preload state for a battle on theme 1 that reports loading progress through
 * FightModel.C2S_Loading. OnEnter applies the theme and sets the total to its element count. It
 * reports 0, starts LoadScene on GameManager if the theme names a scene, and sets canHandleData.
 * LoadScene waits for the scene to become active and loads each element, reporting progress after
 * each one. It then builds a three-role cube with fixed ids around the local user, adds players,
 * switches to Transition and opens the view.
 */
using System;
using protobuf;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class TPreloadState : FsmState<BattleBase>
    {
        private IFsm<BattleBase> _fsm;

        private int _loadedCount = 0;
        private int _totalCount = 0;
        /// <summary>
        /// Every assignment, ++ included, recomputes the fraction and sends it as a truncated
        /// percentage: with three elements, counts 0, 1, 2 and 3 send 0, 33, 66 and 100.
        /// </summary>
        protected int LoadedCount
        {
            get { return _loadedCount; }
            set
            {
                _loadedCount = value;
                float p = _loadedCount / (float)_totalCount;

                FightPresent fightPresent = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
                FightModel fightModel = fightPresent.GetModel();
                fightModel.C2S_Loading((int)(p * 100));
            }
        }

        public TPreloadState()
            : base()
        {
        }

        public override string name
        {
            get
            {
                return "Preload";
            }
        }

        protected internal override void OnInit(IFsm<BattleBase> fsm)
        {
            base.OnInit(fsm);
            _fsm = fsm;
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);

            // The theme id is fixed at 1; if Themes lacks it, OnEnter returns before anything
            // loads or canHandleData is set.
            int theme_id = 1;
            
            config_theme table = null;
            if (!Data.Themes.TryGetValue(theme_id, out table))
            {
                return;
            }
            fsm.Owner.SetTheme(table);
            // The total must be set before LoadedCount is assigned, because the setter divides by
            // it.
            _totalCount = table.scene_elements.Length;
            LoadedCount = 0;

            if (!string.IsNullOrEmpty(table.scene))
            {
                GameManager.Instance.StartCoroutine(LoadScene(table));
            }
            // Set straight away, while LoadScene is still pending.
            fsm.Owner.canHandleData = true;
        }

        IEnumerator LoadScene(config_theme table)
        {
            ResourceManager.Instance.LoadAndCacheAll("scene/" + table.scene.ToLower());
            UnityEngine.SceneManagement.SceneManager.LoadScene(table.scene);

            // Unity finishes LoadScene on a later frame, so this polls every 0.1 s until the
            // active scene's name equals the configured one.
            while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != table.scene)
            {
                yield return new WaitForSeconds(0.1f);
            }
            
            GameObject go=null;
            for (int i = 0; i < table.scene_elements.Length; i++)
            {
                go = ResourceManager.Instance.LoadGameObject("theme/" + table.scene_elements[i].ToLower(), (table.scene_elements[i]));
                _fsm.Owner.SceneElements.Add(go);
                LoadedCount++;
            }
            // The last element becomes the cube, so scene_elements must list it last; its Animator
            // stays off until the Transition state enables it.
            _fsm.Owner.Cube = _fsm.Owner.SceneElements[_fsm.Owner.SceneElements.Count-1];
            Animator anim = _fsm.Owner.Cube.GetComponent<Animator>();
            anim.enabled = false;

            // The cube is built locally and only game_stage is set. The local user's role sits on
            // square 1, and two roles with user ids -10 and -11 sit on squares 0 and 2.
            pbRubikCube rc = new pbRubikCube();
            rc.game_stage = (int)GameStage.StageStart;
            _fsm.Owner.TM = new TTurnManager(rc);
            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();
            pbRole p = new pbRole();
            p.player_id = 300001;
            p.tower_id = 400001;
            p.square_id = 1;
            p.user_id = um.userInfo.id;
            p.face_id = 7;
            p.tower_toward = 2;
            rc.role_list.Add(p);
            p = new pbRole();
            p.player_id = 300002;
            p.tower_id = 400001;
            p.square_id = 0;
            p.face_id = 0;
            p.tower_toward = 1;
            p.user_id = -10;
            rc.role_list.Add(p);
            p = new pbRole();
            p.player_id = 300301;
            p.tower_id = 400001;
            p.square_id = 2;
            p.face_id = 5;
            p.user_id = -11;
            p.tower_toward = 0;
            rc.role_list.Add(p);
            for (int i = 0; i < rc.role_list.Count; i++)
            {
                Player player = new Player(rc.role_list[i]);
                _fsm.Owner.AddPlayer(player);
            }
            LoadedCount++;
			_fsm.Owner.OnResLoaded();


            // The switch to Transition comes only after players exist and OnResLoaded has run.
            _fsm.Owner.ChangeState("Transition");
            _fsm.Owner.OpenView();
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
