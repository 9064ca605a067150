/*
 * Shows omission analysis for one lottery and planner: each plan's longest win streak, longest
 * losing streak and win probability over a chosen number of draws. Changing a selection sends a
 * request through App.PelbeNorApi and shows the Cover overlay. The reply event fills three row
 * lists, each ranked by one measure, and showList puts the list chosen in Sort into userList. The
 * lottery and planner lists come from PageQuanBuJiHua's static data, and the chosen lottery sits
 * in a static field so it survives new page instances. Double-clicking a row, or clicking its
 * button, opens that plan on the PageQuanBuJiHua page.
 */
using PelbeNor.API;
using Socket.DataPackRecive;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Globalization;

namespace PelbeNor.View
{
    /// <summary>
    /// PageYiLouFenXi.xaml 的交互逻辑
    /// </summary>
    public partial class PageYiLouFenXi : Page
    {
        /// <summary>
        /// Static, so every instance of the page shares it; on first load it takes the same list
        /// references that PageQuanBuJiHua holds in its static fields.
        /// </summary>
        private static List<LotteryId> yiLouLotteryIds_Data; //采集彩种id
        public static List<lotteryAndPlannerData> yiLouPlanner_Data; //采集计划id
        private static bool isLoadedFirst = true;
        /// <summary>
        /// Name of the last chosen lottery. It is static, so a new page instance reopens on it, and
        /// it is null only until the first load picks the first name.
        /// </summary>
        private static string selectedLottery;

        /// <summary>
        /// Three row lists built from the same reply: showDataZ is ranked by maxWin, showDataG by
        /// maxFail and showDataGL by winProbability. Each reply clears and refills all three.
        /// </summary>
        private List<localData> showDataG = new List<localData>();
        private List<localData> showDataZ = new List<localData>();
        private List<localData> showDataGL = new List<localData>();

        public PageYiLouFenXi()
        {
            InitializeComponent();
            // Loaded fires each time the page is shown, so the setup and request below run on
            // every visit, not once.
            Loaded += PageYiLouFenXi_Loaded;
        }
        private void PageYiLouFenXi_Loaded(object sender, RoutedEventArgs e)
        {
            // isLoadedFirst is static, so the 300 ms pause on the UI thread happens only once per
            // process, on the first load of any instance.
            if (isLoadedFirst)
            {
                Thread.Sleep(300);
                isLoadedFirst = false;
            }
            // The combo boxes are filled and the shared lists copied only while something is still
            // missing; later loads keep the earlier sources and selections.
            if (PhaseCount.ItemsSource == null || Sort.ItemsSource == null || yiLouLotteryIds_Data == null || yiLouPlanner_Data == null)
            {
                // getPhaseNum turns the chosen index into the request value, so these ten entries
                // map to 1 through 10.
                PhaseCount.ItemsSource = new List<string> { "期数1", "期数2", "期数3", "期数4", "期数5", "期数6", "期数7", "期数8", "期数9", "期数10" };
                Sort.ItemsSource = new List<string> { "连中", "连挂", "中奖概率" };
                yiLouLotteryIds_Data = PageQuanBuJiHua.lotteryIds_Data;
                yiLouPlanner_Data = PageQuanBuJiHua.Planner_Data;
            }
            // loadLotteryAndPlanner reads the first lottery name and looks up lists, so it runs
            // only when both shared lists have entries.
            if (PhaseCount.ItemsSource != null && Sort.ItemsSource != null && yiLouLotteryIds_Data.Count != 0 && yiLouPlanner_Data.Count != 0)
            {
                // The handler removes itself after one reply, so each request must subscribe again
                // before it is sent.
                App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
                loadLotteryAndPlanner();
            }
        }

