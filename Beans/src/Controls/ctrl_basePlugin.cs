/*
 * A small panel for a plugin. It has a coloured status lamp, a "Blocca" lock toggle and a
 * read-only message box, all laid out by InitializeComponent. The host calls load to set the lock
 * state and SetStatus to change the lamp colour. The three child controls are public fields, so
 * the host can also reach them directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Beans.Controls
{
    public class ctrl_basePlugin : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Form constructor.
        /// </summary>
        public ctrl_basePlugin()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Change plugin status color. 
        /// Red, Current plugin stop works. The user cannot use this plugin.
        /// Yellow, Current plugin is active, but it need attention. The user can use this plugin but it issuer a warnning message.
        /// Green, Current plugin works fine, no warnning.
        /// </summary>
        /// <param name="c">Lamp color.</param>
        public void SetStatus(Color c)
        {
            // Changes only the label's background colour. The status text and the lock state are
            // left unchanged.
            lbl_Status.BackColor = c;
            // Refresh repaints the label straight away, so the new colour shows even when the
            // caller keeps the UI thread busy afterwards.
            lbl_Status.Refresh();
        }

        /// <summary>
        /// Sets the lock toggle from the flag, then shows the lock message only while the toggle is
        /// checked.
        /// </summary>
        public void load(Boolean LockService)
        {
            chk_LockServices.Checked = LockService;
            // Visibility is copied from the checkbox once, here; the message text itself is left
            // as it is.
            txt_LockMessage.Visible = chk_LockServices.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose, not during finalization.
            // The base class then disposes the child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbl_Status = new System.Windows.Forms.Label();
            this.txt_LockMessage = new System.Windows.Forms.TextBox();
            this.chk_LockServices = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lbl_Status
            // 
            this.lbl_Status.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_Status.BackColor = System.Drawing.Color.Lime;
            this.lbl_Status.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbl_Status.Location = new System.Drawing.Point(171, 5);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(50, 23);
            this.lbl_Status.TabIndex = 12;
            // 
            // txt_LockMessage
            // 
            this.txt_LockMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_LockMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.txt_LockMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txt_LockMessage.ForeColor = System.Drawing.Color.Black;
            this.txt_LockMessage.Location = new System.Drawing.Point(-1, 34);
            this.txt_LockMessage.Multiline = true;
            this.txt_LockMessage.Name = "txt_LockMessage";
            this.txt_LockMessage.ReadOnly = true;
            this.txt_LockMessage.Size = new System.Drawing.Size(226, 151);
            this.txt_LockMessage.TabIndex = 11;
            // 
            // chk_LockServices
            // 
            this.chk_LockServices.Appearance = System.Windows.Forms.Appearance.Button;
            this.chk_LockServices.AutoSize = true;
            this.chk_LockServices.Location = new System.Drawing.Point(3, 5);
            this.chk_LockServices.Name = "chk_LockServices";
            this.chk_LockServices.Size = new System.Drawing.Size(50, 23);
            this.chk_LockServices.TabIndex = 10;
            this.chk_LockServices.Text = "Blocca";
            this.chk_LockServices.UseVisualStyleBackColor = true;
            // 
            // ctrl_basePlugin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.txt_LockMessage);
            this.Controls.Add(this.chk_LockServices);
            this.Name = "ctrl_basePlugin";
            this.Size = new System.Drawing.Size(224, 188);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Public fields, so code outside the control can read or change the lamp, the message box
        /// and the lock toggle directly.
        /// </summary>
        public System.Windows.Forms.Label lbl_Status;
        public System.Windows.Forms.TextBox txt_LockMessage;
        public System.Windows.Forms.CheckBox chk_LockServices;
    }

}
