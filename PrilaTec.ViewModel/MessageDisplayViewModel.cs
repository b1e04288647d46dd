/*
 * Owns one view model for each message kind and listens on the default Messenger under four
 * tokens. Each handler hides the other three kinds, updates the matching one from the received
 * container, and makes it CurrentMessage, so one message is shown at a time. Tip starts as
 * CurrentMessage before any message arrives.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Models.Message;

namespace PrilaTec.ViewModel
{
    public class MessageDisplayViewModel : CalsazaViewModelBase
    {
        public Message.MessageTipViewModel Tip { get; set; }
        public Message.MessageConfirmViewModel Confirm { get; set; }
        public Message.MessageConfirmCancleViewModel ConfirmCancle { get; set; }
        public Message.MessageDownloadViewModel Download { get; set; }
        
        private Message.MessageBaseViewModel _currentMessage;
        /// <summary>
        /// Always points at one of the four child view models and raises a change notification on
        /// each set.
        /// </summary>
        public Message.MessageBaseViewModel CurrentMessage
        {
            get { return _currentMessage; }
            set
            {
                _currentMessage = value;
                RaisePropertyChanged(() => CurrentMessage);
            }
        }

        public MessageDisplayViewModel()
        {
            Tip = new Message.MessageTipViewModel();
            Confirm = new Message.MessageConfirmViewModel();
            ConfirmCancle = new Message.MessageConfirmCancleViewModel();
            Download = new Message.MessageDownloadViewModel();
            CurrentMessage = Tip;

            // Download messages use their own container type. Download.Update both shows the
            // dialog and starts the transfer.
            Messenger.Default.Register<MessageDownloadContainer>(this, MessengeTokens.MsgDownload, (info) =>
            {
                // Setting IsShowTipButton to false on a hidden tip also calls Begin on its loading
                // storyboard through that property's setter. The confirm and confirm-cancel
                // handlers do the same.
                Tip.IsShow = false; Tip.IsShowTipButton = false;
                Confirm.IsShow = false;
                ConfirmCancle.IsShow = false;
                Download.Update(info);
                CurrentMessage = Download;
            });
                        
            // The tip handler leaves Tip's flags alone and lets Tip.Update set IsShowTipButton
            // from the container.
            Messenger.Default.Register<MessageContainer>(this, MessengeTokens.MsgTip, (info) =>
            {
                Confirm.IsShow = false;
                ConfirmCancle.IsShow = false;
                Download.IsShow = false;
                // Updating before switching CurrentMessage means the tip already holds its new
                // content when the display changes to it.
                Tip.Update(info);
                CurrentMessage = Tip;
            });

            Messenger.Default.Register<MessageContainer>(this, MessengeTokens.MsgConfirm, (info) =>
            {
                Tip.IsShow = false; Tip.IsShowTipButton = false;
                ConfirmCancle.IsShow = false;
                Download.IsShow = false;
                Confirm.Update(info);
                CurrentMessage = Confirm;
            });

            Messenger.Default.Register<MessageContainer>(this, MessengeTokens.MsgConfirmCancle, (info) =>
            {
                Confirm.IsShow = false;
                Tip.IsShow = false; Tip.IsShowTipButton = false;
                Download.IsShow = false;
                ConfirmCancle.Update(info);
                CurrentMessage = ConfirmCancle;
            });

        }
        
    }
}
