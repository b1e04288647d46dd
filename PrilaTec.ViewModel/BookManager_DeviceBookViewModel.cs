/*
 * Wraps one DeviceBook as a selectable entry in the device book list of a
 * Device_BookManagerViewModel. The constructor copies the name and teach flag from the source book
 * and picks a cover, and the selection setter keeps the parent's ExistCheckBook flag in step with
 * the items on its current page.
 */
using PrilaTec.DLLControls;
using PrilaTec.Models.Book;
using System;
using System.IO;
using System.Linq;

namespace PrilaTec.ViewModel
{
    public class BookManager_DeviceBookViewModel : SelectableViewModel
    {
        #region fields
        protected bool _isTeachMode;
        protected string _bookCover;
        protected string _bookName;


        #endregion

        #region constructors
        /// <summary>
        /// The cover is the device cover path when that file exists; otherwise it is the bundled
        /// bookcover.png resource, so the view gets a path to show either way.
        /// </summary>
        public BookManager_DeviceBookViewModel(Device_BookManagerViewModel parent, DeviceBook sourceBook)
        {
            this.Parent = parent;
            this.SourceBook = sourceBook;
            this.IsTeachMode = sourceBook.hasTeachModel;
            var coverPath = sourceBook.GetDeviceConverPath();
            this.BookName = sourceBook.bookName;
            this.BookCover = File.Exists(coverPath) ? coverPath : "pack://SiteOfOrigin:,,,/Resources/bookcover.png";
        }
        #endregion
        #region properties
        public Device_BookManagerViewModel Parent { get; set; }

        public DeviceBook SourceBook { get; set; }
        public bool IsTeachMode
        {
            get { return this._isTeachMode; }
            set
            {
                this._isTeachMode = value;
                this.RaisePropertyChanged(() => this.IsTeachMode);
            }
        }

        public string BookCover
        {
            get { return this._bookCover; }
            set
            {
                this._bookCover = value;
                this.RaisePropertyChanged(() => this.BookCover);
            }
        }
        public string BookName
        {
            get
            {
                // Names longer than seven characters are cut for display, e.g. "Happy Birthday"
                // becomes "Happy B...", and a null name passes through as null. The setter still
                // stores the full name.
                if (_bookName?.Length > 7)
                {
                    return _bookName.Substring(0, 7) + "...";
                }
                return _bookName;
            }
            set
            {
                _bookName = value;
                this.RaisePropertyChanged(() => this.BookName);
            }
        }

        #endregion
        #region command
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
                if (value)//当其中任意书选中时
                {
                    this.Parent.ExistCheckBook = value;
                }
                else
                {
                    // Deselecting recounts the selected items in the parent's CurrentBooks, so the
                    // flag stays true while any other item on the page is still selected.
                    this.Parent.ExistCheckBook = this.Parent.CurrentBooks.Where(bk => bk.IsSelected).Count() > 0;
                }
            }
        }
        #endregion
        #region method
        #endregion
    }
}
