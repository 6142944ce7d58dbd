/*
 * Lets the player fill the item slots of the fight setting held by the prefab presenter. The prop
 * list is built once at Init from Data.Props, while slot state is read fresh from PrefabPresent's
 * fight setting on every redraw. Tapping a slot selects it if it is open, tapping a prop sends
 * C2S_ChangeItem for the selected slot, and the unlock button sends C2S_UnlockItem. Both replies
 * lead to a new C2S_SeePrefab request and a redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// Default carried items: the item slots of the fight setting (goods_cell of them open), a
    /// button that unlocks the next slot, and the props that can be put in the selected slot.
    /// </summary>
    public class DefaultItemView : BaseView
    {
        private DefaultItemPresent _present;
        private PrefabPresent prefabP;
        private Transform cells;
        private Transform propListContent;
        /// <summary>
        /// Index of the selected slot among the children of Cells; reset to the first slot each
        /// time the view opens.
        /// </summary>
        private int selectCell;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool res = base.Init(name, pre, root);
            _present = pre as DefaultItemPresent;
            InitOnce();
            return res;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            cells = root.GetGO("Cells").transform;
            propListContent = root.GetGO("PropListContent").transform;
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("UnlockBtn"), ClickUnlockBtn);
            for (int i = 0; i < cells.childCount; i++)
            {
                RigisterButtonObjectEvent(cells.GetChild(i).gameObject, ClickCell);
            }
            foreach (var prop in Data.Props)
            {
                // Props with a bring_max of 0 or less are left out of the list.
                if (prop.Value.bring_max <= 0)
                {
                    continue;
                }
                // Cell names are the prop id as text.
                ItemChildren item = GameUtil.CloneReuseObject(propListContent, prop.Key + string.Empty).GetComponent<ItemChildren>();
                item.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/fight", prop.Value.icon);
                RigisterButtonObjectEvent(item.gameObject, ClickProp);
            }
        }

        void OnViewOpen(BaseView v)
        {
            PresenterMgr.Instance.OpenView("popmenu");
            // prefabP is looked up on the first open, not in Init, and must be set before
            // UpdateCells reads the fight setting.
            if (prefabP == null)
            {
                prefabP = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            }
            MessageCenter.AddMsgListener("UnlockItem", OnItemChange);
            MessageCenter.AddMsgListener("ChangeItem", OnItemChange);
            selectCell = 0;
            UpdateCells();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("UnlockItem", OnItemChange);
            MessageCenter.RemoveMsgListener("ChangeItem", OnItemChange);
        }

        void ClickBackBtn(GameObject go)
        {
            Close();
            PresenterMgr.Instance.OpenView("main", false);
        }

        void ClickUnlockBtn(GameObject go)
        {
            _present.GetModel().C2S_UnlockItem();
        }

        void ClickCell(GameObject go)
        {
            // The cell's sibling position under Cells is its slot index. Taps on locked slots, at
            // or past the open count, are ignored. Example: with 3 open slots, tapping the fourth
            // child (index 3) does nothing.
            int index = go.transform.GetSiblingIndex();
            if (index < OpenCellCount())
            {
                selectCell = index;
                UpdateCells();
            }
        }

        void ClickProp(GameObject go)
        {
            int id;
            // The prop id is read back from the cell name; a name that does not parse sends
            // nothing.
            if (int.TryParse(go.name, out id))
            {
                _present.GetModel().C2S_ChangeItem(selectCell, id);
            }
        }

        /// <summary>
        /// The replies carry no data: the fight setting is asked for again and redrawn.
        /// </summary>
        void OnItemChange(KeyValuesUpdate kvu)
        {
            prefabP.GetModel().C2S_SeePrefab();
            // Runs straight after the request and reads whatever fight setting the prefab model
            // holds at that moment.
            UpdateCells();
        }

        int OpenCellCount()
        {
            pbFightSetting fs = prefabP.GetModel().GetFightSetting();
            // When the setting has no goods_cell, the config's init_goods_cell is used. Example:
            // with goods_cell unset and init_goods_cell 2, slots 0 and 1 are open.
            return fs.goods_cellSpecified ? fs.goods_cell.Value : Data.Constant.init_goods_cell;
        }

        /// <summary>
        /// Slot i shows goods_list[i]; objList[0] marks a locked slot, objList[1] the selection.
        /// </summary>
        void UpdateCells()
        {
            pbFightSetting fs = prefabP.GetModel().GetFightSetting();
            int open = OpenCellCount();
            for (int i = 0; i < cells.childCount; i++)
            {
                ItemChildren ic = cells.GetChild(i).GetComponent<ItemChildren>();
                ic.objList[0].SetActive(i >= open);
                ic.objList[1].SetActive(i == selectCell);
                // A slot shows an icon only if goods_list reaches that index and its goods_id is a
                // known prop. A missing id reads as 0 and shows nothing unless 0 is a key in
                // Data.Props.
                bool has = i < fs.goods_list.Count && Data.Props.ContainsKey(fs.goods_list[i].goods_id.GetValueOrDefault());
                ic.imgList[0].gameObject.SetActive(has);
                if (has)
                {
                    ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/fight", Data.Props[fs.goods_list[i].goods_id.Value].icon);
                }
            }
            // The unlock button is hidden once every slot under Cells is open, for example 4 open
            // of 4 children.
            root.GetGO("UnlockBtn").SetActive(open < cells.childCount);
        }
    }
}
