/*
 * Sends a password change to the service after checking that all three fields are filled. The
 * result comes back through the API's change-password event, and the fields are cleared only when
 * it reports success.
 */
namespace PelbeNor.View
{
    using System.Windows.Controls;

    using PelbeNor.API;

    /// <summary>
    /// PageXiuGaiMiMa.xaml 的交互逻辑
    /// </summary>
    public partial class PageXiuGaiMiMa : Page
    {
        public PageXiuGaiMiMa()
        {
            this.InitializeComponent();

            // The outcome arrives through this event, not from the ChangePasswork call.
            App.PelbeNorApi.eventChangePassWord += this.PelbeNorApi_eventChangePassWord;
        }

        private void PelbeNorApi_eventChangePassWord(bool isSuccess)
        {
            if (isSuccess)
            {
                // Clearing is passed to ThreadHelper.ViewThreadExecute because the event is raised
                // by the API object. On failure the fields keep their text so it can be corrected.
                ThreadHelper.ViewThreadExecute(() =>
                    {
                        this.OldPassword.Clear();
                        this.NewPassword.Clear();
                        this.ReNewPassword.Clear();
                    });
            }
        }

        private void Confirm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only emptiness is checked here. All three values, including the confirmation, go to
            // ChangePasswork unchanged.
            if (string.IsNullOrEmpty(this.OldPassword.Text) || string.IsNullOrEmpty(this.NewPassword.Text) || string.IsNullOrEmpty(this.ReNewPassword.Text))
            {
                System.Windows.MessageBox.Show("请输入正确的密码!");
                return;
            }

            App.PelbeNorApi.ChangePasswork(this.OldPassword.Text, this.NewPassword.Text, this.ReNewPassword.Text);
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OldPassword.Clear();
            this.NewPassword.Clear();
            this.ReNewPassword.Clear();
        }
    }
}
