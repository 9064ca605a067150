using System;
using System.IO;

namespace PelbeNor.API
{
    public static class PLogs
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 写错误日志到用户数据目录下的 PelbeNor\error.log
        /// </summary>
        public static void Error(string title, string message)
        {
            lock (locker)
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "PelbeNor");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "error.log"), title + message + Environment.NewLine);
            }
        }
    }
}
