using PrilaTec.BLL.DB;
using PrilaTec.Net.Response;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The server's record of the connected box. Setting it tells the device pages which box to
    /// use.
    /// </summary>
    public class Device_InfoViewModel : ItemableViewModel
    {
        private ResponseDevice _device;

        public Device_InfoViewModel()
        {
            Name = "设备信息";
        }

        /// <summary>
        /// Number, alias, type, version, created, expires, downloads and status of the box.
        /// </summary>
        public ResponseDevice Device
        {
            get { return _device; }
            set
            {
                _device = value;
                RaisePropertyChanged(() => Device);
            }
        }

        /// <summary>
        /// Shows the record, brings an old box database up to date, then names the box to the
        /// other pages.
        /// </summary>
        public void SetDeviceInfo(ResponseDevice data)
        {
            Device = data;
            IsEmpty = false;
            if (!DBInitBLL.CheckIsRecentUDiskDB(data.deviceNo))
            {
                DBInitBLL.Update101ToRecToUDisk(data.deviceNo);
            }
            SendMsg<string>(data.deviceNo, MessengeTokens.ChangeSnCode);
            SendMsg<string>(string.IsNullOrEmpty(data.deviceAlias) ? data.deviceNo : data.deviceAlias, MessengeTokens.ChangeDeviceName);
        }

        public void Clear()
        {
            Device = null;
            IsEmpty = true;
        }
    }
}
