using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FeaturesDemoComponents;
using Intermec.Components;

namespace InkCaptureComponent
{
    /// <summary>
    /// A form that serves as the primary view class for 
    /// capturing a signature.
    /// </summary>
    public class Capture_FF_View : Form, ICaptureView
    {
        #region Private Attributes

        private System.ComponentModel.IContainer components = null;

        private MenuStrip menuStrip1;

        private InkCaptureArea inkCaptureArea1;

        private ToolStripMenuItem fileToolStripMenuItem;

        private ToolStripMenuItem editToolStripMenuItem;

        private ToolStripMenuItem saveAsToolStripMenuItem;

        private ToolStripMenuItem exitToolStripMenuItem;

        private ToolStripMenuItem selectColorToolStripMenuItem;

        private ToolStripMenuItem undoToolStripMenuItem;

        private ToolStripMenuItem penSizeToolStripMenuItem;

        private ToolStripMenuItem smallToolStripMenuItem;

        private ToolStripMenuItem mediumToolStripMenuItem;

        private ToolStripMenuItem largeToolStripMenuItem;

        private ToolStripMenuItem xLargeToolStripMenuItem;

        private ToolStripMenuItem clearToolStripMenuItem;

        /// <summary>
        /// The wheel is created when the field is initialised, not in InitializeComponent, so it
        /// already exists when InitializeComponent sets its layout and hooks its event.
        /// </summary>
        private ColorWheel colorSelection = new ColorWheel();

        private System.Drawing.Image backgroundImage;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Capture_FF_View"/> class.
        /// </summary>
        public Capture_FF_View() 
        {
            this.InitializeComponent();
            // This must run after InitializeComponent because it sets properties on controls
            // created there, and it replaces the designer's fixed texts with resource strings.
            this.InitializeControls();
        }

        #endregion

        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.inkCaptureArea1 = new InkCaptureArea();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.selectColorToolStripMenuItem = new ToolStripMenuItem();
            this.undoToolStripMenuItem = new ToolStripMenuItem();
            this.penSizeToolStripMenuItem = new ToolStripMenuItem();
            this.smallToolStripMenuItem = new ToolStripMenuItem();
            this.mediumToolStripMenuItem = new ToolStripMenuItem();
            this.largeToolStripMenuItem = new ToolStripMenuItem();
            this.xLargeToolStripMenuItem = new ToolStripMenuItem();
            this.clearToolStripMenuItem = new ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();

            // menuStrip1

            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(284, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.editToolStripMenuItem});

