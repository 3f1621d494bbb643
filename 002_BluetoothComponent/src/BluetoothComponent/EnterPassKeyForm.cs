/*
 * Dialog that asks the user for a Bluetooth passkey, built on the TextInput form. Passkey reads
 * and writes its text box, the constructor applies default colors and localized texts, and
 * IModal.ShowDialog is routed to the base form's ShowDialog.
 */
using Intermec.Components.UI;
using FeaturesDemoComponents;
using System.Drawing;
using Intermec.Components;
using System.Windows.Forms;

namespace BluetoothComponent
{
    public class EnterPassKeyForm : TextInput, IEnterPassKeyView
    {
        #region IEnterPassKeyView Members

        public string Passkey
        {
            get
            {
                return InputTextBox.Text;
            }
            set
            {
                InputTextBox.Text = value;
            }
        }
        public EnterPassKeyForm() : base()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;
            this.Text = ResourceHelper.GetResourceString("EnterPassKey_Title");
            InstructionLabel.BackColor = this.BackColor;
            InstructionLabel.ForeColor = this.ForeColor;
            InstructionLabel.Font = new Font(InstructionLabel.Font.Name, InstructionLabel.Font.Size, FontStyle.Bold);
            InstructionLabel.Text = ResourceHelper.GetResourceString("EnterPassKey_Instructions");
            InputTextBox.BackColor = System.Drawing.Color.White;
            OK_Text = ResourceHelper.GetResourceString("EnterPassKey_MenuItem_OK");
            Cancel_Text = ResourceHelper.GetResourceString("EnterPassKey_MenuItem_Cancel");
        }
        #endregion

        #region IModal Members

        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return base.ShowDialog();
        }

        #endregion
    }
}
