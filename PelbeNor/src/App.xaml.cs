using Socket.MsgHandler;
using System;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace PelbeNor
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public static string soft_id = "303";
        public static PelbeNorMsgHanler PelbeNorApi;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            #region 全局异常处理
            //UI线程异常注册
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //非UI线程异常
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);



            #endregion
        }
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string strErrorMsg = GetExceptionMsg(e.ExceptionObject as Exception, e.ToString());

            PelbeNor.API.PLogs.Error("", strErrorMsg);
        }
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string strErrorMsg = GetExceptionMsg(e.Exception, e.ToString());

            PelbeNor.API.PLogs.Error("", strErrorMsg);
        }

        private static string GetExceptionMsg(Exception ex, string backStr)
        {
            StringBuilder sbEx = new StringBuilder();
            sbEx.AppendLine("****************************异常文本****************************");
            sbEx.AppendLine("【出现时间】：" + DateTime.Now.ToString());
            if (ex != null)
            {
                sbEx.AppendLine("【异常类型】：" + ex.GetType().Name);
                sbEx.AppendLine("【异常信息】：" + ex.Message);
                sbEx.AppendLine("【堆栈调用】：" + ex.StackTrace);
            }
            else
            {
                sbEx.AppendLine("【未处理异常】：" + backStr);
            }
            sbEx.AppendLine("***************************************************************");
            return sbEx.ToString();
        }
    }
}