        #region DataBase
        /// <summary>
        /// Builds three copies of every row, one per ranking, because each copy carries its own
        /// sort key and rank number. Only the Cover change is marshalled here through
        /// Dispatcher.Invoke; the list update goes through showList.
        /// </summary>
        public void PelbeNorApi_eventReceiveOmissionAnalysisData(List<Omission> obj)
        {
            this.Dispatcher.Invoke(() => { Cover.Visibility = Visibility.Hidden; });
            // showList reads these lists on the UI thread, so they are refilled under the same lock.
            lock (showDataZ)
            {
                int i = 1;
                showDataG.Clear();
                showDataZ.Clear();
                showDataGL.Clear();

                foreach (var item in obj)
                {
                    var localData1 = new localData();
                    var localData2 = new localData();
                    var localData3 = new localData();

                    localData1.JHMC = item.planName; localData2.JHMC = localData1.JHMC; localData3.JHMC = localData1.JHMC;
                    // Keeps all but the last nine characters of updateTime, so updateTime must be at
                    // least nine characters long.
                    localData1.GXSJ = item.updateTime.Substring(0, item.updateTime.Length - 9); localData2.GXSJ = localData1.GXSJ; localData3.GXSJ = localData1.GXSJ;
                    localData1.LZ = item.maxWin; localData2.LZ = localData1.LZ; localData3.LZ = localData1.LZ;
                    localData1.LG = item.maxFail; localData2.LG = localData1.LG; localData3.LG = localData1.LG;
                    localData1.ZJGL = item.winProbability + "%"; localData2.ZJGL = localData1.ZJGL; localData3.ZJGL = localData1.ZJGL;

                    // int.Parse needs plain integer text. A maxWin of "7" gives 7, but a
                    // winProbability such as "62.5" throws FormatException and ends the handler before
                    // showList and the unsubscribe run.
                    localData1.sort = int.Parse(item.maxWin);
                    showDataZ.Add(localData1);
                    localData2.sort = int.Parse(item.maxFail);
                    showDataG.Add(localData2);
                    localData3.sort = int.Parse(item.winProbability);
                    showDataGL.Add(localData3);
                }
                // After sorting, num becomes the 1-based rank. For example, keys 3, 8, 5 sort to 8, 5,
                // 3 and get ranks "1", "2", "3".
                showDataG.Sort(new CompareSort());
                for (i = 0; i < showDataG.Count; i++)
                {
                    showDataG[i].num = (i + 1).ToString();
                }
                showDataZ.Sort(new CompareSort());
                for (i = 0; i < showDataZ.Count; i++)
                {
                    showDataZ[i].num = (i + 1).ToString();
                }
                showDataGL.Sort(new CompareSort());
                for (i = 0; i < showDataGL.Count; i++)
                {
                    showDataGL[i].num = (i + 1).ToString();
                }
            }
            showList();
            App.PelbeNorApi.eventReceiveOmissionAnalysisData -= PelbeNorApi_eventReceiveOmissionAnalysisData;
        }

        /// <summary>
        /// Orders rows by sort, largest first: a smaller x.sort returns 1, so x goes after y. Equal
        /// keys return 0, and List.Sort does not keep their input order.
        /// </summary>
        private class CompareSort : IComparer<localData>
        {
            public int Compare(localData x, localData y)
            {
                if (x.sort < y.sort)
                {
                    return 1;
                }
                else if (x.sort == y.sort)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion


        #region LogicMethod

        /// <summary>
        /// Fills the lottery combo, restores or defaults selectedLottery, loads that lottery's
        /// planners and selects the first one, then sends the request and shows Cover. Each Find
        /// must match, because a missing lottery name or planner entry returns null and the member
        /// access that follows throws.
        /// </summary>
        private void loadLotteryAndPlanner()
        {
            List<string> lotteryName = new List<string>();
            foreach (var item in yiLouLotteryIds_Data)
            {
                lotteryName.Add(item.Lottery_name);
            }
            // Filled once: filling selects the first name, and on a reload Lottery_SelectionChanged
            // would then overwrite selectedLottery before it is restored below.
            if (Lottery.ItemsSource == null)
                Lottery.ItemsSource = lotteryName;
            if (selectedLottery == null)
            {
                selectedLottery = lotteryName[0];
            }
            Lottery.SelectedItem = selectedLottery;

            string lotteryId = yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == selectedLottery; }).Lottery_id;
            var lotteryPlanner = yiLouPlanner_Data.Find(i => { return i.lotteryId == lotteryId; }).lotteryData;
            this.Planner.ItemsSource = lotteryPlanner.planer;
            this.Planner.SelectedIndex = 0;

