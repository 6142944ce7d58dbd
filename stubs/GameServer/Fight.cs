// Stand-in for the game's fight server: one fight's state, its stage machine, the answers to the acts and the bots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using protobuf;
using ProtoBuf;

namespace GameServer
{
    /// <summary>A seat in a fight: a user, with the fight link it logged in on, or a bot (User null).</summary>
    public sealed class FightRole
    {
        public Fight Fight;
        public User User;
        public Session Link;
        /// <summary>The role inside Fight.Cube, the state the server keeps.</summary>
        public pbRole Role;
        public int Percent;
        /// <summary>Dead, surrendered or gone.</summary>
        public bool Out;
        public int OutOrder;
        public bool InitSent;

        public bool IsBot { get { return User == null; } }
        public int Id { get { return Role.user_id.Value; } }
    }

    /// <summary>
    /// A fight of network.md §5.4: the server holds the whole cube, plays the stages
    /// (Loading 1, Transition 2, Prepare 3, NewTurn 4, EventJudge 5, StageStart 6, StagePrefinish 7,
    /// StageEnd 8, TurnEnd 9, Over 10) and answers each 2113 act with a 2112 delta to every player
    /// and observer: the act echoed with its effects (the client's live cube changes through them)
    /// and the new state of the roles, squares or cubes (the client's confirmed copy).
    /// </summary>
    public sealed class Fight
    {
        public const int Loading = 1, Transition = 2, Prepare = 3, NewTurn = 4, EventJudge = 5, StageStart = 6,
            StagePrefinish = 7, StageEnd = 8, TurnEnd = 9, Over = 10;
        public const int ActConfirmRotate = 1, ActAttack = 2, ActHeal = 3, ActShield = 4, ActRoll = 5, ActPreEnd = 6,
            ActEnd = 7, ActRotate = 8, ActCancelRotate = 9, ActSkill = 10, ActSelectItem = 11, ActSurrender = 12,
            ActLeave = 13, ActServerPush = 14, ActEmoji = 15, ActUseProp = 16;
        private const int EffWalk = 1, EffAddProp = 2, EffHurt = 5, EffDeShield = 6, EffDeProp = 7, EffAttackCube = 8,
            EffHeal = 9, EffAddShield = 10, EffRefreshProp = 12, EffAttack = 22;
        private const int PropAttack = 100001, PropShield = 100002, PropHeal = 100003, PropRotate = 100004;
        private const int ConsumeDice = 500002, ConsumeTime = 500001;
        private const int CubeRepairRounds = 3, RewardGold = 10, RewardExp = 20;
        /// <summary>Seats of a fight at most.</summary>
        public const int MaxSeats = 3;

        /// <summary>Pauses (ms) of the stage machine and the bots; tests may shorten them.</summary>
        public static int StepDelay = 1000, TransitionDelay = 3000, LoadingTimeout = 30000, PrefinishTimeout = 5000;

        /// <summary>Ring faces of the layers next to a turned one that move into another layer (layer, clockwise).</summary>
        private static readonly Dictionary<int, int[][]> sLayerMoves = new Dictionary<int, int[][]>
        {
            { 0, new[] { new[] { 1, 4, 5, 6 }, new[] { 2, 4, 5, 6 } } },
            { 1, new[] { new[] { 2, 2, 3, 4 }, new[] { 0, 0, 1, 2 } } },
            { 2, new[] { new[] { 0, 6, 7, 0 }, new[] { 1, 6, 7, 0 } } },
            { 3, new[] { new[] { 0, 4, 5, 6 }, new[] { 2, 6, 7, 0 } } },
            { 4, new[] { new[] { 1, 2, 3, 4 }, new[] { 0, 2, 3, 4 } } },
            { 5, new[] { new[] { 2, 0, 1, 2 }, new[] { 1, 0, 1, 2 } } },
        };
        /// <summary>Faces a tower can face while standing on layers 0..2, in turning order.</summary>
        private static readonly int[,] sTowardRing = { { 1, 2, 3, 4 }, { 2, 0, 4, 5 }, { 0, 1, 5, 3 } };
        private static long sNextId = 1000;

        public readonly Server Server;
        public readonly ulong Id;
        public readonly pbRubikCube Cube = new pbRubikCube();
        public readonly List<FightRole> Roles = new List<FightRole>();
        public readonly List<Session> Observers = new List<Session>();
        public bool IsOver { get; private set; }

