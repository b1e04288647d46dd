/*
 * Keeps a paged list of the books stored on a connected device, identified by SNCode, and imports
 * or deletes device books in response to messages from other view models. The handlers registered
 * in the constructor check for running downloads and device access, ask the user to confirm, and
 * then queue work on AddQueue. That work copies files to or removes them from the device's hidden
 * storage and updates the records through DeviceBookBLL. Finished changes send
 * ChangeDeviceBookCount, whose handler reloads the whole list on a worker thread into Books and
 * slices out the current page. Item view models created during a reload queue any missing covers
 * on coverQueue; the parent reads each cover from the device and announces it with
 * UpdateDeivceBookCover so that the matching item refreshes its image.
 */
namespace PrilaTec.ViewModel
{
    using PrilaTec.Base;
    using PrilaTec.BLL.Book;
    using PrilaTec.DLLControls;
    using PrilaTec.Models.Book;
    using PrilaTec.Net.Controller;
    using PrilaTec.Net.Params;
    using PrilaTec.Net.Response;
    using PrilaTec.Utility;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    /// <summary>
    /// Books holds every device book and CurrentBooks holds one page of it; reloads and page
    /// slicing both lock on the Books instance.
    /// </summary>
    public class Download_DeviceBooksViewModel : CalsazaViewModelBase
    {
        IEnumerable<Download_DeviceBookViewModel> _currentBooks;
        bool _isShowImportPanel;
        int _bookCount;

        public Download_DeviceBooksViewModel()
        {
            IsShowImportPanel = false;
            // GetCurrentDeviceBooks is passed in as a callback that takes a page index; it only
            // re-slices the Books already loaded and does not query the database.
            PageSizeVM = new PageSizeViewModel(6, 0, 1, GetCurrentDeviceBooks, 2);
            Books = new List<Download_DeviceBookViewModel>();
            CurrentBooks = new List<Download_DeviceBookViewModel>();

            // This queue only fetches covers, apart from the import and delete work on AddQueue.
            this.coverQueue = new MyQueue(1);
            AddQueue = new MyQueue(1);

            RemoveDeviceBookCmd = new ActionCommand<string>(this.RemoveDeviceBook);
            this.ChangeImportPanelVisibility = new ActionCommand<bool>((flag) => { IsShowImportPanel = flag; });

            // All handlers are registered with this instance as the recipient, so they exist for
            // as long as the registration does.
            RegisterListen();
        }

