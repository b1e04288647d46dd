/*
 * Download centre panel that holds the local and device book view models. Whenever a UserInfo
 * message arrives, it rebuilds the local view's headers and selects that view's default domain.
 */
using System;
using System.Windows;

using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Net;
using PrilaTec.Net.Response;
using PrilaTec.Models;
using PrilaTec.Utility;

namespace PrilaTec.ViewModel
{
    public class Panel_DownloadViewModel : ItemableViewModel
    {
        public Panel_DownloadViewModel()
        {
            Name = "下载中心";
            Icon = "pack://SiteOfOrigin:,,,/Resources/ico3.png";
            LocalBookVM = new Download_LocalBooksViewModel();
            DeviceBookVM = new Download_DeviceBooksViewModel();

            // The message payload is ignored; only its arrival matters. CreateHeaders runs before
            // SelectedDefaultDomain each time.
            Messenger.Default.Register<Object>(this, MessengeTokens.UserInfo, (obj) =>
            {
                LocalBookVM.CreateHeaders();
                LocalBookVM.SelectedDefaultDomain();
            });
        }

        #region Properties
        public Download_LocalBooksViewModel LocalBookVM { get; set; }
        public Download_DeviceBooksViewModel DeviceBookVM { get; set; }
        
        /// <summary>
        /// As in the other panels, every set sends HideSetting with an empty payload after the
        /// change notification.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                this.SendMsg<string>("", MessengeTokens.HideSetting);
            }
        }

        #endregion
    }
}
