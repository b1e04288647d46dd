/*
 * Shows the books stored on the current device one page at a time and offers top, delete, clear
 * and batch remove actions. A reload runs on a change of device serial, on ChangeDeviceBookCount
 * or through GetDeviceBooksCmd. It queries all matching books in the background, wraps each in a
 * BookManager_DeviceBookViewModel in Books and copies the requested page into CurrentBooks.
 * Delete, clear and batch remove only send messages. IsSelectAll pushes selection down to the
 * items, and each item reports back through ExistCheckBook.
 */
using PrilaTec.BLL.Book;
using PrilaTec.DLLControls;
using PrilaTec.Models.Book;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.ViewModel
{
    public class Device_BookManagerViewModel : ItemableViewModel
    {
        #region fields
        private string _keyword;
        private IEnumerable<BookManager_DeviceBookViewModel> _currentBooks;
        private bool _isBatchMode = false;
        private bool _isSelectAll = false;
        private bool _existCheckBook = false;
        #endregion

        #region constructors
        public Device_BookManagerViewModel(Panel_DeviceViewModel parent)
        {
            this.Name = "绘本管理";
            this.UnCheckIcon = "pack://SiteOfOrigin:,,,/Resources/device2-black.png";
            this.CheckIcon = "pack://SiteOfOrigin:,,,/Resources/device2-white.png";
            this.Parent = parent;
            PageSizeVM = new PageSizeViewModel(15, 0, 1, GetCurrentDeviceBooks, 2);
            this.Books = new List<BookManager_DeviceBookViewModel>();
            this.DeleteDeviceBookCmd = new ActionCommand<string>(DeleteDeviceBook);
            this.ToTopDeviceBookCmd = new ActionCommand<string>(ToTopDeviceBook);
            this.GetDeviceBooksCmd = new ActionCommand(GetDeviceBooks);
            this.ClearDeviceBookCmd = new ActionCommand(ClearDeviceBook);
            this.RemoveSelectedDeviceBooksCmd = new ActionCommand(RemoveSelectedDeviceBooks);
            this.RegisterListen();
        }

        private void RegisterListen()
        {
            // Only an item already in Books is updated; an unknown id is ignored.
            Messenger.Default.Register<string>(this, MessengeTokens.UpdateDeivceBookCover, bookid =>
            {
                var book = Books.Find(bk => bk.SourceBook.bookId == bookid);
                if (book != null)
                {
                    book.BookCover = book.SourceBook.GetDeviceConverPath();
                }
            });
            // The flag value is not used; any ChangeDeviceBookCount, including those sent by the
            // importer and by ToTopDeviceBook, reloads from page 1.
            Messenger.Default.Register<bool>(this, MessengeTokens.ChangeDeviceBookCount, flag =>
            {
                GetDeviceBooks();
            });
            Messenger.Default.Register<string>(this, MessengeTokens.ChangeSnCode, sncode =>
            {
                SNCode = sncode;
                // An empty serial means no device, so the pager and both lists are emptied instead
                // of querying.
                if (!string.IsNullOrEmpty(sncode))
                {
                    GetDeviceBooks();
                }
                else
                {
                    PageSizeVM.TotalCount = 0;
                    PageSizeVM.PageIndex = 1;
                    Books.Clear();
                    CurrentBooks = null;
                }
            });
        }
        #endregion

        #region properties

        /// <summary>
        /// Entering or leaving batch mode clears IsSelectAll, which deselects every item on the
        /// current page.
        /// </summary>
        public bool IsBatchMode
        {
            get { return this._isBatchMode; }
            set
            {
                this._isBatchMode = value;
                this.RaisePropertyChanged(() => this.IsBatchMode);
                this.IsSelectAll = false;
            }
        }

        /// <summary>
        /// Each item's setter also updates ExistCheckBook, so on a non-empty page, setting false
        /// leaves that flag false.
        /// </summary>
        public bool IsSelectAll
        {
            get { return this._isSelectAll; }
            set
            {
                this._isSelectAll = value;
                this.RaisePropertyChanged(() => this.IsSelectAll);
                if (this.CurrentBooks != null)
                {
                    foreach (var bk in this.CurrentBooks)
                    {
                        bk.IsSelected = value;
                    }
                }
            }
        }

        public bool ExistCheckBook
        {
            get { return this._existCheckBook; }
            set
            {
                this._existCheckBook = value;
                this.RaisePropertyChanged(() => this.ExistCheckBook);
            }
        }

        public PageSizeViewModel PageSizeVM { get; set; }

        public Panel_DeviceViewModel Parent { get; set; }
        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                this.RaisePropertyChanged(() => this.Keyword);
            }
        }
        /// <summary>
        /// Books holds every book matching the query; CurrentBooks is one page of it.
        /// </summary>
        private List<BookManager_DeviceBookViewModel> Books { get; set; }
        public IEnumerable<BookManager_DeviceBookViewModel> CurrentBooks
        {
            get { return _currentBooks; }
            set
            {
                this._currentBooks = value;
                this.RaisePropertyChanged(() => this.CurrentBooks);
            }
        }
        #endregion

        #region command
        public ActionCommand GetDeviceBooksCmd { get; set; }
        /// <summary>
        /// Runs only when CheckDeviceRight(true) passes, and it restarts at page 1.
        /// </summary>
        private void GetDeviceBooks()
        {
            if (!CheckDeviceRight(true)) return;
            this.PageSizeVM.PageIndex = 1;
            GetDeviceBooks(this.PageSizeVM.PageIndex);
        }
        private void GetDeviceBooks(int index)
        {
            // The query runs off the UI thread; the lock keeps overlapping reloads from
            // rebuilding Books at the same time.
            Task.Factory.StartNew(() =>
            {
                // SNCode and Keyword are read when the task runs, not when it is started.
                List<DeviceBook> bks = DeviceBookBLL.SelectDeviceBooks(SNCode, Keyword);
                this.PageSizeVM.TotalCount = bks.Count;
                lock (Books)
                {
                    Books.Clear();
                    foreach (DeviceBook bk in bks)
                    {
                        Books.Add(new BookManager_DeviceBookViewModel(this, bk));
                    }
                    this.GetCurrentDeviceBooks(index);
                }
            });
        }
        private void GetCurrentDeviceBooks(int index)
        {
            // With a page size of 15 and index 3, skip is 30, so the page holds books 31 to 45.
            int skip = this.PageSizeVM.PageSize * (index - 1);
            // CurrentBooks is a copy of the page taken under the lock, so rebuilding Books does not
            // change what the view is enumerating.
            lock (Books)
            {
                CurrentBooks = Books.Skip(skip).Take(PageSizeVM.PageSize).ToList();
            }
        }
        public ActionCommand<string> ToTopDeviceBookCmd { get; set; }
        private void ToTopDeviceBook(string id)
        {
            if (!CheckDeviceRight(true)) return;
            // On success, the reload arrives through the ChangeDeviceBookCount message this view
            // model listens for.
            if (DeviceBookBLL.DeviceBookToTop(SNCode, id))
            {
                this.SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
            }
        }

        public ActionCommand<string> DeleteDeviceBookCmd { get; set; }
        private void DeleteDeviceBook(string id)
        {
            // Delete and clear only send messages; this class does not touch the device for them.
            this.SendMsg(id, MessengeTokens.DeleteDeviceBook);
        }

        public ActionCommand ClearDeviceBookCmd { get; set; }
        private void ClearDeviceBook()
        {
            this.SendMsg(true, MessengeTokens.ClearDeviceBook);
        }

        public ActionCommand RemoveSelectedDeviceBooksCmd { get; set; }
        private void RemoveSelectedDeviceBooks()
        {
            // Only selected items of the current page are taken. The ids are collected before
            // IsSelectAll and IsBatchMode clear the selection, which would otherwise leave nothing
            // to collect.
            var bookIds = (CurrentBooks ?? Enumerable.Empty<BookManager_DeviceBookViewModel>())
                .Where(bk => bk.IsSelected)
                .Select(bk => bk.SourceBook.bookId).ToArray();
            this.IsSelectAll = false;
            this.IsBatchMode = false;

            if (bookIds.Length == 0)
            {
                ShowMessageTip("未选中任何书籍", null, "信息提示");
                return;
            }

            this.SendMsg(bookIds, MessengeTokens.DeleteDeviceBooks);
        }
        #endregion

        #region method
        #endregion
    }
}
