/*
 * Device management panel. It creates its four child view models, marks the info child as selected
 * and empty at the start, and sends a HideSetting message whenever its own selection changes.
 */
using System.Windows;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Models;
using PrilaTec.Net;
using PrilaTec.Base;
using PrilaTec.Utility;

using PrilaTec.Net.Response;


namespace PrilaTec.ViewModel
{
    public class Panel_DeviceViewModel : ItemableViewModel
    {
        public Panel_DeviceViewModel()
        {
            Name = "设备管理";
            Icon = "pack://SiteOfOrigin:,,,/Resources/ico1.png";

            // Only the book manager child receives a reference to this panel.
            Device_BookManager = new Device_BookManagerViewModel(this);
            Device_Renewal = new Device_RenewalViewModel();
            Device_OrderManager = new Device_OrderManagerViewModel();
            Device_Info = new Device_InfoViewModel();


            // The info child starts as the selected child, with IsEmpty set.
            Device_Info.IsSelected = true;
            Device_Info.IsEmpty = true;
        }

        #region Properties

        public Device_InfoViewModel Device_Info { get; set; }
        public Device_BookManagerViewModel Device_BookManager { get; set; }
        public Device_RenewalViewModel Device_Renewal { get; set; }
        public Device_OrderManagerViewModel Device_OrderManager { get; set; }

        /// <summary>
        /// Each assignment, even of the same value, raises the change notification and then sends
        /// an empty string under HideSetting. The backing field _isSelected is inherited.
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
