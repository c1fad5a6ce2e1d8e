// Replacement for the outside eaTests framework (not available): written from sytaZo's callers only.
using System.Drawing;
using System.Windows.Forms;

namespace eatests.gui
{
    /// <summary>
    /// Modal About box of eaTests: name, version and what it is
    /// </summary>
    internal class About : Form
    {
        public About()
        {
            Text = "About eaTests";
            ClientSize = new Size(360, 140);
            StartPosition = FormStartPosition.CenterScreen;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Label label = new Label
            {
                Text = "eaTests" + System.Environment.NewLine
                    + "Version " + typeof(About).Assembly.GetName().Version + System.Environment.NewLine
                    + "test framework for Enterprise Architect add-ins",
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
