/*
 * Rebuilds a battle straight from the fight model's current cube data. OnEnter flags the owner as
 * fast-initialised, closes the main and room views, looks up the theme from the cube's theme_id
 * and, if the theme names a scene, starts LoadScene as a coroutine on GameManager. LoadScene loads
 * the scene and its elements, then creates the turn manager, view animation, players and Rubik
 * instance. It sends a FullRubikData message, re-enables the scene animations and finally sets
 * BattleManager.battleReady. The coroutine reaches the battle owner through the FSM saved in
 * OnInit.
 */
using System.Collections;
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    public class FastInitState : FsmState<BattleBase>
    {
        private IFsm<BattleBase> _fsm;


        public override string name => "FastInit";

        public FastInitState() : base()
        {
        }

        protected internal override void OnInit(IFsm<BattleBase> fsm)
        {
            base.OnInit(fsm);
            // Saved here because LoadScene runs as a coroutine and has no fsm parameter of its
            // own.
            _fsm = fsm;
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);
            fsm.Owner.IsFastInit = true;
            Presenter mainPresenter = PresenterMgr.Instance.GetPresenter("main");
            mainPresenter.CloseView("main");

            RoomPresent presenter = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            presenter.CloseAllView();

            FightPresent FPresenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel fight = FPresenter.GetModel();
            // GetValueOrDefault gives 0 when the cube carries no theme_id, and that 0 is then
            // looked up like any other id.
            int theme_id = fight.RubikCube.theme_id.GetValueOrDefault();
            config_theme target = null;

            // A theme id with no entry in Data.Themes stops here, so no theme is set and nothing
            // is loaded.
            if (!Data.Themes.TryGetValue(theme_id, out target))
            {
                return;
            }

            fsm.Owner.SetTheme(target);

            // With an empty scene name no coroutine starts, so this state never sets battleReady.
            if (!string.IsNullOrEmpty(target.scene))
            {
                // StartCoroutine needs a MonoBehaviour, so GameManager.Instance hosts the
                // coroutine.
                GameManager.Instance.StartCoroutine(LoadScene(target));
            }
        }

        IEnumerator LoadScene(config_theme table)
        {
            // Scene resources are cached under a lower-cased "scene/" path before the scene itself
            // is loaded by its original name.
            ResourceManager.Instance.LoadAndCacheAll("scene/" + table.scene.ToLower(), false, false);

            SceneManager.LoadScene(table.scene);

            // SceneManager.LoadScene finishes on a later frame, so the wait lets the new scene
            // become active before objects are created in it.
            yield return new WaitForSeconds(0.1f);

            FightPresent FPresenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel fight = FPresenter.GetModel();

            GameObject obj = null;
            for (int i = 0; i < table.scene_elements.Length; i++)
            {
                // The bundle path is lower-cased, but the asset name keeps its original case.
                obj = ResourceManager.Instance.LoadGameObject(("theme/" + table.scene_elements[i]).ToLower(),
                    table.scene_elements[i]);
                _fsm.Owner.SceneElements.Add(obj);
            }


            _fsm.Owner.TM = new TurnManager(fight.RubikCube);
            _fsm.Owner.ViewAnim = new ViewAnimation(_fsm.Owner, fight.RubikCube);


            // The cube is taken to be the last loaded element, so the theme's scene_elements must
            // end with the cube object.
            _fsm.Owner.Cube = _fsm.Owner.SceneElements[_fsm.Owner.SceneElements.Count - 1];
            Animator anim = _fsm.Owner.Cube.GetComponent<Animator>();
            anim.enabled = false;


            for (int i = 0; i < fight.RubikCube.role_list.Count; i++)
            {
                Player player = new Player(fight.RubikCube.role_list[i]);
                _fsm.Owner.AddPlayer(player);
            }

            _fsm.Owner.OnResLoaded();
            PresenterMgr.Instance.CloseView("battleloading");


            // Observers anchor the Rubik view to the square of the player whose id comes first in
            // _finalRubkCube.user_order_list, not to LocalPlayer.
            if (BattleManager.battleType == BattleType.Observer)
            {
                FightModel m = FPresenter.GetModel();
                int pid = m._finalRubkCube.user_order_list[0];
                int index = _fsm.Owner.GetPlayer(pid).SquareId;
                RubikMgr.Instance.CreateRubik(index, _fsm.Owner.Cube.name);

                RubikMgr.Instance.RubikInstance.InitPlayerPosition(index, _fsm.Owner.GetAllPlayers());
            }
            else
            {
                RubikMgr.Instance.CreateRubik(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.Cube.name);
                RubikMgr.Instance.RubikInstance.InitPlayerPosition(_fsm.Owner.LocalPlayer.SquareId,
                    _fsm.Owner.GetAllPlayers());
            }

            RubikMgr.Instance.RubikInstance.InitItem();
            _fsm.Owner.OpenView();
            FPresenter.GetModel().SendNetMsg(FightModel.FullRubikData);
            // Data handling is switched on only after the views are open and the full-data request
            // has been sent.
            _fsm.Owner.canHandleData = true;
            
            List<Player> listPlayer = _fsm.Owner.GetAllPlayers();
            for (int i = 0; i < listPlayer.Count; i++)
            {
                listPlayer[i].ShowModel();
            }
            RubikMgr.Instance.RubikInstance.InitEventItem();
            // Reset runs after players, items and event items exist, so the cube can be set to the
            // state held in fight.RubikCube.
            RubikMgr.Instance.RubikInstance.ResetRubik(fight.RubikCube);

            // Scene animations are enabled only at this point, and null slots in Anims are
            // skipped.
            if (SceneAnims.Instance != null)
            {
                for (int i = 0; i < SceneAnims.Instance.Anims.Length; i++)
                {
                    if (SceneAnims.Instance.Anims[i] == null)
                    {
                        continue;
                    }

                    SceneAnims.Instance.Anims[i].enabled = true;
                }
            }

            BattleManager.Instance.battleReady = true;
        }
    }
}
