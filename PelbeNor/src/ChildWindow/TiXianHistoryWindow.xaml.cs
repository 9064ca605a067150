/*
 * Shows the user's withdrawal history. On load the window subscribes to the API's
 * withdrawal-records event and then requests the records. Each batch that arrives is turned into
 * display strings and added to the WithdrawHitory list, with the list changes posted through
 * ThreadHelper.ViewThreadExecute. The subscription is removed when the window closes, so later
 * replies no longer reach it. The title-bar handlers close, minimize or drag the window.
 */
using PelbeNor.API;
using PelbeNor.View;
using Forms = System.Windows.Forms;
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// Display row for one withdrawal record: every field is text that is ready to show, and none
    /// is the raw code.
    /// </summary>
    class ProcessedWithdrawalInfor
    {
        /// <summary>
        /// 方式类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public string OrderState { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 充值或提现金额
        /// </summary>
        public string Amount { get; set; }
        /// <summary>
        /// Copied unchanged from the received record, with no formatting applied.
        /// </summary>
        public string runChange { get; set; }
    }
    /// <summary>
    /// TiXianHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TiXianHistoryWindow : Window
    {
        /// <summary>
        /// Rows pile up across every records event, and the shown code never clears this list.
        /// </summary>
        List<ProcessedWithdrawalInfor> withdrawalInfors = new List<ProcessedWithdrawalInfor>();
        public TiXianHistoryWindow()
        {
            InitializeComponent();
            Loaded += TiXianHistoryWindow_Loaded;
            // Detaching on Closed pairs with the attach in Loaded, so the API stops calling into a
            // window that is already gone.
            Closed += (s, e) => App.PelbeNorApi.eventReceivewithdrawalInfors -= PelbeNorApi_eventReceivewithdrawalInfors1;
        }

        private void TiXianHistoryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.eventReceivewithdrawalInfors += PelbeNorApi_eventReceivewithdrawalInfors1;
            // The handler is attached on the line above, before the request goes out, so it is in
            // place when the reply is raised.
            App.PelbeNorApi.withdrawalInfors();
        }

        private void PelbeNorApi_eventReceivewithdrawalInfors1(List<WithdrawalInfors> obj)
        {
            foreach (WithdrawalInfors withdrawalInfors1 in obj)
            {
                ProcessedWithdrawalInfor processedWithdrawalInfor = new ProcessedWithdrawalInfor();
                // The currency suffix is appended to the raw text, so "150" becomes "150元".
                processedWithdrawalInfor.Amount = withdrawalInfors1.Amount + "元";
                // Only "1" gets the WeChat label, and any other value, null included, gets the
                // Alipay label.
                if (withdrawalInfors1.OrderType == "1")
                {
                    processedWithdrawalInfor.OrderType = "提现-微信提现";
                }
                else
                {
                    processedWithdrawalInfor.OrderType = "提现-支付宝提现";
                }
                processedWithdrawalInfor.CreateTime = withdrawalInfors1.CreateTime;
                // "0" maps to pending review and "1" to completed, while every other value is
                // shown as refunded or cancelled.
                if (withdrawalInfors1.OrderState == "0")
                {
                    processedWithdrawalInfor.OrderState = "订单未完成，审核中";
                }
                else if (withdrawalInfors1.OrderState == "1")
                {
                    processedWithdrawalInfor.OrderState = "订单完成";
                }
                else
                {
                    processedWithdrawalInfor.OrderState = "订单已退款（订单取消）";
                }
                processedWithdrawalInfor.runChange = withdrawalInfors1.runChange;
                withdrawalInfors.Add(processedWithdrawalInfor);
            }
            // Every row in the accumulated list, not just this batch, is posted to the UI thread
            // for adding to WithdrawHitory.
            foreach (ProcessedWithdrawalInfor item in withdrawalInfors)
            {
                PelbeNor.API.ThreadHelper.ViewThreadExecute(() =>
                {
                    WithdrawHitory.Items.Add(item);
                });
            }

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
    }
}
