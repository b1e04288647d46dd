/*
 * Price query for a box and one or more device numbers.
 */
using System;
using System.Collections.Generic;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamSelBoxPrice : ParamBase
    {
        public string boxId { get; set; }
        public List<string> deviceNoList { get; set; }

        public ParamSelBoxPrice(string boxId, List<string> deviceNoList)
        {
            this.boxId = boxId;
            this.deviceNoList = deviceNoList;
        }

        /// <summary>
        /// Single-device shortcut that wraps deviceNo in a one-element list, so both constructors
        /// send the same shape.
        /// </summary>
        public ParamSelBoxPrice(string boxId, string deviceNo)
        {
            this.boxId = boxId;
            this.deviceNoList = new List<string>() { deviceNo };
        }
    }
}
