using System.Collections.Generic;

namespace PelbeNor.Model
{
    /// <summary>
    /// 保存的设置：收藏的计划
    /// </summary>
    public class Config
    {
        public List<CollectedPlan> cPlans { get; set; } = new List<CollectedPlan>();
    }

    /// <summary>
    /// 收藏的计划，planName为"期数-计划员-玩法"
    /// </summary>
    public class CollectedPlan
    {
        public int num { get; set; }
        public string lotteryName { get; set; }
        public string planName { get; set; }
        public string updateTime { get; set; }
    }
}
