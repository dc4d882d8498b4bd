/*
 * Backs an options page for the signed-in user's name, contact and business details and the three
 * privacy combos. The constructor builds the controls, replaces the designer length limits, fills
 * the combos and only then attaches the change handlers, which set Modified. The user is looked up
 * through the framework window on every access rather than held in a field. UpdateData validates
 * through CheckUserInput before writing any value. showEmail is shared by loading and by the
 * mail-binding event, and it picks between a derived read-only mailbox address and the stored
 * email.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
	/// <summary>
	/// Options page for the current user's profile fields and the per-group privacy choice.
	/// UpdateData(false) loads the page from the user and UpdateData(true) writes the edits back as
	/// proposed values.
	/// </summary>
	public class PsPrivacyControl : OptionsControlBase
	{
		/// <summary>
		/// Set once in the constructor. It supplies the account manager and is passed to
		/// UiErrorHelper by every event handler.
		/// </summary>
		private IFrameworkWindow _iFrameworkWindow;

		/// <summary>
		/// Read only by Dispose, which disposes it when it is non-null.
		/// </summary>
		private IContainer components;
		private GroupBox xgbIdentity;
		private GroupBox xgbPhone;
		private GroupBox xgbBizInfo;
		private XTextBox xtbMobileRC;
		private XTextBox xtbName;
		private XLabel label2;
		private XLabel label1;
		private XLabel label3;
		private XTextBox xtbMobileNo;
		private XComboBox xcbPerPhone;
		private XComboBox xcbPerBiz;
		private XLabel lbHomePhone;
		private XTextBox textBoxEmail;
		private XLabel lbWorkPhone;
		private XTextBox textBoxPhone;
		private XTextBox textBoxJobTitle;
		private XTextBox textBoxCompanyWebSite;
		private XTextBox textBoxCompanyName;
		private XLabel lbJobTitle;
		private XLabel lbCompanyWebSite;
		private XLabel lbCompanyName;
		private XComboBox xcbPerEmail;
		private MobileEmailLinkControl linkBindMobilEmail;
		private LinkLabel linkLabBindTel;

		/// <summary>
		/// Each access reads CurrentUser again through the account manager, so no user object is
		/// held by this control.
		/// </summary>
		private Core.User _user
		{
			get { return _iFrameworkWindow.AccountManager.CurrentUser; }
		}

		/// <summary>
		/// With showPer false the three privacy combos are only hidden. UpdateData still loads
		/// their values and saves them.
		/// </summary>
		public PsPrivacyControl(IFrameworkWindow frameworkWnd, bool showPer)
			: this(frameworkWnd)
		{
			if (!showPer)
			{
				xcbPerBiz.Visible = false;
				xcbPerEmail.Visible = false;
				xcbPerPhone.Visible = false;
			}
		}

		/// <summary>
		/// initPermission binds the combos before handleUiEvent attaches uiData_Changed, so any
		/// selection events raised while binding cannot reach the handler and set Modified.
		/// </summary>
		public PsPrivacyControl(IFrameworkWindow frameworkWnd)
		{
			_iFrameworkWindow = frameworkWnd;

			InitializeComponent();
			// This must run after InitializeComponent so these limits replace the designer ones;
			// for example, the email box goes from 40 to 64 characters.
			SetLimitation();
			initPermission();
			handleUiEvent();
			// Lite users see the mail-binding link but cannot use it.
			linkBindMobilEmail.Enabled = !_iFrameworkWindow.AccountManager.CurrentUser.IsLiteUser;
			linkBindMobilEmail.Init(frameworkWnd);
		}

		/// <summary>
		/// The 128, 64 and 32 character limits apply to typing in the boxes. UpdateData trims the
		/// text but does not check its length again.
		/// </summary>
		private void SetLimitation()
		{
			textBoxCompanyName.MaxLength = 128;
			textBoxCompanyWebSite.MaxLength = 128;
			textBoxEmail.MaxLength = 64;
			textBoxJobTitle.MaxLength = 64;
			textBoxPhone.MaxLength = 32;
			xtbName.MaxLength = 64;
			// Email and phone are validated as ASCII only, so the input method is turned off for
			// these two boxes.
			ControlHelper.ForceControlImeDisable(textBoxEmail, true);
			ControlHelper.ForceControlImeDisable(textBoxPhone, true);
		}

		// 初始化隐私选项
		private void initPermission()
		{
			// There are two entries, Deny then Allow, and each value is the int form of
			// PermissionValue. UpdateData relies on this when it casts SelectedValue to int and
			// when it assigns the stored permission back to SelectedValue.
			ValueNameDescList<int> lstPersonalInfoPermission = new ValueNameDescList<int>(2);
			lstPersonalInfoPermission.Add((int)Zenmevio.Common.Permission.PermissionValue.Deny,
				Zenmevio.Client.Resource.StringTable.Permission.Keep_Secret);

			lstPersonalInfoPermission.Add((int)Zenmevio.Common.Permission.PermissionValue.Allow,
				Zenmevio.Client.Resource.StringTable.Permission.Open_Everyone);

			InnerSetListControlDataSource(xcbPerBiz, lstPersonalInfoPermission);
			// Each combo gets its own copy of the list instead of the same instance, so choosing a
			// value in one does not move the others.
			ValueNameDescList<int> lstClonePermission = new ValueNameDescList<int>(2);
			lstClonePermission.AddRange(lstPersonalInfoPermission);
			InnerSetListControlDataSource(xcbPerPhone, lstClonePermission);

			ValueNameDescList<int> lstClonePermission2 = new ValueNameDescList<int>(2);
			lstClonePermission2.AddRange(lstPersonalInfoPermission);

			InnerSetListControlDataSource(xcbPerEmail, lstClonePermission2);

		}

		/// <summary>
		/// This only checks that the trimmed text is ASCII and does not check the number's format.
		/// Unlike the email check, it does not move focus to the box.
		/// </summary>
		private bool DoCheckPhone(Control inputCtrl)
		{
			string input = inputCtrl.Text.Trim();
			if (!StringHelper.IsAscii(input))
			{
				BalloonHelper.ShowInputErrorBallon(inputCtrl, StringTable.MsgAsciiOnly,
					Zenmevio.Client.Resource.StringTable.Options.TitleInvalidInput);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Blank or whitespace-only text passes. When the text is not blank, the untrimmed text is
		/// given to IsAscii and IsEmail, so surrounding spaces take part in the check.
		/// </summary>
		private bool DoCheckEmail(TextBox txtControl)
		{
			if (txtControl.Text.Trim() != "")
			{
				if (!StringHelper.IsAscii(txtControl.Text) || !StringHelper.IsEmail(txtControl.Text))
				{
					txtControl.Focus();
					txtControl.SelectAll();
					BalloonHelper.ShowInputErrorBallon(txtControl,
						"电子邮件地址不正确！", "错误！",1500);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// UpdateData(true) calls this as well, so a save repeats the same checks and balloons.
		/// </summary>
		public override bool CheckUserInput()
		{
			// Email is checked before phone, so at most one error balloon shows at a time.
			if (!DoCheckEmail(textBoxEmail))
			{
				return false;
			}
			return DoCheckPhone(textBoxPhone);
		}

		/// <summary>
		/// Returns true after a load or save. It returns false when validation fails or when any
		/// exception is caught and logged, and in those cases Modified is not cleared.
		/// </summary>
		public override bool UpdateData(bool update)
		{
			MainWindowSetting mainWindowSetting =
				_user.Configuration.UserSetting.MainWindowSetting;
			try
			{
				// 同步数据
				AsyncBizOperation abo = new AsyncBizOperation();
				if (update)
				{
					// Validation runs before any proposed value is set, so rejected input leaves
					// the user data unchanged.
					if (!CheckUserInput())
					{
						return false;
					}
					// 真实信息
					_user.PersonalInfo.Name.ProposedValue = xtbName.Text.Trim();
					// 电子信息
					if (_user.MobileMailInfo.Binding_Status == (int)PubDef.MobileMailBindingStatus.Unbinding)
					{
						// The one email box feeds all three email slots. When a mobile mailbox is
						// bound, the box shows the derived read-only address, and none of the
						// slots are written.
						_user.PersonalInfo.OtherEmail.ProposedValue = textBoxEmail.Text.Trim();
						_user.PersonalInfo.WorkEmail.ProposedValue = textBoxEmail.Text.Trim();
						_user.PersonalInfo.PersonalEmail.ProposedValue = textBoxEmail.Text.Trim();
					}

					// The one phone box feeds all three phone slots. On load, the work phone is
					// preferred.
					_user.PersonalInfo.OtherPhone.ProposedValue = textBoxPhone.Text.Trim();
					_user.PersonalInfo.WorkPhone.ProposedValue = textBoxPhone.Text.Trim();
					_user.PersonalInfo.HomePhone.ProposedValue = textBoxPhone.Text.Trim();

					// 商务信息
					_user.PersonalInfo.Company.ProposedValue = textBoxCompanyName.Text.Trim();
					_user.PersonalInfo.CompanyWebsite.ProposedValue = textBoxCompanyWebSite.Text.Trim();
					_user.PersonalInfo.JobTitle.ProposedValue = textBoxJobTitle.Text.Trim();

					// 权限设置
					_user.GlobalPermission.PermissionPointPhone.Value.ProposedValue =
						(int)xcbPerPhone.SelectedValue;
					_user.GlobalPermission.PermissionPointBusiness.Value.ProposedValue =
						(int)xcbPerBiz.SelectedValue;
					// Only the email choice is null-checked. A null value in the phone or business
					// combo makes its cast throw, and the catch logs it and returns false.
					if (null != xcbPerEmail.SelectedValue)
					{
						_user.GlobalPermission.PermissionPointEmail.Value.ProposedValue =
							(int)xcbPerEmail.SelectedValue;
					}
				}
				else
				{
					// The null checks on the name and the business fields only guard against
					// missing fields. An empty value still clears the box.
					if (null != _user.PersonalInfo.Name)
					{
						xtbName.Text = _user.PersonalInfo.Name;
					}
					xtbMobileNo.Text = _user.PersonalInfo.MobileNo.ToString();
					xtbMobileRC.Text = "86";

					string phone = string.Empty;
					// Each later non-empty value overwrites the earlier one, so the priority is
					// work, then home, then other. For example, home "123" and work "456" show
					// "456".
					if(!string.IsNullOrEmpty(_user.PersonalInfo.OtherPhone.Value))
					{
						phone = _user.PersonalInfo.OtherPhone.Value;
					}
					if (!string.IsNullOrEmpty(_user.PersonalInfo.HomePhone.Value))
					{
						phone = _user.PersonalInfo.HomePhone.Value;
					}
					if (!string.IsNullOrEmpty(_user.PersonalInfo.WorkPhone.Value))
					{
						phone = _user.PersonalInfo.WorkPhone.Value;
					}
					textBoxPhone.Text = phone;

					showEmail();

					// 商务信息
					if (null != _user.PersonalInfo.Company)
					{
						textBoxCompanyName.Text = _user.PersonalInfo.Company.Value;
					}
					if (null != _user.PersonalInfo.CompanyWebsite)
					{
						textBoxCompanyWebSite.Text = _user.PersonalInfo.CompanyWebsite.Value;
					}
					if (null != _user.PersonalInfo.JobTitle)
					{
						textBoxJobTitle.Text = _user.PersonalInfo.JobTitle.Value;
					}

					// 权限设置
					xcbPerPhone.SelectedValue = _user.GlobalPermission.PermissionPointPhone.Value.Value;
					xcbPerBiz.SelectedValue = _user.GlobalPermission.PermissionPointBusiness.Value.Value;
					xcbPerEmail.SelectedValue = _user.GlobalPermission.PermissionPointEmail.Value.Value;

				}
				// Setting the boxes on load fires uiData_Changed, so the flag is cleared last.
				Modified = false;
				return true;
			}
			catch (Exception exp)
			{
				ClientLogger.WriteException(exp);
				return false;
			}

		}

		/// <summary>
		/// Every editable box and combo routes to uiData_Changed. The bind event refreshes only the
		/// email box.
		/// </summary>
		private void handleUiEvent()
		{
			xtbName.TextChanged += uiData_Changed;
			xcbPerBiz.SelectedIndexChanged += uiData_Changed;
			textBoxCompanyName.TextChanged += uiData_Changed;
			textBoxCompanyWebSite.TextChanged += uiData_Changed;
			textBoxJobTitle.TextChanged += uiData_Changed;
			xcbPerPhone.SelectedIndexChanged += uiData_Changed;
			textBoxEmail.TextChanged += uiData_Changed;
			xcbPerPhone.SelectedIndexChanged += uiData_Changed;
			xcbPerEmail.SelectedIndexChanged += uiData_Changed;
			textBoxPhone.TextChanged += uiData_Changed;
			linkBindMobilEmail.BindInfoChanged += linkBindMobilEmail_BindInfoChanged;
		}

		/// <summary>
		/// Only the bind-info subscription is removed here, because it is the only handler that is
		/// not attached to a box or combo of this page.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			linkBindMobilEmail.BindInfoChanged -= linkBindMobilEmail_BindInfoChanged;
		}

		/// <summary>
		/// This only raises the Modified flag. Clearing the flag is left to UpdateData.
		/// </summary>
		private void uiData_Changed(object sender, EventArgs e)
		{
			UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate(){ Modified = true; });
		}

		private void xtbName_Enter(object sender, EventArgs e)
		{
			UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate()
			{
				BalloonHelper.ShowBallon(xtbName, StringTable.PersonalInfo.TipRealName,
					Zenmevio.Client.Resource.AppDictionary.FullLocalName, ToolTipIcon.Info, 5000);
			});
		}

		/// <summary>
		/// RemoveAll clears every balloon, including an error balloon left by validation, not just
		/// the real-name tip.
		/// </summary>
		private void xtbName_Leave(object sender, EventArgs e)
		{
			UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate()
			{
				BalloonHelper.RemoveAll();
			});
		}


		/// <summary>
		/// A bind or unbind on the mail link switches the box between the derived read-only address
		/// and the editable stored email.
		/// </summary>
		private void linkBindMobilEmail_BindInfoChanged(object sender, EventArgs e)
		{
			showEmail();
		}

		/// <summary>
		/// A bound mailbox is used only when its alias is non-empty. Otherwise the box is editable
		/// and shows the stored email.
		/// </summary>
		private void showEmail()
		{
			string email = string.Empty;
			// The handler is detached while the box is refilled, so a load or a bind change does
			// not mark the page modified. It is reattached at the end.
			textBoxEmail.TextChanged -= uiData_Changed;
			if (_user.MobileMailInfo.Binding_Status == (int)PubDef.MobileMailBindingStatus.Binding &&
				!string.IsNullOrEmpty(_user.MobileMailInfo.Alias))
			{
				textBoxEmail.ReadOnly = true;
                string alias = _user.MobileMailInfo.Alias.Trim();
				int pos = alias.IndexOf('@');
				if (pos < 0)
				{
                    email = alias + MobileMailInfo.Postfix;
				}
				else if (pos > 0)
				{
					alias = alias.Substring(0, pos);
                    email = alias + MobileMailInfo.Postfix;
				}
				textBoxEmail.Text = email;
			}
			else
			{
				textBoxEmail.ReadOnly = false;
				// PrimaryEmail chooses which stored slot to show first. A value outside the three
				// cases, or an empty slot, leaves email empty and falls through to the fallback
				// below.
				switch (_user.PersonalInfo.PrimaryEmail.Value)
				{
					case (int)PersonalEmailType.Work:
						if (null != _user.PersonalInfo.WorkEmail)
						{
							email = _user.PersonalInfo.WorkEmail.Value;
						}
						break;
					case (int)PersonalEmailType.Home:
						if (null != _user.PersonalInfo.PersonalEmail)
						{
							email = _user.PersonalInfo.PersonalEmail.Value;
						}
						break;
					case (int)PersonalEmailType.Other:
						if (null != _user.PersonalInfo.OtherEmail)
						{
							email = _user.PersonalInfo.OtherEmail.Value;
						}
						break;
				}
				// The fallback keeps the same priority of work, personal, then other. The checks
				// test the field and not its value, so a present but empty field still overwrites
				// an earlier match.
				if (string.IsNullOrEmpty(email))
				{
					if (null != _user.PersonalInfo.OtherEmail)
					{
						email = _user.PersonalInfo.OtherEmail.Value;
					}

					if (null != _user.PersonalInfo.PersonalEmail)
					{
						email = _user.PersonalInfo.PersonalEmail.Value;
					}

					if (null != _user.PersonalInfo.WorkEmail)
					{
						email = _user.PersonalInfo.WorkEmail.Value;
					}
				}
				textBoxEmail.Text = email;
			}
			textBoxEmail.TextChanged += uiData_Changed;
		}

		/// <summary>
		/// Opens the server's mobile-binding URL and passes the current user's credentials to the
		/// shell helper.
		/// </summary>
		private void linkLabBindTel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShellHelper.StartUrl(_user.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile,
								_iFrameworkWindow.AccountManager.CurrentUser.Credentials);
		}

		/// <summary>
		/// Lite users also have the mobile number boxes disabled, on top of their designer
		/// read-only state.
		/// </summary>
		private void PsPrivacyControl_Load(object sender, EventArgs e)
		{
			if (_user.IsLiteUser)
			{
				xtbMobileNo.Enabled = false;
				xtbMobileRC.Enabled = false;				
			}
			if (null == _user)
			{
				linkLabBindTel.Hide();
			}
		}

		/// <summary>
		/// Disposes the component container when disposing is true, then defers to the base class
		/// for the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out three group boxes: identity at the top, business in the middle and contact at
		/// the bottom. It sets the designer length limits that SetLimitation later replaces, and it
		/// wires the name box's Enter and Leave events, the bind-phone link and the Load handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.xgbIdentity = new System.Windows.Forms.GroupBox();
			this.linkLabBindTel = new System.Windows.Forms.LinkLabel();
			this.label3 = new Zenmevio.Client.Pc.Controls.XLabel();
			this.xtbMobileNo = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.xtbMobileRC = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.xtbName = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.label2 = new Zenmevio.Client.Pc.Controls.XLabel();
			this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
			this.xgbPhone = new System.Windows.Forms.GroupBox();
			this.linkBindMobilEmail = new MobileEmailLinkControl();
			this.xcbPerEmail = new Zenmevio.Client.Pc.Controls.XComboBox();
			this.xcbPerPhone = new Zenmevio.Client.Pc.Controls.XComboBox();
			this.lbHomePhone = new Zenmevio.Client.Pc.Controls.XLabel();
			this.textBoxEmail = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.lbWorkPhone = new Zenmevio.Client.Pc.Controls.XLabel();
			this.textBoxPhone = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.xgbBizInfo = new System.Windows.Forms.GroupBox();
			this.textBoxJobTitle = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.textBoxCompanyWebSite = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.textBoxCompanyName = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.lbJobTitle = new Zenmevio.Client.Pc.Controls.XLabel();
			this.lbCompanyWebSite = new Zenmevio.Client.Pc.Controls.XLabel();
			this.lbCompanyName = new Zenmevio.Client.Pc.Controls.XLabel();
			this.xcbPerBiz = new Zenmevio.Client.Pc.Controls.XComboBox();
			this.xgbIdentity.SuspendLayout();
			this.xgbPhone.SuspendLayout();
			this.xgbBizInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// xgbIdentity
			// 
			this.xgbIdentity.Controls.Add(this.linkLabBindTel);
			this.xgbIdentity.Controls.Add(this.label3);
			this.xgbIdentity.Controls.Add(this.xtbMobileNo);
			this.xgbIdentity.Controls.Add(this.xtbMobileRC);
			this.xgbIdentity.Controls.Add(this.xtbName);
			this.xgbIdentity.Controls.Add(this.label2);
			this.xgbIdentity.Controls.Add(this.label1);
			this.xgbIdentity.Location = new System.Drawing.Point(5, 8);
			this.xgbIdentity.Name = "xgbIdentity";
			this.xgbIdentity.Size = new System.Drawing.Size(412, 83);
			this.xgbIdentity.TabIndex = 0;
			this.xgbIdentity.TabStop = false;
			this.xgbIdentity.Text = "真实信息";
			// 
			// linkLabBindTel
			// 
			this.linkLabBindTel.AutoSize = true;
			this.linkLabBindTel.Location = new System.Drawing.Point(283, 55);
			this.linkLabBindTel.Name = "linkLabBindTel";
			this.linkLabBindTel.Size = new System.Drawing.Size(89, 12);
			this.linkLabBindTel.TabIndex = 4;
			this.linkLabBindTel.TabStop = true;
			this.linkLabBindTel.Text = "手机号绑定设置";
			this.linkLabBindTel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabBindTel_LinkClicked);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.label3.BorderColor = System.Drawing.Color.Empty;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.label3.Location = new System.Drawing.Point(285, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "保密";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// xtbMobileNo
			// 
			this.xtbMobileNo.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.xtbMobileNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.xtbMobileNo.EmptyTextTip = "";
			this.xtbMobileNo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xtbMobileNo.Location = new System.Drawing.Point(131, 50);
			this.xtbMobileNo.Name = "xtbMobileNo";
			this.xtbMobileNo.ReadOnly = true;
			this.xtbMobileNo.Size = new System.Drawing.Size(125, 21);
			this.xtbMobileNo.TabIndex = 2;
			this.xtbMobileNo.TipText = null;
			// 
			// xtbMobileRC
			// 
			this.xtbMobileRC.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
			this.xtbMobileRC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.xtbMobileRC.EmptyTextTip = "";
			this.xtbMobileRC.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xtbMobileRC.Location = new System.Drawing.Point(81, 50);
			this.xtbMobileRC.Name = "xtbMobileRC";
			this.xtbMobileRC.ReadOnly = true;
			this.xtbMobileRC.Size = new System.Drawing.Size(44, 21);
			this.xtbMobileRC.TabIndex = 1;
			this.xtbMobileRC.TipText = null;
			// 
			// xtbName
			// 
			this.xtbName.BackColor = System.Drawing.Color.White;
			this.xtbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.xtbName.EmptyTextTip = "";
			this.xtbName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xtbName.Location = new System.Drawing.Point(81, 24);
			this.xtbName.MaxLength = 60;
			this.xtbName.Name = "xtbName";
			this.xtbName.Size = new System.Drawing.Size(175, 21);
			this.xtbName.TabIndex = 0;
			this.xtbName.TipText = null;
			this.xtbName.Leave += new System.EventHandler(this.xtbName_Leave);
			this.xtbName.Enter += new System.EventHandler(this.xtbName_Enter);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BorderColor = System.Drawing.Color.Empty;
			this.label2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.label2.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.label2.Location = new System.Drawing.Point(17, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(59, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "手机号码:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BorderColor = System.Drawing.Color.Empty;
			this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.label1.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.label1.Location = new System.Drawing.Point(41, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "姓名:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// xgbPhone
			// 
			this.xgbPhone.Controls.Add(this.linkBindMobilEmail);
			this.xgbPhone.Controls.Add(this.xcbPerEmail);
			this.xgbPhone.Controls.Add(this.xcbPerPhone);
			this.xgbPhone.Controls.Add(this.lbHomePhone);
			this.xgbPhone.Controls.Add(this.textBoxEmail);
			this.xgbPhone.Controls.Add(this.lbWorkPhone);
			this.xgbPhone.Controls.Add(this.textBoxPhone);
			this.xgbPhone.Location = new System.Drawing.Point(5, 205);
			this.xgbPhone.Name = "xgbPhone";
			this.xgbPhone.Size = new System.Drawing.Size(412, 100);
			this.xgbPhone.TabIndex = 2;
			this.xgbPhone.TabStop = false;
			this.xgbPhone.Text = "联系方式";
			// 
			// linkBindMobilEmail
			// 
			this.linkBindMobilEmail.AutoSize = true;
			this.linkBindMobilEmail.Location = new System.Drawing.Point(285, 79);
			this.linkBindMobilEmail.Name = "linkBindMobilEmail";
			this.linkBindMobilEmail.Size = new System.Drawing.Size(71, 12);
			this.linkBindMobilEmail.TabIndex = 4;
			this.linkBindMobilEmail.TabStop = true;
			this.linkBindMobilEmail.Text = "绑定139邮箱";
			// 
			// xcbPerEmail
			// 
			this.xcbPerEmail.BackColor = System.Drawing.Color.White;
			this.xcbPerEmail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.xcbPerEmail.EmptyTextTip = "";
			this.xcbPerEmail.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xcbPerEmail.FormattingEnabled = true;
			this.xcbPerEmail.Location = new System.Drawing.Point(287, 25);
			this.xcbPerEmail.Name = "xcbPerEmail";
			this.xcbPerEmail.Size = new System.Drawing.Size(119, 20);
			this.xcbPerEmail.TabIndex = 1;
			// 
			// xcbPerPhone
			// 
			this.xcbPerPhone.BackColor = System.Drawing.Color.White;
			this.xcbPerPhone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.xcbPerPhone.EmptyTextTip = "";
			this.xcbPerPhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xcbPerPhone.FormattingEnabled = true;
			this.xcbPerPhone.Location = new System.Drawing.Point(287, 52);
			this.xcbPerPhone.Name = "xcbPerPhone";
			this.xcbPerPhone.Size = new System.Drawing.Size(119, 20);
			this.xcbPerPhone.TabIndex = 3;
			// 
			// lbHomePhone
			// 
			this.lbHomePhone.AutoSize = true;
			this.lbHomePhone.BorderColor = System.Drawing.Color.Empty;
			this.lbHomePhone.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbHomePhone.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbHomePhone.Location = new System.Drawing.Point(17, 55);
			this.lbHomePhone.Name = "lbHomePhone";
			this.lbHomePhone.Size = new System.Drawing.Size(59, 12);
			this.lbHomePhone.TabIndex = 1;
			this.lbHomePhone.Text = "电话号码:";
			this.lbHomePhone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.BackColor = System.Drawing.Color.White;
			this.textBoxEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxEmail.EmptyTextTip = "";
			this.textBoxEmail.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.textBoxEmail.Location = new System.Drawing.Point(81, 26);
			this.textBoxEmail.MaxLength = 40;
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new System.Drawing.Size(200, 21);
			this.textBoxEmail.TabIndex = 0;
			this.textBoxEmail.TipText = null;
			// 
			// lbWorkPhone
			// 
			this.lbWorkPhone.AutoSize = true;
			this.lbWorkPhone.BorderColor = System.Drawing.Color.Empty;
			this.lbWorkPhone.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbWorkPhone.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbWorkPhone.Location = new System.Drawing.Point(17, 28);
			this.lbWorkPhone.Name = "lbWorkPhone";
			this.lbWorkPhone.Size = new System.Drawing.Size(59, 12);
			this.lbWorkPhone.TabIndex = 3;
			this.lbWorkPhone.Text = "电子邮件:";
			this.lbWorkPhone.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxPhone
			// 
			this.textBoxPhone.BackColor = System.Drawing.Color.White;
			this.textBoxPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxPhone.EmptyTextTip = "";
			this.textBoxPhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.textBoxPhone.Location = new System.Drawing.Point(81, 53);
			this.textBoxPhone.MaxLength = 40;
			this.textBoxPhone.Name = "textBoxPhone";
			this.textBoxPhone.Size = new System.Drawing.Size(200, 21);
			this.textBoxPhone.TabIndex = 2;
			this.textBoxPhone.TipText = null;
			// 
			// xgbBizInfo
			// 
			this.xgbBizInfo.Controls.Add(this.textBoxJobTitle);
			this.xgbBizInfo.Controls.Add(this.textBoxCompanyWebSite);
			this.xgbBizInfo.Controls.Add(this.textBoxCompanyName);
			this.xgbBizInfo.Controls.Add(this.lbJobTitle);
			this.xgbBizInfo.Controls.Add(this.lbCompanyWebSite);
			this.xgbBizInfo.Controls.Add(this.lbCompanyName);
			this.xgbBizInfo.Controls.Add(this.xcbPerBiz);
			this.xgbBizInfo.Location = new System.Drawing.Point(5, 97);
			this.xgbBizInfo.Name = "xgbBizInfo";
			this.xgbBizInfo.Size = new System.Drawing.Size(412, 102);
			this.xgbBizInfo.TabIndex = 1;
			this.xgbBizInfo.TabStop = false;
			this.xgbBizInfo.Text = "商务信息";
			// 
			// textBoxJobTitle
			// 
			this.textBoxJobTitle.BackColor = System.Drawing.Color.White;
			this.textBoxJobTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxJobTitle.EmptyTextTip = "";
			this.textBoxJobTitle.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.textBoxJobTitle.Location = new System.Drawing.Point(81, 73);
			this.textBoxJobTitle.MaxLength = 16;
			this.textBoxJobTitle.Name = "textBoxJobTitle";
			this.textBoxJobTitle.Size = new System.Drawing.Size(223, 21);
			this.textBoxJobTitle.TabIndex = 3;
			this.textBoxJobTitle.TipText = null;
			// 
			// textBoxCompanyWebSite
			// 
			this.textBoxCompanyWebSite.BackColor = System.Drawing.Color.White;
			this.textBoxCompanyWebSite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCompanyWebSite.EmptyTextTip = "";
			this.textBoxCompanyWebSite.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.textBoxCompanyWebSite.Location = new System.Drawing.Point(81, 49);
			this.textBoxCompanyWebSite.MaxLength = 256;
			this.textBoxCompanyWebSite.Name = "textBoxCompanyWebSite";
			this.textBoxCompanyWebSite.Size = new System.Drawing.Size(223, 21);
			this.textBoxCompanyWebSite.TabIndex = 2;
			this.textBoxCompanyWebSite.TipText = null;
			// 
			// textBoxCompanyName
			// 
			this.textBoxCompanyName.BackColor = System.Drawing.Color.White;
			this.textBoxCompanyName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCompanyName.EmptyTextTip = "";
			this.textBoxCompanyName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.textBoxCompanyName.Location = new System.Drawing.Point(81, 25);
			this.textBoxCompanyName.MaxLength = 64;
			this.textBoxCompanyName.Name = "textBoxCompanyName";
			this.textBoxCompanyName.Size = new System.Drawing.Size(223, 21);
			this.textBoxCompanyName.TabIndex = 1;
			this.textBoxCompanyName.TipText = null;
			// 
			// lbJobTitle
			// 
			this.lbJobTitle.AutoSize = true;
			this.lbJobTitle.BorderColor = System.Drawing.Color.Empty;
			this.lbJobTitle.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbJobTitle.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbJobTitle.Location = new System.Drawing.Point(41, 75);
			this.lbJobTitle.Name = "lbJobTitle";
			this.lbJobTitle.Size = new System.Drawing.Size(35, 12);
			this.lbJobTitle.TabIndex = 5;
			this.lbJobTitle.Text = "职位:";
			this.lbJobTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbCompanyWebSite
			// 
			this.lbCompanyWebSite.AutoSize = true;
			this.lbCompanyWebSite.BorderColor = System.Drawing.Color.Empty;
			this.lbCompanyWebSite.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbCompanyWebSite.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbCompanyWebSite.Location = new System.Drawing.Point(17, 51);
			this.lbCompanyWebSite.Name = "lbCompanyWebSite";
			this.lbCompanyWebSite.Size = new System.Drawing.Size(59, 12);
			this.lbCompanyWebSite.TabIndex = 3;
			this.lbCompanyWebSite.Text = "公司主页:";
			this.lbCompanyWebSite.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbCompanyName
			// 
			this.lbCompanyName.AutoSize = true;
			this.lbCompanyName.BorderColor = System.Drawing.Color.Empty;
			this.lbCompanyName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbCompanyName.ImageAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbCompanyName.Location = new System.Drawing.Point(17, 27);
			this.lbCompanyName.Name = "lbCompanyName";
			this.lbCompanyName.Size = new System.Drawing.Size(59, 12);
			this.lbCompanyName.TabIndex = 1;
			this.lbCompanyName.Text = "公司名称:";
			this.lbCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// xcbPerBiz
			// 
			this.xcbPerBiz.BackColor = System.Drawing.Color.White;
			this.xcbPerBiz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.xcbPerBiz.EmptyTextTip = "";
			this.xcbPerBiz.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.xcbPerBiz.FormattingEnabled = true;
			this.xcbPerBiz.Location = new System.Drawing.Point(285, 0);
			this.xcbPerBiz.Name = "xcbPerBiz";
			this.xcbPerBiz.Size = new System.Drawing.Size(121, 20);
			this.xcbPerBiz.TabIndex = 0;
			// 
			// PsPrivacyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.xgbBizInfo);
			this.Controls.Add(this.xgbPhone);
			this.Controls.Add(this.xgbIdentity);
			this.Name = "PsPrivacyControl";
			this.Size = new System.Drawing.Size(420, 480);
			this.Load += new System.EventHandler(this.PsPrivacyControl_Load);
			this.xgbIdentity.ResumeLayout(false);
			this.xgbIdentity.PerformLayout();
			this.xgbPhone.ResumeLayout(false);
			this.xgbPhone.PerformLayout();
			this.xgbBizInfo.ResumeLayout(false);
			this.xgbBizInfo.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
