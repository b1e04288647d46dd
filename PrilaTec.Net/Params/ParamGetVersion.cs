/*
 * Version query whose versionResource is fixed by the parameterless constructor; uid stays null
 * unless assigned.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamGetVersion : ParamBase
    {
        public string versionResource { get; set; }

        public ParamGetVersion()
        {
            this.versionResource = "prilatec";
        }
    }
}
