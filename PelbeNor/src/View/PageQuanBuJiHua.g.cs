#pragma warning disable 1591

namespace PelbeNor.View {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using PelbeNor.API;
    using PelbeNor.ChildWindow;
    using PelbeNor.Control;
    using PelbeNor.Model;
    using PelbeNor.Tools;
    
    
    /// <summary>
    /// PageQuanBuJiHua
    /// </summary>
    public partial class PageQuanBuJiHua : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector {
        
        
        #line 78 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox LotteryComboBox;
        
        #line default
        #line hidden
        
        
        #line 79 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Button HistoryPlan;
        
        #line default
        #line hidden
        
        
        #line 86 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TextBlock Phase;
        
        #line default
        #line hidden
        
        
        #line 87 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TextBlock TimeLeft;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.StackPanel HistoryNumberPanel;
        
        #line default
        #line hidden
        
        
        #line 93 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox Font;
        
        #line default
        #line hidden
        
        
        #line 95 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox FontSize;
        
        #line default
        #line hidden
        
        
        #line 97 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox FontColor;
        
        #line default
        #line hidden
        
        
        #line 115 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Button SharToQQ;
        
        #line default
        #line hidden
        
        
        #line 116 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox phaseCount;
        
        #line default
        #line hidden
        
        
        #line 118 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox AllDayPlan;
        
        #line default
        #line hidden
        
        
        #line 125 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Button ShowAllDayPlan;
        
        #line default
        #line hidden
        
        
        #line 134 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TextBox planDataShow;
        
        #line default
        #line hidden
        
        
        #line 137 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Button CopyNum;
        
        #line default
        #line hidden
        
        
        #line 147 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ListBox CalcedPlanList;
        
        #line default
        #line hidden
        
        
        #line 157 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Grid plangrid;
        
        #line default
        #line hidden
        
        
        #line 161 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Grid topGrid;
        
        #line default
        #line hidden
        
        
        #line 179 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ComboBox PlanComboBox;
        
        #line default
        #line hidden
        
        
        #line 196 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TabControl PlanTabControl;
        
        #line default
        #line hidden
        
        
        #line 198 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TabItem PlanTab1;
        
        #line default
        #line hidden
        
        
        #line 199 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ScrollViewer scrList;
        
        #line default
        #line hidden
        
        
        #line 201 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.WrapPanel DWDJH;
        
        #line default
        #line hidden
        
        
        #line 251 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TabItem PlanTab2;
        
        #line default
        #line hidden
        
        
        #line 252 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ScrollViewer scrList1;
        
        #line default
        #line hidden
        
        
        #line 254 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.WrapPanel ZXJH;
        
        #line default
        #line hidden
        
        
        #line 304 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TabItem PlanTab3;
        
        #line default
        #line hidden
        
        
        #line 305 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ScrollViewer scrList2;
        
        #line default
        #line hidden
        
        
        #line 307 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.WrapPanel SHJH;
        
        #line default
        #line hidden
        
        
        #line 401 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.TabItem PlanTab4;
        
        #line default
        #line hidden
        
        
        #line 402 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ScrollViewer scrList3;
        
        #line default
        #line hidden
        
        
        #line 404 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.WrapPanel ZUXJH;
        
        #line default
        #line hidden
        
        
        #line 554 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Grid putPop;
        
        #line default
        #line hidden
        
        
        #line 555 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Primitives.Popup planShow;
        
        #line default
        #line hidden
        
        
        #line 561 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Grid grid_1;
        
        #line default
        #line hidden
        
        
        #line 567 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.Grid grid_2;
        
        #line default
        #line hidden
        
        
        #line 569 "..\..\..\View\PageQuanBuJiHua.xaml"
        internal System.Windows.Controls.ListView historyList;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/玄武计划2.31;component/view/pagequanbujihua.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\PageQuanBuJiHua.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.LotteryComboBox = ((System.Windows.Controls.ComboBox)(target));
            
            #line 78 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.LotteryComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.LotteryComboBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 2:
            this.HistoryPlan = ((System.Windows.Controls.Button)(target));
            
            #line 79 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.HistoryPlan.Click += new System.Windows.RoutedEventHandler(this.HistoryPlan_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.Phase = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.TimeLeft = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.HistoryNumberPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 6:
            this.Font = ((System.Windows.Controls.ComboBox)(target));
            
            #line 93 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.Font.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.Font_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 7:
            this.FontSize = ((System.Windows.Controls.ComboBox)(target));
            
            #line 95 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.FontSize.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.FontSize_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 8:
            this.FontColor = ((System.Windows.Controls.ComboBox)(target));
            
            #line 97 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.FontColor.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.FontColor_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 9:
            this.SharToQQ = ((System.Windows.Controls.Button)(target));
            
            #line 115 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.SharToQQ.Click += new System.Windows.RoutedEventHandler(this.SharToQQ_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.phaseCount = ((System.Windows.Controls.ComboBox)(target));
            
            #line 116 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.phaseCount.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.PhaseCount_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 11:
            this.AllDayPlan = ((System.Windows.Controls.ComboBox)(target));
            
            #line 118 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.AllDayPlan.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.AllDayPlan_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 12:
            this.ShowAllDayPlan = ((System.Windows.Controls.Button)(target));
            
            #line 125 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.ShowAllDayPlan.Click += new System.Windows.RoutedEventHandler(this.ShowAllDayPlan_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.planDataShow = ((System.Windows.Controls.TextBox)(target));
            return;
            case 14:
            this.CopyNum = ((System.Windows.Controls.Button)(target));
            
            #line 137 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.CopyNum.Click += new System.Windows.RoutedEventHandler(this.CopyNum_Click);
            
            #line default
            #line hidden
            return;
            case 15:
            this.CalcedPlanList = ((System.Windows.Controls.ListBox)(target));
            return;
            case 16:
            this.plangrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 17:
            this.topGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 18:
            this.PlanComboBox = ((System.Windows.Controls.ComboBox)(target));
            
            #line 179 "..\..\..\View\PageQuanBuJiHua.xaml"
            this.PlanComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.PlanComboBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 19:
            this.PlanTabControl = ((System.Windows.Controls.TabControl)(target));
            return;
            case 20:
            this.PlanTab1 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 21:
            this.scrList = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 22:
            this.DWDJH = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 23:
            this.PlanTab2 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 24:
            this.scrList1 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 25:
            this.ZXJH = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 26:
            this.PlanTab3 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 27:
            this.scrList2 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 28:
            this.SHJH = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 29:
            this.PlanTab4 = ((System.Windows.Controls.TabItem)(target));
            return;
            case 30:
            this.scrList3 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 31:
            this.ZUXJH = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 32:
            this.putPop = ((System.Windows.Controls.Grid)(target));
            return;
            case 33:
            this.planShow = ((System.Windows.Controls.Primitives.Popup)(target));
            return;
            case 34:
            this.grid_1 = ((System.Windows.Controls.Grid)(target));
            return;
            case 35:
            this.grid_2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 36:
            this.historyList = ((System.Windows.Controls.ListView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
