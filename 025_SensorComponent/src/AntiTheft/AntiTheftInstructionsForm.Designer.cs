namespace SensorComponent.AntiTheft
{
    partial class AntiTheftInstructionsForm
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lblLow = new System.Windows.Forms.Label();
            this.lblHigh = new System.Windows.Forms.Label();
            this.lblStep3 = new System.Windows.Forms.Label();
            this.pbAlarm = new Intermec.Components.UI.AlphaPictureBox();
            this.pnlDivider2 = new System.Windows.Forms.Panel();
            this.pb2 = new Intermec.Components.UI.AlphaPictureBox();
            this.pb1 = new Intermec.Components.UI.AlphaPictureBox();
            this.pnlDivider = new System.Windows.Forms.Panel();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.tbSensitivity = new System.Windows.Forms.TrackBar();
            this.lblStep1_1 = new System.Windows.Forms.Label();
            this.lblStep1_2 = new System.Windows.Forms.Label();
            this.lblStep1_3 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbAlarm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLow
            // 
            this.lblLow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblLow.Location = new System.Drawing.Point(134, 475);
            this.lblLow.Name = "lblLow";
            this.lblLow.Size = new System.Drawing.Size(40, 20);
            this.lblLow.Text = "low";
            this.lblLow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHigh
            // 
            this.lblHigh.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblHigh.Location = new System.Drawing.Point(37, 474);
            this.lblHigh.Name = "lblHigh";
            this.lblHigh.Size = new System.Drawing.Size(40, 20);
            this.lblHigh.Text = "high";
            // 
            // lblStep3
            // 
            this.lblStep3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep3.Location = new System.Drawing.Point(7, 387);
            this.lblStep3.Name = "lblStep3";
            this.lblStep3.Size = new System.Drawing.Size(213, 60);
            this.lblStep3.Text = "If needed, adjust...";
            // 
            // pbAlarm
            // 
            this.pbAlarm.Location = new System.Drawing.Point(183, 328);
            this.pbAlarm.Name = "pbAlarm";
            this.pbAlarm.Size = new System.Drawing.Size(37, 37);
            this.pbAlarm.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pnlDivider2
            // 
            this.pnlDivider2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider2.Location = new System.Drawing.Point(0, 383);
            this.pnlDivider2.Name = "pnlDivider2";
            this.pnlDivider2.Size = new System.Drawing.Size(225, 1);
            // 
            // pb2
            // 
            this.pb2.Location = new System.Drawing.Point(6, 258);
            this.pb2.Name = "pb2";
            this.pb2.Size = new System.Drawing.Size(37, 37);
            this.pb2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pb1
            // 
            this.pb1.Location = new System.Drawing.Point(6, 25);
            this.pb1.Name = "pb1";
            this.pb1.Size = new System.Drawing.Size(37, 37);
            this.pb1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pnlDivider
            // 
            this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDivider.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlDivider.Location = new System.Drawing.Point(0, 251);
            this.pnlDivider.Name = "pnlDivider";
            this.pnlDivider.Size = new System.Drawing.Size(225, 1);
            // 
            // lblStep1
            // 
            this.lblStep1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep1.Location = new System.Drawing.Point(53, 30);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(169, 40);
            this.lblStep1.Text = "Choose method:";
            // 
            // lblInstructions
            // 
            this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblInstructions.Location = new System.Drawing.Point(3, 2);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(100, 20);
            this.lblInstructions.Text = "instructions";
            // 
            // tbSensitivity
            // 
            this.tbSensitivity.Enabled = false;
            this.tbSensitivity.Location = new System.Drawing.Point(34, 450);
            this.tbSensitivity.Name = "tbSensitivity";
            this.tbSensitivity.Size = new System.Drawing.Size(133, 21);
            this.tbSensitivity.TabIndex = 21;
            this.tbSensitivity.Value = 4;
            // 
            // lblStep1_1
            // 
            this.lblStep1_1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep1_1.Location = new System.Drawing.Point(51, 79);
            this.lblStep1_1.Name = "lblStep1_1";
            this.lblStep1_1.Size = new System.Drawing.Size(169, 56);
            this.lblStep1_1.Text = "Manual";
            // 
            // lblStep1_2
            // 
            this.lblStep1_2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep1_2.Location = new System.Drawing.Point(51, 144);
            this.lblStep1_2.Name = "lblStep1_2";
            this.lblStep1_2.Size = new System.Drawing.Size(169, 55);
            this.lblStep1_2.Text = "Delayed";
            // 
            // lblStep1_3
            // 
            this.lblStep1_3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep1_3.Location = new System.Drawing.Point(51, 210);
            this.lblStep1_3.Name = "lblStep1_3";
            this.lblStep1_3.Size = new System.Drawing.Size(169, 38);
            this.lblStep1_3.Text = "Scheduled";
            // 
            // lblStep2
            // 
            this.lblStep2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lblStep2.Location = new System.Drawing.Point(53, 268);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new System.Drawing.Size(167, 57);
            this.lblStep2.Text = "Scheduled";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.lblStep2);
            this.panel1.Controls.Add(this.lblStep1_3);
            this.panel1.Controls.Add(this.lblStep1_2);
            this.panel1.Controls.Add(this.lblStep1_1);
            this.panel1.Controls.Add(this.lblLow);
            this.panel1.Controls.Add(this.lblHigh);
            this.panel1.Controls.Add(this.lblStep3);
            this.panel1.Controls.Add(this.pbAlarm);
            this.panel1.Controls.Add(this.pnlDivider2);
            this.panel1.Controls.Add(this.pb2);
            this.panel1.Controls.Add(this.pb1);
            this.panel1.Controls.Add(this.pnlDivider);
            this.panel1.Controls.Add(this.lblStep1);
            this.panel1.Controls.Add(this.lblInstructions);
            this.panel1.Controls.Add(this.tbSensitivity);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 268);
            // 
            // AntiTheftInstructionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "AntiTheftInstructionsForm";
            this.Text = "AntiTheftInstructionsForm";
            ((System.ComponentModel.ISupportInitialize)(this.pbAlarm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblLow;
        private System.Windows.Forms.Label lblHigh;
        private System.Windows.Forms.Label lblStep3;
        private Intermec.Components.UI.AlphaPictureBox pbAlarm;
        private System.Windows.Forms.Panel pnlDivider2;
        private Intermec.Components.UI.AlphaPictureBox pb2;
        private Intermec.Components.UI.AlphaPictureBox pb1;
        private System.Windows.Forms.Panel pnlDivider;
        private System.Windows.Forms.Label lblStep1;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.TrackBar tbSensitivity;
        private System.Windows.Forms.Label lblStep1_1;
        private System.Windows.Forms.Label lblStep1_2;
        private System.Windows.Forms.Label lblStep1_3;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.VScrollBar scrollBar;
        private System.Drawing.Point startPoint;
        private System.Drawing.Bitmap buffer;
    }
}
