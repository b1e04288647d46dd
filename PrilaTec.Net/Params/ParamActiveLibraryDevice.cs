/*
 * Request body holding only a device number besides the uid, both set by the constructor.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamActiveLibraryDevice : ParamBase
    {
        public string device_no { get; set; }

        public ParamActiveLibraryDevice(string device_no, string uid)
        {
            this.device_no = device_no;
            this.uid = uid;
        }
    }
}
