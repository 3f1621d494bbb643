namespace BluetoothComponent
{
    partial class PrinterSetup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblBTDefault;
        private System.Windows.Forms.TextBox txtBTAddress;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemExit;
        private Intermec.Components.UI.ImageButton imageButtonDiscover;
        private Intermec.Components.UI.ImageButton imageButtonTest;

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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.lblBTDefault = new System.Windows.Forms.Label();
            this.txtBTAddress = new System.Windows.Forms.TextBox();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.imageButtonTest = new Intermec.Components.UI.ImageButton();
            this.imageButtonDiscover = new Intermec.Components.UI.ImageButton();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit Printer Setup";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // lblBTDefault
            // 
            this.lblBTDefault.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblBTDefault.Location = new System.Drawing.Point(4, 62);
            this.lblBTDefault.Name = "lblBTDefault";
            this.lblBTDefault.Size = new System.Drawing.Size(233, 20);
            this.lblBTDefault.Text = "Bluetooth Default Device";
            // 
            // txtBTAddress
            // 
            this.txtBTAddress.Location = new System.Drawing.Point(4, 86);
            this.txtBTAddress.Name = "txtBTAddress";
            this.txtBTAddress.ReadOnly = true;
            this.txtBTAddress.Size = new System.Drawing.Size(233, 21);
            this.txtBTAddress.TabIndex = 3;
            // 
            // lblInstructions
            // 
            this.lblInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblInstructions.Location = new System.Drawing.Point(4, 0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(233, 50);
            this.lblInstructions.Text = "Scan printer barcode or press Discover to set printer.";
            // 
            // imageButtonTest
            // 
            this.imageButtonTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButtonTest.Button_Down = null;
            this.imageButtonTest.Button_Up = null;
            this.imageButtonTest.DisabledIconImage = null;
            this.imageButtonTest.EnabledIconImage = null;
            this.imageButtonTest.IconImage = null;
            this.imageButtonTest.Location = new System.Drawing.Point(195, 214);
            this.imageButtonTest.Name = "imageButtonTest";
            this.imageButtonTest.PressedDown = false;
            this.imageButtonTest.PressedIconImage = null;
            this.imageButtonTest.Size = new System.Drawing.Size(42, 42);
            this.imageButtonTest.TabIndex = 6;
            this.imageButtonTest.Click += new System.EventHandler(this.imageButtonTest_Click);
            // 
            // imageButtonDiscover
            // 
            this.imageButtonDiscover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imageButtonDiscover.Button_Down = null;
            this.imageButtonDiscover.Button_Up = null;
            this.imageButtonDiscover.DisabledIconImage = null;
            this.imageButtonDiscover.EnabledIconImage = null;
            this.imageButtonDiscover.IconImage = null;
            this.imageButtonDiscover.Location = new System.Drawing.Point(4, 214);
            this.imageButtonDiscover.Name = "imageButtonDiscover";
            this.imageButtonDiscover.PressedDown = false;
            this.imageButtonDiscover.PressedIconImage = null;
            this.imageButtonDiscover.Size = new System.Drawing.Size(42, 42);
            this.imageButtonDiscover.TabIndex = 5;
            this.imageButtonDiscover.Click += new System.EventHandler(this.imageButtonDiscover_Click);
            // 
            // PrinterSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.imageButtonTest);
            this.Controls.Add(this.imageButtonDiscover);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.txtBTAddress);
            this.Controls.Add(this.lblBTDefault);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "PrinterSetup";
            this.Text = "Printer Setup";
            this.Load += new System.EventHandler(this.PrinterSetup_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PrinterSetup_Closing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
