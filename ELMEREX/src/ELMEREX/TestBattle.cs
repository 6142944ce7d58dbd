/*
 * Runs a local test battle on BattleBase. Init clears players and scene objects and starts a
 * four-state FSM at "Preload". OnResLoaded adds a child camera to the scene's cube camera, creates
 * input and only then sets the flag that IsResourceLoaded reports. Update ticks the base, then the
 * FSM while it runs, then each player. OnDestroy removes the setting button, players, scene
 * objects, input and FSM, then clears the fight presenter's model and views, exits the network
 * fight, and destroys the rubik and the transition. Last, it clears BattleManager's current
 * battle.
 */
using DG.Tweening;
using protobuf;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class TestBattle : BattleBase
    {
        /// <summary>
        /// Set by OnDestroy and never cleared, so IsDestroy stays true for the rest of this
        /// object's life.
        /// </summary>
        private bool _isDestroy;

        public bool IsDestroy
        {
            get
            {
                return _isDestroy;
            }
        }

        //点击cube选中的prop
        private PropType SelectedPropId
        {
            get
            {
                return PropType.Rotation;
            }
        }

        //过场遮罩
        public Image TransitionMask;

        /// <summary>
        /// False from Init until OnResLoaded has finished all its setup.
        /// </summary>
        private bool _isResLoaded = false;
        private FightModel _model;//fightmodel
        private GameObject _settingBt;

        //场景镜头
        public Camera BgCamera;

        public override void Init()
        {
            _isResLoaded = false;
            // Emptied here so a repeated Init doesn't keep objects from an earlier run.
            SceneElements.Clear();
            _allPlayers.Clear();

            FsmState<BattleBase>[] states = new FsmState<BattleBase>[]
            {
                new TPreloadState(),
                new TPrepareState(),
                new TTransitionState(),
                new TFinishState(),
            };
            _fsm = FsmManager.Instance.CreateFsm("TestBattle", this, states);
            _fsm.Start("Preload");
        }

        public override void OnResLoaded()
        {
            _fsm.Owner.CubeCamera = SceneAnims.Instance.CubeCamera;
            // Instantiate on a Camera clones its whole GameObject. The copy is parented with zero
            // local offset and rotation and unit scale, so it sits exactly on the cube camera and
            // moves with it.
            var cc = UnityEngine.Object.Instantiate(SceneAnims.Instance.CubeCamera);
            cc.transform.SetParent(SceneAnims.Instance.CubeCamera.transform, false);
            cc.transform.localPosition = Vector3.zero;
            cc.transform.localEulerAngles = Vector3.zero;
            cc.transform.localScale = Vector3.one;
            // The copy renders only the layers in this mask, and depth 4 draws it after cameras of
            // lower depth.
            cc.cullingMask = 8388608;
            cc.depth = 4;
            cc.name = "RewardCamera";
            var vo = cc.GetComponent<ViewOritentation>();
            vo.SetPosition = false;
            var anim = cc.GetComponent<Animator>();

            // The clone also copied the original's Animator. Removing it leaves the copy's pose
            // driven only by its parent.
            if (anim != null)
            {
                UnityEngine.Object.Destroy(anim);
            }

            //初始化输入事件
            InputMgr.Instance.CreateInput(CubeCamera, this, 1 << 13);
            _isResLoaded = true;
        }

        public override bool IsResourceLoaded()
        {
            return _isResLoaded;
        }

        public override bool IsLocal(int? uid)
        {
            if (_localPlayer != null)
            {
                return _localPlayer.RoleData.user_id == uid;
            }

            return false;
        }

        public override string IsRotationAwailable()
        {
            string res = string.Empty;

            return res;
        }

        private bool IsPropEnough(int id)
        {
            return true;
        }

        public override void OnDestroy()
        {
            UnityEngine.Object.Destroy(_settingBt);
            _isDestroy = true;
            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].OnDestroy();
            }
            _allPlayers.Clear();
            for (int i = 0; i < SceneElements.Count; i++)
            {
                UnityEngine.Object.Destroy(SceneElements[i]);
            }
            SceneElements.Clear();
            InputMgr.Instance.Clear();

            if (_fsm != null)
            {
                FsmManager.Instance.DestroyFsm(_fsm);
            }


            //fightpresent
            var fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            var model = fp.GetModel();
            // Drops this battle's cube and results from the shared fight model before its views
            // close.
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

        /// <summary>
        /// A player counts as alive when hp is above zero, and a null hp reads as 0. For example,
        /// hp values 5, 0 and null give a count of 1.
        /// </summary>
        public override int GetPlayerAlive()
        {
            int count = 0;
            foreach (var item in _allPlayers)
            {
                if (item.RoleData.hp.GetValueOrDefault() > 0)
                {
                    count++;
                }
            }
            return count;
        }

        public override void Update(float delta)
        {
            base.Update(delta);
            if (_fsm != null && _fsm.IsRunning)
            {
                _fsm.Update(delta);
            }
            for (int i = 0; i < _allPlayers.Count; i++)
            {
                _allPlayers[i].Update(delta);
            }
        }


        private float lastSelectCubeTime;
        public override void OnSelectedCube(GameObject cube)
        {
            // Ignores any call less than 0.15 s after the last accepted one, and only accepted
            // calls move the timestamp. For example, calls at 1.00, 1.10 and 1.20 s accept the
            // first and third. It uses real time, so timeScale doesn't affect it.
            if (Time.realtimeSinceStartup - lastSelectCubeTime < 0.15f)
            {
                return;
            }
            lastSelectCubeTime = Time.realtimeSinceStartup;
        }

        public override void OpenView()
        {
            // Loads the SettingBt prefab from Resources and keeps its local layout under the UI
            // root. It then pins the button at anchored position (304, 583) and wires its click to
            // open the setting view.
            _settingBt = GameObject.Instantiate(Resources.Load("SettingBt")) as GameObject;
            _settingBt.transform.SetParent(UIManager.Instance.UIRoot, false);
            _settingBt.transform.localScale = Vector3.one;
            RectTransform trans = _settingBt.transform as RectTransform;
            trans.anchoredPosition = new Vector2(304, 583);
            EventTriggerListener.Get(_settingBt).onClick = OpenSetting;
        }

        private void OpenSetting(GameObject g)
        {
            PresenterMgr.Instance.OpenView("setting");
        }
    }
}
