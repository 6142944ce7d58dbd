/*
 * Holds the player's task list and keeps it in step with the server. The list is fetched lazily:
 * reading MissionList sends a request when nothing is loaded, and S2C_TaskList stores and sorts
 * the reply. S2C_TaskUpdate merges deletions and updates into that same list, and
 * S2C_TaskTimeUpdate patches its timers. Each of these handlers broadcasts an event so views can
 * redraw, and the list handlers re-sort with SortMission first. The handlers that patch the list
 * assume S2C_TaskList has already run.
 */
using System.Collections.Generic;
using ProtoBuf;
using protobuf;
using TinyNet;
using System.IO;

namespace ELMEREX
{
    public class MissionModel : IModel
    {
        /// <summary>
        /// Null until the first task-list reply arrives; every handler below reads and changes this
        /// one object.
        /// </summary>
        private pbTaskList missionList;

        public pbTaskList MissionList
        {
            get
            {
                if (missionList == null)
                {
                    // The request is asynchronous, so the first read still returns null; the value
                    // appears once S2C_TaskList runs.
                    C2S_TaskList();
                }

                return missionList;
            }
        }

        private Presenter m_presenter;

        /// <summary>
        /// Request and reply share each id; TaskUpdate and TaskTimeUpdate are only received here
        /// and never sent.
        /// </summary>
        short TaskList = 4001;
        short TaskReward = 4003;
        short ReadTask = 4005;
        short TaskUpdate = 4002;
        short TaskTimeUpdate = 4004;


        public MissionModel()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public Presenter presenter { get { return m_presenter; } set { m_presenter = value; } }

        public string Name
        {
            get { return "mission"; }
        }

        public void Clear()
        {
        }

        public void Init()
        {
        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(TaskList, "S2C_TaskList", this);
            NetMessageManager.registMessage(TaskReward, "S2C_TaskReward", this);
            NetMessageManager.registMessage(TaskUpdate, "S2C_TaskUpdate", this);
            NetMessageManager.registMessage(TaskTimeUpdate, "S2C_TaskTimeUpdate", this);
            NetMessageManager.registMessage(ReadTask, "S2C_ReadTask", this);
        }

        public void SendNetMsg(short msgid)
        {
        }


        public void PreViewData(string[] param)
        {
        }

