/*
 * Result actions that a Trigger runs through IExecFunc. Init receives the row's result_param
 * strings once, and Exec runs when the trigger fires. The actions clear or place props on the
 * Rubik cube, show a failure dialog, end the battle as a loss or a win, chain into another
 * trigger, or reload a level setup into the fight model. Several call TriggerMgr.ExecTrigger,
 * which resets and reprocesses the named trigger, so one firing can cascade through a chain.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using protobuf;
using DG.Tweening;

namespace ELMEREX
{
    public class ExecClearItems : IExecFunc
    {
        /// <summary>
        /// 0 clears items and event props, 1 clears items only, 2 clears event props only, and
        /// other values do nothing. Without a param it stays 0, so both are cleared.
        /// </summary>
        private int _clearFlag;
        public void Init(string[] param)
        {
            if (param != null && param.Length > 0)
            {
                _clearFlag = int.Parse(param[0]);
            }
        }

        public void Exec()
        {
            if (_clearFlag == 0)
            {
                RubikMgr.Instance.RubikInstance.ClearAllItem();
                RubikMgr.Instance.RubikInstance.ClearAllEventProp();
            }
            else if (_clearFlag == 1)
            {
                RubikMgr.Instance.RubikInstance.ClearAllItem();
            }
            else if (_clearFlag == 2)
            {
                RubikMgr.Instance.RubikInstance.ClearAllEventProp();
            }
        }
    }

    public class ExecCreateItems : IExecFunc
    {
        /// <summary>
        /// Flat triples of layer, face, prop id. {"0","2","15","1","4","7"} puts prop 15 on layer 0
        /// face 2 and prop 7 on layer 1 face 4.
        /// </summary>
        private List<int> _infos = new List<int>();
        public void Init(string[] param)
        {
            // When the count is not a multiple of 3, nothing is stored and Exec places nothing.
            if (param != null && param.Length % 3 == 0)
            {
                for (int i = 0; i < param.Length; i++)
                {
                    _infos.Add(int.Parse(param[i]));
                }
            }
            else
            {
                
            }
        }

        public void Exec()
        {
            for (int i = 0; i < _infos.Count; i+= 3)
            {
                int layer = _infos[i];
                int face = _infos[i + 1];
                int propid = _infos[i + 2];
                // The item table is checked first, so an id present in both tables is placed as an
                // item. Ids found in neither table are skipped.
                if (Data.Items.ContainsKey(propid))
                {
                    RubikMgr.Instance.RubikInstance.UpdateLayerFaceItem(layer, face, propid);
                }
                else if (Data.Event_props.ContainsKey(propid))
                {
                    RubikMgr.Instance.RubikInstance.UpdateLayerFaceEventItem(layer, face, propid);
                }
                else
                {
                    
                }
            }
        }
    }

    /// <summary>
    /// 触发关卡失败逻辑
    /// </summary>
    public class ExecLevelFail : IExecFunc
    {
        /// <summary>
        /// Trigger to run again when the player picks option 0 in the failure dialog.
        /// </summary>
        private int _triggerid;
        public void Init(string[] param)
        {
            if (param != null && param.Length > 0)
            {
                _triggerid = int.Parse(param[0]);
            }
            else
            {
                
            }
        }

        /// <summary>
        /// The tip key is taken from failTipContext and then cleared, so a later failure shows an
        /// empty key unless something sets it again.
        /// </summary>
        public void Exec()
        {
            TipsPresent tips = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
            TipsParam param = new TipsParam();
            param.TitleKey = "start_1";
            param.Key = TriggerMgr.Instance.failTipContext;
            param.LeftBtnKey = "common_33";
            param.RightBtnKey = "common_34";
            param.Type = TipsType.DialogWithConfirmCancel;
            param.OnClickAction = Selection;
            tips.ShowTip(param);
            TriggerMgr.Instance.failTipContext = string.Empty;
        }

        //重试
        public void Selection(int param)
        {
            // Option 0 re-runs the configured trigger. Any other option records result_type 1 with
            // rank 2, reports the time, moves the battle to "Finish" and empties the triggers.
            if (param == 0)
            {
                TriggerMgr.Instance.ExecTrigger(_triggerid); 
            }
            else
            {
                FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel model = present.GetModel();
                model.ResultList = new pbFightResultList();
                pbFightResult result = new pbFightResult();
                result.result_type = 1;
                result.rank = 2;
                model.ResultList.list.Add(result);


                // Elapsed seconds come from truncated real time minus the start time: 125.8
                // becomes 125, and with a start of 40 the result is 85.
                int time = (int)UnityEngine.Time.realtimeSinceStartup - model.FightStartTime;

                ThinkingGameInterface.Instance.FightResult(Data.CurrLevelInitData.id, 0, 0, time, 2);

                BattleBase battle = BattleManager.Instance.CurrentBattle;
                battle.ChangeState("Finish");

                // Emptying _allTriggers stops all polling and id lookups once the battle is
                // finished.
                TriggerMgr.Instance.Clear();
            }
        }
    }

    /// <summary>
    /// 触发关卡挑战成功逻辑
    /// </summary>
    public class ExecLevelSwitch : IExecFunc
    {
        /// <summary>
        /// Stays 0 when the param is missing or not numeric, and then Exec only sends the update
        /// message.
        /// </summary>
        private int triggerId;
        public void Init(string[] param)
        {
            if (param == null || param.Length == 0)
            {
                return;
            }
            if (!int.TryParse(param[0], out triggerId))
            {
                
            }
        }

        public void Exec()
        {
            // A positive id chains to that trigger. -1 finishes the fight as a win (result_type 2,
            // rank 1). Other values only send the update message.
            if (triggerId > 0)
            {
                TriggerMgr.Instance.ExecTrigger(triggerId);
            }
            else if (triggerId == -1)
            {

                FightPresent present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                FightModel model = present.GetModel();
                model.ResultList = new pbFightResultList();
                pbFightResult result = new pbFightResult();
                result.result_type = 2;
                result.rank = 1;

                int time = (int)UnityEngine.Time.realtimeSinceStartup - model.FightStartTime;
                ThinkingGameInterface.Instance.FightResult(Data.CurrLevelInitData.id, 0, 0, time, 1);
                ThinkingGameInterface.CoinChannel = Coin_Channel.Practice;
                PracticePresent practicePresent = PresenterMgr.Instance.GetPresenter<PracticePresent>("practice");
                // The award is claimed only when this level id is not yet in allAwardLevel. The
                // first two award entries become the goods key and value.
                if (!practicePresent.GetModel().allAwardLevel.id.Contains(Data.CurrLevelInitData.id))
                {
                    practicePresent.GetModel().C2S_PveFirstGetAward(Data.CurrLevelInitData.id);
                    pbKv kv = new pbKv();
                    kv.key = Data.CurrLevelInitData.award[0];
                    kv.value = Data.CurrLevelInitData.award[1];
                    model.ResultList = new pbFightResultList();
                    result.goods_list.Add(kv);
                }
                model.ResultList.list.Add(result);

                BattleBase battle = BattleManager.Instance.CurrentBattle;
                battle.ChangeState("Finish");

                TriggerMgr.Instance.Clear();
            }
            // Sent on every branch, including when neither id case applies.
            MessageCenter.SendMessage("PveUpdatePresent", null);
        }
    }

    public class ExecNextTrigger : IExecFunc
    {
        /// <summary>
        /// Defaults to -1, and Exec ignores ids of 0 or less, so a missing param makes this a
        /// no-op.
        /// </summary>
        private int _triggerid = -1;
        public void Init(string[] param)
        {
            if (param != null && param.Length > 0)
            {
                _triggerid = int.Parse(param[0]);
            }
        }
        public void Exec()
        {
            if (_triggerid > 0)
            {
                TriggerMgr.Instance.ExecTrigger(_triggerid);
            }
        }
    }
    public class ExecRunTrigger : IExecFunc
    {
        private int id;
        public void Init(string[] param)
        {
            // Needs a non-null param whose first entry is numeric; Exec runs that id with no range
            // check.
            id = int.Parse(param[0]);
        }

        public void Exec( )
        {
            TriggerMgr.Instance.ExecTrigger(id);
        }
    }

    public class ExecSetLevel : IExecFunc
    {
        private int id;
        public void Init(string[] param)
        {
            // Key into Data.Level_set_infos used by InitData.
            id = int.Parse(param[0]);
        }

        public void Exec()
        {
            InitData();
        }


        /// <summary>
        /// 初始化数据
        /// 设置玩家和AI属性
        /// 设置方阵数据
        /// </summary>
        private void InitData()
        {
            // An id of 0 or less leaves the fight state untouched.
            if (id <= 0)
            {
               
                return;
            }
            FightPresent present = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightView view = present.GetView("fight") as FightView;


            // The model's cube data is edited in place and then pushed back through
            // S2C_FullRubikData below.
            pbRubikCube cube = present.GetModel().NewClearRubikCube;

            //的玩家数据
            pbRole role = cube.role_list[0];
            config_level_set_info setData = Data.Level_set_infos[id];
            // Player goods are zeroed, not removed, then each self_item pair overwrites a matching
            // key or is appended. Goods {5:3, 8:1} with self_item {{8,4},{9,2}} become {5:0, 8:4,
            // 9:2}.
            for (int i = 0; i < role.goods_list.Count; i++)
            {
                role.goods_list[i].value = 0;
            }
            bool hasItem = false;

            pbKv kv;
            for (int i = 0; i < setData.self_item.Length; i++)
            {
                hasItem = false;
                for (int j = 0; j < role.goods_list.Count; j++)
                {
                    if (role.goods_list[j].key == setData.self_item[i][0])
                    {
                        hasItem = true;
                        role.goods_list[j].value = setData.self_item[i][1];
                        break;
                    }
                }
                if (!hasItem)
                {
                    kv = new pbKv();
                    kv.key = setData.self_item[i][0];
                    kv.value = setData.self_item[i][1];
                    role.goods_list.Add(kv);
                }
            }

            // self_attribute is a JSON object whose "hp" and "name" entries are read through
            // ToString.
            Dictionary<string, object> set = JSON.Parse(setData.self_attribute) as Dictionary<string, object>;
            role.face_id = setData.self_character;
            role.tower_toward = setData.self_tower;
            role.hp = int.Parse(set["hp"].ToString());
            role.nickname = set["name"].ToString();
            // The player is reset only after its role data has been rewritten.
            Player player = BattleManager.Instance.CurrentBattle.GetPlayer(role.user_id.Value);
            player.PlayerReset();

            //ai1的数据
            if (cube.role_list.Count > 1)
            {
                role = cube.role_list[1];
                // Unlike the player, AI goods lists are cleared and rebuilt only from the ai1_item
                // pairs.
                role.goods_list.Clear();

                for (int i = 0; i < setData.ai1_item.Length; i++)
                {
                    kv = new pbKv();
                    kv.key = setData.ai1_item[i][0];
                    kv.value = setData.ai1_item[i][1];
                    role.goods_list.Add(kv);
                }
                set = JSON.Parse(setData.ai1_attribute) as Dictionary<string, object>;
                role.face_id = setData.ai1_character;
                role.tower_toward = setData.ai1_tower;
                role.hp = int.Parse(set["hp"].ToString());
                role.nickname = set["name"].ToString();
                player = BattleManager.Instance.CurrentBattle.GetPlayer(role.user_id.Value);
                player.PlayerReset();
            }
            //ai2的数据
            if (cube.role_list.Count > 2)
            {
                role = cube.role_list[2];
                role.goods_list.Clear();
                for (int i = 0; i < setData.ai2_item.Length; i++)
                {
                    kv = new pbKv();
                    kv.key = setData.ai2_item[i][0];
                    kv.value = setData.ai2_item[i][1];
                    role.goods_list.Add(kv);
                }
                set = JSON.Parse(setData.ai2_attribute) as Dictionary<string, object>;
                role.face_id = setData.ai2_character;
                role.tower_toward = setData.ai2_tower;
                role.hp = int.Parse(set["hp"].ToString());
                role.nickname = set["name"].ToString();
                player = BattleManager.Instance.CurrentBattle.GetPlayer(role.user_id.Value);
                player.PlayerReset();
            }

            //方块上道具数据
            pbFace item = null;
            // Every face is emptied first, so faces not listed in cube_items end up with no prop
            // or event prop.
            for (int i = 0; i < cube.square_list.Count; i++)
            {
                for (int j = 0; j < cube.square_list[i].face_list.Count;j ++)
                {
                    item = cube.square_list[i].face_list[j];
                    item.prop = 0;
                    item.event_prop = 0;
                }
            }
            Rubik rubik = RubikMgr.Instance.RubikInstance;
            rubik.ClearAllItem();
            rubik.ClearAllEventProp();
            // cube_items is a JSON array of objects with layer, face and optional prop or event.
            // {"layer":1,"face":3,"prop":12} sets prop 12 on square_list[1].face_list[3].
            List<object> items = JSON.Parse(setData.cube_items) as List<object>;
            Dictionary<string, object> data = null;

            for (int i = 0; i < items.Count; i++)
            {
                data = items[i] as Dictionary<string, object>;
                if (data.ContainsKey("prop"))
                {
                    
                    cube.square_list[int.Parse(data["layer"].ToString())].face_list[int.Parse(data["face"].ToString())].prop = int.Parse(data["prop"].ToString());
                }
                if (data.ContainsKey("event"))
                {
                    cube.square_list[int.Parse(data["layer"].ToString())].face_list[int.Parse(data["face"].ToString())].event_prop = int.Parse(data["event"].ToString());
                }
            }

            // The edited cube is pushed into the model before the effects, cube repairs, selection
            // and dice are refreshed.
            present.GetModel().S2C_FullRubikData(cube);
            //更新特效
            RubikMgr.Instance.RubikInstance.UpdateTripleEffect();

            List<Cube> allCubes = RubikMgr.Instance.RubikInstance._allCubes;
            for (int i = 0; i < allCubes.Count; i++)
            {
                allCubes[i].RepairUp();
            }
            present.UnSelectItem();
            view.InitDice(true);

            // The callback runs only when something is subscribed.
            if (RewardItem.OnAllFinished != null)
            {
                RewardItem.OnAllFinished();
            }
        }
    }

    public class ExecSetPlayerPos : IExecFunc
    {
        public void Init(string[] param)
        {
        }
        public void Exec()
        {
            
        }
    }
}
