/*
 * Status query for a single order number; the constructor leaves uid unset.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSelOrderStatus:ParamBase
    {
        public string orderNo { get; set; }

        public ParamSelOrderStatus(string orderNo)
        {
            this.orderNo = orderNo;
        }

    }
}
