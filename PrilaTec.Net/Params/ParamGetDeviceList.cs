/*
 * Wraps a list of device numbers. The constructor stores the caller's list itself, so later
 * changes to that list show up when it is serialized.
 */
using System;
using System.Collections.Generic;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamGetDeviceList : ParamBase
    {
        public List<string> deviceList { get; set; }

        public ParamGetDeviceList(List<string> deviceList)
        {
            this.deviceList = deviceList;
        }
    }
}
