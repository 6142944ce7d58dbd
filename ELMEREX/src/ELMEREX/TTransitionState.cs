/*
 * Transition state that plays the cube's intro animation and then moves to Prepare. OnEnter closes
 * the loading view, starts the screen transition and enables the cube and SceneAnims animators. It
 * also switches to the theme's transition sound and resets the timer and load flag. OnUpdate
 * advances the timer and spawns tower-base effects. Once resources are loaded and the cube
 * animation has played through, it disables the animation, sets each player's tower to Appear and
 * changes to Prepare.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
	/// <summary>
	/// 转场节点
	/// </summary>
    public class TTransitionState : FsmState<BattleBase>
    {
		/// <summary>
		/// Holds the spawned effects until the TowerAnim callback hands each to AutoDestroy and
		/// clears the list.
		/// </summary>
		List<GameObject> _caches = new List<GameObject>();
		bool _doTransition = false;
        Animator _anim;
		float _time = 0;
		bool _isLoad = false;
        private IFsm<BattleBase> _fsm;

		/// <summary>
		/// Spawns three tower-base effects, one at each of three cube faces. The first call does
		/// this, and the load flag prevents a second spawn. After 3.6 s each effect's
		/// Animator starts, the effect is destroyed 3 s later, and the cache is cleared.
		/// </summary>
		private void LoadEff()
		{
			// Two guards: _isLoad is reset on each entry, while a non-empty cache means effects
			// from an earlier entry are still waiting on their callback.
			if (_isLoad || _caches.Count > 0)
			{
				return;
			}
			_isLoad = true;
			
			GameObject eff = ResourceManager.Instance.LoadGameObject("effect/vfx_common_towerbase");
			eff.transform.position = new Vector3(0,1.5f,0);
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
			timer.RegistCallBack(3.6f, 1, (o) =>
			{
				for (int i = 0; i < _caches.Count; i++)
				{
					// Entries already destroyed compare equal to null under Unity's object rules
					// and are skipped.
					if(_caches[i]==null)
						continue;
					Animator anim = _caches[i].GetComponent<Animator>();
					anim.enabled = true;
					AutoDestroy d = _caches[i].AddComponent<AutoDestroy>();
					d._time = 3f;
				}
				_caches.Clear();
			});
		}
        public TTransitionState() : base()
        {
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

            // The preload states disable this Animator when loading the cube; enabling it here
            // starts the animation that OnUpdate waits on.
            _anim = _fsm.Owner.Cube.GetComponent<Animator>();
            _anim.enabled = true;

            config_theme table = fsm.Owner.GetTheme();

			if(SceneAnims.Instance!=null)
			{
				for(int i=0;i<SceneAnims.Instance.Anims.Length;i++)
				{
					if(SceneAnims.Instance.Anims[i]==null)
						continue;
					SceneAnims.Instance.Anims[i].enabled = true;
				}
			}
            SoundMgr.Instance.StopAll();
            SoundMgr.Instance.PlaySoundEffect(table.transition_music);
            // Resetting these lets effects spawn again on each new entry, 1.5 s after it.
            _isLoad = false;
            _time = 0;
        }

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

        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
			_time+=elapseSeconds;
			// From 1.5 s onward LoadEff is called every frame. The load flag makes only the
			// first call of each entry spawn effects.
			if(_time>=1.5f)
			{
				LoadEff();
			}
            if (_fsm.Owner.IsResourceLoaded())
            {
               
                // normalizedTime reaches 1 once layer 0's current state has played through. The
                // enabled check, with the Animator disabled right after, makes the switch to
                // Prepare happen once per entry.
                if (_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f && _anim.enabled)
                {
                    _anim.enabled = false;
                    var ListPlayer = fsm.Owner.GetAllPlayers();
                    for (int i = 0; i< ListPlayer.Count;i++)
                    {
                        ListPlayer[i].SetTowerState(TowerState.Appear);
                    }
                    ChangeState(fsm, "Prepare");
                }
            }
        }

        protected internal override void OnLeave(IFsm<BattleBase> fsm, bool isShutdown)
        {
            base.OnLeave(fsm, isShutdown);
        }

    }
}
