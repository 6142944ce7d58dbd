/*
 * Plays scripted fight steps for the guide by feeding prebuilt cube snapshots to the fight
 * presenter's model. Init turns each configured step into a pbRubikCube through a creator chosen
 * by its command id and stores it by step id. CreateFightData builds the starting cube from the
 * guide init data. ExecuteCmd then walks a list of step ids, cloning each snapshot, optionally
 * delaying it, passing it to S2C_FightUpdate, and calling the optional callback after the last
 * one. Init must run before ExecuteCmd, and the index, list and callback are shared fields, so one
 * run is tracked at a time.
 */
using protobuf;
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ELMEREX
{
    public class GuideCmdMgr
    {
        static GuideCmdMgr _instance = null;
        /// <summary>
        /// Finished snapshot for each step, keyed by the step's id, which is also the key used into
        /// Data.FightSteps.
        /// </summary>
        Dictionary<int, pbRubikCube> _allFightData;
        /// <summary>
        /// One creator per command id, reused by every step with that command.
        /// </summary>
        Dictionary<int, IFightCmdCreator> _allCreators;
        /// <summary>
        /// Step ids of the current run; _index points at the next one to play and _callback runs
        /// when the run ends.
        /// </summary>
        private int[] cmds;
        private int _index;
        private Action _callback;
        public GuideCmdMgr() { }
        public static GuideCmdMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GuideCmdMgr();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Both dictionaries are rebuilt, so calling it again drops earlier steps. A later step
        /// with the same id replaces the earlier snapshot.
        /// </summary>
        public void Init(List<config_fightstep> steps)
        {
            _allFightData = new Dictionary<int, pbRubikCube>();
            _allCreators = new Dictionary<int, IFightCmdCreator>();
            for (int i = 0; i < steps.Count; ++i)
            {
                int cmd = steps[i].cmd_id;
                int id = steps[i].id;

                IFightCmdCreator creator = null;
                // A creator is made once per command id, so three steps with cmd_id 1 share one
                // RotateCreator.
                if (!_allCreators.TryGetValue(cmd, out creator))
                {
                    creator = CreateCmdCreator(cmd);
                }
                pbRubikCube rubikCube = creator.CreateFightData(steps[i]);
                _allFightData[id] = rubikCube;
            }
        }
        /// <summary>
        /// Maps a command id to its creator and stores it in _allCreators before returning it.
        /// </summary>
        private IFightCmdCreator CreateCmdCreator(int id)
        {
            IFightCmdCreator creator = null;
            switch (id)
            {
                case 1:
                    creator = new RotateCreator();
                    break;
                case 2:
                    creator = new AttackCreator();
                    break;
                case 3:
                    creator = new AddHpCreator();
                    break;
                case 5:
                    creator = new DiceCreator();
                    break;
                case 9:
                    creator = new CancelRotateCreator();
                    break;
                case 10:
                    creator = new UseSkillCreator();
                    break;
                case 11:
                    creator = new SelectCreator();
                    break;
                case 14:
                    creator = new ServerPushCreator();
                    break;
                case 99:
                    creator = new StageCreator();
                    break;
                default:
                    break;
            }
            _allCreators[id] = creator;
            return creator;
        }

        /// <summary>
        /// Builds the opening state: three roles, six squares of eight faces and the turn order 0,
        /// 1, 2. The model gets the cube, and _finalRubkCube gets a deep clone so the two are
        /// separate objects.
        /// </summary>
        public void CreateFightData()
        {
            pbRubikCube rubikCube = new pbRubikCube();
            rubikCube.theme_id = Data.GuideInitData.theme_id;
            for (int i = 0; i < 3; ++i)
            {
                // Roles 0, 1 and 2 take the self, ai1 and ai2 data. Their tower_toward becomes 1,
                // 2 and 0, the last keeping its starting value.
                int[] character = new int[2];
                string goods = string.Empty;
                string attribute = string.Empty;
                int towerToward = 0;
                if (i == 0)
                {
                    character = Data.GuideInitData.self_character;
                    goods = Data.GuideInitData.self_item;
                    attribute = Data.GuideInitData.self_attribute;
                    towerToward = 1;
                }
                if (i == 1)
                {
                    character = Data.GuideInitData.ai1_character;
                    goods = Data.GuideInitData.ai1_item;
                    attribute = Data.GuideInitData.ai1_attribute;
                    towerToward = 2;
                }
                if (i == 2)
                {
                    character = Data.GuideInitData.ai2_character;
                    goods = Data.GuideInitData.ai2_item;
                    attribute = Data.GuideInitData.ai2_attribute;
                }
                // Init role info.
                var roleData = new pbRole();
                roleData.user_id = i;
                roleData.square_id = i;
                // Only role 0 gets the guide's dice.
                if (roleData.user_id == 0)
                    roleData.dice = Data.GuideInitData.dice_id;
                // The attribute JSON must hold stand, hp and name; stand becomes face_id.
                Dictionary<string, object> attributeDic = fastJSON.JSON.Parse(attribute) as Dictionary<string, object>;
                roleData.face_id = int.Parse(attributeDic["stand"].ToString());
                roleData.tower_toward = towerToward;
                roleData.player_id = character[0];
                roleData.tower_id = character[1];
                // Each goods entry maps an item id to a count, both parsed to int, so an entry
                // "3": 2 adds key 3 with value 2.
                var dic = fastJSON.JSON.Parse(goods) as Dictionary<string, object>;
                foreach (var item in dic)
                {
                    int key = int.Parse(item.Key);
                    int value = int.Parse(item.Value.ToString());
                    var goodInfo = new pbKv();
                    goodInfo.key = key;
                    goodInfo.value = value;
                    roleData.goods_list.Add(goodInfo);
                }
                roleData.hp = int.Parse(attributeDic["hp"].ToString());
                roleData.shield = 0;
                roleData.nickname = attributeDic["name"].ToString();
                rubikCube.role_list.Add(roleData);
            }
            //Init square face ele id
            for (int i = 0; i < 6; ++i)
            {
                var squareData = new pbSquare();
                squareData.id = i;
                for (int j = 0; j < 8; ++j)
                {
                    var faceData = new pbFace();
                    faceData.id = j;
                    // cube_items needs at least six rows of eight entries; row i fills square i.
                    faceData.prop = Data.GuideInitData.cube_items[i][j];
                    squareData.face_list.Add(faceData);
                }
                rubikCube.square_list.Add(squareData);
            }
            //Init user order
            rubikCube.user_order_list.Add(0);
            rubikCube.user_order_list.Add(1);
            rubikCube.user_order_list.Add(2);
            FightPresent present = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            present.GetModel().RubikCube = rubikCube;
            present.GetModel()._finalRubkCube = Serializer.DeepClone(rubikCube);
        }

        /// <summary>
        /// Starts a run by resetting the index, storing the list and callback, and playing the
        /// first step. A null or empty list does nothing, and the callback does not run.
        /// </summary>
        public void ExecuteCmd(int[] cid, Action cb = null)
        {
            _index = 0;
            cmds = cid;
            _callback = cb;
            if (cmds != null && cmds.Length>0)
            {
                pbRubikCube rubikCube = null;
                if (_allFightData.TryGetValue(cid[_index], out rubikCube))
                {
                    // The stored snapshot is cloned so the model gets its own copy, and the same
                    // step can be played again later.
                    pbRubikCube tempRuleInfo = Serializer.DeepClone(rubikCube);
                    if (Data.FightSteps[cid[_index]].wait_time > 0)
                    {
                        // The wait is divided by ten before the timer is registered, so wait_time
                        // 15 gives 1.5. The timer then calls ExecuteGuideStep with the clone.
                        float time = Data.FightSteps[cid[_index]].wait_time / 10f;
                        TimeManager.Instance.GetTimer("GuideStep").RegistCallBack(time, 1, ExecuteGuideStep, tempRuleInfo, true);
                    }
                    else
                    {
                        ExecuteGuideStep(tempRuleInfo);
                    }
                }
            }
        }
        /// <summary>
        /// Plays the step at _index with the same clone and wait logic as the public overload. It
        /// returns false when that step id has no snapshot, which ends the run without calling the
        /// callback.
        /// </summary>
        bool ExecuteCmd()
        {
            pbRubikCube rubikCube = null;
            if (_allFightData.TryGetValue(cmds[_index], out rubikCube))
            {
                pbRubikCube tempRuleInfo = Serializer.DeepClone(rubikCube);
                if (Data.FightSteps[cmds[_index]].wait_time > 0)
                {
                    float time = Data.FightSteps[cmds[_index]].wait_time / 10f;
                    TimeManager.Instance.GetTimer("GuideStep").RegistCallBack(time, 1, ExecuteGuideStep, tempRuleInfo, true);
                }
                else
                {
                    ExecuteGuideStep(tempRuleInfo);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Called directly or by the timer with one step's snapshot. The index moves first, so the
        /// following ExecuteCmd plays the next step; with three ids, the third call reaches index 3
        /// and runs the callback instead.
        /// </summary>
        public void ExecuteGuideStep(object data)
        {
            _index++;
            FightPresent present = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            present.GetModel().S2C_FightUpdate((pbRubikCube)data);
            if (_index < cmds.Length)
            {
                ExecuteCmd();
            }
            else
            {
                if(_callback != null)
                {
                    Action cb = _callback;
                    // The callback is cleared before use, so finishing a run calls it only once.
                    _callback = null;
                    cb();
                }
            }
        }

    }
}
