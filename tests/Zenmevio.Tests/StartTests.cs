using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zenmevio.Client.Pc;

namespace Zenmevio.Tests
{
    public class StartTests
    {
        // the sign-in control (EntryPointControl, internal to the program) in the window's tree
        private static Control FindEntryPoint(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.GetType().FullName == "Zenmevio.Client.Pc.EntryPointControl")
                    return child;
                Control found = FindEntryPoint(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void The_program_starts_on_its_sign_in_screen()
        {
            Control entryPoint = null;
            bool entryVisible = false;
            Exception failure = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                try
                {
                    // every 100 ms: once the start has shown the main window, look for the sign-in
                    // screen in it; then close the start's notices, then the program
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = 100;
                    timer.Tick += (s, e) =>
                    {
                        MainForm main = null;
                        bool modal = false;
                        foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
                        {
                            if (form is MainForm && form.Visible)
                                main = (MainForm)form;
                            if (form.Modal)
                            {
                                modal = true;
                                if (entryPoint != null)
                                    form.Close();
                            }
                        }
                        if (main != null && entryPoint == null)
                        {
                            entryPoint = FindEntryPoint(main);
                            // read here: the next tick closes the program
                            entryVisible = entryPoint != null && entryPoint.Visible;
                            shown.Set();
                        }
                        else if (entryPoint != null && !modal && main != null)
                        {
                            timer.Stop();
                            main.Close();
                        }
                    };
                    timer.Start();
                    // the program's own start: Program.Main
                    typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(TimeSpan.FromSeconds(120)), "the main window did not come up within two minutes");
            Assert.Null(failure);
            Assert.NotNull(entryPoint);
            Assert.True(entryVisible);
            Assert.True(ui.Join(TimeSpan.FromSeconds(30)), "the program did not close");
        }
    }
}
