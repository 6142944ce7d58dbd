/*
 * Shows a full-screen loading transition effect while the game switches screens, through one
 * shared instance created on first access. StartIn loads the effect under the UI root, closes all
 * open views and raises inTransition. StartOut closes the main and match views, plays the fade-out
 * and clears the flag. The class is not a MonoBehaviour, so Unity does not call its OnDestroy;
 * other code must call it directly.
 */
using UnityEngine;

namespace ELMEREX
{
    public class GameTransition
    {
        static GameTransition _inst;
        public static GameTransition Instance
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GameTransition();
                }
                return _inst;
            }
        }

        GameObject _eff;
        Camera _cam;
        Animator _anim;
        public bool inTransition;
        private GameTransition() { }

        private void Load()
        {
            _eff = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_loading_transition");
            _eff.AddComponent<DontDestroyGo>();
            // Puts the effect and its children on layer 5, Unity's built-in UI layer.
            GoUtils.SetLayer(_eff, 5);
            _eff.transform.SetParent(UIManager.Instance.UIRoot, false);
            _eff.transform.localScale = Vector3.one;
            _anim = _eff.GetComponent<Animator>();
            PresenterMgr.Instance.CloseAllViews();
        }

        public void StartIn()
        {
            Load();
            inTransition = true;
        }

        public void StartOut()
        {
            var presenter = PresenterMgr.Instance.GetPresenter("main");
            presenter.CloseView("main");
            presenter = PresenterMgr.Instance.GetPresenter("match");
            if (presenter != null)
            {
                presenter.CloseAllView();
            }
            // The fade-out runs only if StartIn has loaded the effect. The timer named
            // GameTransition then calls Hide, which destroys it.
            if (_anim != null)
            {
                _anim.Play("vfx_loading_transition_fadeout");
                TimerItem timer = TimeManager.Instance.GetTimer("GameTransition");
                timer.RegistCallBack(1, 1, Hide, null, true);
            }
            inTransition = false;
        }

        void Hide(object o)
        {
            GameObject.Destroy(_eff);
        }

        public void OnDestroy()
        {
            TimeManager.Instance.RemoveTimer("GameTransition");
            inTransition = false;
            if (_eff != null)
            {
                GameObject.Destroy(_eff);
                _eff = null;
            }
        }
    }
}
