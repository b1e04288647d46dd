/*
 * Shows a progress dialog for one file download. Update fills in the title, content, URL, save
 * path and success callback, then starts an asynchronous WebClient download to that path. Progress
 * events copy the percentage into CurrentValue, which the dialog shows against a TotalValue of
 * 100. Cancelling works in two steps: CancleCmd only sets IsCancle, and the next progress event
 * cancels the transfer and deletes the partial file. The completion handler runs the callback only
 * after a successful download, and then resets the dialog state.
 */
using PrilaTec.Models.Message;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using PrilaTec.Utility;

namespace PrilaTec.ViewModel.Message
{
    public class MessageDownloadViewModel: MessageBaseViewModel
    {
        private int _totalValue;
        public int TotalValue
        {
            get { return _totalValue; }
            set {
                _totalValue = value;
                RaisePropertyChanged(() => TotalValue);
            }
        }

        private int _currentValue;
        public int CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = value;
                RaisePropertyChanged(() => CurrentValue);
            }
        }

        public Action Callback { get; set; }
        public string Url { get; set; }
        public string SavePath { get; set; }

        /// <summary>
        /// Set by CancleCmd, read by the progress handler, and cleared again by the completion
        /// handler.
        /// </summary>
        public bool IsCancle { get; set; }
        public ActionCommand CancleCmd { get; set; }
        private void Cancle()
        {
            IsCancle = true;
        }

        public MessageDownloadViewModel()
        {
            IsShow = false;
            IsCancle = false;
            // ProgressPercentage runs from 0 to 100, so a total of 100 lets CurrentValue be used
            // as is; 42 means 42 of 100.
            TotalValue = 100;
            CurrentValue = 0;

            CancleCmd = new ActionCommand(Cancle);
        }
                
        /// <summary>
        /// Shows the dialog at once, before any bytes arrive.
        /// </summary>
        public void Update(MessageDownloadContainer info)
        {
            IsShow = true;
            Content = info.Content;
            Title = info.Title;

            Url = info.Url;
            SavePath = info.SavePath;
            Callback = info.SuccessCallback;

            using (var wc = new NoKeepAlivesWebClient())
            {
                wc.DownloadProgressChanged += (sender, e) =>
                {
                    // While not cancelled, only the progress value changes. Once cancelled, each
                    // later progress event repeats the cancel and delete until the transfer stops.
                    if (IsCancle == false)
                    {
                        CurrentValue = e.ProgressPercentage;
                    }
                    else
                    {//取消下载时能一定程度释放掉当前的资源
                        wc.CancelAsync();
                        IOHelper.DeleteFile(SavePath);
                    }
                };

                wc.DownloadFileCompleted += (sender, e) =>
                {
                    // A cancelled or failed transfer skips the success callback. Either way the
                    // state is reset so the next Update starts at zero with the cancel flag cleared.
                    if (e.Cancelled == false && e.Error == null)
                    {
                        Callback.Invoke();
                    }
                    CurrentValue = 0;
                    IsCancle = false;
                    Content = "";
                    Title = "";
                    Callback = null;
                    IsShow = false;
                };

                // Returns as soon as the transfer starts. The two handlers above then run as it
                // proceeds and when it ends.
                wc.DownloadFileAsync(new Uri(Url), SavePath);
            }
        }
    }
}
