using System.Windows;
using System.Windows.Controls;
using PelbeNor.API;

namespace PelbeNor.View
{
    /// <summary>
    /// PageTuiGuangZhongXin.xaml 的交互逻辑
    /// </summary>
    public partial class PageTuiGuangZhongXin : Page
    {
        public PageTuiGuangZhongXin()
        {
            InitializeComponent();
            Loaded += PageTuiGuangZhongXin_Loaded;
        }

        private void PageTuiGuangZhongXin_Loaded(object sender, RoutedEventArgs e)
        {
            Detail.Text = PageShouYe.list.PromotionNotes;
            Code.Text = App.PelbeNorApi.code;
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject("https://www.promo-portal.example/Registration/" + App.PelbeNorApi.code);
            MessageBox.Show("复制完成！");
        }
    }
}
