/*
 * Resolves each name in DetectData.ServerDnsName on a thread-pool thread and raises
 * FireDetecFinsihedEvent with one detail per name, listing its addresses or a could-not-resolve
 * message. Names are tried in order, and one failure does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// Resolves every configured server name. It passes only if all of them resolve, and an empty
    /// list passes.
    /// </summary>
    public class DNSDetecAction : DetectAction
    {
        public DNSDetecAction()
        {
            this.Description = "域名";
            this.NextStage = NetworkDetectStage.Proxy;
        }

        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.DNS; }
        }

        public override void BeginDetectAction()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(StartDetect), this);
        }

        private void StartDetect(object state)
        {
            if (string.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name)) System.Threading.Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.DNSDetecAction";
            List<DetectResult> details = new List<DetectResult>();
            int failedCount = 0;
            // ServerDnsName is read by index on each pass. With no names the loop is skipped and
            // the stage passes with empty details.
            for (int i = 0; i < this.DetectData.ServerDnsName.Count; i++)
            {
                string serverUrl = this.DetectData.ServerDnsName[i];
                try
                {
                    IPHostEntry ipEntry = Dns.GetHostEntry(serverUrl);
                    IPAddress[] addrLists = ipEntry.AddressList;
                    string ipaddrs = String.Empty;
                    foreach (IPAddress ipaddress in addrLists)
                    {
                        // Each address is prefixed with a comma, so two addresses A and B build
                        // ",A,B", which is shown as "A,B".
                        ipaddrs = ipaddrs + "," + ipaddress.ToString();
                    }
                    // Substring(1) drops the leading comma. A name that resolves to no addresses
                    // throws here and is counted as failed.
                    details.Add(new DetectResult(DetectStatus.Passed, serverUrl + "<-->" + ipaddrs.Substring(1)));
                }
                catch
                {
                    details.Add(new DetectResult(DetectStatus.Failed,
                        String.Format(StringTable.NetworkDetect.CanNotParse, serverUrl)));
                    failedCount++;
                }
            }

            // Passes only when failedCount stayed zero. Unlike the other stages, CanResume is not
            // touched here.
            this.FireDetecFinsihedEvent(this, new DetectEventArgs(failedCount == 0, details));
        }

        /// <summary>
        /// Each lookup blocks until it ends, so there is nothing to cancel.
        /// </summary>
        public override void CancelDetectAction()
        {
            //nothing todo for dns test
        }
    }
}
