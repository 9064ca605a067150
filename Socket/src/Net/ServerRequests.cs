/*
 * The TCP link to the plan server. Every message, both ways, is "<title> <json>" followed by the
 * split string; a request's title is the name of the method that sends it. The link connects on
 * the first request. A reader thread joins the bytes it reads, cuts them into frames at the split
 * string, splits each frame at its first space and raises eventReceive(title, data); the title
 * quitLogin raises eventQuitLogin instead. A failed connect is reported as a msg frame.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Socket.Net
{
    public class ServerRequests
    {
        private readonly string uri;
        private readonly int prot;
        private readonly string splitStr;
        private TcpClient tcp;
        private NetworkStream stream;

        /// <summary>
        /// 收到服务端消息(标题, 数据)
        /// </summary>
        public event Action<string, string> eventReceive;

        /// <summary>
        /// 服务端要求下线
        /// </summary>
        public event Action eventQuitLogin;

        public ServerRequests(string uri, int prot, string splitStr)
        {
            this.uri = uri;
            this.prot = prot;
            this.splitStr = splitStr;
        }

        /// <summary>
        /// 发送请求：标题 + 空格 + JSON + 分隔符
        /// </summary>
        public void Send(string title, object data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(title + " " + JsonConvert.SerializeObject(data ?? new { }) + splitStr);
            lock (this)
            {
                try
                {
                    if (tcp == null || !tcp.Connected)
                    {
                        tcp = new TcpClient(uri, prot);
                        stream = tcp.GetStream();
                        new Thread(Read) { IsBackground = true }.Start(stream);
                    }
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception)
                {
                    tcp = null;
                    eventReceive?.Invoke("msg", JsonConvert.SerializeObject(new { msg = "无法连接服务器" }));
                }
            }
        }

        private void Read(object state)
        {
            try
            {
                ReadFrames((NetworkStream)state, splitStr, Dispatch);
            }
            catch (Exception)
            {
                // The link was closed; the next request connects again.
            }
        }

        /// <summary>
        /// 读到连接关闭为止：按分隔符切帧，在第一个空格处分开标题和数据
        /// </summary>
        public static void ReadFrames(Stream stream, string splitStr, Action<string, string> frame)
        {
            var decoder = Encoding.UTF8.GetDecoder();
            var buffer = new byte[8192];
            var chars = new char[8192];
            var text = new StringBuilder();
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                text.Append(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0));
                var all = text.ToString();
                int start = 0, end;
                while ((end = all.IndexOf(splitStr, start, StringComparison.Ordinal)) >= 0)
                {
                    int space = all.IndexOf(' ', start, end - start);
                    frame(all.Substring(start, (space < 0 ? end : space) - start), space < 0 ? "" : all.Substring(space + 1, end - space - 1));
                    start = end + splitStr.Length;
                }
                text.Remove(0, start);
            }
        }

        private void Dispatch(string title, string data)
        {
            try
            {
                if (title == "quitLogin")
                {
                    eventQuitLogin?.Invoke();
                    return;
                }
                eventReceive?.Invoke(title, data);
            }
            catch (Exception)
            {
                // A reply that fails to parse or a failing handler does not end the link.
            }
        }

        public void login(string username, string password, string softId) => Send("login", new { username, password, softId });
        public void register(string softId, string phone, string code) => Send("register", new { softId, phone, code });
        public void sendVertifyCode(string softId, string phone) => Send("sendVertifyCode", new { softId, phone });
        public void RetrievePassWordForPhone(string phone, string code, string password, string rePassword, string softId) => Send("RetrievePassWordForPhone", new { phone, code, password, rePassword, softId });
        public void ChangePasswork(string oldPassword, string newPassword, string reNewPassword) => Send("ChangePasswork", new { oldPassword, newPassword, reNewPassword });
        public void GetMQTTToken() => Send("GetMQTTToken", null);
        public void membertime() => Send("membertime", null);
        public void rechargeCode(string text, string QQ) => Send("rechargeCode", new { text, QQ });
        public void buyRechangeCode() => Send("buyRechangeCode", null);
        public void GetReturnIntegral(string token, string userName, string softId) => Send("GetReturnIntegral", new { token, userName, softId });
        public void SubordinateUserReturnRecord() => Send("SubordinateUserReturnRecord", null);
        public void Withdrawal(string amount, string type) => Send("Withdrawal", new { amount, type });
        public void UploadErWeiMa(string type, string image) => Send("UploadErWeiMa", new { type, image });
        public void withdrawalInfors() => Send("withdrawalInfors", null);
        public void GetSubordinateUser() => Send("GetSubordinateUser", null);
        public void version() => Send("version", null);
        public void GetLotteryId() => Send("GetLotteryId", null);
        public void softad() => Send("softad", null);
        public void GetCustomerServiceQQ() => Send("GetCustomerServiceQQ", null);
        public void getPlanner() => Send("getPlanner", null);
        public void getPlanners() => Send("getPlanners", null);
        public void newPlay(string lid) => Send("newPlay", new { lid });
        public void historyPlay(string lid) => Send("historyPlay", new { lid });
        public void getPlanInfoMQTT(string phasecount, string planer, string planname, string lid, string clientId, bool allDay) => Send("getPlanInfoMQTT", new { phasecount, planer, planname, lid, clientId, allDay });
        public void GetKLineDatas(int lid) => Send("GetKLineDatas", new { lid });
        public void GetOmissionAnalysis(string lid, string planner, string phaseNum) => Send("GetOmissionAnalysis", new { lid, planner, phaseNum });
        public void GetPopularityData() => Send("GetPopularityData", null);
        public void GetHomePageData() => Send("GetHomePageData", null);
        public void PostAdminQun() => Send("PostAdminQun", null);
        public void foundQunList() => Send("foundQunList", null);
        public void batchDelete(string user_id) => Send("batchDelete", new { user_id });
        public void managementOnline(string user_id, string flag) => Send("managementOnline", new { user_id, flag });
        public void exchangeQun(string mealid) => Send("exchangeQun", new { mealid });
        public void newReg(string regUsername, string password, string repassword, string expire_time, string power) => Send("newReg", new { regUsername, password, repassword, expire_time, power });
        public void updateProclamation(string notice) => Send("updateProclamation", new { notice });
        public void editPermissions(string user_id, string power, string time) => Send("editPermissions", new { user_id, power, time });
        public void SelectScoreEx() => Send("SelectScoreEx", null);
        public void addLidListToQQPush(List<int> lids) => Send("addLidListToQQPush", new { lids });
    }
}
