using System;
using System.Windows.Forms;

namespace CregManagerApp
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso. Restituisce void: il codice di uscita delle modalità silenziose è
        /// quello impostato da WMain in Environment.ExitCode.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WMain());
        }
    }
}
