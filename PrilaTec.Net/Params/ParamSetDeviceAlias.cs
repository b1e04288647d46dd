/*
 * Sets an alias for one device. The field here is deviceNo, not device_no as in the other device
 * parameters.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSetDeviceAlias : ParamBase
    {
        public string deviceNo { get; set; }
        public string deviceAlias { get; set; }

        public ParamSetDeviceAlias(string deviceNo, string deviceAlias)
        {
            this.deviceNo = deviceNo;
            this.deviceAlias = deviceAlias;
        }
    }
}
