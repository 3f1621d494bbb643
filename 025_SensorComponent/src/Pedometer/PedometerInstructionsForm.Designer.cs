namespace SensorComponent.Pedometer {
        partial class PedometerInstructionsForm {
                /// <summary>
                /// Required designer variable.
                /// </summary>
                private System.ComponentModel.IContainer components = null;
                private System.Windows.Forms.MainMenu mainMenu1;
                private System.Windows.Forms.Label lblInstructions;
                private System.Windows.Forms.Label lblStep1;
                private System.Windows.Forms.Panel pnlDivider;
                private System.Windows.Forms.Label lblStep2;
                private Intermec.Components.UI.AlphaPictureBox pb1;
                private Intermec.Components.UI.AlphaPictureBox pb2;
                private Intermec.Components.UI.AlphaPictureBox pbSet;
                private Intermec.Components.UI.AlphaPictureBox pbWalking;
                private Intermec.Components.UI.AlphaPictureBox pbSet2;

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

                /// <summary>
                /// Required method for Designer support - do not modify
                /// the contents of this method with the code editor.
                /// </summary>
                private void InitializeComponent() {
                        this.mainMenu1 = new System.Windows.Forms.MainMenu();
                        this.lblInstructions = new System.Windows.Forms.Label();
                        this.lblStep1 = new System.Windows.Forms.Label();
                        this.pnlDivider = new System.Windows.Forms.Panel();
                        this.lblStep2 = new System.Windows.Forms.Label();
                        this.pb1 = new Intermec.Components.UI.AlphaPictureBox();
                        this.pb2 = new Intermec.Components.UI.AlphaPictureBox();
                        this.pbSet = new Intermec.Components.UI.AlphaPictureBox();
                        this.pbWalking = new Intermec.Components.UI.AlphaPictureBox();
                        this.pbSet2 = new Intermec.Components.UI.AlphaPictureBox();
                        ((System.ComponentModel.ISupportInitialize)(this.pb1)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pb2)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbSet)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbWalking)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbSet2)).BeginInit();
                        this.SuspendLayout();

                        // lblInstructions
                        this.lblInstructions.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblInstructions.Location = new System.Drawing.Point(3, 9);
                        this.lblInstructions.Name = "lblInstructions";
                        this.lblInstructions.Size = new System.Drawing.Size(100, 20);
                        this.lblInstructions.Text = "instructions";

                        // lblStep1
                        this.lblStep1.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblStep1.Location = new System.Drawing.Point(53, 48);
                        this.lblStep1.Name = "lblStep1";
                        this.lblStep1.Size = new System.Drawing.Size(179, 20);
                        this.lblStep1.Text = "Press";

                        // pnlDivider
                        this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
                        this.pnlDivider.Location = new System.Drawing.Point(0, 129);
                        this.pnlDivider.Name = "pnlDivider";
                        this.pnlDivider.Size = new System.Drawing.Size(240, 1);

                        // lblStep2
                        this.lblStep2.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
                        this.lblStep2.Location = new System.Drawing.Point(49, 156);
                        this.lblStep2.Name = "lblStep2";
                        this.lblStep2.Size = new System.Drawing.Size(188, 55);
                        this.lblStep2.Text = "To recalibrate...";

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

                        //pbSet
                        this.pbSet.Location = new System.Drawing.Point(85, 45);
                        this.pbSet.Name = "pbSet";
                        this.pbSet.Size = new System.Drawing.Size(37, 20);

                        //pbWalking
                        this.pbWalking.Location = new System.Drawing.Point(168, 24);
                        this.pbWalking.Name = "pbWalking";
                        this.pbWalking.Size = new System.Drawing.Size(55, 93);

                        //pbSet2
                        this.pbSet2.Location = new System.Drawing.Point(70, 192);
                        this.pbSet2.Name = "pbSet2";
                        this.pbSet2.Size = new System.Drawing.Size(37, 20);

                        // PedometerInstructionsForm
                        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                        this.AutoScroll = true;
                        this.ClientSize = new System.Drawing.Size(240, 268);
                        this.Controls.Add(this.pbSet2);
                        this.Controls.Add(this.pbWalking);
                        this.Controls.Add(this.pbSet);
                        this.Controls.Add(this.pb2);
                        this.Controls.Add(this.pb1);
                        this.Controls.Add(this.lblStep2);
                        this.Controls.Add(this.pnlDivider);
                        this.Controls.Add(this.lblStep1);
                        this.Controls.Add(this.lblInstructions);
                        this.Menu = this.mainMenu1;
                        this.MinimizeBox = false;
                        this.Name = "PedometerInstructionsForm";
                        this.Text = "PedometerInstructionsForm";
                        ((System.ComponentModel.ISupportInitialize)(this.pb1)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pb2)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbSet)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbWalking)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(this.pbSet2)).EndInit();
                        this.ResumeLayout(false);
                }

                #endregion
        }
}
