/*
 * Adds a settable device_no to the inherited uid and has no constructor.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamDevice: ParamBase
    {
        public string device_no { get; set; }
    }
}
