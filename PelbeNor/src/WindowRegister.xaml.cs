using PelbeNor.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelbeNor
{
    /// <summary>
    /// WindowRegister.xaml 的交互逻辑
    /// </summary>
    public partial class WindowRegister : Window
    {
        public WindowRegister()
        {
            InitializeComponent();
            DataContext = new WindowRegisterViewModel(this);
            this.Loaded += WindowRegister_Loaded;
        }

        DispatcherTimer timer = new DispatcherTimer();
        private static int countTime; 
        private void WindowRegister_Loaded(object sender, RoutedEventArgs e)
        {
            timer.Interval = new TimeSpan(1 * TimeSpan.TicksPerSecond);//这里设置每1秒循环一次，如果你想设置更短间隔的时间，那就把1换成比1小的数字，如果你想设置更长间隔的时间，那就把1换成比1大的数字。
            timer.Tick += new EventHandler(Timer_Tick);//委托，要做的事情
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            countTime--;
            string content = "重发：" + countTime;
            SendYZM.Content = content;
            if (countTime==0)
            {
                SendYZM.IsEnabled = true;
                SendYZM.Content = "发送验证码";
                timer.IsEnabled = false;
            }
        }
        private void SendYZM_Click(object sender, RoutedEventArgs e)
        {
            SendYZM.IsEnabled = false;
            countTime = 60;
            string content = "重发：" + countTime;
            SendYZM.Content = content;
            timer.IsEnabled = true;
            App.PelbeNorApi.sendVertifyCode(App.soft_id, phoneNumber.Text);
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("用户协议\n" + "任何人访问、浏览“玄武计划”网站，即承认已阅读、理解并同意受本使用条款约束，并遵守所有适用的法律和法规。若您不同意遵从本使用条款，请勿访问“玄武计划”网站。“玄武计划”网站有权随时更新本使用条款，您将受到更新后的使用条款的约束，因此您应经常了解本网站的使用条款。\n" +
                "\n" +
                "  一、版权归属\n" +
                "\n" +
                "本网站提供的任何内容（包括但不限于数据、文字、图表、图象、声音、录像、软件等）的版权均属于网站或相关权利人。未经“玄武计划”网站或相关权利人事先的书面许可，您不得以任何方式擅自复制、再造、传播、出版、转帖、改编或陈列本网站的内容。同时，未经“玄武计划”网站书面许可，对于本网站上的任何内容，任何人不得在非“玄武计划”网站所属的服务器上做镜像。任何未经授权使用本网站的行为都将违反《中华人民共和国著作权法》和其它法律法规以及有关国际公约的规定。\n" +
                "\n" +
                "    二、不担保声明\n" +
                "\n" +
                "     （1）“玄武计划”网站不能保证本网站上任何内容的正确性、及时性、完整性和可靠性以及使用这些内容得出的结果。“玄武计划”网站以及其员工、代理以及其他任何代表（以下简称“相关人”）对于本网站内容的任何错误、不准确和遗漏以及使用本网站内容得出的结果都将不承担任何责任。“玄武计划”网站及相关人不能保证您任何时候均可进入、浏览和使用本网站，对本网站和其内容的不能使用和使用错误不承担任何责任。\n" +
                "    （2）本网站上所有计划软件属于对计划的分析辅助工具，本款软件提供的数据仅作参考，不作为保证软件用户正确的依据、承诺。\n" +
                "\n" +
                "  三、免责声明\n" +
                "\n" +
                "任何情况下，“玄武计划”网站及相关人对于进入或使用本网站引起的任何依赖本网站内容而作出的决定或采取的行动不承担任何责任，对进入或使用本网站软件产品而产生的任何直接的、间接的、惩罚性的损失或其他任何形式的损失包括但不限于业务中断、数据丢失或利润损失不承担任何责任，即使“玄武计划”网站被明确告知可能会发生上述损失。玄武计划网站以及相关人对于第三人采用非法手段进入本网站取得有关密码、资料和内容而造成的任何损害或损失不承担任何责任。"
                );
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
