/*
 * Lottery, draw and plan replies of the plan server.
 */
using System;
using System.Collections.Generic;

namespace Socket.DataPackRecive
{
    public class LotteryId
    {
        public string Lottery_id;
        public string Lottery_name;
    }

    /// <summary>
    /// 一个彩种的计划员和玩法
    /// </summary>
    public class lotteryAndPlannerData
    {
        public string lotteryId;
        public PlannerAndPlan lotteryData;
    }

    public class PlannerAndPlan
    {
        public List<string> planer = new List<string>();
        public List<Plan> planname = new List<Plan>();
    }

    /// <summary>
    /// 一组玩法(标题 + 玩法名)
    /// </summary>
    public class Plan
    {
        public string title;
        public List<string> content = new List<string>();
    }

    /// <summary>
    /// 当期开奖和下期时间
    /// </summary>
    public class nextPlan
    {
        public string num;
        public string number;
        public DateTime next_time;
    }

    public class historyPlay
    {
        public string num;
        public string number;
    }

    public class historyPlays
    {
        public List<historyPlay> historyPlay = new List<historyPlay>();
    }

    /// <summary>
    /// 一个玩法的计划：下一期的预测和最近几期的结果
    /// </summary>
    public class PlanResult
    {
        public string planname;
        public string num;
        public string plan;
        public List<PlanRow> rows = new List<PlanRow>();
    }

    /// <summary>
    /// 计划的一期：期号、预测、开奖号码、是否中
    /// </summary>
    public class PlanRow
    {
        public string num;
        public string plan;
        public string number;
        public bool win;
    }

    public class PlanResultData
    {
        public string lid;
        public string planer;
        public List<PlanResult> planDatas = new List<PlanResult>();
    }

    /// <summary>
    /// 群推送的计划结果
    /// </summary>
    public class PlanResultDataQun : PlanResultData
    {
    }

    /// <summary>
    /// 遗漏分析
    /// </summary>
    public class Omission
    {
        public string planName;
        public string cycle;
        public string winProbability;
        public string win;
        public string maxWin;
        public string fail;
        public string maxFail;
        public string updateTime;
    }

    /// <summary>
    /// 热度排名
    /// </summary>
    public class popularity
    {
        public int LotteryId;
        public string Planner;
        public string Planname;
        public int PhaseCount;
        public int Popularity;
    }
}