        private readonly Random mRandom = new Random();
        private int mGeneration;
        private int mOutCount;

        private Fight(Server server)
        {
            Server = server;
            Id = (ulong)System.Threading.Interlocked.Increment(ref sNextId);
        }

        public int BattleType { get { return Cube.battle_type.GetValueOrDefault(); } }

        public pbFightRule Rule { get { return Cube.rule; } }

        /// <summary>The running fight of a user on this server, or null.</summary>
        public static Fight Of(User user)
        {
            Fight fight;
            Arena arena = user != null ? Arena.Of(user) : null;
            return arena != null && arena.FightOf.TryGetValue(user, out fight) ? fight : null;
        }

        /// <summary>
        /// Starts a fight between the users (in turn order), filled with bots up to
        /// users + bots seats (MaxSeats at most), and sends each user 2101 with the fight address on its
        /// game link. battleType is the pbRubikCube.battle_type (1 room, 2 normal, 3 ranking,
        /// 4 practice, 5 dungeon); the rule's unset fields come from the game's config.
        /// Call it under Server.Sync.
        /// </summary>
        public static Fight Start(Server server, IList<User> users, int battleType, pbFightRule rule = null, int bots = 0, int subType = 0)
        {
            Fight fight = new Fight(server);
            fight.Setup(users, battleType, subType, FillRule(rule, battleType, subType), bots);
            Arena arena = Arena.Of(server);
            arena.Fights[fight.Id] = fight;
            foreach (User user in users)
            {
                arena.FightOf[user] = fight;
                user.Push(2101, fight.Address());
            }
            server.Log("fight " + fight.Id + " (type " + battleType + ") for " + string.Join(", ", fight.Roles.Select(r => r.Role.nickname)));
            fight.Later(LoadingTimeout, fight.BeginTransition);
            return fight;
        }

        private void Setup(IList<User> users, int battleType, int subType, pbFightRule rule, int bots)
        {
            int seats = Math.Min(MaxSeats, users.Count + bots);
            Cube.battle_type = battleType;
            Cube.sub_battle_type = subType;
            Cube.rule = rule;
            Cube.theme_id = rule.theme.GetValueOrDefault() != 0 ? rule.theme : Pick(GameConfig.Table("Themes"));
            for (int i = 0; i < seats; i++)
            {
                User user = i < users.Count ? users[i] : null;
                pbFightSetting setting = user != null ? user.Setting : null;
                pbRole role = new pbRole();
                role.user_id = user != null ? user.Id : i + 1;
                role.nickname = user != null ? user.Info.nickname : "Robot" + (i + 1);
                role.lv = user != null ? user.Info.lv : 1;
                role.player_id = setting != null ? setting.hero : Pick(GameConfig.Table("Players"));
                role.tower_id = setting != null ? setting.tower : Pick(GameConfig.Table("Towers"));
                role.dice = rule.dice.GetValueOrDefault() != 0 ? rule.dice : setting != null ? setting.dice : Pick(GameConfig.Table("Fight_dices"));
                pbHero hero = setting != null ? setting.hero_list.Find(h => h.hero_id == role.player_id) : null;
                role.player_skin = hero != null && hero.skin.GetValueOrDefault() != 0 ? hero.skin : role.player_id;
                role.square_id = i;
                role.face_id = mRandom.Next(8);
                role.tower_toward = (i + 1) % seats;
                role.hp = rule.hp_limit;
                role.shield = 0;
                foreach (int prop in new[] { PropAttack, PropShield, PropHeal, PropRotate })
                    role.goods_list.Add(Lobby.Kv(prop, 1));
                if (user != null)
                {
                    foreach (pbBagConsumeProp prop in user.Props)
                    {
                        pbConsumeProp consume = new pbConsumeProp();
                        consume.id = prop.id;
                        consume.num = prop.num;
                        consume.last_use_round = 0;
                        role.consume_prop_list.Add(consume);
                    }
                }
                Cube.role_list.Add(role);
                Cube.user_order_list.Add(role.user_id.Value);
                Roles.Add(new FightRole { Fight = this, User = user, Role = role });
            }
            for (int s = 0; s < 6; s++)
            {
                pbSquare square = new pbSquare();
                square.id = s;
                for (int f = 0; f < 8; f++)
                {
                    pbFace face = new pbFace();
                    face.id = f;
                    face.prop = mRandom.Next(3) == 0 ? PropAttack + mRandom.Next(4) : 0;
                    face.event_prop = 0;
                    square.face_list.Add(face);
                }
                Cube.square_list.Add(square);
            }
            for (int c = 0; c < 27; c++)
            {
                pbCube cube = new pbCube();
                cube.id = c;
                cube.status = 0;
                Cube.cube_list.Add(cube);
            }
            Cube.round = 0;
            Cube.current_act_user_id = Roles[0].Id;
            Cube.is_roll = 0;
            Cube.game_stage = Loading;
        }

