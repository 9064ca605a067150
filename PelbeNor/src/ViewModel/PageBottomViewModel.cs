/*
 * Holds the software name shown at the bottom of the window and raises a change notification only
 * when a different value is assigned.
 */
namespace PelbeNor.ViewModel
{
    public class PageBottomViewModel:BaseViewModel
    {
        private string _softWareName="玄武计划";

        public PageBottomViewModel()
        {
        }

        public string softWareName
        {
            get { return _softWareName; }
            set
            {
                if (_softWareName != value)
                {
                    _softWareName = value;
                    OnPropertyChanged(nameof(softWareName));
                }
            }
        }
    }
}
