using Newtonsoft.Json;
using System;
using System.IO;

namespace PelbeNor.Model
{
    /// <summary>
    /// 读写用户数据目录下的 PelbeNor\config.json
    /// </summary>
    public static class ConfigHelper
    {
        public static Config config { get; set; }

        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "PelbeNor", "config.json"); }
        }

        /// <summary>
        /// 没有保存过时config为null
        /// </summary>
        public static void ReadConfig()
        {
            config = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Config>(File.ReadAllText(FilePath)) : null;
        }

        public static void SaveConfig()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(config));
        }
    }
}
