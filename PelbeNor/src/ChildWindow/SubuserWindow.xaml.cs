/*
 * Lists the current user's subordinate accounts in a borderless, draggable window. On load it
 * subscribes to the API's result event and then requests the list. Each user in the reply is added
 * to the ListBox on the UI thread.
 */
using PelbeNor.API;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// SubuserWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubuserWindow : Window
    {
        public SubuserWindow()
        {
            InitializeComponent();
            this.Loaded += SubuserWindow_Loaded;
            this.Closed += (s, e) => App.PelbeNorApi.eventReceiveSubordinateUser -= PelbeNorApi_eventReceiveSubordinateUser;
          }

        void SubuserWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing before the request is sent means a reply cannot arrive before the
            // handler is attached.
            App.PelbeNorApi.eventReceiveSubordinateUser += PelbeNorApi_eventReceiveSubordinateUser;
            App.PelbeNorApi.GetSubordinateUser();
        }

        void PelbeNorApi_eventReceiveSubordinateUser(List<Socket.DataPackRecive.SubordinateUser> obj)
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                // Items are appended without clearing the list, so each reply adds to whatever the
                // list already shows.
                foreach (var item in obj)
                {
                    SubUserList.Items.Add(item);
                }
            });
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
