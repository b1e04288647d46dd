/*
 * Login request built from a user name and password, with fixed defaults for the other fields.
 */
using System;

namespace PrilaTec.Net.Params
{
    [Serializable]
    public class ParamLogin : ParamBase
    {
        public string customerName { get; set; }
        public string password { get; set; }
        public int loginVerificationType { get; set; }
        public string channelCode { get; set; }
        public string checkCode { get; set; }

        public ParamLogin(string userName, string password)
        {
            this.customerName = userName;
            this.password = password;
            // Verification type 0, channel "lib" and an empty check code are set here; assign them
            // afterwards to send other values.
            this.loginVerificationType = 0;
            this.channelCode = "lib";
            this.checkCode = "";
        }
    }
}