        /// <summary>The id of a random row of a config table (0 when it is empty).</summary>
        private int Pick(List<JsonElement> rows)
        {
            return rows.Count > 0 ? GameConfig.Int(rows[mRandom.Next(rows.Count)], "id") : 0;
        }

        /// <summary>A copy of the rule with every unset field taken from the config rule of the battle type (or the first one).</summary>
        public static pbFightRule FillRule(pbFightRule rule, int battleType, int subType)
        {
            pbFightRule filled = rule != null ? Serializer.DeepClone(rule) : new pbFightRule();
            JsonElement row = GameConfig.Table("Fight_rules").OrderBy(r => GameConfig.Int(r, "id") != battleType ? 2 : GameConfig.Int(r, "sub_id") != subType ? 1 : 0).FirstOrDefault();
            filled.time = filled.time ?? GameConfig.Int(row, "time", 30);
            filled.item_visual = filled.item_visual ?? GameConfig.Int(row, "item_visual", 1);
            filled.hp_visual = filled.hp_visual ?? GameConfig.Int(row, "hp_visual", 1);
            filled.hp_limit = filled.hp_limit ?? GameConfig.Int(row, "hp_limit", 30);
            filled.act_skill = filled.act_skill ?? GameConfig.Int(row, "act_skill", 1);
            filled.pass_skill = filled.pass_skill ?? GameConfig.Int(row, "pass_skill", 1);
            filled.ack_num = filled.ack_num ?? GameConfig.Int(row, "ack_num", 3);
            filled.heal_num = filled.heal_num ?? GameConfig.Int(row, "heal_num", 2);
            filled.shield_num = filled.shield_num ?? GameConfig.Int(row, "shield_num", 2);
            filled.shield_limit = filled.shield_limit ?? GameConfig.Int(row, "shield_limit", 5);
            filled.dice = filled.dice ?? GameConfig.Int(row, "dice_limit");
            filled.theme = filled.theme ?? GameConfig.Int(row, "theme");
            filled.robot = filled.robot ?? GameConfig.Int(row, "robot", 1);
            filled.prop_back_clear = filled.prop_back_clear ?? GameConfig.Int(row, "prop_clear");
            filled.event_prop_back_clear = filled.event_prop_back_clear ?? GameConfig.Int(row, "event_clear");
            return filled;
        }

        /// <summary>The fight's address, as 2101 carries it (also for a user coming back to it, or watching).</summary>
        public pbEnterFight Address()
        {
            pbEnterFight enter = new pbEnterFight();
            enter.id = Id;
            enter.ip = Server.Host;
            enter.port = Server.FightPort;
            return enter;
        }

        /// <summary>The whole state, as 2111 and 2114 carry it.</summary>
        public pbRubikCube Full()
        {
            pbRubikCube full = Serializer.DeepClone(Cube);
            full.timestamp = Server.Now();
            return full;
        }

        public FightRole RoleOf(int userId)
        {
            return Roles.Find(r => r.Id == userId);
        }

        // ---- links -------------------------------------------------------------------------

        /// <summary>Pushes the updates, in order, to every open player and observer link but the excepted role's.</summary>
        private void Broadcast(FightRole except, params pbRubikCube[] updates)
        {
            List<KeyValuePair<short, byte[]>> blocks = updates.Select(u => new KeyValuePair<short, byte[]>(2112, Session.Encode(u))).ToList();
            foreach (Session link in Links())
            {
                if (except == null || link != except.Link)
                    link.Send(0, blocks);
            }
        }

        private IEnumerable<Session> Links()
        {
            return Roles.Where(r => r.Link != null && r.Link.IsOpen).Select(r => r.Link).Concat(Observers.Where(o => o.IsOpen)).ToList();
        }

        /// <summary>Sends a message to every open player and observer link (e.g. 2103 progress, 2130 chat).</summary>
        public void PushAll(short id, object message)
        {
            foreach (Session link in Links())
                link.Push(id, message);
        }

