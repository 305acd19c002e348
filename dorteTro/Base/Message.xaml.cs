/*
 * Shows a dialog with translated text, formatted with the given arguments if any, and runs the
 * supplied action when the user presses OK. With no message text it shows a fixed greeting
 * instead, and Cancel then runs the action too.
 */
using System.Windows;
using System.Windows.Controls;
using dorteTro.Tools;

namespace dorteTro.Base
{
    public partial class Message : ChildWindow
    {
        private System.Action _action;
        /// <summary>
        /// Set only when no message text was given, so that Cancel also invokes the action.
        /// </summary>
        private bool Storage;

        public Message(System.Action action, string messagetext, string caption = "", params string[] messageparams)
        {
            InitializeComponent();
            
            if (!(string.IsNullOrEmpty(messagetext)))
            {
                if (messageparams == null || messageparams.Length == 0)
                {
                    TextMessage.Text = Translator.Translate(messagetext);
                }
                else
                {
                    // Reached only with format arguments; without them the text is shown as
                    // translated above, and any braces in it stay as written.
                    TextMessage.Text = string.Format(Translator.Translate(messagetext), messageparams);
                }
                // The caption is translated only on this branch; with empty message text the title
                // is left unchanged.
                this.Title = Translator.Translate(caption);
            }
            else
            {
                Storage = true;
                TextMessage.Text = "Welcome!";
            }

            _action = action;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            _action.Invoke();
            // The action runs before DialogResult is set, so it executes while the dialog is still
            // open.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Storage)
            {
                _action.Invoke();
            }
            this.DialogResult = false;
        }
    }
}
