/*
 * Starts the user's portrait download as a login step that never stops the step chain.
 */
using System;

using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Base;

namespace WelreTia
{
    public sealed class PortraitAction : LoginAction
    {

        public PortraitAction(User user, ILoginListner listner)
            : base(user, listner)
        {
        }
        public override LoginStage LoginStage
        {
            get
            {
                return LoginStage.DownloadPortrait;
            }
        }

        /// <summary>
        /// 下载头像过程中出现错误
        /// </summary>
        const string errorMessage = "下载头像过程中出现错误";

        /// <summary>
        /// Always reporting a hit means LoginFramework defers this step to post-login work and
        /// never counts it as an offline miss.
        /// </summary>
        public override bool LocalCacheHit
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true even when starting the download throws, so a portrait error never stops
        /// later steps.
        /// </summary>
        public override bool Execute()
        {
            try
            {
                NotifyMessage("开始下载头像");
                this.User.PortraitDownloader.BeginDownload();
            }
            catch (Exception ex)
            {
                NotifyException(errorMessage, ex);
            }
            return true;
        }

        public override void Cancel()
        {
        }
        public override void Dispose()
        {
        }

        /// <summary>
        /// Stops any running download; this runs whenever the step list is rebuilt.
        /// </summary>
        public override void Clear()
        {
            this.User.PortraitDownloader.StopDownload();
        }
    }

}
