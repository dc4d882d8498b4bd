using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The start: the main window sets up logging, settings and the sign-in screen itself.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));
        }
    }
}
