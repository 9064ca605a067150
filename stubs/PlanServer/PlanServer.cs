/*
 * Stand-in for the maker's sign-in, billing and plan service, which cannot be had. A plain TCP
 * server and an MQTTnet broker, both on 127.0.0.1, speaking the protocol the Socket library
 * speaks: "<title> <json>&sup;" both ways over TCP, and the broker topics the handlers read. It
 * keeps everything in memory and computes every answer from its input, its state and the data file
 * beside it. Licence, billing and expiry stay in force: accounts have no paid time, plan results go only
 * to accounts with time left, recharge codes and group packages are refused, and no withdrawal finds a balance.
 */
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Socket.DataPackRecive;
using Socket.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PlanServer
{
    /// <summary>
    /// One TCP connection and the account logged in on it.
    /// </summary>
    public class Session
    {
        public TcpClient tcp;
        public Account account;
        public string token, clientId;
        public List<int> pushLids = new List<int>();
    }

    public class PlanServer
    {
        public const string Split = "&sup;";
        public const string ParentTopic = "plan";

        private readonly int mqttPort;
        private readonly JObject data;
        private readonly TcpListener listener;
        private readonly MqttServer broker;
        private Timer timer;

        public readonly List<Lottery> lotteries;
        public readonly List<string> planners;
        public readonly List<Plan> planGroups;
        public readonly List<Account> accounts = new List<Account>();
        public readonly List<Session> sessions = new List<Session>();
        /// <summary>
        /// The "SMS" codes sent, by phone number.
        /// </summary>
        public readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        /// <summary>
        /// Broker tokens: token → client id and expiry.
        /// </summary>
        public readonly Dictionary<string, (string clientId, DateTime expire)> mqttTokens = new Dictionary<string, (string, DateTime)>();
        public readonly Dictionary<string, int> popularity = new Dictionary<string, int>();
        public TimeSpan tokenLifetime = TimeSpan.FromHours(1);
        private readonly HashSet<string> softIds = new HashSet<string>();
        private int counter = 1;

        /// <param name="drawSeconds">draw interval for every lottery; 0 keeps the data file's</param>
        public PlanServer(int tcpPort, int mqttPort, int drawSeconds = 0)
        {
            this.mqttPort = mqttPort;
            data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "plandata.json")));
            lotteries = data["lotteries"].ToObject<List<Lottery>>();
            planners = data["planners"].ToObject<List<string>>();
            planGroups = data["planGroups"].ToObject<List<Plan>>();
            var start = DateTime.Now;
            foreach (var lottery in lotteries)
            {
                lottery.interval = drawSeconds > 0 ? drawSeconds : lottery.interval;
                for (int i = 29; i >= 0; i--)
                {
                    lottery.DrawNext(start.AddSeconds(-i * lottery.interval));
                }
            }
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
            var options = new MqttServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointBoundIPV6Address(IPAddress.IPv6Loopback)
                .WithDefaultEndpointPort(mqttPort).Build();
            broker = new MqttServerFactory().CreateMqttServer(options);
            broker.ValidatingConnectionAsync += e =>
            {
                lock (this)
                {
                    if (!(mqttTokens.TryGetValue(e.Password ?? "", out var t) && t.clientId == e.ClientId && e.UserName == e.ClientId && t.expire > DateTime.Now))
                    {
                        e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
                    }
                }
                return System.Threading.Tasks.Task.CompletedTask;
            };
        }

        public void Start()
        {
            broker.StartAsync().GetAwaiter().GetResult();
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            timer = new Timer(_ => Tick(), null, 1000, 1000);
        }

        public void Stop()
        {
            timer?.Dispose();
            listener.Stop();
            lock (this)
            {
                sessions.ForEach(s => s.tcp.Close());
            }
            broker.StopAsync().GetAwaiter().GetResult();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var session = new Session { tcp = listener.AcceptTcpClient() };
                    lock (this)
                    {
                        sessions.Add(session);
                    }
                    new Thread(() => Read(session)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Read(Session session)
        {
            try
            {
                ServerRequests.ReadFrames(session.tcp.GetStream(), Split, (title, body) =>
                {
                    lock (this)
                    {
                        try
                        {
                            Handle(session, title, body == "" ? new JObject() : JObject.Parse(body));
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                            Msg(session, "请求有误");
                        }
                    }
                });
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The client went away.
            }
            lock (this)
            {
                sessions.Remove(session);
            }
        }

        private void Send(Session session, string title, object body)
        {
            var bytes = Encoding.UTF8.GetBytes(title + " " + (body as string ?? JsonConvert.SerializeObject(body)) + Split);
            try
            {
                session.tcp.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The client went away; its reader ends the session.
            }
        }

        private void Msg(Session session, string msg)
        {
            Send(session, "msg", new { msg });
        }

        private void Publish(string topic, string payload)
        {
            var message = new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(payload).Build();
            broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(message) { SenderClientId = "PlanServer" }).GetAwaiter().GetResult();
        }

        private object NextPlan(Lottery lottery)
        {
            return new { lid = lottery.id, num = lottery.Last.issue.ToString(), number = lottery.Last.Number, next_time = lottery.next_time };
        }

        private string NewToken(string clientId)
        {
            var token = Guid.NewGuid().ToString("N");
            mqttTokens[token] = (clientId, DateTime.Now + tokenLifetime);
            return token;
        }

        /// <summary>
        /// Every second: draw the lotteries that are due and warn the clients whose broker token
        /// has run out.
        /// </summary>
        private void Tick()
        {
            var now = DateTime.Now;
            var published = new List<(string, string)>();
            lock (this)
            {
                foreach (var lottery in lotteries.Where(l => l.next_time <= now))
                {
                    lottery.DrawNext(now);
                    published.Add((ParentTopic + "/user/lottery/" + lottery.id, JsonConvert.SerializeObject(NextPlan(lottery))));
                    published.AddRange(softIds.Select(softId => (ParentTopic + "/user/planUpdata/" + softId + "/" + lottery.id, "true")));
                }
                foreach (var token in mqttTokens.Where(t => t.Value.expire <= now).ToList())
                {
                    mqttTokens.Remove(token.Key);
                    published.Add((ParentTopic + "/tokenExpireNotice/" + token.Value.clientId, "true"));
                }
            }
            published.ForEach(p => Publish(p.Item1, p.Item2));
        }

        private Account Find(string username)
        {
            return accounts.Find(a => a.username == username);
        }

        private void Handle(Session s, string title, JObject r)
        {
            string V(string name) => (string)r[name];
            var account = s.account;
            var lottery = lotteries.Find(l => l.id == (string)r["lid"]);
            switch (title)
            {
                case "sendVertifyCode":
                    smsCodes[V("phone")] = new Random().Next(100000, 1000000).ToString();
                    Console.WriteLine("短信 " + V("phone") + " 验证码 " + smsCodes[V("phone")]);
                    Msg(s, "验证码已发送");
                    return;
                case "register":
                    if (!smsCodes.TryGetValue(V("phone") ?? "", out var sms) || sms != V("code"))
                    {
                        Msg(s, "验证码错误");
                    }
                    else if (Find(V("phone")) != null)
                    {
                        Msg(s, "该手机号已注册");
                    }
                    else
                    {
                        accounts.Add(NewAccount(V("phone"), sms));
                        smsCodes.Remove(V("phone"));
                        Msg(s, "注册成功，初始密码为验证码，请登录后修改密码");
                    }
                    return;
                case "login":
                    Login(s, Find(V("username")), V("password"), V("softId"));
                    return;
                case "RetrievePassWordForPhone":
                    var user = Find(V("phone"));
                    bool reset = user != null && smsCodes.TryGetValue(V("phone"), out sms) && sms == V("code") && !string.IsNullOrEmpty(V("password")) && V("password") == V("rePassword");
                    if (reset)
                    {
                        user.password = V("password");
                        smsCodes.Remove(V("phone"));
                    }
                    Send(s, title, new { success = reset, msg = reset ? "密码已重置" : "手机号、验证码或密码有误" });
                    return;
                case "version":
                    Send(s, "version", data["version"]);
                    return;
                case "GetLotteryId":
                    Send(s, "getLotteryId", lotteries.Select(l => new LotteryId { Lottery_id = l.id, Lottery_name = l.name }));
                    return;
                case "softad":
                    Send(s, "softad", data["ads"]);
                    return;
                case "GetCustomerServiceQQ":
                    Send(s, "customerServiceQQ", new CustomerServiceQQ { QQGroup = data["qq"].ToObject<List<string>>(), IndexUrl = (string)data["indexUrl"] });
                    return;
            }
            if (account == null)
            {
                Msg(s, "请先登录");
                return;
            }
            switch (title)
            {
                case "ChangePasswork":
                    bool changed = V("oldPassword") == account.password && !string.IsNullOrEmpty(V("newPassword")) && V("newPassword") == V("reNewPassword");
                    if (changed)
                    {
                        account.password = V("newPassword");
                    }
                    Send(s, title, new { success = changed, msg = changed ? "密码修改成功" : "原密码错误或两次密码不一致" });
                    break;
                case "GetMQTTToken":
                    Send(s, title, new { aliToken = NewToken(s.clientId) });
                    break;
                case "membertime":
                    Send(s, title, new Membertime { score = account.score, server_time = DateTime.Now, expire_time = account.expire });
                    break;
                case "rechargeCode":
                    Send(s, title, new { success = false, msg = "充值码无效或已使用" });
                    break;
                case "buyRechangeCode":
                    Send(s, title, data["rechargeLinks"]);
                    break;
                case "GetReturnIntegral":
                    if (V("token") == s.token)
                    {
                        Send(s, title, new ReturnIntegral { account = "0", payAliUrl = account.erWeiMaAli ?? "", payWechatUrl = account.erWeiMaWechat ?? "", PayAli = (account.erWeiMaAli != null).ToString().ToLower(), PayWechat = (account.erWeiMaWechat != null).ToString().ToLower() });
                    }
                    break;
                case "SubordinateUserReturnRecord":
                    // Nobody under this account has paid, so there is no commission to list.
                    Send(s, title, new List<ReturnRecord>());
                    break;
                case "UploadErWeiMa":
                    var picture = V("image") ?? "";
                    bool image = (V("type") == "1" || V("type") == "2") && Convert.TryFromBase64String(picture, new byte[picture.Length], out int size) && size > 0;
                    if (image && V("type") == "1")
                    {
                        account.erWeiMaWechat = "data:image;base64," + picture;
                    }
                    else if (image)
                    {
                        account.erWeiMaAli = "data:image;base64," + picture;
                    }
                    Send(s, title, new { success = image, msg = image ? "二维码上传成功" : "请上传微信或支付宝收款码图片" });
                    break;
                case "Withdrawal":
                    Send(s, title, new { success = false, msg = "可提现余额不足" });
                    break;
                case "withdrawalInfors":
                    // No withdrawal has ever been accepted.
                    Send(s, title, new List<WithdrawalInfors>());
                    break;
                case "GetSubordinateUser":
                    Send(s, title, accounts.Where(a => a.owner == account).Select(a => new SubordinateUser { username = a.username, reg_time = a.regTime.ToString("yyyy-MM-dd HH:mm") }));
                    break;
                case "getPlanner":
                    Send(s, "getPlanner", new PlannerAndPlan { planer = planners, planname = planGroups });
                    break;
                case "getPlanners":
                    Send(s, "newGetPlanner", lotteries.Select(l => new lotteryAndPlannerData { lotteryId = l.id, lotteryData = new PlannerAndPlan { planer = planners, planname = planGroups } }));
                    break;
                case "newPlay":
                    if (lottery != null)
                    {
                        Send(s, title, NextPlan(lottery));
                    }
                    break;
                case "historyPlay":
                case "GetKLineDatas":
                    if (lottery != null)
                    {
                        var history = new historyPlays { historyPlay = lottery.draws.AsEnumerable().Reverse().Take(30).Select(d => new historyPlay { num = d.issue.ToString(), number = d.Number }).ToList() };
                        Send(s, title == "historyPlay" ? title : "KLineDatas", history);
                    }
                    break;
                case "getPlanInfoMQTT":
                    if (account.expire <= DateTime.Now)
                    {
                        Msg(s, "账户已到期，请购买后使用！");
                        break;
                    }
                    PlanInfo(s, lottery, V("planer"), JsonConvert.DeserializeObject<List<string>>(V("planname")), V("phasecount"), (bool)r["allDay"]);
                    break;
                case "GetOmissionAnalysis":
                    if (lottery != null)
                    {
                        Send(s, title, planGroups.SelectMany(g => g.content).Select(p => Draws.Analyse(Draws.Plan(lottery, V("planner"), p, V("phaseNum")), V("phaseNum"), lottery.Last.time)));
                    }
                    break;
                case "GetPopularityData":
                    Send(s, title, popularity.OrderByDescending(p => p.Value).Select(p => p.Key.Split('|')).Select(k => new popularity { LotteryId = int.Parse(k[0]), Planner = k[1], Planname = k[2], PhaseCount = int.Parse(k[3]), Popularity = popularity[string.Join("|", k)] }));
                    break;
                case "GetHomePageData":
                    Send(s, title, new HomePageData { PromotionNotes = (string)data["promotionNotes"], Disclaimer = (string)data["disclaimer"], Notice = data["notices"].Select(n => new NoticeItem { notice = (string)n }).ToList(), qunNotice = (account.qun ?? account.owner?.qun)?.notice ?? "" });
                    break;
                case "addLidListToQQPush":
                    s.pushLids = r["lids"].ToObject<List<int>>();
                    Send(s, "addLidList", new { });
                    break;
                default:
                    Qun(s, title, r);
                    break;
            }
        }

        private Account NewAccount(string username, string password)
        {
            var now = DateTime.Now;
            int id = counter++;
            return new Account { id = id.ToString(), username = username, password = password, code = "T" + id.ToString("00000"), regTime = now, expire = now, lastLogin = now };
        }

        private void Login(Session s, Account account, string password, string softId)
        {
            if (account == null || account.password != password)
            {
                Msg(s, "用户名或密码错误");
                return;
            }
            // One session per account: an earlier session is told to quit.
            sessions.Where(o => o.account == account && o != s).ToList().ForEach(o =>
            {
                Send(o, "quitLogin", new { });
                o.account = null;
            });
            s.account = account;
            softIds.Add(softId);
            s.token = Guid.NewGuid().ToString("N");
            s.clientId = "c" + counter++;
            account.lastLogin = DateTime.Now;
            Send(s, "login", new Login301
            {
                username = account.username,
                token = s.token,
                code = account.code,
                aliToken = NewToken(s.clientId),
                clientId = s.clientId,
                parentTopic = ParentTopic,
                mqttPort = mqttPort,
                server_time = DateTime.Now,
                expire_time = account.expire,
                powerList = data["powers"].ToObject<List<Power>>(),
                power = account.owner == null ? (int?)null : int.Parse(account.power),
                qun = account.qun != null || account.owner != null
            });
        }

        /// <summary>
        /// Computes the asked plans and pushes them to the client's own p2p topic.
        /// </summary>
        private void PlanInfo(Session s, Lottery lottery, string planer, List<string> plannames, string phasecount, bool allDay)
        {
            if (lottery == null || !planners.Contains(planer))
            {
                return;
            }
            var result = new PlanResultData { lid = lottery.id, planer = planer };
            foreach (var planname in plannames)
            {
                var plan = Draws.Plan(lottery, planer, planname, phasecount);
                if (!allDay)
                {
                    plan.rows = plan.rows.Skip(plan.rows.Count - 10).ToList();
                }
                result.planDatas.Add(plan);
                var key = string.Join("|", lottery.id, planer, planname, phasecount);
                popularity[key] = popularity.GetValueOrDefault(key) + 1;
            }
            var topic = ParentTopic + "/p2p/" + s.clientId;
            var payload = "getPlanResult " + JsonConvert.SerializeObject(result);
            ThreadPool.QueueUserWorkItem(_ => Publish(topic, payload));
        }

        /// <summary>
        /// Group requests. The group is the one the account owns or belongs to.
        /// </summary>
        private void Qun(Session s, string title, JObject r)
        {
            string V(string name) => (string)r[name];
            var owner = s.account.qun != null ? s.account : s.account.owner;
            switch (title)
            {
                case "PostAdminQun":
                    Send(s, "postAdminQun", owner == null ? "{}" : JsonConvert.SerializeObject(owner.qun.View(owner, s.pushLids.Count)));
                    return;
                case "foundQunList":
                    Send(s, title, data["qunMeals"]);
                    return;
                case "exchangeQun":
                    Msg(s, "余额不足，无法开通群套餐");
                    return;
                case "SelectScoreEx":
                    // Scores only come from group activity, which this stand-in does not record.
                    Send(s, "selectScoreEx", (owner?.qun.members ?? new List<Account>()).Select(m => new selectScoreEx { username = m.username, score = m.score, time = m.lastLogin.ToString("yyyy-MM-dd HH:mm") }));
                    return;
            }
            if (owner == null || (owner != s.account && (int.Parse(s.account.power) & 1) == 0))
            {
                Msg(s, "没有群管理权限");
                return;
            }
            var qun = owner.qun;
            var members = (V("user_id") ?? "").Split(',').Select(id => qun.members.Find(m => m.id == id)).Where(m => m != null).ToList();
            switch (title)
            {
                case "newReg":
                    if (qun.members.Count >= qun.quota || Find(V("regUsername")) != null || string.IsNullOrEmpty(V("password")) || V("password") != V("repassword"))
                    {
                        Msg(s, "群已满、账号已存在或密码不一致");
                        return;
                    }
                    var member = NewAccount(V("regUsername"), V("password"));
                    member.owner = owner;
                    member.power = string.IsNullOrEmpty(V("power")) ? "0" : V("power");
                    accounts.Add(member);
                    qun.members.Add(member);
                    break;
                case "batchDelete":
                    members.ForEach(m => { qun.members.Remove(m); m.owner = null; });
                    break;
                case "managementOnline":
                    // 1 blacklists (the member leaves the group), 0 takes the permissions away.
                    members.ForEach(m => { if (V("flag") == "1") { qun.members.Remove(m); m.owner = null; } else { m.power = "0"; } });
                    break;
                case "editPermissions":
                    members.ForEach(m =>
                    {
                        m.power = string.IsNullOrEmpty(V("power")) ? "0" : V("power");
                        // A member's time never passes its owner's.
                        m.expire = DateTime.TryParse(V("time"), out var time) && time < owner.expire ? time : owner.expire;
                    });
                    break;
                case "updateProclamation":
                    qun.notice = V("notice");
                    break;
                default:
                    Msg(s, "未知请求 " + title);
                    return;
            }
            Send(s, title, new { });
        }
    }
}
