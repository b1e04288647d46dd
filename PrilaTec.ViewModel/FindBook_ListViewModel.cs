/*
 * Lists the server catalogue for the book search page. The headers are the server's level-1
 * domains, and selecting a header or searching loads the default page of that domain's books,
 * filtered by Keyword. Each page request sends the user id, domain type and code, keyword and page
 * index, and the reply fills Books and the pager's total. DetailCmd loads a book into the parent's
 * detail page and switches to it, while DownloadCmd sends the book to the download queue by
 * message. The static LoadHeaders is also used by the local library view model.
 */
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The server's catalogue: the level-1 domains as headers and the chosen header's books, 15 to
    /// a page.
    /// </summary>
    public class FindBook_ListViewModel : ItemableViewModel
    {
        private ResponseSelectSubDomainClass _currentHeader;
        private IEnumerable<ResponseBook> _books;
        private string _keyword;

        public FindBook_ListViewModel(Panel_FindBookViewModel parent)
        {
            Parent = parent;
            Name = "书籍列表";
            Headers = new ObservableCollection<ResponseSelectSubDomainClass>();
            PageSizeVM = new PageSizeViewModel(15, 0, 1, SelectBooks, 2);
            SelectHeaderCmd = new ActionCommand<ResponseSelectSubDomainClass>((header) =>
            {
                CurrentHeader = header;
                SearchBooks();
            });
            // Keeps the current header and starts again from the default page with the current
            // Keyword.
            SearchCmd = new ActionCommand(SearchBooks);
            DetailCmd = new ActionCommand<ResponseBook>((book) =>
            {
                // The book is set before switching pages, so the detail page already holds it when
                // shown.
                Parent.BookDetail.SetBook(book);
                Parent.CurrentModel = Parent.BookDetail;
            });
            DownloadCmd = new ActionCommand<ResponseBook>((book) => SendMsg(book, MessengeTokens.StartDownloadBook));
        }

        public Panel_FindBookViewModel Parent { get; set; }
        public ObservableCollection<ResponseSelectSubDomainClass> Headers { get; set; }
        public PageSizeViewModel PageSizeVM { get; set; }

        public ResponseSelectSubDomainClass CurrentHeader
        {
            get { return _currentHeader; }
            set
            {
                _currentHeader = value;
                RaisePropertyChanged(() => CurrentHeader);
            }
        }

        public IEnumerable<ResponseBook> Books
        {
            get { return _books; }
            set
            {
                _books = value;
                RaisePropertyChanged(() => Books);
            }
        }

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                RaisePropertyChanged(() => Keyword);
            }
        }

        public ActionCommand<ResponseSelectSubDomainClass> SelectHeaderCmd { get; set; }
        public ActionCommand SearchCmd { get; set; }
        public ActionCommand<ResponseBook> DetailCmd { get; set; }
        public ActionCommand<ResponseBook> DownloadCmd { get; set; }

        /// <summary>
        /// Fills headers with the server's level-1 domains (parent code "0"), then calls loaded.
        /// </summary>
        public static void LoadHeaders(ObservableCollection<ResponseSelectSubDomainClass> headers, Action loaded, Action<string> error)
        {
            FindBookController.Instence.SelectSubDomainClass(new ParamSelectSubDomainClass("0"), (list) =>
            {
                // Cleared only inside the success callback, so a failed request leaves the old
                // headers in place, while a null list empties them.
                headers.Clear();
                foreach (var header in list ?? new List<ResponseSelectSubDomainClass>())
                {
                    headers.Add(header);
                }
                // Called even when the list was empty, so a default selection then sets
                // CurrentHeader to null.
                loaded();
            }, error);
        }

        /// <summary>
        /// Loads the headers and selects the first.
        /// </summary>
        public void CreateHeaders()
        {
            LoadHeaders(Headers, SelectedDefaultDomain, (msg) => ShowMessageTip(msg, null, "信息提示"));
        }

        public void SelectedDefaultDomain()
        {
            // With no headers this is null, and SelectBooks then makes no request.
            CurrentHeader = Headers.FirstOrDefault();
            SearchBooks();
        }

        private void SearchBooks()
        {
            PageSizeVM.PageIndex = PageSizeVM.DefaultIndex;
            SelectBooks(PageSizeVM.PageIndex);
        }

        private void SelectBooks(int index)
        {
            // Without a header no request is made, so Books keeps whatever it held before.
            if (CurrentHeader == null) return;
            // With no signed-in user a null id is sent rather than skipping the request.
            var param = new ParamSelectLibraryBooks(MainViewModel.UserInfo?.Uid, CurrentHeader.domainType, CurrentHeader.domainCode, "", "", Keyword, index);
            FindBookController.Instence.SelectLibraryBooks(param, (data) =>
            {
                // A null reply clears Books and sets the total to 0.
                Books = data?.list;
                PageSizeVM.TotalCount = data?.total ?? 0;
            }, (msg) => ShowMessageTip(msg, null, "信息提示"));
        }
    }
}
