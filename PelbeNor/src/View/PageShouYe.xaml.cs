using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using System.Drawing.Imaging;
using Tools;
using Socket.DataPackRecive;
using PelbeNor.API;

namespace PelbeNor.View
{
    /// <summary>
    /// PageShouYe.xaml 的交互逻辑
    /// </summary>
    public partial class PageShouYe : Page 
    {
        static int imgNumber = 0;
        static int totalImageNumber = 0;
        public static HomePageData list = new HomePageData();
        public static List<System.Drawing.Image> img = new List<System.Drawing.Image>();
        DispatcherTimer timer = new DispatcherTimer();
        public PageShouYe()
        {
            InitializeComponent();
            Loaded += PageShouYe_Loaded;
            timer.Interval = TimeSpan.FromSeconds(4);
            timer.Tick += Timer_Tick;
        }

        private void PageShouYe_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                for (int i = 0; i < UserConfig.imgpath.Count; i++)
                {
                    img.Add(UserConfig.imgpath[i].imgpath.GetImageFromNet());
                }

                totalImageNumber = UserConfig.imgpath.Count;
                MemoryStream ms = new MemoryStream();
                img[0].Save(ms, ImageFormat.Png);
                this.ADImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
            }
            catch 
            {

            }
            App.PelbeNorApi.eventRecieveHomePageData -= PelbeNorApi_eventRecieveHomePageData;
            App.PelbeNorApi.eventRecieveHomePageData += PelbeNorApi_eventRecieveHomePageData;

            App.PelbeNorApi.eventUpdateProclamation -= PelbeNorApi_eventUpdateProclamation;
            App.PelbeNorApi.eventUpdateProclamation += PelbeNorApi_eventUpdateProclamation;
            App.PelbeNorApi.GetHomePageData();            

            if (!timer.IsEnabled)
            {
                timer.IsEnabled = true;
            }
        }

        private void PelbeNorApi_eventUpdateProclamation()
        {
        }

        private void PelbeNorApi_eventRecieveHomePageData(HomePageData obj)
        {
            if (obj == null)
                return;
            list = obj;
            ThreadHelper.ViewThreadExecute(() =>
            {
                try
                {
                    this.OfficialNotice.ItemsSource = list.Notice;
                    this.DisClaimer.Text = list.Disclaimer;
                    this.NoticePanel.Text = list.qunNotice;
                }
                catch 
                {

                }
            });
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                imgNumber += 1;
                if (imgNumber >= totalImageNumber)
                {
                    imgNumber = 0;
                }
                MemoryStream ms = new MemoryStream();

                img[imgNumber].Save(ms, ImageFormat.Png);
                this.ADImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
            }
            catch 
            {

            }
        }

        private void Bt1_Checked(object sender, RoutedEventArgs e)
        {
            if (img.Count > 0)
            {
                MemoryStream ms = new MemoryStream();

                img[0].Save(ms, ImageFormat.Png);
                imgNumber = 0;
                this.ADImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
            }
        }

        private void Bt2_Checked(object sender, RoutedEventArgs e)
        {
            if (img.Count > 1)
            {
                MemoryStream ms = new MemoryStream();

                img[1].Save(ms, ImageFormat.Png);
                imgNumber = 1;
                this.ADImage.Source = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
            }
        }

        private void OfficialNotice_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int index = OfficialNotice.SelectedIndex;
            if (index < 0)
                return;
            MessageBox.Show(list.Notice[index].notice.ToString());
        }

        private void ChangeNotice_Click(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.Power == null)
            {
                App.PelbeNorApi.updateProclamation(NoticePanel.Text);
            }
            else
            {
                int flag = 0;

                if (App.PelbeNorApi.Power != null)
                {
                    flag = App.PelbeNorApi.Power.Value & 1;
                }

                if (flag == 0)
                {
                    MessageBox.Show("您不是管理员，无法修改群公告信息！");
                }
                else
                {
                    App.PelbeNorApi.updateProclamation(NoticePanel.Text);
                }
            }
        }

        private void ADImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StarLink(UserConfig.imgpath[imgNumber].url);
        }

        private static void StarLink(string link)
        {
            try
            {
                System.Diagnostics.Process.Start(link);
            }
            catch 
            {
                try
                {
                    System.Diagnostics.Process.Start("iexplore.exe", link);
                }
                catch 
                {
                    Clipboard.SetDataObject(link);
                    System.Windows.MessageBox.Show("打开异常！请手动使用浏览器打开，链接已复制到剪贴板！");
                }
            }
        }
    }
}
