/*
 * Software, account and service replies of the plan server.
 */
using System;
using System.Collections.Generic;

namespace Socket.DataPackRecive
{
    public class VersionNew
    {
        public double ver;
        public string url;
        public string update_exp;
    }

    public class Softad
    {
        public string imgpath;
        public string url;
    }

    public class CustomerServiceQQ
    {
        public List<string> QQGroup = new List<string>();
        public string IndexUrl;
    }

    public class HomePageData
    {
        public string PromotionNotes;
        public List<NoticeItem> Notice = new List<NoticeItem>();
        public string Disclaimer;
        public string qunNotice;
    }

    public class NoticeItem
    {
        public string notice;

        public override string ToString()
        {
            return notice;
        }
    }

    /// <summary>
    /// 服务端时间和会员到期时间
    /// </summary>
    public class UserTime
    {
        public DateTime server_time;
        public DateTime expire_time;
    }

    /// <summary>
    /// 登录返回
    /// </summary>
    public class UserLogin : UserTime
    {
        public string username;
        public string token;
        public string code;
        public string aliToken;
        public string clientId;
        public string parentTopic;
        public int mqttPort;
    }

    public class Login301 : UserLogin
    {
        public List<Power> powerList = new List<Power>();
        public int? power;
        public bool qun;
    }

    public class Membertime : UserTime
    {
        public int score;
    }

    public class Power
    {
        public int id;
        public string name;
    }

    /// <summary>
    /// 是否成功的返回
    /// </summary>
    public class Result : UserTime
    {
        public bool success;
        public string msg;
    }

    public class RechargeLinkList
    {
        public string title;
        public string url;
    }

    /// <summary>
    /// 推广返利账户
    /// </summary>
    public class ReturnIntegral
    {
        public string account;
        public string RealName;
        public string payAliUrl;
        public string payWechatUrl;
        public bool PlayLock;
        public string PayAli;
        public string PayWechat;
    }

    public class ReturnRecord
    {
        public string UserName;
        public string Amount;
        public string CreatTime;

        public override string ToString()
        {
            return UserName + "  " + Amount + "  " + CreatTime;
        }
    }

    public class WithdrawalInfors
    {
        public string Amount;
        public string OrderType;
        public string CreateTime;
        public string OrderState;
        public string runChange;
    }

    public class SubordinateUser
    {
        public string username;
        public string reg_time;

        public override string ToString()
        {
            return username + "  " + reg_time;
        }
    }
}
