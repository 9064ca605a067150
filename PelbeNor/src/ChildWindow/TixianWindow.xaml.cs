/*
 * Withdrawal form. On load it shows the cached commission balance from PageDaiLiZhongXin.account
 * and subscribes to the withdrawal-finished and balance events. Confirm_Click runs its checks in a
 * fixed order, submits the withdrawal and disables Confirm. When the finished event arrives, the
 * window asks for a fresh balance, shows a message and enables Confirm again. The balance event
 * updates the cached account and both text fields. Both handlers are detached on Closed.
 */
using PelbeNor.API;
using PelbeNor.View;
using Forms=System.Windows.Forms;
using Socket.DataPackRecive;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// 提现窗口
    /// </summary>
    public partial class TixianWindow : Window
    {
        public TixianWindow()
        {
            InitializeComponent();
            Loaded += TixianWindow_Loaded;
            Closed += TixianWindow_Closed;
        }

        private void TixianWindow_Closed(object sender, System.EventArgs e)
        {
            App.PelbeNorApi.eventReceiveWithdrawal -= PelbeNorApi_eventReceiveWithdrawal;
            App.PelbeNorApi.eventReceiveReturnIntegral -= PelbeNorApi_eventReceiveReturnIntegral;
        }

        private void TixianWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.eventReceiveWithdrawal += PelbeNorApi_eventReceiveWithdrawal;
            App.PelbeNorApi.eventReceiveReturnIntegral += PelbeNorApi_eventReceiveReturnIntegral;
            // The balance and the maximum withdrawable amount always show the same value, and
            // Confirm_Click parses YongJin as the balance.
            YongJin.Text = PageDaiLiZhongXin.account;
            TiXianMax.Text = PageDaiLiZhongXin.account;
           
        }

        private void PelbeNorApi_eventReceiveReturnIntegral(ReturnIntegral obj)
        {
            // Storing the new value in the static field lets the next open of this window start
            // from the current balance.
            PageDaiLiZhongXin.account = obj.account;
            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                YongJin.Text = obj.account;
                TiXianMax.Text = obj.account;
            }
            );
        }

        private void PelbeNorApi_eventReceiveWithdrawal()
        {
            // After a finished withdrawal the balance is requested again, so the fields can show
            // the reduced amount once the balance handler runs.
            App.PelbeNorApi.GetReturnIntegral(App.PelbeNorApi.token, MainWindow._userName, App.soft_id);
            MsgBox msgBox = new MsgBox();
            msgBox.Show("提现完成");
            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                // Enables Confirm again, which was disabled right after submission, so one request
                // is out at a time.
                Confirm.IsEnabled = true;
            }
            );
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order: real name bound, a payment method chosen, amount
            // parses, amount not above balance, amount at least 100, and a QR code present for the
            // chosen method.
            if (PageDaiLiZhongXin.realName == null)
            {
                MessageBox.Show("您还未绑定真实姓名，请先绑定真实姓名再使用此功能");
                return;
            }
            else if (WeChat.IsChecked == false && AliPay.IsChecked == false)
            {
                MessageBox.Show("请选择提现方式，微信或支付宝");
                return;
            }
            else
            {
                //获取提现金额
                string amount = this.Amount.Text;
                float amountfloat;
                // Parsing uses the current culture, and input such as "abc" or an empty box stops
                // here.
                if (!float.TryParse(amount, out amountfloat))
                {
                    MessageBox.Show("请输入正确的提现金额！");
                    return;
                }
                //获取余额
                float _amount = float.Parse(this.YongJin.Text);
                //判断，余额不足不允许提现
                if (amountfloat > _amount)
                {
                    // Catches amounts above the balance, such as 150 against 120. The 100 minimum
                    // is checked only after this, so 80 against 500 passes here and is rejected
                    // next, with the box cleared.
                    MessageBox.Show("提现金额大于余额，请重新输入！");
                    return;
                }
                else if (amountfloat < 100)
                {
                    Amount.Clear();
                    MessageBox.Show("最低提现100元！");
                    return;
                }
                else
                {
                    //提交提现
                    if (WeChat.IsChecked == true)
                    {
                        // If WeChat is not checked, Alipay must be, because the case with neither
                        // checked returned earlier; so topUpType2 is used in the else branch.
                        if (PageDaiLiZhongXin.topUpType1 == null)
                        {
                            MessageBox.Show("您还未上传收款二维码，请先上传二维码！");
                            return;
                        }
                        //提交微信提现
                        App.PelbeNorApi.Withdrawal(amount, PageDaiLiZhongXin.topUpType1);
                    }
                    else
                    {
                        if (PageDaiLiZhongXin.topUpType2 == null)
                        {
                            MessageBox.Show("您还未上传收款二维码，请先上传二维码！");
                            return;
                        }
                        //提交支付宝提现
                        App.PelbeNorApi.Withdrawal(amount, PageDaiLiZhongXin.topUpType2);
                    }
                    PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
                    {
                        // Stays disabled until PelbeNorApi_eventReceiveWithdrawal enables it
                        // again.
                        Confirm.IsEnabled = false;
                    }
                    );
                }
            }
        }

        private void WeChat_Click(object sender, RoutedEventArgs e)
        {
            // The two checkboxes are made mutually exclusive by hand. Both may still be left
            // unchecked, which Confirm_Click rejects.
            if (AliPay.IsChecked == true)
                AliPay.IsChecked = false;
        }

        private void AliPay_Click(object sender, RoutedEventArgs e)
        {
            if (WeChat.IsChecked == true)
                WeChat.IsChecked = false;
        }
    }
}
