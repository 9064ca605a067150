/*
 * Shows the signed-in user's group: the owner and its members in a list, quota counters, and a
 * live expiry text. Member deletions and permission changes go to App.PelbeNorApi. Data comes from
 * GetAdminQun: the page fills itself on Loaded if data already exists, and again each time
 * EventAdminQunUpdate fires, always rebuilding personnels with the owner at index 0. Row positions
 * in userList equal indexes in personnels, and the context menu and both bulk buttons rely on
 * that. Checked rows are read from the CheckBoxes in the generated rows, not from the bound check
 * field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PelbeNor.API;
using Socket.DataPackRecive;
using PelbeNor.ChildWindow;
using System.Windows.Threading;
using PelbeNor.FromControl;
using PelbeNor.Common;

namespace PelbeNor.View
{
    public partial class PageQunGuanLi : Page
    {
        /// <summary>
        /// Backing list for userList. Index 0 is always the owner row and the members follow in
        /// UserComparer order, so a ListBox index can be used directly as an index here.
        /// </summary>
        List<PersonnelManageDataModel> personnels= new List<PersonnelManageDataModel>();
        /// <summary>
        /// Polls the expiry text ten times a second, so OverdueTime follows StrReTime without
        /// needing an event.
        /// </summary>
        DispatcherTimer timer1 = new DispatcherTimer();

        public PageQunGuanLi()
        {
            InitializeComponent();
          
            
            timer1.Interval = TimeSpan.FromSeconds(0.1);
            timer1.Tick+=new EventHandler(timer1_Tick);
            timer1.Start();

            // Loaded can fire more than once, for example when the page is shown again in a frame.
            // Removing the handler before adding it keeps exactly one subscription, so one update
            // never refreshes the page twice.
            Loaded += (x, y) =>
            {
                App.PelbeNorApi.EventAdminQunUpdate -= PelbeNorApi_EventAdminQunUpdate;
                App.PelbeNorApi.EventAdminQunUpdate += PelbeNorApi_EventAdminQunUpdate;
                // With no group data yet, the list and counters stay empty until
                // EventAdminQunUpdate fires.
                if (App.PelbeNorApi.GetAdminQun != null)
                {
                    
                    UpdateListView();
                    UpdateInformation();
                }
               
            };
        }

        /// <summary>
        /// The event may arrive off the UI thread, so both refreshes are marshalled through
        /// ThreadHelper.
        /// </summary>
        void PelbeNorApi_EventAdminQunUpdate()
        {
            ThreadHelper.ViewThreadExecute( () => { UpdateListView(); UpdateInformation(); });
        }

        private static List<int> checkedItem = new List<int>();

        /// <summary>
        /// Sorts the member list in place on the shared GetAdminQun object, then starts a fresh
        /// personnels list so rows from an earlier update are dropped.
        /// </summary>
        private void UpdateListView()
        {
            var adminQun = App.PelbeNorApi.GetAdminQun;
            adminQun.user.Sort(new UserComparer());
            personnels = new List<PersonnelManageDataModel>();
            AddDGVAdmin(adminQun.user);
        }

        /// <summary>
        /// The owner is not in adminQun.user, so it is built as a row here from adminQun.admin and
        /// added first. Its power is null, and over_time is used as its expiry.
        /// </summary>
        private void AddDGVAdmin(List<UserItem> dataUser)
        {
            var adminQun = App.PelbeNorApi.GetAdminQun;
            personnels.Add(new PersonnelManageDataModel(new UserItem() { id = adminQun.admin.id, on_line_time = adminQun.admin.on_line_time, power = null, sub_expire_time = adminQun.admin.over_time, username = adminQun.admin.username,sub_login_time = adminQun.admin.sub_login_time }));
            AddDGV(dataUser);
        }

        /// <summary>
        /// Sorts the members again and appends them after the owner row.
        /// </summary>
        private void AddDGV(List<UserItem> data)
        {
            data.Sort(new UserComparer());
            
            data.ForEach(i => personnels.Add(new FromControl.PersonnelManageDataModel(i)));

            
            // When the owner's LeftTime is anything other than "永久", every member showing "0"
            // takes the owner's value instead. For example, if the owner shows X, a member showing
            // "0" also shows X. AlwaysOnline_Click later sends this replaced value.
            if (personnels[0].LeftTime!="永久")
            {
                foreach (var item in personnels)
                {
                    if (item.LeftTime == "0")
                    {
                        item.LeftTime = personnels[0].LeftTime;
                    }
                }

            }
            ThreadHelper.ViewThreadExecute(() =>
            {
                userList.ItemsSource = personnels;
            });
        }


        /// <summary>
        /// The displayed member count includes the owner on both sides. With 4 members and
        /// qun_quota "10", it shows "5/11". int.Parse throws if qun_quota is not a whole number.
        /// </summary>
        private void UpdateInformation()
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                var adminQun = App.PelbeNorApi.GetAdminQun;
                GroupMembers.Text = (adminQun.user.Count+1) + "/" + (int.Parse(adminQun.statistics.qun_quota)+1);
                Administrator.Text = adminQun.statistics.qun_adim_num + "/" + adminQun.statistics.qun_adim;
                AdministratorName.Text = adminQun.admin.username;
                GroupNumbers.Text = adminQun.statistics.qun_quota_num + "/" + adminQun.statistics.qun_quota;

                QQGroupSend.Text = adminQun.statistics.qun_batch_num + "/" + adminQun.statistics.qun_batch;
            });
        }

        /// <summary>
        /// Setting ItemsSource to the same list again would not raise a change. Clearing it to null
        /// first forces the rows to be regenerated, so the CheckBoxes pick up the new check values.
        /// </summary>
        private void ChooseALL_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var item in personnels)
            {
                item.check = true;
            }
            ThreadHelper.ViewThreadExecute(() => 
              {
                  userList.ItemsSource = null;
                  userList.ItemsSource = personnels;
              });

        }

        private void ChooseALL_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in personnels)
            {
                item.check = false;
            }
            ThreadHelper.ViewThreadExecute(() =>
            {
                userList.ItemsSource = null;
                userList.ItemsSource = personnels;
            });

        }


        /// <summary>
        /// The index is used both to protect the owner row and to look up the name in personnels. A
        /// null Power marks the current user as the owner, and that flag is passed to the
        /// permission window both on creation and in initPower after Show.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            int userIndex = userList.SelectedIndex;
            // The menu also opens over the list's empty area, where no row is selected.
            if (userIndex < 0)
                return;
            if (userIndex == 0)
            {
                MessageBox.Show("不能设置群主权限！");
                return;
            }
            string username = personnels[userIndex].UserName;
            var window = WindowQuanXianSheZhi.GetInstance(username, !App.PelbeNorApi.Power.HasValue,App.PelbeNorApi.Power??0);
            window.Show();
            window.initPower(!App.PelbeNorApi.Power.HasValue);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            OverdueTime.Text = App.PelbeNorApi.StrReTime;
        }

        private void UpgradeQun_Click(object sender, RoutedEventArgs e)
        {
           var updateQun =  new UpdateTeamWindow();
           updateQun.Show();
        }

        /// <summary>
        /// Registration needs group data and is allowed only when Power is null, meaning the
        /// current user is the owner.
        /// </summary>
        private void RegistUser_Click(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.GetAdminQun == null)
            {
                MessageBox.Show("您还没有购买群配额，请购买配额后再使用。");
                return;
            }
            if (App.PelbeNorApi.Power == null)
            {
                new RegistSubUserWindow().Show();
            }
            else
            {
                MessageBox.Show("只有群主可以注册成员！");
            }
        }

        /// <summary>
        /// Deletes only the right-clicked member, by id. The owner row at index 0 is refused with a
        /// message.
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            int userIndex = userList.SelectedIndex;
            // The menu also opens over the list's empty area, where no row is selected.
            if (userIndex < 0)
                return;
            if (userIndex == 0)
            {
                MessageBox.Show("不能设置群主权限！");
                return;
            }
            string id = personnels[userIndex].id;
            App.PelbeNorApi.BatchDelete(id);
        }

        /// <summary>
        /// Searches depth-first for an element whose runtime type equals type exactly, so
        /// subclasses do not match. A match stops only the current level's loop. Outer levels keep
        /// scanning, so with several matches the last one reached is kept.
        /// </summary>
        private void FindChildByType(DependencyObject relate, Type type, ref FrameworkElement resElement)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(relate); i++)
            {
                FrameworkElement frame = VisualTreeHelper.GetChild(relate, i) as FrameworkElement;
                if (frame.GetType() == type)
                {
                    resElement = frame;
                    break;
                }
                FindChildByType(frame, type, ref resElement);
            }
        }

        /// <summary>
        /// Counts every item, so itemIndex lines up with personnels. Items whose container has not
        /// been generated have no CheckBox to read and are not collected.
        /// </summary>
        private void DeleteSub_Click(object sender, RoutedEventArgs e)
        {
            List<int> checkedItem = new List<int>();
            int itemIndex = 0;
            foreach (var item in userList.Items)
            {
                if (userList.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem listItem)
                {
                    FrameworkElement itemCheck = null;
                    FindChildByType(listItem, typeof(CheckBox), ref itemCheck);
                    if (itemCheck is CheckBox)
                    {
                        if ((itemCheck as CheckBox).IsChecked == true)
                            checkedItem.Add(itemIndex);
                    }
                }
                itemIndex++;
            }
            // Joins the checked ids with commas and trims the trailing comma. Checked ids 12 and
            // 15 become "12,15". With nothing checked, BatchDelete receives an empty string.
            string users = "";
            foreach (var item in checkedItem)
            {
                // Index 0 is the owner row, which is never deleted here.
                if (item == 0)
                    continue;
                users += personnels[item].id + ",";
            }

            if (users.Length > 0)
                users = users.Substring(0, users.Length - 1);
            App.PelbeNorApi.BatchDelete(users);
            
        }

        /// <summary>
        /// Collects checked rows the same way as DeleteSub_Click, then sends a permission edit for
        /// each one.
        /// </summary>
        private void AlwaysOnline_Click(object sender, RoutedEventArgs e)
		{
			List<int> checkedItem = new List<int>();
			int itemIndex = 0;
			foreach (var item in userList.Items)
			{
                if (userList.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem listItem)
				{
                    FrameworkElement itemCheck = null;
                    FindChildByType(listItem, typeof(CheckBox), ref itemCheck);
                    if (itemCheck is CheckBox)
                    {
                        if ((itemCheck as CheckBox).IsChecked == true)
                            checkedItem.Add(itemIndex);
                    }
				}
				itemIndex++;
			}
            foreach (var item in checkedItem)
            {
                // Index 0 is the owner row, whose power is null and is never edited here.
                if (item == 0)
                    continue;

                string name = personnels[item].UserName;

                // power must parse as an integer.
                var p = int.Parse(personnels[item].power);

                string time = personnels[item].LeftTime;

                // Sets the bit with value 2 and keeps the other bits. A power of "1" becomes 3,
                // and "0" becomes 2.
                p |= 2;

                // The id is looked up by username in the API's member list rather than taken from
                // the row. The value sent as the time is the row's LeftTime, as possibly replaced
                // in AddDGV.
                App.PelbeNorApi.EditPermissions(App.PelbeNorApi.GetAdminQun.user.Find(k => k.username == name).id, p == 0?"":p.ToString(), time);
            }
            
        }


    }
}
