namespace SensorComponent.Inactivity
{
  partial class InactivityInstructionsForm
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
      this.pb2 = new Intermec.Components.UI.AlphaPictureBox();
      this.pb1 = new Intermec.Components.UI.AlphaPictureBox();
      this.lblStep2 = new System.Windows.Forms.Label();
      this.pnlDivider = new System.Windows.Forms.Panel();
      this.lblStep1 = new System.Windows.Forms.Label();
      this.lblInstructions = new System.Windows.Forms.Label();
      this.pnlDivider2 = new System.Windows.Forms.Panel();
      this.pbAlarm = new Intermec.Components.UI.AlphaPictureBox();
      this.lblStep3 = new System.Windows.Forms.Label();
      this.tbSensitivity = new System.Windows.Forms.TrackBar();
      this.lblHigh = new System.Windows.Forms.Label();
      this.lblLow = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pb2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbAlarm)).BeginInit();
      this.SuspendLayout();
      // 
      // pb2
      // 
      this.pb2.Location = new System.Drawing.Point(6, 76);
      this.pb2.Name = "pb2";
      this.pb2.Size = new System.Drawing.Size(37, 37);
      this.pb2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      // 
      // pb1
      // 
      this.pb1.Location = new System.Drawing.Point(6, 26);
      this.pb1.Name = "pb1";
      this.pb1.Size = new System.Drawing.Size(37, 37);
      this.pb1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      // 
      // lblStep2
      // 
      this.lblStep2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
      this.lblStep2.Location = new System.Drawing.Point(49, 76);
      this.lblStep2.Name = "lblStep2";
      this.lblStep2.Size = new System.Drawing.Size(170, 101);
      this.lblStep2.Text = "If unattended...";
      // 
      // pnlDivider
      // 
      this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlDivider.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pnlDivider.Location = new System.Drawing.Point(0, 69);
      this.pnlDivider.Name = "pnlDivider";
      this.pnlDivider.Size = new System.Drawing.Size(240, 1);
      // 
      // lblStep1
      // 
      this.lblStep1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
      this.lblStep1.Location = new System.Drawing.Point(53, 31);
      this.lblStep1.Name = "lblStep1";
      this.lblStep1.Size = new System.Drawing.Size(179, 20);
      this.lblStep1.Text = "Set inactivity timer";
      // 
      // lblInstructions
      // 
      this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
      this.lblInstructions.Location = new System.Drawing.Point(3, 3);
      this.lblInstructions.Name = "lblInstructions";
      this.lblInstructions.Size = new System.Drawing.Size(100, 20);
      this.lblInstructions.Text = "instructions";
      // 
      // pnlDivider2
      // 
      this.pnlDivider2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlDivider2.BackColor = System.Drawing.SystemColors.ControlDark;
      this.pnlDivider2.Location = new System.Drawing.Point(0, 180);
      this.pnlDivider2.Name = "pnlDivider2";
      this.pnlDivider2.Size = new System.Drawing.Size(240, 1);
      // 
      // pbAlarm
      // 
      this.pbAlarm.Location = new System.Drawing.Point(195, 136);
      this.pbAlarm.Name = "pbAlarm";
      this.pbAlarm.Size = new System.Drawing.Size(37, 37);
      this.pbAlarm.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      // 
      // lblStep3
      // 
      this.lblStep3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
      this.lblStep3.Location = new System.Drawing.Point(7, 184);
      this.lblStep3.Name = "lblStep3";
      this.lblStep3.Size = new System.Drawing.Size(226, 40);
      this.lblStep3.Text = "If needed, adjust...";
      // 
      // tbSensitivity
      // 
      this.tbSensitivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSensitivity.Enabled = false;
      this.tbSensitivity.Location = new System.Drawing.Point(21, 223);
      this.tbSensitivity.Name = "tbSensitivity";
      this.tbSensitivity.Size = new System.Drawing.Size(198, 21);
      this.tbSensitivity.Value = 4;
      this.tbSensitivity.TabIndex = 10;
      // 
      // lblHigh
      // 
      this.lblHigh.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
      this.lblHigh.Location = new System.Drawing.Point(24, 247);
      this.lblHigh.Name = "lblHigh";
      this.lblHigh.Size = new System.Drawing.Size(40, 20);
      this.lblHigh.Text = "high";
      // 
      // lblLow
      // 
      this.lblLow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblLow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
      this.lblLow.Location = new System.Drawing.Point(173, 248);
      this.lblLow.Name = "lblLow";
      this.lblLow.Size = new System.Drawing.Size(40, 20);
      this.lblLow.Text = "low";
      this.lblLow.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // InactivityInstructionsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.Controls.Add(this.lblLow);
      this.Controls.Add(this.lblHigh);
      this.Controls.Add(this.lblStep3);
      this.Controls.Add(this.pbAlarm);
      this.Controls.Add(this.pnlDivider2);
      this.Controls.Add(this.pb2);
      this.Controls.Add(this.pb1);
      this.Controls.Add(this.lblStep2);
      this.Controls.Add(this.pnlDivider);
      this.Controls.Add(this.lblStep1);
      this.Controls.Add(this.lblInstructions);
      this.Controls.Add(this.tbSensitivity);
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "InactivityInstructionsForm";
      this.Text = "InactivityInstructionsForm";
      ((System.ComponentModel.ISupportInitialize)(this.pb2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbAlarm)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.MainMenu mainMenu1;
    private Intermec.Components.UI.AlphaPictureBox pb2;
    private Intermec.Components.UI.AlphaPictureBox pb1;
    private System.Windows.Forms.Label lblStep2;
    private System.Windows.Forms.Panel pnlDivider;
    private System.Windows.Forms.Label lblStep1;
    private System.Windows.Forms.Label lblInstructions;
    private System.Windows.Forms.Panel pnlDivider2;
    private Intermec.Components.UI.AlphaPictureBox pbAlarm;
    private System.Windows.Forms.Label lblStep3;
    private System.Windows.Forms.TrackBar tbSensitivity;
    private System.Windows.Forms.Label lblHigh;
    private System.Windows.Forms.Label lblLow;
  }
}
