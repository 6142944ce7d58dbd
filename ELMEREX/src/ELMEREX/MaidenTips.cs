/*
 * Shows a tip popup chosen from the maiden table and links it to another screen. CheckCondition
 * picks the entry, and Show loads that entry into the popup. Show must therefore follow a
 * CheckCondition call that returned true. OnLinkBt then uses the entry loaded by Show, and both
 * the link button and the mask close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;
using Spine;

namespace ELMEREX
{
    public class MaidenTips : MonoBehaviour
    {
        public ItemChildren Child;
        int _id;
        public Animator Anim;
        public GameObject Mask;
        config_maiden _table;
        void Start()
        {

        }

        /// <summary>
        /// Keeps each entry whose miss condition passes, sorts them by ascending priority and
        /// stores the first one's id, so priority 1 wins over priority 3. When nothing passes, _id
        /// keeps its previous value and the method returns false.
        /// </summary>
        public bool CheckCondition()
        {
            List<config_maiden> arr = new List<config_maiden>();
            foreach (var item in Data.Maidens.Values)
            {
                if (Data.CheckMissConditon(item.id))
                {
                    arr.Add(item);
                }
            }
            arr.Sort((a, b) =>
            {
                return a.priority.CompareTo(b.priority);
            });
            if (arr.Count > 0)
            {
                _id = arr[0].id;
            }
            return arr.Count > 0;
        }

        void OnStart(TrackEntry te)
        {
        }

        void OnComplete(TrackEntry te)
        {
        }

        public void OnLinkBt()
        {
            gameObject.SetActive(false);
            FinishPresent fp = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
            FinishView fv = fp.GetView("finish") as FinishView;
            fv.OnConfirmBt(null);
            MainPresent mp = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            // A link value of mission makes the main presenter open the chest automatically. Any
            // other value is passed on as the view to open.
            if (_table.link == "mission")
            {
                mp.autoClickChest = true;
            }
            else
            {
                mp.AutoOpenView = _table.link;
            }
        }
        public void OnClickMask()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            _table = Data.Maidens[_id];
            // The mask object is shown only when click_close is 1.
            Mask.SetActive(_table.click_close == 1);
            if (string.IsNullOrEmpty(_table.anim) == false)
            {
                Anim.Play(_table.anim);
            }
            if (_table.sound != 0)
            {
                SoundMgr.Instance.PlaySoundEffect(_table.sound);
            }
            Extension.SetText(Child.textList[0], _table.content);
            if (string.IsNullOrEmpty(_table.link) == false)
            {
                Child.objList[0].SetActive(true);
                Extension.SetText(Child.textList[1], _table.link_name);
            }
            else
            {
                Child.objList[0].SetActive(false);
            }
        }

        [ContextMenu("测试")]
        void Test()
        {
            var m = Data.Maidens[1];
        }
    }
}
