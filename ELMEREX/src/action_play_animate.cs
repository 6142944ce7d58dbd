/*
 * Finds Animator components on objects picked by the frame's config target and either restarts
 * them or plays a named state on each. begin first sets _inEditor from the active scene name,
 * since GetAllValue branches on it, then walks the returned array and skips null slots.
 * GetAllValue returns one slot for single-object targets, one slot per player for the All* targets
 * (null for dead players), and one slot per "animate" skill target for Target. In the FireTest
 * scene battle lookups are skipped, and tower targets come from FireType._instance.
 */
using System.Collections.Generic;
using ELMEREX;
using UnityEngine;

public class action_play_animate : action_processor
{
	/// <summary>
	/// True when the active scene is named "FireTest".
	/// </summary>
	private bool _inEditor;

	public action_play_animate()
	{
	}

	public override void begin()
	{
		base.begin();
		config_action_play_animate data = this.frame.data as config_action_play_animate;
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FireTest")
		{
			_inEditor = true;
		}
		else
		{
			_inEditor = false;
		}
		Animator[] tr = GetAllValue();
		// With no state name, each Animator is disabled and enabled again, which restarts it under
		// Unity's default settings instead of playing a chosen state.
		if (string.IsNullOrEmpty(data.name))
		{
			for (int i = 0; i < tr.Length; i++)
			{
				if (tr[i] != null)
				{
					tr[i].enabled = false;
					tr[i].enabled = true;
				}
			}
		}
		else
		{
			for (int i = 0; i < tr.Length; i++)
			{
				if (tr[i] != null)
				{
					tr[i].enabled = true;
					// Plays the named state on layer 0 from normalized time 0, enabling the
					// Animator first in case it was off.
					tr[i].Play(data.name, 0, 0);
				}
			}
		}
	}
	public Animator[] GetAllValue()
	{
		// Single-object cases fill go[0]; cases that find nothing return this one null slot.
		Animator[] go = new Animator[1];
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
		var il = ((config_action_play_animate)(this.frame.data));
		switch (il.target)
		{
			case EffectOffsetTarget.MyPlayer:
				if (_inEditor)
				{
					break;
				}
				if (player != null)
				{
					// Only the local player's own model is animated, and only while that player
					// has hp above zero.
					if (player.IsLocal && player.RoleData.hp > 0)
						go[0] = player.Model.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.MyTower:
				if (!_inEditor)
				{
					if (player != null)
					{
						if (player.IsLocal && player.RoleData.hp > 0)
							go[0] = player.Tower.GetComponentInChildren<Animator>();
					}
				}
				else
				{
					go[0] = FireType._instance.tower.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.OpPlayer:
				if (_inEditor)
				{
					break;
				}
				if (op != null)
				{
					if (op.RoleData.hp > 0)
					{
						// With objName set, the Animator is taken from that named child of the
						// opponent's model instead of from the whole model.
						if (string.IsNullOrEmpty(il.objName))
						{
							go[0] = op.Model.GetComponentInChildren<Animator>();
						}
						else
						{
							var fat = op.Model.transform.Find(il.objName);
							if (fat != null)
							{
								go[0] = fat.GetComponentInChildren<Animator>();
							}
						}
					}
				}
				break;
			case EffectOffsetTarget.OpTower:
				if (!_inEditor)
				{
					if (op != null)
					{
						if (op.RoleData.hp > 0)
						{
							if (string.IsNullOrEmpty(il.objName))
							{
								go[0] = op.Tower.GetComponentInChildren<Animator>();
							}
							else
							{
								var fat = op.Tower.transform.Find(il.objName);
								if (fat != null)
								{
									go[0] = fat.GetComponentInChildren<Animator>();
								}
							}
						}
					}
				}
				else
				{
					go[0] = FireType._instance.tower.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.MyUnderFootCube:
				if (_inEditor)
				{
					break;
				}
				// Uses the object currently shown on the cube under the player's square and face.
				if (player.RoleData.hp > 0)
				{
					var cube = RubikMgr.Instance.RubikInstance.GetCubeByFaceIndex(player.SquareId, player.FaceId);
					go[0] = cube.CurrShowGO.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.Target:
				if (_inEditor)
				{
					break;
				}
				var list = _effect.skill.GetTarget("animate");
				var golist = new List<Animator>();
				if (list != null)
				{
					// For each target, the uiObj element wins over a GameObject in param[0], which
					// wins over go. A target with no Animator adds a null slot, which begin skips.
					for (int j = 0; j < list.Count; j++)
					{
						Animator te = null;
						if (list[j].go != null)
						{
							te = list[j].go.GetComponentInChildren<Animator>();
						}
						// When param[0] is a GameObject, its Animator is used instead of the one
						// found on go.
						if (list[j].param.Count > 0 && list[j].param[0].GetType() == typeof(GameObject))
						{
							te = ((GameObject)list[j].param[0]).GetComponentInChildren<Animator>();
						}
						if (!string.IsNullOrEmpty(il.uiObj) && BattleManager.battleType != BattleType.Observer)
						{
							FightPresent fu = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
							var fri = (fu.GetView("fight") as FightView).FRoot;
							var uri = fri.GetGO(il.uiObj);
							if (uri != null)
							{
								te = uri.GetComponentInChildren<Animator>();
							}
						}
						golist.Add(te);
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
				go = new Animator[players.Count];
				for (var i = 0; i < players.Count; i++)
				{
					if (players[i].RoleData.hp > 0)
					{
						go[i] = players[i].Model.GetComponentInChildren<Animator>();
					}
				}
				break;
			case EffectOffsetTarget.AllTower:
				if (!_inEditor)
				{
					go = new Animator[players.Count];
					for (var i = 0; i < players.Count; i++)
					{
						if (players[i].RoleData.hp > 0)
						{
							go[i] = players[i].Tower.GetComponentInChildren<Animator>();
						}
					}
				}
				else
				{
					// In FireTest both the tower and the target tower are animated.
					go = new Animator[2];
					go[0] = FireType._instance.tower.GetComponentInChildren<Animator>();
					go[1] = FireType._instance.targetTower.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.AllOtherPlayer:
				if (_inEditor)
				{
					break;
				}
				// Drops the skill's own player before collecting.
				players.Remove(player);
				go = new Animator[players.Count];
				for (var i = 0; i < players.Count; i++)
				{
					if (players[i].RoleData.hp > 0)
					{
						go[i] = players[i].Model.GetComponentInChildren<Animator>();
					}
				}
				break;
			case EffectOffsetTarget.AllOtherTower:
				if (!_inEditor)
				{
					players.Remove(player);
					go = new Animator[players.Count];
					for (var i = 0; i < players.Count; i++)
					{
						if (players[i].RoleData.hp > 0)
						{
							go[i] = players[i].Tower.GetComponentInChildren<Animator>();
						}
					}
				}
				else
				{
					go[0] = FireType._instance.targetTower.GetComponentInChildren<Animator>();
				}
				break;
			case EffectOffsetTarget.UI:
				if (_inEditor)
				{
					break;
				}
				if (BattleManager.battleType == BattleType.Observer)
				{
					break;
				}
				if (!string.IsNullOrEmpty(il.uiObj))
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
					GameObject currTarUI = root.GetGO(il.uiObj);
					if (currTarUI != null)
					{
						go[0] = root.GetGO(il.uiObj).GetComponentInChildren<Animator>();
					}
				}
				break;

			case EffectOffsetTarget.TargetUI:
				if (_inEditor)
				{
					break;
				}
				if (BattleManager.battleType == BattleType.Observer)
				{
					break;
				}
				if (!string.IsNullOrEmpty(il.uiObj))
				{
					// Only runs when the opposing player is local; then objName is searched under
					// the uiObj element.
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
						GameObject currTarUI = root.GetGO(il.uiObj);
						if (currTarUI != null)
						{
							var fri = currTarUI.transform.Find(il.objName);
							if (fri != null)
								go[0] = fri.GetComponentInChildren<Animator>();
						}
					}
				}
				break;
			case EffectOffsetTarget.Camera:
				// Also runs in FireTest, because this case has no _inEditor check.
				go[0] = SceneAnims.Instance.SkillCamera;
				break;
			default:
				// Any other target kind falls back to the skill user's Animator; a null user
				// leaves the single null slot.
				if (_effect.skill.User != null)
				{
					go[0] = _effect.skill.User.GetComponentInChildren<Animator>();
				}
				break;
		}
		return go;
	}
}
