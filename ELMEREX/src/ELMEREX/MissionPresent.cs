/*
 * Presenter for missions: it reads the task list from MissionModel and counts tasks against their
 * configured targets in Data.Tasks. ReadTask sends the read request through the model.
 */
using System.Collections.Generic;

namespace ELMEREX
{
    public class MissionPresent : Presenter
    {
        public List<protobuf.pbTask> allUpdateTask;

        public override bool Open()
        {
            return true;
        }

        public MissionModel GetModel()
        {
            return model as MissionModel;
        }

        public protobuf.pbTaskList GetMissionList()
        {
            return (model as MissionModel).MissionList;
        }

        /// <summary>
        /// Counts tasks that are below their target, and tasks at their target that are unclaimed
        /// (state 0). Claimed completed tasks, and tasks without a config or target, are skipped.
        /// With target[1] = 10: value 4 counts, value 10 with state 0 counts, and value 10 with
        /// state 1 does not.
        /// </summary>
        public int GetNotFinishMissionCount(List<protobuf.pbTask> allTask = null)
        {
            if(allTask == null)
            {
                allTask = GetMissionList().task_list;
            }
            int num = 0;
            for (int i = 0; i < allTask.Count; i++)
            {
                if (Data.Tasks.ContainsKey(allTask[i].id.Value))
                {
                    if (Data.Tasks[allTask[i].id.Value].target.Length > 0)
                    {
                        if (allTask[i].value.GetValueOrDefault() >= Data.Tasks[allTask[i].id.Value].target[1])
                        {
                            if (allTask[i].state == 0)
                                num++;  //已完成未领取
                        }
                        else
                            num++;  //未完成
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Returns true at the first task that has reached target[1] with state 0, and false when
        /// the model has no task list.
        /// </summary>
        public bool CheckFinishNotGetRewardMissionCount(List<protobuf.pbTask> allTask = null)
        {
            if(allTask == null)
            {
                protobuf.pbTaskList pbtl = GetMissionList();
                if(pbtl != null)
                {
                    allTask = GetMissionList().task_list;
                }
                else
                {
                    return false;
                }
            }
            int num = 0;
            for (int i = 0; i < allTask.Count; i++)
            {
                if (Data.Tasks.ContainsKey(allTask[i].id.Value))
                {
                    if (Data.Tasks[allTask[i].id.Value].target.Length > 0)
                    {
                        if (allTask[i].value.GetValueOrDefault() >= Data.Tasks[allTask[i].id.Value].target[1])
                        {
                            if (allTask[i].state == 0)
                                return true;  //已完成未领取
                        }
                    }
                }
            }
            return false;
        }

        public void ReadTask()
        {
            (model as MissionModel).C2S_ReadTask();
        }
    }
}
