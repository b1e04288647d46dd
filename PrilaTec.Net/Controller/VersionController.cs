/*
 * Fetches version information from ApiDictionary.serverHomeUrl through the inherited Post, from a
 * single instance created the first time Instence is read.
 */
using PrilaTec.Net.Response;
using PrilaTec.Net.Params;
using PrilaTec.Base;
using System;

namespace PrilaTec.Net.Controller
{
    public class VersionController : ControllerBase
    {
        private static VersionController instence;

        public static VersionController Instence
        {
            get
            {
                if (instence == null) instence = new VersionController();
                return instence;
            }
        }

        /// <summary>
        /// Typed as ParamBase, so a ParamGetVersion carrying its fixed versionResource can be
        /// passed.
        /// </summary>
        public void GetVersion(ParamBase param, Action<ResponseGetVersion> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverHomeUrl, ApiDictionary.getVersion, param, successAction, errorAction);
        }
    }
}
