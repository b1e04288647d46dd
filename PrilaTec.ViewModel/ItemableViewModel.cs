/*
 * Holds the name, icons and empty flag that a page or tab binds to, on top of the selection flag
 * it inherits. Each setter stores its value and then raises change notification with no equality
 * check, so assigning the same value still notifies bindings.
 */
namespace PrilaTec.ViewModel
{
    /// <summary>
    /// A page or tab with its name and icons.
    /// </summary>
    public class ItemableViewModel : SelectableViewModel
    {
        protected string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        protected string _icon;
        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }

        /// <summary>
        /// CheckIcon and UnCheckIcon are plain strings here; nothing in this class picks one of
        /// them by IsSelected.
        /// </summary>
        protected string _checkIcon;
        public string CheckIcon
        {
            get { return _checkIcon; }
            set
            {
                _checkIcon = value;
                RaisePropertyChanged(() => CheckIcon);
            }
        }

        protected string _unCheckIcon;
        public string UnCheckIcon
        {
            get { return _unCheckIcon; }
            set
            {
                _unCheckIcon = value;
                RaisePropertyChanged(() => UnCheckIcon);
            }
        }

        protected bool _isEmpty;
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                _isEmpty = value;
                RaisePropertyChanged(() => IsEmpty);
            }
        }
    }
}
