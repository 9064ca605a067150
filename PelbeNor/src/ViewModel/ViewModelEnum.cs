namespace PelbeNor.ViewModel
{
    /// <summary>
    /// ViewModels 注册表的键
    /// </summary>
    public enum ViewModelEnum
    {
        MainWindowViewModel,
        WindowLoginViewModel
    }
}
