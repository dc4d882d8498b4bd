/*
 * Collects the gateway addresses of every adapter, then pings them one by one on a thread-pool
 * thread and reports one detail per gateway through FireDetecFinsihedEvent. Collection and testing
 * are separate steps: StartDetect fills a queue and TestGateWay drains it, raising the finished
 * event itself. Every path sets CanResume true, so even a failed result here lets detection
 * continue.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// Pings every gateway of every adapter with a 1 s timeout. Having no gateway at all is Suspect
    /// but still passes.
    /// </summary>
    public class GateWayDetectAction : DetectAction
    {
        /// <summary>
        /// One Ping instance is created per action and reused for every gateway, which works
        /// because the pings run one after another.
        /// </summary>
        private Ping _ping;

        public GateWayDetectAction()
        {
            this.Description = "网关";
            this.NextStage = NetworkDetectStage.IeOffline;
            this._ping = new Ping();
        }

        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.GateWay; }
        }

        public override void BeginDetectAction()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(StartDetect), this);
        }

        private void StartDetect(object state)
        {
            if (string.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name)) System.Threading.Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.GateWayDetectAction";
            List<DetectResult> details = new List<DetectResult>();
            // Adapters are not filtered here, so gateways listed by down or loopback adapters are
            // tested too.
            Queue<GatewayIPAddressInformation> gatewayQueue = new Queue<GatewayIPAddressInformation>();
            try
            {
                NetworkInterface[] interfaceList = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface networkInterface in interfaceList)
                {
                    GatewayIPAddressInformationCollection gatewayCollection = networkInterface.GetIPProperties().GatewayAddresses;
                    foreach (GatewayIPAddressInformation gatewayInfo in gatewayCollection)
                    {
                        gatewayQueue.Enqueue(gatewayInfo);
                    }
                }
                // With at least one gateway, TestGateWay raises the finished event; otherwise it
                // is raised just below.
                if (gatewayQueue.Count > 0)
                {
                    this.TestGateWay(gatewayQueue, details);
                }
                else
                {
                    details.Add(new DetectResult(DetectStatus.Suspect,
                        StringTable.NetworkDetect.NoGateWay));
                    this.CanResume = true;
                    this.FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
                }
            }
            catch (PlatformNotSupportedException ex)
            {
                // Unlike the adapter stage, an unsupported platform here fails the stage but
                // leaves CanResume true.
                ClientLogger.WriteGeneral(ex.ToString());
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.PlatformNotSupport));
                this.CanResume = true;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral(ex.ToString());
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                this.CanResume = true;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
            }
        }

        /// <summary>
        /// Pings run sequentially with a 1 s timeout each, so three unreachable gateways hold this
        /// pool thread for about 3 s before the event fires.
        /// </summary>
        private void TestGateWay(Queue<GatewayIPAddressInformation> gateways, List<DetectResult> details)
        {
            int failedCount = 0;

            while (gateways.Count > 0)
            {
                GatewayIPAddressInformation gateway = gateways.Dequeue();
                // Read outside the try, so an exception here ends the whole stage through
                // StartDetect's generic catch rather than being listed for this gateway.
                string ipAddr = gateway.Address.ToString();
                try
                {
                    // Gateways whose text starts with "169" count as failures without a ping.
                    if (ipAddr.StartsWith("169"))
                    {
                        details.Add(new DetectResult(DetectStatus.Failed, ipAddr));
                        failedCount++;
                        continue;
                    }

                    // Any reply status other than Success, such as a timeout after 1000 ms, is a
                    // counted failure.
                    PingReply pingReply = this._ping.Send(ipAddr, 1000);
                    if (pingReply.Status == IPStatus.Success)
                    {
                        details.Add(new DetectResult(DetectStatus.Passed, ipAddr));
                    }
                    else
                    {
                        details.Add(new DetectResult(DetectStatus.Failed, ipAddr));
                        failedCount++;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are listed as Failed but not counted, so they do not stop the
                    // stage from passing.
                    ClientLogger.WriteGeneral(e.ToString());
                    details.Add(new DetectResult(DetectStatus.Failed, ipAddr));
                }

            }

            // Passes only when no gateway failed the ping or the prefix check. For example, two
            // gateways where one times out give one Passed, one Failed, and a failed stage.
            this.CanResume = true;
            this.FireDetecFinsihedEvent(this, new DetectEventArgs(failedCount == 0, details));
        }

        /// <summary>
        /// Pings are synchronous and not tracked, so there is nothing to stop.
        /// </summary>
        public override void CancelDetectAction()
        {
            //nothing todo for dns test
        }
    }
}
