/*
 * Edits one group member: the admin (1) and always-online (2) power bits and the expiry go through
 * EditPermissions; "取消权限" and "拉黑" go through managementOnline with 0 and 1. Only the owner
 * may grant admin; a member without the admin bit may change nothing.
 */
using Socket.DataPackRecive;
using System.Windows;

namespace PelbeNor.ChildWindow
{
    public partial class WindowQuanXianSheZhi : Window
    {
        private static WindowQuanXianSheZhi instance;
        private UserItem user;
        private int myPower;

        private WindowQuanXianSheZhi()
        {
            InitializeComponent();
            Closed += (s, e) => instance = null;
        }

        /// <summary>
        /// 打开(或复用)权限设置窗口
        /// </summary>
        public static WindowQuanXianSheZhi GetInstance(string userName, bool isOwner, int power)
        {
            instance = instance ?? new WindowQuanXianSheZhi();
            instance.myPower = power;
            instance.user = App.PelbeNorApi.GetAdminQun.user.Find(k => k.username == userName);
            int userPower = int.Parse(instance.user.power ?? "0");
            instance.UserName.Text = userName;
            instance.Admin.IsChecked = (userPower & 1) == 1;
            instance.AlwaysOnline.IsChecked = (userPower & 2) == 2;
            instance.ExpireTime.Text = instance.user.sub_expire_time;
            return instance;
        }

        public void initPower(bool isOwner)
        {
            Admin.IsEnabled = isOwner;
            bool canEdit = isOwner || (myPower & 1) == 1;
            Confirm.IsEnabled = canEdit;
            NoPower.IsEnabled = canEdit;
            BlackList.IsEnabled = canEdit;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            int power = (Admin.IsChecked == true ? 1 : 0) | (AlwaysOnline.IsChecked == true ? 2 : 0);
            App.PelbeNorApi.EditPermissions(user.id, power.ToString(), ExpireTime.Text);
            Close();
        }

        private void NoPower_Click(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.managementOnline(user.id, "0");
            Close();
        }

        private void BlackList_Click(object sender, RoutedEventArgs e)
        {
            App.PelbeNorApi.managementOnline(user.id, "1");
            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
