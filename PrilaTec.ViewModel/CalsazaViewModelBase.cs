using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.DLLControls;
using PrilaTec.Models.Message;
using System;

namespace PrilaTec.ViewModel
{
    /// <summary>
    /// Base of every view model: messages, pop-ups, the program's shared view models and the box
    /// this view model works on.
    /// </summary>
    public class CalsazaViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Serial of the box this view model works on, set from ChangeSnCode messages.
        /// </summary>
        public string SNCode { get; set; }

        public void SendMsg<T>(T msg, string token)
        {
            Messenger.Default.Send<T>(msg, token);
        }

        public void ShowMessageTip(string content, Action callback, string title)
        {
            ShowMessageTip(content, true, callback, title);
        }

        /// <summary>
        /// Without the tip button the tip shows a spinner, for work still running.
        /// </summary>
        public void ShowMessageTip(string content, bool isShowTipButton, Action callback, string title)
        {
            SendMsg(new MessageContainer() { Title = title, Content = content, IsShow = true, IsShowTipButton = isShowTipButton, TipCallback = callback }, MessengeTokens.MsgTip);
        }

        public void ShowMessageConfirm(string content, Action<bool> callback, string title)
        {
            SendMsg(new MessageContainer() { Title = title, Content = content, IsShow = true, ConfirmCallback = callback }, MessengeTokens.MsgConfirm);
        }

        /// <summary>
        /// The program's one instance of T, null where none is registered.
        /// </summary>
        public T GetViewModel<T>() where T : class
        {
            return SimpleIoc.Default.IsRegistered<T>() ? SimpleIoc.Default.GetInstance<T>() : null;
        }

        /// <summary>
        /// True while SNCode names a box that the last scan still sees.
        /// </summary>
        public bool CheckDeviceRight(bool showTip)
        {
            if (!string.IsNullOrEmpty(SNCode) && CalsazaDLLMethod.GetDiskBySnCode(SNCode) != '0')
            {
                return true;
            }
            if (showTip)
            {
                ShowMessageTip("请先连接设备！", null, "信息提示");
            }
            return false;
        }
    }
}
