/*
 * The library against a running stand-in server:
 *   Example <host> <tcp port> <phone>             sends an SMS code (the server prints it)
 *   Example <host> <tcp port> <phone> <sms code>  registers, logs in (the code is the first
 *                                                 password) and prints lotteries, planners, the
 *                                                 current draw with its history and one plan
 *                                                 (refused for an account with no paid time)
 */
using Socket.MsgHandler;
using Socket.SocketBase;
using System;
using System.Linq;
using System.Threading;

class ConsoleMsgBox : IMsgBox
{
    public void Show(string message) => Console.WriteLine("[提示] " + message);
}

static class Program
{
    static void Main(string[] args)
    {
        var api = new PelbeNorMsgHanler(args[0], int.Parse(args[1]), "303", new ConsoleMsgBox());
        if (args.Length < 4)
        {
            api.sendVertifyCode("303", args[2]);
            Thread.Sleep(1000);
            return;
        }
        var done = new ManualResetEventSlim();
        api.eventLoginSuccess += () => api.GetLotteryId();
        api.EventLotteryIdLoadComPletion += list =>
        {
            list.ForEach(l => Console.WriteLine("彩种 " + l.Lottery_id + " " + l.Lottery_name));
            api.lotteryId = list[0].Lottery_id;
            api.GetPlanner();
        };
        api.EventPlannerLoadComPletion201 += list =>
        {
            var data = list.First(l => l.lotteryId == api.lotteryId).lotteryData;
            Console.WriteLine("计划员 " + string.Join(" ", data.planer));
            data.planname.ForEach(p => Console.WriteLine(p.title + ": " + string.Join(" ", p.content)));
            api.EventHistoryPlanLoadCompletion += history =>
            {
                history.Take(5).ToList().ForEach(h => Console.WriteLine("历史 " + h.num + " " + h.number));
                api.GetOnePlanResult("3", data.planer[0], data.planname[0].content[0], false);
            };
            api.GetHisToryPlanAndNewPlan(null, null);
        };
        api.EventNewLotteryLoadComPletion += draw => Console.WriteLine("当期 " + draw.num + " " + draw.number + "，下期 " + draw.next_time);
        api.EventAllPlanResultLoadComPletion += results =>
        {
            foreach (var plan in results)
            {
                Console.WriteLine(plan.planname + " 第" + plan.num + "期 " + plan.plan);
                plan.rows.ForEach(r => Console.WriteLine("  " + r.num + " " + r.plan + " 开 " + r.number + (r.win ? " 中" : " 挂")));
            }
            done.Set();
        };
        api.Register(args[2], args[3]);
        api.Login(args[2], args[3]);
        done.Wait(TimeSpan.FromSeconds(20));
        api.discon();
    }
}
