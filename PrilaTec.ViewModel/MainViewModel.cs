/*
 * Drives the main window: it builds the panel view models, checks for a newer program version at
 * startup, watches for USB disks and handles activation of a connected device. Disk events are
 * narrowed to a single disk and passed through the dealCalsazaDisk delegate to
 * CalsazaDiskCallBack. That callback either offers to activate an unlicensed disk or requests its
 * info from the server. Server replies reach GetDeviceSuccess, where the static isReActived flag
 * decides between activating the device locally and only displaying it. The static UserInfo and
 * CurrCalsazaDisk hold the logged-in user and the disk being managed.
 */
using PrilaTec.Base;
using PrilaTec.BLL.DB;
using PrilaTec.BLL.Device;
using PrilaTec.DLLControls;
using PrilaTec.Models.Disk;
using PrilaTec.Models.User;
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Diagnostics;

namespace PrilaTec.ViewModel
{
    public class MainViewModel : CalsazaViewModelBase
    {
        CalsazaDiskListen calsazaDiskListen = new CalsazaDiskListen();

        DealCalsazaDisk dealCalsazaDisk;

        /// <summary>
        /// Static flag set when activation reports the device as already activated, so that the
        /// following GetDeviceSuccess activates locally instead of only showing the info. It is
        /// reset whenever an already licensed disk is handled.
        /// </summary>
        public static bool isReActived = false;
        public MainViewModel()
        {
            ExistCmd = new ActionCommand(Exist);

            Panel_Device = new Panel_DeviceViewModel() { IsSelected = true };

            Panel_FindBook = new Panel_FindBookViewModel();
            Panel_Download = new Panel_DownloadViewModel();//   放在这前面 course 用到 download
            Panel_Course = new Panel_CourseViewModel();

            Setting = new Main_SettingViewModel(this);
            Message = new MessageDisplayViewModel();

            
            // Listeners and the delegate are set up before the disk watcher starts, so the first
            // disk event can already reach CalsazaDiskCallBack.
            RegisterListen();
            dealCalsazaDisk = new DealCalsazaDisk(CalsazaDiskCallBack);
            calsazaDiskListen.CalsazaDiskEventHandlerCB += CalsazaDiskListen_CalsazaDiskEventHandlerCB;
            calsazaDiskListen.Start();//开启监听 UDisk
            CheckUpdate();
            DBInitBLL.UpdateLocalDBToRecent(StatusDictionary.CURRVERSION);
        }

        public void CheckUpdate()
        {
            ParamGetVersion pms = new ParamGetVersion() { versionResource = "prilatec" };
            VersionController.Instence.GetVersion(pms, GetVersionSuccess, GetVersionError);
        }

        private void GetVersionSuccess(ResponseGetVersion data)
        {
            int onlinever = 0;
            int localver = 0;
            // Dots are removed and only the first three characters are compared, so a local
            // version "1.2.10" reads as 121 and is compared with the numeric versionCode. The
            // string must have at least three characters left after the dots are removed, or
            // Substring throws. If either value fails to parse, no prompt is shown.
            if (int.TryParse(StatusDictionary.CURRVERSION.Replace(".", "").Substring(0, 3), out localver))
            {
                if (int.TryParse(data.versionCode, out onlinever))
                {
                    if (onlinever > localver)
                    {
                        // Accepting starts the updater next to the executable with the download
                        // URL as its argument, then requests shutdown. Declining also shuts down
                        // when enforceUpdate is "1".
                        ShowMessageConfirm("有新版本，是否更新？", (bool isOk) => {
                            if (isOk)
                            {
                                string cmd = AppDomain.CurrentDomain.BaseDirectory + "PrilaTec.Update.exe";
                                Process.Start(cmd, data.versionUrl);
                                SendMsg<bool>(true, MessengeTokens.ShutDownApplication);
                            }
                            else
                            {
                                if (data.enforceUpdate == "1")
                                {
                                    SendMsg<bool>(true, MessengeTokens.ShutDownApplication);
                                }
                            }
                        }, "信息提示");
                    }
                }
            }
        }

        private void GetVersionError(string msg)
        {
            ShowMessageTip(msg
                , null, "信息提示");
        }

        private void RegisterListen()
        {
            // The payload is cast to LoginInfo and stored in the static UserInfo, which
            // CalsazaDiskCallBack needs before it can activate a disk.
            Messenger.Default.Register<object>(this, MessengeTokens.UserInfo, (obj) => {
                UserInfo = (LoginInfo)obj;
            });

            // The bool payload is ignored; any message on this token makes the watcher rescan
            // disks.
            Messenger.Default.Register<bool>(this, MessengeTokens.USBDeviceListening, (isOn) => {
                calsazaDiskListen.ListeningCalsazaDisk();
            });

            // An empty name means disconnected; ClearDeviceInfo sends "" on this token, so its own
            // handler turns that into the disconnected label.
            Messenger.Default.Register<string>(this, MessengeTokens.ChangeDeviceName, (deviceName) => {
                if(deviceName != string.Empty)
                    DeviceName = "已连接设备：" + deviceName;
                else
                    DeviceName = "设备已断开！";
            });
        }

