/*
 * Checks the plain rules behind several desktop client features without showing any window. It
 * covers when idle time makes the user away and when a window counts as full screen. It also
 * covers how a pressed key combination becomes the stored hot-key value, what the third
 * schedule-SMS wizard step hands back, and which script functions the message-history page must
 * define. Each test calls a static helper or a control directly and asserts on what it returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Xunit;
using Zenmevio.Client.Pc.MessageHistory2;
using Zenmevio.Client.Pc.Options;
using Zenmevio.Client.Pc.ScheduleSmsUI;
using Zenmevio.Client.Pc.Sensor;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Common;

namespace Zenmevio.Tests
{
    public class PresenceSensorRuleTests
    {
        [Fact]
        public void Idle_user_turns_away_after_the_set_minutes_only_when_asked()
        {
            // The threshold is inclusive: exactly 5 idle minutes with the option on gives Away and
            // 4.9 minutes does not. With the option off, even 3 hours returns
            // PRESENCESTATUS_OFFLINE.
            Assert.Equal(MainPresence.Away, MouseKeyboardSensor.PresenceForIdle(TimeSpan.FromMinutes(5), true, 5));
            Assert.Equal(MainPresence.PRESENCESTATUS_OFFLINE, MouseKeyboardSensor.PresenceForIdle(TimeSpan.FromMinutes(4.9), true, 5));
            Assert.Equal(MainPresence.PRESENCESTATUS_OFFLINE, MouseKeyboardSensor.PresenceForIdle(TimeSpan.FromHours(3), false, 5));
        }

        [Fact]
        public void Full_screen_means_the_window_covers_the_whole_screen()
        {
            Rectangle screen = new Rectangle(0, 0, 1920, 1080);
            // A window that overhangs every edge, here by 8 pixels on each side, still counts as
            // full screen, while one 40 pixels short at the bottom does not.
            Assert.True(FullScreenSensor.CoversScreen(new Rectangle(-8, -8, 1936, 1096), screen));
            Assert.False(FullScreenSensor.CoversScreen(new Rectangle(0, 0, 1920, 1040), screen));
        }
    }

    public class HotKeyOptionTests
    {
        [Fact]
        public void A_pressed_combination_is_stored_as_the_hot_key_value_main_form_registers()
        {
            // Ctrl+Alt+Z packs into one value whose modifier bits read back as 0x3 and whose key
            // code is Z, so HotKey can rebuild both and print them in order.
            uint value = SsHotKeyControl.ToHotKeyValue(Keys.Control | Keys.Alt | Keys.Z);
            HotKey key = new HotKey(value);
            Assert.Equal(Keys.Z, key.KeyCode);
            Assert.Equal(0x3u, key.Modifiers);
            Assert.Equal("Ctrl+Alt+Z", key.ToString());
        }

        [Fact]
        public void A_key_without_ctrl_or_alt_or_a_modifier_alone_is_not_a_hot_key()
        {
            // Zero marks a rejected combination: Shift alone is not enough, a bare function key
            // has no modifier, and a modifier key pressed by itself has no main key.
            Assert.Equal(0u, SsHotKeyControl.ToHotKeyValue(Keys.Shift | Keys.A));
            Assert.Equal(0u, SsHotKeyControl.ToHotKeyValue(Keys.F5));
            Assert.Equal(0u, SsHotKeyControl.ToHotKeyValue(Keys.Control | Keys.ControlKey));
        }
    }

    public class ScheduleSmsWizardTests
    {
        [Fact]
        public void The_send_step_keeps_the_choice_of_what_follows_the_send()
        {
            // The step is built without a parent wizard, and the values passed to UpdateControl
            // must come back unchanged through the ref arguments of GetData.
            Step3 step = new Step3(null);
            List<Contact> receivers = new List<Contact>();
            string content = "hi";
            DateTime time = new DateTime(2030, 1, 2, 10, 45, 0);
            int afterSend = 0;
            step.UpdateControl(receivers, content, time, 2);
            Assert.True(step.GetData(ref receivers, ref content, ref time, ref afterSend));
            Assert.Equal(2, afterSend);
            Assert.Equal(3, step.StepNum);
        }
    }

    public class HistoryViewTests
    {
        [Fact]
        public void The_history_page_defines_every_script_function_the_program_invokes()
        {
            // The page is searched as plain text, so each expected function must appear with its
            // name followed directly by an opening parenthesis.
            string page = new HtmlComm().GetHtmlDocument();
            Assert.Contains("<div id='manegeWrap'>", page);
            foreach (string name in new[] { "AddItemMessage", "DoDelete", "DoCopy", "DoSearch", "MultSelect" })
            {
                Assert.Contains("function " + name + "(", page);
            }
            // The check requires AddItemMessage to be declared within the head section of the
            // page.
            Assert.True(page.IndexOf("function AddItemMessage(") < page.IndexOf("</head>"));
        }
    }
}
