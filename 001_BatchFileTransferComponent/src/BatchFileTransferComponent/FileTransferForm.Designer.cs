using System.Windows.Forms;
namespace BatchFileTransferComponent
{
    partial class FileTransferForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeaderFiles = new System.Windows.Forms.ColumnHeader();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonSelectAll = new Intermec.Components.UI.ImageButton();
            this.buttonSelectNone = new Intermec.Components.UI.ImageButton();
            this.buttonSend = new Intermec.Components.UI.ImageButton();
            this.labelSendStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listViewFiles
            // 
            this.listViewFiles.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewFiles.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.listViewFiles.CheckBoxes = true;
            this.listViewFiles.Columns.Add(this.columnHeaderFiles);
            this.listViewFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewFiles.Location = new System.Drawing.Point(0, 0);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(240, 185);
            this.listViewFiles.TabIndex = 0;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewFiles_ItemCheck);
            // 
            // columnHeaderFiles
            // 
            this.columnHeaderFiles.Text = "Files available";
            this.columnHeaderFiles.Width = 225;
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonSelectAll.Location = new System.Drawing.Point(3, 222);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(42, 42);
            this.buttonSelectAll.TabIndex = 1;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            // 
            // buttonSelectNone
            // 
            this.buttonSelectNone.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonSelectNone.Location = new System.Drawing.Point(51, 222);
            this.buttonSelectNone.Name = "buttonSelectNone";
            this.buttonSelectNone.Size = new System.Drawing.Size(42, 42);
            this.buttonSelectNone.TabIndex = 2;
            this.buttonSelectNone.Click += new System.EventHandler(this.buttonSelectNone_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonSend.Location = new System.Drawing.Point(195, 222);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(42, 42);
            this.buttonSend.TabIndex = 3;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // labelSendStatus
            // 
            this.labelSendStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelSendStatus.Location = new System.Drawing.Point(0, 193);
            this.labelSendStatus.Name = "labelSendStatus";
            this.labelSendStatus.Size = new System.Drawing.Size(240, 29);
            this.labelSendStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FileTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.listViewFiles);
            this.Controls.Add(this.buttonSelectAll);
            this.Controls.Add(this.buttonSelectNone);
            this.Controls.Add(this.buttonSend);
            this.Controls.Add(this.labelSendStatus);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FileTransferForm";
            this.Text = "File Transfer";
            this.ResumeLayout(false);

        }

        #endregion

        private MainMenu mainMenu1;
        private ListView listViewFiles;
        private Intermec.Components.UI.ImageButton buttonSelectAll;
        private Intermec.Components.UI.ImageButton buttonSelectNone;
        private Intermec.Components.UI.ImageButton buttonSend;
        private ColumnHeader columnHeaderFiles;
        private Label labelSendStatus;
    }
}
