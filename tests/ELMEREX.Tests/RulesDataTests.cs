// Rules the config data rests on: unlock and hint conditions (Data.CheckConditon, Data.CheckMissConditon
// through RPN.Rpn) and the loading of config rows (JsonUtility with the rows' serialization callbacks).
using protobuf;
using UnityEngine;
using Xunit;

namespace ELMEREX.Tests
{
    [Collection("rules")]
    public class RulesDataTests
    {
        const int Row = 9901;

        [Theory]
        [InlineData("{\"exp\":\"var_user_lv>=user_lv\",\"user_lv\":12}", 12, true)]
        [InlineData("{\"exp\":\"var_user_lv>=user_lv\",\"user_lv\":12}", 11, false)]
        [InlineData("{\"exp\":\"var_user_lv>user_lv && var_user_lv<=10\",\"user_lv\":3}", 10, true)]
        [InlineData("{\"exp\":\"var_user_lv>user_lv && var_user_lv<=10\",\"user_lv\":3}", 11, false)]
        [InlineData("{\"exp\":\"var_user_lv<user_lv || var_user_lv==20\",\"user_lv\":3}", 20, true)]
        [InlineData("{\"exp\":\"var_user_lv<user_lv || var_user_lv==20\",\"user_lv\":3}", 5, false)]
        [InlineData("{\"exp\":\"var_user_lv!=user_lv\",\"user_lv\":3}", 3, false)]
        [InlineData("{\"exp\":\"var_user_lv=user_lv\",\"user_lv\":3}", 3, true)]
        [InlineData("{\"exp\":\"!(var_user_lv<user_lv) && !false\",\"user_lv\":3}", 3, true)]
        [InlineData("{\"exp\":\"!(var_user_lv<user_lv) && !false\",\"user_lv\":3}", 2, false)]
        [InlineData("{\"exp\":\"true || var_user_lv<user_lv && false\",\"user_lv\":3}", 1, true)]
        [InlineData("{\"exp\":\"(true || true) && var_user_lv<user_lv\",\"user_lv\":3}", 5, false)]
        [InlineData("{\"exp\":\"(var_user_lv>=user_lv\",\"user_lv\":1}", 5, false)]
        [InlineData("{\"exp\":\"var_user_lv>=\",\"user_lv\":1}", 5, false)]
        [InlineData("{\"user_lv\":1}", 5, false)]
        [InlineData("", 1, true)]
        public void UnlockConditionsCompareTheLevelAndCombine(string condition, int level, bool open)
        {
            RulesGame.User.userInfo.lv = level;
            Data.Unlocks[Row] = new config_unlock { id = Row, condition = condition };
            try
            {
                Assert.Equal(open, Data.CheckConditon(Row));
                Assert.False(Data.CheckConditon(Row + 1));
            }
            finally
            {
                Data.Unlocks.Remove(Row);
            }
        }

        [Fact]
        public void EachShippedUnlockOpensAtTheLevelItNames()
        {
            // The views gate a feature with CheckConditon and its button with the level that
            // GetCoditionLv names (e.g. practice: PracticeView.cs:81 and :128); both must agree.
            foreach (config_unlock row in Data.Unlocks.Values)
            {
                int level = Data.GetCoditionLv(row.id);
                RulesGame.User.userInfo.lv = level;
                Assert.True(Data.CheckConditon(row.id), "unlock " + row.id + " is shut at level " + level);
                RulesGame.User.userInfo.lv = level - 1;
                Assert.False(Data.CheckConditon(row.id), "unlock " + row.id + " is open at level " + (level - 1) + ", below the level " + level + " it names");
            }
        }

        [Fact]
        public void HintConditionsReadViewsAndTheLastFightResult()
        {
            int me = RulesGame.User.GetUserId();
            FightModel fight = RulesGame.Fight;
            pbFightResultList saved = fight.ResultList;
            try
            {
                // "view": 1 wants the view open, 0 wants it closed; the login view is closed now.
                Assert.True(Hint("{\"exp\":\"view==1\",\"view\":{\"login\":0}}"));
                Assert.False(Hint("{\"exp\":\"view==1\",\"view\":{\"login\":1}}"));

                // The shipped first-win hint, against the local user's row of the results.
                pbFightResult mine = new pbFightResult { user_id = me, first_win = 1, acc_ret = -3 };
                fight.ResultList = new pbFightResultList();
                fight.ResultList.list.Add(new pbFightResult { user_id = me + 1, first_win = 0 });
                fight.ResultList.list.Add(mine);
                Assert.True(Data.CheckMissConditon(1));
                mine.first_win = 0;
                Assert.False(Data.CheckMissConditon(1));
                mine.user_id = me + 2;
                Assert.False(Data.CheckMissConditon(1));

                // A losing streak (negative) is compared with a negative threshold on one scale.
                mine.user_id = me;
                Assert.True(Hint("{\"exp\":\"var_win_count>=win_count\",\"win_count\":-2}"));
                mine.acc_ret = -1;
                Assert.False(Hint("{\"exp\":\"var_win_count>=win_count\",\"win_count\":-2}"));
                mine.acc_ret = 2;
                Assert.False(Hint("{\"exp\":\"var_win_count>=win_count\",\"win_count\":-2}"));
            }
            finally
            {
                fight.ResultList = saved;
            }
        }

        static bool Hint(string condition)
        {
            Data.Maidens[Row] = new config_maiden { id = Row, condition = condition };
            try
            {
                return Data.CheckMissConditon(Row);
            }
            finally
            {
                Data.Maidens.Remove(Row);
            }
        }

        [Fact]
        public void ConfigRowsRebuildTheirNestedArraysOnLoadAndSave()
        {
            // Shipped tables, as Data.StartUp loaded them: the rows' lists became jagged arrays.
            Assert.Equal(new[] { new[] { 1, 100 } }, Data.Tasks[1].award);
            Assert.Equal(new[] { new[] { 100001, 3 } }, Data.Constant.prop_limit);
            Assert.Equal(new[] { new[] { 1, 1, 1, 1, 1, 1 } }, Data.Fight_dices[200001].point_weight);

            // A row read from JSON, saved and read again keeps every run, an empty one included.
            config_task task = JsonUtility.FromJson<config_task>("{\"id\":7,\"target\":[3,4],\"award_list\":[2,1,100,0,1,7]}");
            Assert.Equal(new[] { 3, 4 }, task.target);
            Assert.Equal(new[] { new[] { 1, 100 }, new int[0], new[] { 7 } }, task.award);
            task.award = new[] { new[] { 5 }, new[] { 6, 7, 8 } };
            string saved = JsonUtility.ToJson(task);
            Assert.Contains("\"award_list\":[1,5,3,6,7,8]", saved);
            Assert.Equal(task.award, JsonUtility.FromJson<config_task>(saved).award);
            // A battle rule's item limits and a level's rewards as well.
            config_fight_rule rule = new config_fight_rule { item_limit = new[] { new[] { 100001, 2 } } };
            Assert.Equal(rule.item_limit, JsonUtility.FromJson<config_fight_rule>(JsonUtility.ToJson(rule)).item_limit);
            config_user_lv level = new config_user_lv { rewards = new[] { new[] { 1, 100 } } };
            Assert.Equal(level.rewards, JsonUtility.FromJson<config_user_lv>(JsonUtility.ToJson(level)).rewards);
        }
    }
}
