using System.Windows;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// 群主注册群成员
    /// </summary>
    public partial class RegistSubUserWindow : Window
    {
        public RegistSubUserWindow()
        {
            InitializeComponent();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (RegUserName.Text == "" || Password.Password == "" || RePassword.Password == "" || ExpireTime.Text == "")
            {
                MessageBox.Show("请完善所有信息!");
                return;
            }
            App.PelbeNorApi.newReg(RegUserName.Text, Password.Password, RePassword.Password, ExpireTime.Text, Admin.IsChecked == true ? "1" : "0");
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
