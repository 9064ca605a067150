/*
 * The start window. It reads the server address from settings.json beside the program, creates
 * App.PelbeNorApi, checks the version (a newer one opens UpdateWindow), fills UserConfig from the
 * ads and customer-service replies, and opens the register and password windows. A successful
 * login opens MainWindow; a refused one is shown by the library through MsgBox.
 */
using Newtonsoft.Json.Linq;
using PelbeNor.API;
using PelbeNor.ChildWindow;
using PelbeNor.ViewModel;
using Socket.MsgHandler;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Tools;

namespace PelbeNor
{
    /// <summary>
    /// WindowLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WindowLogin : Window
    {
        private readonly WindowLoginViewModel viewModel = new WindowLoginViewModel();

        public WindowLogin()
        {
            InitializeComponent();
            DataContext = viewModel;
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            App.PelbeNorApi = new PelbeNorMsgHanler((string)settings["host"], (int)settings["port"], App.soft_id, new MsgBox());
            App.PelbeNorApi.EventVersionUpdata += data => ThreadHelper.ViewThreadExecute(() => new UpdateWindow(this, data).Show());
            App.PelbeNorApi.EventSoftAdLoadComPlention += ads => UserConfig.imgpath = ads;
            App.PelbeNorApi.EventCustomerServiceQQLoadComPlention += qq =>
            {
                UserConfig.QQGroup = qq.QQGroup;
                UserConfig.IndexUrl = qq.IndexUrl;
            };
            App.PelbeNorApi.eventLoginSuccess += () => ThreadHelper.ViewThreadExecute(OpenMainWindow);
            App.PelbeNorApi.VersionUpdata();
            App.PelbeNorApi.GetSoftAd();
            App.PelbeNorApi.GetCustomerServiceQQ();
        }

        private void OpenMainWindow()
        {
            new MainWindow(App.PelbeNorApi.UserName).Show();
            Close();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.UserName) || string.IsNullOrEmpty(Password.Password))
            {
                MessageBox.Show("请输入账号和密码!");
                return;
            }
            App.PelbeNorApi.Login(viewModel.UserName, Password.Password);
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            new WindowRegister().Show();
        }

        private void RetrievePassWord_Click(object sender, RoutedEventArgs e)
        {
            new RetrievePassWordWindow().Show();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
