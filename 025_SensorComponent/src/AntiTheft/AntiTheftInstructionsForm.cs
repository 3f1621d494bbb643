/*
 * Shows the localized instructions screen for the anti-theft feature. The constructor first builds
 * the designer controls. It then recolours them with the shared default colours, loads their texts
 * through ResourceHelper and their icons through ResourceAssistant, and finally looks for a
 * vertical scroll bar among the panel's children.
 */
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;
using FeaturesDemoComponents;

namespace SensorComponent.AntiTheft
{
    /// <summary>
    /// Summary description for AntiTheftInstructionsForm.
    /// </summary>
    public partial class AntiTheftInstructionsForm : BaseInstructionsForm, IDisposableView, IModal
    {
        /// <summary>
        /// InitializeComponent must run first because InitializeControls and FindScrollbar both use
        /// controls it creates; FindScrollbar runs last so it sees the panel's final child list.
        /// </summary>
        public AntiTheftInstructionsForm()
        {
            InitializeComponent();
            InitializeControls();
            this.FindScrollbar();
        }

        /// <summary>
        /// Applies the default colours to the form and each label, so the two one-pixel divider
        /// panels become lines in the foreground colour. It then replaces the designer texts with
        /// resource strings and calls SetupMenu.
        /// </summary>
        private void InitializeControls()
        {
            ForeColor = Intermec.Components.UI.Default.ForeColor;
            BackColor = Intermec.Components.UI.Default.BackColor;

            panel1.BackColor = BackColor;
            lblHigh.ForeColor = ForeColor;
            lblInstructions.ForeColor = ForeColor;
            lblLow.ForeColor = ForeColor;
            lblStep1.ForeColor = ForeColor;
            lblStep1_1.ForeColor = ForeColor;
            lblStep1_2.ForeColor = ForeColor;
            lblStep1_3.ForeColor = ForeColor;
            lblStep2.ForeColor = ForeColor;
            lblStep3.ForeColor = ForeColor;

            pnlDivider.BackColor = ForeColor;
            pnlDivider2.BackColor = ForeColor;

            // The component name is assigned before every lookup below; the first lookup gives the
            // title, which also becomes the form's Name.
            ResourceHelper.ComponentName = "Sensor";
            Text = ResourceHelper.GetResourceString("AntitheftInstructions_Title");
            Name = Text;

            // internationalize
            lblHigh.Text = ResourceHelper.GetResourceString("AntitheftInstructions_HighSensitivity");
            lblInstructions.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Instructions");
            lblLow.Text = ResourceHelper.GetResourceString("AntitheftInstructions_LowSensitivity");

            lblStep1.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step1");
            lblStep1_1.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step1.1");
            lblStep1_2.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step1.2");
            lblStep1_3.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step1.3");
            lblStep2.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step2");
            lblStep3.Text = ResourceHelper.GetResourceString("AntitheftInstructions_Step3");

            pb1.AlphaImage = ResourceAssistant.GetAlphaImage("a1");
            pb2.AlphaImage = ResourceAssistant.GetAlphaImage("a2");   
            pbAlarm.AlphaImage = ResourceAssistant.GetAlphaImage("aAlarm");

            SetupMenu();
        }

        /// <summary>
        /// Keeps the first VScrollBar among panel1's direct children, stopping as soon as scrollBar
        /// is set, and leaves it null if the panel holds none.
        /// </summary>
        private void FindScrollbar()
        {
            for (int i = 0; this.scrollBar == null && i < this.panel1.Controls.Count; i++ )
            {
                if (this.panel1.Controls[i] is VScrollBar)
                    this.scrollBar = (VScrollBar)this.panel1.Controls[i];
            }
        }

        #region IDisposableView Members

        void IDisposableView.Show()
        {
            base.Show();
        }

        void IDisposableView.Hide()
        {
            base.Hide();
        }

        #endregion
    }
}
