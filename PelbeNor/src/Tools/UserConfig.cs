using Socket.DataPackRecive;
using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// 登录时从服务端取得的客服、官网和广告
    /// </summary>
    public static class UserConfig
    {
        public static List<string> QQGroup = new List<string>();
        public static string IndexUrl;
        public static List<Softad> imgpath = new List<Softad>();
    }
}
