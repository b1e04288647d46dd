/*
 * Shows the local library page by page for the chosen domain and runs the download queue that
 * fills it. Books arrive as StartDownloadBook messages. Each is checked against the local store
 * and the downloading list under locker, added to DownloadingBooks, and handed to downloadQueue,
 * which runs DownloadBook on a background task. A finished download records the book and sends
 * ChangeLocalBookCount, which this view model also listens for and answers by reloading its
 * default page. The import commands only send LocalBook objects, or a flag for all books, by
 * message for another part of the program to handle.
 */
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Base;
using PrilaTec.BLL.Book;
using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using PrilaTec.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The local library by domain and page, the download queue that fills it, and the commands
    /// that import its books onto the box.
    /// </summary>
    public class Download_LocalBooksViewModel : CalsazaViewModelBase
    {
        /// <summary>
        /// Guards the check-and-add and the removal on DownloadingBooks, which happen on the
        /// caller's thread and on the queue's background task.
        /// </summary>
        private readonly object locker = new object();
        private List<Download_LocalBookViewModel> _downloadingBooks = new List<Download_LocalBookViewModel>();
        private IEnumerable<Download_LocalBookViewModel> _localBooks;
        private ResponseSelectSubDomainClass _currentHeader;

        public Download_LocalBooksViewModel()
        {
            // The parameterless MyQueue runs one download at a time, so later books wait with no
            // progress until earlier ones end.
            downloadQueue = new MyQueue();
            Headers = new ObservableCollection<ResponseSelectSubDomainClass>();
            PageSizeVM = new PageSizeViewModel(15, 0, 1, GetLocalBooks, 2);
            SelectHeaderCmd = new ActionCommand<ResponseSelectSubDomainClass>((header) =>
            {
                CurrentHeader = header;
                ReloadLocalBooks();
            });
            ImportBookCmd = new ActionCommand<Download_LocalBookViewModel>((vm) => SendMsg(vm.SourceBook, MessengeTokens.AddDeviceBook));
            // Sends only the selected books of the current page, as an array, where ImportBookCmd
            // sends a single LocalBook.
            ImportSelectedBooksCmd = new ActionCommand(() => SendMsg(LocalBooks.Where(vm => vm.IsSelected).Select(vm => vm.SourceBook).ToArray(), MessengeTokens.AddDeviceBook));
            ImportAllBooksCmd = new ActionCommand(() => SendMsg(true, MessengeTokens.AddAllowDeviceBooks));

            Messenger.Default.Register<ResponseBook>(this, MessengeTokens.StartDownloadBook, StartDownloadBook);
            // The bool is ignored; any such message, including the one DownloadBook sends after a
            // finished download, reloads from the default page.
            Messenger.Default.Register<bool>(this, MessengeTokens.ChangeLocalBookCount, (flag) => ReloadLocalBooks());
        }

        public MyQueue downloadQueue { get; set; }
        public ObservableCollection<ResponseSelectSubDomainClass> Headers { get; set; }
        public PageSizeViewModel PageSizeVM { get; set; }

        /// <summary>
        /// The books being downloaded; replaced as a whole on each change.
        /// </summary>
        public List<Download_LocalBookViewModel> DownloadingBooks
        {
            get { return _downloadingBooks; }
            set
            {
                _downloadingBooks = value;
                RaisePropertyChanged(() => DownloadingBooks);
            }
        }

        public IEnumerable<Download_LocalBookViewModel> LocalBooks
        {
            get { return _localBooks; }
            set
            {
                _localBooks = value;
                RaisePropertyChanged(() => LocalBooks);
            }
        }

        public ResponseSelectSubDomainClass CurrentHeader
        {
            get { return _currentHeader; }
            set
            {
                _currentHeader = value;
                RaisePropertyChanged(() => CurrentHeader);
            }
        }

        public ActionCommand<ResponseSelectSubDomainClass> SelectHeaderCmd { get; set; }
        public ActionCommand<Download_LocalBookViewModel> ImportBookCmd { get; set; }
        public ActionCommand ImportSelectedBooksCmd { get; set; }
        public ActionCommand ImportAllBooksCmd { get; set; }

        /// <summary>
        /// The same level-1 domains as the catalogue.
        /// </summary>
        public void CreateHeaders()
        {
            FindBook_ListViewModel.LoadHeaders(Headers, SelectedDefaultDomain, (msg) => ShowMessageTip(msg, null, "信息提示"));
        }

        public void SelectedDefaultDomain()
        {
            CurrentHeader = Headers.FirstOrDefault();
            ReloadLocalBooks();
        }

        private void ReloadLocalBooks()
        {
            // Resets the page first, so switching domain or reloading never keeps the previous
            // page number.
            PageSizeVM.PageIndex = PageSizeVM.DefaultIndex;
            GetLocalBooks(PageSizeVM.PageIndex);
        }

        private void GetLocalBooks(int index)
        {
            int total;
            // CurrentHeader can still be null before the headers load, in which case a null domain
            // code is passed.
            var books = LocalBookBLL.SelectLocalBooks(CurrentHeader?.domainCode, "", "", "", "", index, PageSizeVM.PageSize, out total);
            PageSizeVM.TotalCount = total;
            // ToList fixes the page as one list, so the book view models and their IsSelected
            // flags last until the next load.
            LocalBooks = books.Select(bk => new Download_LocalBookViewModel(bk)).ToList();
        }

        /// <summary>
        /// Queues the download of a book that is neither local nor already downloading.
        /// </summary>
        public void StartDownloadBook(ResponseBook book)
        {
            var vm = new Download_LocalBookViewModel(LocalBook.FromResponseBook(book));
            lock (locker)
            {
                // The check and the add happen in one locked step, so two quick requests for the
                // same book queue it only once. Queued books are matched by their
                // SourceBook.bookId against the incoming bookCode.
                if (LocalBookBLL.ExistLocalBook(book.bookCode) || DownloadingBooks.Any(bk => bk.SourceBook.bookId == book.bookCode))
                {
                    ShowMessageTip(book.bookName + "已下载或正在下载", null, "信息提示");
                    return;
                }
                // A new list replaces the old one so that setting the property raises the change
                // notification for the view.
                DownloadingBooks = DownloadingBooks.Concat(new[] { vm }).ToList();
            }
            // Enqueued after releasing locker; MyQueue takes its own lock.
            downloadQueue.Add(DownloadBook, new DownloadBookArg(vm, book));
        }

        /// <summary>
        /// Downloads cover, book and teacher package into Book/, the packages combined into
        /// Book/&lt;code&gt;.zip, and records the book; a failure leaves no record and no files.
        /// </summary>
        private void DownloadBook(object arg)
        {
            var download = (DownloadBookArg)arg;
            var book = download.SourceBook;
            // All five paths come from bookCode in the same folder; e.g. code B1 gives B1.png,
            // B1_eb.zip, B1_teach_eb.zip, B1_temp.zip and B1.zip.
            string coverPath = PathDictionary.SOURCEBOOKPATH(book.bookCode + ".png");
            string bookPath = PathDictionary.SOURCEBOOKPATH(book.bookCode + "_eb.zip");
            string teachPath = PathDictionary.SOURCEBOOKPATH(book.bookCode + "_teach_eb.zip");
            string tempPath = PathDictionary.SOURCEBOOKPATH(book.bookCode + "_temp.zip");
            string zipPath = PathDictionary.SOURCEBOOKPATH(book.bookCode + ".zip");
            try
            {
                using (var wc = new NoKeepAlivesWebClient())
                {
                    // One handler serves all three files, so Progress starts again from 0 for each
                    // file rather than covering the whole book.
                    wc.DownloadProgressChanged += (sender, e) => download.BookVM.Progress = e.ProgressPercentage;
                    // Wait blocks this queue task until each file is done, and a failed download
                    // throws into the catch below.
                    if (!string.IsNullOrEmpty(book.coverUrl)) wc.DownloadFileTaskAsync(book.coverUrl, coverPath).Wait();
                    wc.DownloadFileTaskAsync(book.bookUrl, bookPath).Wait();
                    if (!string.IsNullOrEmpty(book.teachModelURL)) wc.DownloadFileTaskAsync(book.teachModelURL, teachPath).Wait();
                }
                if (!string.IsNullOrEmpty(book.teachModelURL))
                {
                    // Book package entries keep their names, and teacher package entries go under
                    // Iphone1334\ in the merged zip, which is built at tempPath first.
                    ZipHelper.CombineZip(zipPath, tempPath, true, bookPath, teachPath, "", "Iphone1334\\");
                }
                else
                {
                    // With no teacher package, the book zip is copied unchanged under the final
                    // name.
                    File.Copy(bookPath, zipPath, true);
                }
                // Only the two source packages are removed; the cover file stays beside the final
                // zip.
                IOHelper.DeleteFile(bookPath);
                IOHelper.DeleteFile(teachPath);
                // The record is added only after every file is in place, so the library never
                // lists a book whose zip is missing.
                LocalBookBLL.AddLocalBook(book);
                SendMsg(true, MessengeTokens.ChangeLocalBookCount);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrToFile("Download_LocalBooksViewModel", "DownloadBook", ex.ToString());
                // Removes every file this download may have made, including the final zip, so no
                // partial book remains; DeleteFile skips missing paths and logs any failure.
                foreach (var path in new[] { coverPath, bookPath, teachPath, tempPath, zipPath })
                {
                    IOHelper.DeleteFile(path);
                }
                ShowMessageTip(book.bookName + "下载失败！", null, "信息提示");
            }
            finally
            {
                lock (locker)
                {
                    // Runs on success and on failure alike, so the book always leaves the
                    // downloading list and can be requested again.
                    DownloadingBooks = DownloadingBooks.Where(bk => bk != download.BookVM).ToList();
                }
            }
        }
    }
}
