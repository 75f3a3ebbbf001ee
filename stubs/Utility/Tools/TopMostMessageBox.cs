// Stand-in for the outside library Utility (Utility.dll): a message box shown above every other window.
using System.Windows.Forms;

namespace Utility
{
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            return Show(message, title, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (Form topMost = new Form { TopMost = true, ShowInTaskbar = false })
                return MessageBox.Show(topMost, message, title, buttons, icon);
        }
    }
}
