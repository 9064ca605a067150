using Socket.SocketBase;
using System.Windows;

namespace PelbeNor.API
{
    /// <summary>
    /// 接口库的提示框，可在任意线程调用
    /// </summary>
    public class MsgBox : IMsgBox
    {
        public void Show(string text)
        {
            Application.Current.Dispatcher.BeginInvoke(() => MessageBox.Show(text));
        }
    }
}
