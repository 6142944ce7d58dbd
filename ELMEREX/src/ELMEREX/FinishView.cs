/*
 * Shows the end-of-battle result screen. Each time the view opens, it reads the fight model's
 * result list, sorts it by rank and fills the player rows, the experience and season-score bars
 * and the reward icons, animated through a DOTween sequence. The battle type from the fight model
 * picks the mode. The mode decides the layout (ranking, campaign or the shared dungeon path),
 * whether a follow-relation query is sent, and what the quit and fight-again buttons do.
 * OnCheckRelation applies the reply to that query by adding follow buttons to the rows. Apart from
 * fight-again in Room mode, which does nothing, each button path destroys the current battle
 * before moving on.
 */
using System;
using System.Collections.Generic;
using protobuf;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    /// <summary>
    /// View bound to a FinishRoot. Init wires the events and buttons once, and every later open
    /// rebuilds the whole screen from the current fight model.
    /// </summary>
    public class FinishView : BaseView
    {
        /// <summary>
        /// Presenter passed to Init, kept alongside the base class's own setup.
        /// </summary>
        private Presenter _present;

        /// <summary>
        /// Result of casting the root passed to Init; every widget lookup goes through it, so Init
        /// needs a FinishRoot, otherwise InitOnce's first button lookup fails on a null root.
        /// </summary>
        private FinishRoot _root;

        /// <summary>
        /// Battle type of the finished fight cast to GameMode, set on every open by Init; it
        /// selects the builder, the no-reward tip and the button behaviour, and Init forces it to
        /// None when there is no result list.
        /// </summary>
        private GameMode _mode;

        /// <summary>
        /// Fight model fetched on every open; its ResultList is sorted in place by rank before any
        /// rows are built from it.
        /// </summary>
        private FightModel _m;

        /// <summary>
        /// Reveal animation built by InitRanking or InitDungeon; each build assigns a fresh
        /// sequence to this field.
        /// </summary>
        private Sequence _sequence;

        private string _path = Application.persistentDataPath + "/gamesave_";

        public FinishView()
        {
        }

        /// <summary>
        /// Runs the base setup first and returns its result unchanged; the presenter and root are
        /// stored before InitOnce because InitOnce reads _root to hook the buttons.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {   
            bool flag = base.Init(name, pre, root);
            _present = pre;
            _root = root as FinishRoot;
            InitOnce();
            return flag;
        }

        /// <summary>
        /// Subscribes the open and close handlers and both button clicks; it runs from Init, so
        /// each call to Init adds one more subscription of each handler.
        /// </summary>
        private void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            EventTriggerListener.Get(_root.QuitBt).onClick += OnConfirmBt;
            EventTriggerListener.Get(_root.FihgtBt).onClick += OnFightAgainBt;
        }

        /// <summary>
        /// Rebuilds the screen from the fight model every time the view opens, so no content
        /// carries over from the previous result except what the builders leave untouched.
        /// </summary>
        private void OnViewOpen(BaseView v)
        {
            Init();
        }

        #region 按钮事件

        /// <summary>
        /// Leaves the result screen. OnFightAgainBt and Init also call it with null, and g is never
        /// read. In Room mode it asks the room model to check the room and drops the battle without
        /// closing this view; in every other mode it closes this view, drops the battle, destroys
        /// all views and rebuilds the main scene.
        /// </summary>
        public void OnConfirmBt(GameObject g)
        {
            // Sounds are stopped on both paths before any teardown.
            SoundMgr.Instance.StopAll();
            if(_mode == GameMode.Room)
            {
                RoomPresent presenter = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
                RoomModel m = presenter.GetModel<RoomModel>();
                m.C2S_CheckRoom();

                // The battle's OnDestroy runs first and the manager's reference is cleared after,
                // so later code sees no current battle.
                BattleBase b = BattleManager.Instance.CurrentBattle;
                b.OnDestroy();
                BattleManager.Instance.CurrentBattle = null;
            }
            else
            {
                // Closes this view before the battle is dropped and every view is destroyed.
                Close();

                BattleBase b = BattleManager.Instance.CurrentBattle;
                b.OnDestroy();
                BattleManager.Instance.CurrentBattle = null;

                PresenterMgr.Instance.DestroyAllViews();
                MainPresent main = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                // OnFightAgainBt sets Fid, Subid and AutoMatch or AutoSeason on the main presenter
                // before calling here, so those values are in place when the main scene is
                // rebuilt.
                main.InitMainScene(false);
            }
        }

        /// <summary>
        /// Clears the blur texture on every close, whichever path closed the view.
        /// </summary>
        private void OnViewClose(BaseView v)
        {
            GaussianBlurTexture.Clear();
        }

        /// <summary>
        /// Collects the user ids of the other result entries and, if any remain, sends them to the
        /// user model's relation check; OnCheckRelation handles the reply. Example: entries with
        /// ids 7 (the local player), -1 and 12 send the list [12].
        /// </summary>
        private void GetRelation()
        {
            // With no result list there is nothing to query, and no request is sent.
            if (_m.ResultList == null)
            {
                return;
            }

            List<Int32> relations = new List<Int32>();
            PlayerBase local = BattleManager.Instance.CurrentBattle.LocalPlayer;
            for (int i = 0; i < _m.ResultList.list.Count; i++)
            {
                if (_m.ResultList.list[i].user_id == local.RoleData.user_id)
                {
                    continue;
                }
                // Entries with negative ids are left out of the query.
                if(_m.ResultList.list[i].user_id < 0)
                {
                    continue;
                }
                relations.Add(_m.ResultList.list[i].user_id.Value);
            }

            // When only the local player or negative ids remain, no request goes out.
            if (relations.Count > 0)
            {
                UserPresent p = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                UserModel m = p.GetModel();
                m.C2S_CheckRelation(relations);
            }
        }

        /// <summary>
        /// Applies a relation reply to the rows of the first item group. Each row's name holds a
        /// user id set by InitRanking or InitDungeon. A pair whose key equals a row's id and whose
        /// value is 0 or 2 shows that row's follow button wired to OnClickRelation; any other value
        /// puts the finish_tips_7 text in the row instead. Rows whose name doesn't parse, or that
        /// belong to the local player, only get their text cleared.
        /// </summary>
        public void OnCheckRelation(pbKvs kvs)
        {
            ItemChildren children = _root.allItemChildren[0];
            for (int i = 0; i < children.children.Length; ++i)
            {
                // Text slot 4 is cleared first, so a row with no matching pair ends up empty
                // instead of keeping text from an earlier reply.
                children.children[i].textList[4].text = string.Empty;
                int id = 0;
                if(int.TryParse(children.children[i].name,out id))
                {
                    foreach (pbKv kv in kvs.list)
                    {
                        // The local check depends only on the row id, so for the local player's
                        // row every pair is skipped.
                        if (BattleManager.Instance.CurrentBattle.IsLocal(id))
                        {
                            continue;
                        }
                        if (kv.key == id)
                        {
                            if (kv.value == 0 || kv.value == 2)
                            {
                                children.children[i].objList[2].SetActive(true);
                                // The button object gets OnClickRelation registered as its click
                                // handler.
                                RigisterButtonObjectEvent(children.children[i].objList[2], OnClickRelation);
                            }
                            else
                            {
                                children.children[i].textList[4].SetText("finish_tips_7");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the clicked button so it can't be pressed again, then sends a follow request for
        /// the id stored in the parent row's name. It also shows a tip with the same key that
        /// OnCheckRelation puts in rows. Int32.Parse throws on a non-numeric name; rows get numeric
        /// names from the result user ids.
        /// </summary>
        private void OnClickRelation(GameObject g)
        {
            g.SetActive(false);
            FriendPresent p = PresenterMgr.Instance.GetPresenter<FriendPresent>("friend");
            FriendModel m = p.GetModel();
            m.C2S_FollowUser(Int32.Parse(g.transform.parent.name));

            TipsPresent tips = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam param = new TipsParam();
            param.Key = "finish_tips_7";
            tips.ShowTip(param);
        }

        /// <summary>
        /// Replays by mode. Room does nothing. Normal and Ranking store the battle and sub-battle
        /// types with an auto flag on the main presenter and leave through OnConfirmBt. Practice
        /// and Dungeon drop the battle and load the Transition scene with static settings. Campaign
        /// destroys the battle and loads the level held by the pve presenter.
        /// </summary>
        private void OnFightAgainBt(GameObject g)
        {
            switch (_mode)
            {
                case GameMode.Room:
                    break;

                case GameMode.Normal:
                    {
                        MainPresent m = PresenterMgr.Instance.GetPresenter<MainPresent>("main");

                        FightPresent f1 = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        FightModel fm = f1.GetModel();

                        // GetValueOrDefault yields 0 when a type field is absent from the result.
                        m.Fid = fm.RubikCube.battle_type.GetValueOrDefault();
                        m.Subid = fm.RubikCube.sub_battle_type.GetValueOrDefault();
                        m.AutoMatch = true;
                        // With _mode Normal or Ranking, OnConfirmBt takes its non-room path:
                        // close, destroy all views, rebuild the main scene with the values just
                        // stored.
                        OnConfirmBt(null);
                    }
                    break;

                case GameMode.Ranking:
                    {
                        MainPresent m = PresenterMgr.Instance.GetPresenter<MainPresent>("main");

                        FightPresent f1 = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        FightModel fm = f1.GetModel();

                        m.Fid = fm.RubikCube.battle_type.GetValueOrDefault();
                        m.Subid = fm.RubikCube.sub_battle_type.GetValueOrDefault();
                        m.AutoSeason = true;
                        OnConfirmBt(null);
                    }
                    break;

                case GameMode.Practice:
                    {
                        FightPresent p = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        FightModel m = p.GetModel();

                        // The static transition settings are assigned before the scene load.
                        SceneTransition.Mode = GameMode.Practice;
                        BattleManager.Instance.CurrentBattle.OnDestroy();
                        BattleManager.Instance.CurrentBattle = null;
                        SceneManager.LoadScene("Transition");
                    }
                    break;

                case GameMode.Dungeon:
                    {
                        BattleManager.Instance.CurrentBattle.OnDestroy();
                        BattleManager.Instance.CurrentBattle = null;

                        FightPresent p = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        FightModel m = p.GetModel();

                        SceneTransition.Mode = GameMode.Dungeon;
                        // LastDungeonId from the fight model becomes the transition's target id,
                        // so the same dungeon is entered again.
                        SceneTransition.id = m.LastDungeonId;
                        SceneManager.LoadScene("Transition");
                    }
                    break;

                case GameMode.Campaign:
                    {
                        // Unlike the other branches, CurrentBattle is not set to null here before
                        // the next level loads.
                        BattleManager.Instance.CurrentBattle.OnDestroy();

                        PvePresent p = PresenterMgr.Instance.GetPresenter<PvePresent>("pve");
                        // First step loads the level in p.Level, sets the battle type to Pve and
                        // starts the transition; 0.5 s later the battleloading view opens.
                        // InitCampaign advances p.Level after a win with a next level, so a win
                        // loads the next level and a loss reloads the same one.
                        Sequence seq = DOTween.Sequence();
                        seq.AppendCallback(()=> 
                        {
                            p.LoadPveBattle(p.Level);
                            BattleManager.battleType = BattleType.Pve;
                            GameTransition.Instance.StartIn();
                        });
                        seq.AppendInterval(0.5f);
                        seq.AppendCallback(()=> 
                        {
                            PresenterMgr.Instance.OpenView("battleloading", false);
                        });
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Hides all item groups, closes the fight view, stops sounds and reads the mode from the
        /// fight model. With no result list, a dungeon battle is destroyed and the game returns to
        /// login; otherwise _mode becomes None and OnConfirmBt returns to the main scene. With
        /// results, the list is sorted, the builder for the mode runs, and the missionupdate view
        /// opens when the data check passes.
        /// </summary>
        private void Init()
        {
            for (int i = 0; i < _root.allItemChildren.Length; ++i)
            {
                _root.allItemChildren[i].gameObject.SetActive(false);
            }
            PresenterMgr.Instance.CloseView("fight");
            SoundMgr.Instance.StopAll();
            FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            _m = present.GetModel();
            _mode = (GameMode)_m.RubikCube.battle_type.GetValueOrDefault();
            if(_m.ResultList == null)
            {
                // This test uses the battle manager's static battle type, not _mode.
                if (BattleManager.battleType == BattleType.Dungeon)
                {
                    BattleManager.Instance.CurrentBattle.OnDestroy();
                    GameManager.Instance.BackToLogin();
                    return;
                }
                // Setting None before OnConfirmBt makes it take its non-room path even when the
                // battle type was Room.
                _mode = GameMode.None;
                OnConfirmBt(null);
                return;
            }
            // Sorts by ascending rank, so rank 0 entries come before rank 1. Example: ranks [2, 0,
            // 1] become [0, 1, 2], and row i then shows the i-th entry. rank.Value throws if an
            // entry lacks a rank.
            _m.ResultList.list.Sort((pbFightResult r1, pbFightResult r2) => 
            {
                return r1.rank.Value.CompareTo(r2.rank.Value);
            });
            // Room and Normal also send the relation query after building. Ranking has its own
            // builder, and Campaign uses the row-less builder. Modes with no case here build
            // nothing, though the item groups were already hidden.
            switch (_mode)
            {
                case GameMode.None:
                    InitDungeon();
                    break;
                case GameMode.Room:
                    InitDungeon();
                    GetRelation();
                    break;

                case GameMode.Normal:
                    InitDungeon();
                    GetRelation();
                    break;

                case GameMode.Ranking:
                    InitRanking();
                    GetRelation();
                    break;

                case GameMode.Practice:
                    InitDungeon();
                    break;

                case GameMode.Campaign:
                    InitCampaign();
                    break;

                case GameMode.Dungeon:
                    InitDungeon();
                    break;
            }
            if (Data.CheckConditon(16))
            {
                PresenterMgr.Instance.OpenView("missionupdate", false);
            }
        }

        private void InitDefault()
        {

        }

        private void InitRoom()
        {

        }

        private void InitNormal()
        {

        }

        /// <summary>
        /// Builds the ranking layout. Each sorted result gets the row at the same index in
        /// playerRoot.children, so there must be at least as many rows as results, and rows 0 to 2
        /// must exist for the sequence. The sequence slides the rows in 0.2 s apart and fills the
        /// local row's experience and season bars. It then shows item rewards or a mode tip and
        /// slides both buttons in.
        /// </summary>
        private void InitRanking()
        {
            UserPresent userP = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = userP.GetModel();
            UserLvInfo lvInfo = um.LastLvInfo;
            // The level config comes from the level recorded before the battle (LastLvInfo), not
            // the current level.
            config_user_lv levelCfg = Data.User_lvs[lvInfo.Lv];
            Int32 currentExp = lvInfo.Exp;

            // Both buttons stay hidden until the last sequence step slides them in.
            _root.FihgtBt.SetActive(false);
            _root.QuitBt.SetActive(false);

            Text tips = _root.objs[0].GetComponent<Text>();
            tips.text = string.Empty;

            FightPresent fightP = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fm = fightP.GetModel();

            int battleType = fm.RubikCube.battle_type.GetValueOrDefault();
            int subType = fm.RubikCube.sub_battle_type.GetValueOrDefault();
            config_fight_reward fr = Data.GetFightReward(battleType, subType);

            float startExpFillAmount = 0.0f;
            float endExpFillAmount = 0.0f;
            // When the level is unchanged, the bar runs from the pre-battle exp to the current
            // exp, as fractions of cur_need_exp. Example: cur_need_exp 200, 50 before and 130 now
            // gives 0.25 to 0.65. When the level changed, the start stays 0 and the end is 1. The
            // exp completion callback then resets the bar to 0 and shows the new level.
            if(lvInfo.Lv == um.userInfo.lv)
            {
                startExpFillAmount = currentExp * 1.0f / levelCfg.cur_need_exp;
                endExpFillAmount = um.userInfo.exp.GetValueOrDefault() * 1.0f / levelCfg.cur_need_exp;
            }
            else
            {
                endExpFillAmount = 1.0f;
            }

            _sequence = DOTween.Sequence();

            BattleBase b = BattleManager.Instance.CurrentBattle;
            PlayerBase localPlayer = b.LocalPlayer;
            ItemChildren playerRoot = _root.allItemChildren[0];
            playerRoot.gameObject.SetActive(true);
            for (int i = 0; i < playerRoot.children.Length; ++i)
            {
                playerRoot.children[i].gameObject.SetActive(false);
            }
            ItemChildren rewardRoot = _root.allItemChildren[2];
            rewardRoot.gameObject.SetActive(false);

            // The local player's entry, matched by user id; if several entries match, the last one
            // wins.
            pbFightResult my = null;
            for (int i = 0; i < _m.ResultList.list.Count; ++i)
            {
                if(_m.ResultList.list[i].user_id == localPlayer.RoleData.user_id)
                {
                    my = _m.ResultList.list[i];
                }
            }

            Int32 winRankScore = 0;
            // For a rank 1 result, the value under goods key 4 is taken as the season score
            // gained, and it is used to reconstruct the pre-battle score; at any other rank it
            // counts as 0.
            if(my.rank == 1)
            {
                for(int i = 0;i < my.goods_list.Count;++i)
                {
                    pbKv kv = my.goods_list[i];
                    if (kv.key == 4)
                    {
                        winRankScore = kv.value.GetValueOrDefault();
                    }
                }
            }

            ItemChildren local = null;
            for (int i = 0; i < _m.ResultList.list.Count; ++i)
            {
                // Naming the row by user id lets OnCheckRelation and OnClickRelation read the id
                // back from the row object.
                ItemChildren item = playerRoot.children[i];
                pbFightResult result = _m.ResultList.list[i];
                if(_m.ResultList.list[i] == my)
                {
                    local = item;
                }
                item.name = _m.ResultList.list[i].user_id + string.Empty;

                // objList[0] and objList[3] are turned on only for the local row; the sequence
                // later checks objList[3].activeInHierarchy to decide which row animates its bars.
                item.objList[0].SetActive(_m.ResultList.list[i] == my);
                item.objList[1].SetActive(true);
                item.objList[2].SetActive(false);

                // Every row starts its exp bar at the local player's start fraction.
                item.imgList[1].fillAmount = startExpFillAmount;

                item.imgList[2].transform.parent.gameObject.SetActive(false);
                item.textList[3].text = string.Empty;

                item.imgList[3].gameObject.SetActive(true);

                Player p = BattleManager.Instance.CurrentBattle.GetPlayer(_m.ResultList.list[i].user_id.Value);
                // Cost label: rank 1 shows the key 5 goods value minus the entry cost
                // fr.enter_cost[0][1], in green; any other non-zero rank shows the entry cost as
                // negative; rank 0 hides the label. Example: value 300 and cost 100 show +200, and
                // other ranks show -100.
                if (result.rank == 1)
                {
                    for(int j = 0;j < result.goods_list.Count;++j)
                    {
                        if (result.goods_list[j].key == 5)
                        {
                            item.imgList[3].GetComponentInChildren<Text>().text = string.Format("<color=#00ff00>+{0}</color>", result.goods_list[j].value - fr.enter_cost[0][1]);
                        }
                    }
                }
                else if (result.rank != 0)
                {
                    item.imgList[3].GetComponentInChildren<Text>().text = "-" + fr.enter_cost[0][1];
                }
                else
                {
                    item.imgList[3].gameObject.SetActive(false);
                }
                // Rank 0 shows objList[5] in place of objList[4].
                if(_m.ResultList.list[i].rank == 0)
                {
                    item.objList[4].SetActive(false);
                    item.objList[5].SetActive(true);
                }
                else
                {
                    item.objList[4].SetActive(true);
                    item.objList[5].SetActive(false);
                }

                item.objList[3].SetActive(_m.ResultList.list[i] == my);

                config_fight_level mycf = null;
                // The rank icon comes from the fight-level config when the level is found;
                // otherwise the row keeps whatever sprite it already had.
                if(Data.Fight_levels.TryGetValue(result.fight_level.GetValueOrDefault(),out mycf))
                {
                    item.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common",mycf.ico);
                }
                item.textList[0].text = result.nickname;
                item.textList[1].text = "Lv." + result.level;
            }

            SeasonPresent seasonP = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            SeasonModel sm = seasonP.GetModel();
            // lastLv is the tier for the score before this fight (current score minus
            // winRankScore), and currentLv is the tier for the score now. The local row shows the
            // old tier's icon first; the season bar's completion callback switches it to the new
            // icon when the tier changed.
            config_fight_level lastLv = Data.GetCurrentLv(sm.FightSeasonInfo.score.Value - winRankScore);
            config_fight_level currentLv = Data.GetCurrentLv(sm.FightSeasonInfo.score.Value);
            local.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", lastLv.ico);

            float startSeasonFillAmount = 0.0f;
            float endSeasonFillAmount = 0.0f;
            // Season bar fractions are positions within a tier's range, condition[0] to
            // condition[1]. If the tier changed, the bar starts at the old score's place in the
            // old tier and ends full. If not, it starts at the old score and ends at the new one.
            // Example: tier 1000 to 1500, score 1300 and gain 100 give 0.4 to 0.6.
            if (lastLv.id != currentLv.id)
            {
                Int32 currScore = sm.FightSeasonInfo.score.Value - winRankScore - lastLv.condition[0];
                startSeasonFillAmount = currScore * 1.0f / (lastLv.condition[1] - lastLv.condition[0]);
                endSeasonFillAmount = 1.0f;
            }
            else
            {
                Int32 currScore = sm.FightSeasonInfo.score.Value - winRankScore - currentLv.condition[0];
                startSeasonFillAmount = currScore * 1.0f / (currentLv.condition[1] - currentLv.condition[0]);
                endSeasonFillAmount = (sm.FightSeasonInfo.score.Value - currentLv.condition[0]) * 1.0f / (currentLv.condition[1] - currentLv.condition[0]);
            }
            local.textList[2].text = string.Empty;
            // When the level changed, the local row shows the pre-battle level until the exp fill
            // completes and writes the current level.
            if (endExpFillAmount >= 1.0f)
            {
                local.textList[1].text = "Lv." + lvInfo.Lv;
            }
            local.imgList[2].fillAmount = startSeasonFillAmount;

            // First step: row 0 slides in from local x 676 over 0.3 s; From() tweens from that
            // value back to the row's placed position.
            _sequence.AppendCallback(()=> 
            {
                playerRoot.children[0].gameObject.SetActive(true);
                playerRoot.children[0].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(()=> 
            {
                // Only the local row, the one whose objList[3] is active, animates its bars. Each
                // step checks its own row, so whichever of rows 0 to 2 is local runs this block.
                if (playerRoot.children[0].objList[3].activeInHierarchy)
                {
                    playerRoot.children[0].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() => 
                    {
                        // A full bar means a level-up: the bar resets to 0, the row shows the
                        // current level, and CheckLvUp may open the popup. TryShowMiss runs
                        // whether or not the level changed.
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[0].imgList[1].fillAmount = 0;
                            playerRoot.children[0].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    playerRoot.children[0].imgList[2].transform.parent.gameObject.SetActive(true);
                    playerRoot.children[0].imgList[2].DOFillAmount(endSeasonFillAmount, 1.0f).OnComplete(()=> 
                    {
                        // After a tier change, the season bar snaps to the new score's fraction
                        // within the new tier, and the icon switches to the new tier.
                        if(lastLv.id != currentLv.id)
                        {
                            Int32 currScore = sm.FightSeasonInfo.score.Value - currentLv.condition[0];
                            playerRoot.children[0].imgList[2].fillAmount = currScore * 1.0f / (currentLv.condition[1] - currentLv.condition[0]);
                            playerRoot.children[0].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", currentLv.ico);
                        }
                    });
                }
                // The next row slides in within the same callback, so each row appears 0.2 s after
                // the previous row's bars begin.
                playerRoot.children[1].gameObject.SetActive(true);
                playerRoot.children[1].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(() =>
            {
                if (playerRoot.children[1].objList[3].activeInHierarchy)
                {
                    playerRoot.children[1].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[1].imgList[1].fillAmount = 0;
                            playerRoot.children[1].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    playerRoot.children[1].imgList[2].transform.parent.gameObject.SetActive(true);
                    playerRoot.children[1].imgList[2].DOFillAmount(endSeasonFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (lastLv.id != currentLv.id)
                        {
                            Int32 currScore = sm.FightSeasonInfo.score.Value - currentLv.condition[0];
                            playerRoot.children[1].imgList[2].fillAmount = currScore * 1.0f / (currentLv.condition[1] - currentLv.condition[0]);
                            playerRoot.children[1].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", currentLv.ico);
                        }
                    });
                }
                playerRoot.children[2].gameObject.SetActive(true);
                playerRoot.children[2].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(() =>
            {
                if (playerRoot.children[2].objList[3].activeInHierarchy)
                {
                    playerRoot.children[2].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[2].imgList[1].fillAmount = 0;
                            playerRoot.children[2].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    playerRoot.children[2].imgList[2].transform.parent.gameObject.SetActive(true);
                    playerRoot.children[2].imgList[2].DOFillAmount(endSeasonFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (lastLv.id != currentLv.id)
                        {
                            Int32 currScore = sm.FightSeasonInfo.score.Value - currentLv.condition[0];
                            playerRoot.children[2].imgList[2].fillAmount = currScore * 1.0f / (currentLv.condition[1] - currentLv.condition[0]);
                            playerRoot.children[2].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", currentLv.ico);
                        }
                    });
                }
            });
            // An extra 1 s lets the 1 s exp fill finish before rewards appear; when the end
            // fraction is 0, the wait is skipped.
            if(endExpFillAmount > 0)
            {
                _sequence.AppendInterval(1.0f);
            }
            // Final step: shows rewards or a mode tip, then reveals both buttons.
            _sequence.AppendCallback(()=> 
            {
                if (my.goods_list.Count > 0)
                {
                    rewardRoot.gameObject.SetActive(my.goods_list.Count > 0);
                    for (int i = 0; i < rewardRoot.children.Length; ++i)
                    {
                        rewardRoot.children[i].gameObject.SetActive(false);
                    }
                    int itemIndex = 0;
                    // Only Item-type goods are handled. Item 5 gets no reward slot; instead it
                    // rewrites the local cost label as its value minus the entry cost. Items 3 and
                    // 4 get a slot and also write onto local text slots 2 and 3. itemIndex packs
                    // the shown rewards into consecutive slots.
                    for (int i = 0; i < my.goods_list.Count; ++i)
                    {
                        pbKv kv = my.goods_list[i];
                        ShopType stype = GameUtil.GetType(kv.key.Value);
                        if (stype != ShopType.Item)
                        {
                            continue;
                        }
                        config_item ci = Data.Items[kv.key.Value];
                        if(ci.id != 5)
                        {
                            ItemChildren item = rewardRoot.children[itemIndex];
                            item.gameObject.SetActive(true);
                            item.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", ci.icon);
                            item.textList[0].text = "+" + kv.value;
                            ++itemIndex;
                        }
                        if(ci.id == 3)
                        {
                            local.textList[2].text = "+" + kv.value;
                        }
                        if(ci.id == 4)
                        {
                            local.textList[3].text = "+" + kv.value;
                        }
                        if (ci.id == 5)
                        {
                            local.imgList[3].GetComponentInChildren<Text>().text = "+" + (kv.value.GetValueOrDefault() - fr.enter_cost[0][1]);
                        }
                    }
                    // Aligning after the slots are toggled arranges only the visible rewards.
                    ObjectAlign align = rewardRoot.Monos[0] as ObjectAlign;
                    align.Align();
                }
                else
                {
                    // With no goods, the tip text depends on the mode; Room leaves the tip empty.
                    switch (_mode)
                    {
                        case GameMode.Room:
                            break;

                        case GameMode.Normal:
                            tips.SetText("finish_tips_9");
                            break;

                        case GameMode.Ranking:
                            tips.SetText("finish_tips_9");
                            break;

                        case GameMode.Practice:
                            tips.SetText("finish_tips_6");
                            break;

                        case GameMode.Campaign:
                            tips.SetText("finish_tips_4");
                            break;

                        case GameMode.Dungeon:
                            tips.SetText("finish_tips_3");
                            break;
                    }
                }
                _root.FihgtBt.SetActive(true);
                // Both buttons slide in from local y -670 over 0.3 s.
                _root.FihgtBt.transform.DOLocalMoveY(-670, 0.3f).From();

                _root.QuitBt.SetActive(true);
                _root.QuitBt.transform.DOLocalMoveY(-670, 0.3f).From();
            });
            // Without a local entry, no result sound plays; otherwise rank 1 plays one effect and
            // every other rank plays the other.
            if(my == null)
            {
                return;
            }
            if(my.rank == 1)
            {
                SoundMgr.Instance.PlaySoundEffect(10003);
            }
            else
            {
                SoundMgr.Instance.PlaySoundEffect(10004);
            }
        }

        private void InitPractice()
        {

        }

        /// <summary>
        /// Campaign result without player rows or an animation sequence. Fight-again shows only
        /// when the level config has a next_id. my is the last entry of the result list, not
        /// matched by id. A win advances pve.Level, relabels the button, plays the win effect and
        /// lists the rewards. A loss plays the loss effect, sets a tip and relabels the button. The
        /// button's parent group is realigned at the end.
        /// </summary>
        private void InitCampaign()
        {
            _root.objs[1].SetActive(false);
            PvePresent pve = PresenterMgr.Instance.GetPresenter<PvePresent>("pve");
            BattleBase b = BattleManager.Instance.CurrentBattle;
            PlayerBase localPlayer = b.LocalPlayer;
            ItemChildren playerRoot = _root.allItemChildren[0];
            playerRoot.gameObject.SetActive(false);
            ItemChildren rewardRoot = _root.allItemChildren[2];
            rewardRoot.gameObject.SetActive(false);

            Text tips = _root.objs[0].GetComponent<Text>();
            tips.text = string.Empty;

            // Config for the level just played, looked up by the level held on the pve presenter.
            config_level_init init = Data.LevelInit[pve.Level];
            _root.FihgtBt.SetActive(init.next_id != 0);

            pbFightResult my = null;
            for (int i = 0; i < _m.ResultList.list.Count; ++i)
            {
                my = _m.ResultList.list[i];
            }
            if(my == null)
            {
                return;
            }
            if(my.rank == 1)
            {
                if(init.next_id != 0)
                {
                    Text fightAgain = _root.FihgtBt.GetComponentInChildren<Text>();
                    fightAgain.SetText("finish_tips_10");
                    // pve.Level is advanced here, so fight-again's Campaign branch loads the next
                    // level. On the last level (next_id 0) it stays put and the button stays
                    // hidden.
                    pve.Level = init.next_id;
                }

                SoundMgr.Instance.PlaySoundEffect(10003);
                // Each effect is destroyed and reloaded, so a repeated win or loss replays from
                // the start; the other effect is hidden.
                _root.Eff[0].DestroyEff();
                _root.Eff[0].gameObject.SetActive(true);
                _root.Eff[1].gameObject.SetActive(false);
                _root.Eff[0].LoadEffect();
                if (my.goods_list.Count > 0)
                {
                    rewardRoot.gameObject.SetActive(true);
                    for (int i = 0; i < my.goods_list.Count; ++i)
                    {
                        pbKv kv = my.goods_list[i];
                        ShopType stype = GameUtil.GetType(kv.key.Value);
                        // Reward slot i corresponds to goods entry i; only Item-type goods get an
                        // icon and amount.
                        ItemChildren item = rewardRoot.children[i];
                        if (stype != ShopType.Item)
                        {
                            continue;
                        }
                        config_item ci = Data.Items[kv.key.Value];
                        item.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", ci.icon);
                        item.textList[0].text = "+" + kv.value;
                    }
                }
                else
                {
                    _root.objs[0].GetComponent<Text>().SetText("finish_tips_4");
                }
            }
            else
            {
                SoundMgr.Instance.PlaySoundEffect(10004);
                _root.Eff[1].DestroyEff();
                _root.Eff[0].gameObject.SetActive(false);
                _root.Eff[1].gameObject.SetActive(true);
                _root.Eff[1].LoadEffect();
                _root.objs[0].GetComponent<Text>().SetText("finish_tips_3");
                // The button is hidden after the chapter's last level, so its text is looked up among hidden ones.
                Text fightAgain = _root.FihgtBt.GetComponentInChildren<Text>(true);
                fightAgain.SetText("finish_tips_11");
            }
            // Realigns after the fight-again button's visibility is settled, so the group lays out
            // only the visible buttons.
            ObjectAlign align = _root.FihgtBt.GetComponentInParent<ObjectAlign>();
            align.Align();
        }

        /// <summary>
        /// Shared layout for None, Room, Normal, Practice and Dungeon. It builds the same rows and
        /// staggered sequence as InitRanking, but with no season score or cost labels. The second
        /// bar follows the exp fraction, and text slot 4 is cleared for the relation reply. The
        /// quit button depends on every dungeon entry's status.
        /// </summary>
        private void InitDungeon()
        {
            FightPresent f = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel fm = f.GetModel();

            // Stays true unless some entry has status 0; an empty dungeon list also leaves it
            // true.
            Boolean isFinishedAllDungeon = true;
            for (int i = 0; i < fm.DungeonData.list.Count; i++)
            {
                if (fm.DungeonData.list[i].status == 0)
                {
                    isFinishedAllDungeon = false;
                }
            }

            UserPresent userP = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = userP.GetModel();
            UserLvInfo lvInfo = um.LastLvInfo;
            config_user_lv levelCfg = Data.User_lvs[lvInfo.Lv];
            Int32 currentExp = lvInfo.Exp;

            _root.FihgtBt.SetActive(false);
            _root.QuitBt.SetActive(false);

            Text tips = _root.objs[0].GetComponent<Text>();
            tips.text = string.Empty;

            // Same exp fractions as in InitRanking: within one level they run from pre-battle to
            // current exp over cur_need_exp; after a level change they run from 0 to full.
            float startExpFillAmount = 0.0f;
            float endExpFillAmount = 0.0f;
            if (lvInfo.Lv == um.userInfo.lv)
            {
                startExpFillAmount = currentExp * 1.0f / levelCfg.cur_need_exp;
                endExpFillAmount = um.userInfo.exp.GetValueOrDefault() * 1.0f / levelCfg.cur_need_exp;
            }
            else
            {
                endExpFillAmount = 1.0f;
            }

            _sequence = DOTween.Sequence();

            BattleBase b = BattleManager.Instance.CurrentBattle;
            PlayerBase localPlayer = b.LocalPlayer;
            ItemChildren playerRoot = _root.allItemChildren[0];
            playerRoot.gameObject.SetActive(true);
            for (int i = 0; i < playerRoot.children.Length; ++i)
            {
                playerRoot.children[i].gameObject.SetActive(false);
            }
            ItemChildren rewardRoot = _root.allItemChildren[2];
            rewardRoot.gameObject.SetActive(false);

            pbFightResult my = null;
            for (int i = 0; i < _m.ResultList.list.Count; ++i)
            {
                if (_m.ResultList.list[i].user_id == localPlayer.RoleData.user_id)
                {
                    my = _m.ResultList.list[i];
                }
            }

            ItemChildren local = null;
            for (int i = 0; i < _m.ResultList.list.Count; ++i)
            {
                ItemChildren item = playerRoot.children[i];
                pbFightResult result = _m.ResultList.list[i];
                if (_m.ResultList.list[i] == my)
                {
                    local = item;
                }
                item.name = _m.ResultList.list[i].user_id + string.Empty;

                item.objList[0].SetActive(_m.ResultList.list[i] == my);
                // Unlike the ranking rows, objList[1] is hidden, and the second bar starts at 0
                // instead of a season fraction.
                item.objList[1].SetActive(false);
                item.objList[2].SetActive(false);

                item.imgList[1].fillAmount = startExpFillAmount;
                item.imgList[2].fillAmount = 0;

                if (_m.ResultList.list[i].rank == 0)
                {
                    item.objList[4].SetActive(false);
                    item.objList[5].SetActive(true);
                }
                else
                {
                    item.objList[4].SetActive(true);
                    item.objList[5].SetActive(false);
                }

                item.objList[3].SetActive(_m.ResultList.list[i] == my);

                SeasonPresent seasonP = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
                SeasonModel sm = seasonP.GetModel();
                config_fight_level mycf = null;
                if (Data.Fight_levels.TryGetValue(result.fight_level.GetValueOrDefault(), out mycf))
                {
                    item.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", mycf.ico);
                }
                item.textList[0].text = result.nickname;
                item.textList[1].text = "Lv." + result.level;

                // Text slot 4 starts empty; in Room and Normal modes OnCheckRelation fills it or
                // shows a follow button.
                item.textList[4].text = string.Empty;
            }
            local.textList[2].text = string.Empty;
            if (endExpFillAmount >= 1.0f)
            {
                local.textList[1].text = "Lv." + lvInfo.Lv;
            }
            _sequence.AppendCallback(() =>
            {
                playerRoot.children[0].gameObject.SetActive(true);
                playerRoot.children[0].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(() =>
            {
                if (playerRoot.children[0].objList[3].activeInHierarchy)
                {
                    playerRoot.children[0].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[0].imgList[1].fillAmount = 0;
                            playerRoot.children[0].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    // The second bar is driven to the same exp fraction as the first, with no
                    // completion callback.
                    playerRoot.children[0].imgList[2].DOFillAmount(endExpFillAmount, 1.0f);
                }
                playerRoot.children[1].gameObject.SetActive(true);
                playerRoot.children[1].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(() =>
            {
                if (playerRoot.children[1].objList[3].activeInHierarchy)
                {
                    playerRoot.children[1].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[1].imgList[1].fillAmount = 0;
                            playerRoot.children[1].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    playerRoot.children[1].imgList[2].DOFillAmount(endExpFillAmount, 1.0f);
                }
                playerRoot.children[2].gameObject.SetActive(true);
                playerRoot.children[2].transform.DOLocalMoveX(676, 0.3f).From();
            });
            _sequence.AppendInterval(0.2f);
            _sequence.AppendCallback(() =>
            {
                if (playerRoot.children[2].objList[3].activeInHierarchy)
                {
                    playerRoot.children[2].imgList[1].DOFillAmount(endExpFillAmount, 1.0f).OnComplete(() =>
                    {
                        if (endExpFillAmount >= 1.0f)
                        {
                            playerRoot.children[2].imgList[1].fillAmount = 0;
                            playerRoot.children[2].textList[1].text = "Lv." + um.userInfo.lv;
                            CheckLvUp();
                        }
                        TryShowMiss();
                    });
                    playerRoot.children[2].imgList[2].DOFillAmount(endExpFillAmount, 1.0f);
                }
            });
            // The extra 1 s lets the exp fill finish before rewards show; it is skipped when the
            // end fraction is 0.
            if (endExpFillAmount > 0)
            {
                _sequence.AppendInterval(1.0f);
            }
            _sequence.AppendCallback(() =>
            {
                if (my.goods_list.Count > 0)
                {
                    rewardRoot.gameObject.SetActive(true);
                    for (int i = 0; i < rewardRoot.children.Length; ++i)
                    {
                        rewardRoot.children[i].gameObject.SetActive(false);
                    }
                    // Slot i is shown for goods entry i. Only Item-type goods set an icon and
                    // amount, and item 3 also writes its amount onto the local row's text slot 2.
                    for (int i = 0; i < my.goods_list.Count; ++i)
                    {
                        pbKv kv = my.goods_list[i];
                        ShopType stype = GameUtil.GetType(kv.key.Value);
                        ItemChildren item = rewardRoot.children[i];
                        item.gameObject.SetActive(true);
                        if (stype != ShopType.Item)
                        {
                            continue;
                        }
                        config_item ci = Data.Items[kv.key.Value];
                        item.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", ci.icon);
                        item.textList[0].text = "+" + kv.value;
                        if (ci.id == 3)
                        {
                            local.textList[2].text = "+" + kv.value;
                        }
                    }
                    ObjectAlign align = rewardRoot.Monos[0] as ObjectAlign;
                    align.Align();
                }
                else
                {
                    switch (_mode)
                    {
                        case GameMode.Room:
                            break;

                        case GameMode.Normal:
                            tips.SetText("finish_tips_9");
                            break;

                        case GameMode.Ranking:
                            tips.SetText("finish_tips_9");
                            break;

                        case GameMode.Practice:
                            tips.SetText("finish_tips_6");
                            break;

                        case GameMode.Campaign:
                            tips.SetText("finish_tips_4");
                            break;

                        case GameMode.Dungeon:
                            tips.SetText("finish_tips_3");
                            break;
                    }
                }
                // The quit button appears in Room mode or once no dungeon entry has status 0. The
                // fight-again button is hidden in Room mode.
                if (isFinishedAllDungeon || _mode == GameMode.Room)
                {
                _root.QuitBt.SetActive(true);
                }
                _root.FihgtBt.SetActive(_mode != GameMode.Room);
                // The root group is realigned after the buttons' visibility is set, before both
                // slide in from y -670.
                _root.Align.Align();
                _root.QuitBt.transform.DOLocalMoveY(-670, 0.3f).From();
                _root.FihgtBt.transform.DOLocalMoveY(-670, 0.3f).From();
            });
            // Without a local entry, no result sound plays; otherwise rank 1 plays one effect and
            // every other rank plays the other.
            if (my == null)
            {
                return;
            }
            if (my.rank == 1)
            {
                SoundMgr.Instance.PlaySoundEffect(10003);
            }
            else
            {
                SoundMgr.Instance.PlaySoundEffect(10004);
            }
        }

        /// <summary>
        /// Compares the recorded pre-battle level with the user model's current level. When they
        /// differ, it updates the record and then opens the lvup popup. Each exp fill completion
        /// that ended full calls it.
        /// </summary>
        private void CheckLvUp()
        {
            PopMenuPresent popmenu = PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu");
            UserPresent up = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = up.GetModel();
            UserLvInfo lvInfo = um.LastLvInfo;
            if (lvInfo.Lv != um.GetLv())
            {
                lvInfo.UpdateRecord();
                popmenu.OpenView("lvup", false);
            }
        }

        /// <summary>
        /// Comparer giving ascending rank order, returning -1, 0 or 1; it matches the lambda Init
        /// sorts with. Example: ranks 1 and 3 give -1. rank.Value throws if either rank is missing.
        /// </summary>
        int RankListSort(pbFightResult re1, pbFightResult re2)
        {
			if (re1.rank.Value < re2.rank.Value) 
			{
				return -1;
			} 
			else if (re1.rank.Value > re2.rank.Value) 
			{
				return 1;
			} 
			else 
			{
				return 0;
			}
        }

        /// <summary>
        /// Shows the Miss element only when its own condition passes; it is called after every exp
        /// fill completes.
        /// </summary>
        void TryShowMiss()
        {
            if (_root.Miss.CheckCondition())
            {
                _root.Miss.Show();
            }
        }
    }
}
