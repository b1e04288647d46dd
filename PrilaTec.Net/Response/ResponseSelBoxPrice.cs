/*
 * Per-device renewal price as a double.
 */
namespace PrilaTec.Net.Response
{
    public class ResponseSelBoxPrice
    {
        public string deviceNo { set; get; }
        public double renewMoney { set; get; }
    }
}
