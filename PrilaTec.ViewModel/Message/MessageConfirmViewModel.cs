/*
 * Backs a dialog whose command closes it and passes a bool result to the callback. Update takes
 * that callback from the message container.
 */
using PrilaTec.Models.Message;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PrilaTec.ViewModel.Message
{
    public class MessageConfirmViewModel : MessageBaseViewModel
    {
        public ActionCommand<bool> ActionCmd { get; set; }
        
        public Action<bool> Callback { get; set; }

        public MessageConfirmViewModel()
        {
            // Hiding comes before the callback. A null callback is skipped, so the dialog can
            // close with no listener.
            ActionCmd = new ActionCommand<bool>((result) =>
            {
                IsShow = false;
                if (Callback != null)
                {
                    Callback(result);
                }
            });
        }

        public override void Update(MessageContainer info)
        {
            base.Update(info);
            // Each update overwrites the previous callback.
            Callback = info.ConfirmCallback;
        }
    }
}
