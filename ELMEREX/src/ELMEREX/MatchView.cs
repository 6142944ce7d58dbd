using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class MatchView : BaseView
    {
        private MatchPresent _present;
        private int _count;
        private int _timeEllapse;

        private int lightPointIndex = -1;
        private readonly float linghtPointInterval = 0.5f;
        private float linghtTime= 0.0f;
        private List<Animator> allPoint = new List<Animator>();
        private bool _success;

        public MatchView()
        {
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var b =  base.Init(name, pre, root);
            _present = (MatchPresent)pre;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            RigisterButtonObjectEvent(root.objs[3], ClickCancelMatch);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {
            TimeManager.Instance.RemoveTimer("MatchTimer");

            while (allPoint.Count>0)
            {
                GameObject.Destroy(allPoint[0].gameObject);
                allPoint.RemoveAt(0);
            }
        }
        void Timer(object o = null)
        {
            _timeEllapse++;

            if (root != null)
            {
                root.allItemChildren[1].textList[0].Format("match_4",_timeEllapse);
            }
        }

        void Init()
        {
            root.objs[3].SetActive(true);
            SoundMgr.Instance.StopAll();
            SoundMgr.Instance.PlayBgMusic(10002);

            root.objs[1].SetActive(false);
            root.objs[2].SetActive(false);

            _timeEllapse = 0;
            root.allItemChildren[0].textList[0].SetText("match_6");
            root.allItemChildren[1].textList[0].Format("match_4", _timeEllapse);

            TimerItem ti = TimeManager.Instance.GetTimer("MatchTimer");
            ti.RegistCallBack(1f, 0, new Action<object>(Timer), null);

            lightPointIndex = -1;
            linghtTime = 0;
            for (int i = 1; i <= 5; i++)
            {
                GameObject a = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_matching", "vfx_ui_matching");
                allPoint.Add(a.GetComponent<Animator>());
                a.transform.SetParent(root.GetGO("Point").transform);
                a.transform.localScale = Vector3.one;
            }
            _success = false;
          
        }

        public void ClickCancelMatch(GameObject go = null)
        {
#if UNITY_EDITOR
            Debug.Log("take count " + (_count - TimeManager.Instance.CurrentTime));
#endif
            TimeManager.Instance.RemoveTimer("MatchTimer");
            _present.CancelMatch();
            SoundMgr.Instance.PlayBgMusic(10001);
            Close();
        }

        public void OnMatchSuccess()
        {
            TimeManager.Instance.RemoveTimer("MatchTimer");
            if (root != null)
            {
                root.objs[3].SetActive(false);
                root.allItemChildren[0].textList[0].SetText("match_2");
                root.allItemChildren[1].textList[0].SetText("match_5");
            }

            _success = true;

            var delay = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel().DelayTime;
            var timer =  TimeManager.Instance.GetTimer("MatchException");
            timer.RegistCallBack(delay, 1, new Action<object>(closeSelf), null);
        }

        public void closeSelf(object param)
        {
            Close();
        }
        public override void UpdateView(float deltatime)
        {
            base.UpdateView(deltatime);

            linghtTime = linghtTime + deltatime;
            if (linghtTime > linghtPointInterval)
            {
                linghtTime = 0;
                lightPointIndex++;
                if (lightPointIndex == allPoint.Count)
                {
                    lightPointIndex = -1;
                }
                if (lightPointIndex >= 0)
                {
                    allPoint[lightPointIndex].gameObject.SetActive(false);
                    allPoint[lightPointIndex].gameObject.SetActive(true);
                    allPoint[lightPointIndex].enabled = true;
                }
            }
        }
    }
}
