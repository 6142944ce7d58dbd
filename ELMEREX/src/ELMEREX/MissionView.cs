using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class MissionView :BaseView
    {
        MissionPresent _present;

        TimerItem activeMis;
        TimerItem normalMis;
        Text activeText;
        Text normalText;

        public MissionView()
        {
        }

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var b = base.Init(name, pre, root);
            _present = pre as MissionPresent;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            normalText = root.GetGO("refresh").transform.Find("Text").GetComponent<Text>();
        }

        void OnViewOpen(BaseView v)
        {
            Init();
            RigisterButtonObjectEvent(root.GetGO("CloseBtn"), ClickCloseBtn);

            MessageCenter.AddMsgListener("TaskInit", InitAllMission);
            MessageCenter.AddMsgListener("MissionTimeUpdate", UpdateAllMissionTime);
            MessageCenter.AddMsgListener("MissionUpdate", UpdateMission);
        }

        void OnViewClose(BaseView v)
        {
            if(activeMis != null)
            {
                activeMis.RemoveCallBack(UpdateActiveTime);
                activeMis = null;
            }
            MessageCenter.RemoveMsgListener("TaskInit", InitAllMission);
            MessageCenter.RemoveMsgListener("MissionTimeUpdate", UpdateAllMissionTime);
            MessageCenter.RemoveMsgListener("MissionUpdate", UpdateMission);
        }

        void Init()
        {
            if(_present.GetMissionList() != null)
            {
                InitAllMission(new KeyValuesUpdate(string.Empty, _present.GetMissionList()));

                // 刷新任务列表界面后，发送列表已读
                if(_present.GetMissionList().is_new.GetValueOrDefault() == 1) 
                {  
                    _present.ReadTask();
                }
            }
        }

        // 初始化全部任务的信息
        void InitAllMission(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }

            pbTaskList data = kvu.Values as pbTaskList;
            GameObject go = null;
            Transform parent = root.GetGO("MissionList").transform;

            root.GetGO("refresh").SetActive(false);
            root.GetGO("refresh").transform.SetParent(root.GetGO("MissionList").transform.parent);
           
            GameUtil.ReuseDestroyObj(parent,true);

            int id = 0;
            for(int i=0;i< data.task_list.Count;i++)
            {
                id = data.task_list[i].id.Value;
                if (Data.Tasks.ContainsKey(id))
                {
                    if (Data.Tasks[id].type < 4)
                    {
                        if (Data.Tasks[id].type != 1)
                        {
                            go = GameUtil.CloneReuseObject(parent, id + string.Empty);
                            go.transform.SetSiblingIndex(i);
                            InitMissionInformation(go, data.task_list[i]);
                        }
                        else
                        {
                            root.allItemChildren[0].gameObject.name = id + string.Empty;
                            InitMissionInformation(root.allItemChildren[0].gameObject, data.task_list[i]);
                        }
                    }
                }
                else
                {
#if UNITY_EDITOR
                    Debug.Log("no find id:" + id);
#endif
                }
            }

            UpdateAllMissionTime(kvu);
            
        }

        // 更新任务的信息
        void UpdateMission(KeyValuesUpdate kvu)
        {
            if(kvu.Values!= null)
            {
                if(kvu.Key == "update")
                {
                    var list = kvu.Values as List<pbTask>;
                    Transform tran;
                    for(int i=0;i< list.Count;i++)
                    {
                        pbTask task = list[i];
                        tran = root.GetGO("MissionList").transform.Find(task.id.Value + string.Empty);
                        if (tran != null)
                        {
                            tran.SetSiblingIndex(_present.GetMissionList().task_list.IndexOf(task));
                            UpdateMissionInformation(tran.gameObject, task);
                        }
                        else if (root.allItemChildren[0].gameObject.name == task.id.Value + string.Empty)
                        {
                            UpdateMissionInformation(root.allItemChildren[0].gameObject, task);
                        }
                        else
                        {
                            UpdateMissionInformation(null, task);
                        }
                    }
                }
                else if(kvu.Key == "delete")
                {
                    var list = kvu.Values as List<int>;
                    Transform tran;
                    for(int i=0; i< list.Count;i++)
                    {
                        tran = root.GetGO("MissionList").transform.Find(list[i] + string.Empty);
                        if (tran != null)
                        {
                            tran.name = "destroy";
                            tran.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        void InitMissionInformation(GameObject go, pbTask task)
        {
            ItemChildren ic = go.GetComponent<ItemChildren>();
            int id = int.Parse(go.name);
            config_task table = Data.Tasks[id];
            ic.textList[1].SetText(table.desc);

            ic.objList[2].name = id + string.Empty;

            Transform parent = ic.objList[0].transform;
            GameUtil.ReuseDestroyObj(parent,true);
            GameObject clone = null;
            config_item item = null;
            for(int i=0;i< table.award.Length;i++)
            {
                item = Data.Items[table.award[i][0]];
                clone = GameUtil.CloneReuseObject(parent, item.id + string.Empty);
                clone.transform.Find("icon").GetComponent<Image>().sprite = ResourceManager.Instance.LoadSprite("ui/common", item.icon);
                clone.transform.Find("count").GetComponent<Text>().text = table.award[i][1] + string.Empty;
            }

            RigisterButtonObjectEvent(ic.objList[2], ClickGetRewardBtn);

            UpdateMissionInformation(go, task);

            ic.textList[2].gameObject.SetActive(false);

            if (table.type == 3)
            {
                activeText = ic.textList[2];   
            }

        }

        void UpdateAllMissionTime(KeyValuesUpdate kvu)
        {
            if (kvu.Values == null)
            {
                return;
            }
            pbTaskList data = kvu.Values as pbTaskList;

            int remainTime = data.normal_task_time.GetValueOrDefault();
            if (remainTime > 0)
            {
                root.GetGO("refresh").SetActive(true);
                root.GetGO("refresh").transform.SetParent(root.GetGO("MissionList").transform);

                UpdateNormalTime(remainTime);
            }
            else
            {
                root.GetGO("refresh").SetActive(false);
                root.GetGO("refresh").transform.SetParent(root.GetGO("MissionList").transform.parent);
            }

            remainTime = data.act_task_time.GetValueOrDefault();
            if (remainTime > 0 && remainTime >= TimeManager.Instance.ServerTimeStamp)
            {
                if(activeText != null)
                {
                    activeText.gameObject.SetActive(true);
                    if (activeMis != null)
                    {
                        activeMis.RemoveCallBack(UpdateActiveTime);
                    }
                    activeMis = TimeManager.Instance.GetTimer("ActiveMission");
                    
                    UpdateActiveTime(remainTime);
                    activeMis.RegistCallBack(1f, remainTime - TimeManager.Instance.ServerTimeStamp, UpdateActiveTime, remainTime, true);
                }
            }
            else
            {
                if (activeMis != null)
                {
                    if (activeText != null)
                    {
                        activeText.gameObject.SetActive(false);
                    }
                    activeMis.RemoveCallBack(UpdateActiveTime);
                    activeMis = null;
                }
            }
        }

        void UpdateActiveTime(object obj)
        {
            if(activeText == null)
            {
                return;
            }
            int remainTime = (int)obj - TimeManager.Instance.ServerTimeStamp;
            int m = remainTime / 3600;
            int n = (remainTime - 3600 * m) / 60;
            int s = remainTime - 3600 * m - 60 * n;
            activeText.Format("mission_3", string.Format("{0:D2}", m), string.Format("{0:D2}", n), string.Format("{0:D2}", s));
        }

        void UpdateNormalTime(object obj)
        {
            if (normalText == null)
            {
                return;
            }
            int remainTime = (int)obj - TimeManager.Instance.ServerTimeStamp;
            int h = 0;
            if (remainTime % 3600 > 0)
            {
                h = remainTime / 3600 + 1;
            }
            else
            {
                h = remainTime / 3600;
            }
            normalText.Format("mission_4", string.Format("{0:D2}", h));
        }

        void UpdateMissionInformation(GameObject go, pbTask task)
        {
            if(go == null)
            {
                go = GameUtil.CloneReuseObject(root.GetGO("MissionList").transform, task.id.Value + string.Empty);
                go.transform.SetSiblingIndex(_present.GetMissionList().task_list.IndexOf(task));
                InitMissionInformation(go, task);
                return;
            }
            ItemChildren ic = go.GetComponent<ItemChildren>();
            int id = int.Parse(go.name);
            config_task table = Data.Tasks[id];
            int total = table.target[1];
            int cur = task.value.GetValueOrDefault();
            ic.textList[0].text = cur + "/" + total;
            ic.objList[1].GetComponent<Slider>().value = (float)cur / (float)total;
            
            if(cur < total)
            {
                ic.objList[3].SetActive(true);
                ic.objList[2].SetActive(false);
                ic.objList[4].SetActive(false);
            }
            else
            {
                ic.objList[3].SetActive(false);
                if (task.state.Value == 0)
                {
                    ic.objList[2].SetActive(true);
                    ic.objList[4].SetActive(false);
                }
                else if (task.state.Value == 1)
                {
                    ic.objList[2].SetActive(false);
                    ic.objList[4].SetActive(true);
                }
                else
                {
#if UNITY_EDITOR
                    Debug.LogError("error state:" + task.state.Value);
#endif
                }
            }

        }

        // 点击关闭按钮
        void ClickCloseBtn(GameObject go)
        {
            PresenterMgr.Instance.GetPresenter<MainPresent>("main").OpenView("main");
            Close();
        }

        // 点击领取任务按钮
        void ClickGetRewardBtn(GameObject go)
        {
            _present.GetModel().C2S_TaskReward(int.Parse(go.name));
        }

    }
}
