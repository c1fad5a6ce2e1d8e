// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Drawing;
using System.Windows.Forms;

namespace eatests.gui
{
    /// <summary>
    /// Modal eaTests message: a read-only, scrollable text and an OK button
    /// </summary>
    internal class Popup : Form
    {
        public Popup(string message)
        {
            Text = "eaTests";
            ClientSize = new Size(480, 260);
            StartPosition = FormStartPosition.CenterScreen;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            TextBox text = new TextBox
            {
                Text = message,
                ReadOnly = true,
                Multiline = true,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill
            };
            Controls.Add(text);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
