namespace PelbeNor.ViewModel
{
    /// <summary>
    /// 登录窗口：账号(绑定输入框)，登录后其他页面可从 ViewModels 取得
    /// </summary>
    public class WindowLoginViewModel : BaseViewModel
    {
        private string _userName = "";

        public WindowLoginViewModel()
        {
            ViewModels.Model[ViewModelEnum.WindowLoginViewModel] = this;
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
    }
}
