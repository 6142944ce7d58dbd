/*
 * Defines the numeric fight command ids and a singleton dispatcher for them. Outgoing:
 * ExecuteCommand gets or creates the command, prepares and checks it, then runs ExecuteLocal in
 * PvE or Execute otherwise. Incoming: HandleCommand passes server updates to ExecCommand, which
 * calls HandleUpdateData. Updates are held in allPackage while routine effects run or while a
 * rotation is flagged by BeginDelayPackage. TryExecuteCommand releases one queued update per call.
 * Both paths share the per-id command cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
	public class FightCmdDefine
	{
		/// <summary>
		/// 确认
		/// </summary>
		public const int ConfirmRotate = 1;
		/// <summary>
		/// 攻击
		/// </summary>
		public const int Attack = 2;
		/// <summary>
		/// 维修
		/// </summary>
		public const int RegHP = 3;
		/// <summary>
		/// 盾牌
		/// </summary>
		public const int UseShield = 4;
		/// <summary>
		/// 掷骰子
		/// </summary>
		public const int UseDice = 5;
		/// <summary>
		/// 回合结束前
		/// </summary>
		public const int ActPreEnd = 6;
		/// <summary>
		/// 回合结束
		/// </summary>
		public const int ActEnd = 7;
		/// <summary>
		/// 旋转
		/// </summary>
		public const int Rotate = 8;
		/// <summary>
		/// 预览回退
		/// </summary>
		public const int CancelRotate = 9;
		/// <summary>
		/// 能力
		/// </summary>
		public const int Skill = 10;
		/// <summary>
		/// 选捡道具
		/// </summary>
		public const int SelectItem = 11;
		/// <summary>
		/// 主动认输
		/// </summary>
		public const int Surrender = 12;
		/// <summary>
		/// 离开
		/// </summary>
		public const int FailedLeave = 13;

		public const int ServerPush = 14;

		public const int Emoji = 15;

		public const int UseProp = 16;
		
	}

	public class FightCmdMgr
	{
		/// <summary>
		/// Rubik's names for the rotation commands.
		/// </summary>
		public static class AnswerType
		{
			public const int Sync = FightCmdDefine.Rotate;
			public const int Spin = FightCmdDefine.ConfirmRotate;
			public const int CancelSpin = FightCmdDefine.CancelRotate;
		}

		public FightEffectMgr fightEffectMgr;
		public FightCmdMgr()
		{
			fightEffectMgr = new FightEffectMgr();
		}

		/// <summary>
		/// Created on first access of Instance and kept until the process ends; Reset only clears
		/// its contents.
		/// </summary>
		private static FightCmdMgr _instance = null;
		public static FightCmdMgr Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FightCmdMgr();
				}
				return _instance;
			}
		}

		Queue<protobuf.pbRubikCube> delayHandlePackage = new Queue<protobuf.pbRubikCube>();
		bool _startDelayHandlePackage = false;

		/// <summary>
		/// Holds one cached command per id, created by GenCommand. An id GenCommand does not handle
		/// is cached as null.
		/// </summary>
		Dictionary<int, FightCommand> _allCommands = new Dictionary<int, FightCommand>();
		/// <summary>
		/// Returns null until a SelectItem command has been executed or received.
		/// </summary>
		public SelectItemCmd GetSelectItemCmd()
		{
			if (_allCommands.ContainsKey(FightCmdDefine.SelectItem))
			{
				return _allCommands[FightCmdDefine.SelectItem] as SelectItemCmd;
			}

			return null;
		}

		public void SelectItemCmdClear()
		{
			if (_allCommands.ContainsKey(FightCmdDefine.SelectItem))
			{
				_allCommands[FightCmdDefine.SelectItem].Clear();
			}
		}

		/// <summary>
		/// 客户端执行战斗指令
		/// </summary>
		/// <param name="cid"></param>
		/// <param name="objs"></param>
		public bool ExecuteCommand(int cid, params object[] objs)
		{
			// cid must be an id handled by GenCommand, or cmd is null here.
			FightCommand cmd;
			if (!_allCommands.TryGetValue(cid, out cmd))
			{
				cmd = GenCommand(cid);
			}

			// The SelectItem command keeps its state between executions. Dice, pre-end and end
			// commands also clear it, so a selected item does not carry past those actions.
			if (cid != FightCmdDefine.SelectItem)
			{
				cmd.Clear();
				if (cid == FightCmdDefine.UseDice
					|| cid == FightCmdDefine.ActPreEnd
					|| cid == FightCmdDefine.ActEnd)
				{
					SelectItemCmdClear();
				}
			}

			// Parameters are set before CanExecute, because the commands' checks read what
			// SetParam stored.
			cmd.SetParam(objs);

			if (!cmd.CanExecute())
			{
				return false;
			}

			if (cid != FightCmdDefine.Rotate && cid != FightCmdDefine.CancelRotate && cid != FightCmdDefine.ConfirmRotate)
			{
				// 假设旋转完成，塔的使用状态，由机选到宝石要赋予可用状态
				List<Player> players = BattleManager.Instance.CurrentBattle.GetAllPlayers();
				foreach (var p in players)
				{
					p.EnableTowerRecast(true);
				}
			}

			// PvE builds its reply locally instead of contacting the server.
			if (BattleManager.battleType == BattleType.Pve)
			{
				cmd.ExecuteLocal();
			}
			else
			{
				cmd.Execute();
			}
			
			return true;
		}

		public void ClearDelayPackage()
		{
            delayHandlePackage.Clear();
			_startDelayHandlePackage = false;
		}

		public void Reset()
		{
			ClearDelayPackage();
			ClearAll();
			_allCommands.Clear();
		}

		Queue<protobuf.pbRubikCube> allPackage = new Queue<protobuf.pbRubikCube>();
		public void ClearAll()
		{
			allPackage.Clear();
			_lastCmdId = -1;
		}
		/// <summary>
		/// Releases at most one queued update per call, and only when no routine effect runs and no
		/// rotation is flagged.
		/// </summary>
		public void TryExecuteCommand()
		{
			if (!CommandEffectMgr.Instance.HasRoutineEffect() && !_startRotate)
			{
				if (allPackage.Count > 0)
				{
					lock (locker)
					{
						var pkg = allPackage.Dequeue();
						ExecCommand(pkg);
					}
				}
			}
		}

		/// <summary>
		/// Guards allPackage between HandleQueue's enqueue and TryExecuteCommand's dequeue.
		/// </summary>
		object locker = new object();

		bool _startRotate = false;
		/// <summary>
		/// Act of the last handled update, read by HandleQueue; ClearAll resets it to -1.
		/// </summary>
		int _lastCmdId = -1;

		/// <summary>
		/// Returns true when the update was queued, so HandleCommand must not run it now. When not
		/// busy, it returns false. During a rotation, rotation commands return false and run
		/// immediately. An Attack arriving right after an Attack also runs immediately. Example:
		/// _lastCmdId 2, incoming act 2 while effects play. Updates without fight_cmd are always
		/// queued when busy.
		/// </summary>
		bool HandleQueue(protobuf.pbRubikCube data)
		{
			var cmd = data.fight_cmd;
			if (CommandEffectMgr.Instance.HasRoutineEffect() || _startRotate)
			{
				if (cmd != null)
				{
					int cid = cmd.act.Value;
					if (_startRotate)
					{
						// 延迟期间过滤指令
						if (cid == FightCmdDefine.ConfirmRotate
							|| cid == FightCmdDefine.Rotate
							|| cid == FightCmdDefine.CancelRotate)
						{
							return false;
						}
					}

					if (!(_lastCmdId == FightCmdDefine.Attack && cid == FightCmdDefine.Attack))
					{
						lock (locker)
						{
							allPackage.Enqueue(data);
							return true;
						}
					}
				}
				else
				{
					lock (locker)
					{
						allPackage.Enqueue(data);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Updates that carry a game_stage skip the queue. For any stage other than
		/// BATTLE_STAGE_END, RunoverAndClear is called first.
		/// </summary>
		public void HandleCommand(protobuf.pbRubikCube data)
		{
			if (data.game_stage != null)
			{
				if (data.game_stage.Value != (int)BattleStage.BATTLE_STAGE_END)
				{
					CommandEffectMgr.Instance.RunoverAndClear();
				}
				ExecCommand(data);
				return;
			}

			if (HandleQueue(data))
				return;

			ExecCommand(data);
		}

		public void ExecCommand(protobuf.pbRubikCube data)
		{
			var cmd = data.fight_cmd;
			if (cmd != null)
			{
				int cid = cmd.act.Value;
				// Recorded before dispatch so HandleQueue can compare the next act against it.
				_lastCmdId = cid;
				FightCommand fc;
				if (!_allCommands.TryGetValue(cid, out fc))
				{
					fc = GenCommand(cid);
				}

				if (fc != null)
				{
					fc.HandleUpdateData(data);
				}
				else
				{

				}
			}
		}

		public void BeginDelayPackage()
		{
			_startRotate = true;
		}

		/// <summary>
		/// Clears the rotation flag and releases one queued update; further updates wait for later
		/// TryExecuteCommand calls.
		/// </summary>
		public void DealDelayPackage()
		{
			_startRotate = false;
			TryExecuteCommand();
		}

		FightCommand GenCommand(int cid)
		{
			FightCommand command = null;
			switch (cid)
			{
				case FightCmdDefine.ActEnd:
					command = new FinishedTurnCmd(cid);
					break;
				case FightCmdDefine.ActPreEnd:
					command = new PreFinishedTurn(cid);
					break;
				case FightCmdDefine.Attack:
					command = new AttackCmd(cid);
					break;
				case FightCmdDefine.ConfirmRotate:
					command = new RotateConfirmCmd(cid);
					break;
				case FightCmdDefine.RegHP:
					command = new RegHpCmd(cid);
					break;
				case FightCmdDefine.Rotate:
					command = new RotateCmd(cid);
					break;
				case FightCmdDefine.UseDice:
					command = new RollCmd(cid);
					break;
				case FightCmdDefine.UseShield:
					command = new ShieldCmd(cid);
					break;
				case FightCmdDefine.CancelRotate:
					command = new RotateCancelCmd(cid);
					break;
				case FightCmdDefine.Skill:
					command = new SkillCmd(cid);
					break;
				case FightCmdDefine.SelectItem:
					command = new SelectItemCmd(cid);
					break;
				case FightCmdDefine.Surrender:
					command = new SurrenderCmd(cid);
					break;
				case FightCmdDefine.FailedLeave:
					command = new FailedAndLeaveCmd(cid);
					break;
				case FightCmdDefine.ServerPush:
					command = new ServerPushCmd(cid);
					break;
				case FightCmdDefine.Emoji:
					command = new EmojiCmd(cid);
					break;
				case FightCmdDefine.UseProp:
					command = new UsePropCmd(cid);
					break;
				default:
					break;
			}

			// The result is cached even when null, so later lookups for an unknown id return null
			// without calling GenCommand again.
			_allCommands[cid] = command;

			return command;
		}

	}
}
