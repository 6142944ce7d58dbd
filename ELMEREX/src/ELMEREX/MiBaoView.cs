/*
 * Fills a grid of slots from the consume-prop config table each time the view opens, showing each
 * entry's icon and how many the player holds, and dims the icon when none are held. During
 * filling, each slot's parent is renamed to its config key. Selecting a slot, either by click or
 * automatically for the first placed entry, parses that name back into a key. The key then fills
 * the detail texts and moves the arrow under the slot. The back button closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class MiBaoView : BaseView
    {
        private MiBaoPresent _present;

        /// <summary>
        /// Config key of the selected entry, where 0 means nothing is selected yet; ClickItemBtn
        /// writes it through TryParse, which leaves 0 when the name is not a number.
        /// </summary>
        private int selecId;

        public MiBaoView()
        {
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var b = base.Init(name, pre, root);
            _present = pre as MiBaoPresent;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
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
            Transform allItems = root.GetGO("Items").transform;
            ItemChildren ic = null;
            Transform itemF = null;
            // One-based position of the config entry, tried first as the child name; for example,
            // the third entry with key 205 looks for "3/item" and then falls back to "205/item".
            int count = 1;
            int holdCount = 0;
            selecId = 0;

            var prefabPresenter = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            var playerBagConsumeProps = prefabPresenter.GetModel().allConsumeProp;
            // Every slot is hidden first, so slots that no config entry reaches stay hidden when
            // the view is reopened.
            for (int i = 0; i < allItems.childCount; i++)
            {
                itemF = allItems.GetChild(i).Find("item");
                if (itemF != null)
                {
                    itemF.gameObject.SetActive(false);
                }
            }
            foreach (KeyValuePair<int, config_consume_prop> o in Data.Consume_props)
            {
                itemF = allItems.Find(count + "/item");
                if (itemF == null)
                {
                    itemF = allItems.Find(o.Key + "/item");
                }

                if (itemF != null)
                {
                    // The first entry that finds a slot becomes the default selection.
                    if (selecId <= 0)
                    {
                        selecId = o.Key;
                    }
                    if (playerBagConsumeProps.ContainsKey(o.Key))
                    {
                        holdCount = playerBagConsumeProps[o.Key].num.Value;
                    }
                    else
                    {
                        holdCount = 0;
                    }

                    itemF.gameObject.SetActive(true);
                    // Naming the slot after its key lets ClickItemBtn parse it and lets the lookup
                    // below find it. On a later open the position lookup may then miss and use the
                    // key fallback instead.
                    itemF.parent.name = o.Key + string.Empty;

                    ic = itemF.GetComponent<ItemChildren>();
                    ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", o.Value.icon);
                   
                    ic.textList[0].text = holdCount + string.Empty;

                    // Grey tint marks props the player holds none of; any count above zero
                    // restores full white.
                    if (holdCount == 0)
                    {
                        ic.imgList[0].color = new Color32(105, 105, 105, 255);
                    }
                    else
                    {
                        ic.imgList[0].color = new Color32(255, 255, 255, 255);
                    }

                    RigisterButtonObjectEvent(itemF.parent.gameObject, ClickItemBtn);
                }
                count++;
            }

            // Looks the slot up by the key name set during filling, so the detail panel shows the
            // first entry on open.
            if (selecId > 0)
            {
                ClickItemBtn(root.GetGO("Items").transform.Find(selecId + string.Empty).gameObject);
            }

            // Runs only when the selection is not a config key, such as when no slot was placed.
            // It then takes the first key from the player's bag without refreshing the panel.
            if (Data.Consume_props.ContainsKey(selecId) == false && playerBagConsumeProps.Count > 0)
            {
                var enumerator = playerBagConsumeProps.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    selecId = enumerator.Current.Key;
                }
            }
        }

        void ClickItemBtn(GameObject go)
        {
            // TryParse assigns selecId even on failure, and in that case the panel is left
            // untouched.
            if (int.TryParse(go.name, out selecId)){
                root.allItemChildren[0].textList[0].SetText(Data.Consume_props[selecId].name);
                root.allItemChildren[0].textList[1].SetText(Data.Consume_props[selecId].des); 
                // The limit text is a format key with two arguments, bag maximum and carry
                // maximum, each wrapped in white colour tags.
                root.allItemChildren[0].textList[2].Format(Data.Consume_props[selecId].limit, "<color=#FFFFFF>"+Data.Consume_props[selecId].max_bag+"</color>","<color=#FFFFFF>" + Data.Consume_props[selecId].max_carry + "</color>");

                Transform tran = root.GetGO("Arrow").transform;
                // Only the x position follows the slot, so the arrow keeps its own row height and
                // depth.
                tran.position = new Vector3(go.transform.position.x, tran.position.y, tran.position.z);
            }
        }

        void ClickBackBtn(GameObject go)
        {
            Close();
        }

    }
}
