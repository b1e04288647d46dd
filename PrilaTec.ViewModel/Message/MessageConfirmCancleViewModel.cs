/*
 * Backs a dialog whose command closes it and hands a nullable bool to the caller's callback.
 * Update copies that callback from the message container.
 */
using PrilaTec.Models.Message;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace PrilaTec.ViewModel.Message
{
    public class MessageConfirmCancleViewModel : MessageBaseViewModel
    {
        public ActionCommand<bool?> ActionCmd { get; set; }
        public Action<bool?> Callback { get; set; }

        public MessageConfirmCancleViewModel()
        {
            // The callback may be null; the command then only hides the dialog.
            ActionCmd = new ActionCommand<bool?>((result) =>
            {
                IsShow = false;
                if (Callback != null)
                {
                    Callback(result);
                }
            });
        }

        /// <summary>
        /// Runs the base update first, then replaces any previous callback with the one in the new
        /// container.
        /// </summary>
        public override void Update(MessageContainer info)
        {
            base.Update(info);

            Callback = info.ConfirmCancelCallback;
        }
    }
}
