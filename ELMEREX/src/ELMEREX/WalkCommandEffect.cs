/*
 * Plays a walk as a series of steps. ParseData cuts eData into groups, each starting with a WALK
 * effect and followed by that step's other effects. Each WalkStep call takes the next group, moves
 * the player to the face in its head, and runs the group's skill ranges and remaining effects with
 * the Walk source. The effect finishes when no groups are left.
 */
using System;
using System.Collections.Generic;
using protobuf;


namespace ELMEREX
{
    public class WalkCommandEffect : CommandEffectBase
    {
        #region 属性

        //每步的效果数据
        private List<List<pbFightEffect>> splitData;
        /// <summary>
        /// Because of this flag, the first Exec call parses the data instead of moving anything.
        /// </summary>
        private bool _parsed = false;
        public string _name = string.Empty;

        #endregion

        public WalkCommandEffect(CommandEffType type) : base(type)
        {
        }

        /// <summary>
        /// Each WALK entry starts a new group, and the entries after it join that group. For
        /// example, [WALK a, HURT, WALK b] becomes [[WALK a, HURT], [WALK b]].
        /// </summary>
        public override void ParseData()
        {
            splitData = new List<List<pbFightEffect>>();
            List<pbFightEffect> walkData = new List<pbFightEffect>();
            for (int i = 0; i < eData.Count; i++)
            {
                if (eData[i].type == (int)EffectType.WALK)
                {
                    walkData = new List<pbFightEffect>();
                    walkData.Add(eData[i]);
                    splitData.Add(walkData);
                }
                else
                {
                    walkData.Add(eData[i]);
                }
            }

            _parsed = true;
        }

        public void WalkStep()
        {
            if (splitData.Count <= 0)
            {
                isFinish = true;
                return;
            }

            List<pbFightEffect> data = splitData[0];
            splitData.RemoveAt(0);
            // Skill ranges are parsed out of the group before its head is executed and removed.
            // Whatever is still left in the group afterwards is run directly.
            List<List<pbFightEffect>> pData = ParseSkillRange(data);
			Exec(data[0]);
            data.RemoveAt(0);
            ExecGroupSkill(pData, EffectSource.Walk);
            if (data.Count > 0)
            {
                CommandEffectMgr.Instance.DirectExecEffect(data, EffectSource.Walk);
            }

            if (splitData.Count <= 0) 
            {
                isFinish = true;
            }
        }
		
		/// <summary>
		/// Before parsing, this only parses. Afterwards it sets the walking player's face_id to
		/// args[0] and lets CheckToMove start the move.
		/// </summary>
		public override void Exec(pbFightEffect data)
		{
			if (!_parsed)
			{
				ParseData();
				return;
			}
			
			player = BattleManager.Instance.CurrentBattle.GetPlayer((int) data.user_id);
			player.RoleData.face_id = data.args[0];
			player.CheckToMove();
		}
		
		public override void HandleAndClear()
		{
			splitData.Clear();
			base.HandleAndClear();
		}
    }
}