        public Panel_DeviceViewModel Panel_Device { get; set; }

        public Panel_FindBookViewModel Panel_FindBook { get; set; }

        public Panel_DownloadViewModel Panel_Download { get; set; }

        public Panel_CourseViewModel Panel_Course { get; set; }

        public MessageDisplayViewModel Message { get; set; }

        public Main_SettingViewModel Setting { get; set; }

        /// <summary>
        /// Static, so the logged-in user and the managed disk are read through the class rather
        /// than through an instance.
        /// </summary>
        public static LoginInfo UserInfo = null;
        public static CalsazaDisk CurrCalsazaDisk = null;

        bool _isShowDeviceListPanel = false;
        public bool IsShowDeviceListPanel
        {
            get { return _isShowDeviceListPanel; }
            set
            {
                _isShowDeviceListPanel = value;
                RaisePropertyChanged(() => IsShowDeviceListPanel);
            }
        }

        string _deviceName = "";
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public ActionCommand ExistCmd { get; set; }

        /// <summary>
        /// When closing means shutdown, exit is refused while downloads are pending and otherwise
        /// needs confirmation. When it does not, false is sent on the same shutdown token without
        /// asking.
        /// </summary>
        void Exist()
        {
            if (Setting.CloseIsShutDown)
            {
                if(Panel_Download.LocalBookVM.DownloadingBooks.Count > 0)
                {
                    ShowMessageTip("存在未完成的下载书籍,请下载完成再次尝试。", null, "信息提示");
                }
                else
                    ShowMessageConfirm("确定要退出应用程序吗？", (bool isOk) =>
                    {
                        if (isOk)
                        {
                            SendMsg<bool>(true, MessengeTokens.ShutDownApplication);
                        }
                    }, "信息提示");
            }
            else
            {
                SendMsg<bool>(false, MessengeTokens.ShutDownApplication);
            }
        }

        void ActiveDevice(CalsazaDisk calsazaDisk, string uid)
        {
            ParamActiveLibraryDevice pms = new ParamActiveLibraryDevice(calsazaDisk.SN, uid);
            DeviceController.Instence.ActiveLibraryDevice(pms, ActiveSuccess, ActiveError);
        }

        void ActiveSuccess(ResponseDevice data)
        {
            _ActivateDevice(data);
        }

        /// <summary>
        /// Only the repeat-activation code is handled; any other error code is dropped without a
        /// message.
        /// </summary>
        void ActiveError(string code)
        {
            if(code == "10001004")  //判断重复激活 - 设备已经激活
            {
                isReActived = true;
                // CurrCalsazaDisk was set in the confirmation callback before ActiveDevice ran, so
                // its SN is the disk being activated.
                GetDeviceInfo(CurrCalsazaDisk.SN);
            }
        }

        
        /// <summary>
        /// Delegate through which the disk event handler forwards the chosen disk to
        /// CalsazaDiskCallBack.
        /// </summary>
        delegate void DealCalsazaDisk(CalsazaDisk disk);
        public void CalsazaDiskCallBack(CalsazaDisk disk)
        {
            if (CalsazaLicence.CheckActiveState(disk.Disk, disk.SN) == CalsazaLicence.ActivateEnum.未激活)
            {
                ShowMessageConfirm("有1台设备未激活，是否激活设备？", (bool isOk) =>
                {
                    // Without a logged-in user, confirming does nothing and the disk stays
                    // unactivated.
                    if (isOk && MainViewModel.UserInfo != null)
                    {
                        CurrCalsazaDisk = disk;
                        ActiveDevice(CurrCalsazaDisk, MainViewModel.UserInfo.Uid);
                    }
                }, "信息提示");
            }
            else
            {
                isReActived = false;
                if (CurrCalsazaDisk != null)
                {
                    // Info is requested again only when both SN and Disk differ from the current
                    // disk. For example, the same SN on a different drive gets no new request.
                    if (CurrCalsazaDisk.SN != disk.SN && CurrCalsazaDisk.Disk != disk.Disk)
                    {
                        CurrCalsazaDisk = disk;
                        GetDeviceInfo(disk.SN);
                    }
                }
                else
                {
                    CurrCalsazaDisk = disk;
                    GetDeviceInfo(disk.SN);
                }
            }
        }

