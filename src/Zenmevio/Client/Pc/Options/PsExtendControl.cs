/*
 * Runs an options page for a user's extended personal settings: the weather city, showing the
 * avatar in the chat window, how direct SMS are received and confirmed, and the popup shown when
 * the phone is out of service. UpdateData(false) fills the controls from the current user's
 * UserSetting and Presence, and UpdateData(true) writes the control state back as proposed values.
 * Control event handlers set Modified as the user edits, and both UpdateData paths clear it at the
 * end. The province combo is bound to a shared area tree, and each province change rebinds the
 * city combo to that province's sub-areas. Codes that have no city level are treated as special
 * areas and are looked up in WorldAdminAreaDataProvider.SpecialArea. On Load, account status and
 * lite-user rules disable groups or override loaded values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Common.PersonalInfo;
using Zenmevio.Client;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Utils;


namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// The page stores no settings of its own; every value is read from or written to the framework
    /// window's current user at the moment of access.
    /// </summary>
    public class PsExtendControl : OptionsControlBase
    {
        #region 成员变量

        /// <summary>
        /// The only link to account data: both properties below and the safe event helper go
        /// through it.
        /// </summary>
        private readonly IFrameworkWindow _iframeworkWindow;

        /// <summary>
        /// Evaluated on every access, so it follows whichever user is current at that moment rather
        /// than the user at construction.
        /// </summary>
        private User _user
        {
            get { return _iframeworkWindow.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// Follows the same chain as _user, so a current user with a configuration must exist
        /// whenever weather, SMS or dialog settings are read or written.
        /// </summary>
        private UserSetting _userSetting
        {
            get { return _iframeworkWindow.AccountManager.CurrentUser.Configuration.UserSetting; }
        }

        /// <summary>
        /// rBCheckedChanged chooses among pcPriorityHint, onlyPcHint and reject by the checked
        /// radio button and shows the text in xLabelHint.
        /// </summary>
        private const string pcPriorityHint = "对方通过手机发送给您的直接短信，优先通过PC客户端接收，如果PC客户端不在线则通过手机接收。";
        private const string onlyPcHint = "对方通过手机发送给您的直接短信，您仅能在PC客户端在线时接收。";
        private const string bothPcAndMobile = "对方通过手机发送给您的直接短信，PC客户端和手机同时接收，如果PC客户端不在线时仅通过手机接收 。";
        private const string reject = "您将拒绝发起和接收所有的直接短信。";
        #endregion


        #region 公共方法
        /// <summary>
        /// The constructor reads _user for the capability check, so the framework window must
        /// already have a current user.
        /// </summary>
        public PsExtendControl(IFrameworkWindow frameworkWnd)
        {
            _iframeworkWindow = frameworkWnd;
            // Creates every control, so the subscriptions below must come after it. Designer
            // property sets made here raise no page handlers because none are attached yet.
            InitializeComponent();
            // The weather radios and combos get dedicated handlers, which also toggle the enabled
            // state and filter city-list rebinds.
            rbDefaultCity.CheckedChanged += new EventHandler(rbDefaultCity_CheckedChanged);
            rbCustomCity.CheckedChanged +=new EventHandler(rbCustomCity_CheckedChanged);
            this.xCombProvince.SelectedValueChanged +=new EventHandler(xCombProvince_SelectedValueChanged);
            this.xCombCity.SelectedValueChanged += new EventHandler(xCombCity_SelectedValueChanged);
            // uiData_Changed marks the page modified for the SMS, avatar and dialog controls; the
            // weather controls set Modified through their own handlers.
            HandleUiEvent();
            // Replaces the weather and avatar texts after the designer has set them.
            InitializeStringResource();
            // Without the direct-SMS capability the group is hidden and the out-of-service group
            // moves up into its place, so no gap is left in the layout.
            if (!_user.Capability.E_DirectSms)
            { //没有直接短信权能时，取消直接短信相关的界面设置，提升其位置
                this.groupBoxDirectSMS.Visible = false;
                this.gbOutServiceSetting.Location = this.groupBoxDirectSMS.Location;
            }
        }

        /// <summary>
        /// Only rbShowAvatar is hooked for the avatar pair. Both radios share a group, so switching
        /// between show and hide always changes rbShowAvatar.Checked and raises its event.
        /// </summary>
        private void HandleUiEvent()
        {
            this.rBPcPriority.CheckedChanged += new System.EventHandler(this.uiData_Changed);
            this.rBOnlyPc.CheckedChanged += new System.EventHandler(this.uiData_Changed);
            this.rBReject.CheckedChanged += new System.EventHandler(this.uiData_Changed);
            this.chkShowDirectSMSResult.CheckedChanged += new System.EventHandler(this.uiData_Changed);
            this.rbShowAvatar.CheckedChanged += new EventHandler(uiData_Changed);
            this.chkNotShowSysDialog.CheckedChanged += new EventHandler(uiData_Changed);
        }

        /// <summary>
        /// Shows the hint text that matches the selected direct-SMS mode; with no mode selected,
        /// the label keeps its current text.
        /// </summary>
        private void rBCheckedChanged(object sender, EventArgs e)
        {
            if (rBPcPriority.Checked)
            {
                xLabelHint.Text = pcPriorityHint;
            }
            else if (rBOnlyPc.Checked)
            {
                xLabelHint.Text = onlyPcHint;
            }
            else if (rBReject.Checked)
            {
                xLabelHint.Text = reject;
            }
        }

        /// <summary>
        /// The sender is ignored, so every control hooked in HandleUiEvent has the same effect.
        /// </summary>
        private void uiData_Changed(object sender, EventArgs e)
        {
            // Runs through the shared safe handler so an exception in a UI event is not raised
            // from the event.
            UiErrorHelper.HandEventSafely(_iframeworkWindow, delegate
            {
                Modified = true;
            });
               
        }
       

       
        /// <summary>
        /// Only the weather and avatar controls are relabelled here; the direct-SMS and
        /// out-of-service texts keep their designer values.
        /// </summary>
        private void InitializeStringResource()
        {
            groupBoxWeather.Text = "天气设置";
            rbDefaultCity.Text = "显示您的手机号归属城市的天气";
            rbCustomCity.Text = "固定显示以下城市的天气";
            xLabelprov.Text = "省份:";
            xLabelcity.Text = "城市:";
            xLabelAvatarShow.Text = "显示/隐藏会话窗口飞信秀";
            rbHideAvatar.Text = "隐藏";
            rbShowAvatar.Text = "显示";
        }
        #endregion
        #region UI Handler

        /// <summary>
        /// Shared by every instance and read once, when the class is first used.
        /// </summary>
        private static readonly AdministrativeAreaTree areaTree =
               WorldAdminAreaDataProvider.Instance.ChinaWeatherTree;

        /// <summary>
        /// When update is true, only the enabled state of the province and city controls follows
        /// the radio buttons. When false, the radio is first chosen from CustomWeatherSetting,
        /// where 0 means the default city.
        /// </summary>
        private void SetRadioButtonChecked(bool update)
        {
            // In update mode the radios are only read, never set, so no CheckedChanged events fire
            // from this branch.
            if (update)
            {
                if (rbDefaultCity.Checked)
                {
                    xLabelprov.Enabled = false;
                    xCombProvince.Enabled = false;
                    xLabelcity.Enabled = false;
                    xCombCity.Enabled = false;
                }
                else
                {
                    xLabelprov.Enabled = true;
                    xCombProvince.Enabled = true;
                    xLabelcity.Enabled = true;
                    xCombCity.Enabled = true;
                }
            }
            else
            {
                // Any non-zero value is treated as a custom city, not only 1.
                if (_userSetting.CustomWeatherSetting == 0)
                {
                    // Setting Checked raises CheckedChanged, and the rbDefaultCity handler then
                    // sets Modified; UpdateData(false) clears it afterwards.
                    rbDefaultCity.Checked = true;
                    xLabelprov.Enabled = false;
                    xCombProvince.Enabled = false;
                    xLabelcity.Enabled = false;
                    xCombCity.Enabled = false;
                }
                else
                {
                    rbCustomCity.Checked = true;
                    xLabelprov.Enabled = true;
                    xCombProvince.Enabled = true;
                    xLabelcity.Enabled = true;
                    xCombCity.Enabled = true;
                }
            }
        }

        /// <summary>
        /// When update is true, control state is written to the user's settings as proposed values;
        /// when false, the controls are filled from the settings. Any exception is logged and
        /// reported as false.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            // Every path through both branches either reaches the final return true or ends in the
            // catch, which returns false.
            try
            {
                if (update)
                {
                    //天气设置
                    if (rbDefaultCity.Checked)
                    {
                        // In default mode, both the weather code and the region come from the
                        // user's own personal info rather than from the combos.
                        if (_userSetting.WeatherReportSetting != _user.PersonalInfo.City.ToString())
                        {
                            // Proposed values are only written when they differ, so an unchanged
                            // default city leaves the stored weather code untouched.
                            _userSetting.WeatherReportSetting.ProposedValue = _user.PersonalInfo.City.ToString();
                        }

                        // Stores the home region string from PersonalInfo.UserRegion, matching the
                        // weather code taken from PersonalInfo.City above.
                        if (_userSetting.WeatherRegionSetting != _user.PersonalInfo.UserRegion.ToString())
                        {
                            _userSetting.WeatherRegionSetting.ProposedValue = _user.PersonalInfo.UserRegion.ToString();
                        }

                        // CustomWeatherSetting 0 means follow the phone number's home city and 1
                        // means a fixed city; SetRadioButtonChecked(false) reads it back the same
                        // way.
                        _userSetting.CustomWeatherSetting.ProposedValue = 0;
                    }
                    else
                    {
                        // The city combo's selected value is dereferenced without a null check, so
                        // Custom mode needs a city selected or the call throws and UpdateData logs
                        // and returns false.
                        if (_userSetting.WeatherReportSetting != xCombCity.SelectedValue.ToString())
                        {
                            // For an ordinary province, this value is the city key from the
                            // sub-area list bound in xCombProvince_SelectedValueChanged.
                            _userSetting.WeatherReportSetting.ProposedValue = xCombCity.SelectedValue.ToString();
                        }

                        // A special area has no city level, so the region is stored with only its
                        // own code in the first slot and empty province and city codes.
                        if (xCombProvince.SelectedValue != null && IsSpecialArea(xCombProvince.SelectedValue.ToString()))
                        {
                            //特殊地区时，没有市级区域，因此number与province保存的一样
                            _userSetting.WeatherRegionSetting.ProposedValue =
                                new UserRegionInfo(xCombProvince.SelectedValue.ToString(), "",
                                                   "").ToString();
                        }
                        else
                        {
                            // An ordinary selection is stored as three levels: "CN", the province
                            // key and the city key. For example, province "bj" with city key K
                            // gives UserRegionInfo("CN", "bj", K).
                            _userSetting.WeatherRegionSetting.ProposedValue =
                                new UserRegionInfo("CN",
                                                   xCombProvince.SelectedValue.ToString(), xCombCity.SelectedValue.ToString()).ToString();
                        }

                        _userSetting.CustomWeatherSetting.ProposedValue = 1;
                    }

                    //直接短信接收设置
                    if (rBPcPriority.Checked)
                    {
                        // If none of the three radios is checked, DirectSMSRecSetting keeps its
                        // stored value.
                        _userSetting.DirectSMSRecSetting.ProposedValue = (int)RecDirectSmsMode.PcFirstNoToMobile;
                    }
                    else if (rBOnlyPc.Checked)
                    {
                        _userSetting.DirectSMSRecSetting.ProposedValue = (int)RecDirectSmsMode.PcOnlyNoToMobile;
                    }
                    else if (rBReject.Checked)
                    {
                        _userSetting.DirectSMSRecSetting.ProposedValue = (int)RecDirectSmsMode.Reject;
                    }

                    // ShowMsgWhenTelStop is assigned directly from the checkbox, unlike the other
                    // settings here, which are set through ProposedValue.
                    _userSetting.ShowMsgWhenTelStop = chkNotShowSysDialog.Checked;

                    //直接短信提示设置
                    _userSetting.DirectSMSResult.ProposedValue = !chkShowDirectSMSResult.Checked;

                    // Only rbShowAvatar is read. A hidden avatar is stored as false because the
                    // two radios share a group.
                    _user.Presence.Show.ProposedValue = rbShowAvatar.Checked;

                }
                else
                {
                    // The radio state must be restored before the combos are bound, because the
                    // custom-city branch below reads rbCustomCity.Checked.
                    SetRadioButtonChecked(false);
                    // Binding the province list raises SelectedValueChanged, which fills the city
                    // list before the stored province and city are applied.
                    InitializeComboBox();
                    // The default-city case needs no combo restore; the combos stay on the "bj"
                    // selection made by InitializeComboBox and remain disabled.
                    if (rbCustomCity.Checked)
                    {
                        // An empty region setting means only the weather code is stored, so the
                        // province and city are worked out from that code instead.
                        if (String.IsNullOrEmpty(_userSetting.WeatherRegionSetting))
                        {
                            CodeTraslator codeLib = new CodeTraslator(WorldAdminAreaDataProvider.Instance
                                                                          .ChinaWeatherTree);
                            // Special areas cannot be split into province and city, so the same
                            // code is selected in both combos.
                            if (!IsSpecialArea(_userSetting.WeatherReportSetting))
                            {
                                // BelongToProvince and ToCity give names that are assigned to
                                // Text. Setting the province text first raises
                                // SelectedValueChanged, which rebinds the city list, so the city
                                // name can then be matched.
                                string pro = codeLib.BelongToProvince(_userSetting.WeatherReportSetting);
                                string city = codeLib.ToCity(_userSetting.WeatherReportSetting);
                                xCombProvince.Text = pro;
                                xCombCity.Text = city;
                            }
                            else
                            {//特殊地区，直接展示
                                // An empty weather code leaves both combos on their current
                                // selection.
                                if (!String.IsNullOrEmpty(_userSetting.WeatherReportSetting))
                                {
                                    xCombProvince.SelectedValue = _userSetting.WeatherReportSetting;
                                    xCombCity.SelectedValue = _userSetting.WeatherReportSetting;
                                }
                            }

                        }
                        else
                        {
                            // This branch uses the cached areaTree; the empty-region branch above
                            // reads ChinaWeatherTree from the provider again.
                            CodeTraslator codeLib = new CodeTraslator(areaTree);
                            if (!String.IsNullOrEmpty(_userSetting.WeatherRegionSetting))
                            {
                                UserRegionInfo userRegionInfo =
                                    new UserRegionInfo(_userSetting.WeatherRegionSetting);
                                // A stored special-area region keeps its own code in the
                                // nationality slot, as written by the save path above. Here it is
                                // moved into the province and city slots and the nationality slot
                                // takes the parent key, so CodeToWeatherRegionInfo gets the usual
                                // three-level shape.
                                if (IsSpecialArea(userRegionInfo.UserNationalityCode))
                                {
                                    // A region saved as (code X, "", "") with X listed under group
                                    // key P becomes (P, X, X) before it is translated.
                                    string numberCode = userRegionInfo.UserNationalityCode;
                                    userRegionInfo.UserNationalityCode =
                                        GetSpeciaAreaParent(userRegionInfo.UserNationalityCode);
                                    userRegionInfo.ProvinceCode = numberCode;
                                    userRegionInfo.CityCode = numberCode;
                                }
                                // CodeToWeatherRegionInfo fills in the Province and City display
                                // names that are read on the next two lines.
                                codeLib.CodeToWeatherRegionInfo(userRegionInfo);
                                xCombProvince.Text = userRegionInfo.Province;
                                xCombCity.Text = userRegionInfo.City;
                            }
                            else
                            {
                                // A custom setting with no region left falls back to the same
                                // default province that InitializeComboBox selects.
                                xCombProvince.SelectedValue = "bj";
                            }
                        }

                    }

                    // Both radios are set explicitly so the pair matches the stored flag even if
                    // neither was checked before.
                    if (_user.Presence.Show)
                    {
                        rbShowAvatar.Checked = true;
                        rbHideAvatar.Checked = false;
                    }
                    else
                    {
                        rbShowAvatar.Checked = false;
                        rbHideAvatar.Checked = true;
                    }

                    // A stored mode matching none of the three leaves every direct-SMS radio as it
                    // was.
                    if (_userSetting.DirectSMSRecSetting == (int)RecDirectSmsMode.PcFirstNoToMobile)
                    {
                        rBPcPriority.Checked = true;
                    }
                    else if (_userSetting.DirectSMSRecSetting == (int)RecDirectSmsMode.PcOnlyNoToMobile)
                    {
                        rBOnlyPc.Checked = true;
                    }
                    else if (_userSetting.DirectSMSRecSetting ==
                            (int)RecDirectSmsMode.Reject)
                    {
                        rBReject.Checked = true;
                    }

                    // This checkbox shows the stored flag unchanged, whereas the direct-SMS result
                    // checkbox below shows it inverted.
                    this.chkNotShowSysDialog.Checked = _userSetting.ShowMsgWhenTelStop;
                    // The checkbox reads "do not pop up", so it shows the inverse of the stored
                    // DirectSMSResult flag; the save path inverts it back.
                    chkShowDirectSMSResult.Checked = !_userSetting.DirectSMSResult;
                    
                }

                // Both the save and the load path clear Modified, so handlers fired by the
                // programmatic checks above do not leave the page marked dirty.
                Modified = false;
                // Reaching this point means every step of the chosen direction ran without an
                // exception.
                return true;
            }
            catch (Exception e)
            {
                // Any proposed values or control changes made before the failure stay in place;
                // the caller only sees false.
                ClientLogger.WriteException(e);
                return false;
            }
        }


        /// <summary>
        /// Only the enable state is toggled here; the default-city handler below marks the page
        /// modified, and it also runs when this radio changes.
        /// </summary>
        private void rbCustomCity_CheckedChanged(object sender, EventArgs e)
        {
            // With two radios in one group, this handler and rbDefaultCity_CheckedChanged both run
            // on every switch between them.
            SetRadioButtonChecked(true);
        }

        /// <summary>
        /// The handler fires when rbDefaultCity is checked and again when it is unchecked, so any
        /// switch between the two weather modes marks the page modified.
        /// </summary>
        private void rbDefaultCity_CheckedChanged(object sender, EventArgs e)
        {
            SetRadioButtonChecked(true);
            this.Modified = true;
        }

        //绑定初始化省份下拉列表数据
        private void InitializeComboBox()
        {
            // A new BindingSource is created on each call; Dispose releases whichever one is bound
            // at that time.
            BindingSource bs = new BindingSource();
            bs.DataSource = areaTree.Values;
            xCombProvince.DataSource = bs;
            // Items show the area Name, and SelectedValue returns the area Key, which is the code
            // stored in the settings.
            xCombProvince.DisplayMember = "Name";
            xCombProvince.ValueMember = "Key";
            // Selecting by key raises SelectedValueChanged, so the city list for "bj" is bound
            // before UpdateData sets any stored values.
            xCombProvince.SelectedValue = "bj";//默认设置为北京市
        }
        /// <summary>
        /// 判断是否为特殊地区
        /// </summary>
        /// <param name="areaCode">地区编号，china weather 编码</param>
        /// <returns></returns>
        public static bool IsSpecialArea(string areaCode)
        {
            // Searches every group's XML nodes and compares their Code attribute with areaCode.
            // The cost grows with the total number of special-area nodes, and the result is false
            // when nothing matches.
            foreach (KeyValuePair<string, List<System.Xml.XmlNode>> pair in WorldAdminAreaDataProvider.SpecialArea)
            {
                foreach (System.Xml.XmlNode node in pair.Value)
                {
                    if (node.Attributes["Code"].Value == areaCode)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取特殊地区的上级节点编码
        /// </summary>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        public static string GetSpeciaAreaParent(string areaCode)
        {
            // Uses the same search as IsSpecialArea but returns the key of the group containing
            // the first matching node. A code that matches nothing returns String.Empty.
            foreach (KeyValuePair<string, List<System.Xml.XmlNode>> pair in WorldAdminAreaDataProvider.SpecialArea)
            {
                foreach (System.Xml.XmlNode node in pair.Value)
                {
                    if (node.Attributes["Code"].Value == areaCode)
                        return pair.Key;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Runs both when the user picks a province and when code sets SelectedValue or Text on the
        /// province combo.
        /// </summary>
        private void xCombProvince_SelectedValueChanged(object sender, EventArgs e)
        {
            // Provinces with no sub-area entry leave the city list as it was instead of throwing
            // on the dictionary lookup.
            if (!areaTree.SubArea.ContainsKey(xCombProvince.SelectedValue.ToString()))
            {
                return;
            }
           
            // The city combo is rebound to the selected province's sub-areas, showing Name and
            // returning Key, the same shape as the province combo.
            BindingSource bs = new BindingSource();
            bs.DataSource = areaTree.SubArea[xCombProvince.SelectedValue.ToString()].Values;
            xCombCity.DataSource = bs;
            xCombCity.DisplayMember = "Name";
            xCombCity.ValueMember = "Key";
        }

        /// <summary>
        /// Unlike the province handler, this one is the path that marks a city choice made by the
        /// user as a modification.
        /// </summary>
        private void xCombCity_SelectedValueChanged(object sender, EventArgs e)
        {
            // Changes made while the default city is selected, or while the city list is being
            // rebound with no value, do not count as user edits.
            if (rbDefaultCity.Checked || xCombCity.SelectedValue == null)
            {
                return;
            }
            this.Modified = true;
        }

       
        #endregion

        /// <summary>
        /// Shows a balloon on the default-city radio explaining that the city is determined from
        /// the user's phone number.
        /// </summary>
        private void rbDefaultCity_MouseHover(object sender, EventArgs e)
        {
            BalloonHelper.ShowBallon(this.rbDefaultCity, "通过您的手机号确定您所在的城市", 1500);
        }

        /// <summary>
        /// Runs when the control first loads. The assignments here are not cleared by UpdateData,
        /// so a lite user whose controls change here starts with Modified set.
        /// </summary>
        private void PsExtendControl_Load(object sender, EventArgs e)
        {
            // Lite, teleservice and stopped-service accounts cannot change the out-of-service
            // setting, and the direct-SMS group follows that enabled state.
            if (_user.IsLiteUser || _user.CarrierStatus == CarrierStatus.Teleservice || _user.Status == UserAccountStatus.StopService)
            {
                // The group is disabled, but its checkbox keeps the value loaded from
                // ShowMsgWhenTelStop.
                this.gbOutServiceSetting.Enabled = false;
            }
            // Direct SMS follows the same disabled rule as the out-of-service group, even when the
            // direct-SMS group is already hidden for lack of capability.
            this.groupBoxDirectSMS.Enabled = this.gbOutServiceSetting.Enabled;
            // Lite users are forced to a fixed city and PC-priority SMS. This runs on Load, after
            // any earlier UpdateData(false), and it overrides the loaded values.
            if (_user.IsLiteUser)
            {
                // Each of these assignments raises its change handlers when it alters a control.
                // For example, checking rbCustomCity runs rbDefaultCity_CheckedChanged, which sets
                // Modified.
                this.chkNotShowSysDialog.Checked = false;
                this.rbDefaultCity.Enabled = false;
                this.rbCustomCity.Checked = true;
                this.chkShowDirectSMSResult.Checked = true;
                this.rBPcPriority.Checked = true;
            }
        }
        /// <summary>
        /// The handler is unhooked and the binding source released whether or not disposing is
        /// true; only the designer components depend on the flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The province binding source is disposed and detached before the base dispose, so the
            // shared area tree values are no longer bound to this control.
            this.xCombProvince.SelectedValueChanged -= new EventHandler(xCombProvince_SelectedValueChanged);
            if (xCombProvince.DataSource is BindingSource)
            {
                BindingSource source = xCombProvince.DataSource as BindingSource;
                source.Dispose();
                xCombProvince.DataSource = null;
            }
            // The components container is created by the designer code and may stay null when no
            // components were added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Code
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created controls. groupBoxWeather holds the two city radios and the province
        /// and city combos.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBoxWeather;
        private RadioButton rbCustomCity;
        private RadioButton rbDefaultCity;
        private XLabel xLabelprov;
        private XComboBox xCombCity;
        private XLabel xLabelcity;
        private XComboBox xCombProvince;
        /// <summary>
        /// groupBoxDirectSMS holds the three receive-mode radios, their explanation labels, the
        /// hint label and the result checkbox.
        /// </summary>
        private GroupBox groupBoxDirectSMS;
        private RadioButton rBOnlyPc;
        private RadioButton rBPcPriority;
        private RadioButton rBReject;
        private CheckBox chkShowDirectSMSResult;
        private XLabel xLabel1;
        /// <summary>
        /// Starts with the reject hint text in the designer, and rBCheckedChanged replaces it to
        /// match the selected mode.
        /// </summary>
        private XLabel xLabelHint;
        private GroupBox groupBoxAvatarShow;
        private XLabel xLabelAvatarShow;
        private RadioButton rbHideAvatar;
        private RadioButton rbShowAvatar;
        /// <summary>
        /// gbOutServiceSetting holds only lbWhenStop and chkNotShowSysDialog, and
        /// PsExtendControl_Load disables it for restricted accounts.
        /// </summary>
        private GroupBox gbOutServiceSetting;
        private XLabel lbWhenStop;
        private CheckBox chkNotShowSysDialog;
        /// <summary>
        /// These labels show fixed descriptions under their radios; no code in this class changes
        /// their text.
        /// </summary>
        private XLabel rBOnlyPcMemo;
        private XLabel PcPriorityMemo;

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxWeather = new System.Windows.Forms.GroupBox();
            this.xCombCity = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.xLabelcity = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xCombProvince = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.xLabelprov = new Zenmevio.Client.Pc.Controls.XLabel();
            this.rbCustomCity = new System.Windows.Forms.RadioButton();
            this.rbDefaultCity = new System.Windows.Forms.RadioButton();
            this.groupBoxAvatarShow = new System.Windows.Forms.GroupBox();
            this.rbHideAvatar = new System.Windows.Forms.RadioButton();
            this.rbShowAvatar = new System.Windows.Forms.RadioButton();
            this.xLabelAvatarShow = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBoxDirectSMS = new System.Windows.Forms.GroupBox();
            this.rBOnlyPcMemo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.PcPriorityMemo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.chkShowDirectSMSResult = new System.Windows.Forms.CheckBox();
            this.xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabelHint = new Zenmevio.Client.Pc.Controls.XLabel();
            this.rBReject = new System.Windows.Forms.RadioButton();
            this.rBOnlyPc = new System.Windows.Forms.RadioButton();
            this.rBPcPriority = new System.Windows.Forms.RadioButton();
            this.gbOutServiceSetting = new System.Windows.Forms.GroupBox();
            this.chkNotShowSysDialog = new System.Windows.Forms.CheckBox();
            this.lbWhenStop = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBoxWeather.SuspendLayout();
            this.groupBoxAvatarShow.SuspendLayout();
            this.groupBoxDirectSMS.SuspendLayout();
            this.gbOutServiceSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWeather
            // 
            this.groupBoxWeather.Controls.Add(this.xCombCity);
            this.groupBoxWeather.Controls.Add(this.xLabelcity);
            this.groupBoxWeather.Controls.Add(this.xCombProvince);
            this.groupBoxWeather.Controls.Add(this.xLabelprov);
            this.groupBoxWeather.Controls.Add(this.rbCustomCity);
            this.groupBoxWeather.Controls.Add(this.rbDefaultCity);
            this.groupBoxWeather.Location = new System.Drawing.Point(3, 3);
            this.groupBoxWeather.Name = "groupBoxWeather";
            this.groupBoxWeather.Size = new System.Drawing.Size(414, 92);
            this.groupBoxWeather.TabIndex = 0;
            this.groupBoxWeather.TabStop = false;
            this.groupBoxWeather.Text = "天气设置";
            // 
            // xCombCity
            // 
            this.xCombCity.BackColor = System.Drawing.Color.White;
            this.xCombCity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xCombCity.EmptyTextTip = "";
            this.xCombCity.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xCombCity.FormattingEnabled = true;
            this.xCombCity.Location = new System.Drawing.Point(263, 64);
            this.xCombCity.Name = "xCombCity";
            this.xCombCity.Size = new System.Drawing.Size(107, 20);
            this.xCombCity.TabIndex = 5;
            // 
            // xLabelcity
            // 
            this.xLabelcity.AutoSize = true;
            this.xLabelcity.BorderColor = System.Drawing.Color.Empty;
            this.xLabelcity.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelcity.Location = new System.Drawing.Point(218, 67);
            this.xLabelcity.Name = "xLabelcity";
            this.xLabelcity.Size = new System.Drawing.Size(35, 12);
            this.xLabelcity.TabIndex = 4;
            this.xLabelcity.Text = "城市:";
            this.xLabelcity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xCombProvince
            // 
            this.xCombProvince.BackColor = System.Drawing.Color.White;
            this.xCombProvince.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xCombProvince.EmptyTextTip = "";
            this.xCombProvince.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xCombProvince.FormattingEnabled = true;
            this.xCombProvince.Location = new System.Drawing.Point(89, 64);
            this.xCombProvince.Name = "xCombProvince";
            this.xCombProvince.Size = new System.Drawing.Size(122, 20);
            this.xCombProvince.TabIndex = 3;
            // 
            // xLabelprov
            // 
            this.xLabelprov.AutoSize = true;
            this.xLabelprov.BorderColor = System.Drawing.Color.Empty;
            this.xLabelprov.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelprov.Location = new System.Drawing.Point(46, 67);
            this.xLabelprov.Name = "xLabelprov";
            this.xLabelprov.Size = new System.Drawing.Size(35, 12);
            this.xLabelprov.TabIndex = 2;
            this.xLabelprov.Text = "省份:";
            this.xLabelprov.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbCustomCity
            // 
            this.rbCustomCity.AutoSize = true;
            this.rbCustomCity.Location = new System.Drawing.Point(26, 36);
            this.rbCustomCity.Name = "rbCustomCity";
            this.rbCustomCity.Size = new System.Drawing.Size(155, 16);
            this.rbCustomCity.TabIndex = 1;
            this.rbCustomCity.TabStop = true;
            this.rbCustomCity.Text = "固定显示以下城市的天气";
            this.rbCustomCity.UseVisualStyleBackColor = true;
            // 
            // rbDefaultCity
            // 
            this.rbDefaultCity.AutoSize = true;
            this.rbDefaultCity.Location = new System.Drawing.Point(26, 18);
            this.rbDefaultCity.Name = "rbDefaultCity";
            this.rbDefaultCity.Size = new System.Drawing.Size(191, 16);
            this.rbDefaultCity.TabIndex = 0;
            this.rbDefaultCity.TabStop = true;
            this.rbDefaultCity.Text = "显示您的手机号归属城市的天气";
            this.rbDefaultCity.UseVisualStyleBackColor = true;
            this.rbDefaultCity.MouseHover += new System.EventHandler(this.rbDefaultCity_MouseHover);
            // 
            // groupBoxAvatarShow
            // 
            this.groupBoxAvatarShow.Controls.Add(this.rbHideAvatar);
            this.groupBoxAvatarShow.Controls.Add(this.rbShowAvatar);
            this.groupBoxAvatarShow.Controls.Add(this.xLabelAvatarShow);
            this.groupBoxAvatarShow.Location = new System.Drawing.Point(3, 99);
            this.groupBoxAvatarShow.Name = "groupBoxAvatarShow";
            this.groupBoxAvatarShow.Size = new System.Drawing.Size(414, 59);
            this.groupBoxAvatarShow.TabIndex = 1;
            this.groupBoxAvatarShow.TabStop = false;
            this.groupBoxAvatarShow.Text = "飞信秀设置";
            // 
            // rbHideAvatar
            // 
            this.rbHideAvatar.AutoSize = true;
            this.rbHideAvatar.Location = new System.Drawing.Point(89, 37);
            this.rbHideAvatar.Name = "rbHideAvatar";
            this.rbHideAvatar.Size = new System.Drawing.Size(47, 16);
            this.rbHideAvatar.TabIndex = 5;
            this.rbHideAvatar.TabStop = true;
            this.rbHideAvatar.Text = "隐藏";
            this.rbHideAvatar.UseVisualStyleBackColor = true;
            // 
            // rbShowAvatar
            // 
            this.rbShowAvatar.AutoSize = true;
            this.rbShowAvatar.Location = new System.Drawing.Point(26, 37);
            this.rbShowAvatar.Name = "rbShowAvatar";
            this.rbShowAvatar.Size = new System.Drawing.Size(47, 16);
            this.rbShowAvatar.TabIndex = 4;
            this.rbShowAvatar.TabStop = true;
            this.rbShowAvatar.Text = "显示";
            this.rbShowAvatar.UseVisualStyleBackColor = true;
            // 
            // xLabelAvatarShow
            // 
            this.xLabelAvatarShow.AutoSize = true;
            this.xLabelAvatarShow.BorderColor = System.Drawing.Color.Empty;
            this.xLabelAvatarShow.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelAvatarShow.Location = new System.Drawing.Point(26, 17);
            this.xLabelAvatarShow.Name = "xLabelAvatarShow";
            this.xLabelAvatarShow.Size = new System.Drawing.Size(143, 12);
            this.xLabelAvatarShow.TabIndex = 3;
            this.xLabelAvatarShow.Text = "显示/隐藏会话窗口飞信秀";
            this.xLabelAvatarShow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxDirectSMS
            // 
            this.groupBoxDirectSMS.Controls.Add(this.rBOnlyPcMemo);
            this.groupBoxDirectSMS.Controls.Add(this.PcPriorityMemo);
            this.groupBoxDirectSMS.Controls.Add(this.chkShowDirectSMSResult);
            this.groupBoxDirectSMS.Controls.Add(this.xLabel1);
            this.groupBoxDirectSMS.Controls.Add(this.xLabelHint);
            this.groupBoxDirectSMS.Controls.Add(this.rBReject);
            this.groupBoxDirectSMS.Controls.Add(this.rBOnlyPc);
            this.groupBoxDirectSMS.Controls.Add(this.rBPcPriority);
            this.groupBoxDirectSMS.Location = new System.Drawing.Point(3, 162);
            this.groupBoxDirectSMS.Name = "groupBoxDirectSMS";
            this.groupBoxDirectSMS.Size = new System.Drawing.Size(414, 202);
            this.groupBoxDirectSMS.TabIndex = 1;
            this.groupBoxDirectSMS.TabStop = false;
            this.groupBoxDirectSMS.Text = "直接短信设置";
            // 
            // rBOnlyPcMemo
            // 
            this.rBOnlyPcMemo.BorderColor = System.Drawing.Color.Empty;
            this.rBOnlyPcMemo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.rBOnlyPcMemo.Location = new System.Drawing.Point(41, 82);
            this.rBOnlyPcMemo.Name = "rBOnlyPcMemo";
            this.rBOnlyPcMemo.Size = new System.Drawing.Size(367, 17);
            this.rBOnlyPcMemo.TabIndex = 8;
            this.rBOnlyPcMemo.Text = "对方手机发送给您的直接短信，您仅能在PC客户端在线时接收。";
            this.rBOnlyPcMemo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PcPriorityMemo
            // 
            this.PcPriorityMemo.BorderColor = System.Drawing.Color.Empty;
            this.PcPriorityMemo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.PcPriorityMemo.Location = new System.Drawing.Point(41, 33);
            this.PcPriorityMemo.Name = "PcPriorityMemo";
            this.PcPriorityMemo.Size = new System.Drawing.Size(311, 26);
            this.PcPriorityMemo.TabIndex = 7;
            this.PcPriorityMemo.Text = "对方手机发送给您的直接短信，默认优先通过PC客户端接收。若PC客户端不在线，则通过手机接" +
    "收。";
            this.PcPriorityMemo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkShowDirectSMSResult
            // 
            this.chkShowDirectSMSResult.AutoSize = true;
            this.chkShowDirectSMSResult.Location = new System.Drawing.Point(43, 174);
            this.chkShowDirectSMSResult.Name = "chkShowDirectSMSResult";
            this.chkShowDirectSMSResult.Size = new System.Drawing.Size(108, 16);
            this.chkShowDirectSMSResult.TabIndex = 6;
            this.chkShowDirectSMSResult.Text = "不弹出提示窗口";
            this.chkShowDirectSMSResult.UseVisualStyleBackColor = true;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(43, 159);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(113, 12);
            this.xLabel1.TabIndex = 5;
            this.xLabel1.Text = "当发送直接短信后：";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xLabelHint
            // 
            this.xLabelHint.BorderColor = System.Drawing.Color.Empty;
            this.xLabelHint.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelHint.Location = new System.Drawing.Point(41, 120);
            this.xLabelHint.Name = "xLabelHint";
            this.xLabelHint.Size = new System.Drawing.Size(311, 19);
            this.xLabelHint.TabIndex = 4;
            this.xLabelHint.Text = "您将拒绝发起和接收所有的直接短信。";
            this.xLabelHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rBReject
            // 
            this.rBReject.AutoSize = true;
            this.rBReject.Location = new System.Drawing.Point(26, 104);
            this.rBReject.Name = "rBReject";
            this.rBReject.Size = new System.Drawing.Size(71, 16);
            this.rBReject.TabIndex = 3;
            this.rBReject.TabStop = true;
            this.rBReject.Text = "拒绝接收";
            this.rBReject.UseVisualStyleBackColor = true;
            // 
            // rBOnlyPc
            // 
            this.rBOnlyPc.AutoSize = true;
            this.rBOnlyPc.Location = new System.Drawing.Point(26, 65);
            this.rBOnlyPc.Name = "rBOnlyPc";
            this.rBOnlyPc.Size = new System.Drawing.Size(131, 16);
            this.rBOnlyPc.TabIndex = 1;
            this.rBOnlyPc.TabStop = true;
            this.rBOnlyPc.Text = "只通过PC客户端接收";
            this.rBOnlyPc.UseVisualStyleBackColor = true;
            // 
            // rBPcPriority
            // 
            this.rBPcPriority.AutoSize = true;
            this.rBPcPriority.Location = new System.Drawing.Point(26, 16);
            this.rBPcPriority.Name = "rBPcPriority";
            this.rBPcPriority.Size = new System.Drawing.Size(143, 16);
            this.rBPcPriority.TabIndex = 0;
            this.rBPcPriority.TabStop = true;
            this.rBPcPriority.Text = "优先通过PC客户端接收";
            this.rBPcPriority.UseVisualStyleBackColor = true;
            // 
            // gbOutServiceSetting
            // 
            this.gbOutServiceSetting.Controls.Add(this.chkNotShowSysDialog);
            this.gbOutServiceSetting.Controls.Add(this.lbWhenStop);
            this.gbOutServiceSetting.Location = new System.Drawing.Point(3, 368);
            this.gbOutServiceSetting.Name = "gbOutServiceSetting";
            this.gbOutServiceSetting.Size = new System.Drawing.Size(414, 69);
            this.gbOutServiceSetting.TabIndex = 2;
            this.gbOutServiceSetting.TabStop = false;
            this.gbOutServiceSetting.Text = "停机设置";
            // 
            // chkNotShowSysDialog
            // 
            this.chkNotShowSysDialog.AutoSize = true;
            this.chkNotShowSysDialog.Location = new System.Drawing.Point(43, 38);
            this.chkNotShowSysDialog.Name = "chkNotShowSysDialog";
            this.chkNotShowSysDialog.Size = new System.Drawing.Size(132, 16);
            this.chkNotShowSysDialog.TabIndex = 7;
            this.chkNotShowSysDialog.Text = "不弹出系统提示窗口";
            this.chkNotShowSysDialog.UseVisualStyleBackColor = true;
            // 
            // lbWhenStop
            // 
            this.lbWhenStop.AutoSize = true;
            this.lbWhenStop.BorderColor = System.Drawing.Color.Empty;
            this.lbWhenStop.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbWhenStop.Location = new System.Drawing.Point(43, 17);
            this.lbWhenStop.Name = "lbWhenStop";
            this.lbWhenStop.Size = new System.Drawing.Size(89, 12);
            this.lbWhenStop.TabIndex = 7;
            this.lbWhenStop.Text = "当手机停机后：";
            this.lbWhenStop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PsExtendControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOutServiceSetting);
            this.Controls.Add(this.groupBoxDirectSMS);
            this.Controls.Add(this.groupBoxAvatarShow);
            this.Controls.Add(this.groupBoxWeather);
            this.Name = "PsExtendControl";
            this.Size = new System.Drawing.Size(424, 529);
            this.Load += new System.EventHandler(this.PsExtendControl_Load);
            this.groupBoxWeather.ResumeLayout(false);
            this.groupBoxWeather.PerformLayout();
            this.groupBoxAvatarShow.ResumeLayout(false);
            this.groupBoxAvatarShow.PerformLayout();
            this.groupBoxDirectSMS.ResumeLayout(false);
            this.groupBoxDirectSMS.PerformLayout();
            this.gbOutServiceSetting.ResumeLayout(false);
            this.gbOutServiceSetting.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        

        #endregion
    }
}
