/*
 * Resets an account password by phone in a borderless, draggable window. The user requests an SMS
 * code, which starts a 60-second resend countdown driven by a one-second timer. Confirming sends
 * the phone, code and both passwords to App.PelbeNorApi. The window closes only when the API's
 * result event reports success.
 */
using PelbeNor.API;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// RetrievePassWordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RetrievePassWordWindow : Window
    {
        /// <summary>
        /// Seconds left before the code can be resent. It is static, so every instance of this
        /// window shares one countdown value.
        /// </summary>
        static int countTime = 0;

        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        public RetrievePassWordWindow()
        {
            InitializeComponent();
            this.Loaded += RetrievePassWordWindow_Loaded;
            App.PelbeNorApi.eventRetrievePassWordForPhone += PelbeNorApi_eventRetrievePassWordForPhone;
            this.Closed += (s, e) => App.PelbeNorApi.eventRetrievePassWordForPhone -= PelbeNorApi_eventRetrievePassWordForPhone;
        }

        /// <summary>
        /// The one-second interval and the Tick handler are set up here, so the countdown only
        /// works after the window has loaded.
        /// </summary>
        void RetrievePassWordWindow_Loaded(object sender, RoutedEventArgs e)
        {
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Runs when the API reports the reset result. On false nothing happens and the window
        /// stays open.
        /// </summary>
        void PelbeNorApi_eventRetrievePassWordForPhone(bool obj)
        {
            if (obj)
            {
                System.Windows.Forms.MessageBox.Show("修改成功", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                // The close goes through the window's Dispatcher so that it runs on the UI thread
                // even if the event was raised from another thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.Close();
                }));
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Only the passwords and the code must be non-empty here. The two passwords are not
            // compared locally; both go to the API with App.soft_id.
            if (Password.Password == "" || RePassword.Password == "" || VertifyCode.Text == "")
            {
                MessageBox.Show("请完善所有信息!");
                return;
            }
            App.PelbeNorApi.FuncRetrievePassWordForPhone(Phone.Text, VertifyCode.Text, Password.Password, RePassword.Password, App.soft_id);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void SendVertifyCode_Click(object sender, RoutedEventArgs e)
        {
            string phoneNum = Phone.Text;
            if (phoneNum == null)
            {
                MessageBox.Show("请输入电话号码!");
                return;
            }
            // Only the length is checked: exactly 11 characters passes, and the content is not
            // validated.
            if (phoneNum.Length != 11)
            {
                MessageBox.Show("请输入正确的电话号码!");
                return;
            }
            // The button is disabled and the countdown is started only once the phone number has
            // passed the checks.
            sendVertifyCode.IsEnabled = false;
            countTime = 60;
            string time = "重发：" + countTime.ToString();
            sendVertifyCode.Content = time;
            timer.IsEnabled = true;
            App.PelbeNorApi.sendVertifyCode(App.soft_id, phoneNum);
        }

        private void Timer_Tick(Object sender, EventArgs e)
        {
            countTime--;
            string time = "重发：" + countTime.ToString();
            sendVertifyCode.Content = time;
            // Starting from 60, the 60th tick reaches 0, which re-enables the button, restores its
            // text and stops the timer.
            if (countTime == 0)
            {
                sendVertifyCode.IsEnabled = true;
                sendVertifyCode.Content = "发送验证码";
                timer.IsEnabled = false;
            }
        }
    }
}
