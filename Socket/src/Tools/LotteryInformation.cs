using Socket.DataPackRecive;
using System.Collections.Generic;

namespace Socket.Tools
{
    /// <summary>
    /// 一个推送到群的彩种及其方案
    /// </summary>
    public class LotteryInformation
    {
        public string LotteryId;
        public string Phasecount;
        public string Planer;
        public List<string> Planname = new List<string>();
    }

    /// <summary>
    /// 推送彩种的最新开奖
    /// </summary>
    public class nextplanWithID
    {
        public nextPlan plan;
        public string lotteryID;
        public bool hasManualUpdate;
    }
}
