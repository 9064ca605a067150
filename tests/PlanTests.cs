using PlanServer;
using Socket.DataPackRecive;
using Socket.MsgHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class PlanTests
    {
        [Fact]
        public async Task VersionUpdateIsRaisedOnlyForANewerVersion()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = env.Api(box);
            var updates = new List<VersionNew>();
            api.EventVersionUpdata += v => updates.Add(v);
            api.Version = 2.3;
            api.VersionUpdata();
            await Env.Sync(api);
            Assert.Equal(2.31, Assert.Single(updates).ver);
            api.Version = 2.31;
            api.VersionUpdata();
            await Env.Sync(api);
            Assert.Single(updates);
        }

        [Fact]
        public async Task LotteriesAndPlannersArrive()
        {
            using var env = new Env();
            var api = await env.LoggedIn(new TestMsgBox());
            var lotteries = new TaskCompletionSource<List<LotteryId>>();
            var planners = new TaskCompletionSource<List<lotteryAndPlannerData>>();
            api.EventLotteryIdLoadComPletion += l => lotteries.TrySetResult(l);
            api.EventPlannerLoadComPletion201 += p => planners.TrySetResult(p);
            api.GetLotteryId();
            api.GetPlanner();

            Assert.Equal("重庆时时彩", (await Env.Wait(lotteries)).First(l => l.Lottery_id == "1").Lottery_name);
            var data = (await Env.Wait(planners)).First(p => p.lotteryId == "1").lotteryData;
            Assert.Contains("计划员一号", data.planer);
            Assert.Equal(4, data.planname.Count);
            Assert.Contains("前二单式40注", data.planname.SelectMany(p => p.content));
        }

        [Fact]
        public async Task PlannerRequestDependsOnTheSoftId()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var old = await env.LoggedIn(env.Api(box, "104"), box, "13800000000");
            var single = new TaskCompletionSource<PlannerAndPlan>();
            old.EventPlannerLoadComPletion += p => single.TrySetResult(p);
            old.GetPlanner();
            Assert.Contains("计划员二号", (await Env.Wait(single)).planer);
        }

        [Fact]
        public async Task CurrentDrawHistoryAndCountdown()
        {
            using var env = new Env();
            var api = await env.LoggedIn(new TestMsgBox());
            var draw = new TaskCompletionSource<nextPlan>();
            var history = new TaskCompletionSource<List<historyPlay>>();
            api.EventNewLotteryLoadComPletion += d => draw.TrySetResult(d);
            api.EventHistoryPlanLoadCompletion += h => history.TrySetResult(h);
            api.lotteryId = "1";
            api.GetHisToryPlanAndNewPlan(null, null);

            var current = await Env.Wait(draw);
            var rows = await Env.Wait(history);
            Assert.Equal(30, rows.Count);
            Assert.Equal(current.num, rows[0].num);
            Assert.Equal(current.number, rows[0].number);
            Assert.Equal(5, current.number.Split(',').Length);

            // The timer ticks on the thread pool, which a busy run may delay: wait for the ticks.
            TimeSpan Left() => TimeSpan.Parse(api.NextPlanLeftTime);
            for (int i = 0; i < 100 && Left() == TimeSpan.Zero; i++) await Task.Delay(100);
            var first = Left();
            Assert.True(first > TimeSpan.Zero);
            for (int i = 0; i < 100 && Left() >= first; i++) await Task.Delay(100);
            Assert.True(Left() < first);

            // Switching lottery asks again; the countdown timer of the first request stops.
            var timer = typeof(HaoYunLaiMsgHandler).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance);
            var old = (System.Timers.Timer)timer.GetValue(api);
            api.GetHisToryPlanAndNewPlan(null, null);
            Assert.False(old.Enabled);
            Assert.True(((System.Timers.Timer)timer.GetValue(api)).Enabled);
        }

        [Fact]
        public async Task PlanResultsReachTheEventsTheSelectionCallsFor()
        {
            using var env = new Env();
            var api = await env.Paid(new TestMsgBox());
            api.lotteryId = "1";
            var all = new TaskCompletionSource<List<PlanResult>>();
            var one = new TaskCompletionSource<List<PlanResult>>();
            api.EventAllPlanResultLoadComPletion += r => all.TrySetResult(r);
            api.EventPlanResultLoadComPletion += (r, names) => one.TrySetResult(r);

            api.GetOnePlanResult("3", "计划员一号", "万位定胆", false);
            var first = (await Env.Wait(all)).Single();
            var expected = Draws.Plan(env.Server.lotteries[0], "计划员一号", "万位定胆", "3");
            Assert.Equal(expected.plan, first.plan);
            Assert.Equal(expected.num, first.num);
            Assert.Equal(10, first.rows.Count);
            Assert.All(first.rows, r => Assert.Equal(r.plan.Contains(r.number[0]), r.win));

            api.GetOnePlanResult("3", "计划员一号", "千位定胆", false);
            Assert.Equal("千位定胆", (await Env.Wait(one)).Single().planname);

            all = new TaskCompletionSource<List<PlanResult>>();
            api.GetPlanResult("3", "计划员一号", true);
            var both = await Env.Wait(all);
            Assert.Equal(new[] { "万位定胆", "千位定胆" }, both.Select(p => p.planname));
            Assert.True(both[0].rows.Count > 10);

            api.RemoveCheckPlan("万位定胆");
            Assert.Equal(new[] { "千位定胆" }, api.PlanName);
        }

        [Fact]
        public async Task AnAccountWithNoTimeIsRefusedPlanResults()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);
            api.lotteryId = "1";
            int results = 0;
            api.EventAllPlanResultLoadComPletion += r => results++;
            api.EventPlanResultLoadComPletion += (r, names) => results++;
            api.GetOnePlanResult("3", "计划员一号", "万位定胆", false);
            Assert.Equal("账户已到期，请购买后使用！", box.Next());
            await Task.Delay(1000);
            Assert.Equal(0, results);
        }

        [Fact]
        public async Task DirectPlanTextSurvivesTheSplitAtTheFirstSpace()
        {
            using var env = new Env();
            var api = await env.Paid(new TestMsgBox());
            api.lotteryId = "2";
            var all = new TaskCompletionSource<List<PlanResult>>();
            api.EventAllPlanResultLoadComPletion += r => all.TrySetResult(r);
            api.GetOnePlanResult("1", "计划员二号", "前二单式40注", false);
            var plan = (await Env.Wait(all)).Single();
            Assert.Matches(new Regex(@"^(\d{2} ){40}$"), plan.plan);
        }

        [Fact]
        public async Task ANewDrawOverMqttBringsTheDrawAndFreshResults()
        {
            using var env = new Env(2);
            var api = await env.Paid(new TestMsgBox());
            var draws = new List<nextPlan>();
            var results = new List<List<PlanResult>>();
            var fresh = new TaskCompletionSource<bool>();
            api.EventNewLotteryLoadComPletion += d => { lock (draws) draws.Add(d); };
            api.EventAllPlanResultLoadComPletion += r => { results.Add(r); if (results.Count == 3) fresh.TrySetResult(true); };
            api.lotteryId = "1";
            api.GetHisToryPlanAndNewPlan(null, null);
            // Unsubscribing everything must keep the client's own p2p topic.
            api.NewPlay(true);
            api.GetOnePlanResult("1", "计划员一号", "个位定胆", false);
            await Env.Wait(fresh);

            lock (draws)
            {
                Assert.True(int.Parse(draws.Last().num) > int.Parse(draws.First().num));
            }
            Assert.NotEqual(results[0][0].rows.Last().num, results[2][0].rows.Last().num);
        }

        [Fact]
        public async Task AnExpiredBrokerTokenIsRenewedAndMessagesStillArrive()
        {
            using var env = new Env();
            env.Server.tokenLifetime = TimeSpan.FromSeconds(3);
            var api = await env.Paid(new TestMsgBox());
            env.Server.tokenLifetime = TimeSpan.FromHours(1);
            for (int i = 0; i < 150 && !Renewed(env, api.ClientId); i++)
            {
                await Task.Delay(100);
            }
            Assert.True(Renewed(env, api.ClientId));
            await Task.Delay(500);

            api.lotteryId = "1";
            var all = new TaskCompletionSource<List<PlanResult>>();
            api.EventAllPlanResultLoadComPletion += r => all.TrySetResult(r);
            api.GetOnePlanResult("2", "计划员一号", "百位定胆", false);
            Assert.Equal("百位定胆", (await Env.Wait(all)).Single().planname);
        }

        private static bool Renewed(Env env, string clientId)
        {
            lock (env.Server)
            {
                return env.Server.mqttTokens.Values.Any(t => t.clientId == clientId && t.expire > DateTime.Now.AddMinutes(30));
            }
        }

        [Fact]
        public async Task HomePageOmissionAndPopularity()
        {
            using var env = new Env();
            var api = await env.Paid(new TestMsgBox());
            var home = new TaskCompletionSource<HomePageData>();
            var omission = new TaskCompletionSource<List<Omission>>();
            var popularity = new TaskCompletionSource<List<popularity>>();
            api.eventRecieveHomePageData += h => home.TrySetResult(h);
            api.eventReceiveOmissionAnalysisData += o => omission.TrySetResult(o);
            api.eventReceivePopularityData += p => popularity.TrySetResult(p);
            api.lotteryId = "1";
            api.GetOnePlanResult("4", "计划员三号", "十位定胆", false);
            api.GetOnePlanResult("4", "计划员三号", "十位定胆", false);
            api.GetHomePageData();
            api.GetOmissionAnalysis("1", "计划员三号", "4");
            api.GetPopularityData();

            var page = await Env.Wait(home);
            Assert.Equal(2, page.Notice.Count);
            Assert.False(string.IsNullOrEmpty(page.PromotionNotes));
            var rows = await Env.Wait(omission);
            Assert.Equal(12, rows.Count);
            var plan = Draws.Plan(env.Server.lotteries[0], "计划员三号", "十位定胆", "4");
            var tenth = rows.Single(o => o.planName == "十位定胆");
            Assert.Equal((plan.rows.Count(r => r.win) * 100 / plan.rows.Count).ToString(), tenth.winProbability);
            Assert.True(int.Parse(tenth.maxWin) >= int.Parse(tenth.win));
            Assert.True(tenth.updateTime.Length > 9);
            var top = (await Env.Wait(popularity)).First();
            Assert.Equal(("十位定胆", 2, 4, 1), (top.Planname, top.Popularity, top.PhaseCount, top.LotteryId));
        }

        [Fact]
        public async Task KLineDatasArrive()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(new KLineMsgHandler("127.0.0.1", env.Port, "303", box), box, "13800000000");
            var kline = new TaskCompletionSource<historyPlays>();
            api.eventReceiveHistoryPlay += h => kline.TrySetResult(h);
            api.lotteryId = "3";
            api.GetKLineDatas();
            var history = (await Env.Wait(kline)).historyPlay;
            Assert.Equal(env.Server.lotteries[2].Last.Number, history[0].number);
        }

        [Fact]
        public async Task AdsAndCustomerService()
        {
            using var env = new Env();
            var api = env.Api(new TestMsgBox());
            var ads = new TaskCompletionSource<List<Softad>>();
            var qq = new TaskCompletionSource<CustomerServiceQQ>();
            api.EventSoftAdLoadComPlention += a => ads.TrySetResult(a);
            api.EventCustomerServiceQQLoadComPlention += q => qq.TrySetResult(q);
            api.GetSoftAd();
            api.GetCustomerServiceQQ();
            Assert.NotEmpty((await Env.Wait(ads))[0].imgpath);
            Assert.NotEmpty((await Env.Wait(qq)).QQGroup[0]);
        }
    }
}
