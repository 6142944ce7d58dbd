/*
 * Shows a stack of progress banners for the tasks the presenter collected in allUpdateTask, then
 * closes itself. Each open clones the "clone" template once per task under "All" and fills in its
 * description, a "cur/total" text and a slider. It then clears and drops the presenter's list, so
 * the same updates are not shown twice. One tween sequence plays the banners in turn and ends by
 * closing the view, and Close tears down the sequence and every clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using protobuf;

namespace ELMEREX
{
    public class MissionUpdateView : BaseView
    {
        MissionPresent _present;
        /// <summary>
        /// Clones waiting to animate; the queue is created lazily and emptied in Close.
        /// </summary>
        Queue<RectTransform> allObj;
        Transform cloneObj;
        Sequence seq;
        public MissionUpdateView()
        {
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var b = base.Init(name, pre, root);
            _present = pre as MissionPresent;
            InitOnce();
            cloneObj = root.GetGO("clone").transform;
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {
        }

        void Init()
        {
            InitAllMission();
        }

        public override void Close()
        {
            // Killing without completing stops the sequence without running its trailing callback,
            // which would call Close again.
            seq.Kill(false);
            seq = null;
            if (allObj != null)
            {
                while (allObj.Count > 0)
                {
                    UnityEngine.Object.Destroy(allObj.Dequeue().gameObject);
                }
            }
            base.Close();
        }

        void InitAllMission()
        {
            // With nothing to report, the view closes straight away.
            if (_present.allUpdateTask == null || _present.allUpdateTask.Count == 0)
            {
                Close();
                return;
            }
            GameObject go = null;
            ItemChildren ic = null;
            config_task table = null;
            int total = 0;
            int cur = 0;
            if (allObj == null)
            {
                allObj = new Queue<RectTransform>();
            }
            for (int i = 0; i < _present.allUpdateTask.Count; i++)
            {
                go = UnityEngine.Object.Instantiate(cloneObj.gameObject);
                go.transform.SetParent(root.GetGO("All").transform);
                go.transform.localPosition = cloneObj.localPosition;
                go.transform.localScale = cloneObj.localScale;
                ic = go.GetComponent<ItemChildren>();
                table = Data.Tasks[_present.allUpdateTask[i].id.Value];
                total = table.target[1];
                cur = _present.allUpdateTask[i].value.GetValueOrDefault();

                ic.textList[1].SetText(table.desc);
                ic.textList[0].text = cur + "/" + total;
                // Progress ratio, for example 3 of 10 gives 0.3.
                ic.objList[0].GetComponent<Slider>().value = (float)cur / (float)total;
                allObj.Enqueue(go.transform as RectTransform);
            }
            _present.allUpdateTask.Clear();
            _present.allUpdateTask = null;
            StartAnimate();
        }

        void StartAnimate()
        {
            if(allObj.Count == 0)
            {
                return;
            }
            seq = DOTween.Sequence();
            foreach (var obj in allObj)
            {
                // Each banner takes 0.5 s to slide to minus its height, holds there for 1 s with a
                // tween to the same spot, then takes 0.5 s to return to 0. Banners play one after
                // another, so n banners take 2n seconds before the view closes.
                seq.Append(obj.DOAnchorPosY(-obj.sizeDelta.y, 0.5f));
                seq.Append(obj.DOAnchorPosY(-obj.sizeDelta.y, 1));
                seq.Append(obj.DOAnchorPosY(0, 0.5f));
            }
            seq.AppendCallback(() =>
            {
                Close();
            });
        }

    }
}
