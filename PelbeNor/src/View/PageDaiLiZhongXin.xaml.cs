using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelbeNor.View
{
    /// <summary>
    /// PageDaiLiZhongXin.xaml 的交互逻辑
    /// </summary>
    public partial class PageDaiLiZhongXin : Page
    {
        private static bool existErWeiMa = false;
        private static string _erWeiMa;
        public static string topUpType1;
        public static string topUpType2;
        public static string payAliUrl;
        public static string payWechatUrl;
        public static string realName;
        public static event Action OnStringChangeEvent;
        public static event Action OnAccountChangeEvent;
        public static string _account;
        public static bool PlayLock = false;
        public static string account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
                OnAccountChangeEvent?.Invoke();
            }
        }

        public static string erWeiMa
        {
            get
            {
                return _erWeiMa;
            }
            set
            {
                _erWeiMa = value;
                existErWeiMa = true;
                OnStringChangeEvent?.Invoke();
            }
        }
        List<Socket.DataPackRecive.ReturnRecord> subUserRecord = new List<Socket.DataPackRecive.ReturnRecord>();

        public PageDaiLiZhongXin()
        {
            InitializeComponent();
            this.Loaded += PageDaiLiZhongXin_Loaded;
            OnStringChangeEvent += PageDaiLiZhongXin_UpLoadReturn;
            OnAccountChangeEvent += PageDaiLiZhongXin_OnAccountChangeEvent;
        }



        private void PageDaiLiZhongXin_Loaded(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.eventReceiveReturnIntegral += PelbeNorApi_eventReceiveReturnIntegral;
            App.PelbeNorApi.GetReturnIntegral(App.PelbeNorApi.token, MainWindow._userName, App.soft_id);
            App.PelbeNorApi.eventReceiveReturnRecord += PelbeNorApi_eventReceiveReturnRecord;
            App.PelbeNorApi.SubordinateUserReturnRecord();
            Account.Text = "账号：" + MainWindow._userName;
        }

        private void PelbeNorApi_eventReceiveReturnRecord(List<Socket.DataPackRecive.ReturnRecord> obj)
        {
            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                subUserRecord = obj;

                subUserRecord.Sort(new CompareSort());

                ShowPlanList.Items.Clear();
                foreach (var item in subUserRecord)
                {
                    ShowPlanList.Items.Add(item);
                }
            });

        }

        #region 比较器类
        /// <summary>
        /// 比较器类
        /// </summary>
        class CompareSort : IComparer<Socket.DataPackRecive.ReturnRecord>
        {

            //实现比较的方法 根据推广总数排序
            public int Compare(Socket.DataPackRecive.ReturnRecord x, Socket.DataPackRecive.ReturnRecord y)
            {
                if (int.Parse(x.Amount) < int.Parse(y.Amount))
                {
                    return 1;
                }
                else if (int.Parse(x.Amount) == int.Parse(y.Amount))
                {
                    return 0;
                }
                else
                    return -1;
            }
        }
        #endregion
        private void PageDaiLiZhongXin_OnAccountChangeEvent()
        {
            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                Money.Text = account;
            });
        }
        public void PelbeNorApi_eventReceiveReturnIntegral(Socket.DataPackRecive.ReturnIntegral obj)
        {
            realName = obj.RealName;
            account = obj.account;

            payAliUrl = obj.payAliUrl;
            payWechatUrl = obj.payWechatUrl;
            PlayLock = obj.PlayLock;
            if (obj.PayAli == "true" || obj.PayWechat == "true")
            {

                PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
                {
                    NoticeErweima.Text = "（二维码已上传，再次上传覆盖之前二维码）";
                });
            }

            PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
            {
                if (obj.PayAli == "true") topUpType2 = "2";
                if (obj.PayWechat == "true") topUpType1 = "1";
            });
            App.PelbeNorApi.eventReceiveReturnIntegral -= PelbeNorApi_eventReceiveReturnIntegral;
        }

        public void PageDaiLiZhongXin_UpLoadReturn()
        {
            if (existErWeiMa)
                PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
                {
                    TiXian.IsEnabled = true;
                    TiXianHistory.IsEnabled = true;
                    NoticeErweima.Text = "（二维码已上传，再次上传覆盖之前二维码）";
                });

        }

        private void UploadErWeiMa_Click(object sender, RoutedEventArgs e)
        {
            PelbeNor.ChildWindow.UploadErWeiMaWindow uploadErWeiMa = new PelbeNor.ChildWindow.UploadErWeiMaWindow();
            uploadErWeiMa.Show();
        }


        private void TiXian_Click(object sender, RoutedEventArgs e)
        {
            PelbeNor.ChildWindow.TixianWindow tixian = new PelbeNor.ChildWindow.TixianWindow();
            tixian.Show();
        }

        private void TiXianHistory_Click(object sender, RoutedEventArgs e)
        {
            PelbeNor.ChildWindow.TiXianHistoryWindow tixian_history = new PelbeNor.ChildWindow.TiXianHistoryWindow();
            tixian_history.Show();
        }

        private void SubUser_Click(object sender, RoutedEventArgs e)
        {
            PelbeNor.ChildWindow.SubuserWindow subuser = new PelbeNor.ChildWindow.SubuserWindow();
            subuser.Show();
        }
    }

    internal class ShowReturnRecord
    {
        public string UserName { get; set; }
        public string Amount { get; set; }
        public string CreatTime { get; set; }
    }
}
