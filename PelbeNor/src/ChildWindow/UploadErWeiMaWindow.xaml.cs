/*
 * Uploads the agent's WeChat or Alipay payment QR image. On success it sets the withdrawal type
 * of that channel and PageDaiLiZhongXin.erWeiMa, which enables the withdrawal buttons.
 */
using Microsoft.Win32;
using PelbeNor.API;
using PelbeNor.View;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelbeNor.ChildWindow
{
    public partial class UploadErWeiMaWindow : Window
    {
        private string image;

        public UploadErWeiMaWindow()
        {
            InitializeComponent();
            App.PelbeNorApi.eventUploadErWeiMa += PelbeNorApi_eventUploadErWeiMa;
            Closed += (s, e) => App.PelbeNorApi.eventUploadErWeiMa -= PelbeNorApi_eventUploadErWeiMa;
        }

        private void Choose_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "图片|*.png;*.jpg;*.jpeg;*.bmp" };
            if (dialog.ShowDialog() == true)
            {
                image = Convert.ToBase64String(File.ReadAllBytes(dialog.FileName));
                Preview.Source = new BitmapImage(new Uri(dialog.FileName));
                Upload.IsEnabled = true;
            }
        }

        private void Upload_Click(object sender, RoutedEventArgs e)
        {
            Upload.IsEnabled = false;
            App.PelbeNorApi.UploadErWeiMa(WeChat.IsChecked == true ? "1" : "2", image);
        }

        private void PelbeNorApi_eventUploadErWeiMa(bool success)
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                if (!success)
                {
                    Upload.IsEnabled = true;
                    return;
                }
                if (WeChat.IsChecked == true)
                {
                    PageDaiLiZhongXin.topUpType1 = "1";
                }
                else
                {
                    PageDaiLiZhongXin.topUpType2 = "2";
                }
                PageDaiLiZhongXin.erWeiMa = image;
                Close();
            });
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