        //-----------------------------------客户端发送的消息----------------------
        public void C2S_TaskList()
        {
            BinaryWriter writer = GameNetManager.BeginSend(TaskList, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            GameNetManager.EndSend(ClientType.Game);
        }



        //---------------------------------服务器发送的消息------------------------
        public void S2C_TaskList(pbTaskList list)
        {
            missionList = list;
            // Sorted before the broadcast so that "TaskInit" listeners receive the list in type
            // order.
            missionList.task_list.Sort(SortMission);
            MessageCenter.SendMessage("TaskInit", new KeyValuesUpdate(string.Empty, missionList));
        }

        public void S2C_TaskUpdate(pbTaskUpdate list)
        {
            MissionPresent missionPresent = m_presenter as MissionPresent;
            if (list.del_list != null && list.del_list.Count > 0)
            {
                for (int i = 0; i < list.del_list.Count; i++)
                {
                    // Removes only the first task with a matching id, then breaks to the next
                    // deleted id; ids not found locally are skipped.
                    for (int j = 0; j < missionList.task_list.Count; j++)
                    {
                        if (missionList.task_list[j].id.Value == list.del_list[i])
                        {
                            missionList.task_list.RemoveAt(j);
                            break;
                        }
                    }
                }
                // Sorted and announced only when the delete list had entries.
                missionList.task_list.Sort(SortMission);
                MessageCenter.SendMessage("MissionUpdate", new KeyValuesUpdate("delete", list.del_list));
            }


            if (list.update_list != null && list.update_list.Count > 0)
            {
                for (int i = 0; i < list.update_list.Count; i++)
                {
                    // Stays true until a task with the same id is found; it decides between
                    // replacing and appending.
                    bool notExist = true;
                    for (int j = 0; j < missionList.task_list.Count; j++)
                    {
                        if (missionList.task_list[j].id.Value == list.update_list[i].id.Value)
                        {
                            // The server's task replaces the local object entirely instead of
                            // patching its fields.
                            missionList.task_list[j] = list.update_list[i];
                            notExist = false;
                            break;
                        }
                    }

                    if (notExist)
                    {
                        missionList.task_list.Add(list.update_list[i]);
                    }
                    else
                    {
                        // Replaced tasks are also queued on the presenter's allUpdateTask list,
                        // which is created on first use. This requires the presenter to be a
                        // MissionPresent, because the as-cast otherwise yields null. Newly
                        // appended tasks are not queued.
                        if ((m_presenter as MissionPresent).allUpdateTask == null)
                        {
                            (m_presenter as MissionPresent).allUpdateTask = new List<pbTask>();
                        }

                        (m_presenter as MissionPresent).allUpdateTask.Add(list.update_list[i]);
                    }
                }

                missionList.task_list.Sort(SortMission);
                MessageCenter.SendMessage("MissionUpdate", new KeyValuesUpdate("update", list.update_list));
            }

            // Sent after every update message, even when both lists were empty.
            MessageCenter.SendMessage("MissionChange");
        }

        /// <summary>
        /// Orders tasks by their type in Data.Tasks: type 3 goes before 1 and 2, and type 1 goes
        /// before 2. For example, a of type 1 and b of type 2 return -1, so a comes first. Tasks of
        /// equal type, or missing from Data.Tasks, compare as 0, and List.Sort is not stable, so
        /// their relative order can change between sorts.
        /// </summary>
        private int SortMission(pbTask a, pbTask b)
        {
            if (!Data.Tasks.ContainsKey(a.id.GetValueOrDefault()) || !Data.Tasks.ContainsKey(b.id.GetValueOrDefault()))
            {
                return 0;
            }

            if (Data.Tasks[a.id.Value].type == 3)
            {
                if (Data.Tasks[b.id.Value].type < 3)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (Data.Tasks[a.id.Value].type == 1)
            {
                if (Data.Tasks[b.id.Value].type == 3)
                {
                    return 1;
                }
                else if (Data.Tasks[b.id.Value].type != 1)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (Data.Tasks[a.id.Value].type == 2)
            {
                if (Data.Tasks[b.id.Value].type != 2)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        public void C2S_TaskReward(int id)
        {
            BinaryWriter writer = GameNetManager.BeginSend(TaskReward, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            pbId32 req = new pbId32();
            req.id = id;
            Serializer.Serialize<pbId32>(writer.BaseStream, req);
            GameNetManager.EndSend(ClientType.Game);

            // Tags the coin channel as Task after the reward claim has been sent.
            ThinkingGameInterface.CoinChannel = Coin_Channel.Task;
        }

        public void S2C_TaskReward(pbTaskReward reward)
        {
            MessageCenter.SendMessage("MissionReward", new KeyValuesUpdate(string.Empty,reward));
        }

        public void S2C_TaskTimeUpdate(pbTaskList task)
        {
            // Both timers are copied every time, but is_new only when the reply carries it, so an
            // absent flag keeps the old value.
            missionList.normal_task_time = task.normal_task_time;
            missionList.act_task_time = task.act_task_time;
            if (task.is_new != null)
            {
                missionList.is_new = task.is_new.Value;
            }

            // Broadcasts the whole patched list, not the partial reply.
            MessageCenter.SendMessage("MissionTimeUpdate", new KeyValuesUpdate(string.Empty,missionList));
        }

        public void C2S_ReadTask()
        {
            BinaryWriter writer = GameNetManager.BeginSend(ReadTask, ClientType.Game, PackageType.RC4);  // 发送请求到网关
            // Sends a request with no body; its reply handler does nothing.
            GameNetManager.EndSend(ClientType.Game);
        }

        public void S2C_ReadTask(object o)
        {
        }
    }
}