        void RegisterListen()
        {
            //添加更新消息
            Messenger.Default.Register<bool>(this, MessengeTokens.ChangeDeviceBookCount, (flag) =>
            {
                // The bool payload is ignored: any notice reloads the full list, and
                // GetDeviceBooks puts the pager back on page 1.
                if (!CheckDeviceRight(true)) return;
                GetDeviceBooks();
            });
            Messenger.Default.Register<LocalBook>(this, MessengeTokens.AddDeviceBook, (book) =>
            {
                // The handler below shares the AddDeviceBook token but takes a LocalBook[]
                // payload; the messenger dispatches by payload type, so a single book and an array
                // reach different handlers.
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;
                // The space check runs before the confirmation, so the user is never asked about a
                // book that cannot fit.
                if (!CanWriteBook(book)) return;

                ShowMessageConfirm("是否导入书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        IsShowImportPanel = false;
                        // Set before queuing so that the progress tip in AddDeviceBookAsyn can
                        // show how many books remain.
                        this.WaitImportBookCount = 1;
                        AddQueue.Add(AddDeviceBookAsyn, book);
                    }
                }, "导入确认");

            });
            Messenger.Default.Register<LocalBook[]>(this, MessengeTokens.AddDeviceBook, (books) =>
            {
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;

                // CanWriteBooks returns true for an empty array because its loop never runs, so
                // the empty case is reported by the check that follows.
                if (!CanWriteBooks(books)) return;
                if (books.Length == 0)
                {
                    ShowMessageTip("未找到可导入书籍！", null, "信息提示");
                    return;
                }

                ShowMessageConfirm("是否导入书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        IsShowImportPanel = false;
                        this.WaitImportBookCount = books.Count();
                        foreach (var book in books)
                        {
                            AddQueue.Add(AddDeviceBookAsyn, book);
                        }
                    }
                }, "导入确认");


            });
            Messenger.Default.Register<bool>(this, MessengeTokens.AddAllowDeviceBooks, (data) =>
            {
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;

                ShowMessageConfirm("是否导入书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        // Runs on a worker thread because it reads every local book and checks
                        // each of them against the device records.
                        Task.Factory.StartNew(() =>
                        {
                            if (!CheckDeviceRight(false))
                                return;
                            var books = LocalBookBLL.SelectLocalBooks("", "", "", "", "");
                            // Example: local books A, B and C, with B already on the device, leave
                            // A and C to import, so WaitImportBookCount becomes 2.
                            var existIds = DeviceBookBLL.FindExistDeviceBooks(SNCode, books.Select(bk => bk.bookId).ToArray());
                            //过滤已存在书籍
                            var canImportBooks = books.Where(bk => !existIds.Contains(bk.bookId)).ToArray();

                            if (!CanWriteBooks(canImportBooks)) return;

                            IsShowImportPanel = false;
                            this.WaitImportBookCount = canImportBooks.Count();

                            if (this.WaitImportBookCount > 0)
                            {
                                // The tip is shown here before queuing; each queued import then
                                // refreshes it with the remaining count.
                                ShowMessageTip("正在导入书籍，剩余" + WaitImportBookCount + "本，请等待...", false, null, "信息提示");
                                foreach (var book in canImportBooks)
                                {
                                    AddQueue.Add(AddDeviceBookAsyn, book);
                                }
                            }
                            else
                            {
                                ShowMessageTip("没有可导入书籍.", null, "信息提示");
                            }

                        });
                    }
                }, "导入确认");
            });
            Messenger.Default.Register<string>(this, MessengeTokens.DeleteDeviceBook, (bookId) =>
            {
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;
                ShowMessageConfirm("是删除设备书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        AddQueue.Add(DeleteDeviceBookAsyn, bookId);
                    }
                }, "删除确认");
            });
            Messenger.Default.Register<string[]>(this, MessengeTokens.DeleteDeviceBooks, (bookIds) =>
            {
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;
                ShowMessageConfirm("是删除设备书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        foreach (var bookId in bookIds)
                        {
                            // Each deleted book sends its own ChangeDeviceBookCount, so deleting n
                            // books triggers n reloads.
                            AddQueue.Add(DeleteDeviceBookAsyn, bookId);
                        }
                    }
                }, "删除确认");
            });
            Messenger.Default.Register<bool>(this, MessengeTokens.ClearDeviceBook, (data) =>
            {
                if (CheckIsDownloading() || !CheckDeviceRight(true))
                    return;
                ShowMessageConfirm("是否清空设备书籍", (isOk) =>
                {
                    if (isOk)
                    {
                        // The bool payload is passed along, but DeleteDeviceBooksAsyn does not
                        // read its argument.
                        AddQueue.Add(DeleteDeviceBooksAsyn, data);
                    }
                }, "清空设备确认");
            });
            Messenger.Default.Register<string>(this, MessengeTokens.ChangeSnCode, (sncode) =>
            {
                // SNCode is stored first because GetDeviceBooks and every queued operation read
                // it. A null or empty code empties the list, sets CurrentBooks to null and resets
                // the pager instead of loading.
                this.SNCode = sncode;
                if (!string.IsNullOrEmpty(sncode))
                {
                    GetDeviceBooks();
                }
                else
                {
                    Books.Clear();
                    CurrentBooks = null;
                    PageSizeVM.TotalCount = 0;
                    PageSizeVM.PageIndex = 1;
                    BookCount = 0;
                }
            });
            Messenger.Default.Register<string>(this, MessengeTokens.UpdateDeivceBookCover, (bookid) =>
            {
                // Matching is by bookId. If a reload has replaced the items, the new instance with
                // that id is updated; if no item matches, nothing happens.
                var book = Books.Find(bk => bk.SourceBook.bookId == bookid);
                if (book != null)
                {
                    book.BookCover = book.SourceBook.GetDeviceConverPath();
                }
            });
        }

        public PageSizeViewModel PageSizeVM { get; set; }

        List<Download_DeviceBookViewModel> Books { get; set; }
        public IEnumerable<Download_DeviceBookViewModel> CurrentBooks
        {
            get { return _currentBooks; }
            set { _currentBooks = value; RaisePropertyChanged(() => CurrentBooks); }
        }

        public bool IsShowImportPanel
        {
            get { return _isShowImportPanel; }
            set { _isShowImportPanel = value; RaisePropertyChanged(() => IsShowImportPanel); }
        }

        public int BookCount
        {
            get { return _bookCount; }
            set { _bookCount = value; RaisePropertyChanged(() => BookCount); }
        }

        public ActionCommand<bool> ChangeImportPanelVisibility { get; set; }
        public ActionCommand<string> RemoveDeviceBookCmd { get; set; }

        /// <summary>
        /// 获取设备端书籍
        /// </summary>
        void GetDeviceBooks()
        {
            // The page index is reset before the device check, so it is 1 even when the check
            // fails and nothing loads.
            PageSizeVM.PageIndex = 1;
            if (!CheckDeviceRight(true))
                return;
            GetDeviceBooks(SNCode, PageSizeVM.PageIndex);
        }
        void GetDeviceBooks(string sncode, int index)
        {
            // Loads on a worker thread and refills the shared Books list in place, under a lock
            // so that overlapping reloads do not interleave Clear and Add.
            Task.Factory.StartNew(() =>
            {
                var books = DeviceBookBLL.SelectDeviceBooks(sncode, string.Empty);
                // TotalCount comes from the full result, which the pager uses together with the
                // page slices.
                PageSizeVM.TotalCount = books.Count;
                lock (Books)
                {
                    Books.Clear();

                    foreach (var book in books)
                    {
                        // Each new item queues a cover read in its constructor when no cover is
                        // cached, so a reload starts reads for every uncached cover.
                        Books.Add(new Download_DeviceBookViewModel(this, book));
                    }
                    BookCount = Books.Count;

                    // GetCurrentDeviceBooks takes the same lock again; Monitor locks are
                    // re-entrant on one thread, so this nested call does not block.
                    GetCurrentDeviceBooks(index);
                }
            });
        }
        void GetCurrentDeviceBooks(int index)
        {
            // Example: with a page size of 6 and index 3, skipCount is 12 and items 13 to 18 are
            // taken. An index past the end gives an empty page.
            int skipCount = PageSizeVM.PageSize * (index - 1);
            // A copy of the page, taken under the lock, so a later reload does not change what the
            // view is enumerating.
            lock (Books)
            {
                CurrentBooks = Books.Skip(skipCount).Take(PageSizeVM.PageSize).ToList();
            }
        }

        public MyQueue AddQueue { get; set; }
        public int WaitImportBookCount { get; set; }
        /// <summary>
        /// Runs on AddQueue for one LocalBook. If the book's local zip is missing, the book is not
        /// written to the device; its library record is looked up so that the local record can be
        /// dropped and a new download started. Otherwise the device record is added if absent, and
        /// the cover and zip are written to hidden storage only when that add succeeds.
        /// </summary>
        void AddDeviceBookAsyn(object arg)
        {
            var localbook = arg as LocalBook;
            var path = LocalBook.GetLocalBookPath(localbook.bookId, ".zip");

            if (!File.Exists(path))
            {
                // The lookup is keyed by the book's bookId; the callback acts only when the result
                // has at least one entry and uses the first.
                var bookParam = new ParamGetLibraryBooks(MainViewModel.UserInfo.Uid, "DOMAIN_SEARCH", localbook.bookId);
                FindBookController.Instence.GetLibraryBooks(bookParam, (data) =>
                {
                    if (data != null && data.libraryBookInfo != null && data.libraryBookInfo.Count > 0)
                    {
                        LocalBookBLL.DeleteLocalBooks(data.libraryBookInfo[0].bookCode);
                        SendMsg(true, MessengeTokens.ChangeLocalBookCount);
                        ShowMessageTip(localbook.bookName + "书籍不完整,已自动重新下载!", null, "信息提示");
                        SendMsg(data.libraryBookInfo[0], MessengeTokens.StartDownloadBook);
                    }
                }, null);
                // This path sends neither the completion tip nor ChangeDeviceBookCount.
                WaitImportBookCount--;
            }
            else
            {
                ShowMessageTip("正在导入书籍，剩余" + WaitImportBookCount + "本，请等待...", false, null, "信息提示");
                if (!DeviceBookBLL.ExistDeviceBook(this.SNCode, localbook.bookId))
                {
                    if (DeviceBookBLL.AddDeviceBook(SNCode, localbook))
                    {
                        CalsazaDLLMethod.WriteBookOrPNGToHidden(localbook.bookId + ".png", SNCode);
                        CalsazaDLLMethod.WriteBookOrPNGToHidden(localbook.bookId + ".zip", SNCode);
                    }
                }

                // Counts down the figure shown in the progress tip.
                WaitImportBookCount--;
                // Completion is judged by AddQueue having no pending items, not by
                // WaitImportBookCount reaching zero; the tip and the reload notice follow.
                if (AddQueue._queue.Count == 0)
                {
                    ShowMessageTip("导入成功!", null, "信息提示");
                    SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
                }
            }
        }

        public MyQueue coverQueue { get; set; }
        /// <summary>
        /// Routed through the messenger, so a deletion from the item command goes through the same
        /// download and device checks and the same confirmation as any other deletion.
        /// </summary>
        void RemoveDeviceBook(string id)
        {
            SendMsg(id, MessengeTokens.DeleteDeviceBook);
        }
        /// <summary>
        /// Runs on AddQueue for one bookId. The record is deleted and the files are removed only
        /// when the device has a record for that id; the success tip is shown either way.
        /// </summary>
        void DeleteDeviceBookAsyn(object arg)
        {
            ShowMessageTip("正在删除书籍,请等待...", false, null, "信息提示");

            var bookId = arg?.ToString();
            if (DeviceBookBLL.ExistDeviceBook(this.SNCode, bookId))
            {
                if (DeviceBookBLL.DeleteDeviceBooks(this.SNCode, bookId, ""))
                {
                    CalsazaDLLMethod.DeleteBookOrPNGToHidden(bookId + ".png", SNCode);
                    CalsazaDLLMethod.DeleteBookOrPNGToHidden(bookId + ".zip", SNCode);
                    SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
                }
            }
            ShowMessageTip("删除成功!", null, "信息提示");
        }
        /// <summary>
        /// Runs on AddQueue. An empty name is passed to clear the hidden storage for SNCode. When
        /// that call returns false, it is called once more and its result is not checked; in both
        /// branches the records are cleared, a reload is sent and the success tip is shown.
        /// </summary>
        void DeleteDeviceBooksAsyn(object arg)
        {
            ShowMessageTip("正在清空书籍,请等待...", false, null, "信息提示");
            if (CalsazaDLLMethod.DeleteBookOrPNGToHidden("", SNCode))
            {
                DeviceBookBLL.ClearDeviceBooks(this.SNCode);
                SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
                ShowMessageTip("清空成功!", null, "信息提示");
            }
            else
            {
                CalsazaDLLMethod.DeleteBookOrPNGToHidden("", SNCode);
                DeviceBookBLL.ClearDeviceBooks(this.SNCode);
                SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
                ShowMessageTip("清空成功!", null, "信息提示");
            }
        }

        public void CopyCacheCover(object arg)
        {
            // Called from coverQueue with the item view model, which the constructor enqueues
            // when no cover is cached locally. The cover is read from the device only if it is
            // still missing and the device check passes.
            var vm = (Download_DeviceBookViewModel)arg;
            var coverPath = vm.SourceBook.GetDeviceConverPath();
            if (!File.Exists(coverPath))
            {
                if (!CheckDeviceRight(true))
                    return;
                CalsazaDLLMethod.ReadDataFromHidden(vm.SourceBook.bookId + ".png", SNCode);
            }

            // Sent only when the cover is there, so a failed read keeps the placeholder.
            if (File.Exists(coverPath))
                SendMsg(vm.SourceBook.bookId, MessengeTokens.UpdateDeivceBookCover);
        }

        private bool CheckIsDownloading()
        {
            // The null-conditional chain turns any missing link into null, and null > 0 is false,
            // so a missing main or download view model counts as not downloading.
            if (GetViewModel<MainViewModel>()?.Panel_Download?.LocalBookVM?.DownloadingBooks?.Count > 0)
            {
                ShowMessageTip("在所有书籍下载完成之前不能进行导入操作！", null, "信息提示");
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Adds up the cover and zip sizes book by book and stops at the first book where the
        /// running total reaches the free space. Example: with 100 bytes free and books of 40 and
        /// 60 bytes, the total reaches 100 &gt;= 100 and the import is refused.
        /// </summary>
        private bool CanWriteBooks(LocalBook[] books)
        {
            long totalNeedLength = 0;
            long deviceFreeSize = CalsazaDLLMethod.GetDiskFreeSize(SNCode);
            foreach (var book in books)
            {
                totalNeedLength += IOHelper.GetFileLength(PathDictionary.SOURCEBOOKPATH(book.bookId + ".png"));
                totalNeedLength += IOHelper.GetFileLength(PathDictionary.SOURCEBOOKPATH(book.bookId + ".zip"));
                if (totalNeedLength >= deviceFreeSize)
                {
                    ShowMessageTip("设备空间不足,无法写入书籍.", null, "信息提示"); return false;
                }
            }
            return true;

        }
        /// <summary>
        /// Uses a strict comparison: the import is allowed only when the free space is larger than
        /// the book's cover and zip together, so an exact fit is refused, as in CanWriteBooks.
        /// </summary>
        private bool CanWriteBook(LocalBook book)
        {
            long deviceFreeSize = CalsazaDLLMethod.GetDiskFreeSize(SNCode);
            long totalNeedLength = IOHelper.GetFileLength(PathDictionary.SOURCEBOOKPATH(book.bookId + ".png"));
            totalNeedLength += IOHelper.GetFileLength(PathDictionary.SOURCEBOOKPATH(book.bookId + ".zip"));

            var result = deviceFreeSize > totalNeedLength;
            if (!result) ShowMessageTip("设备空间不足,无法写入书籍.", null, "信息提示");
            return result;

        }
    }

    /// <summary>
    /// One row in the device list, wrapping a DeviceBook and holding a reference to the parent
    /// list, whose coverQueue it uses to fetch a missing cover.
    /// </summary>
    public class Download_DeviceBookViewModel : SelectableViewModel
    {
        protected bool _isTeachMode;
        protected string _bookCover;
        protected string _bookName;

        public Download_DeviceBookViewModel(Download_DeviceBooksViewModel parent, DeviceBook sourceBook)
        {
            Parent = parent;
            SourceBook = sourceBook;
            IsTeachMode = sourceBook.hasTeachModel;

            var localPath = sourceBook.GetDeviceConverPath();
            BookName = sourceBook.bookName;
            if (File.Exists(localPath))
            { BookCover = localPath; }
            else
            {
                // Placeholder shown until the cover fetch on coverQueue completes.
                BookCover = "pack://SiteOfOrigin:,,,/Resources/bookcover.png";
                // Queues a cover read for this item; when the read succeeds, the parent's
                // UpdateDeivceBookCover handler sets BookCover to the cached path.
                parent.coverQueue.Add(parent.CopyCacheCover, this);
            }
        }

        public Download_DeviceBooksViewModel Parent { get; set; }

        public DeviceBook SourceBook { get; set; }

        public bool IsTeachMode
        {
            get { return _isTeachMode; }
            set { _isTeachMode = value; RaisePropertyChanged(() => IsTeachMode); }
        }

        public string BookCover
        {
            get { return _bookCover; }
            set { _bookCover = value; RaisePropertyChanged(() => BookCover); }
        }

        public string BookName
        {
            get
            {
                // Names longer than seven characters are cut to their first seven plus "..."; for
                // example, a ten-character name shows seven characters and the ellipsis. A null
                // name is returned as null.
                if (_bookName?.Length > 7)
                {
                    return _bookName.Substring(0, 7) + "...";
                }
                else return _bookName;
            }
            set { _bookName = value; RaisePropertyChanged(() => BookName); }
        }
    }
}
