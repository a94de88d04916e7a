/*
 * A small fixed-size dialog whose texts come from localizable string constants; the caller shows
 * it modally and, when it returns OK, reads the typed code with getActivationCode.
 */
using System.Windows.Forms;
using Spell.Properties;

namespace Spell.Security
{
    /// <summary>
    /// Asks for an activation code: a field, OK and Cancel.
    /// </summary>
    public class InputActivationCodeForm : Form
    {
        private TextBox activationCodeTextBox;

        public InputActivationCodeForm()
        {
            Label activationCodeLabel = new Label();
            Button okButton = new Button();
            Button cancelButton = new Button();
            activationCodeTextBox = new TextBox();

            // Each text is read when the form is built, so a later language change affects only
            // forms created after it.
            activationCodeLabel.Text = GlobalConstants.newStringConstant("/root/console/activationCodeForm/labelText", "Activation code:").value;
            activationCodeLabel.SetBounds(12, 12, 300, 16);
            activationCodeTextBox.SetBounds(12, 32, 300, 20);
            okButton.Text = GlobalConstants.newStringConstant("/root/console/activationCodeForm/okButtonText", "OK").value;
            // Because each button has a DialogResult, clicking it closes a modal ShowDialog with
            // that result without any click handler.
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(156, 64, 75, 23);
            cancelButton.Text = GlobalConstants.newStringConstant("/root/console/activationCodeForm/cancelButtonText", "Cancel").value;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(237, 64, 75, 23);

            this.Text = GlobalConstants.newStringConstant("/root/console/activationCodeForm/formCaptionText", "Enter Activation Code").value;
            this.ClientSize = new System.Drawing.Size(324, 99);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.AddRange(new Control[] { activationCodeLabel, activationCodeTextBox, okButton, cancelButton });
        }

        public string getActivationCode()
        {
            // Returns the text exactly as typed, without trimming; it is empty when nothing was
            // entered.
            return activationCodeTextBox.Text;
        }
    }
}
