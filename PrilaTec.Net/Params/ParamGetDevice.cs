/*
 * Carries one device number; the constructor leaves uid unset, so it stays null unless assigned.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamGetDevice : ParamBase
    {
        public string device_no { get; set; }

        public ParamGetDevice(string device_no)
        {
            this.device_no = device_no;
        }
    }
}
