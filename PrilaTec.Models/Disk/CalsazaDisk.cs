/*
 * Describes a learning device's storage: board serial, drive letter and device type.
 */
using System;

namespace PrilaTec.Models.Disk
{
    public class CalsazaDisk
    {
        /// <summary>
        /// 学具机主板序列号
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 学具机存储器所在的盘符
        /// </summary>
        public char Disk { get; set; }

        /// <summary>
        /// 学具机类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Starts with '-' as a placeholder drive letter and empty strings, so no property is null.
        /// </summary>
        public CalsazaDisk()
        {
            this.SN = string.Empty;
            this.Disk = '-';
            this.Type = string.Empty;
        }
    }
}
