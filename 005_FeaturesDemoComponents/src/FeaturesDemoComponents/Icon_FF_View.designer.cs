namespace FeaturesDemoComponents
{
    partial class Icon_FF_View
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewIcons = new System.Windows.Forms.ListView();
            this.mainMenu1 = new System.Windows.Forms.MenuStrip();
            this.aboutToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu1.SuspendLayout();
            this.SuspendLayout();
            //
            // listViewIcons
            //
            this.listViewIcons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewIcons.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewIcons.Location = new System.Drawing.Point(0, 24);
            this.listViewIcons.MultiSelect = false;
            this.listViewIcons.Name = "listViewIcons";
            this.listViewIcons.Size = new System.Drawing.Size(292, 249);
            this.listViewIcons.TabIndex = 0;
            this.listViewIcons.UseCompatibleStateImageBehavior = false;
            this.listViewIcons.View = System.Windows.Forms.View.Tile;
            this.listViewIcons.DoubleClick += new System.EventHandler(this.listViewIcons_DoubleClick);
            //
            // mainMenu1
            //
            this.mainMenu1.Location = new System.Drawing.Point(0, 0);
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.Size = new System.Drawing.Size(292, 24);
            this.mainMenu1.TabIndex = 1;
            this.mainMenu1.Text = "menuStrip1";
            //
            // aboutToolStripItem
            //
            this.aboutToolStripItem.Name = "aboutToolStripItem";
            this.aboutToolStripItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripItem.Text = "About";
            this.aboutToolStripItem.Click += new System.EventHandler(this.aboutToolStripItem_Click);
            //
            // Icon_FF_View
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(310, 125);
            this.Controls.Add(this.listViewIcons);
            this.Controls.Add(this.mainMenu1);
            this.MainMenuStrip = this.mainMenu1;
            this.Name = "Icon_FF_View";
            this.Text = "Icon_FF_View";
            this.mainMenu1.ResumeLayout(false);
            this.mainMenu1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ListView listViewIcons;
        private System.Windows.Forms.MenuStrip mainMenu1;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripItem;
    }
}
