/*
 * Extends the base handler with group administration and a second push channel that sends plans
 * for several lotteries to chat groups. ReceiveAnalyticDataToView routes replies by title to
 * private handlers. Most of them show a message box and then ask for the group again through
 * GetPostAdminQun, so the view hears of every change through EventAdminQunUpdate. GetQQQunfaPlans
 * fills QQLotteryList and a parallel nextplanWithIDs list, subscribes broker topics for each
 * lottery and requests each current draw. The overrides of ReceiveNewPlay, NewLotteryNum,
 * GetNewPlans and ReceivesNewPlans then split every message between the selected lottery, which
 * the base handles, and the pushed lotteries, which end in eventQQGroupPush.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Socket.DataPackRecive;
using Socket.Net;
using Socket.SocketBase;
using Socket.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using uPLibrary.Networking.M2Mqtt;

namespace Socket.MsgHandler
{
    /// <summary>
    /// 财神的消息处理类,财神涉及到有玩家，需重新定义玩家相关的操作功能
    /// </summary>
    public class PelbeNorMsgHanler : HaoYunLaiMsgHandler
    {

        /// <summary>
        /// Set to true when a group reply parses and to false when parsing throws; it starts as
        /// true before any reply has come.
        /// </summary>
        public bool hasPostAdminQun = true;
        /// <summary>
        /// Holds the full exception text from the last group reply that failed to parse, so it can
        /// be shown to the user.
        /// </summary>
        public string NowPostAdminQunMesg = "";
        /// <summary>
        /// Cleared by the login reply's qun flag, by any non-empty group reply and by a successful
        /// group opening; set back to true when the group reply is the empty object "{}".
        /// </summary>
        public bool NoQun = true;


        private PostAdminQun adminQun;
        /// <summary>
        /// Returns null until the first non-empty postAdminQun reply has been parsed and stored.
        /// </summary>
        public PostAdminQun GetAdminQun
        {
            get { return adminQun; }
        }

        private int _score;
        /// <summary>
        /// Member points taken from the membertime reply; every assignment raises EventScoreRef,
        /// even when the value has not changed.
        /// </summary>
        public int Score
        {
            get { return _score; }
            set
            {
                _score = value;
                if (EventScoreRef != null)
                    EventScoreRef();
            }
        }

        /// <summary>
        /// 权限名称
        /// </summary>
        public List<Power> PowerList;

        /// <summary>
        /// 当前用户的权限ID
        /// </summary>
        public int? Power;

        /// <summary>
        /// Announcement text kept by updateProclamation until the server confirms, when
        /// ReceiveUpdateProclamation copies it into the stored group statistics.
        /// </summary>
        private string notice;
        /// <summary>
        /// 计分板脚本分数更新返回
        /// </summary>
        public event Action EventScoreRef;
        /// <summary>
        /// 获得当前玩家群列表
        /// </summary>
        public event Action<List<FoundQunList>> EventGroupItemsLoadComPletion;
        /// <summary>
        /// 管理群更新
        /// </summary>
        public event Action EventAdminQunUpdate;
        /// <summary>
        /// 成员积分历史记录更新列表
        /// </summary>
        public event Action<List<selectScoreEx>> eventSelectScoreEx;
        /// <summary>
        /// 开通群刷新
        /// </summary>
        public event Action eventExChangeQun;
        /// <summary>
        /// 公告发布成功
        /// </summary>
        public event Action eventUpdateProclamation;
        /// <summary>
        /// 遗漏分析
        /// </summary>
        public event Action<List<Omission>> eventReceiveOmissionAnalysisData;
        /// <summary>
        /// 热度排名
        /// </summary>
        public event Action<List<popularity>> eventReceivePopularityData;
        /// <summary>
        /// 首页数据
        /// </summary>
        public event Action<HomePageData> eventRecieveHomePageData;
        /// <summary>
        /// QQ方案推送
        /// </summary>
        public event Action<nextPlan, List<PlanResult>, Tools.LotteryInformation> eventQQGroupPush;
        /// <summary>
        /// 修改当前的qq推送玩法名称
        /// </summary>
        public override event Action<List<PlanResult>, List<string>> EventPlanResultLoadComPletion;
        /// <summary>
        /// 获取所有玩法的推送
        /// </summary>
        public override event Action<List<PlanResult>> EventAllPlanResultLoadComPletion;

        /// <summary>
        /// Lotteries currently pushed to chat groups; GetQQQunfaPlans replaces the list and
        /// StopQunfa empties it.
        /// </summary>
        private List<LotteryInformation> QQLotteryList = new List<LotteryInformation>();

        /// <summary>
        /// One entry per lottery in QQLotteryList, holding its latest draw and a flag that allows
        /// only one plan request per lottery from ReceiveNewPlay.
        /// </summary>
        private List<nextplanWithID> nextplanWithIDs = new List<nextplanWithID>();


        public PelbeNorMsgHanler(string uri, int prot, string softId, IMsgBox msgBox, string splitStr = "&sup;") : base(uri, prot, softId, msgBox, splitStr) { }

        /// <summary>
        /// Titles not matched here fall through to the base handler; addLidList is consumed here,
        /// so it never reaches the base.
        /// </summary>
        public override void ReceiveAnalyticDataToView(string data, string title)
        {
            if (title == "postAdminQun")
            {
                ReceivePostAdminQun(data);
                return;
            }
            if (title == "membertime")
            {
                ReceiveMembertime(data);
                return;
            }
            if (title == "foundQunList")
            {
                ReceiveFoundQunList(data);
                return;
            }
            if (title == "batchDelete")
            {
                ReceiveBatchDelete(data);
                return;
            }
            if (title == "managementOnline")
            {
                ReceiveManagementOnline(data);
                return;
            }
            if (title == "exchangeQun")
            {
                ReceiveExChangeQun();
                return;
            }
            if (title == "newReg")
            {
                ReceiveNewReg(data);
                return;
            }
            if (title == "updateProclamation")
            {
                ReceiveUpdateProclamation(data);
                return;
            }
            if (title == "editPermissions")
            {
                ReceiveEditPermissions(data);
                return;
            }
            if (title == "selectScoreEx")
            {
                ReceiveSelectScoreEx(data);
                return;
            }
            if (title == "getPlanResultQqGroup")
            {
                ReceiveGetPlanResultQqGroup(Json<PlanResultDataQun>(data));
                return;
            }
            if (title == "addLidList")// 添加QQ推送彩种成功
            {
                return;
            }
            if (title == "GetOmissionAnalysis")
            {
                eventReceiveOmissionAnalysisData?.Invoke(Json<List<Omission>>(data));
                return;
            }
            if (title == "GetPopularityData")
            {
                eventReceivePopularityData?.Invoke(Json<List<popularity>>(data));
                return;
            }
            if (title == "GetHomePageData")
            {
                eventRecieveHomePageData?.Invoke(Json<HomePageData>(data));
                return;
            }
            base.ReceiveAnalyticDataToView(data, title);
        }

        /// <summary>
        /// Requests the group and the member time before the base login steps run.
        /// </summary>
        protected override void LoginSuccessful()
        {
            GetPostAdminQun();
            _server.membertime();
            base.LoginSuccessful();
        }

        /// <summary>
        /// 群列表刷新
        /// </summary>
        public void GetPostAdminQun()
        {
            _server.PostAdminQun();
        }

        /// <summary>
        /// One-shot hook: ReceiveExChangeQun adds PushChangeQunMsgToView, and ReceivePostAdminQun
        /// invokes it and then removes it. eventExChangeQun therefore fires only after a group
        /// reply has been stored.
        /// </summary>
        private event Action _eventExChangeQunToPostAdminQun;

        /// <summary>
        /// 开通软件群列表
        /// </summary>
        public void FoundQunList()
        {
            _server.foundQunList();
        }

        /// <summary>
        /// 群成员删除
        /// </summary>
        /// <param name="user_id"></param>
        public void BatchDelete(string user_id)
        {
            _server.batchDelete(user_id);
        }

        /// <summary>
        /// 群成员权限拉黑，取权限
        /// </summary>
        /// <param name="user_id">用户ID</param>
        /// <param name="flag">拉黑为 1，取消权限为 0</param>
        public void managementOnline(string user_id, string flag)
        {
            _server.managementOnline(user_id, flag);
        }

        /// <summary>
        /// 群成员权限拉黑||取权限
        /// </summary>
        /// <param name="noPowerUser_id">取消有权限的</param>
        /// <param name="hasPowerUser_id">标记为有权限的</param>
        public void managementOnline(string noPowerUser_id, string hasPowerUser_id, string flag1 = "1", string flag2 = "0")
        {
            // Either id may be null or empty and is then skipped; each non-empty id goes as its
            // own request, with flag1 (default 1, blacklist) and flag2 (default 0, remove
            // permission).
            if (!string.IsNullOrEmpty(noPowerUser_id))
            {
                _server.managementOnline(noPowerUser_id, flag1);
            }
            if (!string.IsNullOrEmpty(hasPowerUser_id))
            {
                _server.managementOnline(hasPowerUser_id, flag2);
            }
        }

        /// <summary>
        /// 开通群菜单
        /// </summary>
        /// <param name="mealid">菜单ID</param>
        public void exchangeQun(string mealid)
        {
            _server.exchangeQun(mealid);
        }

        /// <summary>
        /// 注册新用户
        /// </summary>
        /// <param name="regUsername">账号</param>
        /// <param name="password">密码</param>
        /// <param name="repassword">再次输入密码</param>
        public void newReg(string regUsername, string password, string repassword, string expire_time, string power)
        {
            _server.newReg(regUsername, password, repassword, expire_time, power);
        }

        /// <summary>
        /// 公告修改
        /// </summary>
        /// <param name="notice">待修改的内容</param>
        public void updateProclamation(string notice)
        {
            // Kept only locally until the updateProclamation reply arrives; a second call before
            // then overwrites it. Stored before sending, so a quick reply finds it.
            this.notice = notice;
            _server.updateProclamation(notice);
        }

        /// <summary>
        /// 群成员权限修改
        /// </summary>
        /// <param name="user_id">id</param>
        /// <param name="power">权限</param>
        /// <param name="time">到期时间</param>
        public void EditPermissions(string user_id, string power, string time)
        {
            _server.editPermissions(user_id, power, time);
        }
        /// <summary>
        /// 积分历史记录
        /// </summary>
        public void SelectScoreEx()
        {
            _server.SelectScoreEx();
        }

        /// <summary>
        /// 遗漏分析
        /// </summary>
        /// <param name="lotteryId">彩种ID</param>
        /// <param name="planner">计划员</param>
        /// <param name="phaseNum">期数</param>
        public void GetOmissionAnalysis(string lotteryId, string planner, string phaseNum)
        {
            _server.GetOmissionAnalysis(lotteryId, planner, phaseNum);
        }

        /// <summary>
        /// 热度排名
        /// </summary>
        public void GetPopularityData()
        {
            _server.GetPopularityData();
        }

        /// <summary>
        /// 首页数据
        /// </summary>
        public void GetHomePageData()
        {
            _server.GetHomePageData();
        }



        /// <summary>
        /// 支付宝充值
        /// </summary>
        /// <param name="text"></param>
        /// <param name="QQ"></param>
        public void rechargeCode(string text, string QQ)
        {
            _server.rechargeCode(text, QQ);
        }

        public void GetQQLotteryPlans(List<LotteryInformation> list)
        {
        }
        /// <summary>
        /// Replaces the pushed set: each lottery starts with no draw and a cleared request flag,
        /// then gets its two topics subscribed and a newPlay request. The reply to that request
        /// fills in its draw in ReceiveNewPlay.
        /// </summary>
        public void GetQQQunfaPlans(List<LotteryInformation> list)
        {
            QQLotteryList = list;
            nextplanWithIDs = new List<nextplanWithID>();

            foreach (var item in QQLotteryList)
            {
                nextplanWithID qQLotteryItem = new nextplanWithID
                {
                    plan = null,
                    lotteryID = item.LotteryId,
                    hasManualUpdate = false
                };
                nextplanWithIDs.Add(qQLotteryItem);
            }

            foreach (var item in QQLotteryList)
            {
                // With a single-segment parentTopic, draws arrive on parentTopic/user/lottery/{id}
                // and plan updates on parentTopic/user/planUpdata/{softID}/{id}. This gives the id
                // at index 3 and index 4 that NewLotteryNum and GetNewPlans read.
                connRead?.Subscribe(new string[] { init.parentTopic + "/user/lottery/" + item.LotteryId });
                connRead?.Subscribe(new string[] { init.parentTopic + "/user/planUpdata/" + softID + "/" + item.LotteryId });
                _server.newPlay(item.LotteryId);
            }
        }

        /// <summary>
        /// Every pushed lottery except the selected lotteryId is unsubscribed, because the main
        /// view still needs that lottery's topics; both lists are then emptied.
        /// </summary>
        public void StopQunfa()
        {
            foreach (var item in QQLotteryList)
            {
                if (item.LotteryId != lotteryId)
                {
                    connRead?.UnSubscribe(new string[] { init.parentTopic + "/user/lottery/" + item.LotteryId });
                    connRead?.UnSubscribe(new string[] { init.parentTopic + "/user/planUpdata/" + softID + "/" + item.LotteryId });
                }
            }
            QQLotteryList = new List<LotteryInformation>();
            nextplanWithIDs = new List<nextplanWithID>();
        }

        /// <summary>
        /// 接受方案改变推送
        /// </summary>
        /// <param name="data"></param>
        protected override void ReceiveNewPlay(string data)
        {
            // lid is read separately because the reply may be for the selected lottery, for a
            // pushed lottery, or for both.
            var jsonObject = JObject.Parse(data);
            var lid = jsonObject?["lid"].ToString();

            if (lid == lotteryId)
            {
                // The base stores the countdown target and subscribes the selected topics. The
                // pushed lotteries' topics are subscribed again here because a reconnect ends by
                // requesting newPlay for the selected lottery.
                base.ReceiveNewPlay(data);
                foreach (var item in QQLotteryList)
                {
                    connRead?.Subscribe(new string[] { init.parentTopic + "/user/lottery/" + item.LotteryId });
                    connRead?.Subscribe(new string[] { init.parentTopic + "/user/planUpdata/" + softID + "/" + item.LotteryId });
                }
            }

            // Stores the draw for a pushed lottery so that ReceivesNewPlans can attach its num and
            // number to the group push.
            var qQLottery = nextplanWithIDs.Find((a) => { return a.lotteryID == lid; });
            var nextPlan = Json<nextPlan>(data);
            if (qQLottery != null)
            {
                qQLottery.plan = nextPlan;
            }

            foreach (var item in QQLotteryList)
            {
                // 返回的lid和 LotteryInformation中的id一致
                if (item.LotteryId == lid)
                {
                    // hasManualUpdate allows only the first newPlay reply for each lottery after
                    // GetQQQunfaPlans to start a plan request; later requests come from
                    // GetNewPlans.
                    if (qQLottery.hasManualUpdate)
                    {
                        return;
                    }
                    // Requests plan results with this lottery's own period count, planner and
                    // plan-name array, always with the all-day option off.
                    _server.getPlanInfoMQTT(item.Phasecount, item.Planer, JsonConvert.SerializeObject(item.Planname), item.LotteryId, ClientId, false);
                    qQLottery.hasManualUpdate = true;
                }
            }
        }

        protected override void NewLotteryNum(string topic, string commLine)
        {
            // Index 3 is the lottery id in a topic of the form parentTopic/user/lottery/{id}.
            var id = topic.Split('/')[3];
            var nextPlan = Json<nextPlan>(commLine);

            var qQLottery = nextplanWithIDs.Find(a => a.lotteryID == id);
            if (qQLottery != null)
            {
                qQLottery.plan = nextPlan;
            }

            // Only the selected lottery updates the shared nextPlan and the countdown; other
            // lotteries only refresh their stored draw.
            if (id == lotteryId)
            {
                base.NewLotteryNum(topic, commLine);
            }
        }

        /// <summary>
        /// 接受更新方案的推送消息
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="commLine"></param>
        public override void GetNewPlans(string topic, string commLine)
        {
            // Index 4 is the lottery id in a topic of the form
            // parentTopic/user/planUpdata/{softID}/{id}.
            var lid = topic.Split('/')[4];

            // 当前彩种
            if (lid == lotteryId)
            {
                base.GetNewPlans(topic, commLine);
                foreach (var item in QQLotteryList)
                {
                    if (lid == item.LotteryId)
                    {
                        // The base request used the view's PlanName. When the group pushes a
                        // different ordered list for the same lottery, a second request is sent.
                        // Example: the view shows [A] and the group pushes [A, B], so an extra
                        // request goes out.
                        if (!item.Planname.SequenceEqual(PlanName))
                        {
                            _server.getPlanInfoMQTT(item.Phasecount, item.Planer, JsonConvert.SerializeObject(item.Planname), item.LotteryId, ClientId, false);
                        }
                    }
                }
            }
            else
            {
                // For a lottery that is only pushed to groups, each plan update starts a fresh
                // request with that lottery's settings.
                foreach (var item in QQLotteryList)
                {//获取开奖推送
                    if (item.LotteryId == lid)
                    {
                        _server.getPlanInfoMQTT(item.Phasecount, item.Planer, JsonConvert.SerializeObject(item.Planname), item.LotteryId, ClientId, false);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one plan-result message to the main view, to the group push, or to both, depending
        /// on its lid and planer.
        /// </summary>
        protected override void ReceivesNewPlans(string commLine)
        {
            if (commLine == null)
            {
                return;
            }

            // The JSON part of the message follows the first space.
            var jsonString = commLine.Substring(commLine.IndexOf(' '));
            if (jsonString == null)
            {
                return;
            }

            var planResultData = JsonConvert.DeserializeObject<PlanResultData>(jsonString);
            if (planResultData.lid == lotteryId)//老结果返回
            {
                var cpnameList = new List<string>();
                for (int index = 0; index < planResultData.planDatas.Count; index++)
                {
                    cpnameList.Add(planResultData.planDatas[index].planname);
                }
                // A one-plan result goes to EventAllPlanResultLoadComPletion when the view
                // selected exactly that plan, and to EventPlanResultLoadComPletion when it is one
                // of several selected plans. A multi-plan result must match PlanName in order.
                // Example: with PlanName [A, B], result [B] raises the single event, [A, B] raises
                // the all event and [B, A] raises no view event.
                if (cpnameList.Count == 1)//指定
                {
                    if (cpnameList.SequenceEqual(PlanName))
                    {
                        EventAllPlanResultLoadComPletion?.Invoke(planResultData.planDatas);
                    }
                    else if (PlanName.Contains(cpnameList[0]))
                    {
                        EventPlanResultLoadComPletion?.Invoke(planResultData.planDatas, null);
                    }
                }
                else if (cpnameList.SequenceEqual(PlanName))
                {
                    EventAllPlanResultLoadComPletion?.Invoke(planResultData.planDatas);
                }

                // The same result also goes to the groups when the selected lottery is pushed with
                // the same planer and the same ordered plan names.
                LotteryInformation qQLottery = QQLotteryList.Find(p => (p.LotteryId == planResultData.lid && p.Planer == planResultData.planer));
                if (qQLottery == null)
                {
                    return;
                }
                if (cpnameList.SequenceEqual(qQLottery.Planname))
                {
                    var planWithId = nextplanWithIDs.Find((n) => { return n.lotteryID == planResultData.lid; });
                    // Nothing is pushed until a draw for this lottery has been stored; the push
                    // carries only num and number from that draw.
                    if (planWithId != null && planWithId.plan != null)
                    {
                        eventQQGroupPush?.Invoke(new nextPlan
                        {
                            num = planWithId.plan.num,
                            number = planWithId.plan.number
                        }, planResultData.planDatas, qQLottery);
                        return;
                    }
                }
            }
            else//QQ推送
            {
                // For other lotteries, no check on plan names is made, and the event receives a
                // null lottery when no pushed entry has the same planer.
                LotteryInformation qQLottery = QQLotteryList.Find(p => (p.LotteryId == planResultData.lid && p.Planer == planResultData.planer));
                var planWithId = nextplanWithIDs.Find((n) => { return n.lotteryID == planResultData.lid; });
                if (planWithId != null && planWithId.plan != null)
                {
                    eventQQGroupPush?.Invoke(new nextPlan
                    {
                        num = planWithId.plan.num,
                        number = planWithId.plan.number
                    }, planResultData.planDatas, qQLottery);
                }
            }
        }

        public void EndQQpush()
        {
            // Sends an empty lottery-id list to the server.
            addLidListToQQPush(true);
        }

        /// <summary>
        /// With end set, an empty list is sent. Otherwise every pushed LotteryId is parsed with
        /// int.Parse, so a non-numeric id throws FormatException before anything is sent.
        /// </summary>
        private void addLidListToQQPush(bool end = false)
        {
            List<int> lids = new List<int>();
            if (end)
            {
                _server.addLidListToQQPush(lids);
                return;
            }
            QQLotteryList.ForEach(i => { lids.Add(int.Parse(i.LotteryId)); });
            _server.addLidListToQQPush(lids);
        }

        protected override void ReceiveLogin(string data)
        {
            // Permissions and the group flag are read from the same login reply before the reply
            // goes on to the base handler.
            Login301 model = Json<Login301>(data);
            PowerList = model.powerList;
            Power = model.power;
            NoQun = !model.qun;
            base.ReceiveLogin(data);
        }



        protected override void ReceiveMembertime(string data)
        {
            Membertime model = Json<Membertime>(data);
            // The Score setter raises EventScoreRef before the base handles the reply.
            Score = model.score;
            base.ReceiveMembertime(data);
        }

        private void ReceivePostAdminQun(string data)
        {
            try
            {
                // An empty JSON object means the user has no group; adminQun and hasPostAdminQun
                // keep their old values.
                if (data == "{}")
                {
                    NoQun = true;
                    return;
                }
                NoQun = false;
                PostAdminQun ms = Json<PostAdminQun>(data);
                // Power is cleared to null when the logged-in user is the group's admin.
                if (UserName == ms.admin.username)
                {
                    Power = null;
                }
                adminQun = ms;
                if (EventAdminQunUpdate != null)
                {
                    EventAdminQunUpdate();
                }

                hasPostAdminQun = true;
                // Removing the handler right after invoking it keeps later group refreshes from
                // raising eventExChangeQun again.
                _eventExChangeQunToPostAdminQun?.Invoke();
                _eventExChangeQunToPostAdminQun -= PushChangeQunMsgToView;
            }
            catch (Exception e)
            {
                // The catch also covers exceptions thrown by EventAdminQunUpdate subscribers, in
                // which case adminQun has already been replaced.
                hasPostAdminQun = false;
                NowPostAdminQunMesg = e.ToString();
            }
        }

        private void ReceiveFoundQunList(string data)
        {
            List<FoundQunList> list = Json<List<FoundQunList>>(data);
            EventGroupItemsLoadComPletion?.Invoke(list);
        }

        private void ReceiveBatchDelete(string data)
        {
            // Deleting members and changing permissions both confirm and then refresh the group,
            // and the group reply raises EventAdminQunUpdate.
            _msgbox.Show("更新成功！");
            GetPostAdminQun();
        }

        private void ReceiveManagementOnline(string data)
        {
            _msgbox.Show("更新成功！");
            GetPostAdminQun();
        }

        private void ReceiveExChangeQun()
        {
            _msgbox.Show("开通成功！");
            // Refreshes the group and the remaining time, then arms the one-shot hook so that
            // eventExChangeQun fires once a group reply is stored.
            GetPostAdminQun();
            UserLeftTime();
            NoQun = false;
            _eventExChangeQunToPostAdminQun += PushChangeQunMsgToView;
        }

        private void PushChangeQunMsgToView()
        {
            eventExChangeQun?.Invoke();
        }

        private void ReceiveNewReg(string data)
        {
            GetPostAdminQun();
            _msgbox.Show("注册成功！");
        }

        private void ReceiveUpdateProclamation(string data)
        {
            // The text comes from the last updateProclamation call and not from the reply;
            // adminQun must already hold a group.
            adminQun.statistics.qun_notice = notice;
            eventUpdateProclamation?.Invoke();
            _msgbox.Show("修改成功！");
        }

        private void ReceiveEditPermissions(string data)
        {
            GetPostAdminQun();
            _msgbox.Show("修改成功！");
        }

        private void ReceiveSelectScoreEx(string data)
        {
            List<selectScoreEx> list = Json<List<selectScoreEx>>(data);
            eventSelectScoreEx?.Invoke(list);
        }
        protected override void ReceivePlanUpdatePush(string data)
        {

        }

        private void ReceiveGetPlanResultQqGroup(PlanResultDataQun planData)
        {

        }
    }
}
