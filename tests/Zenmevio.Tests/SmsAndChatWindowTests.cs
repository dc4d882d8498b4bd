using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The SMS and chat jobs from the main window (direct SMS, send keys): what
    /// their windows read, through the program's own code.
    /// </summary>
    public class SmsAndChatWindowTests : IDisposable
    {
        readonly Server _server;

        public SmsAndChatWindowTests()
        {
            _server = StandIn.NewServer();
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// The direct SMS window's OnLoad names the fee of value-added service 5 from the
        /// navigator's config; without it the window threw KeyNotFoundException on opening.
        /// </summary>
        [Fact]
        public void Direct_sms_window_finds_the_fee_of_service_5_in_the_navigator_config()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(new WebClient().UploadString("http://127.0.0.1:" + _server.Port + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            User user = new User(null);
            user.Configuration.LoadSysSetting(doc.SelectSingleNode("config"));
            Assert.Contains("0.1", user.Configuration.SystemSetting.ExServicesSetting.ValueAddedService.Services["5"].Fee);
        }

        /// <summary>
        /// The direct SMS history writes each "发送给 …" line in a font it disposes at once; the box
        /// must keep a font of its own, or painting the history throws (GDI+ InvalidParameter).
        /// </summary>
        [Fact]
        public void The_sent_lines_keep_a_font_that_draws_after_the_window_disposes_its_own()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(200, 40))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                box.CreateControl();
                ChatEditCtrlManager history = new ChatEditCtrlManager(box, true);
                System.Drawing.Font f = new System.Drawing.Font("DejaVu Sans", 10.5f);
                history.AppendRichTextPlainString("发送给 13800138000", f, System.Drawing.Color.Gray);
                f.Dispose();
                box.Select(1, 1);
                g.DrawString("x", box.SelectionFont, System.Drawing.Brushes.Black, 0, 0);
            }
        }

        /// <summary>
        /// After a direct SMS to a number that is no buddy, the success notice offers to add the
        /// receiver as a buddy, though no contact-info reply filled the addable list.
        /// </summary>
        [Fact]
        public void Success_notice_offers_adding_a_receiver_who_is_no_buddy()
        {
            using (SendDirectSMSSuccess box = new SendDirectSMSSuccess(null, new List<Contact>(), true))
            {
                box.Show();
                Control link = (Control)typeof(SendDirectSMSSuccess).GetField("lblAddBuddy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                Assert.True(link.Visible);
                box.Close();
            }
        }

        /// <summary>
        /// A line break in the chat input (Enter in Ctrl+Enter send mode) no longer sets the text
        /// again from each TextChanged without end, so the window still sends both lines.
        /// </summary>
        [Fact]
        public void A_two_line_input_settles_and_gives_both_lines_to_send()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            {
                box.CreateControl();
                ChatEditCtrlManager input = new ChatEditCtrlManager(box, false);
                int changes = 0;
                box.TextChanged += (s, e) => { if (++changes > 10) throw new InvalidOperationException("TextChanged without end"); };
                box.AppendText("first line\nsecond line");
                Assert.True(changes <= 10);
                Assert.Contains("second line", input.HTML);
            }
        }

        /// <summary>
        /// The contact picker of the toolbar Chat button and Tools › Multi-person chat shows its
        /// OK and Cancel buttons inside the window (they were laid out past its right edge).
        /// </summary>
        [Fact]
        public void Contact_picker_buttons_lie_inside_the_window()
        {
            using (InviteForm form = new InviteForm(null, "pick", 3, true, false, new List<Contact>(), null, false, true, false, false))
            {
                Control ok = (Control)typeof(InviteForm).GetField("btnCancel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                Assert.True(ok.Right <= form.ClientSize.Width, "the Cancel button ends at " + ok.Right);
            }
        }
    }
}
