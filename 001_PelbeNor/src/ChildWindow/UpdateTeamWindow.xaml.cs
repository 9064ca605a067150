using PelbeNor.API;
using PelbeNor.View;
using Forms=System.Windows.Forms;
using Socket.DataPackRecive;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// UpdateTeamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateTeamWindow : Window
    {
        public UpdateTeamWindow()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
    }
}