        /// <summary>Runs the action after ms under Server.Sync, unless the fight has moved on (any stage change) or ended.</summary>
        private void Later(int ms, Action action)
        {
            int generation = mGeneration;
            Task.Delay(ms).ContinueWith(t =>
            {
                lock (Server.Sync)
                {
                    if (IsOver || generation != mGeneration)
                        return;
                    try { action(); }
                    catch (Exception e) { Server.Log("fight " + Id + " failed: " + e); }
                }
            });
        }

        // ---- stages ------------------------------------------------------------------------

        private pbRubikCube Stage(int stage)
        {
            mGeneration++;
            Cube.game_stage = stage;
            pbRubikCube update = new pbRubikCube();
            update.game_stage = stage;
            update.round = Cube.round;
            update.current_act_user_id = Cube.current_act_user_id;
            update.timestamp = Server.Now();
            return update;
        }

        /// <summary>A user's loading progress; when every user is at 100 the opening starts.</summary>
        public void Loaded(FightRole role, int percent)
        {
            role.Percent = percent;
            pbLoading loading = new pbLoading();
            loading.user_id = role.Id;
            loading.percent = percent;
            PushAll(2103, loading);
            if (Roles.All(r => r.IsBot || r.Out || r.Percent >= 100))
                BeginTransition();
        }

        private void BeginTransition()
        {
            if (Cube.game_stage != Loading)
                return;
            Broadcast(null, Stage(Transition));
            Later(TransitionDelay, () =>
            {
                Broadcast(null, Stage(Prepare));
                Later(StepDelay, NewRound);
            });
        }

        private void NewRound()
        {
            Cube.round = Cube.round.GetValueOrDefault() + 1;
            pbRubikCube newTurn = Stage(NewTurn);
            bool repaired = false;
            foreach (pbCube cube in Cube.cube_list.Where(c => c.status > 0))
            {
                cube.status--;
                repaired = true;
            }
            if (repaired)
                newTurn.cube_list.AddRange(Serializer.DeepClone(Cube).cube_list);
            Broadcast(null, newTurn, Stage(EventJudge));
            Later(StepDelay, () => NextTurn(0));
        }

        /// <summary>The turn of the first role still in, from the given place in the order; past the last one a new round.</summary>
        private void NextTurn(int from)
        {
            FightRole role = Roles.Skip(from).FirstOrDefault(r => !r.Out);
            if (role == null)
            {
                NewRound();
                return;
            }
            Cube.current_act_user_id = role.Id;
            Cube.is_roll = 0;
            Cube.user_stage_begin_timestamp = Server.Now();
            Cube.user_stage_end_timestamp = Server.Now() + Rule.time.GetValueOrDefault(30);
            pbRubikCube update = Stage(StageStart);
            update.is_roll = 0;
            update.user_stage_begin_timestamp = Cube.user_stage_begin_timestamp;
            update.user_stage_end_timestamp = Cube.user_stage_end_timestamp;
            Broadcast(null, update);
            TurnTimer(role);
            if (role.IsBot)
                Later(StepDelay, () => BotRoll(role));
        }

        private void TurnTimer(FightRole role)
        {
            int left = Cube.user_stage_end_timestamp.GetValueOrDefault() - Server.Now();
            Later(Math.Max(left, 0) * 1000 + 500, () => PreEnd(role, false));
        }

        /// <summary>Act 6, or the turn time running out: StagePrefinish, then the end of the turn after a while.</summary>
        private void PreEnd(FightRole role, bool echo)
        {
            List<pbRubikCube> updates = new List<pbRubikCube>();
            if (echo)
                updates.Add(With(Echo(ActPreEnd, role)));
            updates.Add(Stage(StagePrefinish));
            Broadcast(null, updates.ToArray());
            Later(role.IsBot || role.Out ? StepDelay : PrefinishTimeout, () => EndTurn(role, false));
        }

        /// <summary>Act 7, or the prefinish wait running out: StageEnd, TurnEnd and the next turn or round.</summary>
        private void EndTurn(FightRole role, bool echo)
        {
            List<pbRubikCube> updates = new List<pbRubikCube>();
            if (echo)
                updates.Add(With(Echo(ActEnd, role)));
            updates.Add(Stage(StageEnd));
            updates.Add(Stage(TurnEnd));
            Broadcast(null, updates.ToArray());
            Later(StepDelay, () => NextTurn(Roles.IndexOf(role) + 1));
        }

