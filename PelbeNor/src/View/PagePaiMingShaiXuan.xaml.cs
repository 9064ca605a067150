/*
 * Shows a ranked table of prediction plans for one lottery, planner and period count, and sends a
 * chosen plan on to the full plan page. On each load it borrows the lottery and planner lists from
 * PageQuanBuJiHua, fills the combo boxes and asks App.PelbeNorApi for omission analysis. The reply
 * handler turns each Omission into a numbered showRateData row, refills the ListBox and then
 * unsubscribes itself, so every request site must subscribe again first. A double-click or a row's
 * button copies the selection into PageQuanBuJiHua, checks the matching plan toggle and switches
 * the host to tab 1. Fields are static, so their state outlives any single page instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelbeNor.API;
using Socket.DataPackRecive;

namespace PelbeNor.View
{
    public partial class PagePaiMingShaiXuan : Page
    {
        /// <summary>
        /// Setup is tied to Loaded rather than done here, so it runs again each time a Frame loads
        /// the page.
        /// </summary>
        public PagePaiMingShaiXuan()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(PagePaiMingShaiXuan_Loaded);
        }

        /// <summary>
        /// Shared by every instance of the page; each reply clears and refills it, and the ListBox
        /// items are these same objects.
        /// </summary>
        public static List<showRateData> showRates = new List<showRateData> { };

        /// <summary>
        /// Taken by reference from PageQuanBuJiHua on the first successful load; null until then.
        /// </summary>
        private static List<LotteryId> paiMingLotteryIds_Data = null;
        public static List<lotteryAndPlannerData> paiMingPlanner_Data;
        /// <summary>
        /// Static, so the pause below happens once per process, not once per instance.
        /// </summary>
        private static bool isLoadedFirst = true;
        /// <summary>
        /// Survives reloads so the page reopens on the last chosen lottery; null means use the
        /// first entry.
        /// </summary>
        private static string selectedLottery = null;

        #region 加载

        private void PagePaiMingShaiXuan_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoadedFirst)
            {
                // Blocks the UI thread for 300 ms, before the shared lists are read.
                Thread.Sleep(300);
                isLoadedFirst = false;
            }
            if (PhaseCount.ItemsSource == null || paiMingLotteryIds_Data == null || paiMingPlanner_Data == null)
            {
                // Ten entries, mapped by getPhaseNum to "1" through "10" by position.
                PhaseCount.ItemsSource = new List<string>() { "期数1", "期数2", "期数3", "期数4", "期数5", "期数6", "期数7", "期数8", "期数9", "期数10" };
                paiMingLotteryIds_Data = PageQuanBuJiHua.lotteryIds_Data;
                paiMingPlanner_Data = PageQuanBuJiHua.Planner_Data;
            }
            // A request is made only when both borrowed lists have entries; otherwise the combos
            // stay empty.
            if (PhaseCount.ItemsSource != null && paiMingLotteryIds_Data.Count != 0 && paiMingPlanner_Data.Count != 0)
            {
                // Subscribed before the request goes out; the handler removes itself after one
                // reply.
                App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
                loadLotteryAndPlanner();
            }
        }

        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="obj"></param>
        public void PelbeNorApi_eventReceiveOmissionAnalysisData(List<Omission> obj)
        {
            // Each reply replaces the whole table rather than adding to it.
            showRates.Clear();
            // Rank is 1-based and follows the order of the reply, e.g. the third Omission gets num
            // 3.
            int num = 1;
            foreach (var item in obj)
            {
                var showRateObj = new showRateData();
                showRateObj.num = num;
                showRateObj.JHMC = item.planName;
                showRateObj.ZQ = item.cycle;
                // A winProbability of 45 is shown as "45%".
                showRateObj.ZJGL = item.winProbability + "%";
                showRateObj.DQLZ = item.win;
                showRateObj.ZDLZ = item.maxWin;
                showRateObj.DQLG = item.fail;
                showRateObj.ZDLG = item.maxFail;
                showRates.Add(showRateObj);
                num++;
            }
            // The rows are built first, then the ListBox is refilled inside
            // ThreadHelper.ViewThreadExecute.
            ThreadHelper.ViewThreadExecute(() =>
            {
                this.userList.Items.Clear();
                for (int i = 0; i < showRates.Count; i++)
                {
                    this.userList.Items.Add(showRates[i]);
                }
            });
            // Removes one subscription per reply, which is why each request site adds one just
            // before calling GetOmissionAnalysis.
            App.PelbeNorApi.eventReceiveOmissionAnalysisData -= PelbeNorApi_eventReceiveOmissionAnalysisData;
        }

        /// <summary>
        /// 加载彩种和玩法
        /// </summary>
        private void loadLotteryAndPlanner()
        {
            // Names keep the order of paiMingLotteryIds_Data, so index 0 here is its first
            // lottery.
            var lottery = new List<string>();
            foreach (var item in paiMingLotteryIds_Data)
            {
                lottery.Add(item.Lottery_name);
            }

            // Filled once: filling selects the first name, and on a reload Lottery_SelectionChanged
            // would then overwrite selectedLottery before it is restored below.
            if (Lottery.ItemsSource == null)
                Lottery.ItemsSource = lottery;

            if (selectedLottery == null)
            {
                // Safe to index because the caller checks that the lottery list is not empty.
                selectedLottery = lottery[0];
            }
            Lottery.SelectedItem = selectedLottery;

            // Goes from lottery name to id to that lottery's planners; assumes the name exists in
            // both lists, as List.Find returns null otherwise.
            string lotteryId = paiMingLotteryIds_Data.Find(i => i.Lottery_name == selectedLottery).Lottery_id;
            PlannerAndPlan lotteryPlanner = paiMingPlanner_Data.Find(i => i.lotteryId == lotteryId).lotteryData;
            Planner.ItemsSource = lotteryPlanner.planer;
            // Raises Planner_SelectionChanged, which sends its own request only if all three
            // combos already have a selection.
            Planner.SelectedIndex = 0;

            // The id is looked up from the name currently selected in the Lottery combo.
            App.PelbeNorApi.GetOmissionAnalysis(paiMingLotteryIds_Data.Find(i => i.Lottery_name == Lottery.SelectedItem.ToString()).Lottery_id,
                                            Planner.SelectedItem.ToString(), getPhaseNum());
        }
        #endregion

        #region Combox事件

        private void Lottery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns without a request while any combo is still empty, as during the first fill.
            if (PhaseCount.SelectedItem == null || Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            // Stored so a later load of the page restores this lottery.
            selectedLottery = Lottery.SelectedItem.ToString();
            string lotteryId = paiMingLotteryIds_Data.Find(i => i.Lottery_name == selectedLottery).Lottery_id;
            PlannerAndPlan lotteryPlanner = paiMingPlanner_Data.Find(i => i.lotteryId == lotteryId).lotteryData;
            Planner.ItemsSource = lotteryPlanner.planer;
            // Raises Planner_SelectionChanged before the request below, and with all combos
            // selected that handler subscribes and requests as well.
            Planner.SelectedIndex = 0;

            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(paiMingLotteryIds_Data.Find(i => i.Lottery_name == Lottery.SelectedItem.ToString()).Lottery_id, Planner.SelectedItem.ToString(), this.getPhaseNum());
        }

        private void Planner_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PhaseCount.SelectedItem == null || Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            // Re-subscribes because the reply handler removed itself after the previous reply.
            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(paiMingLotteryIds_Data.Find(i => i.Lottery_name == Lottery.SelectedItem.ToString()).Lottery_id, Planner.SelectedItem.ToString(), this.getPhaseNum());
        }

        private void PhaseCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PhaseCount.SelectedItem == null || Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            // getPhaseNum reads the new index, so choosing the fourth entry requests "4".
            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(paiMingLotteryIds_Data.Find(i => i.Lottery_name == Lottery.SelectedItem.ToString()).Lottery_id, Planner.SelectedItem.ToString(), this.getPhaseNum());
        }
        #endregion

        private void UserList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The selected row is the showRateData object bound into the list.
            showRateData selectedData = (showRateData)this.userList.SelectedItem;
            if (selectedData == null)
            {
                return;
            }

            string theLottery = this.Lottery.SelectedItem.ToString();
            string thePlanner = this.Planner.SelectedItem.ToString();
            string thePhaseCount = this.PhaseCount.SelectedItem.ToString();
            string thePlan = selectedData.JHMC;

            // Walks MainWindow.MediumFrame to PageMedium, then its QuanBuJiHua frame to the plan
            // page; both casts need those pages to be loaded.
            PageMedium thisPageMedium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PageQuanBuJiHua thisPageQuanBuJiHua = (PageQuanBuJiHua)thisPageMedium.QuanBuJiHua.Content;

            // Values are the combo item strings, matched by SelectedValue; lottery, period count
            // and planner are set in that order.
            thisPageQuanBuJiHua.LotteryComboBox.SelectedValue = theLottery;
            thisPageQuanBuJiHua.phaseCount.SelectedValue = thePhaseCount;
            thisPageQuanBuJiHua.PlanComboBox.SelectedValue = thePlanner;

            #region 选中计划
            // Each panel's children are cast to ToggleButton; the matching plan is checked and
            // checkButton is called only if it was unchecked, so an already checked plan is not
            // toggled again.
            foreach (ToggleButton child in thisPageQuanBuJiHua.DWDJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    // Shows the tab holding this panel; if the name is found in several panels,
                    // the last panel scanned wins.
                    thisPageQuanBuJiHua.PlanTab1.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.ZXJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab2.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.SHJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab3.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.ZUXJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab4.IsSelected = true;
                }
            }
            #endregion

            // Index 1 is the QuanBuJiHua tab in PageMedium.
            thisPageMedium.thisTab.SelectedIndex = 1;

        }

        private void CheckPlan_Click(object sender, RoutedEventArgs e)
        {
            // Button to template Grid to ContentPresenter to ListBoxItem: three GetParent calls
            // match the XAML, where the item template is a bare ContentPresenter; changing either
            // template breaks this walk. DataContext gives the clicked row whatever item is
            // selected.
            showRateData selectedData = (showRateData)(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(sender as System.Windows.Controls.Button))) as System.Windows.Controls.ListBoxItem).DataContext;
            string theLottery = this.Lottery.SelectedItem.ToString();
            string thePlan = selectedData.JHMC;
            string thePhaseCount = this.PhaseCount.SelectedItem.ToString();
            string thePlanner = this.Planner.SelectedItem.ToString();

            // Same hand-off as the double-click path, from here on.
            PageMedium thisPageMedium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PageQuanBuJiHua thisPageQuanBuJiHua = (PageQuanBuJiHua)thisPageMedium.QuanBuJiHua.Content;

            thisPageQuanBuJiHua.LotteryComboBox.SelectedValue = theLottery;
            thisPageQuanBuJiHua.phaseCount.SelectedValue = thePhaseCount;
            thisPageQuanBuJiHua.PlanComboBox.SelectedValue = thePlanner;

            #region 选中计划
            foreach (ToggleButton child in thisPageQuanBuJiHua.DWDJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab1.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.ZXJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab2.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.SHJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab3.IsSelected = true;
                }
            }
            foreach (ToggleButton child in thisPageQuanBuJiHua.ZUXJH.Children)
            {
                if (child.Content.Equals(thePlan))
                {
                    if (child.IsChecked == false)
                    {
                        child.IsChecked = true;
                        thisPageQuanBuJiHua.checkButton(thePlan);
                    }
                    thisPageQuanBuJiHua.PlanTab4.IsSelected = true;
                }
            }
            #endregion
            // Switches the host to the plan page once its selections are made.
            thisPageMedium.thisTab.SelectedIndex = 1;
        }

        #region 工具

        /// <summary>
        /// Turns the zero-based PhaseCount index into the period string the API takes: index 0
        /// gives "1", index 9 gives "10", no selection (-1) gives "0".
        /// </summary>
        private string getPhaseNum()
        {

            return (PhaseCount.SelectedIndex + 1).ToString();
        }
        #endregion
    }

    /// <summary>
    /// Row model bound by the ListBox template; it has no change notification, so values edited
    /// after a row is added are not shown.
    /// </summary>
    public class showRateData
    {
        /// <summary>
        /// 1-based rank within the latest reply.
        /// </summary>
        public int num { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string JHMC { get; set; }

        /// <summary>
        /// 周期
        /// </summary>
        public string ZQ { get; set; }

        /// <summary>
        /// 中奖概率
        /// </summary>
        public string ZJGL { get; set; }

        /// <summary>
        /// 当前连赚
        /// </summary>
        public string DQLZ { get; set; }

        /// <summary>
        /// 最大连赚
        /// </summary>
        public string ZDLZ { get; set; }

        /// <summary>
        /// 当前连挂
        /// </summary>
        public string DQLG { get; set; }

        /// <summary>
        /// 最大连挂
        /// </summary>
        public string ZDLG { get; set; }

    }
}
