/*
 * Carries one scan result from the device listener to its subscribers: the devices just added, the
 * ones just removed, the ones now present, and which kind of change was seen.
 */
using PrilaTec.Models.Disk;
using System.Collections.Generic;

namespace PrilaTec.DLLControls
{
    #region 咿啦宝盒EVENT参数模型 + CalsazaDiskEvent
    public class CalsazaDiskEvent : System.EventArgs
    {
        /// <summary>
        /// 新设备连接
        /// </summary>
        public List<CalsazaDisk> NewDisk { get; set; }
        /// <summary>
        /// 当前设备连接
        /// </summary>
        public List<CalsazaDisk> CurrDisk { get; set; }
        /// <summary>
        /// 设备已拔下
        /// </summary>
        public List<CalsazaDisk> RemoveDisk { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public ListeningStatus Status { get; set; }
        /// <summary>
        /// Starting with empty lists lets the listener clear and search them on its first scan
        /// without null checks. Status stays UNKNOEW until a change is reported.
        /// </summary>
        public CalsazaDiskEvent()
        {
            NewDisk = new List<CalsazaDisk>();
            CurrDisk = new List<CalsazaDisk>();
            RemoveDisk = new List<CalsazaDisk>();
            Status = ListeningStatus.UNKNOEW;
        }
    }
    /// <summary>
    /// State
    /// </summary>
    public enum ListeningStatus
    {
        NEW,
        CURR,
        REMOVE,
        UNKNOEW
    } 
    #endregion
}
