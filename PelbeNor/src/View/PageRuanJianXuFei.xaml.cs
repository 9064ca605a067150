using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelbeNor.API;
using Tools;
using Socket.DataPackRecive;

namespace PelbeNor.View
{
    /// <summary>
    /// PageRuanJianXuFei.xaml 的交互逻辑
    /// </summary>
    public partial class PageRuanJianXuFei : Page
    {

        readonly List<Socket.DataPackRecive.RechargeLinkList> linkList = new List<Socket.DataPackRecive.RechargeLinkList>();
        List<Socket.DataPackRecive.RechargeLinkList> sortedList = new List<Socket.DataPackRecive.RechargeLinkList>();
        public PageRuanJianXuFei()
        {
            InitializeComponent();
                     
            Loaded += PageRuanJianXuFei_Loaded;
        }

        private void PageRuanJianXuFei_Loaded(object sender, RoutedEventArgs e)
        {

            initLink();
            App.PelbeNorApi.eventExChangeQun += PelbeNorApi_eventExChangeQun;
            Zhanghao.Text = "账号：" + MainWindow._userName;//userName
            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            QunNum.Text = "当前群配额人数：" + num;
            if (!App.PelbeNorApi.UserExpiry)
            {
                ExpireTime.Text = "剩余" + App.PelbeNorApi.StrReTime + "到期，购买后有效期将顺延。电脑，手机iPad均可使用。";
            }
            else
            {
                ExpireTime.Text = "已经到期，购买后有效期将顺延。电脑，手机iPad均可使用。";
            }
        }

        private void PelbeNorApi_eventExChangeQun()
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
                QunNum.Text = "当前群配额人数：" + num;
            });
        }

        void initLink()
        {
            sortedList = PageBottom.sortedList;

        }
        private void ReCharge_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ChargeCode.Text))
            {
                App.PelbeNorApi.rechargeCode(ChargeCode.Text.Trim());
            }
        }
        private void EditInterface()
        {
            var admin = App.PelbeNorApi.GetAdminQun;
            if (admin == null)
                return;
            string id = admin.admin.id;
            Zhanghao.Text = "(账号：" + id + ")";
            ExpireTime.Text = admin.admin.over_time + "到期，购买后有效期将顺延。电脑，手机iPad均可使用";
        }

        private void Charge0_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power != null)
            {
                MessageBox.Show("子成员无购买权限，如需购买请自行注册后购买！");
                return;
            }
            StarLink(sortedList[0].url);
        }

        private void Charge1_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power != null)
            {
                MessageBox.Show("子成员无购买权限，如需购买请自行注册后购买！");
                return;
            }
            StarLink(sortedList[1].url);
            
        }

        private void Charge2_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power != null)
            {
                MessageBox.Show("子成员无购买权限，如需购买请自行注册后购买！");
                return;
            }
            StarLink(sortedList[2].url);
        }

        private void Charge3_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power != null)
            {
                MessageBox.Show("子成员无购买权限，如需购买请自行注册后购买！");
                return;
            }
            StarLink(sortedList[3].url);
        }
        private void Charge4_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power != null)
            {
                MessageBox.Show("子成员无购买权限，如需购买请自行注册后购买！");
                return;
            }
            StarLink(sortedList[4].url);
        }

        private void Charge5_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiryFor1Hours || App.PelbeNorApi.Power != null)
            {
                System.Windows.Forms.MessageBox.Show("请先购买时间套餐后再购买群人数套餐，否则账号没有时间将无法使用！", "购买提示", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            if (num == 50)
            {
                MessageBox.Show("你已经购买过这个套餐，请购买更高级的群套餐！");
                return;
            }
            
            StarLink(sortedList[5].url);
        }

        private void Charge6_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiryFor1Hours || App.PelbeNorApi.Power != null)
            {
                System.Windows.Forms.MessageBox.Show("请先购买时间套餐后再购买群人数套餐，否则账号没有时间将无法使用！", "购买提示", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            if (num == 200)
            {
                MessageBox.Show("你已经购买过这个套餐，请购买更高级的群套餐！");
                return;
            }

            StarLink(sortedList[6].url);
        }

        private void Charge7_Click_1(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiryFor1Hours || App.PelbeNorApi.Power != null)
            {
                System.Windows.Forms.MessageBox.Show("请先购买时间套餐后再购买群人数套餐，否则账号没有时间将无法使用！", "购买提示", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            if (num == 300)
            {
                MessageBox.Show("你已经购买过这个套餐，请购买更高级的群套餐！");
                return;
            }

            StarLink(sortedList[7].url);
        }

        private void Charge8_Click(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiryFor1Hours || App.PelbeNorApi.Power != null)
            {
                System.Windows.Forms.MessageBox.Show("请先购买时间套餐后再购买群人数套餐，否则账号没有时间将无法使用！", "购买提示", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            if (num == 1000)
            {
                MessageBox.Show("你已经购买过这个套餐，请购买更高级的群套餐！");
                return;
            }

            StarLink(sortedList[8].url);
        }

        private void Charge9_Click(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiryFor1Hours || App.PelbeNorApi.Power != null)
            {
                System.Windows.Forms.MessageBox.Show("请先购买时间套餐后再购买群人数套餐，否则账号没有时间将无法使用！", "购买提示", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            int num = int.Parse(App.PelbeNorApi.GetAdminQun?.statistics.qun_quota ?? "0");
            if (num == 2000)
            {
                MessageBox.Show("你已经购买过这个套餐，请购买更高级的群套餐！");
                return;
            }

            StarLink(sortedList[9].url);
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
                    Clipboard.SetDataObject(link);
                    System.Windows.Forms.MessageBox.Show("打开异常！请手动使用浏览器打开，链接已复制到剪贴板！");
                }
            }
        }
    }
}
