using System.Drawing;
using System.IO;
using System.Net.Http;

namespace Tools
{
    public static class ImageTools
    {
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// 下载网络图片
        /// </summary>
        public static Image GetImageFromNet(this string url)
        {
            return Image.FromStream(new MemoryStream(http.GetByteArrayAsync(url).GetAwaiter().GetResult()));
        }
    }
}
