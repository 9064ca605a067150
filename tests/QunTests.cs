using PlanServer;
using Socket.DataPackRecive;
using Socket.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class QunTests
    {
        private static T Take<T>(BlockingCollection<T> items)
        {
            Assert.True(items.TryTake(out var item, 10000), "nothing arrived");
            return item;
        }

        [Fact]
        public async Task GroupOwnerManagesMembersAndPackagesAreRefused()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);
            await Env.Sync(api);
            Assert.True(api.NoQun);
            Assert.Null(api.GetAdminQun);

            lock (env.Server)
            {
                // Only test code gives an account a group.
                env.Server.accounts[0].qun = new Qun { quota = 5 };
            }
            var updates = new BlockingCollection<PostAdminQun>();
            api.EventAdminQunUpdate += () => updates.Add(api.GetAdminQun);
            api.newReg("member1", "pw", "pw", "2030-01-01", "0");
            Assert.Equal("注册成功！", box.Next());
            var member = Take(updates).user.Single();
            Assert.Equal("member1", member.username);
            Assert.False(api.NoQun);

            api.EditPermissions(member.id, "3", "2030-01-01 00:00");
            Assert.Equal("修改成功！", box.Next());
            var qun = Take(updates);
            Assert.Equal("3", qun.user.Single().power);
            Assert.Equal(qun.admin.over_time, qun.user.Single().sub_expire_time);
            Assert.Equal("1", qun.statistics.qun_adim_num);

            api.managementOnline(member.id, "0");
            Assert.Equal("更新成功！", box.Next());
            Assert.Equal("0", Take(updates).user.Single().power);

            var notice = new TaskCompletionSource<bool>();
            api.eventUpdateProclamation += () => notice.TrySetResult(true);
            api.updateProclamation("今晚八点群内公告");
            await Env.Wait(notice);
            Assert.Equal("修改成功！", box.Next());
            Assert.Equal("今晚八点群内公告", api.GetAdminQun.statistics.qun_notice);

            var scores = new TaskCompletionSource<List<selectScoreEx>>();
            var meals = new TaskCompletionSource<List<FoundQunList>>();
            var subordinates = new TaskCompletionSource<List<SubordinateUser>>();
            api.eventSelectScoreEx += s => scores.TrySetResult(s);
            api.EventGroupItemsLoadComPletion += m => meals.TrySetResult(m);
            api.eventReceiveSubordinateUser += s => subordinates.TrySetResult(s);
            api.SelectScoreEx();
            api.FoundQunList();
            api.GetSubordinateUser();
            Assert.Equal("member1", (await Env.Wait(scores)).Single().username);
            Assert.Equal(2, (await Env.Wait(meals)).Count);
            Assert.Equal("member1", (await Env.Wait(subordinates)).Single().username);

            api.exchangeQun("1");
            Assert.Equal("余额不足，无法开通群套餐", box.Next());

            api.BatchDelete(member.id);
            Assert.Equal("更新成功！", box.Next());
            Assert.Empty(Take(updates).user);
        }

        [Fact]
        public async Task GroupPushFollowsEachDrawUntilStopped()
        {
            using var env = new Env(2);
            var box = new TestMsgBox();
            var api = await env.Paid(box);
            api.lotteryId = "1";
            var pushes = new BlockingCollection<(nextPlan draw, List<PlanResult> plans, LotteryInformation lottery)>();
            api.eventQQGroupPush += (draw, plans, lottery) => pushes.Add((draw, plans, lottery));
            var info = new LotteryInformation { LotteryId = "2", Phasecount = "2", Planer = "计划员一号", Planname = { "万位定胆", "个位定胆" } };
            api.GetQQQunfaPlans(new List<LotteryInformation> { info });

            var first = Take(pushes);
            Assert.Same(info, first.lottery);
            Assert.Equal(info.Planname, first.plans.Select(p => p.planname));
            lock (env.Server)
            {
                Assert.Equal(env.Server.lotteries[1].draws.Single(d => d.issue.ToString() == first.draw.num).Number, first.draw.number);
            }
            var next = Take(pushes);
            while (next.draw.num == first.draw.num)
            {
                next = Take(pushes);
            }
            Assert.True(int.Parse(next.draw.num) > int.Parse(first.draw.num));

            api.StopQunfa();
            api.EndQQpush();
            await Env.Sync(api);
            while (pushes.TryTake(out _))
            {
            }
            await Task.Delay(2500);
            Assert.Empty(pushes);
        }
    }
}
