/*
 * The account side of every handler: it owns the TCP link (_server) and the broker connection
 * (connRead), routes the account and service replies by title, and keeps the login state. The
 * login reply fills the user, the tokens, the broker settings and the server and expiry times;
 * then LoginSuccessful connects the broker and asks for the current draw. The remaining time is
 * always computed from the expiry time and the server time, so UserLeftTime only has to fetch
 * both again. Yes/no replies carry success and msg; msg replies are shown through _msgbox.
 */
using Newtonsoft.Json;
using Socket.DataPackRecive;
using Socket.Net;
using System;
using System.Collections.Generic;

namespace Socket.SocketBase
{
    /// <summary>
    /// 用户账号相关的消息处理基类
    /// </summary>
    public abstract class UserBaseMsgHandler
    {
        protected ServerRequests _server;
        protected MqttConn connRead;
        protected MqttInit init = new MqttInit();
        protected IMsgBox _msgbox;
        protected string _UserName;

        /// <summary>
        /// MQTT令牌，登录前为空
        /// </summary>
        protected string AliToken = "";

        /// <summary>
        /// 本地时间减服务端时间
        /// </summary>
        protected TimeSpan _ServerTimeAndLocalTimeDifference;

        /// <summary>
        /// 会员到期时间(服务端时间)
        /// </summary>
        private DateTime _expireTime;

        private readonly string softId;

        /// <summary>
        /// 会话令牌
        /// </summary>
        public string token;

        /// <summary>
        /// 推广码
        /// </summary>
        public string code;

        /// <summary>
        /// 服务端要求下线或账号到期
        /// </summary>
        public Action evnetUserDueHandle;

        public event Action eventLoginSuccess;
        public event Action<bool> eventChangePassWord;
        public event Action<bool> eventRetrievePassWordForPhone;
        public event Action eventRechargeSuccess;
        public event Action<List<RechargeLinkList>> eventBuyRechangeCode;
        public event Action<ReturnIntegral> eventReceiveReturnIntegral;
        public event Action<List<ReturnRecord>> eventReceiveReturnRecord;
        public event Action eventReceiveWithdrawal;
        public event Action<List<WithdrawalInfors>> eventReceivewithdrawalInfors;
        public event Action<List<SubordinateUser>> eventReceiveSubordinateUser;
        public event Action<bool> eventUploadErWeiMa;

        protected UserBaseMsgHandler(string uri, int prot, string softId, IMsgBox msgBox, string splitStr = "&sup;")
        {
            this.softId = softId;
            _msgbox = msgBox;
            init.host = uri;
            connRead = new MqttConn(init);
            _server = new ServerRequests(uri, prot, splitStr);
            _server.eventReceive += (title, data) => ReceiveAnalyticDataToView(data, title);
        }

        /// <summary>
        /// MQTT客户端ID
        /// </summary>
        public string ClientId
        {
            get { return init.clientId; }
        }

        private TimeSpan LeftTime
        {
            get { return _expireTime - (DateTime.Now - _ServerTimeAndLocalTimeDifference); }
        }

        /// <summary>
        /// 已到期
        /// </summary>
        public bool UserExpiry
        {
            get { return LeftTime <= TimeSpan.Zero; }
        }

        /// <summary>
        /// 剩余不足1小时
        /// </summary>
        public bool UserExpiryFor1Hours
        {
            get { return LeftTime < TimeSpan.FromHours(1); }
        }

        /// <summary>
        /// 剩余不足2小时
        /// </summary>
        public bool UserExpiryFor2Hours
        {
            get { return LeftTime < TimeSpan.FromHours(2); }
        }

        /// <summary>
        /// 剩余时长文字
        /// </summary>
        public string StrReTime
        {
            get
            {
                var left = UserExpiry ? TimeSpan.Zero : LeftTime;
                return left.Days + "天" + left.Hours + "小时" + left.Minutes + "分";
            }
        }

        protected T Json<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public virtual void ReceiveAnalyticDataToView(string data, string title)
        {
            switch (title)
            {
                case "login":
                    ReceiveLogin(data);
                    LoginSuccessful();
                    break;
                case "membertime":
                    ReceiveMembertime(data);
                    break;
                case "msg":
                    _msgbox.Show(Json<Result>(data).msg);
                    break;
                case "ChangePasswork":
                    eventChangePassWord?.Invoke(ShowResult(data).success);
                    break;
                case "RetrievePassWordForPhone":
                    eventRetrievePassWordForPhone?.Invoke(ShowResult(data).success);
                    break;
                case "rechargeCode":
                    ReceiveRechargeCode(data);
                    break;
                case "UploadErWeiMa":
                    eventUploadErWeiMa?.Invoke(ShowResult(data).success);
                    break;
                case "Withdrawal":
                    if (ShowResult(data).success)
                    {
                        eventReceiveWithdrawal?.Invoke();
                    }
                    break;
                case "buyRechangeCode":
                    eventBuyRechangeCode?.Invoke(Json<List<RechargeLinkList>>(data));
                    break;
                case "GetReturnIntegral":
                    eventReceiveReturnIntegral?.Invoke(Json<ReturnIntegral>(data));
                    break;
                case "SubordinateUserReturnRecord":
                    eventReceiveReturnRecord?.Invoke(Json<List<ReturnRecord>>(data));
                    break;
                case "withdrawalInfors":
                    eventReceivewithdrawalInfors?.Invoke(Json<List<WithdrawalInfors>>(data));
                    break;
                case "GetSubordinateUser":
                    eventReceiveSubordinateUser?.Invoke(Json<List<SubordinateUser>>(data));
                    break;
            }
        }

