/*
 * Declares the host window contract that plugins use to reach the shared managers, the main form
 * and its component container, and the app path. It also declares the option and profile page
 * contracts. IOptionsControl and IProfileControl declare the same members, so a page host can
 * treat both alike. Each page is created through its manager from a navigation item, loaded, has
 * its input checked, moves data with UpdateData, and is then unloaded.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
  public delegate void SimpleEventHandler();

  public interface IFrameworkWindow
  {
    IUserAccountManager AccountManager { get; }
    IContactManager ContactManager { get; }
    IConversationManager ConversationManager { get; }
    IMessageHistoryManager MessageHistoryManager { get; }
    IUnifiedMessageBox UnifiedMessageBox { get; }
    IPersistentManager PersistentManager { get; }
    IIVRManager IVRManager { get; }
    IImportExportManager ImportExportManager { get; }
    IPersonalGroupManager PersonalGroupManager { get; }
    IAddressBookManager AddressBookManager { get; }//Fetion Address Book

    /// <summary>
    /// The Form and IContainer are exposed so plugins can parent dialogs on the main window and add
    /// components to the host's container.
    /// </summary>
    Form MainWindow { get; }
    IContainer ComponentContainer { get; }
    string MainAppPath { get; }

    event EventHandler MainWindowLoaded;
    event EventHandler ImportEmoticonPackForceLogin;
    DialogResult ShowOptions(string name);
    DialogResult ShowOptions(IWin32Window owner, string name);
    bool NavigateToTab(string tabName, string args);
    void ActiveMainWindow();
    void HideMainWindow();
    void ShowAbout(IWin32Window owner);
    void ShowMiniPage();
    void ShowColorRing(string Name, string sid);
    void UpdateMainFormUseStikerEffect(bool useStikerEffect);
    event EventHandler SuspendRestored;
    event EventHandler BeginSuspend;
  }
  public interface IOptionsControl
  {
    Control Control { get; }
    bool Modified { get; }
    event EventHandler ModifiedChanged;
    bool UpdateData(bool update);
    bool CheckUserInput();
    bool ControlLoad();
    bool ControlUnload();
  }
  public interface IProfileManager
  {
    ProfileNavCategory[] Categories { get; }
    IProfileControl CreateProfileControl(ProfileNavItem oi);
  }
}
