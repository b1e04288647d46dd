/*
 * Backs a settings panel: it loads stored preferences in the background, keeps the close behaviour
 * and download thread count in step with the settings store and the download queue, and reports
 * cache usage. Setters for those two preferences write back to storage only when the value really
 * changes, so loading and resetting go through the same path as user edits. User actions arrive as
 * commands, several of which ask for confirmation and then do slow work on a background task.
 * Other view models are reached through the parent and through messenger tokens, both to receive
 * user info or hide requests and to announce cache, login, PDF and shutdown events.
 */
using PrilaTec.Base;
using PrilaTec.BLL.Book;
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PrilaTec.ViewModel
{
    public class Main_SettingViewModel : CalsazaViewModelBase
    {
        private bool _isShow;
        private string _userName;
        private bool _closeIsShutDown;
        /// <summary>
        /// Starts at 5 without going through the setter, so the download queue limit is not pushed
        /// until InitSetting assigns the stored value.
        /// </summary>
        private int _downloadThreadCount;
        private double _totalCacheDiskSize;
        private double _usedCacheSize;
        private string _version;

        public Main_SettingViewModel(MainViewModel parent)
        {
            // Parent must be set before InitSetting runs, because the DownloadThreadCount setter
            // reaches through Parent to the download queue.
            Parent = parent;
            IsShow = false;
            ChangeVisibilityCmd = new ActionCommand<bool>(ChangeVisibility);
            CheckUpdateCmd = new ActionCommand(CheckUpdate);
            ClearCacheCmd = new ActionCommand(ClearCache);
            ResetSettingCmd = new ActionCommand(ResetSetting);
            ToHelpCmd = new ActionCommand(ToHelp);
            ClearLoginCmd = new ActionCommand(ClearLogin);
            Version = StatusDictionary.CURRVERSION;
            // The defaults are written to the fields directly so that construction does not
            // trigger UpdateSetting; only InitSetting, through the setters, may persist a value
            // that differs from them.
            _closeIsShutDown = true;
            _usedCacheSize = 0.0;
            _totalCacheDiskSize = 0.0;
            _downloadThreadCount = 5;
            // Offered choices match the 1 to 5 range that InitSetting clamps stored values to.
            DownloadCountList = new List<int>() { 1, 2, 3, 4, 5 };
            RegisterListen();
            InitSetting();
        }

        public bool IsShow
        {
            get
            {
                return _isShow;
            }
            set
            {
                _isShow = value;
                RaisePropertyChanged(() => IsShow);
            }
        }

        public MainViewModel Parent { get; set; }
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        public bool CloseIsShutDown
        {
            get
            {
                return _closeIsShutDown;
            }
            set
            {
                // The value is persisted only on a real change, so re-assigning the same value
                // from a reset or load causes no storage write.
                bool change = _closeIsShutDown != value;
                _closeIsShutDown = value;
                if (change)
                {
                    UpdateSetting();
                }
                RaisePropertyChanged(() => CloseIsShutDown);
            }
        }

        public List<int> DownloadCountList { get; set; }

        public int DownloadThreadCount
        {
            get
            {
                return _downloadThreadCount;
            }
            set
            {
                bool change = _downloadThreadCount != value;
                _downloadThreadCount = value;
                RaisePropertyChanged(() => DownloadThreadCount);
                // The queue limit is pushed on every assignment, even an unchanged one, so loading
                // the stored value always reaches the queue.
                Parent.Panel_Download.LocalBookVM.downloadQueue.maxCount = value;
                if (change)
                {
                    UpdateSetting();
                }
            }
        }

        public double TotalCacheDiskSize
        {
            get
            {
                return _totalCacheDiskSize;
            }
            set
            {
                _totalCacheDiskSize = value;
                RaisePropertyChanged(() => TotalCacheDiskSize);
            }
        }

        public double UsedCacheSize
        {
            get
            {
                return _usedCacheSize;
            }
            set
            {
                _usedCacheSize = value;
                RaisePropertyChanged(() => UsedCacheSize);
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
                RaisePropertyChanged(() => Version);
            }
        }
        public ActionCommand ClearCacheCmd { get; set; }
        /// <summary>
        /// 清空缓存
        /// </summary>
        private void ClearCache()
        {
            // The cache is cleared only after the user confirms, and the work then runs off the
            // calling thread so the progress tip can show.
            ShowMessageConfirm("是否清空缓存?", (flag) =>
                {
                    if (flag)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            ShowMessageTip("正在清空缓存,请等待...", false, null, "信息提示");
                            // The book directory is emptied and the local book count change is
                            // announced only if the records were cleared; the size refresh and the
                            // completion tip happen either way.
                            if (LocalBookBLL.ClearLocalBook())
                            {
                                string bookdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book");
                                IOHelper.ClearDirectory(bookdir);
                                SendMsg<bool>(true, MessengeTokens.ChangeLocalBookCount);
                            }
                            UpdateCacheDiskSize();
                            ShowMessageTip("清空缓存完成", null, "信息提示");
                        }
                        );
                    }
                }, "信息提示");
        }

        public ActionCommand ResetSettingCmd { get; set; }
        /// <summary>
        /// 恢复初始设置
        /// </summary>
        private void ResetSetting()
        {
            ShowMessageConfirm("是否恢复初始设置?", (flag) =>
            {
                if (flag)
                {
                    Task.Factory.StartNew(() =>
                    {
                        ShowMessageTip("正在初始化设置,请等待...", false, null, "信息提示");
                        // Assigning through the setters means each value that differed from its
                        // default is persisted and the download queue limit is reset to 5.
                        CloseIsShutDown = true;
                        DownloadThreadCount = 5;
                        ShowMessageTip("恢复默认值成功", null, "信息提示");
                    }
                    );
                }
            }, "信息提示");
        }

        public ActionCommand ToHelpCmd { get; set; }
        private void ToHelp()
        {
            string tmppath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFReader", "help.pdf");
            if (File.Exists(tmppath))
            {
                // The old copy is removed first so the file opened later always comes from this
                // download.
                File.Delete(tmppath);
            }
            using (NoKeepAlivesWebClient wct = new NoKeepAlivesWebClient())
            {
                wct.DownloadFileCompleted +=
                    (sender, e) =>
                    {
                        // The document is opened only when the download finished without error; a
                        // failure leaves no file and shows nothing.
                        if (e.Error == null) OpenPDF();
                    };
                wct.DownloadFileAsync(new Uri("http://download.example/PicLib/ManagerV1.1.pdf"), tmppath);
            }
        }

        private void OpenPDF()
        {
            // This path must match the download target built in ToHelp.
            string pdfpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFReader", "help.pdf");
            SendMsg<string>(pdfpath, MessengeTokens.ShowPDFWindow);
        }

        public ActionCommand ClearLoginCmd { get; set; }
        private void ClearLogin()
        {
            // Logging out is refused while any book is still downloading.
            if (Parent.Panel_Download.LocalBookVM.DownloadingBooks.Count > 0)
            {
                ShowMessageTip("存在未完成的下载书籍,请下载完成再次尝试。", null, "信息提示");
                return;
            }
            // Auto-login is turned off before the clear-login broadcast, so whatever handles that
            // message does not log the same user back in.
            GetViewModel<LoginPanelViewModel>().Login.AutoLogin = false;
            SendMsg<bool>(true, MessengeTokens.ClearLogin);
        }

        public ActionCommand<bool> ChangeVisibilityCmd { get; set; }
        /// <summary>
        /// 改变设置界面显示状态
        /// </summary>
        private void ChangeVisibility(bool isShow)
        {
            IsShow = isShow;
            // Each show or hide refreshes the used cache figure, so the panel reflects downloads
            // made while it was hidden.
            UpdateCacheSize();
        }

        public ActionCommand CheckUpdateCmd { get; set; }
        /// <summary>
        /// 检查更新
        /// </summary>
        private void CheckUpdate()
        {
            ParamGetVersion param = new ParamGetVersion
            {
                versionResource = "prilatec"
            };
            // The result arrives through one of the two callbacks; this method itself returns
            // before the answer.
            VersionController.Instence.GetVersion(param, GetVersionSuccess, GetVersionError);
        }

        private void GetVersionSuccess(ResponseGetVersion data)
        {
            int currVersion = 0, latestVersion = 0;

            if (int.TryParse(StatusDictionary.CURRVERSION.Replace(".", "").Substring(0, 3), out currVersion))
            {
                if (int.TryParse(data.versionCode, out latestVersion))
                {
                    if (latestVersion > currVersion)
                    {
                        ShowMessageConfirm("有新版本，是否更新？",
                            (isOk) =>
                            {
                                if (isOk)
                                {
                                    string update = AppDomain.CurrentDomain.BaseDirectory + "PrilaTec.Update.exe";
                                    // The updater gets the download address as its argument, and
                                    // then the app is told to shut down.
                                    System.Diagnostics.Process.Start(update, data.versionUrl);
                                    SendMsg<bool>(true, MessengeTokens.ShutDownApplication);
                                }
                            },
                            "信息提示");
                    }
                    else
                    {
                        ShowMessageTip("已经是最新版本", null, "信息提示");
                    }
                }
            }
        }

        private void GetVersionError(string msg)
        {
            ShowMessageTip(msg, null, "信息提示");
        }

        private void RegisterListen()
        {
            Messenger.Default.Register<object>(this, MessengeTokens.UserInfo, (obj) =>
            {
                // The payload is cast to LoginInfo, so any other object sent under this token
                // would throw here.
                UserName = ((Models.User.LoginInfo)obj).UserName;
            });
            Messenger.Default.Register<string>(this, MessengeTokens.HideSetting, (obj) =>
            {
                // Any HideSetting message hides the panel, whatever its string payload.
                IsShow = false;
            });
        }

        /// <summary>
        /// 响应变化初始化界面设置
        /// </summary>
        private async void InitSetting()
        {
            await Task.Factory.StartNew(() =>
                {
                    Models.SettingInfo setting = PrilaTec.BLL.Book.SettingBLL.SelectSetting();
                    // A stored CloseChoice of 0 means shut down on close; this matches the 0/1
                    // mapping written by UpdateSetting.
                    CloseIsShutDown = setting.CloseChoice == 0;
                    int count = (int)setting.DownloadThreadCount;
                    // Stored counts outside 1 to 5 fall back to 5, for example 8 or 0 both become
                    // 5.
                    if (count > 5 || count < 1)
                        count = 5;
                    DownloadThreadCount = count;
                    UpdateCacheDiskSize();
                });
        }

        /// <summary>
        /// 更新缓存占用空间
        /// </summary>
        private void UpdateCacheDiskSize()
        {
            string cachedir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book");
            double disksize = IOHelper.GetDiskFreeSize(cachedir);
            double usedsize = IOHelper.GetDirectoryTotalSize(cachedir);
            UsedCacheSize = Math.Round(usedsize, 2);
            // Total is free space plus what the cache already uses, rounded after adding: free
            // 120.456 and used 3.2 give 123.66, with used shown as 3.2.
            TotalCacheDiskSize = Math.Round(disksize + usedsize, 2);
        }

        /// <summary>
        /// 更新设置
        /// </summary>
        private async void UpdateSetting()
        {
            await Task.Factory.StartNew(() =>
            {
                // Both preferences are written together, so a change to either one also re-saves
                // the other's current value.
                SettingBLL.UpdateSetting(CloseIsShutDown ? 0 : 1, DownloadThreadCount);
            });
        }

        /// <summary>
        /// Unlike UpdateCacheDiskSize, only the used size is recomputed; the total is left as it
        /// was.
        /// </summary>
        public async void UpdateCacheSize()
        {
            await Task.Factory.StartNew(() =>
                {
                    string cachedir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book");
                    double usedsize = IOHelper.GetDirectoryTotalSize(cachedir);
                    UsedCacheSize = Math.Round(usedsize, 2);
                    RaisePropertyChanged("UsedCacheSize");
                });
        }
    }
}
