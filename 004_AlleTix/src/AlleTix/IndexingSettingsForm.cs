/*
 * Shows up to five index fields from an IndexSettings object as editable controls and writes the
 * edited values back into that object when the form closes. On Load, each non-empty field gets a
 * control chosen by its data type, placed where its hidden placeholder panel sits, and its label
 * is shown. Closing validates and stores the values unless DialogResult is Cancel. A failing field
 * cancels the close, takes focus and triggers a message box. Settings must be assigned before
 * Load, or no fields are displayed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Intermec.Components;
using Intermec.Components.UI;

namespace AlleTix
{
	public class IndexingSettingsForm : System.Windows.Forms.Form, IFileIndexSettingsView, IModal
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private Intermec.Components.UI.TransparentLabel labelField1;
		private Intermec.Components.UI.TransparentLabel labelField2;
		private Intermec.Components.UI.TransparentLabel labelField3;
		private Intermec.Components.UI.TransparentLabel labelField4;
		private Intermec.Components.UI.TransparentLabel labelField5;
		private System.Windows.Forms.Panel panelData1;
		private System.Windows.Forms.Panel panelData2;
		private System.Windows.Forms.MenuItem menuItemOptions;
		private System.Windows.Forms.MenuItem menuItemDiscard;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.Panel panelData3;
		private System.Windows.Forms.Panel panelData4;
		private System.Windows.Forms.Panel panelData5;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Allows an optional leading '-', ',' or '+', then digits, at most one '.', then digits;
		/// "12.5" and "-3" match, "1.2.3" does not, and the empty string also matches.
		/// </summary>
		private static Regex isNumeric = new Regex(@"^[-,+]?[0-9]*[.]?[0-9]*$");

		/// <summary>
		/// ValidateField writes edited values back into this object's field members through ref.
		/// </summary>
		private IndexSettings _settings;
		/// <summary>
		/// Control built by CreateControl for field1; it stays null when that field is Empty.
		/// </summary>
		private System.Windows.Forms.Control _field1;
		private System.Windows.Forms.Control _field2;
		private System.Windows.Forms.Control _field3;
		private System.Windows.Forms.Control _field4;
		private System.Windows.Forms.Control _field5;

		/// <summary>
		/// When false, the discard item is taken off the Options menu, leaving only the save item.
		/// </summary>
		private bool _allowExit = true;

		#region Clean up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		public IndexingSettingsForm()
		{
			// InitializeControls must follow InitializeComponent, because it overrides the
			// designer's colors and menu texts.
			InitializeComponent();
			InitializeControls();
			// Fields are built on Load rather than here, so Settings can be assigned after
			// construction.
			this.Load += new EventHandler(IndexingSettingsForm_Load);
		}

		#region Designer generated code
		private void InitializeComponent()
		{
            this.labelField1 = new Intermec.Components.UI.TransparentLabel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemDiscard = new System.Windows.Forms.MenuItem();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.labelField2 = new Intermec.Components.UI.TransparentLabel();
            this.labelField3 = new Intermec.Components.UI.TransparentLabel();
            this.labelField4 = new Intermec.Components.UI.TransparentLabel();
            this.labelField5 = new Intermec.Components.UI.TransparentLabel();
            this.panelData1 = new System.Windows.Forms.Panel();
            this.panelData2 = new System.Windows.Forms.Panel();
            this.panelData3 = new System.Windows.Forms.Panel();
            this.panelData4 = new System.Windows.Forms.Panel();
            this.panelData5 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // labelField1
            // 
            this.labelField1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelField1.Location = new System.Drawing.Point(3, 11);
            this.labelField1.Name = "labelField1";
            this.labelField1.Size = new System.Drawing.Size(100, 20);
            this.labelField1.Text = "Field 1";
            this.labelField1.Visible = false;
            this.labelField1.WordWrap = false;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOptions);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.MenuItems.Add(this.menuItemDiscard);
            this.menuItemOptions.MenuItems.Add(this.menuItemSave);
            this.menuItemOptions.Text = "Options";
            // 
            // menuItemDiscard
            // 
            this.menuItemDiscard.Text = "Discard Changes and Exit";
            this.menuItemDiscard.Click += new System.EventHandler(this.menuItemDiscard_Click);
            // 
            // menuItemSave
            // 
            this.menuItemSave.Text = "Save Changes and Exit";
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // labelField2
            // 
            this.labelField2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelField2.Location = new System.Drawing.Point(3, 39);
            this.labelField2.Name = "labelField2";
            this.labelField2.Size = new System.Drawing.Size(100, 20);
            this.labelField2.Text = "Field 2";
            this.labelField2.Visible = false;
            this.labelField2.WordWrap = false;
            // 
            // labelField3
            // 
            this.labelField3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelField3.Location = new System.Drawing.Point(3, 66);
            this.labelField3.Name = "labelField3";
            this.labelField3.Size = new System.Drawing.Size(100, 20);
            this.labelField3.Text = "Field 3";
            this.labelField3.Visible = false;
            this.labelField3.WordWrap = false;
            // 
            // labelField4
            // 
            this.labelField4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelField4.Location = new System.Drawing.Point(3, 94);
            this.labelField4.Name = "labelField4";
            this.labelField4.Size = new System.Drawing.Size(100, 20);
            this.labelField4.Text = "Field 4";
            this.labelField4.Visible = false;
            this.labelField4.WordWrap = false;
            // 
            // labelField5
            // 
            this.labelField5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelField5.Location = new System.Drawing.Point(3, 123);
            this.labelField5.Name = "labelField5";
            this.labelField5.Size = new System.Drawing.Size(100, 20);
            this.labelField5.Text = "Field 5";
            this.labelField5.Visible = false;
            this.labelField5.WordWrap = false;
            // 
            // panelData1
            // 
            this.panelData1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelData1.Location = new System.Drawing.Point(127, 11);
            this.panelData1.Name = "panelData1";
            this.panelData1.Size = new System.Drawing.Size(100, 20);
            this.panelData1.Visible = false;
            // 
            // panelData2
            // 
            this.panelData2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelData2.Location = new System.Drawing.Point(127, 39);
            this.panelData2.Name = "panelData2";
            this.panelData2.Size = new System.Drawing.Size(100, 20);
            this.panelData2.Visible = false;
            // 
            // panelData3
            // 
            this.panelData3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelData3.Location = new System.Drawing.Point(127, 66);
            this.panelData3.Name = "panelData3";
            this.panelData3.Size = new System.Drawing.Size(100, 20);
            this.panelData3.Visible = false;
            // 
            // panelData4
            // 
            this.panelData4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelData4.Location = new System.Drawing.Point(127, 94);
            this.panelData4.Name = "panelData4";
            this.panelData4.Size = new System.Drawing.Size(100, 20);
            this.panelData4.Visible = false;
            // 
            // panelData5
            // 
            this.panelData5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panelData5.Location = new System.Drawing.Point(127, 123);
            this.panelData5.Name = "panelData5";
            this.panelData5.Size = new System.Drawing.Size(100, 20);
            this.panelData5.Visible = false;
            // 
            // IndexingSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panelData5);
            this.Controls.Add(this.panelData4);
            this.Controls.Add(this.panelData3);
            this.Controls.Add(this.panelData2);
            this.Controls.Add(this.labelField5);
            this.Controls.Add(this.labelField4);
            this.Controls.Add(this.labelField3);
            this.Controls.Add(this.labelField2);
            this.Controls.Add(this.labelField1);
            this.Controls.Add(this.panelData1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "IndexingSettingsForm";
            this.Text = "Indexing Settings";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.IndexingSettingsForm_Closing);
            this.ResumeLayout(false);

        }
		#endregion

		#region Properties

		public IndexSettings Settings
		{
			get { return _settings; }
			set { _settings = value; }
		}

		public bool AllowExit
		{
			get { return _allowExit; }
			// The Contains checks stop the discard item from being added twice or removed when
			// absent. Re-adding appends it after the save item, so the menu order then differs
			// from the designer's order.
			set
			{
				_allowExit = value;
				if(_allowExit && !this.menuItemOptions.MenuItems.Contains(this.menuItemDiscard))
				{
					this.menuItemOptions.MenuItems.Add(this.menuItemDiscard);
				}
				else if(!_allowExit && this.menuItemOptions.MenuItems.Contains(this.menuItemDiscard))
				{
					this.menuItemOptions.MenuItems.Remove(this.menuItemDiscard);
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// TransparentLabel colors are copied from the form so the labels match the theme.
		/// </summary>
		private void InitializeControls()
		{
			this.BackColor = Intermec.Components.UI.Default.BackColor;
			this.labelField1.BackColor = this.BackColor;
			this.labelField2.BackColor = this.BackColor;
			this.labelField3.BackColor = this.BackColor;
			this.labelField4.BackColor = this.BackColor;
			this.labelField5.BackColor = this.BackColor;

			this.ForeColor = Intermec.Components.UI.Default.ForeColor;
			this.labelField1.ForeColor = this.ForeColor;
			this.labelField2.ForeColor = this.ForeColor;
			this.labelField3.ForeColor = this.ForeColor;
			this.labelField4.ForeColor = this.ForeColor;
			this.labelField5.ForeColor = this.ForeColor;

			this.menuItemOptions.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("IndexSettingsForm_MenuItem_Options");
			this.menuItemDiscard.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("IndexSettingsForm_MenuItem_DiscardAndExit");
			this.menuItemSave.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("IndexSettingsForm_MenuItem_SaveAndExit");

		}

		/// <summary>
		/// The five slots are handled the same way. Each panel only supplies the location, size and
		/// anchor for the new control and itself stays hidden. An Empty field leaves its label
		/// hidden and its control null.
		/// </summary>
		private void DisplaySettings(IndexSettings settings)
		{
			if (!settings.field1.Empty)
			{
				_field1 = CreateControl(settings.field1, panelData1.Location, panelData1.Size);
				_field1.Anchor = this.panelData1.Anchor;
				labelField1.Text = settings.field1.DisplayName;
				labelField1.Visible = true;
			}

			if (!settings.field2.Empty)
			{
				_field2 = CreateControl(settings.field2, panelData2.Location, panelData2.Size);
				_field2.Anchor = this.panelData2.Anchor;
				labelField2.Text = settings.field2.DisplayName;
				labelField2.Visible = true;
			}

			if (!settings.field3.Empty)
			{
				_field3 = CreateControl(settings.field3, panelData3.Location, panelData3.Size);
				_field3.Anchor = this.panelData3.Anchor;
				labelField3.Text = settings.field3.DisplayName;
				labelField3.Visible = true;
			}

			if (!settings.field4.Empty)
			{
				_field4 = CreateControl(settings.field4, panelData4.Location, panelData4.Size);
				_field4.Anchor = this.panelData4.Anchor;
				labelField4.Text = settings.field4.DisplayName;
				labelField4.Visible = true;
			}

			if (!settings.field5.Empty)
			{
				_field5 = CreateControl(settings.field5, panelData5.Location, panelData5.Size);
				_field5.Anchor = this.panelData5.Anchor;
				labelField5.Text = settings.field5.DisplayName;
				labelField5.Visible = true;
			}
		}

		private Control CreateControl(IndexFieldSetting field, Point location, Size size)
		{
			Control ctl = null;

			switch (field.FieldType)
			{
				case DataType.AN:
					// Several defaults make a pick list; defaults {"A","B"} give a ComboBox with
					// two items.
					if (field.DefaultValue.Count > 1)
					{
						ctl = new ComboBox();
						for(int i = 0; i < field.DefaultValue.Count; i++)
						{
							((ComboBox)ctl).Items.Add(field.DefaultValue[i]);
						}

						// IndexOf returns -1 when the stored value is not among the items, which
						// leaves nothing selected.
						if (field.Value != null && field.Value.Length > 0)
						{
							((ComboBox)ctl).SelectedIndex = ((ComboBox)ctl).Items.IndexOf(field.Value);
						}
					}
					else
					{
						// With zero or one default the field is free text; a single default is
						// prefilled, then a non-empty stored value replaces it.
						ctl = new TextBox();
						((TextBox)ctl).MaxLength = field.MaxLength;
						if (field.DefaultValue.Count == 1)
							ctl.Text = field.DefaultValue[0];

						if (field.Value != null && field.Value.Length > 0)
						{
							ctl.Text = field.Value;
						}
					}

					break;
				case DataType.DT:
					// Default first, then stored value, each parsed by DateTime.Parse. Text that
					// fails to parse is swallowed by the empty catch, so the picker keeps whatever
					// value it had.
					ctl = new DateTimePicker();

					((DateTimePicker)ctl).Format = DateTimePickerFormat.Short;
					if (field.DefaultValue != null && field.DefaultValue.Count > 0)
					{
						try
						{
							((DateTimePicker)ctl).Value = DateTime.Parse(field.DefaultValue[0]);
						}
						catch { }
					}

					try
					{
						if (field.Value != null && field.Value.Length > 0)
						{
							((DateTimePicker)ctl).Value = DateTime.Parse(field.Value);
						}
					}
					catch { }

					break;
				// Keys are filtered by NumericEntryOnly. The default and the stored value are
				// applied only if they match isNumeric, so "abc" is dropped.
				case DataType.NUM:
					ctl = new TextBox();
					ctl.KeyPress += new KeyPressEventHandler(NumericEntryOnly);

					((TextBox)ctl).MaxLength = field.MaxLength;

					if (field.DefaultValue != null && field.DefaultValue.Count > 0 && isNumeric.IsMatch(field.DefaultValue[0]))
					{
						ctl.Text = field.DefaultValue[0];
					}

					if (field.Value != null && field.Value.Length > 0 && isNumeric.IsMatch(field.Value))
					{
						ctl.Text = field.Value;
					}

					break;
			}
			// The control is added directly to the form, above the hidden panel whose place it
			// takes.
			this.Controls.Add(ctl);
			ctl.Location = location;
			ctl.Size = size;
			
			return ctl;
		}

		/// <summary>
		/// TextBox and ComboBox both yield Text. A picker yields year-month-day text whatever its
		/// display format. Any other control, or null, yields an empty string.
		/// </summary>
		private string GetValue(Control ctl)
		{
			if (ctl is TextBox)
			{
				return ctl.Text;
			}

			if (ctl is ComboBox)
			{
				return ctl.Text;
			}

			if (ctl is DateTimePicker)
			{
				return ((DateTimePicker)ctl).Value.ToString("yyyy-MM-dd");
			}

			return string.Empty;
		}

		/// <summary>
		/// The value is stored into the field before checking, so a failing value is still written.
		/// The length bounds apply only when EntryRequired: with MinLength 2 and MaxLength 5, "abc"
		/// passes, while "a" fails and focuses its control.
		/// </summary>
		private bool ValidateField(ref IndexFieldSetting field, Control ctl)
		{
			if (!field.Empty)
			{
				field.Value = GetValue(ctl);
				if ((!field.EntryRequired || (field.MaxLength >= field.Value.Length && field.MinLength <= field.Value.Length)))
				{
					return true;
				}
				else
				{
					ctl.Focus();
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Stops at the first failing field in order 1 to 5. Earlier fields are already written,
		/// later ones keep their old values, and focus lands on the first bad field.
		/// </summary>
		private bool ValidateAndSaveEntries()
		{
			if (!ValidateField(ref _settings.field1, this._field1)) return false;
			if (!ValidateField(ref _settings.field2, this._field2)) return false;
			if (!ValidateField(ref _settings.field3, this._field3)) return false;
			if (!ValidateField(ref _settings.field4, this._field4)) return false;
			if (!ValidateField(ref _settings.field5, this._field5)) return false;
			return true;
		}

		/// <summary>
		/// On success DialogResult becomes OK; on failure a resource-text message box is shown.
		/// </summary>
		private bool AttemptSave()
		{
			if (ValidateAndSaveEntries())
			{
				this.DialogResult = DialogResult.OK;
				return true;
			}

			MessageBox.Show(FeaturesDemoComponents.ResourceHelper.GetResourceString("IndexSettingsForm_MessageBox_InvalidEntry"),
							FeaturesDemoComponents.ResourceHelper.GetResourceString("IndexSettingsForm_MessageBox_Caption"));
			return false;
		}

		private void IndexingSettingsForm_Load(object sender, EventArgs e)
		{
			if (this._settings != null)
				DisplaySettings(this._settings);
		}

		/// <summary>
		/// Blocks any key other than a number character, backspace (0x08) or '.', and also a second
		/// '.' in the box, so signs cannot be typed.
		/// </summary>
		private void NumericEntryOnly(object sender, KeyPressEventArgs e)
		{
			if (!char.IsNumber(e.KeyChar) && e.KeyChar != 0x08 && e.KeyChar != '.')
			{
				e.Handled = true;
			}

			if (sender is TextBox)
			{
				if (e.KeyChar == '.' && ((TextBox)sender).Text.IndexOf('.') >= 0)
					e.Handled = true;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Only closes the form; validation and saving happen in the Closing handler.
		/// </summary>
		private void menuItemSave_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void menuItemDiscard_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, and the Cancel value makes Closing
			// skip validation.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Any result other than Cancel must pass AttemptSave, or the close is cancelled and the
		/// form stays open. Once closing goes ahead, the generated controls are removed so a later
		/// Load builds fresh ones without the old ones still on the form.
		/// </summary>
		private void IndexingSettingsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult != DialogResult.Cancel &&
				!AttemptSave())
			{
				e.Cancel = true;
			}
			else
			{
				if (this.Controls.Contains(this._field1))
				{
					this.Controls.Remove(this._field1);
				}

				if (this.Controls.Contains(this._field2))
				{
					this.Controls.Remove(this._field2);
				}

				if (this.Controls.Contains(this._field3))
				{
					this.Controls.Remove(this._field3);
				}

				if (this.Controls.Contains(this._field4))
				{
					this.Controls.Remove(this._field4);
				}

				if (this.Controls.Contains(this._field5))
				{
					this.Controls.Remove(this._field5);
				}
			}
		}
		#endregion

		#region IModal Members

		/// <summary>
		/// Explicit IModal implementation that hands off to Form.ShowDialog.
		/// </summary>
		DialogResult IModal.ShowDialog()
		{
			return base.ShowDialog();
		}
		#endregion
	}
}