        // ---- acts --------------------------------------------------------------------------

        /// <summary>
        /// Answers one 2113 act of a player or a bot with a 2112 update to everyone.
        /// Returns false when the act is refused (not the actor's turn or stage, no prop left...).
        /// </summary>
        public bool Act(FightRole actor, pbFightCmd cmd)
        {
            int act = cmd.act.GetValueOrDefault();
            bool myTurn = !IsOver && !actor.Out && Cube.current_act_user_id == actor.Id;
            bool acting = myTurn && Cube.game_stage == StageStart;
            switch (act)
            {
                case ActRoll:
                    return acting && Cube.is_roll.GetValueOrDefault() == 0 && Roll(actor, mRandom.Next(1, 7), cmd);
                case ActUseProp:
                    return acting && UseProp(actor, cmd);
                case ActAttack:
                    return acting && Attack(actor, cmd.cube_id);
                case ActHeal:
                    return acting && Boost(actor, act, PropHeal, EffHeal, actor.Role.hp, Rule.heal_num, Rule.hp_limit);
                case ActShield:
                    return acting && Boost(actor, act, PropShield, EffAddShield, actor.Role.shield, Rule.shield_num, Rule.shield_limit);
                case ActConfirmRotate:
                    return acting && Rotate(actor, cmd);
                case ActRotate:
                    if (!acting)
                        return false;
                    Broadcast(actor, With(Relay(cmd, actor)));
                    return true;
                case ActCancelRotate:
                case ActSkill:
                    if (!acting)
                        return false;
                    Broadcast(null, With(Relay(cmd, actor)));
                    return true;
                case ActSelectItem:
                case ActEmoji:
                case ActServerPush:
                    if (IsOver)
                        return false;
                    Broadcast(null, With(Relay(cmd, actor)));
                    return true;
                case ActPreEnd:
                    if (!acting)
                        return false;
                    PreEnd(actor, true);
                    return true;
                case ActEnd:
                    if (!myTurn || (Cube.game_stage != StageStart && Cube.game_stage != StagePrefinish))
                        return false;
                    EndTurn(actor, true);
                    return true;
                case ActSurrender:
                case ActLeave:
                    if (IsOver)
                        return false;
                    Broadcast(null, With(Echo(act, actor)));
                    if (!actor.Out)
                        Drop(actor);
                    return true;
            }
            return false;
        }

        /// <summary>The user gives the fight up (surrender, leave, 2008): out of the fight, which may end it.</summary>
        public void Drop(FightRole role)
        {
            if (role.Out || IsOver)
                return;
            role.Out = true;
            role.OutOrder = ++mOutCount;
            role.Role.hp = 0;
            if (!CheckOver() && Cube.current_act_user_id == role.Id && (Cube.game_stage == StageStart || Cube.game_stage == StagePrefinish))
                EndTurn(role, false);
        }

        private bool Roll(FightRole actor, int point, pbFightCmd cmd)
        {
            pbFightCmd echo = Echo(cmd.act.Value, actor);
            echo.point.Add(point);
            echo.client_params.AddRange(cmd.client_params);
            List<pbFightEffect> effects = echo.effect_list.list;
            int face = actor.Role.face_id.GetValueOrDefault();
            for (int i = 0; i < point; i++)
            {
                face = (face + 7) % 8;
                effects.Add(Effect(EffWalk, actor.Id, actor.Id, face));
            }
            actor.Role.face_id = face;
            pbFace landed = Cube.square_list[actor.Role.square_id.Value].face_list[face];
            int prop = landed.prop.GetValueOrDefault();
            if (prop > 0)
            {
                AddGoods(actor, prop, 1);
                effects.Add(Effect(EffAddProp, actor.Id, actor.Id, prop, 1));
                effects.Add(Effect(EffRefreshProp, actor.Id, actor.Id, actor.Role.square_id.Value, face, 0));
                landed.prop = 0;
            }
            Cube.is_roll = 1;
            pbRubikCube update = Update(echo, cmd.act == ActUseProp ? actor : null);
            update.is_roll = 1;
            if (prop > 0)
                update.square_list.AddRange(Serializer.DeepClone(Cube).square_list);
            Broadcast(null, update);
            return true;
        }

