// Rules of the fight commands' effects on the players, fed in as the fight link's 2112 update
// (FightModel.S2C_FightUpdate), which hands them to the command (FightCmdMgr) and its effects.
using protobuf;
using Xunit;

namespace ELMEREX.Tests
{
    [Collection("rules")]
    public class RulesFightTests
    {
        readonly RulesGame Game;

        public RulesFightTests(RulesGame game)
        {
            Game = game;
        }

        static pbRole Role(int userId, int square, int hp, int shield)
        {
            return new pbRole
            {
                user_id = userId, player_id = 300001, tower_id = 400001, square_id = square, face_id = 0,
                tower_toward = (square + 1) % 3, hp = hp, shield = shield, nickname = "p" + userId,
            };
        }

        static pbFightEffect Effect(CommandEffType type, int from, int target, params int[] args)
        {
            pbFightEffect effect = new pbFightEffect { type = (int)type, user_id = from, target_id = target };
            effect.args.AddRange(args);
            return effect;
        }

        /// <summary>An update whose command carries the effects, with the server's new state of a role.</summary>
        static void Send(int act, int from, pbRole confirmed, params pbFightEffect[] effects)
        {
            pbRubikCube update = new pbRubikCube();
            update.fight_cmd = new pbFightCmd { act = act, user_id = from, effect_list = new pbFightEffectList() };
            update.fight_cmd.effect_list.list.AddRange(effects);
            if (confirmed != null)
                update.role_list.Add(confirmed);
            RulesGame.Fight.S2C_FightUpdate(update);
        }

        void Update(int act, int from, pbFightEffect effect, pbRole confirmed = null)
        {
            Send(act, from, confirmed, effect);
            Settle();
        }

        /// <summary>Plays frames until the shells have landed and the queued updates have run.</summary>
        void Settle()
        {
            Game.Boot.RunUntil(() => !CommandEffectMgr.Instance.HasRoutineEffect(), "the effects to end");
        }

        [Fact]
        public void AttackShieldAndHealChangeHpAndShieldOfTheTarget()
        {
            RulesGame.NewCube();
            int me = RulesGame.User.GetUserId(), foe = me + 1;
            FightModel fight = RulesGame.Fight;
            pbRubikCube state = new pbRubikCube { battle_type = 4, theme_id = 1001 };
            state.role_list.Add(Role(me, 0, 10, 0));
            state.role_list.Add(Role(foe, 1, 4, 0));
            fight.RubikCube = state;
            fight._finalRubkCube = ProtoBuf.Serializer.DeepClone(state);
            BattleBase battle = BattleManager.Instance.CurrentBattle;
            foreach (pbRole role in state.role_list)
                battle.AddPlayer(new Player(role));
            pbRole mine = state.role_list[0], theirs = state.role_list[1];
            try
            {
                Update(FightCmdDefine.UseShield, me, Effect(CommandEffType.AddSheild, me, me, 2));
                Assert.Equal(2, mine.shield);
                // A hit on a shielded tower takes the shield and leaves the hp.
                Update(FightCmdDefine.Attack, foe, Effect(CommandEffType.DeSheild, foe, me, 1));
                Assert.Equal(1, mine.shield);
                Assert.Equal(10, mine.hp);
                Update(FightCmdDefine.Attack, me, Effect(CommandEffType.Hurt, me, foe, 3));
                Assert.Equal(1, theirs.hp);
                Update(FightCmdDefine.RegHP, foe, Effect(CommandEffType.Heal, foe, foe, 2));
                Assert.Equal(3, theirs.hp);
                // A hit beyond the hp left takes the server's confirmed hp, never below 0.
                Update(FightCmdDefine.Attack, me, Effect(CommandEffType.Hurt, me, foe, 5), new pbRole { user_id = foe, hp = 1 });
                Assert.Equal(1, theirs.hp);
                Update(FightCmdDefine.Attack, me, Effect(CommandEffType.Hurt, me, foe, 5), new pbRole { user_id = foe, hp = 0 });
                Assert.Equal(0, theirs.hp);
                Assert.Equal(10, mine.hp);

                // An attack as it comes: the shell's charge at once, the hit (after the marker) when
                // the shell lands; a charge beyond the stock leaves none.
                theirs.hp = 4;
                mine.goods_list.Add(new pbKv { key = 100001, value = 1 });
                Send(FightCmdDefine.Attack, me, null, Effect(CommandEffType.DeProp, me, me, 100001, 2),
                    new pbFightEffect { type = (int)CommandEffType.Attack, user_id = me }, Effect(CommandEffType.Hurt, me, foe, 3));
                Assert.Equal(0, mine.goods_list[0].value);
                Assert.Equal(4, theirs.hp);
                Settle();
                Assert.Equal(1, theirs.hp);
            }
            finally
            {
                fight.RubikCube = null;
                fight._finalRubkCube = null;
            }
        }

        [Fact]
        public void APropRunOrARoleChangeLetsTheEffectsAfterItPlayAndEnd()
        {
            RulesGame.NewCube();
            int me = RulesGame.User.GetUserId();
            FightModel fight = RulesGame.Fight;
            pbRubikCube state = new pbRubikCube { battle_type = 4, theme_id = 1001 };
            state.role_list.Add(Role(me, 0, 10, 0));
            state.role_list[0].goods_list.Add(new pbKv { key = 100001, value = 0 });
            fight.RubikCube = state;
            fight._finalRubkCube = ProtoBuf.Serializer.DeepClone(state);
            Player player = new Player(state.role_list[0]);
            // The path around its layer that the scene gives a player, for the move.
            player.SetPath(new UnityEngine.Vector3[8]);
            BattleManager.Instance.CurrentBattle.AddPlayer(player);
            try
            {
                // The run of gains is played as one, and the move after it then plays alone.
                Send(FightCmdDefine.Skill, me, null, Effect(CommandEffType.AddProp, me, me, 100001, 1),
                    Effect(CommandEffType.AddProp, me, me, 100001, 1), Effect(CommandEffType.DirectMove, me, me, 3));
                Settle();
                Assert.Equal(2, state.role_list[0].goods_list[0].value);
                Assert.Equal(3, state.role_list[0].face_id);
                // A role change, in a passive skill or alone, and a heal after it: both play and end.
                Send(FightCmdDefine.Skill, me, null, Effect(CommandEffType.PassiveSkill, me, me, 1),
                    Effect(CommandEffType.ChangeRole, me, me, 0, 300001), Effect(CommandEffType.Heal, me, me, 1),
                    Effect(CommandEffType.FinishPassiveSkill, me, me));
                Settle();
                Assert.Equal(11, state.role_list[0].hp);
                Send(FightCmdDefine.Skill, me, null, Effect(CommandEffType.ChangeRole, me, me, 0, 300001),
                    Effect(CommandEffType.Heal, me, me, 1));
                Settle();
                Assert.Equal(12, state.role_list[0].hp);
            }
            finally
            {
                fight.RubikCube = null;
                fight._finalRubkCube = null;
            }
        }
    }
}
