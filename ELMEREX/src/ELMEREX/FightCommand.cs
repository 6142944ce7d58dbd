/*
 * Base class for fight commands. It provides no-op virtual hooks for the send path (SetParam,
 * CanExecute, Execute or ExecuteLocal, Clear) and the receive path (HandleUpdateData). It also
 * defines aliases for FightCmdDefine ids. CanExecute defaults to true, so subclasses that do not
 * override it always pass.
 */
using UnityEngine;

namespace ELMEREX
{
    public class FightCommand : ICommand
    {
        // FightView's names for the FightCmdDefine ids.
        public const int PlayerFinishTurn = FightCmdDefine.ActPreEnd;
        public const int FinishTurn = FightCmdDefine.ActEnd;
        public const int RollDice = FightCmdDefine.UseDice;
        public const int BeginUseSkill = FightCmdDefine.Skill;
        public const int SendEmoji = FightCmdDefine.Emoji;
        public const int SelectConsumeProp = FightCmdDefine.UseProp;
        public const int OnSendItemOver = FightCmdDefine.SelectItem;
        public const int SelectFight = FightCmdDefine.UseShield;
        public const int SelectDefense = FightCmdDefine.RegHP;
        public const int ExitOb = FightCmdDefine.FailedLeave;

        protected int cid;
        protected FightPresent Present;
        protected FightModel Model;

        /// <summary>
        /// The "fight" presenter must already be registered, since its model is fetched here and
        /// kept for the command's lifetime.
        /// </summary>
        public FightCommand(int id)
        {
            cid = id;
            Present = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            Model = Present.GetModel();
        }

        /// <summary>
        /// 本地显示服务器返回的数据
        /// </summary>
        public virtual void HandleUpdateData(protobuf.pbRubikCube data)
        {

        }

        /// <summary>
        /// 本地执行指令
        /// </summary>
        public virtual void ExecuteLocal()
        {
            
        }

        /// <summary>
        /// 向服务器发送指令
        /// </summary>
        public virtual void Execute()
        {
            
        }

        public virtual void SetParam(params object[] objs)
        {
            
        }

		public virtual void Clear()
		{

		}

		public virtual bool CanExecute()
        {
            return true;
        }
    }
}
