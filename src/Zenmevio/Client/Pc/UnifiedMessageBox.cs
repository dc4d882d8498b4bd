using System;
using System.Windows.Forms;


using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 统一的消息窗口。所有的应用程序内的消息窗口都应从此类生成。
    /// </summary>
    internal class UnifiedMessageBox : IUnifiedMessageBox
    {
        #region Private Fields

        /// <summary>
        /// Supplies the main window used whenever a caller passes no usable owner. MainWindow is
        /// read on every Show call rather than captured here, so whichever main window is current
        /// at that moment is used.
        /// </summary>
        private IFrameworkWindow _frameworkWnd;

        #endregion

        #region Properties

        string _msgException;

        /// <summary>
        /// 异常消息
        /// </summary>
        public string MsgException
        {
            get
            {
                // Loaded lazily and cached once it is non-empty. If the string table yields null
                // or empty, nothing is cached and the table is read again on the next call.
                if (string.IsNullOrEmpty(_msgException))
                {
                    _msgException = Zenmevio.Client.Resource.StringTable.MsgExceptionPattern;
                }

                return _msgException;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize an instance of <c>UnifiedMessageBox</c> class.
        /// </summary>
        /// <param name="frameworkeWnd">Framework window instance.</param>
        public UnifiedMessageBox(IFrameworkWindow frameworkeWnd)
        {
            // Must not be null, because every Show call with an unusable owner reads MainWindow
            // from it.
            _frameworkWnd = frameworkeWnd;
        }

        #endregion

        #region Methods

        #region IUnifiedMessageBox members

        #region void? ShowXXXXXX()

        #region
        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        public void ShowInfo(string text)
        {
            // Overloads without an owner pass null, so the box is owned by and centred on the
            // framework's main window. Asterisk has the same value as MessageBoxIcon.Information.
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultButton">默认按钮</param>
        public void ShowInfo(string text, MessageBoxDefaultButton defaultButton)
        {
            // The default button matters little here, since an OK box has only Button1.
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultButton);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowInfo(string text, string detail)
        {
            // Text and detail are shown together, separated by a blank line, as built in Show.
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowInfo(string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        public void ShowWarning(string text)
        {
            // Exclamation has the same value as MessageBoxIcon.Warning.
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowWarning(string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, defaultBtn);
        }
        #endregion
		
        #region
        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowWarning(string text, string detail)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowWarning(string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        public void ShowError(string text)
        {
            // Hand has the same value as MessageBoxIcon.Error.
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowError(string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion
		
        #region
        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowError(string text, string detail)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowError(string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        public void ShowFatalError(string text)
        {
            // A fatal error looks exactly like ShowError, with the same icon and button. Nothing
            // here ends or changes the running application.
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowFatalError(string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion
		
        #region
        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowFatalError(string text, string detail)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowFatalError(string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(null, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成异常错误窗口。
        /// </summary>
        /// <param name="e">要显示在信息中的异常。</param>
        public void ShowException(Exception e)
        {
            // Debug builds show the raw message with the stack trace as detail and write nothing
            // to the log. Release builds write the exception to the client log and show only the
            // generic text, so the user never sees a stack trace there.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(e.Message, e.StackTrace);
            }
            else
            {
                ClientLogger.WriteException(e);
                // The exception's own message is not shown in release builds; it reaches only the
                // log.
                ShowError(MsgException);
            }
        }

        /// <summary>
        /// 生成异常错误窗口。
        /// </summary>
        /// <param name="e">要显示在信息中的异常。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowException(Exception e, MessageBoxDefaultButton defaultBtn)
        {
            // Same debug and release split as the overload above, with the chosen default button.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(e.Message, e.StackTrace, defaultBtn);
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(MsgException, defaultBtn);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 生成异常窗口。
        /// </summary>
        /// <param name="summary">摘要。</param>
        /// <param name="e">异常实例。</param>
        public void ShowException(string summary, Exception e)
        {
            // With a summary, debug builds show e.ToString(), which includes the exception type,
            // message, inner exceptions and stack trace. Release builds log the exception and show
            // only the summary.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(summary, e.ToString());
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(summary);
            }
        }

        /// <summary>
        /// 生成异常窗口。
        /// </summary>
        /// <param name="summary">摘要。</param>
        /// <param name="e">异常实例。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowException(string summary, Exception e, MessageBoxDefaultButton defaultBtn)
        {
            // Same split as the summary overload above, with the chosen default button.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(summary, e.ToString(), defaultBtn);
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(summary, defaultBtn);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(string text)
        {
            // The answer is returned to the caller. Yes is the default button unless another one
            // is passed.
            return this.Show(null, text, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(string text, MessageBoxDefaultButton defaultBtn)
        {
            return this.Show(null, text, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(string text, string detail)
        {
            return this.Show(null, text, detail, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            return this.Show(null, text, detail, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultBtn);
        }
        #endregion

        #endregion

        #region
        /// <summary>
        /// 显示一个消息框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="buttons">按钮。</param>
        /// <param name="icon">图标。</param>
        /// <returns>结果。</returns>
        public DialogResult Show(string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Forwards with a null owner, so the main window owns the box.
            return this.Show(null, text, detail, buttons, icon);
        }

        /// <summary>
        /// 显示一个消息框。
        /// </summary>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="buttons">按钮。</param>
        /// <param name="icon">图标。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult Show(string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultBtn)
        {
            // Forwards with a null owner, keeping the given default button.
            return this.Show(null, text, detail, buttons, icon, defaultBtn);
        }
        #endregion

        #region void? ShowXXXXXX(IWin32Window)

        #region
        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        public void ShowInfo(IWin32Window owner, string text)
        {
            // The owner is used only if it is a live Control. Otherwise the main window is used,
            // as decided in Show.
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowInfo(IWin32Window owner, string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowInfo(IWin32Window owner, string text, string detail)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// 生成一个信息提示窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowInfo(IWin32Window owner, string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        public void ShowWarning(IWin32Window owner, string text)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowWarning(IWin32Window owner, string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowWarning(IWin32Window owner, string text, string detail)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// 生成一个警告窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowWarning(IWin32Window owner, string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        public void ShowError(IWin32Window owner, string text)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowError(IWin32Window owner, string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowError(IWin32Window owner, string text, string detail)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowError(IWin32Window owner, string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        public void ShowFatalError(IWin32Window owner, string text)
        {
            // Same appearance as ShowError with an owner.
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowFatalError(IWin32Window owner, string text, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, null, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion
		
        #region
        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        public void ShowFatalError(IWin32Window owner, string text, string detail)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// 生成一个致命错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">提示消息。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowFatalError(IWin32Window owner, string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            this.Show(owner, text, detail, MessageBoxButtons.OK, MessageBoxIcon.Hand, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 生成异常错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="e">要显示在信息中的异常。</param>
        public void ShowException(IWin32Window owner, Exception e)
        {
            // Same debug and release split as the ownerless overloads, but the box is owned by the
            // given window when that window is usable.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(owner, e.Message, e.StackTrace);
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(owner, MsgException);
            }
        }

        /// <summary>
        /// 生成异常错误窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="e">要显示在信息中的异常。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowException(IWin32Window owner, Exception e, MessageBoxDefaultButton defaultBtn)
        {
            // Same split as above, with the chosen default button.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(owner, e.Message, e.StackTrace, defaultBtn);
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(owner, MsgException, defaultBtn);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 生成异常窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="summary">摘要。</param>
        /// <param name="e">异常实例。</param>
        public void ShowException(IWin32Window owner, string summary, Exception e)
        {
            // Debug builds show the full e.ToString() under the summary; release builds log it and
            // show the summary alone.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(owner, summary, e.ToString());
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(owner, summary);
            }
        }

        /// <summary>
        /// 生成异常窗口。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="summary">摘要。</param>
        /// <param name="e">异常实例。</param>
        /// <param name="defaultBtn">默认按钮</param>
        public void ShowException(IWin32Window owner, string summary, Exception e, MessageBoxDefaultButton defaultBtn)
        {
            // Same split as above, with the chosen default button.
            if (Configuration.FixedClientSetting.IsDebugEdtion)
            {
                ShowError(owner, summary, e.ToString(), defaultBtn);
            }
            else
            {
                ClientLogger.WriteException(e);
                ShowError(owner, summary, defaultBtn);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(IWin32Window owner, string text)
        {
            // Button1 is the default here, which is Yes.
            return this.Show(owner, text, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(IWin32Window owner, string text, MessageBoxDefaultButton defaultBtn)
        {
            return this.Show(owner, text, null, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultBtn);
        }
        #endregion

        #region
        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(IWin32Window owner, string text, string detail)
        {
            return this.Show(owner, text, detail, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// 显示一个确认对话框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult ShowConfirmation(IWin32Window owner, string text, string detail, MessageBoxDefaultButton defaultBtn)
        {
            return this.Show(owner, text, detail, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultBtn);
        }
		#endregion

		#endregion
		
        #region
        /// <summary>
        /// 显示一个消息框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="buttons">按钮。</param>
        /// <param name="icon">图标。</param>
        /// <returns>结果。</returns>
        public DialogResult Show(IWin32Window owner, string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Button1 is the first button, which is OK for the OK boxes and Yes for the YesNo
            // confirmations.
            return this.Show(owner, text, detail, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 显示一个消息框。
        /// </summary>
        /// <param name="owner">父窗口。</param>
        /// <param name="text">文本。</param>
        /// <param name="detail">详细信息。</param>
        /// <param name="buttons">按钮。</param>
        /// <param name="icon">图标。</param>
        /// <param name="defaultBtn">默认按钮</param>
        /// <returns>结果。</returns>
        public DialogResult Show(IWin32Window owner, string text, string detail, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultBtn)
        {
            // Only a live Control is kept as owner. A null owner, an IWin32Window that is not a
            // Control, or a control whose handle is not yet created or is already disposed is
            // replaced by the framework's main window. The box is then owned by and centred on
            // that window instead of an owner that cannot parent it.
            Control c = owner as Control;
            if (c == null || !c.IsHandleCreated || c.IsDisposed)
            {
                owner = _frameworkWnd.MainWindow;
            }

            // Text and detail are merged into the one string the dialog shows. With only one of
            // them, that one is shown alone. With both, text comes first, followed by a blank
            // line, so text "Save failed" and detail "Disk full" give "Save failed\r\n\r\nDisk
            // full".
            if (string.IsNullOrEmpty(detail))
            {
                detail = text;
            }
            else
            {
                // An empty text with a non-empty detail leaves detail as it is, with no leading
                // blank line.
                if (!string.IsNullOrEmpty(text))
                {
                    detail = text + "\r\n\r\n" + detail;
                }
            }

            // Reached only when text and detail are both null or empty. The generic exception
            // message is shown so the box is not left without text, unless that resource string is
            // itself empty.
            if (string.IsNullOrEmpty(detail))
            {
                detail = MsgException;
            }

            // The using block disposes the dialog as soon as the helper returns. Each call builds
            // a fresh box, and the caller gets back only the DialogResult.
            using(ZenmevioMessageBox dlg = new ZenmevioMessageBox(owner, detail, buttons, icon, defaultBtn))
            {
                // The dialog is centred on the owner chosen above, not on the owner the caller
                // passed if that one was replaced.
                return ControlHelper.ShowDialogCenterOnParent(dlg, owner);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
