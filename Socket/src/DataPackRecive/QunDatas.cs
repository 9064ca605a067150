/*
 * Group replies of the plan server.
 */
using System.Collections.Generic;

namespace Socket.DataPackRecive
{
    public class PostAdminQun
    {
        public QunAdmin admin;
        public QunStatistics statistics;
        public List<UserItem> user = new List<UserItem>();
    }

    /// <summary>
    /// 群主
    /// </summary>
    public class QunAdmin
    {
        public string id;
        public string username;
        public string over_time;
        public string on_line_time;
        public string sub_login_time;
    }

    public class QunStatistics
    {
        public string qun_quota;
        public string qun_quota_num;
        public string qun_adim;
        public string qun_adim_num;
        public string qun_batch;
        public string qun_batch_num;
        public string qun_notice;
    }

    /// <summary>
    /// 群成员
    /// </summary>
    public class UserItem
    {
        public string id;
        public string username;
        public string power;
        public string on_line_time;
        public string sub_expire_time;
        public string sub_login_time;
    }

    /// <summary>
    /// 可开通的群套餐
    /// </summary>
    public class FoundQunList
    {
        public string mealid;
        public string title;
        public string quota;

        public override string ToString()
        {
            return title;
        }
    }

    /// <summary>
    /// 积分历史记录
    /// </summary>
    public class selectScoreEx
    {
        public string username;
        public int score;
        public string time;
    }
}
