/*
 * Loads lottery ids and planner lists for the all-plans page and exposes them as bindable
 * collections. The constructor requests both from App.PelbeNorApi; each completion handler stores
 * its list, then fills LotteryName or PlannersCollect on the UI thread through ViewThreadExecute.
 * Setting SelectedLottery maps the lottery name to its id and replaces PlannersCollect with that
 * lottery's planners. ViewModels.Model is a process-wide registry, keyed by ViewModelEnum, through
 * which view models find each other.
 */
using PelbeNor.API;
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PelbeNor.ViewModel
{
    public class PageQuanBuJiHuaViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised through RaisePropertyChanged by every property setter in this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private WindowLoginViewModel login;

        private List<LotteryId> lotteryIds_Data;
        /// <summary>
        /// 方案Id
        /// </summary>
        public List<LotteryId> LotteryIds_Data
        {
            get { return lotteryIds_Data; }
            set { lotteryIds_Data = value; RaisePropertyChanged("LotteryIds_Data"); }
        }

        private string selectedLottery;

        /// <summary>
        /// 选中彩种
        /// </summary>
        public string SelectedLottery
        {
            get { return selectedLottery; }
            set
            {
                // On a new name, once Planners has arrived, PlannersCollect is rebuilt; before
                // that only the name is stored. If several entries match, the last one in each
                // list wins, and no notification is raised for SelectedLottery itself.
                if (value != selectedLottery)
                {
                    selectedLottery = value;
                    if (Planners != null)
                    {
                        string lotteryIdVal = "";
                        PlannerAndPlan LotteryData = new PlannerAndPlan();
                        // Maps the name to its id. If no name matches, lotteryIdVal stays empty,
                        // and only a planner entry with an empty lotteryId would match it.
                        for (int i = 0; i < LotteryIds_Data.Count(); i++)
                        {
                            if (value == LotteryIds_Data[i].Lottery_name)
                            {
                                lotteryIdVal = LotteryIds_Data[i].Lottery_id;
                            }
                        }

                        for (int i = 0; i < Planners.Count(); i++)
                        {
                            if (lotteryIdVal == Planners[i].lotteryId)
                            {
                                LotteryData = Planners[i].lotteryData;
                            }
                        }
                        List<string> Planner = LotteryData.planer;
                        // Clears and refills the same ObservableCollection instead of replacing
                        // it, so controls bound to it keep tracking it.
                        PlannersCollect.Clear();
                        foreach (var data in Planner)
                        {
                            PlannersCollect.Add(data);
                        }

                    }
                }
                else
                {
                    selectedLottery = value;
                }
            }
        }

        private ObservableCollection<string> plannersCollect = new ObservableCollection<string>();
        public ObservableCollection<string> PlannersCollect
        {
            get { return plannersCollect; }
            set { plannersCollect = value; RaisePropertyChanged("PlannersCollect"); }
        }
        private string selectedPlan;

        /// <summary>
        /// 选中计划
        /// </summary>
        public string SelectedPlan
        {
            get { return selectedPlan; }
            set
            {
                // Both branches raise SelectedPlan, so assigning the current value still sends a
                // notification.
                if (selectedPlan != value)
                {
                    selectedPlan = value;
                    RaisePropertyChanged("SelectedPlan");
                }
                else
                {
                    selectedPlan = value;
                    RaisePropertyChanged("SelectedPlan");
                }
            }
        }

        private List<lotteryAndPlannerData> Planner_Data;//计划Id
        public List<lotteryAndPlannerData> Planners
        {
            get { return Planner_Data; }
            set { Planner_Data = value; RaisePropertyChanged("Planners"); }
        }
        private ObservableCollection<string> lotteryName = new ObservableCollection<string>();
        /// <summary>
        /// 彩种名称
        /// </summary>
        public ObservableCollection<string> LotteryName
        {
            get { return lotteryName; }
            set
            {
                lotteryName = value; RaisePropertyChanged("LotteryName");
            }
        }



        /// <summary>
        /// 彩种名称、计划、人员的切换
        /// </summary>
        public System.Windows.Input.ICommand SelectedIndexChanged
        {
            get; set;
        }  
        #region PlannerActions

        public PageQuanBuJiHuaViewModel()
        {

            // WindowLoginViewModel must already be registered in ViewModels.Model, or the
            // dictionary indexer throws KeyNotFoundException.
            this.login = ViewModels.Model[ViewModelEnum.WindowLoginViewModel] as WindowLoginViewModel;
            InitFunc();
        }
        /// <summary>
        /// 初始化绑定事件
        /// </summary>
        private void InitAction()
        {
            EventChangePlan += EventChangeFunction;//切换计划的事件
        }
        /// <summary>
        /// 初始化方法
        /// </summary>
        private void InitFunc()
        {
            // Each handler is attached before its request is sent, so a reply raised during the
            // call still reaches it.
            App.PelbeNorApi.EventLotteryIdLoadComPletion += HuangMaApi_EventLotteryIdLoadComPletion;
            App.PelbeNorApi.GetLotteryId();

            App.PelbeNorApi.EventPlannerLoadComPletion201 += HuangMaApiOnEventPlannerLoadComPletion201;
            App.PelbeNorApi.GetPlanner();
        }

        private void HuangMaApi_EventLotteryIdLoadComPletion(List<LotteryId> obj)
        {
            LotteryIds_Data = obj;
            ViewThreadExecute(addLotteryName);
        }
        /// <summary>
        /// Appends to LotteryName without clearing it first, so each delivery of lottery ids adds
        /// its names again.
        /// </summary>
        private void addLotteryName()
        {
            for (int i = 0, j = LotteryIds_Data.Count(); i < j; i++)
            {
                LotteryName.Add(LotteryIds_Data[i].Lottery_name);
            }
        }

        private void HuangMaApiOnEventPlannerLoadComPletion201(List<lotteryAndPlannerData> obj)
        {
            Planners = obj;
            ViewThreadExecute(InitLotteryAndPlan);

        }

        /// <summary>
        /// Fills the planner list from the first entry of Planners, so Planners must hold at least
        /// one entry.
        /// </summary>
        private void InitLotteryAndPlan()
        {
            foreach (var item in Planners[0].lotteryData.planer)
            {
                PlannersCollect.Add(item);
            }
        }

        private event Action EventChangePlan;
        private void EventChangeFunction()
        {
        }
        /// <summary>
        /// 请求下期计划的一堆数据
        /// </summary>
        private PlannerAndPlan LotteryData = new PlannerAndPlan();

        #endregion
        private void RaisePropertyChanged(string v)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(v));
        }
        /// <summary>
        /// Queues work on a thread-pool thread that posts fun to the application's dispatcher, so
        /// fun runs later on the UI thread and the caller returns at once. Application.Current must
        /// exist when the pool thread runs.
        /// </summary>
        private static void ViewThreadExecute(Action fun)
        {
            ThreadPool.QueueUserWorkItem((a) =>
            {
                SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(Application.Current.Dispatcher));
                SynchronizationContext.Current.Post(pl =>
                {
                    fun();

                }, null);

            });
        }

    }

    /// <summary>
    /// Entries are added with Dictionary.Add, as MainWindowViewModel does, so each key holds one
    /// instance; the dictionary has no locking.
    /// </summary>
    internal static class ViewModels
    {
        public static Dictionary<ViewModelEnum, System.ComponentModel.INotifyPropertyChanged> Model = new Dictionary<ViewModelEnum, System.ComponentModel.INotifyPropertyChanged>();
    }
}
