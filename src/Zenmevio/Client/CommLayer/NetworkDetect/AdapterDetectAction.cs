/*
 * Checks on a thread-pool thread whether the machine has a working network adapter, then reports
 * the outcome through FireDetecFinsihedEvent with one DetectResult per adapter considered.
 * BeginDetectAction only queues StartDetect, so callers learn the result from the event rather
 * than from a return value. Failure paths set CanResume, and the stage names IPEndPoint as its
 * next stage.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// First detection stage. It passes if at least one non-loopback, known-type adapter is Up.
    /// </summary>
    public class AdapterDetectAction : DetectAction
    {
        public AdapterDetectAction()
        {
            this.Description = "网卡信息";
            // Set once here; StartDetect leaves it unchanged whatever the outcome.
            this.NextStage = NetworkDetectStage.IPEndPoint;
        }

        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.NetworkAdapter; }
        }

        public override void BeginDetectAction()
        {
            // Returns at once. The adapter scan runs on a pool thread with this action as its
            // state.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(StartDetect), this);
        }

        private void StartDetect(object state)
        {
            // A pool thread may be reused, so a name it already has is kept.
            if (string.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name)) System.Threading.Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.AdapterDetectAction";
            List<DetectResult> details = new List<DetectResult>();
            try
            {
                NetworkInterface[] interfaceList = NetworkInterface.GetAllNetworkInterfaces();
                int passedCount = 0;
                foreach (NetworkInterface networkInterface in interfaceList)
                {
                    // Loopback and Unknown adapters add no entry at all, so they neither pass nor
                    // fail the stage.
                    if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Unknown)
                    {
                        // Any status other than Up is a failure entry. For example, one Ethernet
                        // adapter Up and one Wireless adapter Down give one Passed and one Failed
                        // entry, and the stage passes.
                        if (networkInterface.OperationalStatus == OperationalStatus.Up)
                        {
                            details.Add(new DetectResult(DetectStatus.Passed,
                                networkInterface.Name));
                            passedCount++;
                        }
                        else
                        {
                            details.Add(new DetectResult(DetectStatus.Failed,
                                networkInterface.Name));
                        }
                    }
                }

                // With no usable adapter the stage fails and cannot resume. If no adapter was even
                // listed, a "no adapter" entry is added so the details are never empty.
                if (passedCount == 0)
                {
                    if (details.Count == 0)
                    {
                        details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.NoAdapter));

                    }
                    this.CanResume = false;
                    this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
                }
                else
                {
                    this.FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
                }
            }
            catch (PlatformNotSupportedException)
            {
                // Unlike the generic catch below, an unsupported platform fails the stage and sets
                // CanResume false.
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.PlatformNotSupport));
                this.CanResume = false;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
            }
            catch (Exception)
            {
                // Unexpected errors are reported as passed and resumable, so detection carries on
                // to later stages.
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                this.CanResume = true;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
            }
        }

        /// <summary>
        /// Nothing to cancel: once queued, the scan runs to its end and still raises the finished
        /// event.
        /// </summary>
        public override void CancelDetectAction()
        {
            //nothing todo for this action
        }
    }
}
