/*
 * Scans for devices once per call and reports changes as events. ListeningCalsazaDisk rescans
 * through CalsazaDLLMethod and compares the result with the previous list kept in a static
 * CalsazaDiskEvent. It then fills NewDisk or RemoveDisk and passes that shared event through the
 * stored delegate to On_Calsaza_CalsazaDiskEventsCB, which raises CalsazaDiskEventHandlerCB. Start
 * must run first because it sets the delegate; it then does one scan.
 */
using PrilaTec.Models.Disk;
using PrilaTec.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PrilaTec.DLLControls
{
    /// <summary>
    /// 监听咿啦宝盒
    /// </summary>
    public class CalsazaDiskListen
    {
        CancellationTokenSource tokenSourceAsyncLic = new CancellationTokenSource();
        public event CalsazaDiskEventHandler CalsazaDiskEventHandlerCB;
        public delegate void CalsazaDiskEventsCB(CalsazaDiskEvent e);
        /// <summary>
        /// Raises the event with this listener as sender, and does nothing when no handler is
        /// attached.
        /// </summary>
        internal void On_Calsaza_CalsazaDiskEventsCB(CalsazaDiskEvent e)
        {
            if (CalsazaDiskEventHandlerCB != null)
            {
                CalsazaDiskEventHandlerCB(this, e);
            }
        }
        internal void Calsaza_CalsazaDiskEventsCB(CalsazaDiskEvent e)
        {
            On_Calsaza_CalsazaDiskEventsCB(e);
        }


        /// <summary>
        /// Static, so every listener instance shares one event object and one previous-device list.
        /// Handlers receive this same object each time, and its NewDisk and RemoveDisk lists are
        /// cleared at the next scan.
        /// </summary>
        static CalsazaDiskEvent calsazaDiskEvent = new CalsazaDiskEvent();
        static List<CalsazaDisk> diskList = null;
        /// <summary>
        /// Set by Start; calling ListeningCalsazaDisk first throws inside the try and only logs.
        /// </summary>
        CalsazaDiskEventsCB CalsazaDiskEventsCBCallBack;
        public void CalsazaDiskTask()
        {
            ListeningCalsazaDisk();
        }

        public void ListeningCalsazaDisk()
        {
            try
            {
                // A null result from the scan makes a later Count access throw; the catch only
                // logs it.
                diskList = CalsazaDLLMethod.GetRemoveableDisk();
                calsazaDiskEvent.NewDisk.Clear();
                calsazaDiskEvent.RemoveDisk.Clear();
                string disklistJson = JSONHelper.JsonSerializer(diskList);
                string calsazaDiskJson = JSONHelper.JsonSerializer(calsazaDiskEvent.CurrDisk);
                // The lists are compared by their JSON text, so a change in order or in any
                // serialized field also counts as a change, not only a different set of serials.
                if (calsazaDiskJson != disklistJson)
                {
                    //设备数量减少
                    if (calsazaDiskEvent.CurrDisk.Count > diskList.Count)
                    {
                        // Collects every previous device whose serial is missing from the new
                        // scan.
                        foreach (var item in calsazaDiskEvent.CurrDisk)
                        {
                            CalsazaDisk disk = diskList.Find(_item => _item.SN == item.SN);
                            if (disk == null) calsazaDiskEvent.RemoveDisk.Add(item);
                        }
                        // CurrDisk becomes the same list object that CalsazaDLLMethod keeps as
                        // ELLADISKLIST.
                        calsazaDiskEvent.CurrDisk = diskList;
                        calsazaDiskEvent.Status = ListeningStatus.REMOVE;
                    }
                    //设备数量增加，或数量不变而设备更换
                    else
                    {
                        // This branch also handles a swap at equal count. It reports only the
                        // device that came in; the one taken out appears in no list.
                        foreach (var item in diskList)
                        {
                            CalsazaDisk disk = calsazaDiskEvent.CurrDisk.Find(_item => _item.SN == item.SN);
                            if (disk == null) calsazaDiskEvent.NewDisk.Add(item);
                        }
                        calsazaDiskEvent.CurrDisk = diskList;
                        calsazaDiskEvent.Status = ListeningStatus.NEW;
                    }
                    CalsazaDiskEventsCBCallBack(calsazaDiskEvent);
                }
                else
                {
                    if (diskList.Count == 0) return;
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the stack trace as in CalsazaDLLMethod.
                LogHelper.WriteErrToFile("CalsazaDiskListen", "ListeningCalsazaDisk", ex.Message);
            }
        }

        public void Start()
        {
            CalsazaDiskEventsCBCallBack = new CalsazaDiskEventsCB(Calsaza_CalsazaDiskEventsCB);
            CalsazaDiskTask();
            Console.WriteLine("监听咿啦宝盒任务启动");
        }

        public void Stop()
        {
            tokenSourceAsyncLic.Cancel();
            Console.WriteLine("监听咿啦宝盒任务暂停");
        }
    }
}
