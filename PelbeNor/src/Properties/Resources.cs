using System.Resources;

namespace PelbeNor.Properties
{
    /// <summary>
    /// Resources.resx 的资源(开奖提示音 tip)
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("PelbeNor.Properties.Resources", typeof(Resources).Assembly)); }
        }
    }
}
