/*
 * Runs the login screen. It restores the last account name from PlayerPrefs, filters typed account
 * text each frame, lets the player toggle and save a server IP field, and logs in through the SDK.
 * On open it hooks the main scene's init event; the first time that fires, the camera loading
 * animation starts and the screen stays hidden until UpdateView sees the animation finish. Login
 * reuses the SDK user id and token cached on the presenter when either is present. Otherwise it
 * starts an SDK login, whose success callback caches the id and token and whose failure starts
 * login again.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ELMEREX
{
    /// <summary>
    /// 登录界面
    /// </summary>
    public class LoginView : BaseView
    {
        /// <summary>
        /// _load stays true until the first scene-load callback has started the loading animation;
        /// _playLoading is true while UpdateView waits for that animation to end.
        /// </summary>
        bool _load;
        bool _playLoading;
        LoginPresent _present;
        InputField _account;
        FilterHelper _filter;
        /// <summary>
        /// The last account text seen, compared each frame so the filter runs only after the text
        /// changes.
        /// </summary>
        string _lastInput;

        public LoginView() { }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool initRes = base.Init(name, pre, root);
            _present = (LoginPresent)pre;
            InitOnce();
            return initRes;
        }

        void InitOnce()
        {
            _filter = new FilterHelper();
            _account = root.GetGO("Account").GetComponent<InputField>();

            if (PlayerPrefs.HasKey(("Account")))
            {
                _account.text = PlayerPrefs.GetString("Account");
            }

            // Seeded with the restored account, so the first UpdateView does not filter text that
            // has not changed.
            _lastInput = _account.text;

            EventTriggerListener.Get(root.objs[3]).onClick += SetIPClick;
            GameObject inputIp = this.UIRoot.objs[4].transform.Find("Button").gameObject;
            EventTriggerListener.Get(inputIp).onClick += (SaveIP);

            // Both start hidden. SetIPClick flips objs[5], and SaveIP stores the text of objs[4]'s
            // input under the IPConfig key, then hides objs[5].
            this.UIRoot.objs[3].SetActive(false);
            this.UIRoot.objs[4].SetActive(false);

            ViewOpenEvent += (OnViewOpen);
            ViewCloseEvent += (OnViewClose);
            RigisterButtonObjectEvent(root.GetGO("Bt_denglu01"), OnClickLoginBtn);
            _load = true;
            _playLoading = false;
            this.root.objs[0].SetActive(false);
            this.root.objs[1].SetActive(false);

            // The callbacks are assigned with =, replacing any handler set on the SDK interface
            // before.
            SDKInterface.Instance.OnLoginSuc = (result) => { OnLoginSuc(result); };
            SDKInterface.Instance.OnLoginFail = (msg) => { OnLoginFail(msg); };
        }

        void OnViewOpen(BaseView v)
        {
            Init();
            // With neither an SDK token nor a user id cached, login starts by itself every time
            // the view opens.
            if (_present.SDKToken == string.Empty && _present.SDKUserid == string.Empty)
            {
                OnClickLoginBtn(null);
            }
        }
        void SetIPClick(GameObject g)
        {
            bool isActive = this.UIRoot.objs[5].activeInHierarchy;
            this.UIRoot.objs[5].SetActive(!isActive);
        }

        void SaveIP(GameObject g)
        {
            InputField input=  this.UIRoot.objs[4].GetComponentInChildren<InputField>();
            PlayerPrefs.SetString("IPConfig", input.text );
            this.UIRoot.objs[5].SetActive(false);
        }

        void OnViewClose(BaseView v)
        {

        }

        void Init()
        {
            // Subscribes on each open; OnSceneLoaded removes itself after running, so each
            // subscription fires at most once.
            MainScene.OnInit += OnSceneLoaded;

            root.transform.Find("Version").GetComponent<Text>().text = Application.version;
        }

        void OnSceneLoaded()
        {
            MainScene.Instance.doorAni.gameObject.SetActive(true);
            //播放背景音乐
            SoundMgr.Instance.PlayBgMusic(10001);

            // Only the first scene load plays the loading camera animations from time 0 at speed 1
            // and hides this screen; setting _playLoading hands the wait to UpdateView.
            if (_load)
            {
                MainScene.Instance.porCameraAni.SetFloat("speed", 1f);
                MainScene.Instance.lanCameraAni.SetFloat("speed", 1f);
                MainScene.Instance.porCameraAni.Play("loading", 0, 0);
                MainScene.Instance.lanCameraAni.Play("loading", 0, 0);
                _load = false;
                _playLoading = true;
                this.root.gameObject.SetActive(false);
            }
            MainScene.OnInit -= OnSceneLoaded;
        }
        //SDK登录
        public void OnClickLoginBtn(GameObject go)
        {
            string lastsdk_uid = _present.SDKUserid;
            string lastsdk_token = _present.SDKToken;
            // Both empty: start an SDK login. Switchaccount chooses between the account-switch
            // flow and the default login; the result comes back through OnLoginSuc or OnLoginFail.
            if (string.IsNullOrEmpty(lastsdk_uid) && string.IsNullOrEmpty(lastsdk_token))
            {
                if (SDKManager.Switchaccount)
                    SDKInterface.Instance.SwitchAccout();
                else SDKManager.Instance.LoginDefault();
            }
            else
            {
                // Otherwise the cached credentials go straight to the presenter.
                _present.Login(lastsdk_uid, lastsdk_token);
            }
        }
        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);

            // The filtered text is written back and remembered, so the next frame sees no change
            // and does not filter again.
            if (_account.text != _lastInput)
            {
                _account.text = _filter.Detect(_account.text);
                _lastInput = _account.text;
            }

            if (_playLoading)
            {
                // A normalizedTime above 1 means the portrait camera's current state on layer 0
                // has played past its full length; the login screen is then shown again.
                if (MainScene.Instance.porCameraAni.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                {
                    _playLoading = false;
                    root.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 屏幕方向调整回调
        /// </summary>
        /// <param name="oritentation"></param>
        public override void OnOrientationChange(ScreenOrientation oritentation)
        {
            if(root==null)
            {
                return;
            }
            ViewOritentation[] itemChildren = root.GetComponentsInChildren<ViewOritentation>();
            if (itemChildren != null && itemChildren.Length > 0)
            {
                for (int i = 0; i < itemChildren.Length; i++)
                {
                    itemChildren[i].SetOritentation(oritentation);
                }
            }
        }

        void OnLoginSuc(SDKLoginResult result)
        {
            // The id and token are only cached here; a later OnClickLoginBtn passes them to
            // _present.Login.
            _present.SDKUserid = result.userId;
            _present.SDKToken = result.token;
        }

        void OnLoginFail(string msg)
        {
            // A failed SDK login runs the login flow again, which starts another SDK login while
            // no credentials are cached.
            OnClickLoginBtn(null);
        }

    }
}
