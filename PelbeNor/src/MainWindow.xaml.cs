using PelbeNor.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelbeNor
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public static string _userName;
        public static bool tipNewPlay = false;

        DispatcherTimer timer1 = new DispatcherTimer();


        string message = "xuanwujihua";


        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainWindowViewModel(this);
            this.Loaded += MainWindow_Loaded;
        }
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {//添加窗口消息监听


            return IntPtr.Zero;
        }
        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                LeftTime.Text = "剩余时长" + App.PelbeNorApi.StrReTime;
            }
            catch { }
        }
        public MainWindow(string userName)
        {
            _userName = userName;
            InitializeComponent();
            DataContext = new MainWindowViewModel(this);
            this.Loaded += MainWindow_Loaded;
            App.PelbeNorApi.evnetUserDueHandle += ExitLogin;
        }
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Account.Text = "账号：" + _userName;

            officialQQ.Text = Tools.UserConfig.QQGroup[0];
            run.Text = Tools.UserConfig.IndexUrl;
            timer1.Interval = TimeSpan.FromSeconds(0.1);//每0.1秒刷新一次剩余时长
            timer1.Tick += new EventHandler(Timer1_Tick);//委托，要做的事情
            timer1.Start();

            var wih = new System.Windows.Interop.WindowInteropHelper(this);
            var _HwndSource = System.Windows.Interop.HwndSource.FromHwnd(wih.Handle);
            _HwndSource.AddHook(new System.Windows.Interop.HwndSourceHook(WndProc));//添加处理程序
        }
        private void ExitLogin()
        {
            this.Dispatcher.Invoke(() =>
            {
                Close();
                App.PelbeNorApi.discon();
                Environment.Exit(0);
            });
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            StarLink(Tools.UserConfig.IndexUrl);
        }
        static void StarLink(string link)
        {
            try
            {
                System.Diagnostics.Process.Start(link);
            }
            catch
            {
                try
                {
                    System.Diagnostics.Process.Start("iexplore.exe", link);
                }
                catch
                {
                    Clipboard.SetDataObject(link);
                    MessageBox.Show("打开异常！请手动使用浏览器打开，链接已复制到剪贴板！");
                }
            }
        }

        private void TipButton_Click(object sender, RoutedEventArgs e)
        {
            if (!tipNewPlay)
            {
                TipButton.Style = (Style)this.FindResource("TipButtonOpen");
                tipNewPlay = true;
            }
            else
            {
                TipButton.Style = (Style)this.FindResource("TipButtonClose");
                tipNewPlay = false;
            }

        }
    }
}
