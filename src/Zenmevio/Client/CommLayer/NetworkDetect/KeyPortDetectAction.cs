/*
 * Acts as the key-port stage of the check chain, with Finished as its next stage. Its worker,
 * queued on the thread pool, names the thread and at once raises the finished event with a true
 * result and an empty details list, so this stage never reports a failure. Cancelling does
 * nothing.
 */
using System.Collections.Generic;
using Zenmevio.Client.CommLayer;
using System.Net.Sockets;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Threading;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 主要端口检查
    /// </summary>
    public  class KeyPortDetectAction:DetectAction
    {
        #region constructor
        /// <summary>
        /// 创建主要端口检查模块
        /// </summary>
        public KeyPortDetectAction()
        {
            Description = "主要端口";
            NextStage = NetworkDetectStage.Finished;
        }
        #endregion constructor

        #region override props
        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.KeyPort; }
        }
        #endregion override props

        #region override methods
        /// <summary>
        /// 开始主要端口检查
        /// </summary>
        public override void BeginDetectAction()
        {

            ThreadPool.QueueUserWorkItem(StartDetect, this);
        }
        private void StartDetect(object state)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.KeyPortDetectAction";
            List<DetectResult> details = new List<DetectResult>();
            // No port is probed here; listeners receive no per-item entries from this stage.
            FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
        }
        /// <summary>
        /// 取消主要端口检测
        /// </summary>
        public override void CancelDetectAction()
        {
        }
        #endregion override methods
    }
}
