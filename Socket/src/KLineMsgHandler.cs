/*
 * Adds K-line chart data to the PelbeNor handler. GetKLineDatas requests the data for the selected
 * lottery, and the KLineDatas reply is parsed and raised through eventReceiveHistoryPlay; all
 * other titles pass to the base.
 */
using Socket.DataPackRecive;
using Socket.SocketBase;
using System;

namespace Socket.MsgHandler
{
    /// <summary>
    /// K线图：不绑定玄武验证
    /// </summary>
    public class KLineMsgHandler : PelbeNorMsgHanler
    {
        public KLineMsgHandler(string uri, int prot, string softId, IMsgBox msgBox, string splitStr = "&sup;") : base(uri, prot, softId, msgBox, splitStr) { }

        /// <summary>
        /// 获得新方案时K线项目数据
        /// </summary>
        public event Action<historyPlays> eventReceiveHistoryPlay;



        public override void ReceiveAnalyticDataToView(string data, string title)
        {
            if (title == "KLineDatas")
            {
                ReceiveHistoryPlays(data);
                return;
            }
            base.ReceiveAnalyticDataToView(data, title);
        }

        /// <summary>
        /// 获得最新的方案数据
        /// </summary>
        public void GetKLineDatas()
        {
            // lotteryId must hold a numeric id, because int.Parse throws on null or non-numeric
            // text.
            _server.GetKLineDatas(int.Parse(lotteryId));
        }

        private void ReceiveHistoryPlays(string data)
        {
            historyPlays model = Json<historyPlays>(data);
            eventReceiveHistoryPlay?.Invoke(model);
        }
    }
}
