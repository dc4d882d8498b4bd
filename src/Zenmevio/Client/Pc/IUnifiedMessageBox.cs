/*
 * Declares one place for user message dialogs. Info, warning, error and fatal error notices return
 * nothing, while confirmations and the general Show return a DialogResult. Each kind comes with
 * and without a detail string, and from ShowInfo(IWin32Window, string) onward the set repeats with
 * an owner window to parent the dialog.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
  //统一对话框类
  public interface IUnifiedMessageBox
  {
    void ShowInfo(string text);
    void ShowInfo(string text, string detail);
    void ShowWarning(string text);
    void ShowWarning(string text, string detail);
    void ShowError(string text);
    void ShowError(string text, string detail);
    void ShowFatalError(string text);
    void ShowFatalError(string text, string detail);
    void ShowException(Exception e);
    void ShowException(string summary, Exception e);
    DialogResult ShowConfirmation(string text);
    DialogResult ShowConfirmation(string text, string detail);
    /// <summary>
    /// Only this ownerless confirmation and the six-argument owner Show accept a
    /// MessageBoxDefaultButton; no owner overload of ShowConfirmation takes one.
    /// </summary>
    DialogResult ShowConfirmation(string text, MessageBoxDefaultButton defaultBtn);

    /// <summary>
    /// In this general form the caller chooses the MessageBoxButtons and MessageBoxIcon directly.
    /// </summary>
    DialogResult Show(string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon);

    void ShowInfo(IWin32Window owner, string text);
    void ShowInfo(IWin32Window owner, string text, string detail);
    void ShowWarning(IWin32Window owner, string text);
    void ShowWarning(IWin32Window owner, string text, string detail);
    void ShowError(IWin32Window owner, string text);
    void ShowError(IWin32Window owner, string text, string detail);
    void ShowFatalError(IWin32Window owner, string text);
    void ShowFatalError(IWin32Window owner, string text, string detail);
    void ShowException(IWin32Window owner, Exception e);
    void ShowException(IWin32Window owner, string summary, Exception e);
    DialogResult ShowConfirmation(IWin32Window owner, string text);
    DialogResult ShowConfirmation(IWin32Window owner, string text, string detail);
    DialogResult Show(IWin32Window owner, string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon);
    DialogResult Show(IWin32Window owner, string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultBtn);
  }
}
