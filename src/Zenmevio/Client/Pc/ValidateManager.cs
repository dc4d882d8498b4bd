/*
 * Turns a server response that asks for verification into the matching modal dialog, owned by the
 * thread's active window or else the main window. Status 420 and 421 are routed by certificate
 * type: picture types get the picture form, and SMS, GPS and the no-encode type get the SMS form,
 * preceded by a wrong-code prompt when this is a retry. Status 494 shows an error form with the
 * response's refer URL and reason text. Any other status, or an unhandled certificate type under
 * 420 or 421, cancels the validation through the current user's verification manager.
 */
#region Usings

using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils.Win32;

using Zenmevio.Client.Utils;
#endregion

namespace Zenmevio.Client.Pc
{
	#region ValidateManager
	/// <summary>
	/// Manager of validate
	/// </summary>
	public class ValidateManager
	{
		/// <summary>
		/// Supplies the fallback owner window and, through the account manager, the current user
		/// whose verification manager cancels validations.
		/// </summary>
		protected IFrameworkWindow _frameworkWnd;

		#region constructors
		public ValidateManager(IFrameworkWindow framework)
		{
			this._frameworkWnd = framework;
		}
		#endregion constructors

		#region public method
		/// <summary>
		/// Do the Validate process
		/// </summary>
		public void ExecuteValidate(ValidateEventArgs args)
		{
			IWin32Window owner;

            // GetActiveWindow returns zero when the calling thread has no active window, in which
            // case the main window owns the dialog.
            IntPtr activeForm = NativeMethods.GetActiveWindow();
            if (activeForm == IntPtr.Zero)
            {
                owner = _frameworkWnd.MainWindow;
            }
            else
            {
                // Control.FromHandle gives null when the active window is not a Windows Forms
                // control.
                owner = Control.FromHandle(activeForm);
            }

            if (args.Response.Message.StatusCode == 421 || args.Response.Message.StatusCode == 420)
            {
                // PictureAndSms is handled by the picture form, not the SMS form.
                if (args.CertificateType == CertificateTypeEnum.Picture || args.CertificateType == CertificateTypeEnum.PictureAndSms)
                {
                    ValidatePicForm classForm = new ValidatePicForm(_frameworkWnd, args);
                    ControlHelper.ShowDialogCenterOnParent(classForm, owner);
                }
                else if (args.CertificateType == CertificateTypeEnum.Sms || 
                    args.CertificateType == CertificateTypeEnum.GPS || 
                    args.CertificateType == CertificateTypeEnum.NoencodemobileNoencodepc)
                {
                    // On a retry the user first sees the wrong-code prompt; any result other than
                    // OK cancels and returns before the SMS form opens.
                    if (args.ValidateAgain)
                    {
                        InvalideSmsCodeMessageCode incorrectMessageCodeForm = new InvalideSmsCodeMessageCode();
                        if (ControlHelper.ShowDialogCenterOnParent(incorrectMessageCodeForm, owner) != DialogResult.OK)
                        {
                            _frameworkWnd.AccountManager.CurrentUser.VerificationManagerV4.CancelValidate(args);
                            return;
                        }
                    }
                    ValidateSmsForm sMSValidateCodeForm = new ValidateSmsForm(_frameworkWnd, args);
                    ControlHelper.ShowDialogCenterOnParent(sMSValidateCodeForm, owner);
                }
                else
                {
                    // Under 420 or 421, certificate types other than the picture and SMS-style
                    // ones are cancelled instead of shown.
                    _frameworkWnd.AccountManager.CurrentUser.VerificationManagerV4.CancelValidate(args);
                }
            }
            else if (args.Response.Message.StatusCode == 494)
            {
                // Unlike the other branches, this one makes no cancel call after the dialog
                // closes.
                var f = new ErrorInfoForm(_frameworkWnd, args.ReferUrl, args.ReasonText);
                ControlHelper.ShowDialogCenterOnParent(f, owner);
                
			}
			else
			{
                _frameworkWnd.AccountManager.CurrentUser.VerificationManagerV4.CancelValidate(args);
			}
		}
		#endregion public method


	}
	#endregion
}
