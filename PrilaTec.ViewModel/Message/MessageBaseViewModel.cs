/*
 * Holds a message's title, content and visibility as bindable properties; it starts hidden, and
 * Update copies a MessageContainer in and marks it shown.
 */
using PrilaTec.Models.Message;

namespace PrilaTec.ViewModel.Message
{
    public class MessageBaseViewModel : CalsazaViewModelBase
    {
        private string _title;

        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                // The setter raises a change notification on every assignment, even when the value
                // is unchanged.
                this._title = value;
                RaisePropertyChanged(() => this.Title);
            }
        }

        private string _content;

        public string Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
                RaisePropertyChanged(() => this.Content);
            }
        }

        private bool _isShow;

        public bool IsShow
        {
            get
            {
                return this._isShow;
            }
            set
            {
                this._isShow = value;
                RaisePropertyChanged(() => this.IsShow);
            }
        }

        public MessageBaseViewModel()
            : base()
        {
            // Going through the property rather than the field sends a notification for the
            // initial hidden state.
            this.IsShow = false;
        }

        public virtual void Update(MessageContainer info)
        {
            // IsShow turns true before the text is copied; a null info throws only after the
            // message is already flagged as shown.
            this.IsShow = true;
            this.Content = info.Content;
            this.Title = info.Title;
        }
    }
}
