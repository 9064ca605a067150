using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;

namespace PelbeNor.View
{
    /// <summary>
    /// PageBottom.xaml 的交互逻辑
    /// </summary>
    public partial class PageBottom : Page
    {
        public static List<Socket.DataPackRecive.RechargeLinkList> linkList = new List<Socket.DataPackRecive.RechargeLinkList>();
        public static List<Socket.DataPackRecive.RechargeLinkList> sortedList = new List<Socket.DataPackRecive.RechargeLinkList>();

        public PageBottom()
        {
            InitializeComponent();


            this.Loaded += PageBottom_Loaded;
        }

        private void PageBottom_Loaded(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.eventBuyRechangeCode -= PelbeNorApi_eventBuyRechangeCode;
            App.PelbeNorApi.eventBuyRechangeCode += PelbeNorApi_eventBuyRechangeCode;
            App.PelbeNorApi.eventRechargeSuccess -= PelbeNorApi_eventRechargeSuccess;
            App.PelbeNorApi.eventRechargeSuccess += PelbeNorApi_eventRechargeSuccess;
            App.PelbeNorApi.buyRechangeCode();
        }

        private void PelbeNorApi_eventRechargeSuccess()
        {
            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                ((MainWindow)Window.GetWindow(this)).LeftTime.Text = App.PelbeNorApi.StrReTime;
            });
        }

        private void PelbeNorApi_eventBuyRechangeCode(List<Socket.DataPackRecive.RechargeLinkList> obj)
        {
            linkList = obj;
            judge();

        }

        private void judge()
        {
            int grade = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            bool userPower = App.PelbeNorApi.Power != null;

            //类型1
            List<Socket.DataPackRecive.RechargeLinkList> guadantype1List = new List<Socket.DataPackRecive.RechargeLinkList>();
            //类型2
            List<Socket.DataPackRecive.RechargeLinkList> guadantype2List = new List<Socket.DataPackRecive.RechargeLinkList>()
            {
                null,null,null,null,null
            };

            foreach (var item in linkList)
            {
                if (item.title.Contains("人使用"))
                {
                    guadantype1List.Add(item);
                }
                else
                {
                    if (item.title.Contains("周"))
                    {
                        guadantype2List[0] = item;
                    }
                    else if (item.title.Contains("月"))
                    {
                        guadantype2List[1] = item;
                    }
                    else if (item.title.Contains("半年"))
                    {
                        guadantype2List[2] = item;
                    }
                    else if (item.title.Contains("一年"))
                    {
                        guadantype2List[3] = item;

                    }
                    else if (item.title.Contains("永久"))
                    {
                        guadantype2List[4] = item;
                    }
                }
            }

            foreach (var item in guadantype2List)
            {
                sortedList.Add(item);
            }
            foreach (var item in guadantype1List)
            {
                var peopleCount = Regex.Match(item.title, @"(\d*)人").Groups[1].Value;
                switch (int.Parse(peopleCount))
                {
                    case 50:
                        sortedList.Add(item);
                        break;
                    case 200:
                        sortedList.Add(item);
                        break;
                    case 300:
                        sortedList.Add(item);
                        break;
                    case 1000:
                        sortedList.Add(item);
                        break;
                    case 2000:
                        sortedList.Add(item);
                        break;
                }
            }
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (ChargeCode.Text == "")
            {
                MessageBox.Show("请输入正确注册码");
                return;
            }
            if (App.PelbeNorApi.Power is bool)//判断是否是code
            {
                PelbeNor.ChildWindow.WriteQQControlWindow writeQQWindow = new PelbeNor.ChildWindow.WriteQQControlWindow(ChargeCode.Text.Trim());
                writeQQWindow.Show();
            }
            else
            {
                if (!string.IsNullOrEmpty(ChargeCode.Text))
                {
                    App.PelbeNorApi.rechargeCode(ChargeCode.Text.Trim());
                }
            }
        }

        private static void StarLink(string link)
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
                    System.Windows.Clipboard.SetDataObject(link);
                    System.Windows.Forms.MessageBox.Show("打开异常！请手动使用浏览器打开，链接已复制到剪贴板！");
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            StarLink(sortedList[0].url);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            StarLink(sortedList[1].url);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            StarLink(sortedList[2].url);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            StarLink(sortedList[3].url);
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            StarLink(sortedList[4].url);
        }
    }
}
