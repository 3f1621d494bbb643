namespace SensorComponent.ScanGesture {
        partial class ScanGestureForm {
                /// <summary>
                /// Required designer variable.
                /// </summary>
                private System.ComponentModel.IContainer components = null;
                private System.Windows.Forms.MainMenu mainMenu1;
                private System.Windows.Forms.Label lblScanned;
                private System.Windows.Forms.TextBox txtBarcode;
                private System.Windows.Forms.Label lblAccepted;
                private System.Windows.Forms.Label lblRejected;
                private System.Windows.Forms.ListBox lbAccepted;
                private System.Windows.Forms.ListBox lbRejected;
                private System.Windows.Forms.Panel pnlDivider;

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
                        this.lblScanned = new System.Windows.Forms.Label();
                        this.txtBarcode = new System.Windows.Forms.TextBox();
                        this.lblAccepted = new System.Windows.Forms.Label();
                        this.lblRejected = new System.Windows.Forms.Label();
                        this.lbAccepted = new System.Windows.Forms.ListBox();
                        this.lbRejected = new System.Windows.Forms.ListBox();
                        this.pnlDivider = new System.Windows.Forms.Panel();
                        this.SuspendLayout();

                        // lblScanned
                        this.lblScanned.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                        this.lblScanned.Location = new System.Drawing.Point(14, 10);
                        this.lblScanned.Name = "lblScanned";
                        this.lblScanned.Size = new System.Drawing.Size(213, 20);
                        this.lblScanned.Text = "barcode scanned";

                        // txtBarcode
                        this.txtBarcode.Location = new System.Drawing.Point(14, 33);
                        this.txtBarcode.Name = "txtBarcode";
                        this.txtBarcode.ReadOnly = true;
                        this.txtBarcode.Size = new System.Drawing.Size(213, 21);
                        this.txtBarcode.TabIndex = 1;

                        // lblAccepted
                        this.lblAccepted.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                        this.lblAccepted.Location = new System.Drawing.Point(14, 70);
                        this.lblAccepted.Name = "lblAccepted";
                        this.lblAccepted.Size = new System.Drawing.Size(213, 20);
                        this.lblAccepted.Text = "barcodes accepted";

                        // lblRejected
                        this.lblRejected.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                        this.lblRejected.Location = new System.Drawing.Point(14, 171);
                        this.lblRejected.Name = "lblRejected";
                        this.lblRejected.Size = new System.Drawing.Size(213, 20);
                        this.lblRejected.Text = "barcodes rejected";

                        // lbAccepted
                        this.lbAccepted.Location = new System.Drawing.Point(14, 93);
                        this.lbAccepted.Name = "lbAccepted";
                        this.lbAccepted.Size = new System.Drawing.Size(213, 72);
                        this.lbAccepted.TabIndex = 6;

                        // lbRejected
                        this.lbRejected.Location = new System.Drawing.Point(14, 194);
                        this.lbRejected.Name = "lbRejected";
                        this.lbRejected.Size = new System.Drawing.Size(213, 72);
                        this.lbRejected.TabIndex = 7;

                        // pnlDivider
                        this.pnlDivider.BackColor = System.Drawing.Color.Black;
                        this.pnlDivider.Location = new System.Drawing.Point(0, 60);
                        this.pnlDivider.Name = "pnlDivider";
                        this.pnlDivider.Size = new System.Drawing.Size(240, 1);

                        // ScanGestureForm
                        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                        this.AutoScroll = true;
                        this.ClientSize = new System.Drawing.Size(240, 268);
                        this.Controls.Add(this.pnlDivider);
                        this.Controls.Add(this.lbRejected);
                        this.Controls.Add(this.lbAccepted);
                        this.Controls.Add(this.lblRejected);
                        this.Controls.Add(this.lblAccepted);
                        this.Controls.Add(this.txtBarcode);
                        this.Controls.Add(this.lblScanned);
                        this.Menu = this.mainMenu1;
                        this.MinimizeBox = false;
                        this.Name = "ScanGestureForm";
                        this.Text = "ScanGestureForm";
                        this.ResumeLayout(false);
                }

                #endregion
        }
}
