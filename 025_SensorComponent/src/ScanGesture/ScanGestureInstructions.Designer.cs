namespace SensorComponent.ScanGesture {
        partial class ScanGestureInstructions {
                /// <summary>
                /// Required designer variable.
                /// </summary>
                private System.ComponentModel.IContainer components = null;
                private System.Windows.Forms.MainMenu mainMenu1;
                private System.Windows.Forms.Label lblInstructions;
                private System.Windows.Forms.Label lblStep1;
                private System.Windows.Forms.Panel pnlDivider;
                private System.Windows.Forms.Label lblStep2;
                private System.Windows.Forms.Label lblStep3;
                private Intermec.Components.UI.AlphaPictureBox pb1;
                private Intermec.Components.UI.AlphaPictureBox pb2;

                /// <summary>
                /// Clean up any resources being used.
                /// </summary>
                /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
                protected override void Dispose(bool disposing) {
                        if (disposing && (components != null)) {
                                components.Dispose();
                        }
                        base.Dispose(disposing);
                }

                #region Windows Form Designer generated code

                private void InitializeComponent() {
                        this.mainMenu1 = new System.Windows.Forms.MainMenu();
                        this.lblInstructions = new System.Windows.Forms.Label();
                        this.lblStep1 = new System.Windows.Forms.Label();
                        this.pnlDivider = new System.Windows.Forms.Panel();
                        this.lblStep2 = new System.Windows.Forms.Label();
                        this.lblStep3 = new System.Windows.Forms.Label();
                        this.pb1 = new Intermec.Components.UI.AlphaPictureBox();
                        this.pb2 = new Intermec.Components.UI.AlphaPictureBox();
                        ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pb2)).BeginInit();
                        this.SuspendLayout();

                        // lblInstructions
                        this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblInstructions.Location = new System.Drawing.Point(3, 9);
                        this.lblInstructions.Name = "lblInstructions";
                        this.lblInstructions.Size = new System.Drawing.Size(100, 20);
                        this.lblInstructions.Text = "instructions";

                        // lblStep1
                        this.lblStep1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblStep1.Location = new System.Drawing.Point(49, 40);
                        this.lblStep1.Name = "lblStep1";
                        this.lblStep1.Size = new System.Drawing.Size(188, 80);
                        this.lblStep1.Text = "Tip";

                        // pnlDivider
                        this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
                        this.pnlDivider.Location = new System.Drawing.Point(0, 129);
                        this.pnlDivider.Name = "pnlDivider";
                        this.pnlDivider.Size = new System.Drawing.Size(240, 1);

                        // lblStep2
                        this.lblStep2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblStep2.Location = new System.Drawing.Point(49, 143);
                        this.lblStep2.Name = "lblStep2";
                        this.lblStep2.Size = new System.Drawing.Size(188, 60);
                        this.lblStep2.Text = "Tilt right";

                        // lblStep3
                        this.lblStep3.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblStep3.Location = new System.Drawing.Point(49, 206);
                        this.lblStep3.Name = "lblStep3";
                        this.lblStep3.Size = new System.Drawing.Size(188, 55);
                        this.lblStep3.Text = "Tilt left";

                        // pb1
                        this.pb1.Location = new System.Drawing.Point(6, 40);
                        this.pb1.Name = "pb1";
                        this.pb1.Size = new System.Drawing.Size(37, 37);
                        this.pb1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

                        // pb2
                        this.pb2.Location = new System.Drawing.Point(6, 143);
                        this.pb2.Name = "pb2";
                        this.pb2.Size = new System.Drawing.Size(37, 37);
                        this.pb2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

                        // ScanGestureInstructions
                        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                        this.AutoScroll = true;
                        this.ClientSize = new System.Drawing.Size(240, 268);
                        this.Controls.Add(this.pb2);
                        this.Controls.Add(this.pb1);
                        this.Controls.Add(this.lblStep3);
                        this.Controls.Add(this.lblStep2);
                        this.Controls.Add(this.pnlDivider);
                        this.Controls.Add(this.lblStep1);
                        this.Controls.Add(this.lblInstructions);
                        this.Menu = this.mainMenu1;
                        this.MinimizeBox = false;
                        this.Name = "ScanGestureInstructions";
                        this.Text = "ScanGestureInstructions";
                        ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pb2)).EndInit();
                        this.ResumeLayout(false);
                }

                #endregion
        }
}
