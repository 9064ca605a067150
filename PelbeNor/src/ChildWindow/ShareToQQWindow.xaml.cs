/*
 * Pushes the plan page's current lottery, planner, period count and checked plans to QQ chat
 * windows. Start hands them to the library as one LotteryInformation; every eventQQGroupPush then
 * becomes one message (issue, drawn numbers, plan text) pasted into each named window: QQ is a
 * host program, so the window is brought forward and the text goes through the clipboard and
 * SendKeys. Closing only hides the window, because the page keeps and shows it again.
 */
using PelbeNor.API;
using PelbeNor.Model;
using PelbeNor.View;
using Socket.DataPackRecive;
using Socket.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace PelbeNor.ChildWindow
{
    public partial class ShareToQQWindow : Window
    {
        private static ShareToQQWindow instance;
        private readonly PageQuanBuJiHua page;
        private List<string> windowNames = new List<string>();

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        private ShareToQQWindow(PageQuanBuJiHua page)
        {
            InitializeComponent();
            this.page = page;
            App.PelbeNorApi.eventQQGroupPush += PelbeNorApi_eventQQGroupPush;
            Closing += (s, e) =>
            {
                e.Cancel = true;
                Hide();
            };
        }

        public static ShareToQQWindow GetInstance(PageQuanBuJiHua page)
        {
            return instance ?? (instance = new ShareToQQWindow(page));
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            windowNames = WindowNames.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList();
            if (windowNames.Count == 0 || page.AllPlanRef.Count == 0 || page.PlanComboBox.SelectedItem == null)
            {
                MessageBox.Show("请先选择计划员和计划，并填写QQ聊天窗口名称!");
                return;
            }
            var information = new LotteryInformation
            {
                LotteryId = App.PelbeNorApi.lotteryId,
                Phasecount = PageQuanBuJiHua.Phasenum,
                Planer = page.PlanComboBox.SelectedItem.ToString(),
                Planname = new List<string>(page.AllPlanRef)
            };
            Information.Text = page.LotteryComboBox.SelectedItem + "  " + information.Planer + "  期数" + information.Phasecount + "\n" + string.Join(" ", information.Planname);
            App.PelbeNorApi.GetQQQunfaPlans(new List<LotteryInformation> { information });
            PageQuanBuJiHua.QQPushing = true;
            Start.IsEnabled = false;
            Stop.IsEnabled = true;
            State.Text = "推送中，每期开奖后发送";
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.StopQunfa();
            App.PelbeNorApi.EndQQpush();
            PageQuanBuJiHua.QQPushing = false;
            Start.IsEnabled = true;
            Stop.IsEnabled = false;
            State.Text = "已停止";
        }

        private void PelbeNorApi_eventQQGroupPush(nextPlan draw, List<PlanResult> plans, LotteryInformation lottery)
        {
            if (!PageQuanBuJiHua.QQPushing)
            {
                return;
            }
            var planData = new PlanData();
            planData.SetAllPlan(plans);
            string message = "第" + draw.num + "期 开奖号码：" + draw.number + "\n" + planData.ToStringToView();
            ThreadHelper.ViewThreadExecute(() =>
            {
                foreach (var name in windowNames)
                {
                    IntPtr hwnd = FindWindow(null, name);
                    if (hwnd == IntPtr.Zero)
                    {
                        State.Text = "找不到QQ窗口：" + name;
                        continue;
                    }
                    SetForegroundWindow(hwnd);
                    Clipboard.SetText(message);
                    System.Windows.Forms.SendKeys.SendWait("^v");
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                    State.Text = "已发送第" + draw.num + "期";
                }
            });
        }
    }
}
