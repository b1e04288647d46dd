/*
 * Backs the course management panel: once a LoginInfo arrives over the messenger, its UserName is
 * used to ask the server for schedule permission and for the user's class list. QuerySchedule
 * sends the phone number, selected class, date range and page index, then refills CourseBooks with
 * the returned page and updates the pager total and the HaveBooks and IsLoadingData flags. Page
 * changes in PageSizeVM call back into QuerySchedule with the new index, while the command form
 * resets to the default page first. ImportCurrentBooks hands the listed books to
 * Course_ImportViewModel unless downloads are still running or the list is empty.
 */
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrilaTec.ViewModel
{
    public class Panel_CourseViewModel : ItemableViewModel
    {
        public Panel_CourseViewModel() : base()
        {
            Name = "课程管理";
            Icon = "pack://SiteOfOrigin:,,,/Resources/ico4.png";

            // Permission starts denied until the server confirms it in UpdatePermission.
            _hasPermission = false;

            QueryScheduleCmd = new ActionCommand(QuerySchedule);

            CourseBooks = new ObservableCollection<Course_BookViewModel>();
            Classes = new ObservableCollection<ResponseQueryClassList>();
            ImportCurrentBooksCmd = new ActionCommand(ImportCurrentBooks);

            // The default range runs from three months ago to today, formatted as short date
            // strings in the current culture.
            StartTime = DateTime.Now.AddMonths(-3).ToShortDateString();
            EndTime = DateTime.Now.ToShortDateString();

            // Each page change in the pager re-queries the schedule for that page index.
            PageSizeVM = new PageSizeViewModel(12, 0, 1, (index) => { QuerySchedule(index); }, 2);
            ImportVM = new Course_ImportViewModel(this);

            RegisterListen();
        }

        void RegisterListen()
        {
            Messenger.Default.Register<object>(this, MessengeTokens.UserInfo, obj =>
            {
                PhoneNumber = ((Models.User.LoginInfo)obj).UserName;
                UpdatePermission();
            });
        }

        public void UpdatePermission()
        {
            // Without a phone number nothing is requested, and permission and classes keep their
            // current values.
            if(!string.IsNullOrEmpty(PhoneNumber))
            {
                ParamQuerySchedulePermission pms = new ParamQuerySchedulePermission(PhoneNumber);
                // Any successful reply grants permission and any error revokes it; the response
                // content is not inspected.
                CourseController.Instence.QuerySchedulePermission(pms, (ResponseQuerySchedulePermission data) => {
                    HasPermission = true;
                }, (msg) => {
                    HasPermission = false;
                });

                ParamQueryClassList pmsClassList = new ParamQueryClassList(PhoneNumber);
                // No error callback is given, so a failed class query leaves Classes and
                // CurrentClass unchanged.
                CourseController.Instence.QueryClassList(pmsClassList, QueryClassListSuccess, null);
            }
        }

        public Course_ImportViewModel ImportVM { get; set; }
        public ObservableCollection<Course_BookViewModel> CourseBooks { get; set; }
        public ObservableCollection<ResponseQueryClassList> Classes { get; set; }

        public PageSizeViewModel PageSizeVM { get; set; }

        private string PhoneNumber { get; set; }

        protected bool _hasPermission;
        public bool HasPermission
        {
            get { return _hasPermission; }
            set
            {
                _hasPermission = value;
                RaisePropertyChanged(()=> HasPermission);
            }
        }

        protected bool _haveBooks;
        public bool HaveBooks
        {
            get { return _haveBooks; }
            set
            {
                _haveBooks = value;
                RaisePropertyChanged(() => HaveBooks);
            }
        }

        protected ResponseQueryClassList _currentClass;
        public ResponseQueryClassList CurrentClass
        {
            get { return _currentClass; }
            set
            {
                _currentClass = value;
                RaisePropertyChanged(() => CurrentClass);
            }
        }

        protected string _startTime;
        public string StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                RaisePropertyChanged(()=> StartTime);
            }
        }

        protected string _endTime;
        public string EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                RaisePropertyChanged(() => EndTime);
            }
        }

        /// <summary>
        /// Uses the base field _isSelected, and each assignment also sends HideSetting.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                SendMsg<string>("", MessengeTokens.HideSetting);
            }
        }

        bool _isLoadingData = false;
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set
            {
                _isLoadingData = value;
                RaisePropertyChanged(() => IsLoadingData);
            }
        }
    
        public ActionCommand ImportCurrentBooksCmd { get; set; }
    
        void ImportCurrentBooks()
        {
            // Null propagation makes the comparison null > 0, which is false, so a missing main
            // view model does not block the import.
            if(GetViewModel<MainViewModel>()?.Panel_Download?.LocalBookVM?.DownloadingBooks?.Count > 0)
            {
                ShowMessageTip("在所有书籍下载完成之前不能进行导入操作！", null, "信息提示");
                return;
            }
            else if(CourseBooks.Count < 1)
            {
                ShowMessageTip("没有可导入的书籍", null, "信息提示");
                return;
            }
            ImportVM.ImportBooks(CourseBooks.Select(bk => bk.SourceBook));
        }

        public ActionCommand QueryScheduleCmd { get; set; }
        void QuerySchedule()
        {
            // The query command always starts over from the default page.
            PageSizeVM.PageIndex = PageSizeVM.DefaultIndex;
            QuerySchedule(PageSizeVM.PageIndex);
        }
        void QuerySchedule(int index)
        {
            // With no class selected, a null class code is sent.
            ParamQueryScheduleByClassAndDate pms = new ParamQueryScheduleByClassAndDate(PhoneNumber, CurrentClass?.classCode, StartTime, EndTime, index);
            IsLoadingData = true;
            CourseController.Instence.QueryScheduleByClassAndDate(pms, (ResponseQueryScheduleByClassAndDate data) =>
            {
                // Each reply replaces the list instead of appending to it.
                CourseBooks.Clear();
                foreach (var bk in data.scheduleList)
                {
                    CourseBooks.Add(new Course_BookViewModel(bk));
                }
                PageSizeVM.TotalCount = data.count;
                HaveBooks = CourseBooks.Count > 0;
                IsLoadingData = false;
            }, 
            (msg)=> IsLoadingData = false);
        }

        private void QueryClassListSuccess(List<ResponseQueryClassList> list)
        {
            Classes.Clear();
            // A null or empty list leaves Classes empty and CurrentClass unchanged.
            if(list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    Classes.Add(item);
                }

                // The first class becomes the default selection for schedule queries.
                CurrentClass = list[0];
            }
        }
    }
}