        /// <summary>
        /// Ignores all events while StatusDictionary.UPDATELOACK is set. On an added disk it
        /// handles exactly one disk. On a removal it either moves on to a remaining disk or clears
        /// the display.
        /// </summary>
        private void CalsazaDiskListen_CalsazaDiskEventHandlerCB(object sender, CalsazaDiskEvent e)
        {
            if (!StatusDictionary.UPDATELOACK)
            {
                if (e.Status == ListeningStatus.NEW)
                {
                    if (e.CurrDisk.Count > 0)
                    {
                        if (e.CurrDisk.Count > 1)
                        {
                            // With two or more disks attached, the first disk whose SN differs
                            // from the newly added one is processed instead, and the user is told
                            // to remove the extra disk.
                            CalsazaDisk deviceMoved = e.CurrDisk.Find((model) => {
                                return e.NewDisk[0].SN != model.SN;
                            });

                            dealCalsazaDisk(deviceMoved);
                            ShowMessageTip("不支持多个设备同时管理，请移除！", null, "信息提示");
                        }
                        else
                        {
                            CalsazaDisk new_add_disk = e.CurrDisk[0];
                            dealCalsazaDisk(new_add_disk);
                        }
                    }
                }

                if (e.Status == ListeningStatus.REMOVE)
                {
                    if (CurrCalsazaDisk != null)
                    {
                        // Expects RemoveDisk to hold at least one entry; only removal of the
                        // managed disk changes anything.
                        if (CurrCalsazaDisk.SN == e.RemoveDisk[0].SN)
                        {
                            if (e.CurrDisk.Count > 0)
                            {
                                CalsazaDisk new_add_disk = e.CurrDisk[0];
                                dealCalsazaDisk(new_add_disk);
                            }
                            else
                            {
                                ClearDeviceInfo();
                            }
                        }
                    }
                    else
                    {
                        // With no managed disk, a removal that leaves exactly one disk makes that
                        // disk the one handled.
                        if(e.CurrDisk.Count == 1)
                        {
                            CalsazaDisk new_add_disk = e.CurrDisk[0];
                            dealCalsazaDisk(new_add_disk);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Empty strings on both tokens reset the serial and device labels for all listeners. The
        /// managed disk is then forgotten, so the next disk event is treated as new.
        /// </summary>
        private void ClearDeviceInfo()
        {
            SendMsg<string>("", MessengeTokens.ChangeSnCode);
            SendMsg<string>("", MessengeTokens.ChangeDeviceName);
            CurrCalsazaDisk = null;
            Panel_Device.Device_Info.Clear();
        }
        void GetDeviceInfo(string SN)
        {
            ParamDevice pms = new ParamDevice();
            pms.device_no = SN;
            DeviceController.Instence.GetDeviceInfo(pms, GetDeviceSuccess, GetDeviceError);
        }

        /// <summary>
        /// isReActived picks the path: after a repeat-activation error the fetched data is used to
        /// activate locally; otherwise it is only displayed.
        /// </summary>
        void GetDeviceSuccess(ResponseDevice data)
        {
            if (isReActived)
            {
                _ActivateDevice(data);
            }
            else
                SetDeviceInfo(data);
        }

        /// <summary>
        /// The database record is written only after the licence reports activated. The success
        /// message and the display update happen only when both steps succeed; otherwise nothing is
        /// shown.
        /// </summary>
        void _ActivateDevice(ResponseDevice data )
        {
            CalsazaLicence.ActivateEnum state = CalsazaLicence.ActivateDevice(data.createTime, data.expireTime, data.deviceNo, null);
            if (state == CalsazaLicence.ActivateEnum.已激活)
            {
                bool dis = DeviceBLL.ActiveUDisk(data.deviceNo, 1, Convert.ToDateTime(data.createTime), Convert.ToDateTime(data.expireTime), data.maxDownloadNum);
                if (dis)
                {
                    ShowMessageTip("激活成功！", null, "信息提示");
                    SetDeviceInfo(data);
                }
            }
        }

        void SetDeviceInfo(ResponseDevice data)
        {
            Panel_Device.Device_Info.SetDeviceInfo(data);
        }

        void GetDeviceError(string errorMsg)
        {
            // The server message is shown with an added request to contact the administrator.
            ShowMessageTip(errorMsg + "，请联系管理员！"
                , null, "信息提示");
        }
    }

    /// <summary>
    /// Bindable pair of device id and name; each setter raises change notification for its
    /// property.
    /// </summary>
    public class Main_DeviceViewModel : SelectableViewModel
    {
        public Main_DeviceViewModel() : base()
        {

        }
        protected string _deviceId;
        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                _deviceId = value;
                RaisePropertyChanged(() => DeviceId);
            }
        }

        protected string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                _deviceName = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }
    }
}
