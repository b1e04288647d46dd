using System;

namespace PrilaTec.Models.Message
{
    /// <summary>
    /// Prompt shown to the user; which callback fires depends on whether the tip button or a
    /// confirm or cancel choice is used.
    /// </summary>
    public class MessageContainer
    {
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Content { get; set; }


        /// <summary>
        /// 是否显示消息
        /// </summary>
        public bool IsShow { get; set; }
        /// <summary>
        /// 是否显示为：（向导 or 消息）
        /// </summary>
        public bool IsShowTipButton { get; set; }

        /// <summary>
        /// 向导 按钮 回调
        /// </summary>
        public Action TipCallback { get; set; }

        /// <summary>
        /// 确认事件回调
        /// </summary>
        public Action<bool> ConfirmCallback { get; set; }

        /// <summary>
        /// 确认或者取消事件回调
        /// </summary>
        public Action<bool?> ConfirmCancelCallback { get; set; }
    }
}
