/*
 * Modal picker that lists the patient's problems, one row per Beans.Problema, and keeps each
 * problem's Id in the row's Tag. OK, Enter or a double-click copies the selected row's Tag into
 * IdProblema and closes with DialogResult.OK. With no row selected these do nothing. Annulla
 * closes with Cancel and leaves IdProblema null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CregManagerApp
{
    /// <summary>
    /// Elenca i problemi del paziente e restituisce in IdProblema l'id di quello scelto
    /// </summary>
    public class WProblemi : Form
    {
        private ListView lst_problemi;

        public string IdProblema { get; private set; }

        public WProblemi(List<Beans.Problema> problemi)
        {
            Text = "Associa problema";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(500, 300);

            // With MultiSelect off, SelectedItems holds at most one entry, so bOk_Click can read
            // index 0. With HideSelection off, the highlight stays visible while focus is on the
            // buttons.
            lst_problemi = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Location = new Point(10, 10), Size = new Size(480, 245) };
            lst_problemi.Columns.Add("ICD9", 80);
            lst_problemi.Columns.Add("Problema", 380);
            foreach (Beans.Problema problema in problemi)
            {
                ListViewItem item = new ListViewItem(new string[] { problema.Icd9, problema.Descrizione });
                item.Tag = problema.Id;
                lst_problemi.Items.Add(item);
            }
            // The double-click reuses the OK handler, so it goes through the same empty-selection
            // check.
            lst_problemi.DoubleClick += new EventHandler(bOk_Click);

            Button bOk = new Button { Text = "OK", Location = new Point(334, 265) };
            Button bAnnulla = new Button { Text = "Annulla", Location = new Point(415, 265), DialogResult = DialogResult.Cancel };
            bOk.Click += new EventHandler(bOk_Click);
            Controls.AddRange(new Control[] { lst_problemi, bOk, bAnnulla });
            AcceptButton = bOk;
            CancelButton = bAnnulla;
        }

        private void bOk_Click(object sender, EventArgs e)
        {
            if (lst_problemi.SelectedItems.Count == 0)
                return;
            // The cast relies on the constructor having set each Tag from problema.Id.
            IdProblema = (string)lst_problemi.SelectedItems[0].Tag;
            DialogResult = DialogResult.OK;
        }
    }
}
