/*
 * Code-behind for the tab host whose second tab holds the full plan page.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelbeNor.View
{
    public partial class PageMedium : Page
    {
        public PageMedium()
        {
            InitializeComponent();
        }
    }
}
