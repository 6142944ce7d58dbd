/*
 * Holds the input modes and forwards each frame to the current one. CreateInput builds the
 * Default, Gesture and Click modes in that order, and UpdateInputModule picks one from the
 * settings; CreateSingleInput adds a single mode instead. The manager also keeps the last
 * rotation's player id and sequence number, so an incoming rotation message can be matched against
 * the one just recorded.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ELMEREX
{
    public class InputMgr
    {
        private static InputMgr _instance = null;
        public BaseInput CurrInput;
        /// <summary>
        /// 上个玩家的最后操作者id
        /// </summary>
        public int LastRole = -1;
        /// <summary>
        /// 上一个操作者最后旋转的索引
        /// </summary>
        public int LastIndex;
        public InputMgr() { }
        /// <summary>
        /// Created on first access.
        /// </summary>
        public static InputMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InputMgr();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 监听到旋转消息，自己发出了旋转法阵
        /// </summary>
        public void StartLocalRotate()
        {
            // This user and a new sequence number are recorded before the rotation starts, so
            // CheckRotateInput can recognise the matching message.
            UserPresent userp = PresenterMgr.Instance.GetPresenter<UserPresent>("user");
            UserModel um = userp.GetModel();
            LastRole = um.GetUserId();
            // RotateIndex starts at 1, so the first local rotation is numbered 2.
            RotateIndex++;
            LastIndex = RotateIndex;
            RubikMgr.Instance.RubikInstance.ResetSyncInfo();
        }
        /// <summary>
        /// 收到旋转消息后判断
        /// </summary>
        public bool CheckRotateInput(int pid, int index)
        {
            // True only when the message's player and index equal the last stored pair; for
            // example, after a local start as user 7 with index 2, a message (7, 2) returns true.
            // The incoming pair is stored either way, so a repeat of the same message also returns
            // true.
            bool localR = false;
            if (pid == LastRole && index == LastIndex)
            {
                localR = true;
            }

            LastRole = pid;
            LastIndex = index;
            return localR;
        }
        List<BaseInput> allInputs = new List<BaseInput>();
        public int RotateIndex = 1;
        public void CreateInput(Camera cam, BattleBase bt, LayerMask mask)
        {
            // Order matters: UpdateInputModule selects Gesture by index 1 and Click by index 2.
            allInputs.Clear();
            allInputs.Add(new DefaultInputModule(cam, bt, mask));
            allInputs.Add(new GestureInputModule(cam, bt, mask));
            allInputs.Add(new ClickInputModule(cam, bt, mask));
            UpdateInputModule();
        }
        public void CreateSingleInput(InputType _type, Camera cam, BattleBase bt, LayerMask mask)
        {
            // Appends without clearing the list; a type not listed here adds nothing.
            switch (_type)
            {
                case InputType.Default:
                    allInputs.Add(new DefaultInputModule(cam, bt, mask));
                    break;
                case InputType.Guide:
                    allInputs.Add(new GuideInputModule(cam, bt, mask));
                    break;
                case InputType.Gesture:
                    allInputs.Add(new GestureInputModule(cam, bt, mask));
                    break;
                case InputType.Click:
                    allInputs.Add(new ClickInputModule(cam, bt, mask));
                    break;
            }
            // The current input is always element 0, which is the new module only when the list
            // was empty before; with an empty list this indexer throws.
            CurrInput = allInputs[0];
        }
        /// <summary>
        /// 开关配置文件中对象进行调试
        /// </summary>
        public void UpdateInputModule()
        {
            if (allInputs.Count == 0)
                return;
            // RSolution1 takes priority over RSolution2. The indices assume the three-module list
            // built by CreateInput.
            if (Data.Setting.RSolution1)
            {
                CurrInput = allInputs[1];
            }
            else if (Data.Setting.RSolution2)
            {
                CurrInput = allInputs[2];
            }
            else
            {
                CurrInput = allInputs[0];
            }
        }
        public void Update(float delta)
        {
            if (CurrInput != null)
                CurrInput.Update(delta);
        }
        public void Clear()
        {
            // Each module gets OnDestroy before the list and the current input are dropped.
            for (int i = 0; i < allInputs.Count; i++)
            {
                allInputs[i].OnDestroy();
            }
            allInputs.Clear();
            CurrInput = null;
        }
        public void ClearCurrEffects()
        {
            if (CurrInput != null)
                CurrInput.ClearEffect();
        }

    }

}
