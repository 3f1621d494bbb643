namespace SensorComponent.Pedometer {
        partial class PedometerForm {
                /// <summary>
                /// Required designer variable.
                /// </summary>
                private System.ComponentModel.IContainer components = null;
                private System.Windows.Forms.MainMenu mainMenu1;
                private System.Windows.Forms.MenuItem miCalibrate;
                private System.Windows.Forms.Label lblCount;
                private Graph graphSteps;
                private System.Windows.Forms.Label lblSteps;
                private Intermec.Components.UI.TransparentLabel lblGraph;
                private System.Windows.Forms.Panel pnlDivider;
                private System.Windows.Forms.Label lblSpacer;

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
                        this.miCalibrate = new System.Windows.Forms.MenuItem();
                        this.lblCount = new System.Windows.Forms.Label();
                        this.lblSteps = new System.Windows.Forms.Label();
                        this.pnlDivider = new System.Windows.Forms.Panel();
                        this.lblSpacer = new System.Windows.Forms.Label();
                        this.graphSteps = new Graph();
                        this.lblGraph = new Intermec.Components.UI.TransparentLabel();
                        this.graphSteps.SuspendLayout();
                        this.SuspendLayout();

                        // mainMenu1
                        this.mainMenu1.MenuItems.Add(this.miCalibrate);

                        // miCalibrate
                        this.miCalibrate.Text = "Set";
                        this.miCalibrate.Click += new System.EventHandler(this.miCalibrate_Click);

                        // lblCount
                        this.lblCount.Dock = System.Windows.Forms.DockStyle.Top;
                        this.lblCount.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Bold);
                        this.lblCount.Location = new System.Drawing.Point(0, 50);
                        this.lblCount.Name = "lblCount";
                        this.lblCount.Size = new System.Drawing.Size(240, 38);
                        this.lblCount.Text = "0";
                        this.lblCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;

                        // lblSteps
                        this.lblSteps.Dock = System.Windows.Forms.DockStyle.Top;
                        this.lblSteps.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
                        this.lblSteps.Location = new System.Drawing.Point(0, 20);
                        this.lblSteps.Name = "lblSteps";
                        this.lblSteps.Size = new System.Drawing.Size(240, 30);
                        this.lblSteps.Text = "Count";
                        this.lblSteps.TextAlign = System.Drawing.ContentAlignment.TopCenter;

                        // pnlDivider
                        this.pnlDivider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
                        this.pnlDivider.Location = new System.Drawing.Point(3, 145);
                        this.pnlDivider.Name = "pnlDivider";
                        this.pnlDivider.Size = new System.Drawing.Size(240, 1);

                        // lblSpacer
                        this.lblSpacer.Dock = System.Windows.Forms.DockStyle.Top;
                        this.lblSpacer.Location = new System.Drawing.Point(0, 0);
                        this.lblSpacer.Name = "lblSpacer";
                        this.lblSpacer.Text = " ";
                        this.lblSpacer.Size = new System.Drawing.Size(240, 20);

                        // graphSteps
                        this.graphSteps.Controls.Add(this.lblGraph);
                        this.graphSteps.Dock = System.Windows.Forms.DockStyle.Bottom;
                        this.graphSteps.Location = new System.Drawing.Point(0, 148);
                        this.graphSteps.Name = "graphSteps";
                        this.graphSteps.Size = new System.Drawing.Size(240, 120);
                        this.graphSteps.TabIndex = 1;

                        // lblGraph
                        this.lblGraph.Location = new System.Drawing.Point(0, 3);
                        this.lblGraph.Name = "lblGraph";
                        this.lblGraph.Size = new System.Drawing.Size(86, 26);
                        this.lblGraph.TabIndex = 2;
                        this.lblGraph.Text = "Graph";

                        // PedometerForm
                        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                        this.AutoScroll = true;
                        this.ClientSize = new System.Drawing.Size(240, 268);
                        this.Controls.Add(this.pnlDivider);
                        this.Controls.Add(this.lblCount);
                        this.Controls.Add(this.lblSteps);
                        this.Controls.Add(this.graphSteps);
                        this.Controls.Add(this.lblSpacer);
                        this.Menu = this.mainMenu1;
                        this.MinimizeBox = false;
                        this.Name = "PedometerForm";
                        this.Text = "PedometerForm";
                        this.graphSteps.ResumeLayout(false);
                        this.ResumeLayout(false);

                }

                #endregion
        }
}
