/*
 * Client logic shared by the product family: it routes server replies by title, keeps the selected
 * lottery and plan names, and reads the push broker. A newPlay reply sets the countdown target and
 * subscribes the lottery and plan-update topics. client_recvMsg then splits each broker topic and
 * sends draws to NewLotteryNum, plan signals to GetNewPlans and p2p results to ReceivesNewPlans.
 * GetNewPlans repeats the last plan request, so GetPlanResult must run first. A one-second timer
 * recomputes the time left, and a reconnect builds a new MqttConn and asks for newPlay again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Socket.DataPackRecive;
using Socket.Net;
using Socket.SocketBase;
using Socket.Tools;
using System;
using System.Collections.Generic;
using System.Timers;
using uPLibrary.Networking.M2Mqtt;

namespace Socket.MsgHandler
{


    /// <summary>
    /// 好运来及所有同款产品的消息处理类
    /// </summary>
    public class HaoYunLaiMsgHandler : UserBaseMsgHandler
    {


        /// <summary>
        /// App版本
        /// </summary>
        public double Version = 2.31;

        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
        }

        /// <summary>
        /// 下期开奖计时
        /// </summary>
        public string NextPlanLeftTime
        {
            // Formatted from the value Timer_Elapsed last computed; it stays at zero until
            // GetHisToryPlanAndNewPlan starts the timer.
            get { return TimeTools.LotteryTime(_nextPlanLeftTime); }
        }

        /// <summary>
        /// Selected lottery id, sent with newPlay, historyPlay and plan requests and compared with
        /// incoming lids by PelbeNorMsgHanler.
        /// </summary>
        public string lotteryId;

        /// <summary>
        /// Phasecount and Planner keep the last plan-request arguments so GetNewPlans can repeat
        /// the request. softID is part of the plan-update topic and picks the planner request in
        /// GetPlanner.
        /// </summary>
        public string Phasecount, Planner,softID;

        /// <summary>
        /// Set only by the overloads that take isAllDay, and reused by GetNewPlans.
        /// </summary>
        public bool AllDay;

        public List<LotteryId> LotteryAndId { get; private set; }

        public List<lotteryAndPlannerData> LotteryAndPlannerDatas { get; private set; }
        /// <summary>
        /// Latest draw from a broker lottery message; ReceiveNewPlay does not set it.
        /// </summary>
        public nextPlan nextPlan;


        /// <summary>
        /// App更新时触发
        /// </summary>
        public event Action<VersionNew> EventVersionUpdata;
        /// <summary>
        /// 获得最新方案列表后
        /// </summary>
        public event Action<PlannerAndPlan> EventPlannerLoadComPletion;
        /// <summary>
        /// 获得最新方案号后(多彩种)
        /// </summary>
        public event Action<List<lotteryAndPlannerData>> EventPlannerLoadComPletion201;
        /// <summary>
        /// 获得彩种号后
        /// </summary>
        public event Action<List<LotteryId>> EventLotteryIdLoadComPletion;
        /// <summary>
        /// 获得历史方案后
        /// </summary>
        public event Action<List<historyPlay>> EventHistoryPlanLoadCompletion;
        /// <summary>
        /// 获得服务端返回的当期和下期数据
        /// </summary>
        public event Action<nextPlan> EventNewLotteryLoadComPletion;
        /// <summary>
        /// 开奖结果修改
        /// </summary>
        public virtual event Action<List<PlanResult>, List<string>> EventPlanResultLoadComPletion;

        /// <summary>
        /// 获得所有玩法的推送
        /// </summary>
        public virtual event Action<List<PlanResult>> EventAllPlanResultLoadComPletion;
        /// <summary>
        /// 广告列表
        /// </summary>
        public event Action<List<Softad>> EventSoftAdLoadComPlention;
        /// <summary>
        /// 切回客服
        /// </summary>
        public event Action<CustomerServiceQQ> EventCustomerServiceQQLoadComPlention;

        /// <summary>
        /// 当前选择的彩种ID的玩法
        /// </summary>
        public List<string> PlanName { get; private set; } = new List<string>();


        /// <summary>
        /// Hooks the message and reconnect events of connRead; discon and ConnRead_ReConnectEvent
        /// unhook them from that same instance.
        /// </summary>
        public HaoYunLaiMsgHandler(string uri, int prot, string softId, IMsgBox msgBox, string splitStr = "&sup;") : base(uri, prot, softId, msgBox, splitStr) {
            softID = softId;
            connRead.CommLineEvent += client_recvMsg;
            connRead.ReConnectEvent += ConnRead_ReConnectEvent;
            _server.eventQuitLogin += _server_eventQuitLogin;
        }

        /// <summary>
        /// 断开mqtt
        /// </summary>
        public void discon()
        {
            // The reconnect handler is removed before disconnecting. Afterwards connRead is null,
            // and only the connRead?. calls skip it.
            connRead.ReConnectEvent -= ConnRead_ReConnectEvent;
            connRead.dis();
            connRead = null;
        }

        /// <summary>
        /// 处理mqtt订阅重连问题，需要重新订阅topic
        /// </summary>
        private void ConnRead_ReConnectEvent()
        {
            // Both handlers move from the old connection to a new MqttConn built from the same
            // init, so the old connection no longer calls in.
            connRead.ReConnectEvent -= ConnRead_ReConnectEvent;
            connRead.CommLineEvent -= client_recvMsg;
            connRead = new MqttConn(init);
            connRead.CommLineEvent += client_recvMsg;
            connRead.ReConnectEvent += ConnRead_ReConnectEvent;
            // Connects only when a token is already known; the newPlay reply then subscribes the
            // topics again in ReceiveNewPlay.
            if (AliToken != "")
            {
                connRead.Connect(AliToken, false);
            }
            
            if (lotteryId != null)
            {
                _server.newPlay(lotteryId);
            }
        }

        /// <summary>
        /// 视图处理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="title"></param>
        public override void ReceiveAnalyticDataToView(string data, string title)
        {

            // Unmatched titles go to UserBaseMsgHandler; subclasses check their own titles first
            // and then call this method.
            if (title == "version")
            {
                ReceiveVersion(data);
                return;
            }
            if (title == "getPlanner")
            {
                ReceiveGetPlanner(data);
                return;
            }
            if (title == "newGetPlanner")
            {
                ReceiveNewGetPlanner(data);
                return;
            }
            if (title == "newPlay")
            {
                ReceiveNewPlay(data);
                return;
            }
            if (title == "softad")
            {
                ReceiveSoftad(data);
                return;
            }
            if (title == "customerServiceQQ")
            {
                ReceiveGetCustomerServiceQQ(data);
                return;
            }
            if (title == "getLotteryId")
            {
                ReceiveGetLotteryId(data);
                return;
            }
            // getPlanResult goes to the all-plans event, while getPlanResult2 goes to the
            // single-plan event with a null name list.
            if (title == "getPlanResult")
            {
                ReceiveGetPlanResult(Json<PlanResultData>(data));
                return;
            }
            if (title == "getPlanResult2")
            {
                ReceiveGetOnePlanResult(Json<PlanResultData>(data));
                return;
            }
            if (title == "historyPlay")
            {
                ReceiveHistoryPlay(data);
                return;
            }
            if (title == "planUpDate")
            {
                ReceivePlanUpdatePush(data);
                return;
            }
            if (title == "GetMQTTToken")
            {
                ReceiveGetMQTTToken(data);
                return;
            }
            base.ReceiveAnalyticDataToView(data, title);
        }

        /// <summary>
        /// 获得版本号
        /// </summary>
        public void VersionUpdata()
        {
            _server.version();
        }

        /// <summary>
        /// 获得彩种号
        /// </summary>
        public void GetLotteryId()
        {
            _server.GetLotteryId();
        }

        /// <summary>
        /// 获取历史方案和最新方案信号
        /// </summary>
        /// <param name="phasecount"></param>
        /// <param name="planner"></param>
        public void GetHisToryPlanAndNewPlan(string phasecount, string planner)
        {
            // Requests the current draw and the history for lotteryId, then replaces the
            // one-second timer that keeps NextPlanLeftTime current.
            _server.newPlay(lotteryId);
            _server.historyPlay(lotteryId);
            timer?.Dispose();
            timer = new System.Timers.Timer();
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.Interval = 1000; //设置时间间隔
            timer.Start();
        }

        /// <summary>
        /// 获取广告列表
        /// </summary>
        public void GetSoftAd()
        {
            _server.softad();
        }
        public void GetCustomerServiceQQ()
        {
            _server.GetCustomerServiceQQ();
        }
        public void NewPlay(bool v)
        {
            // Drops all current subscriptions before asking for the draw; the reply subscribes the
            // topics for the current lotteryId in ReceiveNewPlay.
            if (connRead.topics.Count > 0)
            {
                connRead.UnSubscribe();
            }
            _server.newPlay(lotteryId);
        }

        /// <summary>
        /// 获取最新方案列表
        /// </summary>
        public void GetPlanner()
        {
            // Soft ids 104, 105 and 106 use getPlanner; every other id uses getPlanners.
            if (softID == "104" || softID == "105" || softID == "106")
            {
                _server.getPlanner();
            }
            else
            {
                _server.getPlanners();
            }
        }

        /// <summary>
        /// 用于MQTT刷新历史数据
        /// </summary>
        /// <param name="phasecount"></param>
        /// <param name="planer"></param>
        public void GetPlanResult(string phasecount, string planer)
        {
            // The values are stored before the empty check, so a later GetNewPlans uses them even
            // if no plan was selected at this point.
            Phasecount = phasecount;
            Planner = planer;
            if (PlanName.Count == 0)
            {
                return;
            }
            // Plan names are sent as a JSON array string, for example ["A","B"].
            string mqttPlanName = JsonConvert.SerializeObject(PlanName);
            _server.getPlanInfoMQTT(phasecount, planer, mqttPlanName, lotteryId, ClientId, false);
        }

        /// <summary>
        /// 获取历史数据（新）
        /// </summary>
        /// <param name="phasecount"></param>
        /// <param name="planer"></param>
        /// <param name="isAllDay"></param>
        public void GetPlanResult(string phasecount, string planer, bool isAllDay)
        {
            Phasecount = phasecount;
            Planner = planer;
            AllDay = isAllDay;
            if (PlanName.Count == 0)
            {
                return;
            }
            string mqttPlanName = JsonConvert.SerializeObject(PlanName);
            _server.getPlanInfoMQTT(phasecount, planer, mqttPlanName, lotteryId, ClientId, AllDay);
        }

        /// <summary>
        /// 计划的推送应该是只有1个（新）
        /// </summary>
        /// <param name="phasecount"></param>
        /// <param name="planer"></param>
        /// <param name="planname"></param>
        /// <param name="isAllDay"></param>
        public void GetOnePlanResult(string phasecount, string planer, string planname, bool isAllDay)
        {
            Phasecount = phasecount;
            Planner = planer;
            AllDay = isAllDay;

            // Appends to PlanName without checking for duplicates but requests only this one plan;
            // RemoveCheckPlan later removes the first match.
            PlanName.Add(planname);
            string mqttPlanName = JsonConvert.SerializeObject(new List<string> { planname });
            _server.getPlanInfoMQTT(phasecount, planer, mqttPlanName, lotteryId, ClientId, AllDay);
        }
        /// <summary>
        /// 计划的推送应该是只有1个
        /// </summary>
        /// <param name="phasecount"></param>
        /// <param name="planer"></param>
        /// <param name="planname"></param>
        public void GetOnePlanResult(string phasecount, string planer, string planname)
        {
            Phasecount = phasecount;
            Planner = planer;
            
            PlanName.Add(planname);
            string mqttPlanName = JsonConvert.SerializeObject(new List<string> { planname });
            _server.getPlanInfoMQTT(phasecount, planer, mqttPlanName, lotteryId, ClientId, false);
        }
        /// <summary>
        /// 移除选择的玩法
        /// </summary>
        /// <param name="name"></param>
        public void RemoveCheckPlan(string name)
        {
            PlanName.Remove(name);
        }

        /// <summary>
        /// 移除选择的玩法
        /// </summary>
        public void RemoveCheckPlanAll()
        {
            PlanName.Clear();
        }

        public void quitLogin()
        {
        }




        private void ReceiveVersion(string data)
        {
            VersionNew model = Json<VersionNew>(data);
            // Raises the update event only for a strictly newer version, for example 2.32 against
            // 2.31.
            if (model.ver > Version)
            {
                EventVersionUpdata?.Invoke(model);
            }
        }



        private void ReceiveGetPlanner(string data)
        {
            PlannerAndPlan model = Json<PlannerAndPlan>(data);
            if (EventPlannerLoadComPletion != null)
                EventPlannerLoadComPletion(model);
        }

        private void ReceiveNewGetPlanner(string data)
        {
            List<lotteryAndPlannerData> model = Json<List<lotteryAndPlannerData>>(data);
            LotteryAndPlannerDatas = model;

            if (EventPlannerLoadComPletion201 != null)
                EventPlannerLoadComPletion201(model);
        }

        public void HistoryPlay()
        {
            _server.historyPlay(lotteryId);
        }

        protected virtual void ReceiveNewPlay(string data)
        {
            var model = Json<nextPlan>(data);
            // Sets only the countdown target; the nextPlan field stays unchanged here.
            _nextPlan = model.next_time;
            EventNewLotteryLoadComPletion?.Invoke(model);
            // With no broker token yet, no topics are subscribed.
            if (AliToken != "")
            {
                connRead?.Subscribe(new string[] { init.parentTopic + "/user/lottery/" + lotteryId });
                connRead?.Subscribe(new string[] { init.parentTopic + "/user/planUpdata/" + softID + "/" + lotteryId  });
            }
        }

        /// <summary>
        /// Topic segment 1 is checked first: p2p messages carry plan results, and tokenExpireNotice
        /// asks for a new token and stops. Segment 2 is checked next, so
        /// parentTopic/user/lottery/{id} reaches NewLotteryNum and parentTopic/user/planUpdata/...
        /// reaches GetNewPlans.
        /// </summary>
        void client_recvMsg(string topic, string commLine)
        {
            var sArray = topic.Split('/');
            var s = sArray[1];
            switch (s)
            {
                case "p2p":
                    ReceivesNewPlans(commLine);
                    break;

                case "tokenExpireNotice":
                    GetMQTTToken();
                    return;
                default:
                    break;
            }
            s = sArray[2];
            switch (s)
            {
                case "lottery":
                    NewLotteryNum(topic, commLine);
                    break;

                case "planUpdata":
                    GetNewPlans(topic, commLine);
                    break;
                default:
                    break;
            }
        }

        private void ReceiveGetMQTTToken(string data)
        {
            var jsonObject = JObject.Parse(data);
            var aliToken = jsonObject?["aliToken"].ToString();
            AliToken = aliToken;
            // The new token reconnects the existing connection instead of building a new MqttConn.
            connRead.ReConnect(aliToken);
        }

        virtual protected void NewLotteryNum(string topic, string commLine)
        {
            // Unlike ReceiveNewPlay, this also stores the draw in nextPlan and leaves the
            // subscriptions alone.
            var model = Json<nextPlan>(commLine);
            nextPlan = model;
            _nextPlan = model.next_time;
            EventNewLotteryLoadComPletion?.Invoke(model);
        }

        virtual public void GetNewPlans(string topic, string commLine)
        {
            // A body of false means no refresh is wanted; any other body repeats the last request
            // with the stored Phasecount, Planner and AllDay.
            if (commLine == "false")
            { 
                return;//不允许单单推送
            }
            GetPlanResult(Phasecount, Planner, AllDay);
        }

        /// <summary>
        /// 获得新方案
        /// </summary>
        /// <param name="commLine"></param>
        virtual protected void ReceivesNewPlans(string commLine)
        {
            if (commLine == "")
            {
                return;
            }

            // The JSON part follows the first space in the message.
            var jsonString = commLine.Substring(commLine.IndexOf(' '));
            var model = JsonConvert.DeserializeObject<PlanResultData>(jsonString);
            // With one selected plan, any result goes to the all-plans event. With several, a
            // one-plan result goes to the single-plan event and a larger result to the all-plans
            // event.
            if (PlanName.Count == 1)
            {
                EventAllPlanResultLoadComPletion?.Invoke(model.planDatas);
            }
            else
            {
                if (model.planDatas.Count == 1)
                {
                    EventPlanResultLoadComPletion?.Invoke(model.planDatas, null);
                }
                else
                {
                    EventAllPlanResultLoadComPletion?.Invoke(model.planDatas);
                }
            }

        }

        /// <summary>
        /// 接受广告列表
        /// </summary>
        /// <param name="data"></param>
        private void ReceiveSoftad(string data)
        {
            List<Softad> list = Json<List<Softad>>(data);
            if (EventSoftAdLoadComPlention != null)
                EventSoftAdLoadComPlention(list);
        }

        private void ReceiveGetCustomerServiceQQ(string data)
        {
            CustomerServiceQQ model = Json<CustomerServiceQQ>(data);
            EventCustomerServiceQQLoadComPlention?.Invoke(model);
        }

        private void ReceiveGetLotteryId(string data)
        {
            var list = Json<List<LotteryId>>(data);
            LotteryAndId = list;

            EventLotteryIdLoadComPletion?.Invoke(list);
        }

        protected void ReceiveGetPlanResult(PlanResultData data)
        {
            EventAllPlanResultLoadComPletion?.Invoke(data.planDatas);
        }

        private void ReceiveGetOnePlanResult(PlanResultData data)
        {
            EventPlanResultLoadComPletion?.Invoke(data.planDatas, null);
        }

        private void ReceiveHistoryPlay(string data)
        {
            historyPlays model = Json<historyPlays>(data);
            // Subscribers receive null when the parsed model is null.
            EventHistoryPlanLoadCompletion?.Invoke(model?.historyPlay);
        }

        virtual protected void ReceivePlanUpdatePush(string data)
        {

        }

        private void _server_eventQuitLogin()
        {
            evnetUserDueHandle?.Invoke();
        }

        /// <summary>
        /// 剩余时间计时器
        /// </summary>
        private System.TimeSpan _nextPlanLeftTime;
        private DateTime _nextPlan;
        private Timer timer;

        /// <summary>
        /// 计时器时间倒转﹐不是结束后再执行，而是每执行一秒时修改值，减少偏差
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Recomputes from the target on every tick instead of counting down one second at a
            // time, so missed ticks add no error. Example: draw at 12:05:00, local time 12:03:30,
            // local clock 10 s ahead of the server; 12:03:20 server time leaves 1:40.
            _nextPlanLeftTime = _nextPlan - (DateTime.Now - _ServerTimeAndLocalTimeDifference);
        }

        protected override void OverdueUserRecharge()
        {
            // Only for an expired user, asks again for the current draw and the history.
            if (UserExpiry)
            {
                _server.newPlay(lotteryId);
                _server.historyPlay(lotteryId);
                return;
            }
        }

        protected override void ConnetNewPlay()
        {
            _server.newPlay(lotteryId);
        }
    }
}
