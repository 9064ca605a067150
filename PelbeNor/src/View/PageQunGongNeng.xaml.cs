/*
 * Declares a plain holder pairing a phase number with an award number, and an empty page whose
 * constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelbeNor.Common;
using PelbeNor.API;
using PelbeNor.FromControl;
using Socket.DataPackRecive;

namespace PelbeNor.View
{
    /// <summary>
    /// Both fields are public strings, and the constructor stores its arguments exactly as given,
    /// with no checks, so a null argument stays null.
    /// </summary>
    internal class histroyPlanList
    {
        public string phaseNum;
        public string awardNum;

        public histroyPlanList(string num, string number)
        {
            this.phaseNum = num;
            this.awardNum = number;
        }
    }
    /// <summary>
    /// PageQunGongNeng.xaml 的交互逻辑
    /// </summary>
    public partial class PageQunGongNeng : Page
    {
        public PageQunGongNeng()
        {
            InitializeComponent();
          
        }
    }
}
