using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task LoginRefusesAWrongPasswordAndShowsAnExpiredAccount()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);
            var other = env.Api(box);
            other.Login("13800000000", "wrong");
            Assert.Equal("用户名或密码错误", box.Next());

            Assert.Equal("13800000000", api.UserName);
            Assert.True(api.UserExpiry);
            Assert.True(api.UserExpiryFor1Hours);
            Assert.True(api.UserExpiryFor2Hours);
            Assert.Equal("0天0小时0分", api.StrReTime);
        }

        [Fact]
        public async Task RemainingTimeFollowsTheExpiryTheServerSends()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.Paid(box, 90);
            api.UserLeftTime();
            await Env.Sync(api);

            Assert.False(api.UserExpiry);
            Assert.False(api.UserExpiryFor1Hours);
            Assert.True(api.UserExpiryFor2Hours);
            Assert.Equal("0天1小时29分", api.StrReTime);
        }

        [Fact]
        public async Task PasswordIsResetByPhoneAndChangedWithTheOldOne()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);

            api.sendVertifyCode("303", "13800000000");
            box.Next();
            string code;
            lock (env.Server)
            {
                code = env.Server.smsCodes["13800000000"];
            }
            var reset = new TaskCompletionSource<bool>();
            api.eventRetrievePassWordForPhone += ok => reset.TrySetResult(ok);
            api.FuncRetrievePassWordForPhone("13800000000", code, "pw1", "pw1", "303");
            Assert.True(await Env.Wait(reset));

            var results = new List<bool>();
            var changed = new TaskCompletionSource<bool>();
            api.eventChangePassWord += ok => { results.Add(ok); if (results.Count == 2) changed.TrySetResult(true); };
            api.ChangePasswork("wrong", "pw2", "pw2");
            api.ChangePasswork("pw1", "pw2", "pw2");
            await Env.Wait(changed);
            Assert.Equal(new[] { false, true }, results);

            var login = new TaskCompletionSource<bool>();
            var again = env.Api(box);
            again.eventLoginSuccess += () => login.TrySetResult(true);
            again.Login("13800000000", "pw2");
            await Env.Wait(login);
        }

        [Fact]
        public async Task RechargeAndWithdrawalAreRefusedAndTheAgentListsAreEmpty()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);
            bool recharged = false, withdrawn = false;
            api.eventRechargeSuccess += () => recharged = true;
            api.eventReceiveWithdrawal += () => withdrawn = true;

            api.rechargeCode("ABCD-1234");
            Assert.Equal("充值码无效或已使用", box.Next());
            api.Withdrawal("10", "1");
            Assert.Equal("可提现余额不足", box.Next());

            var links = new TaskCompletionSource<List<RechargeLinkList>>();
            var integral = new TaskCompletionSource<ReturnIntegral>();
            var records = new TaskCompletionSource<List<ReturnRecord>>();
            var withdrawals = new TaskCompletionSource<List<WithdrawalInfors>>();
            var subordinates = new TaskCompletionSource<List<SubordinateUser>>();
            api.eventBuyRechangeCode += l => links.TrySetResult(l);
            api.eventReceiveReturnIntegral += i => integral.TrySetResult(i);
            api.eventReceiveReturnRecord += r => records.TrySetResult(r);
            api.eventReceivewithdrawalInfors += w => withdrawals.TrySetResult(w);
            api.eventReceiveSubordinateUser += s => subordinates.TrySetResult(s);
            api.buyRechangeCode();
            api.GetReturnIntegral(api.token, api.UserName, "303");
            api.SubordinateUserReturnRecord();
            api.withdrawalInfors();
            api.GetSubordinateUser();

            Assert.Equal(10, (await Env.Wait(links)).Count);
            var account = await Env.Wait(integral);
            Assert.Equal("0", account.account);
            Assert.Equal("false", account.PayAli);
            Assert.Empty(await Env.Wait(records));
            Assert.Empty(await Env.Wait(withdrawals));
            Assert.Empty(await Env.Wait(subordinates));
            Assert.False(recharged);
            Assert.False(withdrawn);
            Assert.True(api.UserExpiry);
        }

        [Fact]
        public async Task UploadedQrCodeEnablesThatWithdrawalChannel()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var api = await env.LoggedIn(box);
            var uploads = new List<bool>();
            var integral = new TaskCompletionSource<ReturnIntegral>();
            api.eventUploadErWeiMa += ok => uploads.Add(ok);
            api.eventReceiveReturnIntegral += i => integral.TrySetResult(i);
            api.UploadErWeiMa("1", "not an image");
            Assert.Equal("请上传微信或支付宝收款码图片", box.Next());
            api.UploadErWeiMa("1", Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47 }));
            Assert.Equal("二维码上传成功", box.Next());
            api.GetReturnIntegral(api.token, api.UserName, "303");

            var account = await Env.Wait(integral);
            Assert.Equal(new[] { false, true }, uploads);
            Assert.Equal("true", account.PayWechat);
            Assert.Equal("false", account.PayAli);
            Assert.Equal("data:image;base64,iVBORw==", account.payWechatUrl);
        }

        [Fact]
        public async Task ASecondLoginSendsTheFirstSessionAway()
        {
            using var env = new Env();
            var box = new TestMsgBox();
            var first = await env.LoggedIn(box);
            var due = new TaskCompletionSource<bool>();
            first.evnetUserDueHandle += () => due.TrySetResult(true);

            var second = env.Api(box);
            second.Login("13800000000", env.Server.accounts[0].password);
            await Env.Wait(due);
            first.discon();
        }
    }
}
