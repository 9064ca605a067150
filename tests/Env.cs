/*
 * Test helpers: the stand-in server started in-process on free loopback ports, handlers built the
 * way the app builds them, and waiting on their events.
 */
using Socket.MsgHandler;
using Socket.SocketBase;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class TestMsgBox : IMsgBox
    {
        public BlockingCollection<string> Messages = new BlockingCollection<string>();

        public void Show(string message) => Messages.Add(message);

        public string Next()
        {
            Assert.True(Messages.TryTake(out var message, 10000), "no message shown");
            return message;
        }
    }

    public sealed class Env : IDisposable
    {
        public readonly global::PlanServer.PlanServer Server;
        public readonly int Port;

        public Env(int drawSeconds = 0)
        {
            Port = FreePort();
            Server = new global::PlanServer.PlanServer(Port, FreePort(), drawSeconds);
            Server.Start();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static async Task<T> Wait<T>(TaskCompletionSource<T> done)
        {
            var result = await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // Leaves the handler's reader thread, which set the result, free to read on.
            await Task.Yield();
            return result;
        }

        /// <summary>
        /// Waits for the reply to one more request: replies come in order, so every earlier one
        /// has been handled.
        /// </summary>
        public static async Task Sync(HaoYunLaiMsgHandler api)
        {
            var done = new TaskCompletionSource<bool>();
            Action<System.Collections.Generic.List<Socket.DataPackRecive.LotteryId>> handler = _ => done.TrySetResult(true);
            api.EventLotteryIdLoadComPletion += handler;
            api.GetLotteryId();
            await Wait(done);
            api.EventLotteryIdLoadComPletion -= handler;
        }

        public PelbeNorMsgHanler Api(TestMsgBox box, string softId = "303")
        {
            return new PelbeNorMsgHanler("127.0.0.1", Port, softId, box);
        }

        /// <summary>
        /// Registers the phone with the SMS code the server keeps, then logs in with it.
        /// </summary>
        public async Task<T> LoggedIn<T>(T api, TestMsgBox box, string phone) where T : UserBaseMsgHandler
        {
            api.sendVertifyCode("303", phone);
            Assert.Equal("验证码已发送", box.Next());
            string code;
            lock (Server)
            {
                code = Server.smsCodes[phone];
            }
            api.Register(phone, code);
            Assert.StartsWith("注册成功", box.Next());
            var done = new TaskCompletionSource<bool>();
            api.eventLoginSuccess += () => done.TrySetResult(true);
            api.Login(phone, code);
            await Wait(done);
            return api;
        }

        public async Task<PelbeNorMsgHanler> LoggedIn(TestMsgBox box, string phone = "13800000000")
        {
            return await LoggedIn(Api(box), box, phone);
        }

        /// <summary>
        /// Logs in and gives the account paid time, which exists only through test code.
        /// </summary>
        public async Task<PelbeNorMsgHanler> Paid(TestMsgBox box, int minutes = 60)
        {
            var api = await LoggedIn(box);
            lock (Server)
            {
                Server.accounts[0].expire = DateTime.Now.AddMinutes(minutes);
            }
            return api;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
