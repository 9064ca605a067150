using System.Windows;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// 充值码充值时填写QQ号
    /// </summary>
    public partial class WriteQQControlWindow : Window
    {
        private readonly string code;

        public WriteQQControlWindow(string code)
        {
            InitializeComponent();
            this.code = code;
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(QQ.Text.Trim()))
            {
                MessageBox.Show("请输入QQ号!");
                return;
            }
            App.PelbeNorApi.rechargeCode(code, QQ.Text.Trim());
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
