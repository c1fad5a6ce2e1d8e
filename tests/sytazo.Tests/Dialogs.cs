using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace sytazo.Tests
{
    /// <summary>
    /// Reads and closes the modal WinForms dialogs (message boxes, eaTests popups) that an action opens.
    /// </summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Runs the action on the calling thread while a 50 ms WinForms timer closes every modal
        /// form and records its texts. Ticks only arrive while a message loop runs, such as the one
        /// inside a modal dialog. If no dialog opens, the list is empty.
        /// </summary>
        public static List<string> ReadAndClose(Action action)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The list is copied first because closing a form changes
                    // Application.OpenForms.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        texts.Add(Describe(form));
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        private static string Describe(Form form)
        {
            // Mono's message box draws its text: it is kept in a field of the form
            FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            var parts = new List<string> { form.Text };
            // Where the field does not exist, only the title and the control texts are recorded.
            if (message != null)
                parts.Add((string)message.GetValue(form));
            parts.AddRange(All(form.Controls).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)));
            return string.Join(" | ", parts);
        }

        private static IEnumerable<Control> All(Control.ControlCollection controls)
        {
            // Depth first: each control comes before its own children.
            return controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c.Controls)));
        }
    }
}
