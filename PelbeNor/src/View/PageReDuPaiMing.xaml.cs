/*
 * Lists plan popularity rows from the server and, on a double-click or the row button, opens the
 * chosen plan in PageQuanBuJiHua. Each Loaded subscribes once to eventReceivePopularityData and
 * requests fresh data. The handler maps each row's numeric lottery id to a lottery name from
 * PageQuanBuJiHua.lotteryIds_Data, and drops rows it cannot map. Opening a plan reaches through
 * MainWindow.MediumFrame to PageMedium, sets the lottery, phase count and planner on the plan
 * page, checks the matching plan button in each of the four button groups, then switches
 * PageMedium to its second tab.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelbeNor.API;

namespace PelbeNor.View
{
    /// <summary>
    /// PageReDuPaiMing.xaml 的交互逻辑
    /// </summary>
    public partial class PageReDuPaiMing : Page
    {
        /// <summary>
        /// Reused across updates. It is cleared and refilled each time data arrives.
        /// </summary>
        List<thisPopularity> popData = new List<thisPopularity>();

        public PageReDuPaiMing()
        {
            InitializeComponent();
          
            // The handler is removed and then added, so repeated loads keep one subscription.
            // Every load also asks for new data.
            Loaded += (x, y) => { App.PelbeNorApi.eventReceivePopularityData -= PelbeNorApi_eventReceivePopularityData; App.PelbeNorApi.eventReceivePopularityData += PelbeNorApi_eventReceivePopularityData; App.PelbeNorApi.GetPopularityData(); };
        }

        void PelbeNorApi_eventReceivePopularityData(List<Socket.DataPackRecive.popularity> obj)
        {
            popData.Clear();
            foreach (var item in obj)
            {
                thisPopularity o = new thisPopularity();
                // Ids are compared as strings, so LotteryId 5 matches "5". If several entries
                // match, the last one wins. The view model's LotteryId then holds the lottery
                // name, not the id.
                foreach (var k in PageQuanBuJiHua.lotteryIds_Data)
                {
                    if (k.Lottery_id == item.LotteryId.ToString())
                    {
                        o.LotteryId = k.Lottery_name;
                    }
                }
                // Rows whose lottery is not in lotteryIds_Data are dropped.
                if (o.LotteryId != null)
                {
                    o.Planner = item.Planner;
                    o.Planname = item.Planname;
                    o.PhaseCount = item.PhaseCount;
                    o.Popularity = item.Popularity;
                    popData.Add(o);
                }
                

            }
            // Items are added directly instead of through ItemsSource, so the list is cleared
            // before it is refilled.
            ThreadHelper.ViewThreadExecute(() =>
            {
                userList.Items.Clear();
                for (int i = 0; i < popData.Count; i++)
                {
                    userList.Items.Add(popData[i]);
                }
            });
            
         
        }

        private void UserList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
            // Nothing is done when a double-click lands with no row selected.
            thisPopularity pop = (thisPopularity)userList.SelectedItem;
            if (pop == null)
                return;
            string lotteryId = pop.LotteryId;
            string planner = pop.Planner;
            string planName = pop.Planname;
            int phaseCount = pop.PhaseCount;

            // Assumes the window is a MainWindow whose MediumFrame shows a PageMedium, with the
            // plan page in its QuanBuJiHua frame. The casts throw otherwise.
            PageMedium page = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PelbeNor.View.PageQuanBuJiHua pageQuanBuJiHua = (PageQuanBuJiHua)page.QuanBuJiHua.Content;
            // LotteryComboBox is selected by the lottery name that LotteryId now holds.
            pageQuanBuJiHua.LotteryComboBox.SelectedValue = lotteryId;
            // The phase combo's index is one less than the count, so a PhaseCount of 3 selects
            // index 2.
            pageQuanBuJiHua.phaseCount.SelectedIndex = phaseCount - 1;
            pageQuanBuJiHua.PlanComboBox.SelectedValue = planner;
            // Every child of each group is cast to ToggleButton. checkButton runs only when a
            // button changes from unchecked to checked, so an already checked plan is not toggled
            // again. The group's tab is selected either way.
            foreach (ToggleButton item in pageQuanBuJiHua.DWDJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab1.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.ZXJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab2.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.SHJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab3.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.ZUXJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab4.IsSelected = true;
                }

            }

            // Switches PageMedium to its tab at index 1.
            page.thisTab.SelectedIndex = 1;

        }

        private void CheckPlan_Click(object sender, RoutedEventArgs e)
        {

            // Climbs from the Button through its Grid and Border to the ListBoxItem in the item
            // template. Changing the template's nesting makes the as-cast yield null.
            thisPopularity pop = (thisPopularity)(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(sender as Button))) as ListBoxItem).DataContext;

            string lotteryId = pop.LotteryId;
            string planner = pop.Planner;
            string planName = pop.Planname;
            int phaseCount = pop.PhaseCount;

            // Repeats the double-click steps. Changes to one handler need the same change in the
            // other.
            PageMedium page = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PelbeNor.View.PageQuanBuJiHua pageQuanBuJiHua = (PageQuanBuJiHua)page.QuanBuJiHua.Content;
            pageQuanBuJiHua.LotteryComboBox.SelectedValue = lotteryId;
            pageQuanBuJiHua.phaseCount.SelectedIndex = phaseCount - 1;
            pageQuanBuJiHua.PlanComboBox.SelectedValue = planner;
            foreach (ToggleButton item in pageQuanBuJiHua.DWDJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab1.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.ZXJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab2.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.SHJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab3.IsSelected = true;
                }

            }
            foreach (ToggleButton item in pageQuanBuJiHua.ZUXJH.Children)
            {
                if (item.Content.Equals(planName))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(planName);
                    }
                    pageQuanBuJiHua.PlanTab4.IsSelected = true;
                }

            }
          
            page.thisTab.SelectedIndex = 1;
        }
        /// <summary>
        /// Row view model bound by the item template. LotteryId holds the lottery name after
        /// mapping.
        /// </summary>
        class thisPopularity
        {
            

            public string LotteryId { get; set; }

            public string Planner { get; set; }

            public string Planname { get; set; }

            public int PhaseCount { get; set; }

            public int Popularity { get; set; }
        }
    }
}
