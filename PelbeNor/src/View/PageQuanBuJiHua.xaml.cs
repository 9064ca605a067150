/*
 * Drives a lottery-forecast page: the constructor fills the option lists, and InitFunc starts a
 * countdown timer, subscribes to the App.PelbeNorApi load events and requests the lottery list and
 * the planners. The lottery-list callback fills LotteryComboBox and sets the API's lotteryId to
 * the first lottery. The planner callback builds the plan tabs of the first lottery and loads the
 * newest and past draws; before the lottery list arrives it builds no tabs, and the lottery list's
 * selection change builds them.
 * Toggling a plan button raises eventPlanCheck or eventCancelCheck, whose handlers request one
 * plan's result or drop it. Results land in the shared static planData, whose PlanDataChange event
 * redraws the text box; planData is locked whenever it is changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using PelbeNor.API;
using PelbeNor.ChildWindow;
using PelbeNor.Model;
using System.Media;
using System.Windows.Threading;

using Socket.DataPackRecive;
using Tools;
using Page = System.Windows.Controls.Page;
using TextBox = System.Windows.Controls.TextBox;
namespace PelbeNor.View
{
    public partial class PageQuanBuJiHua : Page
    {
        /// <summary>
        /// Set together with planNo each time a new draw arrives: planNum holds the draw's
        /// comma-separated numbers, and planNo holds its issue text, which is also shown in Phase.
        /// </summary>
        public static string planNum;
        public static string planNo;//期号

        #region Static Fields

        /// <summary>
        /// Planner data of the selected lottery, replaced by the matching Planner_Data entry in
        /// loadPlan and LotteryComboBox_SelectionChanged; when no entry matches, the previous value
        /// stays.
        /// </summary>
        private static PlannerAndPlan LotteryData=new PlannerAndPlan();
        //所有彩种
        public static List<LotteryId> lotteryIds_Data = new List<LotteryId>();
        //计划器
        public static List<lotteryAndPlannerData> Planner_Data = new List<lotteryAndPlannerData>();

        /// <summary>
        /// 当前计算好的计划
        /// </summary>
        public static PlanData planData = new PlanData();

        /// <summary>
        /// Created once by SharToQQ_Click through ShareToQQWindow.GetInstance and reused after
        /// that; because it is static it outlives any one page instance.
        /// </summary>
        public static ShareToQQWindow qqWindow;

        /// <summary>
        /// Raised through InvokeEventPushQQData only after a new draw's full plan result has been
        /// stored, so listeners read an up-to-date planData.
        /// </summary>
        public static event Action eventPushQQData;

        private static bool _qQPushing;

        public static bool QQPushing
        {
            get { return _qQPushing; }
            set { _qQPushing = value; }
        }
        //是否计算全天号码
        public static bool isAllDay = false;

        //期数
        public static string Phasenum = "1";


        #endregion

        #region Fields

        /// <summary>
        /// Contents of the plan buttons currently checked: a button's content is added when it is
        /// checked, removed when it is unchecked, and the list is cleared when the lottery changes.
        /// </summary>
        public List<string> AllPlanRef = new List<string>();

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so timer1_Tick can write TimeLeft directly
        /// every 100 ms.
        /// </summary>
        private DispatcherTimer timer1 = new DispatcherTimer();
        private Popup historyPlanShow = new Popup();

        #endregion

        #region Constructors and Destructors
        public PageQuanBuJiHua()
        {
            // Must run first, because it creates the named controls that the lists below are
            // assigned to.
            InitializeComponent();
            // Loads ConfigHelper.config, which CollectPlan checks for duplicates and then appends
            // to.
            ConfigHelper.ReadConfig();
            // Handlers use the selected index rather than the text: getPhaseNum turns index 0..9
            // into "1".."10".
            phaseCount.ItemsSource = new List<string>()
            {
                "期数1", "期数2", "期数3", "期数4","期数5","期数6","期数7","期数8","期数9","期数10"
            };
            Font.ItemsSource = new List<string>()
            {
                "微软雅黑", "宋体", "黑体", "楷体","Consolas"
            };
            // GetColor switches on these exact strings; a string not matched there shows black.
            FontColor.ItemsSource = new List<string>()
            {
                "黑色", "红色", "绿色", "蓝色"
            };
            // AllDayPlan_SelectionChanged reacts only to index 1, the off choice;
            // ShowAllDayPlan_Click selects index 0.
            AllDayPlan.ItemsSource = new List<string>()
            {
                "已开启全天计划", "关闭此功能"
            };
            // These are boxed doubles, because FontSize_SelectionChanged unboxes SelectedItem with
            // a (Double) cast, and unboxing a boxed int as double throws.
            FontSize.ItemsSource = new List<double>()
            {
                12, 13, 14, 15, 16, 17, 18, 19, 20
            };
            // Starts the timer and the server requests only after every list above exists.
            InitFunc();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Raised with a plan button's content when the button is checked, or through checkButton;
        /// the plan-check handler attached in InitFunc does the work.
        /// </summary>
        public event Action<string> eventPlanCheck;

        public event Action<string> eventCancelCheck;

        /// <summary>
        /// 初始化方法和事件
        /// </summary>
        private void InitFunc()
        {
            //初始化计时器
            this.timer1.Interval = TimeSpan.FromSeconds(0.1);
            this.timer1.Tick += timer1_Tick;
           
            this.timer1.Start();

            // Each handler is attached before its request is sent, so a quick reply still reaches
            // it.
            App.PelbeNorApi.EventLotteryIdLoadComPletion += JalnoRenApi_EventLotteryIdLoadComPletion;
            App.PelbeNorApi.GetLotteryId();

            App.PelbeNorApi.EventPlannerLoadComPletion201 += JalnoRenApiOnEventPlannerLoadComPletion201;
            App.PelbeNorApi.GetPlanner();

            // Nothing is requested here; the new-draw data comes from the requests made in
            // LoadNewPlay and LotteryComboBox_SelectionChanged.
            App.PelbeNorApi.EventNewLotteryLoadComPletion += JalnoRenApiOnEventNewLotteryLoadComPletion;

            //加载历史计划事件
            App.PelbeNorApi.EventHistoryPlanLoadCompletion += JalnoRenApiOnEventHistoryPlanLoadCompletion;

            // planData is static and shared, and its change event is what redraws this page's plan
            // text.
            planData.PlanDataChange += PlanData_PlanDataChange;

            // The page subscribes to its own events, so checkButton and a click both go through
            // the same handling.
            eventPlanCheck += Plan_eventPlanCheck;

            eventCancelCheck += Plan_eventCancelPlan;

            // A single-plan result is appended to planData, while an all-plan result replaces its
            // contents.
            App.PelbeNorApi.EventPlanResultLoadComPletion += OnEventPlanResultLoadComPletion;

            App.PelbeNorApi.EventAllPlanResultLoadComPletion += OnEventAllPlanResultLoadComPletion;
              
        }

        /// <summary>
        /// Stores the list and fills the combo box through ThreadHelper.ViewThreadExecute, since
        /// WPF controls may only be touched on their own thread; a null list keeps the previous
        /// data.
        /// </summary>
        private void JalnoRenApi_EventLotteryIdLoadComPletion(List<LotteryId> obj)
        {
            if (obj == null)
            {
                return;
            }
            lotteryIds_Data = obj;

            ThreadHelper.ViewThreadExecute(loadLottery);
            Thread.Sleep(100);
            // Makes the first lottery the API's current one, which later requests use.
            App.PelbeNorApi.lotteryId = obj[0].Lottery_id;
        }
        /// <summary>
        /// Stores the planners and refreshes PlanComboBox, then builds the plan tabs from the first
        /// lottery's planname list, then asks for the latest and past draws.
        /// </summary>
        private void JalnoRenApiOnEventPlannerLoadComPletion201(List<lotteryAndPlannerData> obj)
        {
            if(obj==null)
            {
                return;
            }
            Planner_Data = obj;
            ThreadHelper.ViewThreadExecute(loadPlan);
            // Finds nothing before the lottery list arrives; its selection change loads the plans.
            var planTemp = Planner_Data.Find(i => i.lotteryId == lotteryIds_Data.FirstOrDefault()?.Lottery_id)?.lotteryData.planname;
            Thread.Sleep(200);
            ThreadHelper.ViewThreadExecute(() =>
            {
                loadPlanners(planTemp);
            });
            ThreadHelper.ViewThreadExecute(LoadNewPlay);
        }
        /// <summary>
        /// Shows the issue number and one styled button per drawn number, stores both values in
        /// planNum and planNo, and plays the tip sound if MainWindow.tipNewPlay is set. For the
        /// numbers "1,5,9", three buttons are added.
        /// </summary>
        private void JalnoRenApiOnEventNewLotteryLoadComPletion(nextPlan data)
        {
            if (data == null)
            {
                return;
            }

            ThreadHelper.ViewThreadExecute(() =>
            {
                this.Phase.Text = data.num;
                var split = data.number.Split(',');
                // Cleared first so the panel never mixes numbers from the previous draw.
                this.HistoryNumberPanel.Children.Clear();
                planNum = data.number;
                planNo = data.num;
                if (MainWindow.tipNewPlay)
                {
                    SoundPlayer sp = new SoundPlayer(Properties.Resources.ResourceManager.GetStream("tip"));
                    sp.Play();
                }
                
                foreach (var s in split)
                {
                    var button = new Button();
                    button.Style = (Style)this.FindResource("lotteryNumber");
                    button.Content = s;
                    this.HistoryNumberPanel.Children.Add(button);
                }

                // Read in OnEventAllPlanResultLoadComPletion, which pushes once and then resets
                // the flag.
                push = true;

                //qq推送
                if (AllPlanRef == null)
                {
                    InvokeEventPushQQData();
                    this.push = false;
                }
            });
        }

        /// <summary>
        /// Rebuilds historyList with one anonymous item per past draw, so anything that shows the
        /// items must refer to phaseNum and awardNum by name.
        /// </summary>
        private void JalnoRenApiOnEventHistoryPlanLoadCompletion(List<historyPlay> data)
        {
            if (data == null)
            {
                return;
            }

            ThreadHelper.ViewThreadExecute(() =>
            {
                this.historyList.Items.Clear();
                foreach (var 历史计划数据 in data)
                {
                    var phaseNum = 历史计划数据.num;
                    var awardNum = 历史计划数据.number;
                    var split = awardNum.Split(',');
                    // Rejoins the numbers with two spaces: "3,7,1" becomes "3  7  1  ", and the
                    // Substring drops the last two characters to give "3  7  1".
                    awardNum = "";
                    foreach (var s in split)
                    {
                        awardNum = awardNum + s + "  ";
                    }
                    awardNum = awardNum.Substring(0, awardNum.Length - 2);
                    this.historyList.Items.Add(new { phaseNum, awardNum });
                }

            });
        }
        /// <summary>
        /// Requests the history and the newest draw once a lottery id is set; any exception from
        /// the request is swallowed, so loading continues.
        /// </summary>
        private void LoadNewPlay()
        {
            this.getPhaseNum();

            try
            {
                if (App.PelbeNorApi.lotteryId != null)
                {
                    App.PelbeNorApi.GetHisToryPlanAndNewPlan(null, null);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lists names rather than ids, so the handlers map the selected name back to a Lottery_id
        /// by scanning lotteryIds_Data; when names repeat, the last match wins.
        /// </summary>
        private void loadLottery()
        {
            if (lotteryIds_Data == null)
            {
                return;
            }
            List<string> lotteryIds = new List<string>();
            foreach (var lid in lotteryIds_Data)
            {
                lotteryIds.Add(lid.Lottery_name);
            }
            this.LotteryComboBox.ItemsSource = lotteryIds;
        }

        /// <summary>
        /// Resolves the selected name to an id, then the id to a planner entry, and lists that
        /// entry's planer items; a name with no match leaves lotteryID empty and LotteryData
        /// unchanged.
        /// </summary>
        private void loadPlan()
        {
            if (lotteryIds_Data == null)
            {
                return;
            }

            String lotteryComboBoxSelectedValue = LotteryComboBox.SelectedValue?.ToString();
            string lotteryID = "";
            foreach (var lotteryId in lotteryIds_Data)
            {
                if (lotteryId.Lottery_name == lotteryComboBoxSelectedValue)
                {
                    lotteryID = lotteryId.Lottery_id;
                }
            }
            foreach (var lPData in Planner_Data)
            {
                if (lotteryID.Equals(lPData.lotteryId))
                {
                    LotteryData = lPData.lotteryData;
                }
            }
            this.PlanComboBox.ItemsSource = LotteryData.planer;
        }

        /// <summary>
        /// Resets state for the new lottery: clears the plan data, the checked-plan list and the
        /// API's checked plans, then sets App.PelbeNorApi.lotteryId, rebinds the plan types and tabs,
        /// selects the first plan type and one period, and requests the newest draw and the
        /// history.
        /// </summary>
        private void LotteryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           

            // planData is shared with the API callbacks, so it is only cleared under its lock.
            lock (planData)
            {
                planData.Dis();
            }
            AllPlanRef.Clear();

            // Keeps the API's checked-plan set in step with the now empty AllPlanRef.
            App.PelbeNorApi.RemoveCheckPlanAll();

            string lotteryComboBoxSelectedValue = LotteryComboBox.SelectedItem.ToString();
            string lotteryID = "";

            foreach (var lotteryId in lotteryIds_Data)
            {
                if (lotteryComboBoxSelectedValue.Equals(lotteryId.Lottery_name))
                {
                    lotteryID = lotteryId.Lottery_id;
                    App.PelbeNorApi.lotteryId = lotteryID;
                    this.HistoryNumberPanel.Children.Clear();
                    App.PelbeNorApi.NewPlay(true);
                }
            }

            foreach (var lPData in Planner_Data)
            {
                if (lotteryID.Equals(lPData.lotteryId))
                {
                    LotteryData = lPData.lotteryData;
                }
            }
            // Set to null first so the control rebinds even when the new list is the same object
            // as the old one.
            this.PlanComboBox.ItemsSource = null;

            this.PlanComboBox.ItemsSource = LotteryData.planer;
            this.PlanComboBox.UpdateLayout();

            // When this changes the selection, it raises PlanComboBox_SelectionChanged, which
            // requests results for the new plan type.
            this.PlanComboBox.SelectedIndex = 0;
            this.phaseCount.SelectedIndex = 0;
            var planTemp = LotteryData.planname;
            if (planTemp != null)
            {
                loadPlanners(planTemp);
            }
            
            lock (planData)
            {
                planData.Dis();
            }
            if (App.PelbeNorApi.lotteryId != null)
            {
                App.PelbeNorApi.NewPlay(true);
            }

            App.PelbeNorApi.HistoryPlay();
        }
        /// <summary>
        /// Entry j of planTemp renames tab j and adds one toggle button per content string, each
        /// wired to Bt_Click and given a favourite context-menu item wired to CollectPlan. Only
        /// entries 0 to 3 have a panel; PlanTabControl must hold at least planTemp.Count tabs for
        /// the Items[j] lookup.
        /// </summary>
        private void loadPlanners(List<Plan> planTemp)
        {
            if(planTemp==null)
            {
                return;
            }
            // Old buttons are removed so a lottery switch does not keep the previous lottery's
            // plans.
            this.DWDJH.Children.Clear();
            this.ZXJH.Children.Clear();
            this.SHJH.Children.Clear();
            this.ZUXJH.Children.Clear();
            for (var j = 0; j < planTemp.Count(); j++)
            {
                (this.PlanTabControl.Items[j] as TabItem).Header = planTemp[j].title;
                var contentCount = planTemp[j].content.Count();
                var cons = planTemp[j].content;
                for (var i = 0; i < contentCount; i++)
                {
                    var cb = new ToggleButton()
                    {
                        Style = (Style)this.FindResource("planToggleButton"),
                        Content = cons[i],
                        ContextMenu = new ContextMenu()
                    };

                    var menuItem = new MenuItem();
                    menuItem.Header = "收藏";
                    menuItem.Click += CollectPlan;
                    cb.ContextMenu.Items.Add(menuItem);
                    switch (j)
                    {
                        case 0:
                            this.DWDJH.Children.Add(cb);
                            break;
                        case 1:
                            this.ZXJH.Children.Add(cb);
                            break;
                        case 2:
                            this.SHJH.Children.Add(cb);
                            break;
                        case 3:
                            this.ZUXJH.Children.Add(cb);
                            break;
                    }

                    cb.Click += Bt_Click;
                }
            }
        }

        /// <summary>
        /// Unchecks the button and stops when the account has expired. Otherwise the new checked
        /// state picks the event: checked raises eventPlanCheck, unchecked raises eventCancelCheck.
        /// The content string is the plan key used in AllPlanRef and planData.
        /// </summary>
        private void Bt_Click(object sender, System.EventArgs e)
        {
            var bt = (ToggleButton)sender;
            if (App.PelbeNorApi.UserExpiry)
            {

                bt.IsChecked = false;
                MessageBox.Show("账户已到期，请购买后使用！");
                return;
            }
            if (bt.IsChecked == true)
            {
                eventPlanCheck?.Invoke(bt.Content?.ToString());
            }
            else
            {
                eventCancelCheck?.Invoke(bt.Content?.ToString());
            }
        }

        /// <summary>
        /// Runs the check path without a click, so it skips the expiry test in Bt_Click and changes
        /// no button's IsChecked.
        /// </summary>
        public void checkButton(string content)
        {
            eventPlanCheck?.Invoke(content);
        }

        /// <summary>
        /// Saves the right-clicked plan as a favourite keyed "period-plantype-content". The content
        /// is cut from the target's ToString() text, starting three characters after "内容" and
        /// ending one character before "IsCheck", so "内容:ABC IsChecked:False" gives "ABC".
        /// </summary>
        private void CollectPlan(object sender, System.EventArgs e)
        {

            String targetText = ContextMenuService.GetPlacementTarget(LogicalTreeHelper.GetParent(sender as MenuItem)).ToString();
            int labelIndex = targetText.IndexOf("内容");
            int labelToIsCheck = targetText.IndexOf("IsCheck")-labelIndex-3;
            var content = targetText.Substring(labelIndex+3,labelToIsCheck-1);
            var lottery = LotteryComboBox.SelectedItem.ToString();
            var stage = phaseCount.SelectedItem.ToString();
            var plan = PlanComboBox.SelectedItem.ToString();
            string key = stage + "-" + plan + "-" + content;

            // An entry with the same key and lottery name shows a message and saves nothing.
            if (ConfigHelper.config != null)
            {
                foreach (var saved in ConfigHelper.config.cPlans)
                {
                    if (saved.planName.Equals(key) && saved.lotteryName.Equals(lottery))
                    {
                        MessageBox.Show("这个计划已经收藏!");
                        return;
                    }

                }
            }

            // With no config yet, a new one is created with this plan as num 1; otherwise num is
            // the count plus one, so the fourth favourite gets 4.
            if (ConfigHelper.config == null)
            {

                var config = new Config();
                var cplan = new CollectedPlan();

                cplan.num = 1;
                cplan.lotteryName = lottery;
                cplan.planName = key;
                cplan.updateTime = DateTime.Now.ToString();
                config.cPlans.Add(cplan);
                ConfigHelper.config = config;
            }
            else
            {
                var config = ConfigHelper.config;
                var cplan = new CollectedPlan();
                cplan.lotteryName = lottery;
                cplan.planName = key;
                cplan.updateTime = DateTime.Now.ToString();
                cplan.num = config.cPlans.Count() + 1;
                config.cPlans.Add(cplan);
            }
            ConfigHelper.SaveConfig();

        }
        /// <summary>
        /// Requests results for every plan of the chosen type over the selected periods; it skips
        /// the null selection that occurs while ItemsSource is reset.
        /// </summary>
        private void PlanComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.PlanComboBox.SelectedItem != null)
            {
                var phasenum = getPhaseNum();

                App.PelbeNorApi.GetPlanResult(phasenum, this.PlanComboBox.SelectedItem.ToString(),isAllDay);

            }
        }

        /// <summary>
        /// Needs a plan type to be selected as well; it also records the period count in the static
        /// Phasenum.
        /// </summary>
        private void PhaseCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.phaseCount.SelectedItem != null && this.PlanComboBox.SelectedItem != null)
            {
                var phasenum = getPhaseNum();
                Phasenum = phasenum; 
                App.PelbeNorApi.GetPlanResult(phasenum, PlanComboBox.SelectedItem.ToString(),isAllDay);
            }
        }

        private void Font_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Font.ItemsSource != null)
            {
                // The item text is passed unchanged as the font family name.
                this.planDataShow.FontFamily = new FontFamily(Font.SelectedItem.ToString());
            }
        }

        private void FontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FontSize.ItemsSource != null)
            {
                this.planDataShow.FontSize = (Double)FontSize.SelectedItem;
            }
        }

        private void FontColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FontColor.Items != null)
            {
                this.planDataShow.Foreground = new SolidColorBrush(GetColor());
            }
        }

        private void HistoryPlan_Click(object sender, RoutedEventArgs e)
        {

            this.planShow.IsOpen = true;
        }

        /// <summary>
        /// Blocked for expired accounts. Otherwise it dims MainWindow through Dimmedoverlay and
        /// shows the one share window, creating it on first use; the page must be hosted in a
        /// MainWindow for the cast to succeed.
        /// </summary>
        private void SharToQQ_Click(object sender, RoutedEventArgs e)
        {
            if (App.PelbeNorApi.UserExpiry)
            {
                MessageBox.Show("请先购买时长再使用此功能！");
                return;
            }
            if(qqWindow == null)
            {
                qqWindow = ShareToQQWindow.GetInstance(this);
                ((MainWindow)Window.GetWindow(this)).Dimmedoverlay.Visibility = Visibility.Visible;
                
                qqWindow.Show();
            }
            else
            {
                ((MainWindow) Window.GetWindow(this)).Dimmedoverlay.Visibility = Visibility.Visible;
                qqWindow.Show();
            }

        }

        /// <summary>
        /// Redraws the plan text with the caret after the last character, and shows CopyNum only
        /// when the text matches the single-form pattern. It writes the same text to PlanResult.txt
        /// in the TEMP folder and refills CalcedPlanList.
        /// </summary>
        private void PlanData_PlanDataChange(PlanData obj)
        {
            if (obj == null)
            {
                return;
            }
            ThreadHelper.ViewThreadExecute(() =>
            {
                this.planDataShow.Text = obj.ToStringToView();
                this.planDataShow.Focus();
                this.planDataShow.Select(this.planDataShow.Text.Length, 0);

                var isDirectPlan = Regex.Match(planDataShow.Text,@"[前|后][二|三]单式").Success;

                if (isDirectPlan)
                {
                    this.CopyNum.Visibility = Visibility.Visible;
                }
                else
                {
                    this.CopyNum.Visibility = Visibility.Collapsed;
                }

                string path = Environment.GetEnvironmentVariable("TEMP") + "/PlanResult.txt";
                if (!File.Exists(path))
                {
                    File.Create(path).Close();
                }

                // FileMode.Create truncates the file, so it always holds only the latest result.
                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.WriteLine(obj.ToStringToView());
                streamWriter.Close();
                fileStream.Close();

                this.CalcedPlanList.Items.Clear();
                var retCalcedData = obj.retCalcedData();
                // The loop walks a ToArray copy taken under the lock, so later changes to the list
                // do not disturb it.
                lock (retCalcedData)
                {
                    foreach (var addItem in retCalcedData.ToArray())
                    {
                        this.CalcedPlanList.Items.Add(addItem);
                    }
                }
            });
        }

        /// <summary>
        /// Asks for that one plan's result over the selected periods and records the plan key once
        /// the request is sent; the result comes back through OnEventPlanResultLoadComPletion, and
        /// any exception from the request is swallowed.
        /// </summary>
        private void Plan_eventPlanCheck(string obj)
        {
            if (obj == null)
            {
                return;
            }

            var phasenum = getPhaseNum();

            try
            {
                if (PlanComboBox.SelectedItem == null)
                {
                    MessageBox.Show("请选择计划种类。");
                    return;
                }
                App.PelbeNorApi.GetOnePlanResult(phasenum ?? "1", PlanComboBox.SelectedItem.ToString(), obj,isAllDay);
                AllPlanRef.Add(obj);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Undoes a check in three places that must stay in step: AllPlanRef, planData (under its
        /// lock) and the API's checked set.
        /// </summary>
        private void Plan_eventCancelPlan(string obj)
        {
            if (obj == null)
            {
                return;
            }

            AllPlanRef.Remove(obj);

            lock (planData)
            {
                planData.Remove(obj);
            }

            App.PelbeNorApi.RemoveCheckPlan(obj);

        }

        /// <summary>
        /// Only the first element of the result list is appended to planData.
        /// </summary>
        private void OnEventPlanResultLoadComPletion(List<PlanResult> data, List<string> planName)
        {
            if (data != null)
            {
                lock (planData)
                {
                    planData.Add(data.First());
                    

                }
            }
        }

        /// <summary>
        /// Replaces planData's contents with the full result set. If a new draw set push, it raises
        /// eventPushQQData once and clears the flag, so each draw leads to one push.
        /// </summary>
        private void OnEventAllPlanResultLoadComPletion(List<PlanResult> data)
        {

            lock (planData)
            {
                planData.SetAllPlan(data.ToList());
            }

            if (push)
            {
                InvokeEventPushQQData();
                push = false;
            }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            
            TimeLeft.Text = App.PelbeNorApi.NextPlanLeftTime;
        }

        protected void InvokeEventPushQQData()
        {
            eventPushQQData?.Invoke();
        }

        /// <summary>
        /// Index 0 gives "1" and index 9 gives "10"; with no selection (-1) it gives "0".
        /// </summary>
        private string getPhaseNum()
        {
            return (phaseCount.SelectedIndex + 1).ToString();
        }

        /// <summary>
        /// Maps the four colour names to Colors values; any other text falls back to black.
        /// </summary>
        private Color GetColor()
        {
            var colorName = FontColor.SelectedItem.ToString();
            var color = Colors.Black;
            switch (colorName)
            {
                case "红色":
                    color = Colors.Red;
                    break;
                case "绿色":
                    color = Colors.Green;
                    break;
                case "蓝色":
                    color = Colors.Blue;
                    break;
                case "黑色":
                    color = Colors.Black;
                    break;
                     
            }
            return color;

        }

        private bool  push = false;
        /// <summary>
        /// Available only when UserExpiryFor2Hours is false. Turns on all-day mode, shows
        /// AllDayPlan at width 123 with the on item selected, hides this button and requests the
        /// current plan type again, if one is selected. Selecting index 0 raises
        /// AllDayPlan_SelectionChanged, which ignores that index.
        /// </summary>
        private void ShowAllDayPlan_Click(object sender, RoutedEventArgs e)
        {
            ThreadHelper.ViewThreadExecute(() =>
            {
                if (App.PelbeNorApi.UserExpiryFor2Hours)
                {
                    MessageBox.Show("此功能因占用服务器过高，只针对购买的用户开放!");
                    return;
                }

                isAllDay = true;
                this.AllDayPlan.Width = 123;
                this.AllDayPlan.SelectedIndex = 0;
                ShowAllDayPlan.Visibility = Visibility.Collapsed;
                var phasenum = getPhaseNum();
                if (PlanComboBox.SelectedItem != null)
                {
                    App.PelbeNorApi.GetPlanResult(phasenum, PlanComboBox.SelectedItem.ToString(), isAllDay);
                }

            });
        }

        /// <summary>
        /// Choosing index 1 reverses ShowAllDayPlan_Click: it collapses the box to width 0, shows
        /// the button again and requests results without all-day mode, if a plan type is selected.
        /// </summary>
        private void AllDayPlan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.AllDayPlan.SelectedIndex == 1)
            {
                ThreadHelper.ViewThreadExecute(() =>
                {
                    isAllDay = false;
                    this.AllDayPlan.Width = 0;
                    ShowAllDayPlan.Visibility = Visibility.Visible;
                    var phasenum = getPhaseNum();
                    if (PlanComboBox.SelectedItem != null)
                    {
                        App.PelbeNorApi.GetPlanResult(phasenum, PlanComboBox.SelectedItem.ToString(), isAllDay);
                    }

                });
            }
        }

        /// <summary>
        /// Copies the last run of 40 to 600 two- or three-digit numbers, each followed by a space,
        /// from the plan text: 40 groups such as "01 " match, 39 do not. The button is visible only
        /// when PlanData_PlanDataChange found the single-form pattern.
        /// </summary>
        private void CopyNum_Click(object sender, RoutedEventArgs e)
        {
            var reg = new Regex(@"(\d{2,3} ){40,600}");
            var matchs = reg.Matches(planDataShow.Text);
            var count = matchs.Count;
            if (count == 0)
            {
                return;
            }
            Clipboard.SetText(matchs[count-1].Groups[0].Value);
            MessageBox.Show("复制号码成功");
        }
        #endregion


    }
}