        private Result ShowResult(string data)
        {
            var result = Json<Result>(data);
            if (!string.IsNullOrEmpty(result.msg))
            {
                _msgbox.Show(result.msg);
            }
            return result;
        }

        private void ReadTime(UserTime time)
        {
            _ServerTimeAndLocalTimeDifference = DateTime.Now - time.server_time;
            _expireTime = time.expire_time;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public void Login(string userName, string password)
        {
            _server.login(userName, password, softId);
        }

        /// <summary>
        /// 手机号和验证码注册
        /// </summary>
        public void Register(string phone, string vertifyCode)
        {
            _server.register(softId, phone, vertifyCode);
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        public void sendVertifyCode(string softId, string phone)
        {
            _server.sendVertifyCode(softId, phone);
        }

        /// <summary>
        /// 手机找回密码
        /// </summary>
        public void FuncRetrievePassWordForPhone(string phone, string vertifyCode, string password, string rePassword, string softId)
        {
            _server.RetrievePassWordForPhone(phone, vertifyCode, password, rePassword, softId);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public void ChangePasswork(string oldPwd, string newPwd, string reNewPwd)
        {
            _server.ChangePasswork(oldPwd, newPwd, reNewPwd);
        }

        /// <summary>
        /// 充值码充值
        /// </summary>
        public void rechargeCode(string code)
        {
            _server.rechargeCode(code, "");
        }

        /// <summary>
        /// 购买充值码的链接
        /// </summary>
        public void buyRechangeCode()
        {
            _server.buyRechangeCode();
        }

        /// <summary>
        /// 推广返利账户
        /// </summary>
        public void GetReturnIntegral(string token, string userName, string softId)
        {
            _server.GetReturnIntegral(token, userName, softId);
        }

        /// <summary>
        /// 下级用户返利记录
        /// </summary>
        public void SubordinateUserReturnRecord()
        {
            _server.SubordinateUserReturnRecord();
        }

        /// <summary>
        /// 提现，type 1为微信，2为支付宝
        /// </summary>
        public void Withdrawal(string amount, string type)
        {
            _server.Withdrawal(amount, type);
        }

        /// <summary>
        /// 上传收款二维码，type 1为微信，2为支付宝，image为图片的base64
        /// </summary>
        public void UploadErWeiMa(string type, string image)
        {
            _server.UploadErWeiMa(type, image);
        }

        /// <summary>
        /// 提现记录
        /// </summary>
        public void withdrawalInfors()
        {
            _server.withdrawalInfors();
        }

        /// <summary>
        /// 下级用户
        /// </summary>
        public void GetSubordinateUser()
        {
            _server.GetSubordinateUser();
        }

        /// <summary>
        /// 重新获取剩余时间
        /// </summary>
        public void UserLeftTime()
        {
            _server.membertime();
        }

        /// <summary>
        /// 令牌过期后重新获取MQTT令牌
        /// </summary>
        protected void GetMQTTToken()
        {
            _server.GetMQTTToken();
        }

        protected virtual void ReceiveLogin(string data)
        {
            UserLogin model = Json<UserLogin>(data);
            _UserName = model.username;
            token = model.token;
            code = model.code;
            AliToken = model.aliToken;
            init.clientId = model.clientId;
            init.parentTopic = model.parentTopic;
            init.port = model.mqttPort;
            ReadTime(model);
        }

        /// <summary>
        /// 登录成功：连接MQTT并获取当期开奖
        /// </summary>
        protected virtual void LoginSuccessful()
        {
            connRead.Connect(AliToken, false);
            ConnetNewPlay();
            eventLoginSuccess?.Invoke();
        }

        protected virtual void ReceiveMembertime(string data)
        {
            ReadTime(Json<UserTime>(data));
        }

        private void ReceiveRechargeCode(string data)
        {
            var result = ShowResult(data);
            if (result.success)
            {
                // Runs while the old expiry still holds, so an expired user gets the draw again.
                OverdueUserRecharge();
                ReadTime(result);
                eventRechargeSuccess?.Invoke();
            }
        }

        /// <summary>
        /// 到期用户充值成功后
        /// </summary>
        protected abstract void OverdueUserRecharge();

        /// <summary>
        /// 连接后获取当期开奖
        /// </summary>
        protected abstract void ConnetNewPlay();
    }
}
