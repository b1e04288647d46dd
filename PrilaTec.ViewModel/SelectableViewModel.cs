/*
 * Adds a selection flag whose setter always raises change notification, even when the value is
 * unchanged.
 */
namespace PrilaTec.ViewModel
{
    public class SelectableViewModel : CalsazaViewModelBase
    {
        protected bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
