/*
 * Runs the practice screen and the PVE campaign: a chapter grid and a per-chapter level list.
 * Opening shows popmenu, fills the chapter buttons on the first opening only, and requests
 * first-award info. The PveRewardLevelList reply stores the finished level ids, and chapter clicks
 * do nothing until it arrives. A chapter click walks that chapter's levels through next_id and
 * builds one row each, marked finished, playable or locked. Closing closes popmenu, unsubscribes
 * and drops the finished list.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class PracticeView : BaseView
    {
        PracticePresent _present;
        /// <summary>
        /// Level ids added in Init and kept for the life of the view. InitAllLevels searches it for
        /// the first entry whose chapter matches the clicked one.
        /// </summary>
        List<int> allChapter = new List<int>();
        /// <summary>
        /// Finished level ids from the reply. It is null before the reply and after closing, and
        /// ClickOpenChapter returns early while it is null.
        /// </summary>
        protobuf.pbId32R allFinishLevel = null;
        public PracticeView()
        {
        }
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool ret = base.Init(name, pre, root);
            _present = pre as PracticePresent;
            InitOnce();
            return ret;
        }
        void InitOnce()
        {
            this.ViewOpenEvent += this.OnViewOpen;
            this.ViewCloseEvent += this.OnViewClose;
            this.RigisterButtonObjectEvent(this.root.GetGO("PracticeBtn"), ClickPracticeBtn);
            this.RigisterButtonObjectEvent(this.root.GetGO("BackBtn"), ClickBackBtn);
        }
        void OnViewOpen(BaseView v)
        {
            // The listener is added before the request is sent, so the reply cannot be missed.
            MessageCenter.AddMsgListener("PveRewardLevelList", this.InitAllChapter);
            Init();
            _present.GetModel().C2S_PveFirstAwardInfo();
        }
        void OnViewClose(BaseView v)
        {
            PresenterMgr.Instance.CloseView("popmenu");
            MessageCenter.RemoveMsgListener("PveRewardLevelList", this.InitAllChapter);
            allFinishLevel = null;
        }
        void Init()
        {
            PresenterMgr.Instance.OpenView("popmenu");
            // Chapter buttons are set up only while allChapter is empty. Since the list is never
            // cleared, later openings reuse the existing buttons and their registrations.
            if (this.allChapter.Count == 0)
            {
                foreach (var item in Data.LevelInit)
                {
                    if (allChapter.Contains(item.Value.chapter) == false)
                    {
                        allChapter.Add(item.Value.id);
                    }
                }
                for (int i = 0; i < allChapter.Count; ++i)
                {
                    var chapter = Data.LevelInit[allChapter[i]];
                    // Each chapter button is a child of Chapters named after its chapter number,
                    // and ClickOpenChapter parses that name back. Chapters without a matching
                    // child are skipped.
                    var item = this.root.GetGO("Chapters").transform.Find(chapter.chapter + string.Empty);

                    if (item != null)
                    {
                        item.Find("TypeName").GetComponent<Text>().SetText(chapter.chapters_des);
                        RigisterButtonObjectEvent(item.gameObject, ClickOpenChapter);
                    }
                }
            }
            // The PracticeUnlock overlay is hidden once condition 20 is met and shown otherwise.
            if (Data.CheckConditon(20))
            {
                this.root.GetGO("PracticeUnlock").SetActive(false);
            }
            else {
                this.root.GetGO("PracticeUnlock").SetActive(true);
            }
            // Every opening starts on the chapter grid, even if the level list was visible when
            // the view last closed.
            this.root.GetGO("Chapters").SetActive(true);
            this.root.GetGO("Levels").SetActive(false);
        }
        void InitAllChapter(KeyValuesUpdate kvu)
        {
            if (kvu != null)
            {
                allFinishLevel = kvu.Values as protobuf.pbId32R;
                if (this.root != null)
                {
                    MainPresent mainPresent = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                    // A positive pveLevel opens that level's chapter automatically. allFinishLevel
                    // is already set at this point, so the click proceeds. pveLevel is then reset
                    // to 0, so this happens only once.
                    if (mainPresent.pveLevel > 0)
                    {
                        Transform Chapter = this.root.GetGO("Chapters").transform.Find(Data.LevelInit[mainPresent.pveLevel].chapter + string.Empty);
                        if (Chapter != null)
                        {
                            this.ClickOpenChapter(Chapter.gameObject);
                        }
                        mainPresent.pveLevel = 0;
                    }
                }
            }
        }
        private void ClickBackBtn(GameObject go)
        {
            // Back first returns from the level list to the chapters. Only a Back press on the
            // chapter grid closes the view and opens main.
            if (this.root.GetGO("Levels").activeSelf)
            {
                this.root.GetGO("Chapters").SetActive(true);
                this.root.GetGO("Levels").SetActive(false);
            }
            else
            {
                Close();
                PresenterMgr.Instance.GetPresenter<MainPresent>("main").OpenView("main");
            }
        }
        private void ClickPracticeBtn(GameObject go)
        {
            // The required level comes from condition 20. Below it, the common_40 tip shows that
            // level and no practice starts.
            int count = Data.GetCoditionLv(20);
            UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            if (userPresent.GetLevel()>= count)
            {
                // The press is ignored while NetLoading is open.
                if (NetLoading.isOpen == true)
                {
                    return;
                }
                BattleManager.battleType = BattleType.Default;
                var userModel = userPresent.GetModel();
                // An empty guide list starts practice mode 1. Any recorded guide step starts mode
                // 2.
                if (userModel.GuideData.list.Count == 0)//new player
                {
                    PresenterMgr.Instance.GetPresenter<MatchPresent>("match").StartPractice(1);
                }
                else
                {
                    PresenterMgr.Instance.GetPresenter<MatchPresent>("match").StartPractice(2);
                }
                this.Close();
            }
            else
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_40", count);
                return;
            }
        }
        private void ClickOpenChapter(GameObject go)
        {
            if (allFinishLevel == null)
            {
                return;
            }
            this.root.GetGO("Chapters").SetActive(false);
            this.root.GetGO("Levels").SetActive(true);
            //做章节 与 关卡的 区分  线性
            int chapter = 0;
            if (int.TryParse(go.name, out chapter))
            {
                InitAllLevels(chapter);
            }
        }
        private void ClickStartPve(GameObject go) {
            int levelId = 0;
            // The level id is the name of the button's parent, which InitAllLevels names after the
            // level id.
            if (int.TryParse(go.transform.parent.name, out levelId))
            {
                // The battle is loaded, the battle type set, the transition started and the view
                // closed in one callback. battleloading opens 0.5 seconds later.
                Sequence s = DOTween.Sequence();
                s.AppendCallback(() => {
                    PresenterMgr.Instance.GetPresenter<PvePresent>("pve").LoadPveBattle(levelId);
                    BattleManager.battleType = BattleType.Pve;
                    GameTransition.Instance.StartIn();
                    this.Close();
                });
                s.AppendInterval(0.5f);
                s.AppendCallback(() => {
                    PresenterMgr.Instance.OpenView("battleloading");
                });
            }
            
        }
        private void InitAllLevels(int chapter) {
            
            ItemChildren item = null;
            Transform content = root.GetGO("LevelContent").transform;
            int first = 0;
            // Rows from an earlier chapter are cleared before new ones are cloned into the same
            // content.
            GameUtil.ReuseDestroyObj(content, true);

            // first stays 0 if no entry matches the chapter, and LevelInit is then looked up with
            // key 0.
            for(int i=0;i<allChapter.Count;++i)
            {
                if(Data.LevelInit[allChapter[i]].chapter == chapter)
                {
                    first = allChapter[i];
                    break;
                }
            }
            int id = first;
            bool nextLocked = false;
            config_level_init chapterData = null;
            // The loop follows next_id until it is 0 or less. A finished level clears nextLocked,
            // and an unfinished one sets it after it is drawn, so only the first unfinished level
            // after a finished one is playable. With only 101 finished, 101 shows as done, 102 as
            // playable and 103 as locked.
            do
            {
                chapterData = Data.LevelInit[id];
                item = GameUtil.CloneReuseObject(content, id + string.Empty, null).GetComponent<ItemChildren>();
                // award[0] is an item id whose icon is shown, and award[1] is the amount shown
                // beside it.
                item.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Items[chapterData.award[0]].icon);
                item.textList[2].text = chapterData.award[1] + string.Empty;
                item.textList[0].SetText(chapterData.level_des);
                item.textList[1].SetText(chapterData.target_des);
                RigisterButtonObjectEvent(item.objList[0],ClickStartPve);
                if (allFinishLevel.id.Contains(id))
                {
                    item.objList[1].SetActive(true);
                    item.objList[0].SetActive(true);
                    item.objList[2].SetActive(false);
                    item.objList[3].SetActive(false);
                    nextLocked = false;
                }
                else
                {
                    item.objList[1].SetActive(false);
                    
                    if (nextLocked)
                    {
                        item.objList[0].SetActive(false);
                        item.objList[2].SetActive(true);
                        item.objList[3].SetActive(true);
                    }
                    else
                    {
                        item.objList[0].SetActive(true);
                        item.objList[2].SetActive(false);
                        item.objList[3].SetActive(false);
                    }
                    nextLocked = true;
                }
                id = chapterData.next_id;
            } while (id > 0);
            ScrollRect levelList = this.root.GetGO("LevelList").GetComponent<ScrollRect>();
            // Vertical scrolling is on only when the rows are taller than the list's own rect.
            if (levelList.content.sizeDelta.y > (levelList.transform as RectTransform).sizeDelta.y)
            {
                levelList.vertical = true;
            }
            else
            { levelList.vertical = false;
            }
        }
    }
}