        private bool UseProp(FightRole actor, pbFightCmd cmd)
        {
            int kind = cmd.client_params.Count > 0 ? cmd.client_params[0] : 0;
            pbConsumeProp consume = actor.Role.consume_prop_list.Find(c => c.id == kind);
            if (consume == null || consume.num.GetValueOrDefault() <= 0 || consume.last_use_round == Cube.round)
                return false;
            if (kind == ConsumeDice && (cmd.client_params.Count < 2 || Cube.is_roll.GetValueOrDefault() != 0))
                return false;
            if (kind != ConsumeDice && kind != ConsumeTime)
                return false;
            consume.num--;
            consume.last_use_round = Cube.round;
            if (kind == ConsumeDice)
                return Roll(actor, Math.Max(1, Math.Min(6, cmd.client_params[1])), cmd);
            Cube.user_stage_end_timestamp += Rule.time.GetValueOrDefault(30);
            mGeneration++;
            TurnTimer(actor);
            pbRubikCube update = Update(Relay(cmd, actor), actor);
            update.user_stage_end_timestamp = Cube.user_stage_end_timestamp;
            Broadcast(null, update);
            return true;
        }

        /// <summary>An attack on the layer the tower faces: a side cube is knocked out, the centre hits the player standing there.</summary>
        private bool Attack(FightRole actor, int? cubeId)
        {
            if (Goods(actor, PropAttack) <= 0)
                return false;
            FightRole target = Roles.Find(r => r != actor && r.Role.square_id == actor.Role.tower_toward);
            if (cubeId == null && (target == null || target.Out))
                return false;
            if (cubeId != null && (cubeId < 0 || cubeId >= Cube.cube_list.Count))
                return false;
            pbFightCmd echo = Echo(ActAttack, actor);
            List<pbFightEffect> effects = echo.effect_list.list;
            AddGoods(actor, PropAttack, -1);
            effects.Add(Effect(EffDeProp, actor.Id, actor.Id, PropAttack, 1));
            effects.Add(Effect(EffAttack, actor.Id, actor.Id));
            if (cubeId != null)
            {
                echo.cube_id = cubeId;
                Cube.cube_list[cubeId.Value].status = CubeRepairRounds;
                effects.Add(Effect(EffAttackCube, actor.Id, actor.Id, cubeId.Value));
                pbRubikCube knocked = Update(echo);
                knocked.cube_list.AddRange(Serializer.DeepClone(Cube).cube_list);
                Broadcast(null, knocked);
                return true;
            }
            int damage = Rule.ack_num.GetValueOrDefault(1);
            int shield = Math.Min(target.Role.shield.GetValueOrDefault(), damage);
            int hurt = Math.Min(damage - shield, target.Role.hp.GetValueOrDefault());
            if (shield > 0)
            {
                target.Role.shield -= shield;
                effects.Add(Effect(EffDeShield, actor.Id, target.Id, shield));
            }
            if (hurt > 0 || shield == 0)
            {
                target.Role.hp -= hurt;
                effects.Add(Effect(EffHurt, actor.Id, target.Id, hurt));
            }
            Broadcast(null, Update(echo));
            if (target.Role.hp <= 0)
                Drop(target);
            return true;
        }

        /// <summary>Heal (act 3) or shield (act 4): spends the prop and raises the value by its rule amount, up to its rule limit.</summary>
        private bool Boost(FightRole actor, int act, int prop, int effect, int? value, int? amount, int? limit)
        {
            int gain = Math.Min(amount.GetValueOrDefault(1), limit.GetValueOrDefault(int.MaxValue) - value.GetValueOrDefault());
            if (Goods(actor, prop) <= 0 || gain <= 0)
                return false;
            AddGoods(actor, prop, -1);
            if (effect == EffHeal)
                actor.Role.hp += gain;
            else
                actor.Role.shield += gain;
            pbFightCmd echo = Echo(act, actor);
            echo.effect_list.list.Add(Effect(EffDeProp, actor.Id, actor.Id, prop, 1));
            echo.effect_list.list.Add(Effect(effect, actor.Id, actor.Id, gain));
            Broadcast(null, Update(echo));
            return true;
        }