            // fileToolStripMenuItem

            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.saveAsToolStripMenuItem,
                this.exitToolStripMenuItem});

            // editToolStripMenuItem

            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.selectColorToolStripMenuItem,
                this.undoToolStripMenuItem,
                this.penSizeToolStripMenuItem,
                this.clearToolStripMenuItem});

            // inkCaptureArea1

            this.inkCaptureArea1.Dock = DockStyle.Fill;
            this.inkCaptureArea1.Location = new Point(0, 24);
            this.inkCaptureArea1.Name = "inkCaptureArea1";
            this.inkCaptureArea1.PenColor = Color.Black;
            this.inkCaptureArea1.PenWidth = 2F;
            this.inkCaptureArea1.PressedDown = false;
            this.inkCaptureArea1.Size = new Size(284, 238);
            this.inkCaptureArea1.TabIndex = 1;
            this.inkCaptureArea1.Text = "inkCaptureArea1";

            // colorSelection

            this.colorSelection.Dock = DockStyle.Fill;
            this.colorSelection.Location = new Point(0, 24);
            this.colorSelection.Name = "colorSelection";
            this.colorSelection.Size = new Size(284, 238);
            this.colorSelection.TabIndex = 1;
            this.colorSelection.Text = "colorSelection";
            this.colorSelection.Visible = false;
            this.colorSelection.ColorSelected += new EventHandler(this.colorSelection_ColorSelected);

            // saveAsToolStripMenuItem

            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new Size(152, 22);
            this.saveAsToolStripMenuItem.Text = "SaveAs";
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);

            // exitToolStripMenuItem

            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(152, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);

            // selectColorToolStripMenuItem

            this.selectColorToolStripMenuItem.Name = "selectColorToolStripMenuItem";
            this.selectColorToolStripMenuItem.Size = new Size(152, 22);
            this.selectColorToolStripMenuItem.Text = "SelectColor";
            this.selectColorToolStripMenuItem.Click += new EventHandler(this.selectColorToolStripMenuItem_Click);

            // undoToolStripMenuItem

            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.Size = new Size(152, 22);
            this.undoToolStripMenuItem.Text = "Undo";
            this.undoToolStripMenuItem.Click += new EventHandler(this.undoToolStripMenuItem_Click);

            // penSizeToolStripMenuItem

            this.penSizeToolStripMenuItem.Name = "penSizeToolStripMenuItem";
            this.penSizeToolStripMenuItem.Size = new Size(152, 22);
            this.penSizeToolStripMenuItem.Text = "PenSize";
            this.penSizeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.smallToolStripMenuItem,
                this.mediumToolStripMenuItem,
                this.largeToolStripMenuItem,
                this.xLargeToolStripMenuItem});

            // smallToolStripMenuItem

            this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
            this.smallToolStripMenuItem.Size = new Size(152, 22);
            this.smallToolStripMenuItem.Text = "Small";
            this.smallToolStripMenuItem.Checked = true;
            this.smallToolStripMenuItem.Click += new EventHandler(this.smallToolStripMenuItem_Click);

            // mediumToolStripMenuItem

            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new Size(152, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.Click += new EventHandler(this.mediumToolStripMenuItem_Click);

            // largeToolStripMenuItem

            this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
            this.largeToolStripMenuItem.Size = new Size(152, 22);
            this.largeToolStripMenuItem.Text = "Large";
            this.largeToolStripMenuItem.Click += new EventHandler(this.largeToolStripMenuItem_Click);

            // xLargeToolStripMenuItem

            this.xLargeToolStripMenuItem.Name = "xLargeToolStripMenuItem";
            this.xLargeToolStripMenuItem.Size = new Size(152, 22);
            this.xLargeToolStripMenuItem.Text = "XLarge";
            this.xLargeToolStripMenuItem.Click += new EventHandler(this.xLargeToolStripMenuItem_Click);

            // clearToolStripMenuItem

            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new Size(152, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new EventHandler(this.clearToolStripMenuItem_Click);

            // Capture_FF_View

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Controls.Add(this.inkCaptureArea1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.colorSelection);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Capture_FF_View";
            this.Text = "Capture_FF_View";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitializeControls()
        {
            // set default text

            this.fileToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_File");
            this.editToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_Edit");

            this.Text = ResourceHelper.GetResourceString("CaptureView_Title");

            this.clearToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_Clear");
            this.exitToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_Exit");
            this.penSizeToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_PenSize");
            this.saveAsToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_SaveAs");
            this.undoToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_Undo");
            this.selectColorToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_SelectColor");

            this.largeToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_PenSize_Large");
            this.mediumToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_PenSize_Medium");
            this.smallToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_PenSize_Small");
            this.xLargeToolStripMenuItem.Text = ResourceHelper.GetResourceString("CaptureView_Menu_PenSize_XLarge");

            // set default pen width

            this.inkCaptureArea1.PenWidth = Intermec.Components.UI.Info.ScreenScale;
            // Small is the default width, so its check mark is set to match the width assigned on
            // the line above.
            this.UpdateWidthMenuItem(this.smallToolStripMenuItem);

            // set default background color

            this.inkCaptureArea1.BackColor = Color.White;

            // color picker

            this.colorSelection.Visible = false;
            // The wheel starts hidden on top of the z-order, so showing it later only needs
            // Visible set.
            this.colorSelection.BringToFront();

            // set icon

            string path = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            // CodeBase is a file URI. Its path is percent-escaped, so it is unescaped (for
            // example, %20 back to a space) before it is handed to ExtractAssociatedIcon, which
            // expects a file-system path.
            path = System.Uri.UnescapeDataString(new UriBuilder(path).Path);
            this.Icon = Icon.ExtractAssociatedIcon(path);
        }

        /// <summary>
        /// Updates the width menu item.
        /// </summary>
        /// <param name="selected">The selected.</param>
        private void UpdateWidthMenuItem(object selected)
        {
            // Items are matched by reference, and every drop-down item is cast to
            // ToolStripMenuItem, so a separator or other item type in this menu would throw
            // InvalidCastException. If nothing matches, every size is unchecked.
            for (int itemNumber = 0; itemNumber < this.penSizeToolStripMenuItem.DropDownItems.Count; itemNumber++)
            {
                if (this.penSizeToolStripMenuItem.DropDownItems[itemNumber] == selected)
                {
                    ((ToolStripMenuItem)this.penSizeToolStripMenuItem.DropDownItems[itemNumber]).Checked = true;
                }
                else
                {
                    ((ToolStripMenuItem)this.penSizeToolStripMenuItem.DropDownItems[itemNumber]).Checked = false;
                }
            }
        }

        /// <summary>
        /// Sets the color selection visible.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private void SetColorSelectionVisible(bool value)
        {
            this.colorSelection.Visible = value;

            if (this.colorSelection.Visible)
            {
                this.colorSelection.BringToFront();
                // The menu stays disabled until the wheel is hidden, either by a pick or by the
                // toggle.
                this.menuStrip1.Enabled = false;
            }
            else
            {
                // The wheel and the ink area both fill the client area, so sending the wheel back
                // lets the ink area receive pen input again.
                this.colorSelection.SendToBack();
                this.menuStrip1.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the clearToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Allow escape from color selection.  Yet do not register clear
            if (this.colorSelection.Visible)
            {
                // Hiding the wheel here goes through SetColorSelectionVisible, which does not copy
                // the wheel colour to the pen, unlike the Select Color toggle.
                this.SetColorSelectionVisible(false);
            }
            else 
            {
                this.inkCaptureArea1.Clear();
            }
        }

        /// <summary>
        /// Handles the Click event of the xLargeToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void xLargeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Pen sizes are multiples of ScreenScale: small 1x, medium 2x, large 4x, xlarge 8x.
            // With ScreenScale 2 they are 2, 4, 8 and 16.
            this.inkCaptureArea1.PenWidth = Intermec.Components.UI.Info.ScreenScale * 8;
            this.UpdateWidthMenuItem(sender);
        }

        /// <summary>
        /// Handles the Click event of the largeToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void largeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.inkCaptureArea1.PenWidth = Intermec.Components.UI.Info.ScreenScale * 4;
            this.UpdateWidthMenuItem(sender);
        }

        /// <summary>
        /// Handles the Click event of the mediumToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void mediumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.inkCaptureArea1.PenWidth = Intermec.Components.UI.Info.ScreenScale * 2;
            this.UpdateWidthMenuItem(sender);
        }

        /// <summary>
        /// Handles the Click event of the smallToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void smallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.inkCaptureArea1.PenWidth = Intermec.Components.UI.Info.ScreenScale;
            this.UpdateWidthMenuItem(sender);
        }

        /// <summary>
        /// Handles the Click event of the undoToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Allow escape from color selection.  Yet do not register undo
            if (this.colorSelection.Visible)
            {
                this.SetColorSelectionVisible(false);
            }
            else
            {
                this.inkCaptureArea1.Undo();
            }
        }

        /// <summary>
        /// Handles the Click event of the selectColorToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>        
        private void selectColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This toggles the wheel. When it closes this way, the wheel's current colour becomes
            // the pen colour even if no colour was picked.
            this.colorSelection.Visible = !this.colorSelection.Visible;

            if (this.colorSelection.Visible)
            {
                this.colorSelection.BringToFront();
                // The wheel starts from the current pen colour, so opening and closing it without
                // a pick leaves the pen unchanged.
                this.colorSelection.Color = this.inkCaptureArea1.PenColor;
                this.menuStrip1.Enabled = false;
            }
            else
            {
                this.colorSelection.SendToBack();
                this.inkCaptureArea1.PenColor = this.colorSelection.Color;
                this.menuStrip1.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the exitToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // raise an OK to exit

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the Click event of the saveAsToolStripMenuItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // raise the request save as event

            if (this.RequestSaveAs != null)
            {
                // With no subscribers, choosing Save As does nothing; the saving itself is left to
                // whoever handles this event.
                this.RequestSaveAs(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the ColorSelected event of the colorSelection control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void colorSelection_ColorSelected(object sender, EventArgs e)
        {
            //  Set the color

            this.inkCaptureArea1.PenColor = this.colorSelection.Color;

            // Hide the color selection

            this.SetColorSelectionVisible(false);
        }

        #endregion
        #region ICaptureView Members

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        /// <value>The background.</value>
        public System.Drawing.Image Background
        {
            get
            {
                return this.backgroundImage;
            }
            set
            {
                // Rotate image if it's vertical and the device is horozontal

                if (value != null)
                {
                    // Only portrait images are rotated; a square image fails the strict comparison
                    // and is left as it is.
                    if (value.Width < value.Height)
                    {
                        if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
                        {
                            // RotateFlip turns the passed image in place, so the caller's Image
                            // object is rotated as well as the copy shown here.
                            value.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        }
                    }

                    // Resize the form if the background is large, the next time the form activates it is
                    // moved to x=0 and y=0

                    if (value.Width > this.inkCaptureArea1.Width || value.Height > this.inkCaptureArea1.Height)
                    {
                        // The form only ever grows here, and it keeps the space taken by the menu
                        // and borders so the ink area ends up at least as big as the image. For
                        // example, with a 284x262 form, a 284x238 ink area and a 400x300 image,
                        // the new size is 400x324.
                        this.Size = new Size(
                            Math.Max(value.Width + (this.Width - this.inkCaptureArea1.Width), this.Width),
                            Math.Max(value.Height + (this.Height - this.inkCaptureArea1.Height), this.Height));
                    }
                }
                
                // The field and the ink area are set after any rotation and resize, so both get
                // the final image. A null value is stored too and clears the background.
                this.backgroundImage = value;

                this.inkCaptureArea1.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets the output image modified with ink.
        /// </summary>
        /// <value>The modified image.</value>
        public System.Drawing.Image ModifiedImage
        {
            get
            {
                // return the background with ink

                return this.inkCaptureArea1.Image;
            }
        }

        /// <summary>
        /// Allows the background to be set.
        /// </summary>
        public event System.EventHandler RequestChangeBackground;

        /// <summary>
        /// Request the save as event.
        /// </summary>
        public event System.EventHandler RequestSaveAs;

        #endregion

        #region IModal Members

        /// <summary>
        /// Wraps the MessageBox.Show(...) method.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The cation.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="defaultButton">The default button.</param>
        /// <returns> DialogResult value.</returns>
        public DialogResult Show(String text, String caption,
                                                   MessageBoxButtons buttons,
                                                   MessageBoxIcon icon,
                                                   MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Wraps the MessageBox.Show(...) method.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <returns> DialogResult value.</returns>
        public DialogResult Show(String text, String caption)
        {
            return MessageBox.Show(text, caption);
        }

        /// <summary>
        /// Wraps the MessageBox.Show(...) method.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns> DialogResult value.</returns>
        public DialogResult Show(String text)
        {
            return MessageBox.Show(text);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        public new void Dispose()
        {
            // check is dispose is happening on the same thread from which the control was created
            if (InvokeRequired)
            {
                // If the form is already disposed, a cross-thread call does nothing instead of
                // invoking onto a control that no longer has a handle.
                if (!IsDisposed)
                {
                    // Because this method hides Dispose with new, a call made through a Form or
                    // Component reference runs the base Dispose directly and skips this thread
                    // check.
                    System.Threading.ThreadStart ts = new System.Threading.ThreadStart(delegate()
                    {
                        // dispose on the same thread from which the controls were created
                        base.Dispose();
                    });
                    // Invoke blocks until the delegate has run on the creating thread, so the form
                    // is disposed by the time this method returns.
                    Invoke(ts);
                }
            }
            else
            {
                // dispose from current thread.
                // No need to invoke because current thread created the controls.
                base.Dispose();
            }
        }

        /// <summary>
        /// Show the modal dialog.
        /// </summary>
        /// <returns>DialogResult value.</returns>
        DialogResult IModal.ShowDialog()
        {
            // The Exit item sets DialogResult to OK, which ends this modal loop, so the host
            // always gets OK when the user exits through the menu.
            return this.ShowDialog();
        }

        #endregion
    }
}
