/*
 * Reply data for a pre-order: a code URL and the order number.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseCreateScanQRCodePayPreOrder
    {
        public string codeUrl { get; set; }
        public string orderNo { get; set; }
    }
}
