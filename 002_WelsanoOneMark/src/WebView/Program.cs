using System;
using System.Windows.Forms;

namespace Welsano.OneMark.WebView
{
    static class Program
    {
        // The hidden run's definitions file is the first argument; none opens the window.
        internal static string[] Args = new string[0];

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Args = args;
            // Both calls must come before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!Helper.IsInstalled())
            {
                Helper.RunInstall();
            }
            if (args.Length > 0)
            {
                Application.Run(new Render());
            }
            else
            {
                Application.Run(new Form1());
            }
        }
    }
}
