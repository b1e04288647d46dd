/*
 * Application settings for close behaviour and the number of book download threads.
 */
namespace PrilaTec.Models
{
    /// <summary>
    /// 配置信息；类的属性支持json或是xml格式存储
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// 关闭操作选项(非系统设置，软件行为设置)：0=最小化（默认）；-1=不提示，直接最小化到系统托盘；1=关闭程序
        /// </summary>
        public long CloseChoice { get; set; }

        /// <summary>
        /// 下载书籍的线程数量
        /// </summary>
        public long DownloadThreadCount { get; set; }

        /// <summary>
        /// Any instance built here starts with close choice 0, meaning minimize, and five download
        /// threads.
        /// </summary>
        public SettingInfo()
        {
            this.CloseChoice = 0;
            this.DownloadThreadCount = 5;
        }
    }
  
}
