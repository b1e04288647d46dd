using System;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// Paging of a list. The previous and next commands change PageIndex and call pageChanged;
    /// setting PageIndex from code does not.
    /// </summary>
    public class PageSizeViewModel : CalsazaViewModelBase
    {
        private int _totalCount;
        private int _pageIndex;
        private readonly Action<int> pageChanged;

        /// <param name="pageButtonCount">page buttons the view may show beside the current page</param>
        public PageSizeViewModel(int pageSize, int totalCount, int pageIndex, Action<int> pageChanged, int pageButtonCount)
        {
            PageSize = pageSize;
            _totalCount = totalCount;
            _pageIndex = pageIndex;
            this.pageChanged = pageChanged;
            PreviousCmd = new ActionCommand(() => ChangePage(PageIndex - 1));
            NextCmd = new ActionCommand(() => ChangePage(PageIndex + 1));
        }

        /// <summary>
        /// The first page.
        /// </summary>
        public int DefaultIndex
        {
            get { return 1; }
        }

        public int PageSize { get; private set; }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                RaisePropertyChanged(() => TotalCount);
                RaisePropertyChanged(() => PageCount);
            }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                RaisePropertyChanged(() => PageIndex);
            }
        }

        /// <summary>
        /// Pages the total fills, at least one.
        /// </summary>
        public int PageCount
        {
            get { return Math.Max(1, (TotalCount + PageSize - 1) / PageSize); }
        }

        public ActionCommand PreviousCmd { get; set; }
        public ActionCommand NextCmd { get; set; }

        private void ChangePage(int index)
        {
            if (index < DefaultIndex || index > PageCount) return;
            PageIndex = index;
            pageChanged?.Invoke(index);
        }
    }
}
