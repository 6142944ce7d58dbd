// Stand-in for the game server's mission answers.
using System.Linq;
using System.Text.Json;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// 4001 list, 4003 claim (4003 reward, 4002 update), 4005 read (4004 time update).
    /// A task is done when value reaches target[1] of its config row; state 0 unclaimed, 1 claimed.
    /// </summary>
    public static class TaskHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[4001] = List;
            server.Handlers[4003] = Claim;
            server.Handlers[4005] = Read;
        }

        /// <summary>The config tasks open at level 1; the first one starts done so there is a reward to claim.</summary>
        public static void NewTasks(User user)
        {
            foreach (JsonElement row in GameConfig.Table("Tasks"))
            {
                if (GameConfig.Int(row, "min_lv", 1) > user.Info.lv.GetValueOrDefault())
                    continue;
                pbTask task = new pbTask();
                task.id = GameConfig.Int(row, "id");
                task.value = user.Tasks.Count == 0 ? Target(task) : 0;
                task.state = 0;
                user.Tasks.Add(task);
            }
        }

        /// <summary>One more step on each of the user's tasks that isn't full, pushed as a task update (4002).</summary>
        public static void Step(User user)
        {
            pbTaskUpdate update = new pbTaskUpdate();
            foreach (pbTask task in user.Tasks.Where(t => t.value < Target(t)))
            {
                task.value++;
                update.update_list.Add(task);
            }
            if (update.update_list.Count > 0)
                user.Push(4002, update);
        }

        private static int Target(pbTask task)
        {
            int[] target = GameConfig.Ints(GameConfig.Row("Tasks", task.id.GetValueOrDefault()), "target");
            return target.Length > 1 ? target[1] : 1;
        }

        private static pbTaskList Times(User user)
        {
            pbTaskList list = new pbTaskList();
            list.normal_task_time = Lobby.NextDay();
            list.act_task_time = 0;
            list.is_new = user.TasksRead == 0 ? 1 : 0;
            return list;
        }

        private static void List(Request r)
        {
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            pbTaskList list = Times(r.User);
            list.task_list.AddRange(r.User.Tasks);
            r.Reply(4001, list);
        }

        private static void Claim(Request r)
        {
            int? id = r.Read<pbId32>().id;
            pbTask task = r.User == null ? null : r.User.Tasks.Find(t => t.id == id);
            if (task == null || task.state != 0 || task.value < Target(task))
            {
                Lobby.Fail(r);
                return;
            }
            task.state = 1;
            pbTaskReward reward = new pbTaskReward();
            reward.task_id = id;
            Lobby.Changes changes = new Lobby.Changes(r.User);
            foreach (int[] award in GameConfig.Rows(GameConfig.Ints(GameConfig.Row("Tasks", id.Value), "award_list")))
            {
                if (award.Length < 2)
                    continue;
                Lobby.Give(r.User, award[0], award[1], changes);
                reward.rewards.Add(Lobby.Kv(award[0], award[1]));
            }
            pbTaskUpdate update = new pbTaskUpdate();
            update.update_list.Add(task);
            r.Reply(4002, update);
            changes.Send(r);
            r.Reply(4003, reward);
        }

        private static void Read(Request r)
        {
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            r.User.TasksRead = Server.Now();
            r.Reply(4005);
            r.Reply(4004, Times(r.User));
        }
    }
}
