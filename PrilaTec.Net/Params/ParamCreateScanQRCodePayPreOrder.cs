/*
 * Describes a pre-order with a platform name, resource, version and a list of device items. Each
 * item names a device number, a box id and an integer count.
 */
using System;
using System.Collections.Generic;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamCreateScanQRCodePayPreOrder : ParamBase
    {
        public string platformName { get; set; }
        public string resource { get; set; }
        public string version { get; set; }
        public List<ParamOrderDeviceItem> deviceList { get; set; }

        public ParamCreateScanQRCodePayPreOrder(string userName, string password)
        {
        }
    }

    [Serializable]
    public class ParamOrderDeviceItem
    {
        public string deviceNo { get; set; }
        public string boxId { get; set; }
        public int count { get; set; }
    }
}
