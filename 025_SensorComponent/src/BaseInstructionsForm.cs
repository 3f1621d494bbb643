/*
 * Shows an instructions screen as a modal dialog whose menu reports the user's choice: Start or
 * Continue end it with OK, Exit with Cancel. SetupMenu must run before ShowDialog, because
 * ShowDialog casts the Menu that SetupMenu assigns, and every call after the first swaps the menu
 * to a blank item plus Continue.
 */
using System;
using System.Windows.Forms;
using FeaturesDemoComponents;

using Intermec.DataCollection;
using Intermec.Components.UI;

namespace SensorComponent
{
	public class BaseInstructionsForm: Form
	{
		protected MainMenu mMenu = new MainMenu();
		protected MenuItem miStart = new MenuItem();
		protected MenuItem miExit = new MenuItem();
		protected MenuItem miContinue = new MenuItem();
		/// <summary>
		/// Stays true until the first ShowDialog, so Start is offered only once per form instance.
		/// </summary>
		protected bool firstTime = true;

		protected void SetupMenu()
		{
			ResourceHelper.ComponentName = "Sensor";
			miStart.Text = ResourceHelper.GetResourceString("Instructions_Menu_Start");
			miContinue.Text = ResourceHelper.GetResourceString("Instructions_Menu_Continue");
			miExit.Text = ResourceHelper.GetResourceString("Instructions_Menu_Exit");
			miStart.Click += new EventHandler(miStartOrContinue_Click);
			miContinue.Click += new EventHandler(miStartOrContinue_Click);
			miExit.Click += new EventHandler(miExit_Click);

			// The first menu holds Start and Exit; Continue only appears once ShowDialog replaces
			// these items.
			this.Menu = mMenu;
			((Menu)Menu).MenuItems.Add(miStart);
			((Menu)Menu).MenuItems.Add(miExit);
            this.BackColor = Default.BackColor;
            this.ForeColor = Default.ForeColor;
            this.MinimizeBox = false;
            this.ControlBox = false;
		}

        private void miExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void miStartOrContinue_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected override void OnActivated(EventArgs e)
        {            
            // Resets the cursor each time the form becomes active, so a wait cursor set before it
            // opened is cleared.
            Cursor.Current = Cursors.Default;
            base.OnActivated(e);
        }

        /// <summary>
        /// Declared with new rather than override, so only calls made through this type, not
        /// through a Form reference, get the menu swap.
        /// </summary>
        new public System.Windows.Forms.DialogResult ShowDialog()
        {           
           // The blank first item keeps Continue in the second top-level slot, where Exit sat
           // before.
           if (!firstTime)
            {
                ((Menu)Menu).MenuItems.Clear();
                ((Menu)Menu).MenuItems.Add(new MenuItem());
                ((Menu)Menu).MenuItems.Add(miContinue);
            }
            else
                firstTime = false;

                // The controller shows the form before it asks for the dialog, which the device
                // allows and the desktop refuses while the form is visible.
                Hide();
                return base.ShowDialog();            
        }
	}
}
