/*
 * Pop-up that asks for one line of text: an instruction label docked at the top, a text box docked
 * at the bottom, and OK and Cancel menu items that set DialogResult and close. AutoScaleForm sizes
 * it to the full screen width and to one label line plus the text box. Show and ShowDialog redo
 * that sizing before PopUpBase places the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Intermec.Components.UI
{
    public class TextInput : PopUpBase
    {
        private IContainer components;
        private MenuItem miOK;
        private MenuItem miCancel;
        private Label lblInstructions;
        private TextBox txtInput;
        private MainMenu mainMenu1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOK);
            this.mainMenu1.MenuItems.Add(this.miCancel);
            // 
            // miOK
            // 
            this.miOK.Text = "OK";
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // miCancel
            // 
            this.miCancel.Text = "Cancel";
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInstructions.Location = new System.Drawing.Point(0, 0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(240, 20);
            this.lblInstructions.Text = "label1";
            this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtInput
            // 
            this.txtInput.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtInput.Location = new System.Drawing.Point(0, 247);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(240, 21);
            this.txtInput.TabIndex = 1;
            // 
            // TextInput
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.lblInstructions);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "TextInput";
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors
        public TextInput()
        {
            InitializeComponent();
            AutoScaleForm();
            // Only the X of 0 lasts; UpdateFormPosition then replaces Y using the input panel's
            // bounds and the new height.
            this.Location = new Point(0, this.Height - txtInput.Bottom);
            UpdateFormPosition();
        }
        #endregion

        #region Control Event Handlers
        private void miOK_Click(object sender, EventArgs e)
        {
            // ShowDialog returns this value once Close ends the modal loop.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Measures a sample string to get one line height for the label font. For example, a
        /// 16-pixel line and a 21-pixel text box give a 37-pixel client area (the desktop's menu bar
        /// comes on top of it).
        /// </summary>
        protected override void AutoScaleForm()
        {
            base.AutoScaleForm();
            Graphics currentGraphics = CreateGraphics();
            SizeF result = currentGraphics.MeasureString("anything", lblInstructions.Font);
            currentGraphics.Dispose();
            currentGraphics = null;
            lblInstructions.Height = (int)result.Height;
            // Only the height changes here; the width stays the full screen width set by the base.
            this.ClientSize = new Size(this.ClientSize.Width, lblInstructions.Height + txtInput.Height);
        }

        #region Functions
        public new void Show()
        {
            // Re-measuring before each show picks up font changes made through InstructionLabel,
            // so PopUpBase.Show places the form with the new height.
            AutoScaleForm();
            base.Show();
        }

        public new DialogResult ShowDialog()
        {
            AutoScaleForm();
            // PopUpBase.ShowDialog calls its own Show, not the one here, so the form is measured
            // once on this path.
            return base.ShowDialog();
        }
        #endregion

        #region Properties
        public Label InstructionLabel
        {
            get { return lblInstructions; }
        }
        public TextBox InputTextBox
        {
            get { return txtInput; }
        }
        public string OK_Text
        {
            get { return miOK.Text; }
            set { miOK.Text = value; }
        }
        public string Cancel_Text
        {
            get { return miCancel.Text; }
            set { miCancel.Text = value; }
        }
        #endregion
    }
}
