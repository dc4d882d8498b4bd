/*
 * Opens the emoticon pack import form for the path held in ImportPackHelper.PackPath, but only
 * once the current user is Online or Offline. If the user is in any other state, Import subscribes
 * once to the user's StatusChanged event, and the handler unsubscribes and imports as soon as one
 * of those two states is reached. A single shared instance keeps this subscription state.
 */
using System.Security.Cryptography;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.CustomEmotionUI;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public class ImportPack
    {
        //是否已经追过用户登录状态
        private bool _tackStatusChanged;

        /// <summary>
        /// The first caller's framework is kept; later calls to GetInstance ignore their argument.
        /// </summary>
        private static ImportPack instance;
        private static object objLocker=new object();
        private IFrameworkWindow _framework;

        public static ImportPack GetInstance(IFrameworkWindow framework)
        {
            lock (objLocker)
            {
                // Creation happens under the lock so concurrent first calls still produce one
                // instance.
                if (instance == null)
                {
                    instance = new ImportPack(framework);
                }
            }

            return instance;
        }

        private ImportPack(IFrameworkWindow framework)
        {
            _framework = framework;
        }

        public void Import()
        {
            ClientLogger.WriteGeneral("导入表情包",
                string.Format(@"
PackPath:	{0}
UserStatus:	{1}
",
            ImportPackHelper.PackPath,
            _framework.AccountManager.CurrentUser.Status
            ));


            if (_framework.AccountManager.CurrentUser.Status == UserAccountStatus.Online || _framework.AccountManager.CurrentUser.Status == UserAccountStatus.Offline)
            {
                DoImport();
                return;
            }

            // The flag stops repeated Import calls from attaching the handler more than once while
            // waiting.
            if (!_tackStatusChanged)
            {
                _tackStatusChanged = true;
                //等待userLoad加载成功
                _framework.AccountManager.CurrentUser.StatusChanged += CurrentUser_StatusChanged;
            }
        }

        void CurrentUser_StatusChanged(object sender, Core.UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Online || e.NewStatus == UserAccountStatus.Offline)
            {
                // The handler is detached and the flag reset before importing, so a later status
                // change cannot import a second time.
                _framework.AccountManager.CurrentUser.StatusChanged -= CurrentUser_StatusChanged;
                _tackStatusChanged = false;

                DoImport();
            }
        }

        private void DoImport()
        {
            if (!string.IsNullOrEmpty(ImportPackHelper.PackPath))
            {
                //导入
                CustomEmotionImportForm f = CustomEmotionImportForm.GetInstance(ImportPackHelper.PackPath, _framework);
                f.ShowFormCenterOnParent(_framework.MainWindow);
                // PackPath is cleared after the form opens, so a repeated DoImport with no new
                // path does nothing.
                ImportPackHelper.PackPath = string.Empty;
                f.Activate();
            }

        }
    }
}
