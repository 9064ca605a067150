/*
 * Lists group packages and opens the selected one. The constructor subscribes to the group-list
 * event and then requests the list, and the list that comes back is bound to QunList on the UI
 * thread. Open_Click sends the selected package's mealid to exchangeQun. The subscription is
 * dropped when the window closes.
 */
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
            App.PelbeNorApi.EventGroupItemsLoadComPletion += PelbeNorApi_EventGroupItemsLoadComPletion;
            Closed += (s, e) => App.PelbeNorApi.EventGroupItemsLoadComPletion -= PelbeNorApi_EventGroupItemsLoadComPletion;
            // The request is sent after the handler is attached, so the reply has a listener.
            App.PelbeNorApi.FoundQunList();
        }

        private void PelbeNorApi_EventGroupItemsLoadComPletion(System.Collections.Generic.List<FoundQunList> list)
        {
            ThreadHelper.ViewThreadExecute(() => QunList.ItemsSource = list);
        }

        /// <summary>
        /// 开通选中的群套餐，成功后软件续费页刷新群配额
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected or the item is not a FoundQunList.
            if (QunList.SelectedItem is FoundQunList meal)
            {
                App.PelbeNorApi.exchangeQun(meal.mealid);
            }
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
