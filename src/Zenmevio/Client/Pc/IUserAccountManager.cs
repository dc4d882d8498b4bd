/*
 * Declares the current user's menus, controls and login lifecycle, with events for just before the
 * main presence changes and just before logout.
 */
using System;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc
{
  public interface IUserAccountManager
  {
    ToolStripItem UserStatusMenuItem { get; }
    ToolStripItem UserServiceMenuItem { get; }
    ToolStripItem VipMenuItem { get; }
    ContextMenuStrip TrayIconMenu { get; }
    ToolStripItem[] OperationMenuItems { get; }
    void OnOperationMenuItemsOpening(ToolStripMenuItem operationMenuItem);
    Control EntryPointControl { get; }
    Control UserInfoControl { get; }

    event EventHandler<BeforeMainPresenceChangeEventArgs> BeforeUserMainPresenceChange;
    event EventHandler<ZenmevioCancelEventArgs> BeforeUserLogOut;

    User CurrentUser { get; }

    void FillUserIdAndPassword(string id, string pass, bool autoLogin);
    bool Login();
    /// <summary>
    /// Because cancel is passed by ref, the implementation can read the caller's value and also
    /// report a cancellation back, separately from the bool result.
    /// </summary>
    bool Logout(ref bool cancel);
    bool LoginOrLogout();
    void Register();
    void Unregister();
    void LogoutForcibly();
    void VipManager();
  }
}
