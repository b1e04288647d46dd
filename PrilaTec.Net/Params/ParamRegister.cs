/*
 * Registration request carrying customer name, password, true name and check code, all set by the
 * constructor. uid stays null.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamRegister :ParamBase
    {
        public string customerName { get; set; }
        public string password { get; set; }
        public string trueName { get; set; }
        public string checkCode { get; set; }
        public ParamRegister(string customerName,string password, string trueName, string checkCode)
        {
            this.customerName = customerName;
            this.password = password;
            this.trueName = trueName;
            this.checkCode = checkCode;
        }
    }
}
