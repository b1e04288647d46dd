/*
 * Pairs a local download book view model with the server book it came from, so both travel
 * together as one argument.
 */
using PrilaTec.Net.Response;

namespace PrilaTec.ViewModel.Common
{
    public class DownloadBookArg
    {
        public Download_LocalBookViewModel BookVM { get; set; }
        public ResponseBook SourceBook { get; set; }
        public DownloadBookArg(Download_LocalBookViewModel vm, ResponseBook source)
        {
            BookVM = vm;
            SourceBook = source;
        }
    }
}
