/*
 * Builds the page's two groups of controls and keeps their Enabled states in step with the check
 * boxes through UpdateEnabled. CheckUserInput validates the controls, and both Test and saving run
 * it first. UpdateData(false) copies NetworkSetting.Instance into the controls and
 * UpdateData(true) writes them back. The IConnectionConfigation properties read the controls at
 * the moment they are called, so the connection test and the saving of the SOCKS values see
 * exactly what is on the page. Every change to a box or check raises Modified.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using StringTable = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsNet": connect directly and/or through an HTTP proxy (Internet Explorer's, or
    /// the one given here), and the SIPC connection through a SOCKS proxy. "Test" tries the values on the page before they are saved; the page
    /// itself is the configuration handed to the connection test.
    /// </summary>
    public class SsNetworkControl : OptionsControlBase, IConnectionConfigation
    {
        private readonly IFrameworkWindow _framework;
        private readonly CheckBox chkDirect;
        private readonly CheckBox chkHttpProxy;
        private readonly RadioButton rbIeProxy;
        private readonly RadioButton rbHttpProxy;
        private readonly TextBox txtHost;
        private readonly TextBox txtPort;
        private readonly TextBox txtUser;
        private readonly TextBox txtPassword;
        private readonly CheckBox chkSocks;
        private readonly TextBox txtSocksHost;
        private readonly TextBox txtSocksPort;
        private readonly TextBox txtSocksUser;
        private readonly TextBox txtSocksPassword;
        private readonly Button btnTest;

        public SsNetworkControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gb = new GroupBox();
            gb.Text = "连接方式";
            gb.Location = new Point(10, 5);
            gb.Size = new Size(400, 229);
            chkDirect = NewCheckBox("直接连接", 20, gb);
            chkHttpProxy = NewCheckBox("使用 HTTP 代理：", 44, gb);
            // These two are the only radio buttons in the group box, so Windows Forms keeps at
            // most one of them checked.
            rbIeProxy = NewRadio("使用 IE 代理设置", 68, gb);
            rbHttpProxy = NewRadio("使用以下代理：", 92, gb);
            txtHost = NewField("服务器：", 120, false, gb);
            txtPort = NewField("端口：", 146, false, gb);
            txtUser = NewField("用户名：", 172, false, gb);
            txtPassword = NewField("密码：", 198, true, gb);
            GroupBox gbSocks = new GroupBox();
            gbSocks.Text = StringTable.NetworkSettingOption.SocksProxy;
            gbSocks.Location = new Point(10, 239);
            gbSocks.Size = new Size(400, 155);
            chkSocks = NewCheckBox("使用 SOCKS 代理：", 20, gbSocks);
            txtSocksHost = NewField("服务器：", 46, false, gbSocks);
            txtSocksPort = NewField("端口：", 72, false, gbSocks);
            txtSocksUser = NewField("用户名：", 98, false, gbSocks);
            txtSocksPassword = NewField("密码：", 124, true, gbSocks);
            // Only the port boxes are filtered; pasted text does not pass through KeyPress, so
            // CheckUserInput still parses the value.
            txtPort.KeyPress += DigitsOnly;
            txtSocksPort.KeyPress += DigitsOnly;
            btnTest = new Button();
            btnTest.Text = "测试";
            btnTest.Location = new Point(335, 399);
            btnTest.Size = new Size(75, 23);
            btnTest.Click += btnTest_Click;
            Controls.Add(gb);
            Controls.Add(gbSocks);
            Controls.Add(btnTest);
            Size = new Size(420, 429);
        }

        private static void DigitsOnly(object sender, KeyPressEventArgs e)
        {
            // Setting Handled drops the character; control characters such as Backspace still
            // pass, so the box can be edited.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        private CheckBox NewCheckBox(string text, int y, Control parent)
        {
            CheckBox chk = new CheckBox();
            chk.Text = text;
            chk.Location = new Point(15, y);
            chk.AutoSize = true;
            // Every toggle recomputes the Enabled states; loading sets Checked too, and the
            // Modified raised then is cleared at the end of UpdateData.
            chk.CheckedChanged += delegate { UpdateEnabled(); Modified = true; };
            parent.Controls.Add(chk);
            return chk;
        }

        private RadioButton NewRadio(string text, int y, Control parent)
        {
            RadioButton rb = new RadioButton();
            rb.Text = text;
            rb.Location = new Point(35, y);
            rb.AutoSize = true;
            rb.CheckedChanged += delegate { UpdateEnabled(); Modified = true; };
            parent.Controls.Add(rb);
            return rb;
        }

        private TextBox NewField(string caption, int y, bool password, Control parent)
        {
            Label lbl = new Label();
            lbl.Text = caption;
            lbl.Location = new Point(40, y + 3);
            lbl.AutoSize = true;
            TextBox tb = new TextBox();
            tb.Location = new Point(120, y);
            tb.Size = new Size(200, 21);
            tb.UseSystemPasswordChar = password;
            tb.TextChanged += delegate { Modified = true; };
            parent.Controls.Add(lbl);
            parent.Controls.Add(tb);
            return tb;
        }

        private void UpdateEnabled()
        {
            // The IE and manual choices mean something only under the HTTP proxy check, and the
            // manual fields are enabled only when both that check and the manual choice are on.
            rbIeProxy.Enabled = rbHttpProxy.Enabled = chkHttpProxy.Checked;
            bool proxy = chkHttpProxy.Checked && rbHttpProxy.Checked;
            txtHost.Enabled = txtPort.Enabled = txtUser.Enabled = txtPassword.Enabled = proxy;
            bool socks = chkSocks.Checked;
            txtSocksHost.Enabled = txtSocksPort.Enabled = txtSocksUser.Enabled = txtSocksPassword.Enabled = socks;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            if (!CheckUserInput())
            {
                return;
            }
            try
            {
                // The test window is modeless and owned by the form holding this page; its ShowMsg
                // is the callback the test reports through.
                TestConnect form = new TestConnect();
                form.Show(FindForm());
                // SOCKS wins over the other two: with direct and SOCKS both checked the test uses
                // Socks, direct with or without HTTP gives Direct, and HttpProxy is used only when
                // neither of the others is checked.
                ConnectionType type = UseSocksProxy ? ConnectionType.Socks : UseDirect ? ConnectionType.Direct : ConnectionType.HttpProxy;
                // off the UI thread: the test waits for the connection, whose events report to the
                // window through Invoke
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { ConnectionFactory.TestConnection(form.ShowMsg, this, type); });
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        public override bool CheckUserInput()
        {
            // At least one way of connecting has to be chosen; the balloon points at the direct
            // check box.
            if (!chkDirect.Checked && !chkHttpProxy.Checked && !chkSocks.Checked)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(chkDirect, StringTable.ClientCommLayerString.NotSelectConnectionTypeError);
                return false;
            }
            // Host and port are required only for the manual proxy; the IE choice needs neither.
            if (chkHttpProxy.Checked && rbHttpProxy.Checked)
            {
                if (txtHost.Text.Trim().Length == 0)
                {
                    Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtHost, "请输入代理服务器地址。");
                    return false;
                }
                // IsPort rejects an empty box, "0" and "65536" alike.
                if (!IsPort(txtPort.Text))
                {
                    Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtPort, "端口应为 1 到 65535 之间的数字。");
                    return false;
                }
            }
            if (chkSocks.Checked)
            {
                if (txtSocksHost.Text.Trim().Length == 0)
                {
                    Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtSocksHost, StringTable.NetworkSettingOption.SocksProxyHostEmpty);
                    return false;
                }
                if (!IsPort(txtSocksPort.Text))
                {
                    Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtSocksPort, StringTable.NetworkSettingOption.SocksProxyPortError);
                    return false;
                }
            }
            return true;
        }

        private static int PortOf(TextBox box)
        {
            int port;
            // Text that does not parse gives 0, because these properties can be read before the
            // page has been checked.
            return int.TryParse(box.Text, out port) ? port : 0;
        }

        private static bool IsPort(string text)
        {
            int port;
            // Accepts 1 to 65535: "8080" passes, "0" and "70000" fail.
            return int.TryParse(text, out port) && port > 0 && port <= 65535;
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                NetworkSetting ns = NetworkSetting.Instance;
                if (update)
                {
                    if (!CheckUserInput())
                    {
                        return false;
                    }
                    // The manual proxy values are written only when that choice is made; otherwise
                    // HttpProxy keeps its old server, which loading shows again in the boxes.
                    if (chkHttpProxy.Checked && rbHttpProxy.Checked)
                    {
                        ns.HttpProxy.ServerUri = txtHost.Text.Trim();
                        // int.Parse cannot fail here, because CheckUserInput has just passed
                        // IsPort for this same case.
                        ns.HttpProxy.ServerPort = int.Parse(txtPort.Text);
                        ns.HttpProxy.UserName = txtUser.Text;
                        ns.HttpProxy.Password = txtPassword.Text;
                    }
                    if (chkSocks.Checked)
                    {
                        // The SOCKS values go through the interface properties, so the host is
                        // trimmed and the port comes from the already checked text.
                        ns.SocksProxy.ServerUri = SocksProxyHost;
                        ns.SocksProxy.ServerPort = SocksProxyPort;
                        ns.SocksProxy.UserName = SocksProxyUserName;
                        ns.SocksProxy.Password = SocksProxyPassword;
                    }
                    // The four flags are always written, even when the matching proxy details were
                    // left as they were.
                    ns.UseSocksProxy = chkSocks.Checked;
                    ns.UseIeProxy = rbIeProxy.Checked;
                    ns.UseHttpProxy = chkHttpProxy.Checked;
                    ns.UseDirect = chkDirect.Checked;
                }
                else
                {
                    chkDirect.Checked = ns.UseDirect;
                    chkHttpProxy.Checked = ns.UseHttpProxy;
                    rbIeProxy.Checked = ns.UseIeProxy;
                    // Exactly one of the radio buttons ends up checked after a load.
                    rbHttpProxy.Checked = !ns.UseIeProxy;
                    txtHost.Text = ns.HttpProxy.ServerUri;
                    txtPort.Text = ns.HttpProxy.ServerPort > 0 ? ns.HttpProxy.ServerPort.ToString() : string.Empty;
                    txtUser.Text = ns.HttpProxy.UserName;
                    txtPassword.Text = ns.HttpProxy.Password;
                    chkSocks.Checked = ns.UseSocksProxy;
                    txtSocksHost.Text = ns.SocksProxy.ServerUri;
                    txtSocksPort.Text = ns.SocksProxy.ServerPort > 0 ? ns.SocksProxy.ServerPort.ToString() : string.Empty;
                    txtSocksUser.Text = ns.SocksProxy.UserName;
                    txtSocksPassword.Text = ns.SocksProxy.Password;
                    // The CheckedChanged handlers have already run for every value that changed;
                    // this call also covers a load in which no Checked value changed, since
                    // setting an unchanged value raises no event.
                    UpdateEnabled();
                }
                // Clears the Modified raised by the handlers while the controls were filled or
                // after a successful save.
                Modified = false;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return true;
        }

        #region IConnectionConfigation: the values on the page

        /// <summary>
        /// Each of these returns what the controls hold right now, not the saved setting.
        /// </summary>
        public string HttpProxyUserName { get { return txtUser.Text; } }
        public string HttpProxyPassword { get { return txtPassword.Text; } }
        public string HttpProxyHost { get { return txtHost.Text.Trim(); } }
        public int HttpProxyPort { get { return PortOf(txtPort); } }
        public bool UseHttpProxy { get { return chkHttpProxy.Checked; } }
        public bool UseIeProxy { get { return rbIeProxy.Checked; } }
        public string SocksProxyHost { get { return txtSocksHost.Text.Trim(); } }
        public int SocksProxyPort { get { return PortOf(txtSocksPort); } }
        public string SocksProxyUserName { get { return txtSocksUser.Text; } }
        public string SocksProxyPassword { get { return txtSocksPassword.Text; } }
        public bool UseSocksProxy { get { return chkSocks.Checked; } }
        public bool UseDirect { get { return chkDirect.Checked; } }

        #endregion
    }
}