            App.PelbeNorApi.GetOmissionAnalysis(yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == Lottery.SelectedItem.ToString(); }).Lottery_id
                            , this.Planner.SelectedItem.ToString(), getPhaseNum());
            // Cover takes the page's own Visibility, so it shows while the page is visible; the
            // reply handler hides it again.
            Cover.Visibility = this.Visibility;
        }
        #endregion

        #region EventMethod
        private void Lottery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns until all three combos have a selection, so no request goes out while the
            // combos are still being filled.
            if (PhaseCount.SelectedItem == null || this.Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            // Stored in the static field so the next page instance starts on this lottery.
            selectedLottery = Lottery.SelectedItem.ToString();
            string lotteryId = yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == selectedLottery; }).Lottery_id;
            // Changing the lottery replaces the planner list and resets it to the first planner
            // before asking for new data.
            var lotteryPlanner = yiLouPlanner_Data.Find(i => { return i.lotteryId == lotteryId; }).lotteryData;
            this.Planner.ItemsSource = lotteryPlanner.planer;
            this.Planner.SelectedIndex = 0;

            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == Lottery.SelectedItem.ToString(); }).Lottery_id
                            , this.Planner.SelectedItem.ToString(), getPhaseNum());
            Cover.Visibility = this.Visibility;

        }

        private void Planner_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PhaseCount.SelectedItem == null || Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            // Subscribes again before sending, to match the handler's one-shot unsubscribe.
            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == Lottery.SelectedItem.ToString(); }).Lottery_id
                            , Planner.SelectedItem.ToString(), getPhaseNum());

            Cover.Visibility = this.Visibility;
        }

        private void PhaseCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PhaseCount.SelectedItem == null || Planner.SelectedItem == null || Lottery.SelectedItem == null)
            {
                return;
            }
            App.PelbeNorApi.eventReceiveOmissionAnalysisData += PelbeNorApi_eventReceiveOmissionAnalysisData;
            App.PelbeNorApi.GetOmissionAnalysis(yiLouLotteryIds_Data.Find(i => { return i.Lottery_name == Lottery.SelectedItem.ToString(); }).Lottery_id
                            , Planner.SelectedItem.ToString(), getPhaseNum());

            Cover.Visibility = this.Visibility;
        }

        /// <summary>
        /// Only switches which cached list is shown; no new request is sent.
        /// </summary>
        private void Sort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            showList();
        }
        #endregion
        /// <summary>
        /// SelectedIndex 0 gives "1" and 9 gives "10"; with nothing selected, the index -1 gives
        /// "0".
        /// </summary>
        private string getPhaseNum()
        {
            return (PhaseCount.SelectedIndex + 1).ToString();
        }

        private void showList()
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                userList.Items.Clear();
                lock (showDataZ)
                {
                    // Sort index 0 shows showDataZ (by maxWin) and 1 shows showDataG (by maxFail). Any
                    // other index, including -1 when nothing is chosen, shows showDataGL.
                    if (Sort.SelectedIndex == 0)
                    {
                        for (int i = 0; i < showDataZ.Count; i++)
                        {
                            userList.Items.Add(showDataZ[i]);
                        }
                    }
                    else if (Sort.SelectedIndex == 1)
                    {
                        for (int i = 0; i < showDataG.Count; i++)
                        {
                            userList.Items.Add(showDataG[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < showDataGL.Count; i++)
                        {
                            userList.Items.Add(showDataGL[i]);
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Opens the double-clicked plan on the PageQuanBuJiHua page hosted in PageMedium. It
        /// copies the current lottery, phase count and planner into that page's combos, checks the
        /// plan's toggle button in whichever of the four plan groups holds it, selects that group's
        /// tab, then sets PageMedium's thisTab to index 1.
        /// </summary>
        private void UserList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The cast assumes userList holds only localData rows.
            localData item = (localData)userList.SelectedItem;
            if (item == null)
            {
                return;
            }
            string lottery = Lottery.SelectedItem.ToString();
            string plan = item.JHMC;
            string phaseCount = PhaseCount.SelectedItem.ToString();
            string planner = Planner.SelectedItem.ToString();

            // Requires the window to be a MainWindow with a PageMedium in MediumFrame and a
            // PageQuanBuJiHua in its QuanBuJiHua frame; any other content makes the casts throw.
            var medium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            var quanBuJiHua = (PageQuanBuJiHua)medium.QuanBuJiHua.Content;
            quanBuJiHua.LotteryComboBox.SelectedValue = lottery; quanBuJiHua.phaseCount.SelectedValue = phaseCount; quanBuJiHua.PlanComboBox.SelectedValue = planner;
            // checkButton is called only when the button was unchecked, so an already checked plan
            // is not passed to it again. If the plan name appears in several groups, the tab of
            // the last matching group stays selected.
            foreach (ToggleButton subItem in quanBuJiHua.DWDJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab1.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.ZXJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab2.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.SHJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab3.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.ZUXJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab4.IsSelected = true;
                }
            }

            // The tab switch comes last, after the target page's combos and plan buttons are set.
            medium.thisTab.SelectedIndex = 1;
        }

        /// <summary>
        /// Follows the same steps as the double-click handler, but takes the row from the clicked
        /// button's ListBoxItem.
        /// </summary>
        private void CheckPlan_Click(object sender, RoutedEventArgs e)
        {
            // Climbs exactly three visual parents from the button to its ListBoxItem. If the item
            // template's nesting changes, the as-cast returns null and reading DataContext throws.
            localData item = (localData)((VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(sender as Button))) as ListBoxItem).DataContext);
            string lottery = Lottery.SelectedItem.ToString();
            string plan = item.JHMC;
            string phaseCount = PhaseCount.SelectedItem.ToString();
            string planner = Planner.SelectedItem.ToString();

            var medium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            var quanBuJiHua = (PageQuanBuJiHua)medium.QuanBuJiHua.Content;
            quanBuJiHua.LotteryComboBox.SelectedValue = lottery; quanBuJiHua.phaseCount.SelectedValue = phaseCount; quanBuJiHua.PlanComboBox.SelectedValue = planner;
            foreach (ToggleButton subItem in quanBuJiHua.DWDJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab1.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.ZXJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab2.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.SHJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab3.IsSelected = true;
                }
            }
            foreach (ToggleButton subItem in quanBuJiHua.ZUXJH.Children)
            {
                if (subItem.Content.Equals(plan))
                {
                    if (subItem.IsChecked == false)
                    {
                        subItem.IsChecked = true;
                        quanBuJiHua.checkButton(plan);
                    }
                    quanBuJiHua.PlanTab4.IsSelected = true;
                }
            }

            medium.thisTab.SelectedIndex = 1;
        }
    }

    /// <summary>
    /// One display row of userList. All shown fields are strings, and num holds the 1-based rank
    /// set after sorting.
    /// </summary>
    class localData
    {
        public string num { get; set; }

        public string JHMC { get; set; }

        public string GXSJ { get; set; }

        public string LZ { get; set; }

        public string LG { get; set; }

        public string ZJGL { get; set; }

        /// <summary>
        /// Integer key read by CompareSort; it holds maxWin, maxFail or winProbability, depending
        /// on which list the row is in.
        /// </summary>
        public int sort { get; set; }
    }
    /// <summary>
    /// One-way converter that appends a percent sign, so "62" displays as "62%". The value must be
    /// a string or null, because the cast throws on other types, and ConvertBack always throws.
    /// </summary>
    public class WinningRateValueConverter : IValueConverter
    {
        public static WinningRateValueConverter instance = new WinningRateValueConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (string)value + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
