/*
 * Request body with a device number, a uid and an activeDay string, all set by the constructor.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamActiveConfLibraryDevice : ParamBase
    {
        public string device_no { get; set; }
        /// <summary>
        /// Kept as a string and sent exactly as passed.
        /// </summary>
        public string activeDay { get; set; }
        public ParamActiveConfLibraryDevice(string device_no, string uid,string activeDay)
        {
            this.device_no = device_no;
            this.uid = uid;
            this.activeDay = activeDay;
        }
    }
}
