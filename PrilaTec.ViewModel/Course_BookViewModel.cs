/*
 * Wraps a schedule book response for display, deriving a teach-mode flag, a shortened date and a
 * cover image from it once, at construction. Each setter raises a change notification so bindings
 * refresh. BookName reads and writes through to the wrapped response rather than a local field.
 */
using PrilaTec.Net.Response;
using PrilaTec.Utility;
using GalaSoft.MvvmLight;

namespace PrilaTec.ViewModel
{
    public class Course_BookViewModel : SelectableViewModel
    {
        protected bool _isTeachMode;
        protected string _courseDate;
        /// <summary>
        /// This default stays in place when the response gives no cover URL, because the setter
        /// ignores null or empty values.
        /// </summary>
        protected string _bookCover = "pack://SiteOfOrigin:,,,/Resources/bookcover.png";

        public Course_BookViewModel(ResponseScheduleBook sourceBook)
        {
            // A null source skips all assignments, leaving every property at its default.
            if (sourceBook == null) return;
            SourceBook = sourceBook;
            IsTeachMode = !string.IsNullOrEmpty(sourceBook.teachModelURL);
            // Longer values keep their first ten characters, so a 16-character value becomes 10.
            // Null, empty or shorter values pass through unchanged.
            CourseDate = !string.IsNullOrEmpty(sourceBook.scheduleTime)
                         && sourceBook.scheduleTime.Length > 10
                            ? sourceBook.scheduleTime.Substring(0, 10)
                            : sourceBook.scheduleTime;
            BookCover = sourceBook.coverUrl;
        }

        public ResponseScheduleBook SourceBook { get; set; }

        public bool IsTeachMode
        {
            get { return _isTeachMode; }
            set
            {
                _isTeachMode = value;
                RaisePropertyChanged(() => IsTeachMode);
            }
        }

        public string BookCover
        {
            get { return _bookCover; }
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                _bookCover = value;
                RaisePropertyChanged(() => BookCover);
            }
        }

        public string BookName
        {
            get
            {
                // Names over seven characters are cut to seven plus "...", so a nine-character
                // name shows as ten characters. A null name is returned as null.
                if (SourceBook.bookName?.Length > 7)
                {
                    return SourceBook.bookName.Substring(0, 7) + "...";
                }
                return SourceBook.bookName;
            }
            set
            {
                // Stores the full value, while the getter still returns the shortened form.
                SourceBook.bookName = value;
                RaisePropertyChanged(() => BookName);
            }
        }

        public string CourseDate
        {
            get { return _courseDate; }
            set
            {
                _courseDate = value;
                RaisePropertyChanged(() => CourseDate);
            }
        }
    }
}
