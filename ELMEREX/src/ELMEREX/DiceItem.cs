/*
 * Turns battle fight effects into reward records and drives the 3D dice shown for each player
 * during a roll. Each EventReward constructor consumes entries from a list the caller owns: the
 * index-based one removes the effect it reads, both remove the AddProp effects they turn into
 * RewardData, so later readers of the same list no longer see them. DiceItem loads a dice model
 * for the local, left or right player, places it under the FightRoot and registers its orientation
 * handler. A roll plays a numbered animation and starts a timer; the timer's callback hides the
 * dice and moves the rolling player one step per Walk effect.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
	/// <summary>
	/// Holds one reward; the EventReward constructors fill only Id, Num and Type, and Type is Id
	/// cast to PropType.
	/// </summary>
	public class RewardData
	{
		public int Id;
		public int Uid;
		public int ResultId;
		public int Num;
		public PropType Type;
		public bool IsOverFlow;
		public RewardType RT;
		public SourceType ST;
	}

	public class EventReward {
		public int Id;
		public List<RewardData> Datas;
		public pbFightEffect FightEff;

		/// <summary>
		/// Takes the effect at ind, reads the event id from its first arg and removes it from the
		/// list. If Data.Event_props has that id with type 2, the first element of trigger_args is
		/// how many AddProp effects to claim; for example [3] claims up to three. With no such
		/// config, or another type, num stays -1 and Datas stays empty.
		/// </summary>
		public EventReward(int ind, ref List<pbFightEffect> list)
		{
			Datas = new List<RewardData>();
			pbFightEffect eff = list[ind];
			Id = eff.args[0];
			FightEff = eff;

			// Every entry after ind shifts down by one in the caller's list.
			list.RemoveAt(ind);

			config_event_prop ec = null;
			int num = -1;
			if(Data.Event_props.TryGetValue(Id, out ec) && ec.type == 2)
			{
				// trigger_args holds JSON; only its first element is read, as the reward count.
				List<object> argos = JSON.Parse(ec.trigger_args) as List<object>;

				num = Convert.ToInt32(argos[0]);
			}

			if(num > 0)
			{
				for(int i = 0; i < num; i++)
				{
					pbFightEffect eff2 = null;

					// Each pass scans from index 0, so the earliest remaining AddProp is taken;
					// removing it below lets the next pass find the following one. If fewer
					// AddProp effects exist than num, the extra passes add nothing.
					for(int j = 0; j < list.Count; j++)
					{
						if(list[j].type.Value == (int)CommandEffType.AddProp)
						{
							eff2 = list[j];
							break;
						}
					}

					if(eff2 != null)
					{
						RewardData rd = new RewardData();
						rd.Id = eff2.args[0];
						rd.Num = eff2.args[1];
						rd.Type = (PropType)rd.Id;

						list.Remove(eff2);
						Datas.Add(rd);
					}
				}
			}
		}

		/// <summary>
		/// Reads the id from list[0] without removing it, then strips every AddProp effect into
		/// Datas. For example [card, AddProp, Walk, AddProp] yields two rewards and leaves [card,
		/// Walk].
		/// </summary>
		public EventReward(ref List<pbFightEffect> list)
		{
			Datas = new List<RewardData>();
			pbFightEffect card = list[0];
			Id = card.args[0];
			FightEff = card;

			pbFightEffect eff = null;
			// i only advances when nothing is removed, because Remove shifts the next entry into
			// slot i.
			for(int i = 0; i < list.Count; )
			{
				if(list[i].type.Value == (int)CommandEffType.AddProp)
				{
					eff = list[i];

					RewardData rd = new RewardData();
					rd.Id = eff.args[0];
					rd.Num = eff.args[1];
					rd.Type = (PropType)rd.Id;

					list.Remove(eff);
					Datas.Add(rd);
				}
				else
					i++;
			}
		}
	}

	public class DiceItem
	{
		public bool IsPlayRoleAnim = false;

		/// <summary>
		/// Seconds the roll animation runs before OnFinished is called.
		/// </summary>
		private float _diceTime = 1.6f;
		private DiceType _type;
		private Animator _anim;
		private Animator _diceBgAnim1;
		private Animator _diceBgAnim2;
		private GameObject _gameObj;
		private FightRoot _root;
		private BattleBase _battle;
		private bool _isDestroy;
		private DiceState _bgAnimState;
		private bool _isSetViewOrientation = false;

		public GameObject gameObject
		{
			get
			{
				return _gameObj;
			}
		}

		public bool IsDestroy
		{
			get
			{
				return _isDestroy;
			}
		}

		public DiceState CurrentBgState
		{
			get
			{
				return _bgAnimState;
			}
		}

		public DiceItem(DiceType type, FightRoot root)
		{
			// _battle is set from the current battle only for the PVP, Guide, Observer, Pve and
			// Dungeon battle types.
			if (BattleManager.battleType == BattleType.PVP)
			{
				_battle = BattleManager.Instance.CurrentBattle;
			}
			else if (BattleManager.battleType == BattleType.Guide)
			{
				_battle = BattleManager.Instance.CurrentBattle;
			}
			else if (BattleManager.battleType == BattleType.Observer)
			{
				_battle = BattleManager.Instance.CurrentBattle;
			}
			else if (BattleManager.battleType == BattleType.Pve)
			{
				_battle = BattleManager.Instance.CurrentBattle;
			}
			else if (BattleManager.battleType == BattleType.Dungeon)
			{
				_battle = BattleManager.Instance.CurrentBattle;
			}

 			_root = root;

			_type = type;

			config_fight_dice fc = null;
			config_theme tc = BattleManager.Instance.CurrentBattle.GetTheme();

			pbRole localRole = null;
			pbRole rightRole = null;
			pbRole leftRole = null;

			// The local player fills localRole; any other player goes left or right by the side of
			// its square (0 when unset). If several players share a side, the last one listed
			// wins.
			List<Player> ls = BattleManager.Instance.CurrentBattle.GetAllPlayers();
			for (int i = 0; i < ls.Count; i++)
			{
				if (ls[i].IsLocal)
					localRole = ls[i].RoleData;
				else if(RubikMgr.Instance.RubikInstance.IsLayerLeft(ls[i].RoleData.square_id.GetValueOrDefault()))
					leftRole = ls[i].RoleData;
				else
					rightRole = ls[i].RoleData;
			}

			//右侧骰子
			if (_type == DiceType.Right)
			{
				// With no right player, no model is built and _gameObj stays null.
				if (rightRole != null)
				{
					UIEffect ue = _root.RightDice.GetComponent<UIEffect>();

					//添加右侧骰子
					Data.Fight_dices.TryGetValue(rightRole.dice.GetValueOrDefault(), out fc);
					// A dice id with no Fight_dices config falls back to the theme's dice under
					// "theme/".
					if (fc != null)
					{
						_gameObj = ue.LoadEffect(fc.model);
					}
					else
					{
						_gameObj = ue.LoadEffect("theme/" + tc.dice, tc.dice);
					}

					// The name is the theme dice name even when the role's own model was loaded.
					_gameObj.name = tc.dice;

     				_anim = _gameObj.GetComponentInChildren<Animator>(true);
					_anim.gameObject.SetActive(true);
					Transform trans = _gameObj.transform;
					trans.SetParent(root.RightDice, false);
					trans.localScale = Vector3.one;

					GoUtils.SetLayer(_gameObj, LayerMask.NameToLayer("UI"));

					trans.localPosition = new Vector3(0, 0, 120);

					// The side dice starts hidden; PlayAnim shows it.
					_gameObj.SetActive(false);

                    // Registers portrait and landscape rotations with PresenterMgr and applies the
                    // current orientation at once.
                    var vo2 = trans.gameObject.AddComponent<ViewOritentation>();
					vo2.AddToListOnAwake = true;
					vo2.SetRotation = true;
					vo2.PortraitRot = new Vector3(0, 180, 0);
					vo2.LandscapeRot = new Vector3(0, 180, -30);
					PresenterMgr.Instance.AddViewOrientation(vo2);
					vo2.SetOritentation(PresenterMgr.Instance.Orientation);
				}
			}
			else if (_type == DiceType.Self)
			{
				// The local dice loads through the second UIEffect on _root.Dice. Unlike the side
				// dice, it is not reparented or hidden here.
				UIEffect[] ues = _root.Dice.GetComponents<UIEffect>();

				//添加本方骰子
				Data.Fight_dices.TryGetValue(localRole.dice.GetValueOrDefault(), out fc);
				if (fc != null)
				{
					_gameObj = ues[1].LoadEffect(fc.model);
				}
				else
				{
					_gameObj = ues[1].LoadEffect("theme/" + tc.dice, tc.dice);
				}

				_gameObj.transform.localScale = Vector3.one;

				_gameObj.transform.localPosition = new Vector3(-12f, 5.7f, 120);

				_gameObj.transform.transform.localScale = new Vector3(1f,1f,1f);

				GoUtils.SetLayer(_gameObj, LayerMask.NameToLayer("UI"));

				ViewOritentation vo1 = _gameObj.AddComponent<ViewOritentation>();
				vo1.AddToListOnAwake = true;
				vo1.SetRotation = true;
				vo1.PortraitRot = new Vector3(0, 180, 0);
				vo1.LandscapeRot = new Vector3(0, 180, -30);
				PresenterMgr.Instance.AddViewOrientation(vo1);
				vo1.SetOritentation(PresenterMgr.Instance.Orientation);

				_anim = _gameObj.GetComponentInChildren<Animator>(true);
			}
			else if (_type == DiceType.Left)
			{
				if (leftRole != null)
				{
					UIEffect ue = _root.LeftDice.GetComponent<UIEffect>();

					//添加左侧骰子
					Data.Fight_dices.TryGetValue(leftRole.dice.GetValueOrDefault(), out fc);
					if (fc != null)
					{
						_gameObj = ue.LoadEffect(fc.model);
					}
					else
					{
						_gameObj = ue.LoadEffect("theme/" + tc.dice, tc.dice);
					}

					_gameObj.name = tc.dice; ;

					_anim = _gameObj.GetComponentInChildren<Animator>(true);
					_anim.gameObject.SetActive(true);
					Transform trans = _gameObj.transform;
					trans.SetParent(root.LeftDice, false);
					trans.localScale = new Vector3(1f, 1f, 1f);

					GoUtils.SetLayer(_gameObj, LayerMask.NameToLayer("UI"));

					trans.localPosition = new Vector3(0, 0, 120);

					_gameObj.SetActive(false);

					ViewOritentation vo = trans.gameObject.AddComponent<ViewOritentation>();
					vo.AddToListOnAwake = true;
					vo.SetRotation = true;
					// The left dice uses different Z tilts from the right: 60 in portrait and 30
					// in landscape.
					vo.PortraitRot = new Vector3(0, 180, 60);
					vo.LandscapeRot = new Vector3(0, 180, 30);
					PresenterMgr.Instance.AddViewOrientation(vo);
					vo.SetOritentation(PresenterMgr.Instance.Orientation);
				}
			}
		}

		/// <summary>
		/// Only affects the local dice: moves it to its parent's origin and puts every renderer on
		/// the Default sorting layer. Each call raises every sortingOrder by one, so two calls
		/// raise it by two.
		/// </summary>
		public void SetPosition()
		{
			if(_gameObj == null)
				return;

			if(_type == DiceType.Self)
			{
				_gameObj.transform.localPosition = Vector3.zero;

				Renderer[] rens = _gameObj.GetComponentsInChildren<Renderer>(true);
				foreach (var t2 in rens)
				{
					t2.sortingLayerName = "Default";
					t2.sortingOrder++;
				}
			}
		}

		/// <summary>
		/// Both background animators play the lowercased DiceState name, and the state is kept for
		/// CurrentBgState.
		/// </summary>
		public void PlayBgAnim(DiceState stateName)
		{
			if(_diceBgAnim1 == null)
				return;

			_bgAnimState = stateName;

			_diceBgAnim1.Play(stateName.ToString().ToLower());
			_diceBgAnim2.Play(stateName.ToString().ToLower());
		}

		/// <summary>
		/// Does nothing after OnDestroy. The ViewOritentation is reapplied only on the first play.
		/// </summary>
		public void PlayAnim(string stateName)
		{
			if (IsDestroy)
				return;

			if (!_gameObj.activeInHierarchy)
			{
				_gameObj.SetActive(true);
			}

			if (!_isSetViewOrientation)
			{
				_isSetViewOrientation = true;
				_gameObj.GetComponent<ViewOritentation>().SetOritentation(PresenterMgr.Instance.Orientation);
			}

			_anim.Play(stateName);
		}

		/// <summary>
		/// The first point picks the state, so point[0] = 4 plays "number_4". The timer is keyed by
		/// dice type, so each side has its own timer, and it calls OnFinished with data after
		/// _diceTime.
		/// </summary>
		public void PlayAnim(pbRubikCube data)
		{
			if (!_gameObj.activeInHierarchy)
				_gameObj.SetActive(true);

			_root.Mask.SetActive(true);

			int num = data.fight_cmd.point[0];

			_anim.Play("number_" + num);

			IsPlayRoleAnim = true;

			TimerItem timer = TimeManager.Instance.GetTimer("RollAnimTimer_" + _type);
			timer.RegistCallBack(_diceTime, 1, OnFinished, data, true);
		}

		/// <summary>
		/// For the local dice the hand-over button is shown, except in Pve, where both it and the
		/// dice root are hidden.
		/// </summary>
		private void OnFinished(object o = null)
		{
			if(_type == DiceType.Self)
			{
				_root.HandeOverBt.SetActive(true);

				if(BattleManager.battleType == BattleType.Pve)
				{
					_root.Dice.gameObject.SetActive(false);
					_root.HandeOverBt.SetActive(false);
				}
			}

			IsPlayRoleAnim = false;

			if(gameObject == null)
				return;

			_root.Mask.SetActive(false);
			gameObject.SetActive(false);

			pbRubikCube data = o as pbRubikCube;

			// steps is never negative, so a roll with no Walk effects calls Move(0).
			int steps = GetSteps(data);
			Player player = _battle.GetPlayer(data.fight_cmd.user_id.GetValueOrDefault());
			if(player != null && steps >= 0)
			{
				player.Move(steps);
			}
		}

		/// <summary>
		/// Counts Walk effects, one step each; [Walk, AddProp, Walk] gives 2. Returns 0 when there
		/// is no command or no effect list.
		/// </summary>
		private int GetSteps(pbRubikCube data)
		{
			int steps = 0;

			if(data.fight_cmd != null && data.fight_cmd.effect_list != null)
			{
				for (int i = 0; i < data.fight_cmd.effect_list.list.Count; i++)
				{
					pbFightEffect eff = data.fight_cmd.effect_list.list[i];
					FightEffType type = (FightEffType)eff.type.Value;

					if (type == FightEffType.Walk)
					{
						steps += 1;
					}
				}
			}

			return steps;
		}

		/// <summary>
		/// Sets the flag first, so later PlayAnim(string) calls return early.
		/// </summary>
		public void OnDestroy()
		{
			_isDestroy = true;
			if (_gameObj != null)
				GameObject.Destroy(_gameObj);
		}
	}

	public class ConsumePropDefine
	{
		public static int Dice = 500002;
		public static int Time = 500001;
		public static int Player = 500003;
		public static int Tower = 500004;
	}
}
