/*
 * Shows the level-up popup. It displays the previous and new level as two-digit sprite numbers,
 * the unlocks gained at the new level, and the next level that unlocks anything, with that level's
 * unlocks. Opening it also plays a sound effect and clears MainPresent.lastLv. Closing sends the
 * CheckUnlock message. The confirm button closes the popup and asks the main view to run its fight
 * level-up check.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// 修士升级
    /// </summary>
    public class LvUpView : BaseView
    {
        PopMenuPresent _present;
        /// <summary>
        /// Looked up from PresenterMgr on the first open and kept for later opens.
        /// </summary>
        UserPresent user_present;
        public LvUpView() { }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool initRes = base.Init(name, pre, root);
            _present = pre as PopMenuPresent;

            InitOnce();

            return initRes;
        }

        void InitOnce()
        {
            ViewOpenEvent += (OnViewOpen);
            ViewCloseEvent += (OnViewClose);
            RigisterButtonObjectEvent(root.GetGO("SureBtn"), ClickSureBtn);
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {
            MessageCenter.SendMessage("CheckUnlock");
        }

        void Init()
        {
            if (user_present == null)
                user_present = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            int currentLv = user_present.GetLevel();

            // D2 pads the level to two digits so each character picks one digit sprite: level 7
            // gives "07", loading alt1_popmenu_zi00 and alt1_popmenu_zi07. Only the first two
            // characters are used, so the display covers levels 0 to 99.
            string lvstr = string.Format("{0:D2}", currentLv);
            string lastLvstr = string.Format("{0:D2}", _present.lastLv);

            root.allItemChildren[0].imgList[2].sprite = ResourceManager.Instance.LoadSprite("ui/popmenu", "alt1_popmenu_zi0"+ lvstr[0]);
            root.allItemChildren[0].imgList[3].sprite = ResourceManager.Instance.LoadSprite("ui/popmenu", "alt1_popmenu_zi0" + lvstr[1]);
            root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/popmenu", "alt1_popmenu_zi0" + lastLvstr[0]);
            root.allItemChildren[0].imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/popmenu", "alt1_popmenu_zi0" + lastLvstr[1]);

            // Data.User_lvs is indexed directly, so the current level must exist in that table; a
            // null or empty unlock list hides the current-unlocks label instead.
            int[] curUnlocksID = Data.User_lvs[currentLv].unlocks_id;
            if (curUnlocksID != null && curUnlocksID.Length > 0)
            {
                
                root.GetGO("CurUnlockLabel").SetActive(true);
                Transform curtarget = root.GetGO("CurUnlockContent").transform;
                // Old entries are recycled first. Then one text item per unlock id is cloned,
                // named after the id and showing that unlock's description.
                GameUtil.ReuseDestroyObj(curtarget);
                GameObject newObj = null;
                for (int i = 0; i < curUnlocksID.Length; i++)
                {
                    newObj = GameUtil.CloneReuseObject(curtarget, curUnlocksID[i] + "");
                    newObj.GetComponent<Text>().SetText(Data.Unlocks[curUnlocksID[i]].des);
                }
            }
            else
            {
                root.GetGO("CurUnlockLabel").SetActive(false);
            }
            int nextLv = currentLv + 1;
            int[] nextUnlocks = null;

            // Scans upward from the level after the current one until a level with unlocks appears
            // or the table has no next key. With current level 5 and unlocks first at level 8,
            // nextLv ends at 8. If none is found, nextLv is one past the last consecutive level
            // and nextUnlocks stays null, which hides the next-unlocks label.
            while (Data.User_lvs.ContainsKey(nextLv))
            {
                if (Data.User_lvs[nextLv].unlocks_id != null && Data.User_lvs[nextLv].unlocks_id.Length > 0)
                {
                    nextUnlocks = Data.User_lvs[nextLv].unlocks_id;
                    break;
                }

                nextLv++;
            }
            // The next-level text is written even when no later level unlocks anything.
            root.allItemChildren[0].textList[0].Format("popmenu_3",nextLv);
            if (nextUnlocks!=null&&nextUnlocks.Length > 0)
            {
                root.GetGO("NextUnlockLabel").SetActive(true);
                Transform nexttarget = root.GetGO("NextUnlockContent").transform;
                GameUtil.ReuseDestroyObj(nexttarget);
                GameObject newObj = null;
                for (int i = 0; i < nextUnlocks.Length; i++)
                {
                    newObj = GameUtil.CloneReuseObject(nexttarget, nextUnlocks[i] + "");
                    newObj.GetComponent<Text>().SetText(Data.Unlocks[nextUnlocks[i]].des);
                }
            }
            else
            {
                root.GetGO("NextUnlockLabel").SetActive(false);
            }
               
            SoundMgr.Instance.PlaySoundEffect(30014);
            //需要清楚人物的升级信息。
            MainPresent main_present=PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            main_present.lastLv = 0;
        }
        void ClickSureBtn(GameObject go)
        {
            Close();
            MainPresent main_present=PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            MainView main_view = main_present.GetView("main") as MainView;
            // When the main view is missing or is not a MainView, the fight level-up check is
            // skipped.
            if(main_view==null)
            {
                return;
            }
            main_view.CheckFightLvUp();
        }
    } 
}
