/*
 * Part of the stand-in plan server (see PlanServer.cs): accounts and groups, kept in memory. No
 * account ever gets paid time: its expiry is the moment it was made, and a group member's expiry
 * is capped by its owner's.
 */
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlanServer
{
    public class Account
    {
        public string id;
        public string username;
        public string password;
        public string code;
        public DateTime regTime;
        public DateTime expire;
        public DateTime lastLogin;
        public int score;
        /// <summary>
        /// The group this account owns, or null.
        /// </summary>
        public Qun qun;
        /// <summary>
        /// The owner of the group this account belongs to, or null.
        /// </summary>
        public Account owner;
        public string power = "0";
        public string erWeiMaWechat, erWeiMaAli;

        public UserItem Item()
        {
            return new UserItem { id = id, username = username, power = power, on_line_time = lastLogin.ToString("yyyy-MM-dd HH:mm"), sub_expire_time = expire.ToString("yyyy-MM-dd HH:mm"), sub_login_time = lastLogin.ToString("yyyy-MM-dd HH:mm") };
        }
    }

    public class Qun
    {
        public int quota;
        public string notice = "";
        public List<Account> members = new List<Account>();

        public PostAdminQun View(Account owner, int pushed)
        {
            var admin = owner.Item();
            return new PostAdminQun
            {
                admin = new QunAdmin { id = admin.id, username = admin.username, over_time = admin.sub_expire_time, on_line_time = admin.on_line_time, sub_login_time = admin.sub_login_time },
                statistics = new QunStatistics
                {
                    qun_quota = quota.ToString(),
                    qun_quota_num = members.Count.ToString(),
                    qun_adim = (quota / 10).ToString(),
                    qun_adim_num = members.Count(m => (int.Parse(m.power) & 1) == 1).ToString(),
                    qun_batch = (quota / 10).ToString(),
                    qun_batch_num = pushed.ToString(),
                    qun_notice = notice
                },
                user = members.Select(m => m.Item()).ToList()
            };
        }
    }
}
