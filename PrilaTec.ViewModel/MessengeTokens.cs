/*
 * Names the channels the messenger uses, so a sender and its receivers agree on one string
 * constant. Each value equals its own name. Only a receiver registered with the same token and the
 * same message type gets a message.
 */
namespace PrilaTec.ViewModel
{
    /// <summary>
    /// Tokens of the messages the view models send one another.
    /// </summary>
    public class MessengeTokens
    {
        public const string UserInfo = "UserInfo";
        /// <summary>
        /// Sent by the main window on each device-change message from the system.
        /// </summary>
        public const string USBDeviceListening = "USBDeviceListening";
        public const string ChangeDeviceName = "ChangeDeviceName";
        public const string ChangeSnCode = "ChangeSnCode";
        /// <summary>
        /// Its receiver in the main window ends the program when the payload is true and minimises
        /// the window when it is false.
        /// </summary>
        public const string ShutDownApplication = "ShutDownApplication";
        public const string MsgTip = "MsgTip";
        public const string MsgConfirm = "MsgConfirm";
        public const string MsgConfirmCancle = "MsgConfirmCancle";
        public const string MsgDownload = "MsgDownload";
        public const string ChangeLocalBookCount = "ChangeLocalBookCount";
        /// <summary>
        /// The payload is a file path, opened only if that file exists.
        /// </summary>
        public const string ShowPDFWindow = "ShowPDFWindow";
        /// <summary>
        /// Its receiver saves the user with auto-login off and shows the login panel again.
        /// </summary>
        public const string ClearLogin = "ClearLogin";
        public const string HideSetting = "HideSetting";
        public const string UpdateDeivceBookCover = "UpdateDeivceBookCover";
        public const string ChangeDeviceBookCount = "ChangeDeviceBookCount";
        public const string DeleteDeviceBook = "DeleteDeviceBook";
        public const string DeleteDeviceBooks = "DeleteDeviceBooks";
        public const string ClearDeviceBook = "ClearDeviceBook";
        public const string AddDeviceBook = "AddDeviceBook";
        public const string AddAllowDeviceBooks = "AddAllowDeviceBooks";
        public const string StartDownloadBook = "StartDownloadBook";
    }
}
