/*
 * Imports course books onto the device. ImportBooks starts a batch with a new TokenSource and
 * queues one ImportBook job per book. Each job downloads that book's cover, book package and
 * teacher package into CacheDir at the same time, then blocks until they finish or the batch is
 * cancelled. The completion handler that finds all parts done calls FinishDownload, which packages
 * <code>.zip, checks device space, replaces the device record and writes the files. CurrentCount,
 * TotalCount and DownloadRate report progress. Cancle also runs on a download error or when space
 * is short; it cancels the token, clears the queue and resets the counters.
 */
using PrilaTec.BLL.Book;
using PrilaTec.DLLControls;
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PrilaTec.ViewModel
{
    public class Course_ImportViewModel : CalsazaViewModelBase
    {
        #region fields

        protected bool _isImporting;
        protected int _totalCount;
        protected int _currentCount;
        protected double _downloadRate;

        #endregion

        #region constructors

        public Course_ImportViewModel(Panel_CourseViewModel parent)
        {
            this.Parent = parent;
            ImportQueue = new MyQueue { maxCount = 1 };
            IsImporting = false;
            this.CancleCmd = new ActionCommand(Cancle);
            this.RegisterListen();
        }

        private void RegisterListen()
        {
            // SNCode names the target device; FinishDownload and CanWriteBook use whichever code
            // was last sent on ChangeSnCode.
            Messenger.Default.Register<string>(this, MessengeTokens.ChangeSnCode, sncode =>
            {
                SNCode = sncode;
            });
        }

        #endregion

        #region properties
        public Panel_CourseViewModel Parent { get; set; }

        private MyQueue ImportQueue { get; set; }

        /// <summary>
        /// All files of a job go under temp\course in the application folder, named by book code:
        /// for code B01 these are B01.png, B01_eb.zip and B01_teach_eb.zip, and FinishDownload
        /// produces B01.zip, using B01_temp.zip when merging.
        /// </summary>
        public static string CacheDir
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp", "course");
            }
        }

        public bool IsImporting
        {
            get { return this._isImporting; }
            set
            {
                this._isImporting = value;
                this.RaisePropertyChanged(() => this.IsImporting);
            }
        }

        public int TotalCount
        {
            get { return this._totalCount; }
            set
            {
                this._totalCount = value;
                this.RaisePropertyChanged(() => this.TotalCount);
            }
        }

        public int CurrentCount
        {
            get { return this._currentCount; }
            set
            {
                this._currentCount = value;
                this.RaisePropertyChanged(() => this.CurrentCount);
            }
        }

        public double DownloadRate
        {
            // The getter rounds to a whole percent with Math.Round's default to-even rule, e.g.
            // 45.6 gives 46 and 44.5 gives 44; the Math.Max calls in the progress handlers compare
            // against this rounded value.
            get { return Math.Round(this._downloadRate); }
            set
            {
                this._downloadRate = value;
                this.RaisePropertyChanged(() => this.DownloadRate);
            }
        }
        #endregion
        #region command

        public ActionCommand CancleCmd { get; set; }
        CancellationTokenSource TokenSource { get; set; }
        /// <summary>
        /// Cancelling clears the queue and resets the counters; downloads in flight are stopped
        /// through the token.
        /// </summary>
        private void Cancle()
        {

            this.IsImporting = false;
            // TokenSource is only created in ImportBooks; before any import there is none to cancel.
            TokenSource?.Cancel();
            ImportQueue.Clear();
            this.TotalCount = 0;
            this.CurrentCount = 0;
            DownloadRate = 0;
        }
        /// <summary>
        /// Reads the current TokenSource, so it tells whether the latest batch was cancelled; it is
        /// only reached after ImportBooks has created one.
        /// </summary>
        private bool IsImportCancle()
        {
            if (TokenSource.Token.IsCancellationRequested)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false without queueing when books are still downloading elsewhere, when
        /// CheckDeviceRight(true) fails or while a batch is running; otherwise it queues one
        /// ImportBook job per book and returns true.
        /// </summary>
        public bool ImportBooks(IEnumerable<ResponseScheduleBook> books)
        {
            if (CheckIsDownloading() || !CheckDeviceRight(true)) return false;
            if (IsImporting)
            {
                return false;
            }
            // A fresh source is created only for a batch that starts, so a cancel from the last
            // batch never carries into this one, and a refused call keeps the running batch's.
            TokenSource = new CancellationTokenSource();
            this.IsImporting = true;
            this.TotalCount = books.Count();
            this.CurrentCount = 0;
            foreach (ResponseScheduleBook book in books)
            {
                this.ImportQueue.Add(this.ImportBook, book);
            }
            return true;
        }
        private void ImportBook(object param)
        {
            // CurrentCount rises as each job starts, so the job that sees it equal to TotalCount
            // is the last one; with three books the jobs see 1, 2 and 3. DownloadRate restarts at
            // 0 for each book.
            this.CurrentCount++;
            DownloadRate = 0;
            ResponseScheduleBook book = param as ResponseScheduleBook;

            // Each present url means one download; the finish flags start true for missing parts,
            // so only present ones are awaited. A book with cover and book urls but no teacher url
            // finishes once the cover and book handlers have both set their flags.
            bool existCover = !string.IsNullOrEmpty(book.coverUrl);
            bool existBook = !string.IsNullOrEmpty(book.bookUrl);
            bool existTeach = !string.IsNullOrEmpty(book.teachModelURL);
            bool finishCover = !existCover;
            bool finishBook = !existBook;
            bool finishTeach = !existTeach;
            bool isAllFinished = false;

            // With no cover, book or teacher url there is nothing to wait for; without this return
            // the wait would block forever. The last book of the batch still ends the batch.
            if (finishCover & finishBook & finishTeach)//如果全部已经下载,直接结束
            {
                if (this.CurrentCount == this.TotalCount)
                {
                    this.IsImporting = false;
                    this.TotalCount = 0;
                    this.CurrentCount = 0;
                    this.SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
                }
                return;
            }
            // Set by whichever completion handler finishes the book, releasing the wait at the end
            // of this method.
            AutoResetEvent autoResetEvent = new AutoResetEvent(false);
            // The handlers run on different threads; each sets its flag and checks all three under
            // this lock, so only the last one runs FinishDownload.
            object finishLock = new object();
            // -1 marks a total not yet reported; a package that is not downloaded counts 0. The
            // percentage is worked out once both totals are known.
            double bookTotalByte = existBook ? -1 : 0;
            double teachTotalByte = existTeach ? -1 : 0;
            double bookCurrentByte = 0;
            double teachCurrentByte = 0;

            if (!Directory.Exists(CacheDir))
            {
                Directory.CreateDirectory(CacheDir);
            }
            if (existCover)
            {
                var coverLocalPath = Path.Combine(CacheDir, book.bookCode + ".png");
                try
                {
                    // A leftover file from an earlier import is removed first; if that fails the
                    // error is logged and the download still goes to the same path.
                    if (File.Exists(coverLocalPath)) File.Delete(coverLocalPath);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrToFile("Course_ImportViewModel", "ImportBook", ex.StackTrace);
                }
                // The client is disposed as soon as the async download starts, while the transfer
                // goes on and still raises its events. A cancel stops each client at once.
                using (var wc = new NoKeepAlivesWebClient())
                {
                    // Registering on the batch token makes a cancel stop this client; if the token
                    // is already cancelled, the callback runs at once.
                    TokenSource.Token.Register(wc.CancelAsync);
                    wc.DownloadFileCompleted += (sender, e) =>
                    {
                        // On cancel the event is not set; the wait below ends on the cancel token. A
                        // stopped client reports Cancelled, even when its event comes after the next
                        // batch has replaced TokenSource.
                        if (e.Cancelled || IsImportCancle())
                        {
                            wc.CancelAsync();
                            return;
                        }
                        // A failed download ends the batch, as a full device does.
                        if (e.Error != null)
                        {
                            ShowMessageTip(book.bookName + "下载失败！", null, "信息提示");
                            // Running CancleCmd cancels the token, which stops the other clients
                            // of this book and ends this job's wait, and it also empties the
                            // queue.
                            this.CancleCmd.Execute(null);
                            return;
                        }
                        // FinishDownload runs inside the lock, so the last handler's packaging and
                        // device write complete before another handler can check the flags;
                        // isAllFinished is written here and read just after.
                        lock (finishLock)
                        {
                            finishCover = true;
                            FinishDownload(finishCover & finishBook & finishTeach, existTeach, book, out isAllFinished);
                        }
                        if (isAllFinished)
                            autoResetEvent.Set();
                    };
                    wc.DownloadFileAsync(new Uri(book.coverUrl), coverLocalPath);
                }
            }
            if (existBook)
            {
                var bookLocalPath = Path.Combine(CacheDir, book.bookCode + "_eb.zip");
                try
                {
                    if (File.Exists(bookLocalPath)) File.Delete(bookLocalPath);
                }
                catch (Exception ex)
                {

                    LogHelper.WriteErrToFile("Course_ImportViewModel", "ImportBook", ex.StackTrace);
                }
                using (var wc = new NoKeepAlivesWebClient())
                {
                    TokenSource.Token.Register(wc.CancelAsync);
                    wc.DownloadProgressChanged += (sender, e) =>
                    {
                        if (IsImportCancle())
                        {
                            wc.CancelAsync();
                            return;
                        }
                        // The first report fixes the total. When the server sends no length,
                        // WebClient reports -1, so the total stays unknown, is tried again on the
                        // next report, and the rate is not updated meanwhile.
                        if (bookTotalByte == -1)
                        {
                            bookTotalByte = e.TotalBytesToReceive;
                        }
                        bookCurrentByte = e.BytesReceived;

                        // Downloads fill 0 to 90 percent. With an 800 byte book and a 200 byte
                        // teacher package at 400 and 100 bytes received, (100 + 400) * 90 / 1000 =
                        // 45; without a teacher package its total is 0, and 400 of 800 also gives
                        // 45. Math.Max keeps the shown rate from dropping.
                        if (bookTotalByte >= 0 && teachTotalByte >= 0)
                            DownloadRate = Math.Max((teachCurrentByte + bookCurrentByte) * 90 / (bookTotalByte + teachTotalByte), DownloadRate);
                    };
                    wc.DownloadFileCompleted += (sender, e) =>
                    {
                        if (e.Cancelled || IsImportCancle())
                        {
                            wc.CancelAsync();
                            return;
                        }
                        if (e.Error != null)
                        {
                            ShowMessageTip(book.bookName + "下载失败！", null, "信息提示");
                            this.CancleCmd.Execute(null);
                            return;
                        }
                        lock (finishLock)
                        {
                            finishBook = true;
                            FinishDownload(finishCover & finishBook & finishTeach, existTeach, book, out isAllFinished);
                        }
                        if (isAllFinished)
                            autoResetEvent.Set();
                    };
                    // DownloadFileAsync returns at once, so the cover, book and teacher transfers
                    // overlap.
                    wc.DownloadFileAsync(new Uri(book.bookUrl), bookLocalPath);
                }
            }
            if (existTeach)
            {
                var teachLocalPath = Path.Combine(CacheDir, book.bookCode + "_teach_eb.zip");
                try
                {
                    if (File.Exists(teachLocalPath)) File.Delete(teachLocalPath);
                }
                catch (Exception ex)
                {

                    LogHelper.WriteErrToFile("Course_ImportViewModel", "ImportBook", ex.StackTrace);
                }
                using (var wc = new NoKeepAlivesWebClient())
                {
                    TokenSource.Token.Register(wc.CancelAsync);
                    wc.DownloadProgressChanged += (sender, e) =>
                    {
                        if (IsImportCancle())
                        {
                            wc.CancelAsync();
                            return;
                        }
                        if (teachTotalByte == -1)
                        {
                            teachTotalByte = e.TotalBytesToReceive;
                        }
                        teachCurrentByte = e.BytesReceived;
                        if (bookTotalByte >= 0 && teachTotalByte >= 0)
                            DownloadRate = Math.Max((teachCurrentByte + bookCurrentByte) * 90 / (bookTotalByte + teachTotalByte), DownloadRate);
                    };
                    wc.DownloadFileCompleted += (sender, e) =>
                    {
                        if (e.Cancelled || IsImportCancle())
                        {
                            wc.CancelAsync();
                            return;
                        }
                        if (e.Error != null)
                        {
                            ShowMessageTip(book.bookName + "下载失败！", null, "信息提示");
                            this.CancleCmd.Execute(null);
                            return;
                        }
                        lock (finishLock)
                        {
                            finishTeach = true;
                            FinishDownload(finishCover & finishBook & finishTeach, existTeach, book, out isAllFinished);
                        }
                        if (isAllFinished)
                            autoResetEvent.Set();
                    };
                    wc.DownloadFileAsync(new Uri(book.teachModelURL), teachLocalPath);
                }
            }
            // Blocks this job until the book's event is set or the batch is cancelled, so each
            // queue job lasts as long as its book's downloads and device write.
            WaitHandle.WaitAny(new WaitHandle[] { autoResetEvent, TokenSource.Token.WaitHandle });
            autoResetEvent.Dispose();
            autoResetEvent = null;

        }

        /// <summary>
        /// Called under finishLock from each completion handler, it returns at once until all three
        /// flags are true. isFinished turns true only at the end; every later early return happens
        /// with the batch already cancelled, so the job's wait then ends through the token.
        /// </summary>
        private void FinishDownload(bool finishAllDownload, bool existTeach, ResponseScheduleBook book, out bool isFinished)
        {
            isFinished = false;
            if (!finishAllDownload) return;
            if (IsImportCancle()) return;
            if (existTeach)//存在教师端模式，合并压缩包
            {
                // With a teacher package, the cached cover is copied to the book source folder if
                // none is there yet. The book and teacher packages are then combined into bookPath
                // with _eb.zip replaced, e.g. B01_eb.zip becomes B01.zip.
                var coverPath = Path.Combine(CacheDir, book.bookCode + ".png");
                var localCoverPath = Base.PathDictionary.SOURCEBOOKPATH(book.bookCode + ".png");
                if (!File.Exists(localCoverPath) && File.Exists(coverPath))
                {
                    File.Copy(coverPath, localCoverPath);
                }
                var bookPrefix = Path.Combine(CacheDir, book.bookCode);
                var bookPath = bookPrefix + "_eb.zip";
                var tempPath = bookPrefix + "_temp.zip";
                var teachPath = bookPrefix + "_teach_eb.zip";
                ZipHelper.CombineZip(bookPath.Replace("_eb.zip", ".zip"), tempPath, true, bookPath, teachPath, "", "Iphone1334\\");
            }
            else
            {
                // Without a teacher package the downloaded book becomes "<code>.zip" as it is.
                File.Copy(Path.Combine(CacheDir, book.bookCode + "_eb.zip"), Path.Combine(CacheDir, book.bookCode + ".zip"), true);
            }
            // The rate then steps to 94 after packaging, 96 before the device record is added and
            // 100 after the files are written.
            DownloadRate = 94;
            if (IsImportCancle()) return;

            // A device without room for the cover and zip ends the whole batch through CancleCmd.
            if (!this.CanWriteBook(book.bookCode))
            {
                this.CancleCmd.Execute(null);
                return;
            }

            // Any existing record for this book is deleted first, using the parent's current class
            // code, so a re-import replaces the record rather than adding a second one.
            if (DeviceBookBLL.ExistDeviceBook(SNCode, book.bookCode))
            {
                DeviceBookBLL.DeleteDeviceBooks(SNCode, book.bookCode, Parent.CurrentClass.classCode);
            }
            if (IsImportCancle()) return;
            DownloadRate = 96;
            // The files are written to the device only when the record is added; the cover goes
            // first, with a short pause before the zip.
            if (DeviceBookBLL.AddDeviceBook(SNCode, book, Parent.CurrentClass))
            {
                CalsazaDLLMethod.WriteCourseBookOrPNGToHidden(book.bookCode + ".png", SNCode);
                Thread.Sleep(100);
                CalsazaDLLMethod.WriteCourseBookOrPNGToHidden(book.bookCode + ".zip", SNCode);
            }
            DownloadRate = 100;
            Thread.Sleep(100);//休眠0.1秒写软盘,保证book.zip已写进去
            // The last book clears the batch state, and ChangeDeviceBookCount makes
            // Device_BookManagerViewModel reload its list.
            if (this.CurrentCount == this.TotalCount)
            {
                this.IsImporting = false;
                this.TotalCount = 0;
                this.CurrentCount = 0;
                this.SendMsg(true, MessengeTokens.ChangeDeviceBookCount);
            }
            isFinished = true;
        }

        private bool CheckIsDownloading()
        {
            // Any missing link in this chain makes the count comparison false, so the import is
            // allowed.
            var downloadVM = GetViewModel<MainViewModel>()?.Panel_Download?.LocalBookVM;
            if (downloadVM?.DownloadingBooks?.Count > 0)
            {
                ShowMessageTip("在所有书籍下载完成之前不能进行导入操作！", null, "信息提示");
                return true;
            }
            return false;
        }

        private bool CanWriteBook(string bookId)
        {
            // Writing needs strictly more free space than the cached png and zip together. With
            // 5,000,000 bytes free and files of 100,000 and 4,900,000 bytes, the sizes are equal
            // and the write is refused.
            long freeSpace = CalsazaDLLMethod.GetDiskFreeSize(SNCode);
            long dataLength = IOHelper.GetFileLength(Path.Combine(CacheDir, bookId + ".png"));
            dataLength += IOHelper.GetFileLength(Path.Combine(CacheDir, bookId + ".zip"));
            var canWrite = freeSpace > dataLength;
            if (!canWrite) ShowMessageTip("设备空间不足,无法写入书籍.", null, "信息提示");
            return canWrite;
        }
        #endregion

        #region method
        #endregion
    }
}
