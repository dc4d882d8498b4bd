using System;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks whether to go on with an update whose download was started before (the saved
    /// ".target" file is there): the same question as PromptLiveUpdate, Yes goes on now.
    /// </summary>
    internal class ContinueUpdate : PromptLiveUpdate
    {
        public ContinueUpdate(UpdateInfo updateInfo, IFrameworkWindow framework)
            : base(updateInfo, framework)
        {
            this.Text = "继续升级";
        }
    }
}
