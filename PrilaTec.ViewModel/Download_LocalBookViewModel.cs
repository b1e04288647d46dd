using PrilaTec.Models.Book;
using System.IO;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// One book of the local library, or one being downloaded, with its progress.
    /// </summary>
    public class Download_LocalBookViewModel : SelectableViewModel
    {
        private int _progress;

        public Download_LocalBookViewModel(LocalBook sourceBook)
        {
            SourceBook = sourceBook;
            BookName = sourceBook.bookName;
            string coverPath = LocalBook.GetLocalBookPath(sourceBook.bookId, ".png");
            BookCover = File.Exists(coverPath) ? coverPath : "pack://SiteOfOrigin:,,,/Resources/bookcover.png";
        }

        public LocalBook SourceBook { get; set; }
        public string BookName { get; set; }
        public string BookCover { get; set; }

        /// <summary>
        /// Percent of the book's package downloaded.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }
    }
}
