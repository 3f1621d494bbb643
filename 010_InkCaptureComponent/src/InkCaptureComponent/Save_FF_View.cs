using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using FeaturesDemoComponents;
using Intermec.Components;

namespace InkCaptureComponent
{
    /// <summary>
    /// A form that asks for the directory, file name and format
    /// the drawing is saved with.
    /// </summary>
    public class Save_FF_View : Form, ISaveView
    {
        #region Private Attributes

        private System.ComponentModel.IContainer components = null;

        private MenuStrip menuStrip1;

        private ToolStripMenuItem saveToolStripMenuItem;

        private ToolStripMenuItem cancelToolStripMenuItem;

        private Label directoryLabel;

        private TextBox directoryTextBox;

        private Label fileNameLabel;

        private TextBox fileNameTextBox;

        private Label formatLabel;

        private ComboBox formatComboBox;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Save_FF_View"/> class.
        /// </summary>
        public Save_FF_View()
        {
            this.InitializeComponent();
            this.InitializeControls();
        }

        #endregion

        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.cancelToolStripMenuItem = new ToolStripMenuItem();
            this.directoryLabel = new Label();
            this.directoryTextBox = new TextBox();
            this.fileNameLabel = new Label();
            this.fileNameTextBox = new TextBox();
            this.formatLabel = new Label();
            this.formatComboBox = new ComboBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();

            // menuStrip1

            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(284, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.saveToolStripMenuItem,
                this.cancelToolStripMenuItem});

            // saveToolStripMenuItem

            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new Size(43, 20);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);

            // cancelToolStripMenuItem

            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new Size(55, 20);
            this.cancelToolStripMenuItem.Text = "Cancel";
            this.cancelToolStripMenuItem.Click += new EventHandler(this.cancelToolStripMenuItem_Click);

            // directoryLabel

            this.directoryLabel.Location = new Point(3, 30);
            this.directoryLabel.Name = "directoryLabel";
            this.directoryLabel.Size = new Size(278, 16);
            this.directoryLabel.Text = "Directory";

            // directoryTextBox

            this.directoryTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.directoryTextBox.Location = new Point(3, 48);
            this.directoryTextBox.Name = "directoryTextBox";
            this.directoryTextBox.Size = new Size(278, 20);
            this.directoryTextBox.TabIndex = 1;

            // fileNameLabel

            this.fileNameLabel.Location = new Point(3, 76);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new Size(278, 16);
            this.fileNameLabel.Text = "File name";

            // fileNameTextBox

            this.fileNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.fileNameTextBox.Location = new Point(3, 94);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new Size(278, 20);
            this.fileNameTextBox.TabIndex = 2;

            // formatLabel

            this.formatLabel.Location = new Point(3, 122);
            this.formatLabel.Name = "formatLabel";
            this.formatLabel.Size = new Size(278, 16);
            this.formatLabel.Text = "Format";

            // formatComboBox

            this.formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.formatComboBox.Location = new Point(3, 140);
            this.formatComboBox.Name = "formatComboBox";
            this.formatComboBox.Size = new Size(120, 21);
            this.formatComboBox.TabIndex = 3;

            // Save_FF_View

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Controls.Add(this.formatComboBox);
            this.Controls.Add(this.formatLabel);
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.directoryTextBox);
            this.Controls.Add(this.directoryLabel);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Save_FF_View";
            this.Text = "Save_FF_View";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitializeControls()
        {
            // set default text

            this.Text = ResourceHelper.GetResourceString("SaveView_Title");
            this.saveToolStripMenuItem.Text = ResourceHelper.GetResourceString("SaveView_Menu_Save");
            this.cancelToolStripMenuItem.Text = ResourceHelper.GetResourceString("SaveView_Menu_Cancel");
            this.directoryLabel.Text = ResourceHelper.GetResourceString("SaveView_Directory");
            this.fileNameLabel.Text = ResourceHelper.GetResourceString("SaveView_FileName");
            this.formatLabel.Text = ResourceHelper.GetResourceString("SaveView_Format");

            // list the formats in the order of ImageFormatToStringConversion.Formats

            foreach (ImageFormat format in ImageFormatToStringConversion.Formats)
            {
                this.formatComboBox.Items.Add(format.ToString());
            }
        }

        /// <summary>
        /// Handles the Click event of the saveToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // raise the request save event, then close

            if (this.RequestSave != null)
            {
                this.RequestSave(this, new EventArgs());
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the Click event of the cancelToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region ISaveView Members

        /// <summary>
        /// Gets or sets the file name, without directory and extension.
        /// </summary>
        public string FileName
        {
            get { return this.fileNameTextBox.Text; }
            set { this.fileNameTextBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the format the image is saved in.
        /// </summary>
        public ImageFormat Format
        {
            get { return ImageFormatToStringConversion.Formats[this.formatComboBox.SelectedIndex]; }
            set { this.formatComboBox.SelectedIndex = Array.IndexOf(ImageFormatToStringConversion.Formats, value); }
        }

        /// <summary>
        /// Gets or sets the directory the image is saved in.
        /// </summary>
        public string Directory
        {
            get { return this.directoryTextBox.Text; }
            set { this.directoryTextBox.Text = value; }
        }

        /// <summary>
        /// Asks the user whether an existing file may be overwritten.
        /// </summary>
        /// <returns>true to overwrite the file</returns>
        public bool ConfirmOverwrite()
        {
            return MessageBox.Show(ResourceHelper.GetResourceString("SaveView_Overwrite"), this.Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>
        /// Happens when the user asks to save.
        /// </summary>
        public event EventHandler RequestSave;

        #endregion
    }
}
