using System;
using System.Windows.Forms;

namespace FileClient
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // MainWindow starts hidden behind the splash. Closing either form ends the whole
            // process.
            Application.Run(new MainWindow());
        }
    }
}
