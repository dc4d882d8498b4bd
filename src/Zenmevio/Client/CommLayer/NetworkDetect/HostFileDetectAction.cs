using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 主机文件检查模块
    /// </summary>
    public   class HostFileDetectAction:DetectAction
    {
        /// <summary>
        /// Both names are relative to the system folder; StartDetect picks one of them by OS
        /// version.
        /// </summary>
        private const string NTHostFileName = @"drivers\etc\hosts";
        private const string WinHostFileName = "Hosts";

        #region constructor
        /// <summary>
        /// 创建主机文件检查模块
        /// </summary>
        public HostFileDetectAction()
        {
            Description = "主机文件";
            NextStage = NetworkDetectStage.DNS;
        }
        #endregion constructor

        #region override props
        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.HostFile; }
        }
        #endregion override props

        #region override methods
        /// <summary>
        /// 开始检查
        /// </summary>
        public override void BeginDetectAction()
        {
            // The check runs on a thread-pool thread and reports only through the finished event,
            // so this call returns at once.
            ThreadPool.QueueUserWorkItem(StartDetect,this);
        }
        /// <summary>
        /// 开始进行检查
        /// </summary>
        private void StartDetect(object state)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.NetworkDetect.HostFileDetectAction";
            List<DetectResult> details = new List<DetectResult>();
            //---所有解析的逐项结果

            string HostFile = string.Empty;
            // On OS versions at or above Zenmevio.Utils.OS.Windows2000 the path is the system
            // folder plus drivers\etc\hosts; on older versions it is the system folder plus Hosts.
            if (System.Environment.OSVersion.Version >= Zenmevio.Utils.OS.Windows2000)
            {
                HostFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), NTHostFileName);
            }
            else
            {
                HostFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), WinHostFileName);
            }

            bool ret = true;
            if (!string.IsNullOrEmpty(HostFile))
            {
                ret = ParseHosts(HostFile, details);
            }
            else
            {
                details.Add( new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.HostFileNotExist));
            }
            
            // The event carries the value returned by ParseHosts and every entry collected; the
            // list may be empty when no line matched.
            FireDetecFinsihedEvent(this, new DetectEventArgs(ret, details));
        }
        /// <summary>
        /// 分析Hosts文件内容
        /// </summary>
        /// <param name="file">hosts文件绝对路径</param>
        /// <returns>
        /// 如果分拆主机域名的检查项目，返回true，否则返回false
        /// </returns>
        private bool ParseHosts(String file, List<DetectResult> details)
        {
            if (File.Exists(file))
            {
                try
                {
                    bool ret = true;
                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            string line;
                            while ((line = sr.ReadLine()) != null)
                            {

                                // The line is trimmed first, so indented comment lines are skipped
                                // too. A blank line trims to an empty string, splits into one
                                // empty token and is then ignored by the length check below.
                                if (!line.Trim().StartsWith("#"))//# 代表注释
                                {
                                    string[] tmp;
                                    char[] separator = new Char[] { ' ', '\t' };

                                    if (!line.Trim().StartsWith("127.0.0.1") && !line.Trim().StartsWith("169"))//以127.0.0.1开头的都是本机地址；169开头的都是不分配的地址
                                    {
                                        // Splitting on single spaces and tabs puts the address
                                        // first and the last host name last; only that last token
                                        // is compared.
                                        tmp = line.Trim().Split(separator);

                                        // The match is a substring search inside the server's DNS
                                        // name. With ServerDnsName "a.b.c", a last token of "b.c"
                                        // is found at index 2 and gives a Suspect entry, while
                                        // "x.c" gives -1 and is ignored.
                                        if (tmp.Length > 1 && this.DetectData.ServerDnsName.IndexOf(tmp[tmp.Length - 1]) > -1)//可疑
                                        {
                                            // Suspect entries leave ret unchanged, so a file with
                                            // only such entries still passes.
                                            details.Add(new DetectResult(DetectStatus.Suspect, tmp[tmp.Length - 1].Trim()));
                                        }
                                    }
                                    else//是本地地址
                                    {
                                        tmp = line.Trim().Split(separator);
                                        if (tmp.Length > 1 && this.DetectData.ServerDnsName.IndexOf(tmp[tmp.Length - 1]) > -1)
                                        {
                                            // Mapping the server name to the local machine or to a
                                            // 169-prefixed address fails the whole stage and stops
                                            // resuming.
                                            details.Add(new DetectResult(DetectStatus.Failed, tmp[tmp.Length - 1].Trim()));
                                            ret = false;
                                            CanResume = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return ret;
                }
                catch (UnauthorizedAccessException uex)
                {
                    // Without read permission the stage fails and CanResume is cleared, unlike the
                    // general error path below, which leaves resuming allowed.
                    ClientLogger.WriteGeneral(uex.ToString());
                    details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.CanNotReadHostFile));
                    CanResume = false;
                    return false;
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteGeneral(ex.ToString());
                    details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.ErrorOccour));
                    CanResume = true;
                    return false;
                }
            }
            else
            {
                // A hosts file that does not exist cannot map the server name, so the stage passes
                // with an informational entry.
                details.Add(new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.HostFileNotExist));
                return true;
            }
        }
        /// <summary>
        /// 取消检查
        /// </summary>
        public override void CancelDetectAction()
        {
        }
        #endregion override methods
    }
}
