using System.IO;
using System.Linq;
using System.Reflection;

namespace PelbeNor.API
{
    public static class LoadResourceDll
    {
        /// <summary>
        /// 读取嵌入的资源文件，没有时返回null
        /// </summary>
        public static Stream WriterResource(string fileName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName));
            return name == null ? null : assembly.GetManifestResourceStream(name);
        }
    }
}
