/*
 * Holds the client's state for a cube fight and its dungeon runs, and handles the messages for
 * them. RegistNetMessage binds message ids to the S2C_ handlers by name. S2C_GetFightAddress
 * stores the fight server endpoint and fight id, which ConnectServer and C2S_LoginFight use later.
 * S2C_FightInit, or S2C_FullRubikData on a join, seeds two cube copies: RubikCube, which OnChange
 * also edits locally, and _finalRubkCube, which OnChange never writes. Each S2C_FightUpdate is
 * merged into both copies before a clone goes to FightCmdMgr. For non-observers, the result
 * handlers finish the battle and leave the fight connection.
 */
using System;
using System.IO;
using DG.Tweening;
using protobuf;
using ProtoBuf;
using TinyNet;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace ELMEREX
{
    /// <summary>
    /// One instance holds the current fight's cube copies, dungeon list and result list between
    /// messages, so each handler depends on fields set by earlier ones. For example,
    /// S2C_FightUpdate merges nothing into RubikCube until S2C_FightInit or S2C_FullRubikData has
    /// assigned it.
    /// </summary>
    public class FightModel : IModel
    {
        #region NetMessageType
        /// <summary>
        /// 请求战斗服务器地址
        /// </summary>
        public static Int16 GetFightAddress = 2101;


        /// <summary>
        /// 登陆战斗服务器
        /// </summary>
        public static Int16 LoginFight = 2102;


        /// <summary>
        /// 战斗初始化
        /// </summary>
        public static Int16 FightInit = 2111;


        /// <summary>
        /// 战斗开始
        /// </summary>
        public static Int16 FightUpdate = 2112;

        /// <summary>
        /// 向服务器发送自己的加载进度
        /// </summary>
        public static Int16 Loading = 2103;

        /// <summary>
        /// 战斗操作请求
        /// </summary>
        public static Int16 RubikAction = 2113;

        /// <summary>
        /// 断线重连战斗恢复战斗
        /// </summary>
        public static Int16 FullRubikData = 2114;

        /// <summary>
        /// 战斗心跳
        /// </summary>
        public static Int16 FightHeartBeat = 2115;

        /// <summary>
        /// 观战
        /// </summary>
        public static Int16 ObserverFight = 2201;

        /// <summary>
        /// 战斗返回
        /// </summary>
        public static Int16 FightResult = 2120;

        /// <summary>
        /// 战斗排名
        /// </summary>
        public static Int16 FightResultList = 2121;

        /// <summary>
        /// 退出战斗
        /// </summary>
        public static Int16 ExitFight = 2008;
        /// <summary>
        /// 战斗测试
        /// </summary>
        private const Int16 TestOBFight = 2010;
        /// <summary>
        /// 查询战斗状态
        /// </summary>
        public static Int16 QueryFightStatus = 2009;
        /// <summary>
        /// 初始化副本
        /// </summary>
        public const Int16 DungeonInit = 7001;
        /// <summary>
        /// 副本改变信息
        /// </summary>
        public const Int16 DungeonChange = 7002;
        /// <summary>
        /// 副本开始
        /// </summary>
        public const Int16 DungeonStart = 7003;
        #endregion

        /// <summary>
        /// The same string, "fight", is passed to PresenterMgr when this class fetches
        /// FightPresent.
        /// </summary>
        public string Name
        {
            get { return "fight"; }
        }

        /// <summary>
        /// Fight server endpoint and fight id from the last S2C_GetFightAddress. ConnectServer
        /// reuses the endpoint and C2S_LoginFight sends the id, so both must run after that message
        /// has arrived.
        /// </summary>
        private string fightServerIP;
        private int fightServerPort;
        private ulong fightID;
        /// <summary>
        /// Read-only view of the fight id, which this class assigns only in S2C_GetFightAddress.
        /// </summary>
        public ulong FightID { get { return fightID; } }


        /// <summary>
        /// Dungeon id from the last C2S_StartDungeon. S2C_FightInit reports it as the data id when
        /// battle_type is 5; while it is still 0, nothing is reported for that type because only
        /// positive ids are sent.
        /// </summary>
        public int LastDungeonId;

        /// <summary>
        /// Whole seconds of Time.realtimeSinceStartup when the fight began, set by S2C_FightInit
        /// and by the joining path of S2C_FullRubikData. The int cast truncates, so 12.9 s is
        /// stored as 12.
        /// </summary>
        public int FightStartTime;

        /// <summary>
        /// 修改后的数据
        /// </summary>
        public pbRubikCube RubikCube;

        /// <summary>
        /// 只会在收到服务器消息后变化的数据 
        /// </summary>
        public pbRubikCube _finalRubkCube;

        /// <summary>
        /// Ranking list from S2C_OnFightResults. While it is non-null, each Hurt effect in OnChange
        /// moves a non-observer battle into the Finish state.
        /// </summary>
        public pbFightResultList ResultList;

        /// <summary>
        /// Latest dungeon list. S2C_DungeonInit compares its first Dungeon_Init entry with the
        /// incoming list before replacing it, and IsDungeonFinished scans it.
        /// </summary>
        public pbDungeonData DungeonData;

        /// <summary>
        /// Clears fight_cmd on the shared RubikCube itself and returns that same object, so every
        /// holder of RubikCube loses the command. NewClearRubikCube gives the same view without
        /// touching the shared cube.
        /// </summary>
        public pbRubikCube CleanRubikCube
        {
            get
            {
                RubikCube.fight_cmd = null;
                return RubikCube;
            }
        }

        public pbRubikCube NewClearRubikCube
        {
            get
            {
                // The protobuf-net deep clone means clearing fight_cmd on the copy leaves
                // RubikCube's command in place; each read allocates a fresh copy.
                pbRubikCube cube = ProtoBuf.Serializer.DeepClone<pbRubikCube>(RubikCube);
                cube.fight_cmd = null;
                return cube;
            }
        }

        /// <summary>
        /// Read-only access to the server-side copy. In this class it is written only by
        /// S2C_FightInit, S2C_FullRubikData, UpdateToFinalData and UpdateTurnTime.
        /// </summary>
        public pbRubikCube FinalRubkCube
        {
            get { return _finalRubkCube; }
        }

        private List<int?> tmp = new List<int?>();

        /// <summary>
        /// Extra seconds S2C_FightInit waits between starting the transition and opening the
        /// loading view. The final callback resets it to 0, so a later fight falls back to the 0.1
        /// s gap unless it is set again.
        /// </summary>
        public float DelayTime;

        /// <summary>
        /// DOTween sequence built by S2C_FightInit; each fight start creates a new one and replaces
        /// this reference.
        /// </summary>
        private Sequence _sequence;

        private Presenter m_presenter;

        /// <summary>
        /// Handlers cast this with "as FightPresent" and use the result directly, and Hurt effects
        /// call GetView on it. It must therefore be a FightPresent before those handlers run.
        /// </summary>
        public Presenter presenter
        {
            get { return m_presenter; }
            set { m_presenter = value; }
        }

        public void Clear()
        {

        }

        public void Init()
        {

        }

        /// <summary>
        /// Binds each message id to a handler name on this instance. The names must match methods
        /// here, so renaming a handler breaks its binding. The RubikAction id is bound to
        /// S2C_FightAction, and the two result ids are bound to S2C_OnFightResult and
        /// S2C_OnFightResults.
        /// </summary>
        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FightModel.GetFightAddress, "S2C_GetFightAddress", this);
            NetMessageManager.registMessage(FightModel.LoginFight, "S2C_LoginFight", this);
            NetMessageManager.registMessage(FightModel.FightInit, "S2C_FightInit", this);
            NetMessageManager.registMessage(FightModel.FightUpdate, "S2C_FightUpdate", this);
            NetMessageManager.registMessage(FightModel.Loading, "S2C_Loading", this);
            NetMessageManager.registMessage(FightModel.RubikAction, "S2C_FightAction", this);
            NetMessageManager.registMessage(FightModel.FightResult, "S2C_OnFightResult", this);
            NetMessageManager.registMessage(FightModel.FightResultList, "S2C_OnFightResults", this);
            NetMessageManager.registMessage(FightModel.FullRubikData, "S2C_FullRubikData", this);
            NetMessageManager.registMessage(FightModel.ExitFight, "S2C_ExitFight", this);
            NetMessageManager.registMessage(FightModel.QueryFightStatus, "S2C_FightStatus", this);
            NetMessageManager.registMessage(FightModel.TestOBFight, "S2C_TestOBFight", this);
            NetMessageManager.registMessage(FightModel.DungeonInit, "S2C_DungeonInit", this);
            NetMessageManager.registMessage(FightModel.DungeonChange, "S2C_DungeonChange", this);
            NetMessageManager.registMessage(FightModel.DungeonStart, "S2C_DungeonStart", this);
        }

        /// <summary>
        /// Lets other code request two sends by id: LoginFight and FullRubikData. Any other id is
        /// ignored.
        /// </summary>
        public void SendNetMsg(short msgid)
        {
            if (msgid == FightModel.LoginFight)
            {
                C2S_LoginFight();
            }
            else if (msgid == FightModel.FullRubikData)
            {
                C2S_FullData();
            }
        }

        public void PreViewData(string[] param)
        {

        }

        #region FightCmd

        /// <summary>
        /// 获取某种事件的数量
        /// </summary>
        public int GetEventPropCount(int id)
        {
            // Counts faces in _finalRubkCube whose event_prop is set. An id of 0 or less matches
            // any positive prop; any other id needs an exact match. Example: faces with props 3, 3
            // and 5 give 3 for id 0, 2 for id 3 and 0 for id 4.
            int count = 0;
            // Zero and negative ids act as a wildcard, yet faces whose event_prop is set to 0 or a
            // negative value are still not counted.
            if (id <= 0)
            {
                for (int i = 0; i < _finalRubkCube.square_list.Count; i++)
                {
                    pbSquare square = _finalRubkCube.square_list[i];
                    foreach (pbFace face in square.face_list)
                    {
                        // event_propSpecified guards the nullable read, so faces without a prop
                        // never reach .Value.
                        if (face.event_propSpecified)
                        {
                            if (face.event_prop.Value > 0)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < _finalRubkCube.square_list.Count; i++)
                {
                    pbSquare square = _finalRubkCube.square_list[i];
                    foreach (pbFace face in square.face_list)
                    {
                        if (face.event_propSpecified)
                        {
                            if (face.event_prop.Value == id)
                            {
                                count++;
                            }
                        }
                    }
                }
            }
            return count;
        }
        #endregion
        #region Socket 通信
        /// <summary>
        /// Hands the status id to FightPresent.GetFightStatus. status.id must be set, because
        /// reading .Value on an empty nullable throws.
        /// </summary>
        public void S2C_FightStatus(pbId32 status)
        {
            (presenter as FightPresent).GetFightStatus(status.id.Value);
        }

        public void S2C_ExitFight(object obj)
        {
        }

        /// <summary>
        /// Stores the assigned fight endpoint and id, then calls ExitFight on the current fight
        /// connection. It connects only when LoginModel.InFightStatus equals 2; otherwise the
        /// stored values wait for a later ConnectServer call.
        /// </summary>
        public void S2C_GetFightAddress(pbEnterFight pb)
        {
            this.fightServerIP = pb.ip;
            // port and id are nullable protobuf fields read through .Value, so a message missing
            // either throws before ExitFight runs.
            this.fightServerPort = pb.port.Value;
            this.fightID = pb.id.Value;

            GameNetManager.instance.ExitFight();
            //收到进入战斗消息之后需要连接战斗服务器然后去请求进入战斗
            LoginPresent loginPresent = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
            LoginModel loginModel = loginPresent.GetModel();
            if (loginModel.InFightStatus == 2)
            {
                // Opens a ClientType.Fight connection and shows the net loading UI; S2C_LoginFight
                // closes that UI when the login reply arrives.
                GameNetManager.Connect(fightServerIP, fightServerPort, TinyNet.ClientType.Fight);
                UIManager.Instance.ShowNetLoading();
            }
        }

        /// <summary>
        /// Replaces DungeonData. When an older list exists and the id of its first Dungeon_Init
        /// entry differs from the new one, it tears down the current battle and loads the
        /// Transition scene in Dungeon mode. Example: old ids 4 (done) and 5 (Init) give oldId 5;
        /// new ids 5 (done) and 6 (Init) give newId 6, so the scene reloads.
        /// </summary>
        private void S2C_DungeonInit(pbDungeonData data)
        {
            if (DungeonData != null)
            {
                // 0 stands for no entry in Dungeon_Init. If neither list has one, the ids match
                // and nothing reloads.
                int oldId = 0;
                for (int i = 0; i < DungeonData.list.Count; i++)
                {
                    if (DungeonData.list[i].status == (int)DungeonStatus.Dungeon_Init)
                    {
                        // GetValueOrDefault turns a missing id into 0, which compares the same as
                        // having no Init entry.
                        oldId = DungeonData.list[i].id.GetValueOrDefault();
                        break;
                    }
                }
                int newId = 0;
                for (int i = 0; i < data.list.Count; i++)
                {
                    if (data.list[i].status == (int)DungeonStatus.Dungeon_Init)
                    {
                        newId = data.list[i].id.GetValueOrDefault();
                        break;
                    }
                }
                if (oldId != newId)
                {
                    // The reload happens only with no battle, or in a guide or dungeon battle. In
                    // other battle types the new data is stored without a scene change.
                    if (BattleManager.Instance.CurrentBattle == null || BattleManager.battleType == BattleType.Guide || BattleManager.battleType == BattleType.Dungeon)
                    {
                        FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                        GuideFightPresent guidePresent = PresenterMgr.Instance.GetPresenter("guidefight") as GuideFightPresent;
                        // Guide fight views are closed before the scene switch, whatever the
                        // battle type.
                        guidePresent.CloseAllView();
                        if (BattleManager.Instance.CurrentBattle != null)
                        {
                            // The battle is destroyed and then detached, so later handlers see
                            // CurrentBattle as null.
                            BattleManager.Instance.CurrentBattle.OnDestroy();
                            BattleManager.Instance.CurrentBattle = null;
                        }
                        SceneTransition.Mode = GameMode.Dungeon;
                        SceneManager.LoadScene("Transition");
                    }
                }
            }
            // Assigned after the comparison so that the comparison reads the previous list. The
            // first message, with nothing to compare, is simply stored.
            DungeonData = data;

        }

        /// <summary>
        /// Replaces the dungeon list without the scene check that S2C_DungeonInit performs.
        /// </summary>
        private void S2C_DungeonChange(pbDungeonData data)
        {
            DungeonData = data;
        }

        /// <summary>
        /// Reconnects to the endpoint from the last S2C_GetFightAddress. Before that message, the
        /// address field is null and the port is 0.
        /// </summary>
        public void ConnectServer()
        {
            GameNetManager.Connect(fightServerIP, fightServerPort, TinyNet.ClientType.Fight);
        }

        /// <summary>
        /// A ret of 0, or no ret at all, counts as success and fires LoginSuccess for the fight
        /// client. Any other value leaves the fight connection and shows pb.msg in a confirm dialog
        /// whose button calls HandleLoginError.
        /// </summary>
        public void S2C_LoginFight(pbFightLoginAck pb)
        {
            UIManager.Instance.CloseNetLoading();
            if (pb.ret.GetValueOrDefault() == 0)
            {
                GameEventManager.fireIn(GameEventManager.LoginSuccess, TinyNet.ClientType.Fight, 0);
            }
            else
            {
                TipsPresent tipsPresent = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();
                param.Key = pb.msg;
                param.DirectShow = true;
                param.Type = TipsType.DialogWithConfirm;
                param.OnClickAction = HandleLoginError;
                // The fight connection is left before the dialog is shown, so HandleLoginError
                // later runs with no fight connection.
                GameNetManager.instance.ExitFight();
                tipsPresent.ShowTip(param);
            }
        }

        /// <summary>
        /// Runs when the login error dialog is confirmed and does nothing without a current battle.
        /// A dungeon battle is destroyed and the game returns to login. Any other battle stops all
        /// sound, is destroyed and detached from BattleManager, and the main scene is rebuilt with
        /// InitMainScene(false). The int argument is not read.
        /// </summary>
        public void HandleLoginError(int param)
        {
            if (BattleManager.Instance.CurrentBattle != null)
            {
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                if (BattleManager.battleType == BattleType.Dungeon)
                {
                    battle.OnDestroy();
                    GameManager.Instance.BackToLogin();
                }
                else
                {
                    SoundMgr.Instance.StopAll();
                    if (battle != null)
                    {
                        battle.OnDestroy();
                        BattleManager.Instance.CurrentBattle = null;
                        var main = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
                        main.InitMainScene(false);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fight that was not joined midway: it seeds both cube copies, schedules the
        /// transition and loading view, records the start time, and reports the start for the local
        /// player.
        /// </summary>
        public void S2C_FightInit(pbRubikCube pb)
        {
            ///开始战斗时候初始化UI
            GameNetManager.GameNetStatus = GameStatus.Fight;
            ///如果是已经开始就是插入 否则是正常开始
            (presenter as FightPresent).FightEnterMode = EnterMode.Normal;
            // RubikCube keeps the message object itself, while _finalRubkCube gets a protobuf-net
            // deep clone. Without the clone, both fields would share nested lists, and OnChange's
            // local edits would also change the server copy.
            RubikCube = pb;
            _finalRubkCube = Serializer.DeepClone(pb);
            // StartIn runs at once, then a wait, then battleloading opens and battleReady is set.
            // While battleReady is false, S2C_FightUpdate drops PvP and dungeon updates; this
            // callback is what sets it here.
            _sequence = DOTween.Sequence();
            // With no positive DelayTime the gap is a fixed 0.1 s. A positive value replaces the
            // gap and is cleared in the last callback; for example, DelayTime 1.5 waits 1.5 s
            // once, and the next fight uses 0.1 s.
            if (DelayTime <= 0)
            {
                _sequence.AppendCallback(() =>
                {
                    GameTransition.Instance.StartIn();
                });
                _sequence.AppendInterval(0.1f);
                _sequence.AppendCallback(() =>
                {
                    PresenterMgr.Instance.OpenView("battleloading");
                    BattleManager.Instance.battleReady = true;
                });
            }
            else
            {
                _sequence.AppendCallback(() => { GameTransition.Instance.StartIn(); });
                _sequence.AppendInterval(DelayTime);
                _sequence.AppendCallback(() =>
                {
                    PresenterMgr.Instance.OpenView("battleloading");
                    BattleManager.Instance.battleReady = true;
                    DelayTime = 0f;
                });
            }
            UserPresent userPresent = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel userModel = userPresent.GetModel<UserModel>();

            FightStartTime = (int)Time.realtimeSinceStartup;

            // Maps battle_type to the reported data id: 1 to Fight_Room, 2 to Fight_Match, 3 to
            // Fight_Season, 4 to Fight_Practice and 5 to LastDungeonId. Other types keep -1 and
            // report nothing. battle_type is read with .Value, so it must be present.
            int dataId = -1;
            if (pb.battle_type.Value == 2)
            {
                dataId = FightTypeDefine.Fight_Match;
            }
            if (pb.battle_type.Value == 3)
            {
                dataId = FightTypeDefine.Fight_Season;
            }
            if (pb.battle_type.Value == 1)
            {
                dataId = FightTypeDefine.Fight_Room;
            }
            if (pb.battle_type.Value == 4)
            {
                dataId = FightTypeDefine.Fight_Practice;
            }
            if (pb.battle_type.Value == 5)
            {
                dataId = LastDungeonId;
            }
            if (dataId > 0)
            {
                // Only the local user's role is reported, matched by user id. Its tower_id and
                // player_id are read with .Value, and the loop stops at the first match.
                foreach (var role in pb.role_list)
                {
                    if (role.user_id.Value == userModel.GetUserId())
                    {
                        ThinkingGameInterface.Instance.StartFight(dataId, role.tower_id.Value, role.player_id.Value);
                        break;
                    }
                }
            }
            // Switched to Fight on every fight start, whether or not StartFight was called above.
            ThinkingGameInterface.CoinChannel = Coin_Channel.Fight;
            userModel.LastLvInfo.UpdateRecord();
        }

        /// <summary>
        /// Forwards the loading progress to the battleloading view only while that view exists;
        /// otherwise the message is dropped.
        /// </summary>
        public void S2C_Loading(pbLoading loading)
        {
            BattleLoadingPresent battleLoadingPresent = PresenterMgr.Instance.GetPresenter("battleloading") as BattleLoadingPresent;

            BattleLoadingView view = (battleLoadingPresent.GetView("battleloading") as BattleLoadingView);
            if (view != null)
            {
                view.OnProgressChange(loading);
            }
        }

        /// <summary>
        /// Applies one incremental server update. The update is dropped while a PvP or dungeon
        /// battle is not ready, when there is no battle, or when a RubikBattle has canHandleData
        /// false. Otherwise it is merged into the server copy and then the local copy, the server
        /// clock is synced, and a deep clone goes to FightCmdMgr.
        /// </summary>
        public void S2C_FightUpdate(pbRubikCube pb)
        {
            if (BattleManager.battleType == BattleType.Pvp && !BattleManager.Instance.battleReady)
            {
                return;
            }
            if (BattleManager.battleType == BattleType.Dungeon && !BattleManager.Instance.battleReady)
            {
                return;
            }
            var battle = BattleManager.Instance.CurrentBattle;
            // Only RubikBattle has the canHandleData gate; any other battle that exists passes
            // straight through.
            if (battle == null || (battle is RubikBattle && !(battle as RubikBattle).canHandleData))
            {
                return;
            }
            // The server copy is merged before the local copy, and both merges read the same pb.
            UpdateToFinalData(pb);
            IncUpdateData(pb);
            // timestamp is optional. When present, it is paired with the local real time at the
            // moment of receipt.
            if (pb.timestamp != null)
            {
                TimeManager.Instance.UpdateServerTime(pb.timestamp.Value, UnityEngine.Time.realtimeSinceStartup);
            }
            if (battle != null && battle.TM != null)
            {
                battle.TM.OnChange();
            }
            // noQueue marks the listed command kinds, which skip the rotation check. For every
            // other command, and for updates with no fight_cmd, CheckRotateException runs before
            // the command is handled.
            bool noQueue = false;
            if (pb.fight_cmd != null)
            {
                int act = pb.fight_cmd.act.Value;
                if (act == (int)FightCmdAct.Add ||
                    act == (int)FightCmdAct.RepairSheild ||
                    act == (int)FightCmdAct.DamageCube ||
                    act == (int)FightCmdAct.DeRepairItem ||
                    act == (int)FightCmdAct.GemSkillTimer ||
                    act == (int)FightCmdAct.FixItemSkill ||
                    act == (int)FightCmdAct.FixProp ||
                    act == (int)FightCmdAct.KillRole ||
                    act == (int)FightCmdAct.GoodsK ||
                    act == (int)FightCmdAct.HurtItem)
                {
                    noQueue = true;
                }
            }
            if (!noQueue)
            {
                if (RubikMgr.Instance.RubikInstance != null && RubikMgr.Instance.RubikInstance != null)
                {
                    RubikMgr.Instance.RubikInstance.CheckRotateException();
                }
            }
            // HandleCommand gets its own clone, so changes made while handling the command never
            // reach pb, whose role, buff and event objects may have just been added into the
            // stored copies.
            FightCmdMgr.Instance.HandleCommand(ProtoBuf.Serializer.DeepClone<pbRubikCube>(pb));
        }

        /// <summary>
        /// Applies a full snapshot. Pending commands and effects are cleared first. With no
        /// RubikCube yet, it joins the fight: it chooses the battle type, seeds both copies and
        /// opens the loading view. Otherwise it replaces the server copy, merges the local one and
        /// resets the cube view. Both paths then mark the battle ready and copy player data from a
        /// clone.
        /// </summary>
        public void S2C_FullRubikData(pbRubikCube pb)
        {
            // Queued commands and pending effects are cleared before the snapshot lands, so none
            // of them applies on top of it afterwards.
            FightCmdMgr.Instance.ClearAll();
            if (CommandEffectMgr.Instance != null)
            {
                CommandEffectMgr.Instance.RunoverAndClear();
            }
            if (RubikCube == null)
            {
                UserPresent userPresent2 = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
                UserModel userModel2 = userPresent2.GetModel();
                bool isFight = false;
                for (int i = 0; i < pb.role_list.Count; i++)
                {
                    if (pb.role_list[i].user_id == userModel2.userInfo.id)
                    {
                        isFight = true;
                        break;
                    }
                }
                // Observer is set only when the local user is absent from role_list. Otherwise
                // battleType keeps whatever value it already had.
                if (!isFight)
                {
                    BattleManager.battleType = BattleType.Observer;
                }

                // Assigned after the Observer check, so a dungeon battle_type overrides it. A
                // missing battle_type becomes 0.
                var type = (GameMode)pb.battle_type.GetValueOrDefault();
                if (type == GameMode.Dungeon)
                {
                    BattleManager.battleType = BattleType.Dungeon;
                }

                (presenter as FightPresent).FightEnterMode = EnterMode.Insert;
                // As in S2C_FightInit, RubikCube keeps pb itself while _finalRubkCube gets a
                // separate clone.
                RubikCube = pb;
                _finalRubkCube = Serializer.DeepClone(pb);
                // Unlike S2C_FightInit, the loading view opens at once, with no transition
                // sequence.
                PresenterMgr.Instance.OpenView("battleloading");
                FightStartTime = (int)Time.realtimeSinceStartup;
            }
            else
            {
                // On a reconnect, the server copy is replaced whole, while RubikCube is merged in
                // place, so any code holding the RubikCube object still sees current data.
                _finalRubkCube = Serializer.DeepClone(pb);
                IncUpdateData(pb);
                if (RubikMgr.Instance.RubikInstance != null)
                {
                    RubikMgr.Instance.RubikInstance.CheckRotateException();

                    // The cube and player state are reset from pb. The player UI reset needs the
                    // fight view's root. If that root is not built yet, FightViewInitCall is
                    // stored as initCallBack to perform the reset later.
                    RubikMgr.Instance.RubikInstance.ResetRubik(pb);
                    RubikMgr.Instance.RubikInstance.ResetPlayerStatus(pb);
                    if (BattleManager.battleType == BattleType.Pvp)
                    {
                        var fightView = (presenter as FightPresent).GetView("fight");
                        if (fightView != null && fightView.root != null)
                        {
                            RubikMgr.Instance.RubikInstance.ResetPlayerUIStatus(pb);
                        }
                        else
                        {
                            (presenter as FightPresent).initCallBack = FightViewInitCall;
                        }
                    }
                }
            }
            // Set on both paths, so later S2C_FightUpdate messages are no longer dropped for PvP
            // or dungeon battles.
            BattleManager.Instance.battleReady = true;
            UIManager.Instance.CloseNetLoading();
            // A separate clone ensures that role and buff objects added to RubikCube there are
            // shared with neither pb nor _finalRubkCube.
            UpdateFullPlayerData(Serializer.DeepClone(pb));
        }

        /// <summary>
        /// Reads _finalRubkCube when it finally runs, which may be newer than the snapshot that
        /// scheduled it.
        /// </summary>
        void FightViewInitCall()
        {
            RubikMgr.Instance.RubikInstance.ResetPlayerUIStatus(_finalRubkCube);
        }

        /// <summary>
        /// Applies one fight effect to RubikCube only and reports it through OnChangeEvent. Energy,
        /// Hurt, Heal and shield effects read each arg as a single value; prop effects read args as
        /// id and amount pairs. ActionParam carries the type, id and value of the last arg
        /// processed, plus whether any amount was clamped.
        /// </summary>
        public void OnChange(pbFightEffect fe)
        {
            ActionParam actionParam = new ActionParam();
            // isOver records a clamp: above bag_max for a non-energy prop, or below 0 when
            // consuming. Energy clamps never set it.
            bool isOver = false;
            FightEffType type = (FightEffType)fe.type.GetValueOrDefault();

            actionParam.Uid = fe.user_id;
            actionParam.TargetId = fe.target_id;
            int? target_id = fe.target_id;

            switch (type)
            {
                // Each arg is an energy delta added to the role's Energy entry, which is created
                // if absent, and capped at bag_max. Without a config row the arg is ignored.
                // Example: energy 8, bag_max 10 and arg 5 give 10, and isOver stays false.
                case FightEffType.TurnEnery://行动点变化
                    {
                        pbRole role = RubikCube.role_list.Find((r) => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i++)
                            {
                                int propId = (int)PropType.Energy;
                                int value = fe.args[i];
                                actionParam.Type = type;
                                actionParam.id = propId;
                                actionParam.Value = value;
                                pbKv prop = role.goods_list.Find((s) => s.key.GetValueOrDefault() == propId);
                                PropType propType = (PropType)(propId);
                                int tower_id = role.tower_id.GetValueOrDefault();
                                config_prop propData = null;
                                if (prop != null)
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            prop.value += value;
                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                            }
                                        }
                                        else
                                        {
                                            prop.value += value;

                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                                isOver = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = value;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                        else
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = value;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                                isOver = true;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Args are (propId, count) pairs. Random props are skipped. Other props are added
                // to an existing entry or a new one and capped at bag_max. Example: args [7, 3]
                // with 9 held and bag_max 10 store 10 and set isOver.
                case FightEffType.AddProp://添加道具
                    {
                        pbRole role = RubikCube.role_list.Find((r) => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i += 2)
                            {
                                int propId = fe.args[i];
                                int propCount = fe.args[i + 1];
                                actionParam.Type = type;
                                actionParam.id = propId;
                                actionParam.Value = propCount;
                                pbKv prop = role.goods_list.Find((s) => s.key.GetValueOrDefault() == propId);
                                PropType propType = (PropType)(propId);
                                if (propType == PropType.Random)
                                    continue;
                                int tower_id = role.tower_id.GetValueOrDefault();
                                config_prop propData = null;
                                config_tower towerData = null;
                                config_active_skill saData = null;
                                if (prop != null)
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            prop.value += propCount;
                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                            }
                                        }
                                        else
                                        {
                                            prop.value += propCount;

                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                                isOver = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = propCount;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                        else
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = propCount;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                                isOver = true;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Subtracts each arg from hp. If hp goes below 0, it is reset to the server copy's
                // hp when that is positive, otherwise to 0. Example: hp 5 and a hit of 8 give -3;
                // server hp 2 restores 2, and server hp 0 gives 0.
                case FightEffType.Hurt://受伤
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        pbRole finalRole = _finalRubkCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i++)
                            {
                                int value = fe.args[i];
                                actionParam.Type = type;
                                actionParam.Value = value;
                                role.hp -= value;
                                if (role.hp < 0)
                                {
                                    if (finalRole.hp > 0)
                                    {
                                        role.hp = finalRole.hp;
                                    }
                                    else
                                    {
                                        role.hp = 0;
                                    }
                                }
                            }
                        }

                        // A kill tip appears only when another user caused the damage and hp is
                        // now 0 or below. PvP and PvE use the fight view and guide battles use the
                        // guide fight view; in each case the killer's role must be found.
                        if (fe.user_id != role.user_id)//如果不是自己造成的
                        {
                            if (role.hp <= 0)//受伤死掉
                            {
                                pbRole killrole = RubikCube.role_list.Find(r => r.user_id == fe.user_id);
                                if (BattleManager.battleType == BattleType.Pvp || BattleManager.battleType == BattleType.Pve)
                                {
                                    FightView view = presenter.GetView("fight") as FightView;
                                    if (killrole != null)
                                    {
                                        view.ShowKillTip(killrole.nickname, role.nickname);
                                    }
                                }
                                else if (BattleManager.battleType == BattleType.Guide)
                                {
                                    GuideFightPresent fightPresenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
                                    GuideFightView view = fightPresenter.GetView("guidefight") as GuideFightView;
                                    if (killrole != null)
                                    {
                                        view.ShowKillTip(killrole.nickname, role.nickname);
                                    }
                                }
                            }
                        }

                        // Once results have arrived, every further Hurt effect pushes a
                        // non-observer battle to Finish.
                        if (BattleManager.battleType != BattleType.Observer)
                        {
                            if (ResultList != null)
                            {
                                BattleManager.Instance.CurrentBattle.ChangeState("Finish");
                            }
                        }
                        break;
                    }
                // Subtracts each arg from shield with no lower bound.
                case FightEffType.DeSheild://usesheild
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i++)
                            {
                                int value = fe.args[i];
                                actionParam.Type = type;
                                actionParam.Value = value;
                                role.shield -= value;
                            }
                        }
                        break;
                    }
                // Args are (id, amount) pairs. Each goods entry with that key and a config row is
                // reduced, floored at 0, and isOver is set when the floor applies. If the selected
                // item command is for that id and its count is now 0 or less, the selection is
                // cleared, even without a config row.
                case FightEffType.DeProp://consume
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i += 2)
                            {
                                int id = fe.args[i];
                                int value = fe.args[i + 1];
                                actionParam.Type = type;
                                actionParam.id = id;
                                actionParam.Value = value;
                                for (int j = 0; j < role.goods_list.Count; j++)
                                {
                                    if (role.goods_list[j].key == id)
                                    {
                                        config_prop propData = null;
                                        if (Data.Props.TryGetValue(id, out propData))
                                        {
                                            role.goods_list[j].value -= value;
                                            if (role.goods_list[j].value < 0)
                                            {
                                                role.goods_list[j].value = 0;
                                                isOver = true;
                                            }
                                        }
                                        var cmd = FightCmdMgr.Instance.GetSelectItemCmd();
                                        if (cmd != null && cmd.ItemId == id)
                                        {
                                            if (role.goods_list[j].value <= 0)
                                            {
                                                FightCmdMgr.Instance.SelectItemCmdClear();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Adds each arg to hp with no upper bound in this method.
                case FightEffType.Heal:
                    {

                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);


                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i++)
                            {
                                int value = fe.args[i];
                                actionParam.Type = type;
                                actionParam.Value = value;
                                role.hp += value;
                            }
                        }
                        break;
                    }
                // Adds each arg to shield with no upper bound.
                case FightEffType.AddSheild:
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i++)
                            {
                                int value = fe.args[i];
                                actionParam.Type = type;
                                actionParam.Value = value;
                                role.shield += value;
                            }
                        }
                        break;
                    }
                // RepairCube and RefreshProp change nothing here, yet still raise OnChangeEvent
                // with only Uid and TargetId set.
                case FightEffType.RepairCube:
                    break;
                case FightEffType.RefreshProp:
                    break;
                // Same handling as AddProp, except that Random props are not skipped.
                case FightEffType.SkillAddProp:
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i += 2)
                            {
                                int propId = fe.args[i];
                                int propCount = fe.args[i + 1];
                                actionParam.Type = type;
                                actionParam.id = propId;
                                actionParam.Value = propCount;
                                pbKv prop = role.goods_list.Find((s) => s.key.GetValueOrDefault() == propId);
                                PropType propType = (PropType)(propId);
                                int tower_id = role.tower_id.GetValueOrDefault();
                                config_prop propData = null;
                                config_tower towerData = null;
                                config_active_skill saData = null;
                                if (prop != null)
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            prop.value += propCount;
                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                            }
                                        }
                                        else
                                        {
                                            prop.value += propCount;
                                            if (prop.value > propData.bag_max)
                                            {
                                                prop.value = propData.bag_max;
                                                isOver = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Data.Props.TryGetValue(propId, out propData))
                                    {
                                        if (propType == PropType.Energy)
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = propCount;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                        else
                                        {
                                            pbKv pk = new pbKv();
                                            pk.key = propId;
                                            pk.value = propCount;
                                            if (pk.value > propData.bag_max)
                                            {
                                                pk.value = propData.bag_max;
                                                isOver = true;
                                            }
                                            role.goods_list.Add(pk);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Same handling as DeProp, without the check that clears the selected item
                // command.
                case FightEffType.SkillDeProp:
                    {
                        pbRole role = RubikCube.role_list.Find(r => r.user_id == target_id);
                        if (role != null)
                        {
                            for (int i = 0; i < fe.args.Count; i += 2)
                            {
                                int id = fe.args[i];
                                int value = fe.args[i + 1];
                                actionParam.Type = type;
                                actionParam.id = id;
                                actionParam.Value = value;
                                for (int j = 0; j < role.goods_list.Count; j++)
                                {
                                    if (role.goods_list[j].key == id)
                                    {
                                        config_prop propData = null;
                                        if (Data.Props.TryGetValue(id, out propData))
                                        {
                                            role.goods_list[j].value -= value;
                                            if (role.goods_list[j].value < 0)
                                            {
                                                role.goods_list[j].value = 0;
                                                isOver = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
            // The event fires for every effect type, whether or not a role was found.
            actionParam.IsOverFlover = isOver;
            if (OnChangeEvent != null)
            {
                OnChangeEvent(actionParam);
            }
        }

        /// <summary>
        /// OnChange invokes it with the effect's details. UpdateFullPlayerData invokes it with only
        /// Type set to DeProp.
        /// </summary>
        public System.Action<ActionParam> OnChangeEvent;


        /// <summary>
        /// Merges an update into _finalRubkCube. If no copy exists, the update is cloned into place
        /// and the method returns. Otherwise it merges top-level fields, then faces by square and
        /// face id, cubes by id, and roles and buffs by user or buff id, appending unknown ones.
        /// fight_cmd is replaced and events are merged by id.
        /// </summary>
        private void UpdateToFinalData(pbRubikCube pb)
        {
            if (_finalRubkCube == null)
            {
                _finalRubkCube = Serializer.DeepClone(pb);
                return;
            }

            Util.IncUpdateData<pbRubikCube>(_finalRubkCube, pb);
            bool flag = false;
            // Faces of each incoming square are merged into the stored square with the same id.
            // flag ends the square search once any face merged; a matching square with no matching
            // face lets the search continue.
            if (pb.square_list != null)
            {
                for (int i = 0; i < pb.square_list.Count; i++)
                {
                    flag = false;
                    for (int j = 0; j < _finalRubkCube.square_list.Count; j++)
                    {
                        if (_finalRubkCube.square_list[j].id.Value == pb.square_list[i].id.Value)
                        {
                            for (int y = 0; y < pb.square_list[i].face_list.Count; y++)
                            {
                                for (int k = 0; k < _finalRubkCube.square_list[j].face_list.Count; k++)
                                {
                                    if (_finalRubkCube.square_list[j].face_list[k].id.Value == pb.square_list[i].face_list[y].id.Value)
                                    {
                                        Util.IncUpdateData<pbFace>(_finalRubkCube.square_list[j].face_list[k], pb.square_list[i].face_list[y]);
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                            if (flag)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            if (pb.cube_list != null)
            {
                for (int j = 0; j < pb.cube_list.Count; j++)
                {
                    for (int y = 0; y < _finalRubkCube.cube_list.Count; y++)
                    {
                        if (_finalRubkCube.cube_list[y].id.Value == pb.cube_list[j].id.Value)
                        {
                            Util.IncUpdateData<pbCube>(_finalRubkCube.cube_list[y], pb.cube_list[j]);
                            break;
                        }
                    }
                }
            }
            // Roles are matched by nullable user_id. A role that is not found is appended as pb's
            // own object, and a found role's buffs are merged by id or appended.
            for (int i = 0; i < pb.role_list.Count; i++)
            {
                pbRole role = pb.role_list[i];
                pbRole role2 = _finalRubkCube.role_list.Find(s => s.user_id == role.user_id);
                if (role2 != null)
                {
                    Util.IncUpdateData(role2, role);
                    for (int j = 0; j < role.buff_list.Count; j++)
                    {
                        pbBuff buff = role.buff_list[j];
                        pbBuff buff2 = role2.buff_list.Find(s => s.id == buff.id);
                        if (buff2 == null)
                        {
                            role2.buff_list.Add(buff);
                        }
                        else
                        {
                            Util.IncUpdateData(buff2, buff);
                        }
                    }
                }
                else
                {
                    _finalRubkCube.role_list.Add(role);
                }
            }
            for (int i = 0; i < pb.role_list.Count; i++)
            {
                pbRole role = pb.role_list[i];
                pbRole role2 = _finalRubkCube.role_list.Find(s => s.user_id == role.user_id);
                if (role2 != null)
                {
                    Util.IncUpdateData(role2, role);
                }
                else
                {
                    _finalRubkCube.role_list.Add(role);
                }
            }

            // Replaced rather than merged, so an update without a command leaves the copy with
            // none.
            _finalRubkCube.fight_cmd = pb.fight_cmd;

            // Events are merged by id. hasNew is true whenever the update carried any event, and
            // only then are events with rest_round 0 or less removed, walking backwards so
            // RemoveAt skips nothing. Example: rest_rounds [2, 0, 1] become [2, 1]; events without
            // rest_round stay.
            bool hasNew = false;
            for (int i = 0; i < pb.event_list.Count; i++)
            {
                pbEvent pe = pb.event_list[i];
                pbEvent pe2 = _finalRubkCube.event_list.Find(e => e.id == pe.id);
                if (pe2 == null)
                {
                    _finalRubkCube.event_list.Add(pb.event_list[i]);
                }
                else
                {
                    Util.IncUpdateData(pe2, pe);
                }
                hasNew = true;
            }

            if (hasNew)
            {
                for (int i = _finalRubkCube.event_list.Count - 1; i >= 0; i--)
                {
                    pbEvent pe2 = _finalRubkCube.event_list[i];
                    if (pe2.rest_round != null && pe2.rest_round <= 0)
                    {
                        _finalRubkCube.event_list.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the turn time into the server copy's rule, creating the rule if missing. It does
        /// nothing before the first cube arrives.
        /// </summary>
        public void UpdateTurnTime(int turntime)
        {
            if (_finalRubkCube != null)
            {
                if (_finalRubkCube.rule == null)
                {
                    _finalRubkCube.rule = new pbFightRule();
                }
                _finalRubkCube.rule.time = turntime;
            }
        }

        public void S2C_FightAction(System.Object o)
        {

        }

        /// <summary>
        /// Waits 2 seconds on a DOTween sequence, then asks to observe the room's id with ob_from
        /// 2. A missing room id becomes 0.
        /// </summary>
        public void S2C_TestOBFight(pbRoom room)
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(2);
            s.AppendCallback(() =>
            {
                C2S_ObserverFight(room.id.GetValueOrDefault(), 2);
            });
        }

        /// <summary>
        /// Remembers the id for S2C_FightInit's reporting and sets the battle type to Dungeon
        /// before sending a pbId32 on the game connection. The type is therefore already Dungeon
        /// when the replies arrive.
        /// </summary>
        public void C2S_StartDungeon(int id)
        {
            LastDungeonId = id;
            BattleManager.battleType = BattleType.Dungeon;
            BinaryWriter bw = GameNetManager.BeginSend(DungeonStart, TinyNet.ClientType.Game);
            pbId32 pb = new pbId32();
            pb.id = id;
            Serializer.Serialize(bw.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game);
        }

        private void S2C_DungeonStart(System.Object o = null)
        {

        }

        /// <summary>
        /// Sends the test id with no body on the game connection.
        /// </summary>
        public void C2S_TestOBFight()
        {
            BinaryWriter bw = GameNetManager.BeginSend(TestOBFight, TinyNet.ClientType.Game);
            GameNetManager.EndSend(TinyNet.ClientType.Game);
        }

        /// <summary>
        /// Sends the exit id with no body on the game connection.
        /// </summary>
        public void C2S_ExitFight()
        {
            BinaryWriter bw = GameNetManager.BeginSend(ExitFight, TinyNet.ClientType.Game);
            GameNetManager.EndSend(TinyNet.ClientType.Game);
        }

        /// <summary>
        /// Sets Observer before sending. This also turns C2S_FullData into a no-op and makes both
        /// result handlers return early.
        /// </summary>
        public void C2S_ObserverFight(ulong id, int ob_from)
        {
            BattleManager.battleType = BattleType.Observer;
            BinaryWriter bw = GameNetManager.BeginSend(ObserverFight, TinyNet.ClientType.Game);
            pbObFight pb = new pbObFight();
            pb.fight_id = id;
            pb.ob_from = ob_from;
            Serializer.Serialize(bw.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Game);
        }

        /// <summary>
        /// EndSend gets true here, as it does for the login and loading sends on the fight
        /// connection, but not for the other game sends.
        /// </summary>
        public void C2S_QueryFightStatus()
        {
            BinaryWriter bw = GameNetManager.BeginSend(QueryFightStatus, TinyNet.ClientType.Game);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }

        /// <summary>
        /// Sends the fight id from S2C_GetFightAddress and the local user id on the fight
        /// connection; SendNetMsg reaches it for the LoginFight id.
        /// </summary>
        private void C2S_LoginFight()
        {
            BinaryWriter bw = GameNetManager.BeginSend(LoginFight, TinyNet.ClientType.Fight);
            pbFightLogin pb = new pbFightLogin();
            pb.fight_id = fightID;
            pb.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            Serializer.Serialize(bw.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        /// <summary>
        /// Requests a full snapshot on the fight connection. Observers never send this request.
        /// </summary>
        public void C2S_FullData()
        {
            if (BattleManager.battleType == BattleType.Observer)
            {
                return;
            }


            BinaryWriter bw = GameNetManager.BeginSend(FullRubikData, TinyNet.ClientType.Fight);
            GameNetManager.EndSend(TinyNet.ClientType.Fight);

        }

        /// <summary>
        /// Reports this client's loading percent along with its user id. Progress from the server
        /// comes back through S2C_Loading.
        /// </summary>
        public void C2S_Loading(int percent)
        {
            BinaryWriter bw = GameNetManager.BeginSend(Loading, TinyNet.ClientType.Fight);
            pbLoading pb = new pbLoading();
            pb.percent = percent;
            pb.user_id = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            Serializer.Serialize(bw.BaseStream, pb);
            GameNetManager.EndSend(TinyNet.ClientType.Fight, true);
        }

        /// <summary>
        /// Ignored for observers. Otherwise it closes setting views, stops music, moves the current
        /// battle to Finish and leaves the fight connection. The battle must be a RubikBattle,
        /// since the cast result is used directly.
        /// </summary>
        private void S2C_OnFightResult(pbFightResult result)
        {
            if (BattleManager.battleType == BattleType.Observer)
            {
                return;
            }

            SettingPresent settingPresenter = PresenterMgr.Instance.GetPresenter<SettingPresent>("setting");
            settingPresenter.CloseAllView();
            SoundMgr.Instance.StopMusic(0);
            RubikBattle battle = BattleManager.Instance.CurrentBattle as RubikBattle;
            battle.ChangeState("Finish");
            GameNetManager.instance.ExitFight();
        }

        /// <summary>
        /// Ignored for observers. Otherwise it stores the ranking that OnChange checks, schedules
        /// DelayShowEmoji 1200 * 0.001 = 1.2 s later with [user id, -1, 0] for each rank-1 entry,
        /// and leaves the fight connection.
        /// </summary>
        private void S2C_OnFightResults(pbFightResultList resultList)
        {
            if (BattleManager.battleType == BattleType.Observer)
            {
                return;
            }

            ResultList = resultList;
            BattleBase battle = BattleManager.Instance.CurrentBattle;

            for (int i = 0; i < resultList.list.Count; i++)
            {
                if (resultList.list[i].rank.GetValueOrDefault() == 1)
                {
                    TimerItem timerItem = TimeManager.Instance.GetTimer("DelayEmoji");
                    int?[] param = new int?[] { resultList.list[i].user_id, -1, 0 };
                    timerItem.RegistCallBack(1200 * 0.001f, 1, DelayShowEmoji, param);
                }
            }
            GameNetManager.instance.ExitFight();
        }

        /// <summary>
        /// Receives the int?[] built in S2C_OnFightResults: a winner id, an id to exclude and a
        /// flag. For PvP or guide battles, it walks the active player slots of that view's
        /// FightRoot and compares each RoleData.user_id with those entries. A flag of 0 checks only
        /// the winner.
        /// </summary>
        private void DelayShowEmoji(System.Object o = null)
        {
            if (BattleManager.battleType == BattleType.Pvp)
            {
                var present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                var fightView = (present.GetView("fight") as FightView);
                var param = o as int?[];
                if (fightView != null)
                {
                    var root = fightView.root as FightRoot;
                    for (int i = 0; i < root.Players.Length; i++)
                    {
                        // Slots whose GameObject is inactive in the hierarchy are skipped.
                        if (!root.Players[i].gameObject.activeInHierarchy)
                        {
                            continue;
                        }
                        if (param[2].GetValueOrDefault() == 0)//保底逻辑
                        {
                            if (root.Players[i].RoleData.user_id == param[0])
                            {
                            }
                        }
                        else
                        {
                            if (root.Players[i].RoleData.user_id == param[1])//对手不显示
                            {
                                continue;
                            }
                            if (root.Players[i].RoleData.user_id == param[0])
                            {
                            }
                        }
                    }
                }
            }
            else if (BattleManager.battleType == BattleType.Guide)
            {
                var present = PresenterMgr.Instance.GetPresenter<GuideFightPresent>("guidefight");
                var fightView = present.GetView("guidefight") as GuideFightView;
                var param = o as int?[];
                if (fightView != null)
                {
                    var root = fightView.root as FightRoot;
                    for (int i = 0; i < root.Players.Length; i++)
                    {
                        if (!root.Players[i].gameObject.activeInHierarchy)
                        {
                            continue;
                        }
                        if (param[2].GetValueOrDefault() == 0)//保底逻辑
                        {
                            if (root.Players[i].RoleData.user_id == param[0])
                            {
                            }
                        }
                        else
                        {
                            if (root.Players[i].RoleData.user_id == param[1])//对手不显示
                            {
                                continue;
                            }
                            if (root.Players[i].RoleData.user_id == param[0])
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when dungeon data exists and no entry is still Dungeon_Init. No data gives
        /// false, and an empty list gives true.
        /// </summary>
        public bool IsDungeonFinished()
        {
            if (DungeonData == null)
            {
                return false;
            }
            for (int i = 0; i < DungeonData.list.Count; i++)
            {
                if (DungeonData.list[i].status == (int)DungeonStatus.Dungeon_Init)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 数据处理以及其他功能

        /// <summary>
        /// 直接用完整数据更新人物数据用于断线重连
        /// </summary>
        /// <param name="full"></param>
        private void UpdateFullPlayerData(pbRubikCube full)
        {
            // Needs both a local cube and a snapshot. For each matching role, buffs, goods and
            // consumables are rewritten wholesale, and only the scalar fields present in the
            // snapshot are copied.
            if (RubikCube == null || full == null)
                return;

            for (int i = 0; i < full.role_list.Count; i++)
            {
                pbRole role = full.role_list[i];
                // Both user ids are read with .Value, so every role on either side must carry one.
                pbRole role2 = RubikCube.role_list.Find(s => s.user_id.Value == role.user_id.Value);
                if (role2 != null)
                {
                    // Buffs take the snapshot's own objects, while goods and consumables below are
                    // copied into new objects.
                    role2.buff_list.Clear();
                    for (int j = 0; j < role.buff_list.Count; j++)
                    {
                        role2.buff_list.Add(role.buff_list[j]);
                    }
                    
                    //增量更新
                    if (role.face_id != null)
                    {
                        role2.face_id = role.face_id;
                    }
                    if (role.tower_toward != null)
                    {
                        role2.tower_toward = role.tower_toward;
                    }
                    if (role.hp != null)
                    {
                        role2.hp = role.hp;
                    }
                    if (role.shield != null)
                    {
                        role2.shield = role.shield;
                    }
                    if (role.alive_status != null)
                    {
                        role2.alive_status = role.alive_status;
                    }
                    if (role.passive_skill_cd != null)
                    {
                        role2.passive_skill_cd = role.passive_skill_cd;
                    }
                    if (role.ban_status != null)
                    {
                        role2.ban_status = role.ban_status;
                    }
                    role2.goods_list.Clear();
                    for (int j = 0; j < role.goods_list.Count; j++)
                    {
                        pbKv kv = new pbKv();
                        kv.key = role.goods_list[j].key;
                        kv.value = role.goods_list[j].value;
                        role2.goods_list.Add(kv);
                    }
                    role2.consume_prop_list.Clear();
                    for (int j = 0; j < role.consume_prop_list.Count; j++)
                    {
                        pbConsumeProp con = new pbConsumeProp();
                        con.id = role.consume_prop_list[j].id;
                        con.num = role.consume_prop_list[j].num;
                        role2.consume_prop_list.Add(con);
                    }
                }
                else
                {
                    // A role unknown to RubikCube is appended as the snapshot's own object.
                    RubikCube.role_list.Add(role);
                }
                // Each role whose hp is 0 or missing is shown as failed and hidden. When that
                // player is local and GetPlayerAlive returns 2, the fight view switches to
                // observer mode.
                if (BattleManager.Instance.CurrentBattle != null)
                {
                    if (role.hp.GetValueOrDefault() <= 0)
                    {
                        var player = BattleManager.Instance.CurrentBattle.GetPlayer(role.user_id.GetValueOrDefault());
                        if (player != null)
                        {
                            player.ShowFailed();
                            player.HidePlayer();
                            if (player.IsLocal)
                            {
                                if (player.IsLocal && BattleManager.Instance.CurrentBattle.GetPlayerAlive() == 2)
                                {
                                    var fightView = presenter.GetView("fight") as FightView;
                                    if (fightView != null)
                                    {
                                        fightView.SetAsOb();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fires once after all roles, with only Type set to DeProp.
            if (OnChangeEvent != null)
            {
                ActionParam actionParam = new ActionParam();
                actionParam.Type = FightEffType.DeProp;
                OnChangeEvent(actionParam);
            }
        }

        /// <summary>
        /// 增量更新玩家数据用于正常开始和正常战斗中
        /// </summary>
        /// <param name="rc"></param>
        private void IncUpdateData(pbRubikCube rc)
        {
            // Merges an update into RubikCube and does nothing before the cube exists. For known
            // roles it copies only tower_toward and alive_status and merges consumables and buffs
            // by id; unknown roles are appended whole. hp, shield and goods are not copied in this
            // loop.
            if (RubikCube == null)
            {
                return;
            }
            Util.IncUpdateData<pbRubikCube>(RubikCube, rc);
            for (int i = 0; i < rc.role_list.Count; i++)
            {
                pbRole role = rc.role_list[i];
                pbRole role2 = RubikCube.role_list.Find(s => s.user_id == role.user_id);
                if (role2 != null)
                {
                    if (role.tower_toward != null)
                    {
                        role2.tower_toward = role.tower_toward;
                    }

                    if (role.alive_status != null)
                    {
                        role2.alive_status = role.alive_status;
                    }
                    for (int j = 0; j < role.consume_prop_list.Count; j++)
                    {
                        pbConsumeProp ccpl = role.consume_prop_list[j];
                        pbConsumeProp ccpl2 = role2.consume_prop_list.Find(s => s.id == ccpl.id);
                        if (ccpl2 == null)
                        {
                            role2.consume_prop_list.Add(ccpl);
                        }
                        else
                        {
                            Util.IncUpdateData(ccpl2, ccpl);
                        }
                    }
                    for (int j = 0; j < role.buff_list.Count; j++)
                    {
                        pbBuff buff = role.buff_list[j];
                        pbBuff buff2 = role2.buff_list.Find(s => s.id == buff.id);
                        if (buff2 == null)
                        {
                            role2.buff_list.Add(buff);
                        }
                        else
                        {
                            Util.IncUpdateData(buff2, buff);
                        }
                    }
                }
                else
                {
                    RubikCube.role_list.Add(role);
                }
            }

            // Faces are merged by square and face id as in UpdateToFinalData. This method has no
            // cube_list loop, unlike UpdateToFinalData.
            bool flag = false;
            if (rc.square_list != null)
            {
                for (int i = 0; i < rc.square_list.Count; i++)
                {
                    flag = false;
                    for (int j = 0; j < RubikCube.square_list.Count; j++)
                    {
                        if (RubikCube.square_list[j].id.Value == rc.square_list[i].id.Value)
                        {
                            for (int y = 0; y < rc.square_list[i].face_list.Count; y++)
                            {
                                for (int k = 0; k < RubikCube.square_list[j].face_list.Count; k++)
                                {
                                    if (RubikCube.square_list[j].face_list[k].id.Value == rc.square_list[i].face_list[y].id.Value)
                                    {
                                        Util.IncUpdateData(RubikCube.square_list[j].face_list[k], rc.square_list[i].face_list[y]);
                                        flag = true;
                                        break;
                                    }
                                }
                            }
                            if (flag)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Replaced rather than merged; CleanRubikCube and NewClearRubikCube exist to read the
            // cube without it.
            RubikCube.fight_cmd = rc.fight_cmd;

            // Same event merge and pruning as in UpdateToFinalData: events with rest_round 0 or
            // less are removed only when the update carried events.
            bool hasNew = false;
            for (int i = 0; i < rc.event_list.Count; i++)
            {
                pbEvent pe = rc.event_list[i];
                pbEvent pe2 = RubikCube.event_list.Find(e => e.id == pe.id);
                if (pe2 == null)
                {
                    RubikCube.event_list.Add(rc.event_list[i]);
                }
                else
                {
                    Util.IncUpdateData(pe2, pe);
                }
                hasNew = true;
            }

            if (hasNew)
            {
                for (int i = RubikCube.event_list.Count - 1; i >= 0; i--)
                {
                    pbEvent pe2 = RubikCube.event_list[i];
                    if (pe2.rest_round != null && pe2.rest_round <= 0)
                    {
                        RubikCube.event_list.RemoveAt(i);
                    }
                }
            }
        }

        #endregion
    }
}
