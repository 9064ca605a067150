using System;
using System.Windows;

namespace PelbeNor.API
{
    public static class ThreadHelper
    {
        /// <summary>
        /// 在界面线程上执行(异步投递，调用方立即返回)
        /// </summary>
        public static void ViewThreadExecute(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
