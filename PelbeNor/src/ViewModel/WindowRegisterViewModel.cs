using System.Windows;
using System.Windows.Input;

namespace PelbeNor.ViewModel
{
    /// <summary>
    /// 注册窗口：用手机号和短信验证码注册
    /// </summary>
    public class WindowRegisterViewModel : BaseViewModel
    {
        public ICommand RegisterCommand { get; set; }

        public WindowRegisterViewModel(WindowRegister window)
        {
            RegisterCommand = new DelegateCommand(() =>
            {
                if (string.IsNullOrEmpty(window.phoneNumber.Text) || string.IsNullOrEmpty(window.vertifyCode.Text))
                {
                    MessageBox.Show("请输入手机号和验证码!");
                    return;
                }
                App.PelbeNorApi.Register(window.phoneNumber.Text, window.vertifyCode.Text);
            });
        }
    }
}
