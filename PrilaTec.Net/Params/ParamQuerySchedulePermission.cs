/*
 * Permission query keyed by a mobile number; the constructor leaves uid unset.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamQuerySchedulePermission : ParamBase
    {
        public string mobile { get; set; }

        public ParamQuerySchedulePermission(string mobile)
        {
            this.mobile = mobile;
        }
    }
}
