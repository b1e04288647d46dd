/*
 * Sends device requests to ApiDictionary.serverUrl through the inherited Post, using one shared
 * instance created on first use. Every method takes a plain ParamBase, so callers may pass any
 * parameter subclass. The activation, reset, configuration and alias calls pass isCode true. When
 * their status fails, the error callback receives the server's code rather than its message.
 * GetDeviceInfo reports the message instead.
 */
using PrilaTec.Net.Response;
using PrilaTec.Net.Params;
using PrilaTec.Base;
using System;

namespace PrilaTec.Net.Controller
{
    /// <summary>
    /// 设备管理
    /// </summary>
    public class DeviceController : ControllerBase
    {
        private static DeviceController instence;

        public static DeviceController Instence
        {
            get
            {
                // Lazily created on the first read; later reads return the same object.
                if (instence == null) instence = new DeviceController();
                return instence;
            }
        }

        /// <summary>
        /// 获取单个盒子信息
        /// </summary>
        public void GetDeviceInfo(ParamBase param, Action<ResponseDevice> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.getDevice, param, successAction, errorAction);
        }

        /// <summary>
        /// 激活
        /// </summary>
        public void ActiveLibraryDevice(ParamBase param, Action<ResponseDevice> successAction, Action<string> errorAction = null)
        {
            // The trailing true makes a failed reply hand result.code, not result.message, to
            // errorAction.
            Post(ApiDictionary.serverUrl, ApiDictionary.activeLibraryDevice, param, successAction, errorAction,true);
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void ActiveResetLibraryDevice(ParamBase param, Action<ResponseDevice> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.activeResetLibraryDevice, param, successAction, errorAction, true);
        }

        public void ActiveConfLibraryDevice(ParamBase param, Action<ResponseDevice> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.activeConfLibraryDevice, param, successAction, errorAction, true);
        }

        public void SetDeviceAlias(ParamBase param, Action<object> successAction, Action<string> errorAction = null)
        {
            Post(ApiDictionary.serverUrl, ApiDictionary.setDeviceAlias, param, successAction, errorAction, true);
        }
    }
}
