using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsNet": connect directly, through Internet Explorer's proxy, or through an
    /// HTTP proxy given here. "Test" tries the values on the page before they are saved; the page
    /// itself is the configuration handed to the connection test.
    /// </summary>
    public class SsNetworkControl : OptionsControlBase, IConnectionConfigation
    {
        private readonly IFrameworkWindow _framework;
        private readonly RadioButton rbDirect;
        private readonly RadioButton rbIeProxy;
        private readonly RadioButton rbHttpProxy;
        private readonly TextBox txtHost;
        private readonly TextBox txtPort;
        private readonly TextBox txtUser;
        private readonly TextBox txtPassword;
        private readonly Button btnTest;

        public SsNetworkControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gb = new GroupBox();
            gb.Text = "连接方式";
            gb.Location = new Point(10, 5);
            gb.Size = new Size(400, 205);
            rbDirect = NewRadio("直接连接", 20, gb);
            rbIeProxy = NewRadio("使用 IE 代理设置", 44, gb);
            rbHttpProxy = NewRadio("使用 HTTP 代理：", 68, gb);
            txtHost = NewField("服务器：", 96, false, gb);
            txtPort = NewField("端口：", 122, false, gb);
            txtUser = NewField("用户名：", 148, false, gb);
            txtPassword = NewField("密码：", 174, true, gb);
            txtPort.KeyPress += delegate(object sender, KeyPressEventArgs e)
            {
                e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            };
            btnTest = new Button();
            btnTest.Text = "测试";
            btnTest.Location = new Point(335, 215);
            btnTest.Size = new Size(75, 23);
            btnTest.Click += btnTest_Click;
            Controls.Add(gb);
            Controls.Add(btnTest);
            Size = new Size(420, 245);
        }

        private RadioButton NewRadio(string text, int y, Control parent)
        {
            RadioButton rb = new RadioButton();
            rb.Text = text;
            rb.Location = new Point(15, y);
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
            bool proxy = rbHttpProxy.Checked;
            txtHost.Enabled = txtPort.Enabled = txtUser.Enabled = txtPassword.Enabled = proxy;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            if (!CheckUserInput())
            {
                return;
            }
            try
            {
                TestConnect form = new TestConnect();
                form.Show(FindForm());
                ConnectionFactory.TestConnection(form.ShowMsg, this,
                    UseDirect ? ConnectionType.Direct : ConnectionType.HttpProxy);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        public override bool CheckUserInput()
        {
            if (!rbHttpProxy.Checked)
            {
                return true;
            }
            if (txtHost.Text.Trim().Length == 0)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtHost, "请输入代理服务器地址。");
                return false;
            }
            int port;
            if (!int.TryParse(txtPort.Text, out port) || port <= 0 || port > 65535)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtPort, "端口应为 1 到 65535 之间的数字。");
                return false;
            }
            return true;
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
                    if (rbHttpProxy.Checked)
                    {
                        ns.HttpProxy.ServerUri = txtHost.Text.Trim();
                        ns.HttpProxy.ServerPort = int.Parse(txtPort.Text);
                        ns.HttpProxy.UserName = txtUser.Text;
                        ns.HttpProxy.Password = txtPassword.Text;
                    }
                    ns.UseIeProxy = rbIeProxy.Checked;
                    ns.UseHttpProxy = !rbDirect.Checked;
                    ns.UseDirect = rbDirect.Checked;
                }
                else
                {
                    rbDirect.Checked = !ns.UseHttpProxy;
                    rbIeProxy.Checked = ns.UseHttpProxy && ns.UseIeProxy;
                    rbHttpProxy.Checked = ns.UseHttpProxy && !ns.UseIeProxy;
                    txtHost.Text = ns.HttpProxy.ServerUri;
                    txtPort.Text = ns.HttpProxy.ServerPort > 0 ? ns.HttpProxy.ServerPort.ToString() : string.Empty;
                    txtUser.Text = ns.HttpProxy.UserName;
                    txtPassword.Text = ns.HttpProxy.Password;
                    UpdateEnabled();
                }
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

        public string HttpProxyUserName { get { return txtUser.Text; } }
        public string HttpProxyPassword { get { return txtPassword.Text; } }
        public string HttpProxyHost { get { return txtHost.Text.Trim(); } }
        public int HttpProxyPort
        {
            get
            {
                int port;
                return int.TryParse(txtPort.Text, out port) ? port : 0;
            }
        }
        public bool UseHttpProxy { get { return !rbDirect.Checked; } }
        public bool UseIeProxy { get { return rbIeProxy.Checked; } }
        public string SocksProxyHost { get { return string.Empty; } }
        public int SocksProxyPort { get { return 0; } }
        public string SocksProxyUserName { get { return string.Empty; } }
        public string SocksProxyPassword { get { return string.Empty; } }
        public bool UseSocksProxy { get { return false; } }
        public bool UseDirect { get { return rbDirect.Checked; } }

        #endregion
    }
}
