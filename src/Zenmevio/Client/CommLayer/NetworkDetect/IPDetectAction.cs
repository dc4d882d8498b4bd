/*
 * Checks the machine's IP configuration; the gateway check is the next stage. On a thread-pool
 * thread it walks every unicast address of every network interface. It records a Failed entry for
 * each address whose text starts with "169" and a Passed entry for each other one. The stage
 * result and CanResume are both true only when at least one Passed address was found. Errors are
 * reported through the same finished event instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 网络IP地址设置检查模块
    /// </summary>
    public class IPDetectAction : DetectAction
    {
        #region constructor
        /// <summary>
        /// 初始化对象
        /// </summary>
        public IPDetectAction()
        {
            Description = "IP地址";
            NextStage = NetworkDetectStage.GateWay;
        }
        #endregion constructor

        #region override props
        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.IPEndPoint; }
        }
        #endregion override props

        #region override methods
        /// <summary>
        /// 开始网络IP设置检查
        /// </summary>
        public override void BeginDetectAction()
        {
            ThreadPool.QueueUserWorkItem(StartDetect,this);
        }
        /// <summary>
        /// 开始检查设置
        /// </summary>
        private void StartDetect(object state)
        {
            // Pool threads are reused, so a name is set only when the thread has none yet.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.IPDetectAction";
            List<DetectResult> details = new List<DetectResult>();//所有结果的集合
            try
            {
                int count = 0;
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();//获取所有网络接口设置
                foreach (NetworkInterface adapter in adapters)
                {
                    IPInterfaceProperties properties = adapter.GetIPProperties();//获取网络接口设置
                    
                    foreach (UnicastIPAddressInformation uniCast in properties.UnicastAddresses)//遍历所有的IP地址
                    {
                        string ip=uniCast.Address.ToString();
                        // Loopback addresses and the IPv6 link-local ones every IPv6 adapter has are skipped.
                        if (!IPAddress.IsLoopback(uniCast.Address) && !uniCast.Address.IsIPv6LinkLocal)//不检查回路地址
                        {
                            if (ip.StartsWith("169"))//不能出现受限地址
                            {
                                details.Add(new DetectResult(DetectStatus.Failed, ip));
                            }
                            else
                            {
                                details.Add(new DetectResult(DetectStatus.Passed, ip));
                                count++;
                            }
                        }
                    }
                }
                this.CanResume = count > 0;
                FireDetecFinsihedEvent(this, new DetectEventArgs(count>0, details));//一旦触发继续标志，那么检查成功。
            }
            catch (PlatformNotSupportedException pnsex)
            {
                // When interface enumeration is unsupported on the platform, the stage reports
                // false but still allows resuming.
                ClientLogger.WriteGeneral(pnsex.ToString());
                details.Add( new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.PlatformNotSupport));
                CanResume = true;
                FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
            }
            catch (Exception ex)
            {
                // Any other error adds a Failed entry, yet the event reports true and CanResume
                // stays true.
                ClientLogger.WriteGeneral(ex.ToString());
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                CanResume = true;
                FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
            }
        }
        /// <summary>
        /// 取消检查设置
        /// </summary>
        public override void CancelDetectAction()
        {
        }
        #endregion override methods
    }
}