        /// <summary>
        /// A confirmed turn of a layer: its ring of faces moves two places, three faces of the
        /// neighbouring layers change layer, and a tower standing on the layer turns with it.
        /// </summary>
        private bool Rotate(FightRole actor, pbFightCmd cmd)
        {
            int layer = cmd.square_id.GetValueOrDefault(-1);
            bool clockwise = cmd.clock_wise.GetValueOrDefault();
            if (Goods(actor, PropRotate) <= 0 || !sLayerMoves.ContainsKey(layer))
                return false;
            AddGoods(actor, PropRotate, -1);
            List<pbFace> ring = Cube.square_list[layer].face_list;
            List<pbFace> old = new List<pbFace>(ring);
            for (int i = 0; i < 8; i++)
            {
                ring[i] = old[(i + (clockwise ? 2 : 6)) % 8];
                ring[i].id = i;
            }
            int[] from = sLayerMoves[layer][clockwise ? 0 : 1];
            int[] to = sLayerMoves[layer][clockwise ? 1 : 0];
            for (int i = 1; i < 4; i++)
            {
                pbFace moved = Cube.square_list[from[0]].face_list[from[i]];
                moved.id = to[i];
                Cube.square_list[to[0]].face_list[to[i]] = moved;
                pbFace empty = new pbFace();
                empty.id = from[i];
                empty.prop = 0;
                empty.event_prop = 0;
                Cube.square_list[from[0]].face_list[from[i]] = empty;
            }
            foreach (FightRole role in Roles.Where(r => r.Role.square_id == layer && layer < 3))
            {
                for (int k = 0; k < 4; k++)
                {
                    if (sTowardRing[layer, k] == role.Role.tower_toward)
                    {
                        role.Role.tower_toward = sTowardRing[layer, (k + (clockwise ? 1 : 3)) % 4];
                        break;
                    }
                }
            }
            pbFightCmd relay = Relay(cmd, actor);
            relay.effect_list.list.Add(Effect(EffDeProp, actor.Id, actor.Id, PropRotate, 1));
            pbRubikCube update = Update(relay);
            update.square_list.AddRange(Serializer.DeepClone(Cube).square_list);
            Broadcast(null, update);
            return true;
        }

        // ---- bots --------------------------------------------------------------------------

        /// <summary>A bot's turn: roll, attack the player its tower faces while it has attack props, then end the turn.</summary>
        private void BotRoll(FightRole bot)
        {
            Act(bot, Cmd(ActRoll));
            Later(StepDelay, () => BotAttack(bot));
        }

        private void BotAttack(FightRole bot)
        {
            if (Act(bot, Cmd(ActAttack)) && !IsOver)
                Later(StepDelay, () => BotAttack(bot));
            else if (!IsOver)
                Later(StepDelay, () => Act(bot, Cmd(ActPreEnd)));
        }

        private static pbFightCmd Cmd(int act)
        {
            pbFightCmd cmd = new pbFightCmd();
            cmd.act = act;
            return cmd;
        }

        // ---- end ---------------------------------------------------------------------------

        /// <summary>Ends the fight once at most one role, or no user, is left: 2112 Over, then 2121 and 2120 to each user.</summary>
        private bool CheckOver()
        {
            List<FightRole> alive = Roles.Where(r => !r.Out).ToList();
            if (alive.Count > 1 && alive.Any(r => !r.IsBot))
                return false;
            Broadcast(null, Stage(Over));
            IsOver = true;
            List<FightRole> ranked = alive.OrderByDescending(r => r.Role.hp.GetValueOrDefault())
                .Concat(Roles.Where(r => r.Out).OrderByDescending(r => r.OutOrder)).ToList();
            pbFightResultList results = new pbFightResultList();
            foreach (FightRole role in ranked)
            {
                pbFightResult result = new pbFightResult();
                result.user_id = role.Id;
                result.rank = ranked.IndexOf(role) + 1;
                result.nickname = role.Role.nickname;
                result.result_type = 1;
                result.level = role.Role.lv;
                result.fight_level = 1;
                results.list.Add(result);
            }
            foreach (FightRole role in ranked.Where(r => !r.IsBot))
                Reward(role.User, results.list.Find(r => r.user_id == role.Id));
            foreach (FightRole role in Roles.Where(r => r.Link != null && r.Link.IsOpen))
            {
                role.Link.Push(2121, results);
                role.Link.Push(2120, results.list.Find(r => r.user_id == role.Id));
            }
            Arena arena = Arena.Of(Server);
            arena.Fights.Remove(Id);
            foreach (FightRole role in Roles.Where(r => !r.IsBot))
            {
                Fight fight;
                if (arena.FightOf.TryGetValue(role.User, out fight) && fight == this)
                    arena.FightOf.Remove(role.User);
                pbDungeon dungeon = BattleType == 5 ? role.User.Dungeons.Find(d => d.status == 0) : null;
                if (dungeon != null)
                {
                    dungeon.status = 1;
                    if (role.User.Session != null)
                        FightHandlers.PushDungeons(role.User.Session, role.User);
                }
            }
            Server.Log("fight " + Id + " over: " + string.Join(", ", ranked.Select(r => r.Role.nickname)));
            return true;
        }

