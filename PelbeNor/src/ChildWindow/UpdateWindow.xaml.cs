/*
 * Downloads a new version and hands control to an external updater. Loaded starts an async
 * download of versionData.url into updata.tmp in the base directory. It then ends any running
 * UpdateApplication processes and extracts the embedded UpdateApplication.exe to the temp
 * directory. Progress drives progressBar1, and completion records success and closes the window.
 * The Closed handler then starts the updater on success. Each branch of that handler ends by
 * closing the login window.
 */
using PelbeNor.API;
using Forms=System.Windows.Forms;
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Socket.DataPackRecive;

namespace PelbeNor.ChildWindow
{
    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        #region 成员--------------------------------------
        /// <summary>
        /// The login window is closed once this window finishes, whatever the download result.
        /// </summary>
        private WindowLogin _loginForm;
        /// <summary>
        /// 下载成功与否
        /// </summary>
        private bool DownloadSuccess;
        /// <summary>
        /// 下载临时目录
        /// </summary>
        private string UpdateApplicationTemp;

        /// <summary>
        /// Supplies the download url and the update_exp value passed on to the updater.
        /// </summary>
        private VersionNew versionData;
        #endregion
        #region 构造--------------------------------------
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="loginForm"></param>
        /// <param name="data"></param>
        public UpdateWindow(WindowLogin loginForm, VersionNew data)
        {
            InitializeComponent();
            _loginForm = loginForm;
            versionData = data;
            this.Loaded += UpdateWindow_Loaded;
            this.Closed += UpdateWindow_Closed;
            
        }
        #endregion

        private void UpdateWindow_Closed(object sender, EventArgs e)
        {
            Updata_FormClosed();
        }
        #region 方法--------------------------------------
        private void UpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DownLoad(versionData.url);
        }
        /// <summary>
        /// 下载数据
        /// </summary>
        /// <param name="url"></param>
        private void DownLoad(string url)
        {

            WebClient webClient = new WebClient();
            webClient.DownloadProgressChanged += DownloadChange;
            webClient.DownloadFileCompleted += DownloadCompleted;
            // The download runs in the background, so the steps below run while the file is still
            // arriving.
            webClient.DownloadFileAsync(new Uri(url), AppDomain.CurrentDomain.BaseDirectory + "\\updata.tmp");
            webClient.Dispose();
            // Running updaters are ended first, because Windows will not overwrite the file of a
            // running executable, and the 200 ms pause gives them time to exit.
            Process.GetProcessesByName("UpdateApplication").ToList().ForEach(a =>
            {
                a.Kill();
            });
            Thread.Sleep(200);
            // 释放更新程序到临时目录
            ResourceFileRelease("UpdateApplication.exe", out UpdateApplicationTemp);
        }
        /// <summary>
        /// 下载改变进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadChange(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// 下载结束：文件写完且无错误才算成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Counts as a success only when the download had no error and was not cancelled. Close
            // then raises Closed, which runs Updata_FormClosed.
            DownloadSuccess = e.Error == null && !e.Cancelled;
            this.Close();
        }
        /// <summary>
        /// 释放资源文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="temp"></param>
        public static void ResourceFileRelease(string fileName, out string temp)
        {
            using Stream stream = LoadResourceDll.WriterResource(fileName);
            // When the resource is missing, temp is null and no file is written.
            if (stream == null)
            { temp = null; return; }
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);
            // The temp path is used as the folder, with the base directory as a fallback when it
            // is empty. The file is written as temp + fileName.
            temp = System.IO.Path.GetTempPath();
            if (String.IsNullOrEmpty(temp))
            {
                temp = AppDomain.CurrentDomain.BaseDirectory + "\\";
            }
            //存储文件
            FileStream fileStream = new FileStream(temp + fileName, FileMode.Create);
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
        }
        /// <summary>
        /// 修改版本后
        /// </summary>
        private void Updata_FormClosed()
        {
            if (DownloadSuccess)
            {
                try
                {
                    // 获取应用程序文件名
                    string[] arr = Forms.Application.ExecutablePath.Split('\\');
                   
                    // Builds one quoted argument of the form base directory, '@', file name, '@',
                    // update_exp. For example, "C:\App\" with "PelbeNor.exe" gives
                    // "\"C:\App\@PelbeNor.exe@...\"". The file name is the last '\'-separated part
                    // of ExecutablePath.
                    string arguments = "\"" + AppDomain.CurrentDomain.BaseDirectory + "@" + arr[arr.Count() - 1]+"@" + versionData.update_exp + "\"";

                    // The updater is started from the folder where ResourceFileRelease wrote it.
                    Process.Start(UpdateApplicationTemp + "\\UpdateApplication.exe", arguments);

                    PelbeNor.API.ThreadHelper.ViewThreadExecute(()=>
                    {
                        _loginForm.Close();
                    });
                }
                catch (Exception)
                {
                    // A failed start shows the message and then still closes the login window.
                    MessageBox.Show("更新程序启动失败，可能被杀毒软件拦截，请尝试关闭杀毒软件，或设置白名单！");
                    _loginForm.Close();
                }
                
            }
            else
            {
                _loginForm.Close();
            }
        }
        #endregion
    }
}
