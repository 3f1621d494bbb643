namespace SensorComponent.QuickScan
{
    partial class QuickScanForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblSelect;
        private System.Windows.Forms.ComboBox cmbOrientation;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.Label lblInstruction1;
        private Intermec.Components.UI.AlphaPictureBox pbStart;
        private System.Windows.Forms.Panel pnlDivider;
        private Intermec.Components.UI.AlphaPictureBox pbScan;
        private System.Windows.Forms.Label lblInstruction2;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.MenuItem miAbout;
        private System.Windows.Forms.MenuItem miExit;
        private System.Windows.Forms.MenuItem miEmpty;


        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miAbout = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.lblSelect = new System.Windows.Forms.Label();
            this.cmbOrientation = new System.Windows.Forms.ComboBox();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.lblInstruction1 = new System.Windows.Forms.Label();
            this.pbStart = new Intermec.Components.UI.AlphaPictureBox();
            this.pnlDivider = new System.Windows.Forms.Panel(); 
            this.pbScan = new Intermec.Components.UI.AlphaPictureBox();
            this.lblInstruction2 = new System.Windows.Forms.Label();
            this.miEmpty = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miEmpty);
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miAbout);
            this.miMenu.MenuItems.Add(this.miExit);
            this.miMenu.Text = "menu";
            // 
            // miAbout
            // 
            this.miAbout.Text = "about";
            this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
            // 
            // miExit
            // 
            this.miExit.Text = "exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // lblSelect
            // 
            this.lblSelect.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblSelect.Location = new System.Drawing.Point(3, 3);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Size = new System.Drawing.Size(82, 20);
            this.lblSelect.Text = "select";
            this.lblSelect.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cmbOrientation
            // 
            this.cmbOrientation.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.cmbOrientation.Location = new System.Drawing.Point(91, 3);
            this.cmbOrientation.Name = "cmbOrientation";
            this.cmbOrientation.Size = new System.Drawing.Size(146, 25);
            this.cmbOrientation.TabIndex = 1;
            this.cmbOrientation.SelectedIndexChanged += new System.EventHandler(this.cmbOrientation_SelectedIndexChanged);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblInstructions.Location = new System.Drawing.Point(3, 40);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(88, 20);
            this.lblInstructions.Text = "instructions";
            // 
            // lblInstruction1
            // 
            this.lblInstruction1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblInstruction1.Location = new System.Drawing.Point(3, 68);
            this.lblInstruction1.Name = "lblInstruction1";
            this.lblInstruction1.Size = new System.Drawing.Size(127, 75);
            this.lblInstruction1.Text = "First";
            // 
            // pbStart
            // 
            this.pbStart.Location = new System.Drawing.Point(142, 52);
            this.pbStart.Name = "pbStart";
            this.pbStart.Size = new System.Drawing.Size(95, 95);
            this.pbStart.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pnlDivider
            // 
            this.pnlDivider.Location = new System.Drawing.Point(0, 159);
            this.pnlDivider.Name = "pnlDivider";
            this.pnlDivider.Size = new System.Drawing.Size(240, 1);
            // 
            // pbScan
            // 
            this.pbScan.Location = new System.Drawing.Point(142, 166);
            this.pbScan.Name = "pbScan";
            this.pbScan.Size = new System.Drawing.Size(95, 95);
            this.pbScan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // lblInstruction2
            // 
            this.lblInstruction2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblInstruction2.Location = new System.Drawing.Point(3, 186);
            this.lblInstruction2.Name = "lblInstruction2";
            this.lblInstruction2.Size = new System.Drawing.Size(127, 75);
            this.lblInstruction2.Text = "Second";
            // 
            // miEmpty
            // 
            this.miEmpty.Text = " ";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pbScan);
            this.Controls.Add(this.lblInstruction2);
            this.Controls.Add(this.pbStart);
            this.Controls.Add(this.pnlDivider);
            this.Controls.Add(this.lblInstruction1);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.cmbOrientation);
            this.Controls.Add(this.lblSelect);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "QuickScanForm";
            this.Text = "QuickScanForm";
            ((System.ComponentModel.ISupportInitialize)(this.pbStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
