using GalaSoft.MvvmLight.Command;
using System;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class ActionCommand : RelayCommand
    {
        public ActionCommand(Action execute) : base(execute)
        {
        }
    }

    /// <summary>
    /// A command that runs an action with the view's command parameter.
    /// </summary>
    public class ActionCommand<T> : RelayCommand<T>
    {
        public ActionCommand(Action<T> execute) : base(execute)
        {
        }
    }
}