        /// <summary>
        /// The stand-in's plain reward of a fight, the same for every user: RewardGold gold and RewardExp exp (items 2
        /// and 3) in the result and on the user (13002; the User_lvs table's cur_need_exp makes a level), and a step
        /// on each task that isn't full (4002).
        /// </summary>
        private static void Reward(User user, pbFightResult result)
        {
            result.goods_list.Add(Lobby.Kv(Lobby.Gold, RewardGold));
            result.goods_list.Add(Lobby.Kv(Lobby.Exp, RewardExp));
            user.Info.gold += (ulong)RewardGold;
            user.Info.exp += RewardExp;
            JsonElement level = GameConfig.Table("User_lvs").Find(row => GameConfig.Int(row, "lv") == user.Info.lv);
            if (user.Info.exp >= GameConfig.Int(level, "cur_need_exp", int.MaxValue)
                && GameConfig.Table("User_lvs").Exists(row => GameConfig.Int(row, "lv") == user.Info.lv + 1))
            {
                user.Info.exp -= GameConfig.Int(level, "cur_need_exp");
                user.Info.lv++;
            }
            pbUser delta = new pbUser();
            delta.id = user.Id;
            delta.gold = user.Info.gold;
            delta.exp = user.Info.exp;
            delta.lv = user.Info.lv;
            user.Push(13002, delta);
            TaskHandlers.Step(user);
        }

        // ---- helpers -----------------------------------------------------------------------

        private static pbRubikCube With(pbFightCmd cmd)
        {
            pbRubikCube update = new pbRubikCube();
            update.fight_cmd = cmd;
            return update;
        }

        private static pbFightCmd Echo(int act, FightRole actor)
        {
            pbFightCmd cmd = Cmd(act);
            cmd.user_id = actor.Id;
            cmd.effect_list = new pbFightEffectList();
            return cmd;
        }

        /// <summary>The act as the client sent it, with the actor's id and an effect list.</summary>
        private static pbFightCmd Relay(pbFightCmd cmd, FightRole actor)
        {
            pbFightCmd copy = Serializer.DeepClone(cmd);
            copy.user_id = actor.Id;
            if (copy.effect_list == null)
                copy.effect_list = new pbFightEffectList();
            return copy;
        }

        private static pbFightEffect Effect(int type, int userId, int targetId, params int[] args)
        {
            pbFightEffect effect = new pbFightEffect();
            effect.type = type;
            effect.user_id = userId;
            effect.target_id = targetId;
            effect.args.AddRange(args);
            return effect;
        }

        /// <summary>
        /// An act's update: the command and every role's place, facing, hp and shield (the client
        /// keeps them in its confirmed copy; its live copy changes through the effects), with the
        /// consumables of the role that used one.
        /// </summary>
        private pbRubikCube Update(pbFightCmd cmd, FightRole consumer = null)
        {
            pbRubikCube update = With(cmd);
            foreach (FightRole role in Roles)
            {
                pbRole delta = new pbRole();
                delta.user_id = role.Id;
                delta.square_id = role.Role.square_id;
                delta.face_id = role.Role.face_id;
                delta.tower_toward = role.Role.tower_toward;
                delta.hp = role.Role.hp;
                delta.shield = role.Role.shield;
                if (role == consumer)
                    delta.consume_prop_list.AddRange(Serializer.DeepClone(role.Role).consume_prop_list);
                update.role_list.Add(delta);
            }
            return update;
        }

        private static int Goods(FightRole role, int prop)
        {
            pbKv kv = role.Role.goods_list.Find(g => g.key == prop);
            return kv != null ? kv.value.GetValueOrDefault() : 0;
        }

        private static void AddGoods(FightRole role, int prop, int count)
        {
            pbKv kv = role.Role.goods_list.Find(g => g.key == prop);
            if (kv == null)
                role.Role.goods_list.Add(Lobby.Kv(prop, count));
            else
                kv.value += count;
        }
    }
}
