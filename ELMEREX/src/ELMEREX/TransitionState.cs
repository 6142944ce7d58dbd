/*
 * Plays the intro between loading and the Prepare state. On entry it closes the loading view,
 * starts the outgoing transition, turns on the cube's animator and every scene animator, and plays
 * the theme's transition music. OnUpdate counts time and spawns three base effects once 1.5 s have
 * passed. Once the battle reports its resources loaded, it waits for the cube animation to finish,
 * or 1 s when the cube has no animator, then makes every tower appear and switches to Prepare.
 * OnLeave drops the sequence so a later entry can build a new one.
 */
using UnityEngine;
using protobuf;
using System.Collections.Generic;
using DG.Tweening;

namespace ELMEREX
{
    public class TransitionState : FsmState<BattleBase>
    {
        public TransitionState()
        {

        }

        private bool _doTransition;
        private Animator _anim;
        private Animator _towerAnim;
        private float _time;
        private bool _isLoad;
        private IFsm<BattleBase> _fsm;
        private Sequence _sequence;

        /// <summary>
        /// Effects spawned by LoadEff, held until the timer callback starts their animators and
        /// empties the list.
        /// </summary>
        private List<GameObject> _caches = new List<GameObject>();

        /// <summary>
        /// Virtual so a subclass can return other colours; the base gives fully transparent black
        /// here and opaque black below.
        /// </summary>
        protected virtual Color _transitionColorFrom
        {
            get
            {
                return new Color(0, 0, 0, 0);
            }
        }

        protected virtual Color _transitionColorTo
        {
            get
            {
                return Color.black;
            }
        }

        public override string name
        {
            get
            {
                return "Transition";
            }
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            _fsm = fsm;
            PresenterMgr.Instance.CloseView("battleloading");
            GameTransition.Instance.StartOut();


            base.OnEnter(fsm);

            _anim = _fsm.Owner.Cube.GetComponent<Animator>();
            if(_anim != null)
                _anim.enabled = true;

            _towerAnim = fsm.Owner.LocalPlayer.Tower.GetComponentInChildren<Animator>();

            config_theme table = fsm.Owner.GetTheme();

            if (SceneAnims.Instance != null)
            {
                for (int i = 0; i < SceneAnims.Instance.Anims.Length; i++)
                {
                    if (SceneAnims.Instance.Anims[i] == null)
                        continue;

                    SceneAnims.Instance.Anims[i].enabled = true;
                }
            }
            SoundMgr.Instance.StopAll();
            SoundMgr.Instance.PlaySoundEffect(table.transition_music);

            // Reset on each entry so the effects and the timing start over on a later entry.
            _isLoad = false;
            _time = 0;
        }

        void LoadEff()
        {
            // A set load flag means the effects were already spawned this entry; OnUpdate calls
            // this every frame after 1.5 s.
            if (_isLoad || _caches.Count > 0)
                return;
            _isLoad = true;


            // Three copies of the same effect are placed 1.5 units out along +Y, -X and -Z, each
            // with its own rotation.
            GameObject eff = ResourceManager.Instance.LoadGameObject("effect/vfx_common_towerbase");
            eff.transform.position = new Vector3(0, 1.5f, 0);
            eff.transform.rotation = Quaternion.Euler(0, 0, 0);
            _caches.Add(eff);

            eff = ResourceManager.Instance.LoadGameObject("effect/vfx_common_towerbase");
            eff.transform.position = new Vector3(-1.5f, 0, 0);
            eff.transform.rotation = Quaternion.Euler(-180, 0, 90);
            _caches.Add(eff);

            eff = ResourceManager.Instance.LoadGameObject("effect/vfx_common_towerbase");
            eff.transform.position = new Vector3(0, 0, -1.5f);
            eff.transform.rotation = Quaternion.Euler(0, -90, 90);
            _caches.Add(eff);

            TimerItem timer = TimeManager.Instance.GetTimer("TowerAnim");
            // When the TowerAnim callback runs, each cached effect gets its animator enabled and
            // an AutoDestroy set to 3 s, then the list is emptied. Because _isLoad stays set until
            // the next entry, no further spawn happens in this one.
            timer.RegistCallBack(3.6f, 1, (o) =>
            {
                for (int i = 0; i < _caches.Count; i++)
                {
                    if (_caches[i] == null)
                        continue;

                    Animator anim = _caches[i].GetComponent<Animator>();
                    anim.enabled = true;
                    AutoDestroy dest = _caches[i].AddComponent<AutoDestroy>();
                    dest._time = 3.0f;
                }

                _caches.Clear();

            }, null, true);
        }

        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
            _time += elapseSeconds;
            if (_time >= 0.5f + 1.0f)
            {
                LoadEff();
            }


            // Nothing moves on until the battle reports its resources loaded, however long the
            // cube animation has already run.
            if (_fsm.Owner.IsResourceLoaded())
            {
                if(_anim != null)
                {
                    // A normalizedTime of 1 or more on layer 0 means the current clip has played
                    // through once. Disabling the animator makes the condition false afterwards,
                    // so Prepare is entered only once.
                    if(_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && _anim.enabled)
                    {
                        _anim.enabled = false;
                        List<Player> players = fsm.Owner.GetAllPlayers();
                        for(int i = 0; i < players.Count; i++)
                        {
                            players[i].SetTowerState(TowerState.Appear);
                        }
                        ChangeState(fsm, "Prepare");

                    }
                }
                else
                {
                    // Without an animator, a single 1 s sequence stands in for the animation. The
                    // null check keeps later frames from creating another, and OnLeave clears it.
                    if(_sequence == null)
                    {
                        _sequence = DOTween.Sequence();
                        _sequence.AppendInterval(1.0f);
                        _sequence.AppendCallback(() =>
                        {
                            List<Player> players = fsm.Owner.GetAllPlayers();
                            for (int i = 0; i < players.Count; i++)
                            {
                                players[i].SetTowerState(TowerState.Appear);
                            }
                            ChangeState(fsm, "Prepare");
                        });

                    }
                }
            }
        }

        protected internal override void OnLeave(IFsm<BattleBase> fsm, bool isShutdown)
        {
            _sequence = null;
            base.OnLeave(fsm, isShutdown);
        }
    }
}
