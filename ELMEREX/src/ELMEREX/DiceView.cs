/*
 * Lists the dice marked as usable and lets the player pick the one used in battle. The sorted id
 * list and its cells are built once at Init. The selection is local state, while the fight setting
 * from PrefabPresent supplies the owned dice (dice_list) and the dice in use (dice). Using a dice
 * writes it into that setting and calls C2S_PrefabChange, and each DiceChange message redraws the
 * cells.
 */
using System.Collections.Generic;
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// Dice selection: one cell per dice marked is_use, in config sort order. A dice in the fight
    /// setting's dice_list can be set as the battle dice (C2S_PrefabChange, answered by
    /// "DiceChange").
    /// </summary>
    public class DiceView : BaseView
    {
        private PrefabPresent prefabP;
        private MainPresent main_present;
        private Transform diceListContent;
        private List<int> allSortDice;
        /// <summary>
        /// Id of the highlighted dice. It is reset to the dice in use each time the view opens and
        /// can be any listed dice, owned or not.
        /// </summary>
        private int selectId;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool res = base.Init(name, pre, root);
            InitOnce();
            return res;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            allSortDice = new List<int>();
            foreach (var dice in Data.Fight_dices)
            {
                if (dice.Value.is_use == 1)
                {
                    allSortDice.Add(dice.Key);
                }
            }
            // Sorted by the config sort field in ascending order, so cells are created in that
            // order. List.Sort is not stable, so dice that share a sort value have no fixed order
            // between them.
            allSortDice.Sort((x, y) => Data.Fight_dices[x].sort.CompareTo(Data.Fight_dices[y].sort));

            diceListContent = root.GetGO("DiceListContent").transform;
            RigisterButtonObjectEvent(root.GetGO("BackBtn"), ClickBackBtn);
            RigisterButtonObjectEvent(root.GetGO("UseBtn"), ClickUseBtn);
            for (int i = 0; i < allSortDice.Count; i++)
            {
                // Cell names are the dice id as text.
                ItemChildren item = GameUtil.CloneReuseObject(diceListContent, allSortDice[i] + string.Empty).GetComponent<ItemChildren>();
                item.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[allSortDice[i]].icon);
                RigisterButtonObjectEvent(item.gameObject, ClickDiceBtn);
            }
        }

        void OnViewOpen(BaseView v)
        {
            PresenterMgr.Instance.OpenView("popmenu");
            // The presenters are looked up on the first open, not in Init; prefabP must exist
            // before the fight setting is read below.
            if (main_present == null)
            {
                main_present = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            }
            if (prefabP == null)
            {
                prefabP = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            }
            MessageCenter.AddMsgListener("DiceChange", UseSuccess);
            selectId = prefabP.GetModel().GetFightSetting().dice.GetValueOrDefault();
            UpdateAllDiceState();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("DiceChange", UseSuccess);
        }

        void ClickBackBtn(GameObject go)
        {
            main_present.UpdateShowDice(0);
            Close();
            PresenterMgr.Instance.OpenView("main", false);
        }

        void ClickDiceBtn(GameObject go)
        {
            int id;
            if (int.TryParse(go.name, out id))
            {
                // Any listed dice can be selected, including one the player does not own.
                // Ownership is checked only when Use is pressed.
                selectId = id;
                UpdateAllDiceState();
            }
        }

        void ClickUseBtn(GameObject go)
        {
            pbFightSetting fs = prefabP.GetModel().GetFightSetting();
            // Nothing is sent when nothing is selected, when the dice is not owned, or when it is
            // already in use.
            if (selectId == 0 || !fs.dice_list.Contains(selectId) || fs.dice.GetValueOrDefault() == selectId)
            {
                return;
            }
            // The new dice is written into the fight setting before C2S_PrefabChange is called.
            // The cells are not redrawn until DiceChange arrives.
            fs.dice = selectId;
            prefabP.GetModel().C2S_PrefabChange();
        }

        void UseSuccess(KeyValuesUpdate kvu)
        {
            UpdateAllDiceState();
        }

        /// <summary>
        /// objList[0] marks the dice in use, objList[1] a dice not owned, objList[2] the selection.
        /// </summary>
        void UpdateAllDiceState()
        {
            pbFightSetting fs = prefabP.GetModel().GetFightSetting();
            int id;
            for (int i = 0; i < diceListContent.childCount; i++)
            {
                Transform child = diceListContent.GetChild(i);
                // Children whose names are not numbers are skipped.
                if (!int.TryParse(child.name, out id))
                {
                    continue;
                }
                ItemChildren ic = child.GetComponent<ItemChildren>();
                ic.objList[0].SetActive(fs.dice.GetValueOrDefault() == id);
                ic.objList[1].SetActive(!fs.dice_list.Contains(id));
                ic.objList[2].SetActive(selectId == id);
            }
            // Use is shown only for an owned dice that is not already in use. Example: with
            // dice_list [3, 5] and dice 3, selecting 5 shows the button, while selecting 3 or 8
            // hides it.
            root.GetGO("UseBtn").SetActive(fs.dice_list.Contains(selectId) && fs.dice.GetValueOrDefault() != selectId);
        }
    }
}
