using Socket.Tools;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void FramesAreJoinedAcrossReadsAndAFailedConnectIsShown()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var box = new TestMsgBox();
            var api = new Socket.MsgHandler.PelbeNorMsgHanler("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "303", box);
            api.GetLotteryId();
            using var peer = listener.AcceptTcpClient();
            peer.NoDelay = true;
            var stream = peer.GetStream();
            foreach (var b in Encoding.UTF8.GetBytes("msg {\"msg\":\"第一条\"}&sup;msg {\"msg\":\"第 二 条\"}&sup;"))
            {
                stream.WriteByte(b);
                Thread.Sleep(2);
            }
            Assert.Equal("第一条", box.Next());
            Assert.Equal("第 二 条", box.Next());
            listener.Stop();

            var nobody = new Socket.MsgHandler.PelbeNorMsgHanler("127.0.0.1", Env.FreePort(), "303", box);
            nobody.VersionUpdata();
            Assert.Equal("无法连接服务器", box.Next());
        }

        [Fact]
        public void CountdownShowsZeroOnceTheDrawIsDue()
        {
            Assert.Equal("00:00:00", TimeTools.LotteryTime(TimeSpan.FromSeconds(-5)));
            Assert.Equal("01:02:03", TimeTools.LotteryTime(new TimeSpan(1, 2, 3)));
        }
    }
}
