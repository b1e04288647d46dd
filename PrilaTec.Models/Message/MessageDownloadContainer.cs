using System;

namespace PrilaTec.Models.Message
{
     /// <summary>
     /// Download prompt: the file at Url is saved to SavePath, and SuccessCallback runs once the
     /// install succeeds.
     /// </summary>
     public class MessageDownloadContainer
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
        /// 下载地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 保存地址
        /// </summary>
        public string SavePath { get; set; }

        /// <summary>
        /// 下载安装成功
        /// </summary>
        public Action SuccessCallback { get; set; }
    }
}
