/*
 * Order-list reply: a count and orderList. Each order holds a code URL, number, amount, platform,
 * time, status and its own device lines.
 */
using System.Collections.Generic;

namespace PrilaTec.Net.Response
{
    public class ResponseSelectOrderList
    {
        public int count { set; get; }
        public List<ResponseOrder> orderList { set; get; }
    }

    public class ResponseOrder
    {
        public string codeUrl { set; get; }
        public string orderNo { set; get; }
        public double orderAmount { set; get; }
        public string paymentPlantform { set; get; }
        public string createTime { set; get; }
        public List<ResponseOrderDevice> deviceList { set; get; }
        public string orderStatus { set; get; }
    }

    /// <summary>
    /// One device line in an order: alias, goodsPrice, count and device number.
    /// </summary>
    public class ResponseOrderDevice
    {
        public string deviceAlias { set; get; }
        public double goodsPrice { set; get; }
        public int count { set; get; }
        public string deviceNo { set; get; }
    }
}
