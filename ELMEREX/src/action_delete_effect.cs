/*
 * Removes a named child effect object from game objects picked by the frame's config target, such
 * as a player's model or tower, all players, a UI element or the skill's "effect" targets. begin
 * reads the config and runs Logic, which sets the scene mode, asks GetAllValue for the objects and
 * hands each non-null one to ResourceManager for destruction. For the Target kind on a frame
 * longer than one frame, GetAllValue instead sets up interval mode and returns nothing to destroy.
 * In that mode update removes one target's effect per interval through EffectCreateToTarget, and
 * end removes whatever is left. The FireTest scene takes objects from FireType._instance and skips
 * battle lookups.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ELMEREX;
using UnityEngine;
using UnityEngine.SceneManagement;

public class action_delete_effect : action_processor
{
	/// <summary>
	/// Config read in begin; its name is the child object to remove, and offsetTarget picks where
	/// to look for it.
	/// </summary>
	config_action_delete_effect data;
	/// <summary>
	/// Counts down in update; when it drops from above zero to zero, Logic runs again and update
	/// returns true.
	/// </summary>
	int leastStartFrame;
	/// <summary>
	/// Frames between successive target removals in interval mode; -1 means interval mode was never
	/// set up, which makes EffectCreateToTarget and the drain in end do nothing.
	/// </summary>
	private int intervalFrame = -1;
	/// <summary>
	/// Index of the next entry in intervalTarget to process; it also scales the frame at which
	/// update fires the next removal.
	/// </summary>
	private int skillTargetIndex;

	/// <summary>
	/// Copy of the "effect" target list taken when interval mode starts, so later removals walk a
	/// fixed list.
	/// </summary>
	private List<SkillTarget> intervalTarget;

	/// <summary>
	/// The skill's "effect" targets fetched in Logic; EffectCreateToTarget stops once
	/// skillTargetIndex reaches their count.
	/// </summary>
	private List<SkillTarget> st;

	Player player;

	FireBase fireBase;

	/// <summary>
	/// True when the active scene is named "FireTest"; GetAllValue then uses FireType._instance
	/// objects or finds nothing instead of reading the battle.
	/// </summary>
	private bool _inEditor;

	public action_delete_effect()
	{
	}

	public override void begin()
	{
		base.begin();
		data = this.frame.data as config_action_delete_effect;
		Logic();
	}

	private void Logic()
	{
		// A null or empty name can match no child, so the action ends at once without looking up
		// any targets.
		if (string.IsNullOrEmpty(this.data.name))
		{
			end();
			return;
		}
		st = _effect.skill.GetTarget("effect");
		// The "attack" target group is tried before "effect" for a "firebase" entry, and the
		// entry's first param is taken as the FireBase.
		var firebase = _effect.skill.GetTarget("attack", "firebase");
		if (firebase == null)
		{
			firebase = _effect.skill.GetTarget("effect", "firebase");
		}
		if (firebase != null)
		{
			fireBase = firebase.param[0] as FireBase;
		}
		// _inEditor must be set here, before GetAllValue runs, because every case there branches
		// on it.
		var name = SceneManager.GetActiveScene().name;
		if (name == "FireTest")
		{
			_inEditor = true;
			this.fireBase = FireType._instance.fireScrpit;
		}
		else
		{
			_inEditor = false;
		}
		GameObject[] targets = GetAllValue();
		// Slots stay null for dead players, missing children or cases that found nothing, so they
		// are skipped.
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] == null)
			{
				continue;
			}
			ResourceManager.Instance.DestroyGameObject(targets[i]);
		}
	}

	public GameObject[] GetAllValue()
	{
		// Starts with one null slot; single-object cases fill go[0], and cases that find nothing
		// return this one null entry.
		GameObject[] go = new GameObject[1];
		Transform tr = null;
		Player player = null;
		player = _effect.skill.Player;

		Player op = null;
		op = _effect.skill.OPlayer;

		var players = new List<Player>();
		// Battle players are only read outside FireTest, so the All* cases see an empty list
		// there.
		if (!_inEditor)
		{
			players.AddRange(BattleManager.Instance.CurrentBattle.GetAllPlayers());
		}
		switch (((config_action_delete_effect)(this.frame.data)).offsetTarget)
		{
			// FirePos and FireDes find nothing and return the single null slot.
			case EffectOffsetTarget.FirePos:
				break;
			case EffectOffsetTarget.FireDes:
				break;
			case EffectOffsetTarget.MyPlayer:
				if (_inEditor)
				{
					break;
				}
				tr = player.Model.transform.Find(data.name);
				if (tr != null)
				{
					go[0] = tr.gameObject;
				}
				break;
			case EffectOffsetTarget.MyTower:
				if (!_inEditor)
				{
					tr = player.Tower.transform.Find(data.name);
					if (tr != null)
					{
						go[0] = tr.gameObject;
					}
				}
				else
				{
					// In FireTest the tower object itself is returned, not a child named
					// data.name, so Logic destroys that object.
					go[0] = FireType._instance.tower;
				}
				break;
			case EffectOffsetTarget.OpPlayer:
				if (_inEditor)
				{
					break;
				}
				if (op == null)
				{
					break;
				}
				tr = op.Model.transform.Find(data.name);
				if (tr != null)
				{
					go[0] = tr.gameObject;
				}
				break;
			case EffectOffsetTarget.OpTower:
				if (!_inEditor)
				{
					if (op == null)
					{
						break;
					}
					tr = op.Tower.transform.Find(data.name);
					if (tr != null)
					{
						go[0] = tr.gameObject;
					}
				}
				else
				{
					go[0] = FireType._instance.tower;
				}
				break;
			case EffectOffsetTarget.MyUnderFootCube:
				if (_inEditor)
				{
					break;
				}
				// The cube under the player's square and face is only searched while the player
				// has hp above zero.
				if (player.RoleData.hp > 0)
				{
					var cube = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(player.SquareId, player.FaceId);
					tr = cube._cubeMono.transform.Find(data.name);
					if (tr != null)
					{
						go[0] = tr.gameObject;
					}
				}
				break;
			case EffectOffsetTarget.MyUnderFootFace:
				if (_inEditor)
				{
					break;
				}
				break;
			case EffectOffsetTarget.Target:
				if (_inEditor)
				{
					break;
				}
				var list = _effect.skill.GetTarget("effect");
				var golist = new List<GameObject>();
				if (list != null)
				{
					// Interval mode spreads removals over the frame's length instead of doing them
					// now. Example: frame_length 10 with 3 targets gives intervalFrame 10 / 3 = 3,
					// while 20 targets give 0, which is raised to 1. Breaking here leaves go as
					// one null slot, so Logic destroys nothing.
					if (_frame.frame_length > 1)
					{ 
						intervalTarget = new List<SkillTarget>();
						intervalFrame = list.Count > 0 ? _frame.frame_length / list.Count : 1; 
						if (intervalFrame <= 0)
						{
							intervalFrame = 1; 
						}
						skillTargetIndex = 0;
						intervalTarget.AddRange(list);
						break;
					}

					// Each target's source object is go, replaced by a GameObject in param[0],
					// replaced in turn by the fight view's uiObj element when uiObj is set and the
					// battle isn't Observer. A target with no match adds a null slot.
					for (int j = 0; j < list.Count; j++)
					{
						GameObject te = null;
						if (list[j].go != null)
						{
							var g = list[j].go;
							te = g;
						}
						if (list[j].param.Count > 0 && list[j].param[0].GetType() == typeof(GameObject))
						{
							var g = list[j].param[0] as GameObject;
							te = g;
						}
						if (!string.IsNullOrEmpty(data.uiObj) && BattleManager.battleType != BattleType.Observer)
						{
							FightPresent fu = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
							var fri = (fu.GetView("fight") as FightView).FRoot;
							var ri = fri.GetGO(data.uiObj).transform;
							var rt = ri;
							te = rt.gameObject;
						}
						tr = te != null ? te.transform.Find(data.name) : null;
						golist.Add(tr != null ? tr.gameObject : null);
					}
					go = golist.ToArray();
				}
				break;
			case EffectOffsetTarget.AllPlayer:
				if (_inEditor)
				{
					break;
				}
				// Sized to all players; a dead player keeps a null slot at its index.
				go = new GameObject[players.Count];
				for (var i = 0; i < players.Count; i++)
				{
					if (players[i].RoleData.hp > 0)
					{
						tr = players[i].Model.transform.Find(data.name);
						go[i] = tr != null ? tr.gameObject : null;
					}
				}
				break;
			case EffectOffsetTarget.AllTower:
				if (!_inEditor)
				{
					go = new GameObject[players.Count];
					for (var i = 0; i < players.Count; i++)
					{
						if (players[i].RoleData.hp > 0)
						{
							tr = players[i].Tower.transform.Find(data.name);
							go[i] = tr != null ? tr.gameObject : null;
						}
					}
				}
				else
				{
					go = new GameObject[2];
					go[0] = FireType._instance.tower;
					go[1] = FireType._instance.targetTower;
				}

				break;
			case EffectOffsetTarget.AllOtherPlayer:
				if (_inEditor)
				{
					break;
				}
				// Drops the skill's own player so only the others are searched.
				players.Remove(player);
				go = new GameObject[players.Count];
				for (var i = 0; i < players.Count; i++)
				{
					if (players[i].RoleData.hp > 0)
					{
						tr = players[i].Model.transform.Find(data.name);
						go[i] = tr != null ? tr.gameObject : null;
					}
				}
				break;
			case EffectOffsetTarget.AllOtherTower:
				if (!_inEditor)
				{
					players.Remove(player);
					go = new GameObject[players.Count];
					for (var i = 0; i < players.Count; i++)
					{
						if (players[i].RoleData.hp > 0)
						{
							tr = players[i].Tower.transform.Find(data.name);
							go[i] = tr != null ? tr.gameObject : null;
						}
					}
				}
				else
				{
					// In FireTest only the first slot is filled, with the target tower object
					// itself.
					go[0] = FireType._instance.targetTower;
				}

				break;
			case EffectOffsetTarget.UI:
				if (_inEditor)
				{
					break;
				}
				if(BattleManager.battleType == BattleType.Observer)
				{
					break;
				}
				if (!string.IsNullOrEmpty(data.uiObj))
				{
					FightRoot root = null;
					if (BattleManager.battleType == BattleType.Observer)
					{
						ObserverFightPresent ofu = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
						root = (ofu.GetView("observerfight") as ObserverFightView).root as FightRoot;
					}
					else
					{
						FightPresent fu = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
						root = (fu.GetView("fight") as FightView).FRoot;
					}
					if (root != null)
					{
						GameObject currTarUI = root.GetGO(data.uiObj);
						Transform fri = null;

						if (currTarUI != null)
						{
							fri = root.GetGO(data.uiObj).transform;
						}

						if (fri != null)
						{
							// For an element named "Dice" the effect is searched under its first
							// child instead of the element itself.
							if (fri.name == "Dice")
							{
								fri = fri.GetChild(0);
							}
							var ri = fri.Find(data.name);
							if (ri != null)
							{
								go[0] = ri.gameObject;
							}
						}
					}
				}
				break;
			case EffectOffsetTarget.TargetUI:
				if (_inEditor)
				{
				}
				else
				{
					if (BattleManager.battleType == BattleType.Observer)
					{
						break;
					}
					if (!string.IsNullOrEmpty(data.uiObj))
					{
						// The UI is only searched when the opposing player is the local one;
						// otherwise the slot stays null.
						if (op != null && op.IsLocal)
						{
							FightRoot root = null;
							if (BattleManager.battleType == BattleType.Observer)
							{
								ObserverFightPresent ofu = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
								root = (ofu.GetView("observerfight") as ObserverFightView).root as FightRoot;
							}
							else
							{
								FightPresent fu = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
								root = (fu.GetView("fight") as FightView).FRoot;
							}
							if (root != null)
							{
								GameObject currTarUI = root.GetGO(data.uiObj);
								Transform fri = null;

								if (currTarUI != null)
								{
									fri = root.GetGO(data.uiObj).transform;
								}
								if (fri != null)
								{
									if (fri.name == "Dice")
									{
										fri = fri.GetChild(0);
									}
									var ri = fri.Find(data.name);
									if (ri != null)
									{
										go[0] = ri.gameObject;
									}
								}
							}
						}
						else
						{
							go[0] = null;
						}
					}
				}
				break;
		}
		return go;
	}

	private bool EffectCreateToTarget()
	{
		try
		{
			// Returns false when interval mode is off or every target has been used, which is what
			// stops the loop in end.
			if (intervalFrame < 0)
			{
				return false;
			}
			if (null == st || st.Count <= skillTargetIndex)
			{
				return false;
			}

			// Steps through the "effect" targets that st holds, removing the named effect from each
			// target's object (a GameObject in param[0] first), as GetAllValue does all at once.
			var skillTarget = intervalTarget[skillTargetIndex];
			skillTargetIndex++;

			// A GameObject in param[0] wins over go, the same priority as the non-interval path in
			// GetAllValue.
			GameObject te = skillTarget.param.Count > 0 && skillTarget.param[0] is GameObject ? (GameObject)skillTarget.param[0] : skillTarget.go;
			Transform tr = te != null ? te.transform.Find(data.name) : null;
			if (tr != null)
			{
				ResourceManager.Instance.DestroyGameObject(tr.gameObject);
			}
		}
		catch (Exception)
		{
			// Any exception ends the action and reports false, so the drain loop in end stops.
			end();
			return false;
		}

		return true;
	}

	public override bool update(int current_skill_frame, float time)
	{
		// The next removal is due at frame_index + skillTargetIndex × intervalFrame, and at most
		// one happens per call. Example: with frame_index 20 and intervalFrame 3, removals happen
		// at frames 20, 23 and 26. Outside interval mode EffectCreateToTarget returns false at
		// once.
		if (frame.frame_index + (skillTargetIndex * intervalFrame) <= current_skill_frame)
		{
			EffectCreateToTarget();
		}
		if (leastStartFrame > 0)
		{
			this.leastStartFrame--;
			if (leastStartFrame == 0)
			{
				Logic();
				return true;
			}
		}
		return false;
	}

	public override void end()
	{
		// Removes the effect from every target not yet reached, so ending early still clears all
		// of them.
		if (intervalFrame >= 0)
		{
			while (true)
			{
				if (!EffectCreateToTarget())
				{
					break;
				}
			}
		}
		base.end();
	}
}
