using System;
using Intermec.Components.UI;
using System.Windows.Forms;

namespace Intermec.Components.Gallery
{
    partial class GalleryForm
    {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;

        private TransparentLabel labelImageName;
        private MenuItem menuItemOptions;
        private MenuItem menuItemSeparator1;
        private MenuItem menuItemDeleteAllFiles;
        private MenuItem menuItemExit;
        private Intermec.Components.UI.ImageViewerWithButtons imageViewer;
        private SelectThumbnail selectThumbnail;
        private MenuItem menuItemImageInfo;
        private MenuItem menuItemThumbnails;
        private Label lblNoImages;
        private MenuItem menuItemSendToServer;
        

        /// <summary>
        /// Required for Windows Form Designer support
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// This method is required for Windows Form Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemImageInfo = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteAllFiles = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemThumbnails = new System.Windows.Forms.MenuItem();
            this.labelImageName = new Intermec.Components.UI.TransparentLabel();
            this.imageViewer = new Intermec.Components.UI.ImageViewerWithButtons();
            this.selectThumbnail = new Intermec.Components.UI.SelectThumbnail();
            this.lblNoImages = new System.Windows.Forms.Label();
            this.menuItemSendToServer = new System.Windows.Forms.MenuItem();
            this.imageViewer.SuspendLayout();
            this.SuspendLayout();
            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            this.mainMenu1.MenuItems.Add(this.menuItemThumbnails);
            //
            // menuItemOptions
            //
            this.menuItemOptions.MenuItems.Add(this.menuItemSendToServer);
            this.menuItemOptions.MenuItems.Add(this.menuItemImageInfo);
            this.menuItemOptions.MenuItems.Add(this.menuItemDeleteAllFiles);
            this.menuItemOptions.MenuItems.Add(this.menuItemSeparator1);
            this.menuItemOptions.MenuItems.Add(this.menuItemExit);
            this.menuItemOptions.Text = "Options";
            //
            // menuItemImageInfo
            //
            this.menuItemImageInfo.Text = "View Image Info";
            this.menuItemImageInfo.Click += new System.EventHandler(this.menuItemImageInfo_Click);
            //
            // menuItemDeleteAllFiles
            //
            this.menuItemDeleteAllFiles.Text = "Delete All Images";
            this.menuItemDeleteAllFiles.Click += new System.EventHandler(this.menuItemDeleteAllFiles_Click);
            //
            // menuItemSeparator1
            //
            this.menuItemSeparator1.Text = "-";
            //
            // menuItemExit
            //
            this.menuItemExit.Text = "Exit Gallery";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            //
            // menuItemThumbnails
            //
            this.menuItemThumbnails.Enabled = false;
            this.menuItemThumbnails.Text = "Thumbnails";
            this.menuItemThumbnails.Click += new System.EventHandler(this.menuItemThumbnails_Click);
            //
            // labelImageName
            //
            this.labelImageName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.labelImageName.BackColor = System.Drawing.Color.White;
            this.labelImageName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelImageName.ForeColor = System.Drawing.Color.Black;
            this.labelImageName.Location = new System.Drawing.Point(3, 195);
            this.labelImageName.Name = "labelImageName";
            this.labelImageName.Size = new System.Drawing.Size(234, 25);
            this.labelImageName.TabIndex = 7;
            this.labelImageName.Text = "Image Name";
            this.labelImageName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // imageViewer
            //
            this.imageViewer.Controls.Add(this.labelImageName);
            this.imageViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageViewer.Location = new System.Drawing.Point(0, 0);
            this.imageViewer.Name = "imageViewer";
            this.imageViewer.Size = new System.Drawing.Size(240, 268);
            this.imageViewer.TabIndex = 5;
            this.imageViewer.ButtonClick += new Intermec.Components.UI.IndexedEventHandler(this.imageViewer_ButtonClick);
            //
            // selectThumbnail
            //
            this.selectThumbnail.Columns = 1;
            this.selectThumbnail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectThumbnail.Location = new System.Drawing.Point(0, 0);
            this.selectThumbnail.MaintainAspectRatio = true;
            this.selectThumbnail.Name = "selectThumbnail";
            this.selectThumbnail.Rows = 1;
            this.selectThumbnail.Size = new System.Drawing.Size(240, 268);
            this.selectThumbnail.TabIndex = 6;
            this.selectThumbnail.ImageSelected += new EventHandler<ImageSelectedEventArgs>(this.selectThumbnail_ImageSelected);
            this.selectThumbnail.StartedDrawing += new System.EventHandler(this.selectThumbnail_StartedDrawing);
            this.selectThumbnail.FinishedDrawing += new System.EventHandler(this.selectThumbnail_FinishedDrawing);
            this.selectThumbnail.CenterImageChanged += new EventHandler<ImageSelectedEventArgs>(this.selectThumbnail_CenterImageChanged);
            //
            // lblNoImages
            //
            this.lblNoImages.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblNoImages.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblNoImages.Location = new System.Drawing.Point(14, 61);
            this.lblNoImages.Name = "lblNoImages";
            this.lblNoImages.Size = new System.Drawing.Size(214, 63);
            this.lblNoImages.Text = "No Images Found";
            this.lblNoImages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // menuItemSendToServer
            //
            this.menuItemSendToServer.Text = "Send to Sever";
            this.menuItemSendToServer.Click += new System.EventHandler(this.menuItemSendToServer_Click);
            //
            // GalleryForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.imageViewer);
            this.Controls.Add(this.selectThumbnail);
            this.Controls.Add(this.lblNoImages);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "GalleryForm";
            this.Text = "Gallery";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GalleryForm_KeyDown);
            this.imageViewer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
