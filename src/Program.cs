using System;
using System.Windows.Forms;

namespace JProgressBar
{
    static class Program
    {
        /// <summary>
        /// Starts the demonstration form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new ItsTestForm());
        }
    }
}
