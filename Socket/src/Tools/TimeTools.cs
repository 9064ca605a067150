using System;

namespace Socket.Tools
{
    public static class TimeTools
    {
        /// <summary>
        /// 开奖倒计时文字，开奖后(负数)显示为零
        /// </summary>
        public static string LotteryTime(TimeSpan left)
        {
            if (left < TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
            }
            return left.ToString(@"hh\:mm\:ss");
        }
    }
}
