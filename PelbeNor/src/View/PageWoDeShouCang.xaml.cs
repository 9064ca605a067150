/*
 * Lists the saved plans kept in local settings and lets the user open or delete them. The list is
 * rebuilt from ConfigHelper.config each time the page loads. Opening an entry, by double-click or
 * by its row button, splits the entry's planName, pushes the parts into the PageQuanBuJiHua hosted
 * inside the main window's PageMedium, and then switches PageMedium's tabs to that view. Deleting
 * rebuilds the list without the selected entry, renumbers the rest and writes it back to the
 * settings.
 */
namespace PelbeNor.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    using PelbeNor.API;
    using PelbeNor.Model;

    public partial class PageWoDeShouCang : Page
    {
        /// <summary>
        /// Holds the entries shown in the list, in display order. MenuItem_Click relies on index i
        /// here matching row i in CollectPlanList.
        /// </summary>
        private List<CollectedPlan> myCollectedPlan = new List<CollectedPlan>();

        public PageWoDeShouCang()
        {
            this.InitializeComponent();

            // Loading happens on Loaded rather than in the constructor, so the list is rebuilt
            // from freshly read settings each time the page is shown.
            this.Loaded += this.PageWoDeShouCang_Loaded;
        }

        private void PageWoDeShouCang_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            ConfigHelper.ReadConfig();
            // When reading leaves config null, the list keeps whatever it already shows.
            if (ConfigHelper.config != null)
            {
                this.UpdateListView();
            }
        }

        private void UpdateListView()
        {
            var config = ConfigHelper.config;
            // Takes the settings list by reference rather than copying it, so renumbering in
            // MenuItem_Click changes the same objects stored in config.
            this.myCollectedPlan = config.cPlans;
            // Clearing first keeps repeated loads from adding the entries twice.
            this.CollectPlanList.Items.Clear();
            for (int i = 0; i < this.myCollectedPlan.Count(); i++)
            {
                this.CollectPlanList.Items.Add(this.myCollectedPlan[i]);
            }
        }

        private void CollectPlanList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The double-click acts on the selected entry; with nothing selected the handler does
            // nothing.
            var selectedItem = (CollectedPlan)this.CollectPlanList.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            var lotteryname = selectedItem.lotteryName;
            // planName must split on '-' into at least three parts: period count, plan group and
            // plan button label. For example, "a-b-c" gives qishu "a", jihuazhong "b" and jihuahao
            // "c".
            var planname = selectedItem.planName.Split('-');
            var qishu = planname[0];
            var jihuazhong = planname[1];
            var jihuahao = planname[2];
            // This only works while MediumFrame holds a PageMedium whose QuanBuJiHua frame holds a
            // PageQuanBuJiHua.
            PageMedium pageMedium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PageQuanBuJiHua pageQuanBuJiHua = (PageQuanBuJiHua)pageMedium.QuanBuJiHua.Content;
            pageQuanBuJiHua.LotteryComboBox.SelectedValue = lotteryname;
            pageQuanBuJiHua.phaseCount.SelectedValue = qishu;
            pageQuanBuJiHua.PlanComboBox.SelectedValue = jihuazhong;
            // Each of the four button groups is scanned for a button whose label equals jihuahao;
            // a match is checked and its tab selected. If the label appears in several groups, the
            // tab of the last group scanned stays selected.
            foreach (ToggleButton item in pageQuanBuJiHua.DWDJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    // A button that is already checked isn't set again and checkButton isn't
                    // called, so the plan is only brought into view.
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }
                    pageQuanBuJiHua.PlanTab1.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.ZXJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }

                    pageQuanBuJiHua.PlanTab2.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.SHJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }

                    pageQuanBuJiHua.PlanTab3.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.ZUXJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }
                    pageQuanBuJiHua.PlanTab4.IsSelected = true;
                }
            }
            // Switches to tab index 1 only after the lottery, period count, group and button are
            // all in place.
            pageMedium.thisTab.SelectedIndex = 1;
        }

        private void CheckPlan_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Walks up three visual parents, from Button to Grid to Border to ListBoxItem,
            // matching the nesting of the item template in the XAML. Changing that nesting makes
            // selectedItem null.
            var selectedItem = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(sender as System.Windows.Controls.Button))) as ListBoxItem;

            // Uses the row that the clicked button belongs to, not the ListBox selection, so a
            // button in an unselected row still opens that row's plan. The steps after this match
            // the double-click handler.
            CollectedPlan plan = (CollectedPlan)selectedItem.DataContext;
            var lotteryname = plan.lotteryName;
            var planname = plan.planName.Split('-');
            var qishu = planname[0];
            var jihuazhong = planname[1];
            var jihuahao = planname[2];
            PageMedium pageMedium = (PageMedium)((MainWindow)Window.GetWindow(this)).MediumFrame.Content;
            PageQuanBuJiHua pageQuanBuJiHua = (PageQuanBuJiHua)pageMedium.QuanBuJiHua.Content;
            pageQuanBuJiHua.LotteryComboBox.SelectedValue = lotteryname;
            pageQuanBuJiHua.phaseCount.SelectedValue = qishu;
            pageQuanBuJiHua.PlanComboBox.SelectedValue = jihuazhong;
            foreach (ToggleButton item in pageQuanBuJiHua.DWDJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }
                    pageQuanBuJiHua.PlanTab1.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.ZXJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }

                    pageQuanBuJiHua.PlanTab2.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.SHJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }

                    pageQuanBuJiHua.PlanTab3.IsSelected = true;
                }
            }

            foreach (ToggleButton item in pageQuanBuJiHua.ZUXJH.Children)
            {
                if (item.Content.Equals(jihuahao))
                {
                    if (item.IsChecked == false)
                    {
                        item.IsChecked = true;
                        pageQuanBuJiHua.checkButton(jihuahao);
                    }
                    pageQuanBuJiHua.PlanTab4.IsSelected = true;
                }
            }
            pageMedium.thisTab.SelectedIndex = 1;
        }

        private void MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; then no entry is skipped, and the list
            // is only renumbered and saved.
            var selectIndex = this.CollectPlanList.SelectedIndex;
            var myNewCollectedPlan = new List<CollectedPlan>();
            var num = 1;
            for (int i = 0; i < this.myCollectedPlan.Count(); i++)
            {
                if (i != selectIndex)
                {
                    // Surviving entries are renumbered from 1 in order. Deleting the second of
                    // three entries leaves the other two numbered 1 and 2.
                    this.myCollectedPlan[i].num = num++;
                    myNewCollectedPlan.Add(this.myCollectedPlan[i]);
                }
            }

            this.myCollectedPlan = myNewCollectedPlan;
            this.CollectPlanList.Items.Clear();
            for (int i = 0; i < this.myCollectedPlan.Count(); i++)
            {
                this.CollectPlanList.Items.Add(this.myCollectedPlan[i]);
            }

            // The new list replaces config.cPlans before saving, so the deletion is stored and
            // still shows on the next load.
            ConfigHelper.config.cPlans = this.myCollectedPlan;
            ConfigHelper.SaveConfig();
        }
    }
}
