/*
 * Wraps the login, message, password-reset and registration calls, each posted to
 * ApiDictionary.serverUrl through the inherited Post. None of the four passes isCode, so a failed
 * status reaches errorAction as the server's message. The controller is reached through one
 * instance created on first use.
 */
using PrilaTec.Net.Response;
using PrilaTec.Net.Params;
using PrilaTec.Base;
using System;

namespace PrilaTec.Net.Controller
{
    public class LoginController : ControllerBase
    {
        private static LoginController instence;

        public static LoginController Instence
        {
            get
            {
                // Creates the shared instance on the first read only.
                if (instence == null) instence = new LoginController();
                return instence;
            }
        }

        public void Login(ParamLogin param, Action<ResponseLogin> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.login, param, successAction, errorAction);
        }

        public void SendMessage(ParamMessage param,Action<ResponseMessage> successAction ,Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.sendMessage, param, successAction, errorAction);
        }

        /// <summary>
        /// No response class is bound here; the success callback receives the data field as object.
        /// </summary>
        public void ResetPassword(ParamResetPassword param, Action<object> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.resetPassword, param, successAction, errorAction);
        }

        public void Register(ParamRegister param, Action<ResponseRegiste> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.libRegister, param, successAction, errorAction);
        }
    }
}
