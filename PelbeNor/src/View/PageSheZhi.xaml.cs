using System.Windows;
using System.Windows.Controls;

namespace PelbeNor.View
{
    /// <summary>
    /// PageSheZhi.xaml 的交互逻辑
    /// </summary>
    public partial class PageSheZhi : Page
    {
        public PageSheZhi()
        {
            InitializeComponent();


        }
    }
}
