/*
 * Shows one battle event as a widget with three children: a collapsed icon (child 0), a
 * description panel (child 1) and a title banner for a new event (child 2). Init wires the clicks,
 * fills sprites and text from the Data.Events row, then either plays the banner and destroys
 * itself or shows the icon. Clicking the icon slides the panel in, and clicking the panel slides
 * it out. These DOTween sequences are kept in _seq.
 */
using DG.Tweening;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class EventItem : MonoBehaviour
    {
        public ItemChildren Comp;

        private config_event _table;
        public protobuf.pbEvent EvData;

        Sequence _seq;

        void Start()
        {

        }

        public void Init(protobuf.pbEvent e, bool isNew = false)
        {
            // Comp.children must have at least three entries, and each needs the imgList and
            // textList slots indexed below. The handlers are reassigned on every Init.
            EventTriggerListener.Get(Comp.children[0].gameObject).onClick = OnClick;
            EventTriggerListener.Get(Comp.children[1].gameObject).onClick = OnHide;

            // Every child is hidden first; the isNew path below shows child 2, otherwise child 0.
            for (int i = 0; i < Comp.children.Length; i++)
            {
                Comp.children[i].gameObject.SetActive(false);
            }

            EvData = e;
            // A null id is looked up as 0. If no row matches or its icon is empty, the sprites and
            // texts keep their old contents, but the event is still stored and shown.
            if (Data.Events.TryGetValue(e.id.GetValueOrDefault(), out _table) && !string.IsNullOrEmpty(_table.icon))
            {
                Comp.children[0].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", _table.icon);
                Comp.children[1].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", _table.icon);
                Comp.children[1].textList[0].SetText(_table.dec);
                Comp.children[2].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", _table.icon);
                Comp.children[2].textList[0].SetText(_table.event_title);
            }

            if (isNew)
            {
                Comp.children[2].gameObject.SetActive(true);
                _seq = DOTween.Sequence();
                // The banner slides to local x -323 in 0.1 s, stays for 2 s, and then the callback
                // destroys the whole item. A new event therefore never reaches the collapsed icon.
                _seq.Append(Comp.children[2].transform.DOLocalMoveX(-323, 0.1f));
                _seq.AppendInterval(2f);
                _seq.AppendCallback(() =>
                {
                    Destroy(gameObject);
                });
            }
            else
            {
                Comp.children[0].gameObject.SetActive(true);
            }
        }

        public void Refresh()
        {

        }

        private void OnClick(GameObject g)
        {
            Comp.children[0].gameObject.SetActive(false);
            Comp.children[1].gameObject.SetActive(true);

            _seq = DOTween.Sequence();
            _seq.Append(Comp.children[1].transform.DOLocalMoveX(-138, 0.1f));
        }

        private void OnHide(GameObject g)
        {
            _seq = DOTween.Sequence();
            // The panel opens at x -138 and closes at x 144. The icon reappears only in the
            // callback, after the 0.1 s slide ends.
            _seq.Append(Comp.children[1].transform.DOLocalMoveX(144, 0.1f));

            _seq.AppendCallback(() =>
            {
                Comp.children[1].gameObject.SetActive(false);
                Comp.children[0].gameObject.SetActive(true);
            });
        }

        private void OnDestroy()
        {

        }
    }
}
