/*
 * Shows a list of demos with localized names and icons, and reports which one the user picks.
 * AddDemo resolves each name through resources and falls back to the raw name when a matching
 * component exists. It drops the entry when neither is found. The Tag of each list item keeps the
 * raw name, and that name is passed to DemoSelected when the item is activated. The Back menu item
 * closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace SensorComponent
{
	public class SelectionForm : System.Windows.Forms.Form, ISelectionView
    {
        #region Resource names

        /// <summary>
        /// A name key is this prefix plus the demo name with spaces turned to underscores. For
        /// example, "Scan Gesture" becomes "SelectScreen_DemoName_Scan_Gesture". The icon key
        /// appends this suffix to the unaltered name, giving "Scan Gesture_Icon".
        /// </summary>
        private const string resourceNamePrefix = "SelectScreen_DemoName_";
        private const string resourceImageSuffix = "_Icon";

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.ListView lvDemos;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miBack;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lvDemos = new System.Windows.Forms.ListView();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miBack = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.miBack);
            // 
            // lvDemos
            // 
            this.lvDemos.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvDemos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDemos.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lvDemos.Location = new System.Drawing.Point(0, 0);
            this.lvDemos.Name = "lvDemos";
            this.lvDemos.Size = new System.Drawing.Size(240, 268);
            this.lvDemos.TabIndex = 0;
            this.lvDemos.ItemActivate += new System.EventHandler(this.lvDemos_ItemActivate);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = " ";
            // 
            // miBack
            // 
            this.miBack.Text = "Back";
            this.miBack.Click += new System.EventHandler(this.miBack_Click);
            // 
            // SelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lvDemos);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "SelectionForm";
            this.Text = "SelectionForm";
            this.ResumeLayout(false);
        }

        #endregion

        #region Variables

        /// <summary>
        /// The base icon size, which is multiplied by the screen scale. For example, a scale of 2
        /// gives 64x64 images.
        /// </summary>
        private static readonly Size qvgaImageSize = new Size(32, 32);
        private ImageList images = new ImageList();
        private bool showBackButton = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SelectionForm class.
        /// </summary>
        public SelectionForm()
        {
            this.InitializeComponent();

            InitializeControls();
        }

        private void InitializeControls()
        {
            BackColor = Default.BackColor;
            lvDemos.BackColor = this.BackColor;

            // Using same resource file as SelectFeatureDemo
            ResourceHelper.ComponentName = "Sensor";
            // The ComponentName set just above selects which resources these lookups read.
            Text = ResourceHelper.GetResourceString("SelectScreen_Title");
            miBack.Text = ResourceHelper.GetResourceString("SelectScreen_Menu_Back");

            images.ImageSize = new Size(
                (int)((float)qvgaImageSize.Width * Info.ScreenScale),
                (int)((float)qvgaImageSize.Height * Info.ScreenScale));
            lvDemos.LargeImageList = images;
        }

        private void AddDemoToList(string name)
        {
            ListViewItem item = new ListViewItem();

            // Using same resource file as SelectFeatureDemo
            ResourceHelper.ComponentName = "Sensor";
            item.Text = ResourceHelper.GetResourceString(resourceNamePrefix + name.Replace(' ', '_'));
            item.Tag = name;

            // if there's a string defined in the resource with this name:
            if (!String.IsNullOrEmpty(item.Text))
            {
                // add the icon to the list and link it to the item
                images.Images.Add(
                    (Icon)ResourceHelper.GetResourceObject(
                    name + resourceImageSuffix));
                // This points at the icon just appended, so icons must be added in the same order
                // as their items.
                item.ImageIndex = images.Images.Count - 1;
            }
            // else if component exists, use "component name" for its name
            else if (ReflectionHelper.ComponentExists(name))
            {
                item.Text = name;
            }

            // A name that has neither resource text nor an existing component is silently left out
            // of the list.
            if (!String.IsNullOrEmpty(item.Text))
            {
                lvDemos.Items.Add(item);
            }
        }

        #endregion

        #region Public members

        public void AddDemo(string name)
        {
            AddDemoToList(name);
        }

        public bool ShowBackButton
        {
            get { return showBackButton; }
            set
            {
                showBackButton = value;
                // Re-adding first checks Contains, so repeated true assignments never duplicate
                // the menu item. Add appends it after the blank item, which keeps its original
                // position.
                if (showBackButton == false)
                {
                    // Remove back menu item
                    mainMenu1.MenuItems.Remove(miBack);
                }
                else
                {
                    // Add back menu item (if not already there)
                    if (!mainMenu1.MenuItems.Contains(miBack))
                        mainMenu1.MenuItems.Add(miBack);
                }
            }
        }

        public event Action<string> DemoSelected;

        #endregion

        #region Private members

        private void miBack_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it.
            DialogResult = DialogResult.OK;
        }

        private void lvDemos_ItemActivate(object sender, System.EventArgs e)
        {
            // Activation uses only the first selected item. Subscribers get the raw name from Tag,
            // not the displayed text.
            if (this.lvDemos.SelectedIndices.Count > 0 && DemoSelected != null)
            {
                // The wait cursor stays on until this form is activated again, when OnActivated
                // resets it.
                Cursor.Current = Cursors.WaitCursor;
                DemoSelected((string)this.lvDemos.Items[this.lvDemos.SelectedIndices[0]].Tag);
            }
        }

        #endregion

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            Cursor.Current = Cursors.Default;
        }

        #region IModal Members

        /// <summary>
        /// Forwards to Form.ShowDialog, so the form can be shown modally through the interface.
        /// </summary>
        DialogResult IModal.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion
    }
}
