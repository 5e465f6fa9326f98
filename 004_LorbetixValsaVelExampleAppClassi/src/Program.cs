using System;
using System.Windows.Forms;

namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    static class Program
    {
        /// <summary>
        /// MainForm reads its start line ("monto,email,password,cashback") itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
