/*
 * Adds a standard menu to a form: a Menu entry holding Instructions, an optional About, and Exit,
 * which raise RequestInstructions or RequestAbout or close the form with OK. A subclass assigns
 * Menu and calls SetupMenu, and DisplayAboutButton rebuilds the entry whenever the About choice
 * changes.
 */
using System;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.DataCollection;
using FeaturesDemoComponents;

namespace SensorComponent
{
	public class FormWithDefaultMenu: Form, IRequestAbout, IRequestInstructions
	{
		/// <summary>
		/// The window handle is made at once, as the device's forms have it, so the views can
		/// Invoke from their constructors and before they are shown.
		/// </summary>
		public FormWithDefaultMenu()
		{
			CreateHandle();
		}

		protected void SetupMenu()
		{
			try {
				// With no Menu assigned, nothing is built.
				if (Menu != null)
				{
					// A blank first item is added so the Menu entry always lands in the second
					// top-level slot.
					if (((Menu)Menu).MenuItems.Count == 0)
					{
						MenuItem e = new MenuItem();
					    e.Text = " ";
					    ((Menu)Menu).MenuItems.Add(e);
					}
					
					// Builds only when exactly one item exists, so repeated calls don't add a
					// second Menu entry.
					if (((Menu)Menu).MenuItems.Count == 1)
					{
						MenuItem DemoApp = new MenuItem();
						((Menu)Menu).MenuItems.Add(DemoApp);
						
						MenuItem easyScan	= new MenuItem();
						MenuItem about	= new MenuItem();
						MenuItem exit	= new MenuItem();					
						
						DemoApp.MenuItems.Add(easyScan);
						if (DisplayAboutButton)
							DemoApp.MenuItems.Add(about);
						DemoApp.MenuItems.Add(exit);
						
						ResourceHelper.ComponentName = "Sensor";
						DemoApp.Text = ResourceHelper.GetResourceString("Default_Menu_Menu");
						easyScan.Text = ResourceHelper.GetResourceString("Default_Menu_Instructions");
						about.Text = ResourceHelper.GetResourceString("Default_Menu_About");
						exit.Text = ResourceHelper.GetResourceString("Default_Menu_Exit");
						
						easyScan.Click += new EventHandler(InstructionsClicked);
						about.Click += new EventHandler(AboutClicked);
						exit.Click +=new EventHandler(ExitClicked);
					}
				}
				} catch (Exception ex){
					// A failure while building is logged, and the form keeps whatever items were
					// added before it.
					DebugLog.Write(ex);
			}
		}

		protected virtual void InstructionsClicked(object sender, EventArgs args)
		{
			if (instructionsClicked != null)
				instructionsClicked();
		}

		protected virtual void AboutClicked(object sender, EventArgs args)
		{
			if (aboutClicked != null)
				aboutClicked();
		}

		protected virtual void ExitClicked(object sender, EventArgs args)
		{
			// Setting DialogResult on a modal form closes it.
			DialogResult = DialogResult.OK;
		}
		
		#region IRequestAbout Members
		private event Action aboutClicked;
		public event Action RequestAbout
		{
			add
			{
				aboutClicked += value;
			}
			remove
			{
				aboutClicked -= value;
			}
		}

		/// <summary>
		/// Static, so the About choice is shared by every instance of this form type; it is null
		/// until first set and reads as false until then.
		/// </summary>
		private static bool? aboutAvailable = null;
		public bool DisplayAboutButton
		{
			get
			{
				return (aboutAvailable.HasValue && aboutAvailable.Value);
			}
			set
			{
				// When the value is new, the second top-level item is dropped so the count returns
				// to one and SetupMenu rebuilds the Menu entry with or without About; a repeated
				// value is only stored.
				if (!aboutAvailable.HasValue || (aboutAvailable.Value != value))
				{
					if (((Menu)Menu).MenuItems.Count == 2)
						((Menu)Menu).MenuItems.RemoveAt(1);

					aboutAvailable = value;
					SetupMenu();
				}
				else
					aboutAvailable = value;
			}
		}


		string IRequestAbout.Name
		{
			get { return this.Name; }
		}

		#endregion

		#region IRequestInstructions Members
		private event Action instructionsClicked;
		public event Action RequestInstructions
		{
			add
			{
				instructionsClicked += value;
			}
			remove
			{
				instructionsClicked -= value;
			}
		}

		#endregion
	}
}
