/*
 * Holds one catalogue book for the detail page and fetches its grade, domain and topic names from
 * the server when the book is set. The download command passes the book on as a StartDownloadBook
 * message, and the back command returns the parent panel to its list page.
 */
using PrilaTec.Net.Controller;
using PrilaTec.Net.Params;
using PrilaTec.Net.Response;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// One book of the catalogue with the names of its grade, domain and topic.
    /// </summary>
    public class FindBook_BookDetailViewModel : ItemableViewModel
    {
        private ResponseBook _book;
        private ResponseGetLibraryTopicNames _names;

        public FindBook_BookDetailViewModel(Panel_FindBookViewModel parent)
        {
            Parent = parent;
            Name = "书籍详情";
            DownloadCmd = new ActionCommand(() => SendMsg(Book, MessengeTokens.StartDownloadBook));
            BackCmd = new ActionCommand(() => Parent.CurrentModel = Parent.ListModel);
        }

        public Panel_FindBookViewModel Parent { get; set; }

        public ResponseBook Book
        {
            get { return _book; }
            set
            {
                _book = value;
                RaisePropertyChanged(() => Book);
            }
        }

        /// <summary>
        /// Grade, domain and topic names of the book.
        /// </summary>
        public ResponseGetLibraryTopicNames Names
        {
            get { return _names; }
            set
            {
                _names = value;
                RaisePropertyChanged(() => Names);
            }
        }

        public ActionCommand DownloadCmd { get; set; }
        public ActionCommand BackCmd { get; set; }

        public void SetBook(ResponseBook book)
        {
            Book = book;
            // Cleared first, so the previous book's names do not show before the reply for this
            // book arrives.
            Names = null;
            var param = new ParamGetLibraryTopicNames(book.subDomainClassCode, book.topicClassCode, book.cateId);
            // On success the reply becomes Names; on error the message is shown as a tip and Names
            // stays null.
            FindBookController.Instence.GetLibraryTopicNames(param, (data) => Names = data, (msg) => ShowMessageTip(msg, null, "信息提示"));
        }
    }
}
