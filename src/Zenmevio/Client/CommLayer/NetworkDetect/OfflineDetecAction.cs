/*
 * Reads the current user's Internet Settings from the registry on a thread-pool thread and reports
 * whether Internet Explorer is set to work offline. BeginDetectAction queues StartDetect, which
 * creates an empty result list and hands it to IsOfflineSetting. That method records the outcome
 * as a result item and raises the finished event. Only the offline case turns CanResume off, while
 * a missing key or a read error leaves resuming allowed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Security;
using System.Threading;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 脱机模块
    /// </summary>
    public class OfflineDetecAction : DetectAction
    {
        #region constructor
        /// <summary>
        /// 创建脱机检查模块
        /// </summary>
        public OfflineDetecAction()
        {
            Description = "Internet Explorer(R)脱机设置";
            // After this stage the detection chain goes on to the hosts file check.
            NextStage = NetworkDetectStage.HostFile;
        }
        #endregion constructor

        #region override props
        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.IeOffline; }
        }
        #endregion override props

        #region override methods
        /// <summary>
        /// The path is opened under HKEY_CURRENT_USER, so the setting checked belongs to the user
        /// running the client process.
        /// </summary>
        const string RegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        const string RegistryKeyName = "GlobalUserOffline";
        /// <summary>
        /// 开始脱机检查
        /// </summary>
        public override void BeginDetectAction()
        {
            
            // Returns at once, and the outcome reaches listeners only through the finished event
            // raised on the pool thread.
            ThreadPool.QueueUserWorkItem(StartDetect, this);
        }
        /// <summary>
        /// 开始检查设置
        /// </summary>
        private void StartDetect(object state)
        {
            // Pool threads are reused, so the name is set only when the thread has none yet, and a
            // thread named by an earlier task keeps that name.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.OfflineDetecAction";
            List<DetectResult> details = new List<DetectResult>();
            // IsOfflineSetting fires the finished event on every path.
            IsOfflineSetting(details);
        }
        /// <summary>
        /// 分析脱机项
        /// </summary>
        private void IsOfflineSetting(List<DetectResult> details)
        {
            // Stays false unless the registry value reads as "1".
            bool ret = false;
            try
            {
                // OpenSubKey opens the key read-only and gives null when the key is absent, which
                // the else branch below reports; the using block closes the key.
                using (RegistryKey rg = Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    if (rg != null)
                    {
                        // GetValue gives null when the value name does not exist under the key.
                        object da=rg.GetValue(RegistryKeyName);
                        // The value is compared as text, so only a value whose string form is
                        // exactly "1" counts as offline. A missing value counts as online.
                        if (da != null && da.ToString().Trim() == "1")
                        {
                            ret = true;
                        }

                        if(ret)
                        {
                            details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.IeOffline));
                            // While IE is set to work offline, the client cannot connect, so the
                            // chain does not go on.
                            this.CanResume = false;
                            // The overall result is false, so listeners see the stage as failed.
                            this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
                        }
                        else
                        {
                            details.Add(new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.IeNotOffline));
                            // The passed case leaves CanResume untouched, so it keeps whatever
                            // value it already had.
                            this.FireDetecFinsihedEvent(this, new DetectEventArgs(true, details));
                        }
                    }
                    else
                    {
                        // A missing Internet Settings key is reported as a failure, but one that
                        // still allows resuming.
                        details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                        this.CanResume = true;
                        this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
                    }
                }
            }
            catch (SecurityException secex)
            {
                ClientLogger.WriteGeneral(secex.ToString());
                // A SecurityException means the user may not read the key, which is reported
                // separately from other errors.
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.AclPermissionDenied));
                this.CanResume = true;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral(ex.ToString());
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                // Any other error is reported generically, and resuming stays allowed.
                this.CanResume = true;
                this.FireDetecFinsihedEvent(this, new DetectEventArgs(false, details));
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
