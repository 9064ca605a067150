/*
 * Backs the main window's title-bar buttons. The constructor registers this view model in the
 * shared ViewModels registry and wires the minimize, maximize and close commands to the given
 * window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PelbeNor.ViewModel
{
    public class MainWindowViewModel:BaseViewModel
    {

        private Window mWindow;

        /// <summary>
        /// 最小化命令
        /// </summary>
        public ICommand MinimizeCommand
        {
            get; set;
        }

        /// <summary>
        /// 最大化命令
        /// </summary>
        public ICommand MaximizeCommand
        {
            get;set;
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get; set;
        }

        /// <summary>
        /// 当前电脑屏幕最大化高度
        /// </summary>
        public double WindowMaxmHeight { get; set; } = SystemParameters.MaximizedPrimaryScreenHeight;

        public MainWindowViewModel(Window window)
        {
            // Dictionary.Add throws if a second instance is constructed, because the key is
            // already registered.
            ViewModels.Model.Add(ViewModelEnum.MainWindowViewModel, this);
            mWindow = window;
            MaximizeCommand = new DelegateCommand(() =>
            {
                // XOR with Maximized toggles the state: Normal becomes Maximized, and Maximized
                // becomes Normal.
                mWindow.WindowState ^= WindowState.Maximized;
            });

            MinimizeCommand = new DelegateCommand(() =>
            {
                mWindow.WindowState = WindowState.Minimized;
            });

            CloseCommand = new DelegateCommand(() =>
            {
                // Ends the whole process at once with exit code 0, rather than only closing the
                // window.
                Environment.Exit(0);
            });
        }
    }
}
