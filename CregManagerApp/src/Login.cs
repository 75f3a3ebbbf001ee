/*
 * Login dialog that asks for a user name and password and passes them to LoginManager.bAccept,
 * using the shared Globals connection. The form closes with DialogResult.OK only when that call
 * returns true. On a false result or an exception the form stays open and shows the message in an
 * error box. Annulla closes the form with Cancel through its own DialogResult and runs no code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DAO;
using Elvetia.Sylenor.Contract;

namespace CregManagerApp
{
    /// <summary>
    /// Richiede utente e password ed esegue l'accesso al Sylenor con LoginManager; chiude con OK
    /// solo se l'accesso riesce
    /// </summary>
    public class Login : Form
    {
        private TextBox txt_utente;
        private TextBox txt_password;

        public Login()
        {
            Text = "Creg Manager - Accesso";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 120);

            txt_utente = new TextBox { Location = new Point(100, 15), Width = 180 };
            txt_password = new TextBox { Location = new Point(100, 45), Width = 180, UseSystemPasswordChar = true };
            // Accedi has no DialogResult of its own, so pressing it, or pressing Enter through
            // AcceptButton, does not close the form. Only bAccedi_Click sets OK, and only after a
            // successful login.
            Button bAccedi = new Button { Text = "Accedi", Location = new Point(124, 80) };
            Button bAnnulla = new Button { Text = "Annulla", Location = new Point(205, 80), DialogResult = DialogResult.Cancel };
            bAccedi.Click += new EventHandler(bAccedi_Click);

            Controls.Add(new Label { Text = "Utente", Location = new Point(15, 18), AutoSize = true });
            Controls.Add(new Label { Text = "Password", Location = new Point(15, 48), AutoSize = true });
            Controls.AddRange(new Control[] { txt_utente, txt_password, bAccedi, bAnnulla });
            AcceptButton = bAccedi;
            CancelButton = bAnnulla;
        }

        /// <summary>
        /// Runs the login on the UI thread, so the dialog does not respond until bAccept returns.
        /// On success, bAccept has already stored the new user in Globals.User before the manager
        /// is disposed.
        /// </summary>
        private void bAccedi_Click(object sender, EventArgs e)
        {
            bool bRes = false;
            string messaggio = string.Empty;
            try
            {
                using (LoginManager loginManager = new LoginManager(Globals.Sylenor))
                {
                    // The null argument is passed through as the back end of the connection call.
                    // bAccept fills messaggio by reference only on its failure paths.
                    bRes = loginManager.bAccept(txt_utente.Text, txt_password.Text, ref messaggio, null);
                }
            }
            catch (Exception ex)
            {
                // Catches whatever escapes the using block. bRes stays false, so the message box
                // below shows this text.
                messaggio = ex.Message;
            }

            if (bRes)
                DialogResult = DialogResult.OK;
            else
                MessageBox.Show(messaggio, "Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
