using Intermec.Components.UI;
using System.Windows.Forms;
using System.ComponentModel;

namespace SignatureCaptureComponent
{
    partial class SignatureCaptureForm
    {
        #region Enum
        private enum Buttons : int
        {
            Unused = 0,    // Unused so that all buttons have a zero based index.
            Discard = 1,
            ZoomOut = 2,
            ZoomIn = 3,
            Save = 4
        }
        #endregion

        private IContainer components = null;
        private MainMenu mainMenu1;
        private Label labelCaptureInstructions;
        private ImageViewerWithButtons imageViewer;
        private TransparentLabel labelImageName;
        private MenuItem menuItemOptions;
        private MenuItem menuItemExit;
        private TransparentLabel labelGuidance;
        private MenuItem miSendToServer;

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.menuItemOptions = new MenuItem();
            this.menuItemExit = new MenuItem();
            this.labelCaptureInstructions = new Label();
            this.labelImageName = new TransparentLabel();
            this.labelGuidance = new TransparentLabel();
            this.imageViewer = new ImageViewerWithButtons();
            this.miSendToServer = new MenuItem();
            this.imageViewer.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.miSendToServer);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit Signature Capture";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // labelCaptureInstructions
            // 
            this.labelCaptureInstructions.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.labelCaptureInstructions.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCaptureInstructions.Location = new System.Drawing.Point(3, 8);
            this.labelCaptureInstructions.Name = "labelCaptureInstructions";
            this.labelCaptureInstructions.Size = new System.Drawing.Size(233, 252);
            this.labelCaptureInstructions.Text = "Ready to scan...";
            this.labelCaptureInstructions.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelImageName
            // 
            this.labelImageName.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.labelImageName.BackColor = System.Drawing.Color.White;
            this.labelImageName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelImageName.ForeColor = System.Drawing.Color.Black;
            this.labelImageName.Location = new System.Drawing.Point(0, 189);
            this.labelImageName.Name = "labelImageName";
            this.labelImageName.Size = new System.Drawing.Size(240, 25);
            this.labelImageName.TabIndex = 0;
            this.labelImageName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imageViewer
            // 
            this.imageViewer.Controls.Add(this.labelImageName);
            this.imageViewer.Dock = DockStyle.Fill;
            this.imageViewer.Location = new System.Drawing.Point(0, 0);
            this.imageViewer.Name = "imageViewer";
            this.imageViewer.Size = new System.Drawing.Size(240, 268);
            this.imageViewer.TabIndex = 4;
            this.imageViewer.Visible = false;
            this.imageViewer.ButtonClick += new IndexedEventHandler(this.imageViewer_ButtonClick);
            // 
            // labelGuidance
            // 
            this.labelGuidance.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.labelGuidance.BackColor = System.Drawing.Color.White;
            this.labelGuidance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelGuidance.ForeColor = System.Drawing.Color.Black;
            this.labelGuidance.Location = new System.Drawing.Point(0, 189);
            this.labelGuidance.Name = "labelGuidance";
            this.labelGuidance.Size = new System.Drawing.Size(240, 50);
            this.labelGuidance.TabIndex = 0;
            this.labelGuidance.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelGuidance.Visible = false;
            // 
            // miSendToServer
            // 
            this.miSendToServer.Text = "Send to Server";
            this.miSendToServer.Click += new System.EventHandler(this.miSendToServer_Click);
            // 
            // SignatureCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.imageViewer);
            this.Controls.Add(this.labelCaptureInstructions);
            this.Controls.Add(this.labelGuidance);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "SignatureCaptureForm";
            this.Text = "Signature Capture";
            this.Load += new System.EventHandler(this.SignatureCaptureForm_Load);
            this.Closing += new CancelEventHandler(this.SignatureCaptureForm_Closing);
            this.KeyDown += new KeyEventHandler(this.SignatureCaptureForm_KeyDown);
            this.imageViewer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
