/*
 * Password reset request carrying customer name, password and check code.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamResetPassword : ParamBase
    {
        public string customerName { get; set; }
        public string password { get; set; }
        public int isCheck { get; set; }
        public string checkCode { get; set; }
        public ParamResetPassword(string customerName, string password,string checkCode)
        {
            this.customerName = customerName;
            this.password = password;
            this.checkCode = checkCode;
            // Always 1 at construction; the constructor takes no argument for it.
            this.isCheck = 1;
        }
    }
}
