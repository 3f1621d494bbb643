/*
 * Shows the result of a magnetic-stripe read on one form by stacking six full-size panels and
 * bringing the one for the current Mode to the front. Callers on any thread set DisplayData,
 * Instructions and the reader flags through the view interface; each member marshals onto the UI
 * thread with Invoke before touching controls. ThreadSafeUpdateDisplay picks a mode from the
 * runtime type of DisplayData, fills that panel's labels and calls SetMode, which also sets which
 * menu items are enabled. The Swipe and Attached Reader menu items raise RequestRead and
 * RequestReaderChange. MaximizeTextSize resizes the single-label panels to fit, both at startup
 * and on Resize.
 */
using System ;
using System.Collections.Generic ;
using System.Windows.Forms ;
using System.Drawing ;
using System.Threading ;
using Intermec.Components ;
using Intermec.Components.Printing ;
using Intermec.Components.UI ;
using FeaturesDemoComponents ;

namespace MagStripeComponent
{
	public partial class MagStripeView : Form, IMagStripeView, IModal
	{
		/// <summary>
		/// Each value matches one panel that SetMode brings to the front.
		/// </summary>
		enum Mode
		{
			Connecting,
			Ready,
			NoReader,
			Failure,
			CreditCard,
			DriversLicense
		}
		
		/// <summary>
		/// Last value given to DisplayData; its runtime type decides which panel is shown.
		/// </summary>
		object displaydata ;
		/// <summary>
		/// Read by the Resize handler to know which label to refit.
		/// </summary>
		Mode displayMode = Mode.NoReader ;

		/// <summary>
		/// Format string from resources; the failure label fills its {0} with the length of the
		/// string passed as DisplayData.
		/// </summary>
		private string failureText = string.Empty ;

		public MagStripeView()
		{
			InitializeComponent() ;
			// Must run after InitializeComponent, since it recolours, docks and relabels the
			// controls created there.
			InitializeControls() ;

			// Set initial form state
			SetMode(Mode.Connecting) ;
			Cursor.Current = Cursors.WaitCursor ;
			this.Resize += new EventHandler(MagStripeView_Resize) ;
			if (HardwareInfo.IsCE)
			{
				this.Icon = Utilities.GetAssemblyIcon();
				// Centres the form on the primary screen.
				this.Location = new System.Drawing.Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
			}
		}

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		private void InitializeControls()
		{
			this.BackColor = Default.BackColor;
			this.ForeColor = Default.ForeColor;
			// Colours go only one level deep: panels and their direct children, which is as deep
			// as the controls nest.
			for (int i=0; i<this.Controls.Count; i++)
			{
				if (this.Controls[i] is Panel)
				{
					Control c = this.Controls[i] ;
					c.ForeColor = this.ForeColor ;
					c.BackColor = this.BackColor ;

					for (int j=0; j<this.Controls[i].Controls.Count; j++)
					{
						c.Controls[j].ForeColor = this.ForeColor ;
						c.Controls[j].BackColor = this.BackColor ;
					}
				}
				else
				{
					this.Controls[i].ForeColor = this.ForeColor ;
					this.Controls[i].BackColor = this.BackColor ;
				}
			}
			
			// Move all panels to fill the form
			pnlCreditCard.Dock = DockStyle.Fill ;
			pnlDriver.Dock = DockStyle.Fill ;
			pnlFail.Dock = DockStyle.Fill ;
			pnlNoReader.Dock = DockStyle.Fill ;
			pnlConnecting.Dock = DockStyle.Fill ;
			pnlReady.Dock = DockStyle.Fill ;

			failureText = ResourceHelper.GetResourceString("Failure") ;
			lblConnecting.Text = ResourceHelper.GetResourceString("Connecting") ;
			lblNoReader.Text = ResourceHelper.GetResourceString("NoReader") ;

			// Resize the labels on startup
			MaximizeTextSize(lblConnecting) ;
			MaximizeTextSize(lblNoReader) ;

			lblCCAccountNumber.Text = ResourceHelper.GetResourceString("CCAccount") ;
			lblCCExpiration.Text = ResourceHelper.GetResourceString("CCExpires") ;
			lblCCIssuer.Text = ResourceHelper.GetResourceString("CCIssuer") ;
			lblCCName.Text = ResourceHelper.GetResourceString("CCName") ;
			lblDriverEndorsements.Text = ResourceHelper.GetResourceString("DLEndoresments") ;
			lblDriverExpires.Text = ResourceHelper.GetResourceString("DLExpires") ;
			lblDriverGender.Text = ResourceHelper.GetResourceString("DLGender") ;
			lblDriverName.Text = ResourceHelper.GetResourceString("DLName") ;
			lblDriverNumber.Text = ResourceHelper.GetResourceString("DLNumber") ;
			lblDriverRestrictions.Text = ResourceHelper.GetResourceString("DLRestrictions") ;
			this.Text = ResourceHelper.GetResourceString("Title") ;
			miClear.Text = ResourceHelper.GetResourceString("MenuClear") ;
			miExit.Text = ResourceHelper.GetResourceString("MenuExit") ;
			miSwipe.Text = ResourceHelper.GetResourceString("MenuSwipe") ;
			miAttached.Text = ResourceHelper.GetResourceString("MSR_MenuItem_Attached");
		}

		/// <summary>
		/// Grows a label's font until its longest line nearly fills the label. The work starts on a
		/// background thread and is queued back to the UI thread with Invoke, so it runs after the
		/// caller returns.
		/// </summary>
		private void MaximizeTextSize(Label lbl)
		{
			Thread t = new Thread(
				delegate()
				{
					try
					{
						if (!this.IsDisposed)
						{
							this.Invoke(new ThreadStart(
								delegate()
								{
									if (lbl != null && !string.IsNullOrEmpty(lbl.Text))
									{
										Graphics g = this.CreateGraphics() ;

										string rawText = lbl.Text;
										// Blank lines become a single space so they still count as
										// lines. Split breaks on '\r' and '\n' separately, so
										// every CRLF also yields an empty entry, which the loop
										// below removes.
										List<string> lines = new List<string>(rawText.Replace("\r\n\r\n", "\r\n \r\n").Split("\r\n".ToCharArray())) ;
										string longestLine = string.Empty ;
										SizeF sizeF ;
										int longestWidth = 0 ;
										float fontSize = 8 ;

										for (int i=0; i<lines.Count; i++)
										{
											if (lines[i].Length == 0)
											{
												lines.RemoveAt(i) ;
												i-- ;
											}
											else
											{

												sizeF = g.MeasureString(lines[i], lbl.Font) ;
												if (sizeF.Width > longestWidth)
												{
													longestWidth = (int) sizeF.Width ;
													longestLine = lines[i] ;
												}
											}
										}

										sizeF = g.MeasureString(longestLine, new Font(lbl.Font.Name, fontSize, lbl.Font.Style)) ;

										// Grows from 8pt in 0.5pt steps while the longest line is
										// narrower than the label minus 10 pixels and all lines,
										// with 10% spacing, fit its height. E.g. if 12pt is the
										// first size that fails, the loop ends at 12 and the font
										// is set to 11.5; if 8pt already fails, the result is 7.5.
										while (sizeF.Width < lbl.Width - 10 && sizeF.Height * lines.Count * 1.1 < lbl.Height)
										{
											fontSize += 0.5f ;
											sizeF = g.MeasureString(longestLine, new Font(lbl.Font.Name, fontSize, lbl.Font.Style)) ;
										}

										fontSize -= 0.5f ;
										lbl.Font = new Font(lbl.Font.Name, fontSize, lbl.Font.Style) ;

										g.Dispose() ;
										g = null ;
									}
								}
								)) ;
						}
					}
					catch (ThreadAbortException)
					{
					}
					catch (ObjectDisposedException)
					{
					}
					catch (Exception ex)
					{
						DebugLog.Write(ex) ;
					}
												
				}
				) ;

			t.IsBackground = true ;
			t.Start() ;
		}
		/// <summary>
		/// Takes object so it fits the Set delegate used with Invoke; values that are not a Mode
		/// are ignored.
		/// </summary>
		private void ThreadSafeSetMode(object m)
		{
			if (!this.IsDisposed)
			{
				if (m is Mode)
				{
					if (this.InvokeRequired)
					{
						this.Invoke(new Set(ThreadSafeSetMode), new object[] {m}) ;
					}
					else
					{
						SetMode((Mode) m) ;
					}
				}
			}
		}
		/// <summary>
		/// Must run on the UI thread. Clear is enabled only when there is a result or failure to
		/// clear; Attached Reader is disabled only while connecting.
		/// </summary>
		private void SetMode(Mode m)
		{
			switch (m)
			{
				case Mode.Connecting:
					pnlConnecting.BringToFront() ;
					miSwipe.Enabled = false ;
					miClear.Enabled = false ;
					miAttached.Enabled = false;
					Cursor.Current = Cursors.WaitCursor ;
					break ;
				case Mode.NoReader:
					pnlNoReader.BringToFront() ;
					miSwipe.Enabled = false ;
					miClear.Enabled = false ;
					miAttached.Enabled = true;
					Cursor.Current = Cursors.Default ;
					break ;
				case Mode.Failure:
					pnlFail.BringToFront() ;
					miSwipe.Enabled = true ;
					miClear.Enabled = true ;
					miAttached.Enabled = true;
					Cursor.Current = Cursors.Default ;
					break ;
				case Mode.DriversLicense:
					pnlDriver.BringToFront() ;
					miSwipe.Enabled = true ;
					miClear.Enabled = true ;
					miAttached.Enabled = true;
					Cursor.Current = Cursors.Default ;
					break ;
				case Mode.CreditCard:
					pnlCreditCard.BringToFront() ;
					miSwipe.Enabled = true ;
					miClear.Enabled = true ;
					miAttached.Enabled = true;
					Cursor.Current = Cursors.Default ;
					break ;
				case Mode.Ready:
					pnlReady.BringToFront() ;
					miSwipe.Enabled = true ;
					miClear.Enabled = false ;
					miAttached.Enabled = true;
					Cursor.Current = Cursors.Default ;
					break ;
				default:
					break ;
			}

			// Recorded after the switch so the Resize handler refits the label of the panel now
			// shown.
			displayMode = m ;
		}

		private void ThreadSafeUpdateDisplay()
		{
			// we need to handle invocation if this method came from another thread context
			//
			if (this.InvokeRequired)
			{
				// invoke this same method in the main thread context and return from this invocation
				//
				this.Invoke(new ThreadStart(ThreadSafeUpdateDisplay)) ;
				return ;
			}

			// Re-enables Swipe, which the Swipe click turned off while waiting. For DisplayData of
			// any type not handled below, this is the only change.
			miSwipe.Enabled = true ;

			// null means no reader; a string is a failed read; card or licence data that is not
			// Valid also shows the failure panel, without updating its text.
			if (this.DisplayData == null)
			{
				SetMode(Mode.NoReader) ;
			}
			else if (this.DisplayData is string)
			{
				lblFail.Text = string.Format(failureText, ((string) this.DisplayData).Length) ;
				MaximizeTextSize(lblFail) ;
				SetMode(Mode.Failure) ;
			}
			else if (this.DisplayData is CreditCardData)
			{
				CreditCardData cc = (CreditCardData) this.DisplayData ;
				
				if (cc.Valid)
				{
					// update the display info

					lblCCNameData.Text = cc.Name ;
					lblCCIssuerData.Text = cc.Issuer ;
					if (cc.ExpirationDate != null)
					{
						lblCCExpirationData.Text = cc.ExpirationDate.Value.ToString("MM/yy") ;
					}
					else
					{
						lblCCExpirationData.Text = string.Empty ;
					}
					lblCCAccountData.Text = string.Empty ;
					if (!string.IsNullOrEmpty(cc.AccountNumber))
					{
						// Masks all but the last four characters, e.g. a 16-digit number shows 12
						// asterisks then its last four digits; a number of four or fewer
						// characters is shown in full.
						for (int i=0; i<cc.AccountNumber.Length; i++)
						{
							if (i < cc.AccountNumber.Length-4)
							{
								lblCCAccountData.Text += "*" ;
							}
							else
							{
								lblCCAccountData.Text += cc.AccountNumber[i] ;
							}
						}
					}

					SetMode(Mode.CreditCard) ;
				}
				else
				{
					SetMode(Mode.Failure) ;
				}
			}
			else if (this.DisplayData is DriversLicenseData)
			{
				DriversLicenseData dl = (DriversLicenseData) this.DisplayData ; 
				
				if (dl.Valid)
				{
					// update the display info

					lblDriverNameData.Text = dl.Name ;
					lblDriverNumberData.Text = dl.IdNumber ;
					if (dl.ExpirationDate != null)
					{
						lblDriverExpiresData.Text = dl.ExpirationDate.Value.ToString("MM/dd/yyyy") ;
					}
					else
					{
						lblDriverExpiresData.Text = string.Empty ;
					}
					lblDriverEndorsementsData.Text = dl.Endorsements ;
					lblDriverRestrictionsData.Text = dl.Restrictions ;
					lblDriverGenderData.Text = dl.Gender.ToString() ;
					// Address on one line, then city, state and postal code on the next.
					lblDriverAddressData.Text = string.Format("{0}\r\n{1}, {2} {3}", dl.Address, dl.City, dl.State, dl.PostalCode) ;

					SetMode(Mode.DriversLicense) ;
				}
				else
				{
					SetMode(Mode.Failure) ;
				}
			}
		}

		#region IMagStripeView implementation
		public object DisplayData
		{
			get
			{
				return this.displaydata ;
			}
			set
			{
				// Stored before the update so that the UI-thread call, reached through Invoke,
				// reads the new value.
				this.displaydata = value ;
                
				this.ThreadSafeUpdateDisplay() ;
			}
		}

		public string Instructions
		{
			get
			{
				if (this.InvokeRequired)
				{
					// The Get and Set delegates let a property read or write a control on the UI
					// thread and return the result to the calling thread.
					return (string) this.Invoke(new Get(delegate(){return lblReady.Text ;})) ;
				}
				return lblReady.Text ;
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new Set(delegate(object text){lblReady.Text = (string) text; MaximizeTextSize(lblReady) ;}), new object[] {value}) ;
					return ;
				}
				lblReady.Text = value ;
			}
		}

		public bool DisplayAttachedMSR
		{
			get
			{
				if (this.InvokeRequired)
				{
					return (bool) this.Invoke(new Get(delegate(){return miAttached.Checked ;})) ;
				}
				return miAttached.Checked ;
			}
			set
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new Set(delegate(object val){miAttached.Checked = (bool) val ; }), new object[] {value}) ;
				}
				else
				{
					miAttached.Checked = value ;
				}
			}
		}

		public bool AllowAttachedMSR
		{
			get
			{
				if (this.InvokeRequired)
				{
					// Attached-reader support is shown by whether the item is currently in the
					// Menu submenu.
					return (bool) this.Invoke(new Get(delegate(){return miMenu.MenuItems.Contains(miAttached) ;})) ;
				}
				return miMenu.MenuItems.Contains(miAttached) ;
			}
			set
			{
				Set m = new Set(delegate(object val)
				{
					if (val != null && val is bool)
					{
						bool allowAttach = (bool) val ;

						// Adding rebuilds the submenu so the item returns to its first position;
						// removing only takes it out. A value equal to the current state changes
						// nothing.
						if (AllowAttachedMSR == false && allowAttach == true)
						{
							// add the menu item
							miMenu.MenuItems.Clear() ;
							miMenu.MenuItems.Add(miAttached) ;
							miMenu.MenuItems.Add(miClear) ;
							miMenu.MenuItems.Add(menuItem1) ;
							miMenu.MenuItems.Add(miExit) ;
						}
						else if (AllowAttachedMSR == true && allowAttach == false)
						{
							// remove the menu item
							miMenu.MenuItems.Remove(miAttached) ;
						}
						
					}
				}) ;

				if (this.InvokeRequired)
				{
					this.Invoke(m, new object[] {value}) ;
				}
				else
				{
					m(value) ;
				}
			}
		}

		/// <summary>
		/// Resets the cursor left by the constructor's wait cursor, then switches to Ready or
		/// NoReader on the UI thread.
		/// </summary>
		public void ReaderAvailable(bool available)
		{
			Cursor.Current = Cursors.Default ;

			if (available)
			{
				ThreadSafeSetMode(Mode.Ready) ;
			}
			else
			{
				ThreadSafeSetMode(Mode.NoReader) ;
			}
		}

		public void DisplayError(string message)
		{
  			MessageBox.Show(message) ;
		}

		public void DisplayConnecting()
		{
			ThreadSafeSetMode(Mode.Connecting) ;
		}

		public void ShowWaitIndicator()
		{
			if (!this.IsDisposed)
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new ThreadStart(ShowWaitIndicator)) ;
					return;
				}

				Cursor.Current = Cursors.WaitCursor;
				// Gives up the rest of the time slice after the cursor change.
				Thread.Sleep(0);
			}
		}

		public void HideWaitIndicator()
		{
			if (!this.IsDisposed)
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new ThreadStart(HideWaitIndicator)) ;
					return;
				}

				Cursor.Current = Cursors.Default;
			}
		}
		/// <summary>
		/// Raised by the Swipe menu item to ask the host to start a read.
		/// </summary>
		public event EventHandler RequestRead ;

		/// <summary>
		/// Raised by the Attached Reader menu item.
		/// </summary>
		public event EventHandler RequestReaderChange;
		#endregion



		/// <summary>
		/// Shows the Ready panel and disables Swipe until ThreadSafeUpdateDisplay handles the next
		/// DisplayData, then asks the host to read.
		/// </summary>
		private void miSwipe_Click(object sender, EventArgs e)
		{
			SetMode(MagStripeView.Mode.Ready) ;
			miSwipe.Enabled = false ;
			
			if (RequestRead != null)
			{
				RequestRead(this, new EventArgs()) ;
			}
		}

		/// <summary>
		/// Only modes with one large label are refitted; the card and licence panels keep fixed
		/// layouts.
		/// </summary>
		private void MagStripeView_Resize(object sender, EventArgs e)
		{
			switch (this.displayMode)
			{
				case MagStripeView.Mode.Connecting:
					MaximizeTextSize(lblConnecting) ;
					break ;
				case MagStripeView.Mode.Failure:
					MaximizeTextSize(lblFail) ;
					break ;
				case MagStripeView.Mode.NoReader:
					MaximizeTextSize(lblNoReader) ;
					break ;
				case MagStripeView.Mode.Ready:
					MaximizeTextSize(lblReady) ;
					break ;
			}			
		}

		private void miExit_Click(object sender, EventArgs e)
		{			
			this.Close() ;
		}

		private void miClear_Click(object sender, EventArgs e)
		{
			// Hides the last result; the labels keep their text until the next read overwrites it.
			SetMode(MagStripeView.Mode.Ready) ;
		}

		private void miAttached_Click(object sender, EventArgs e) 
		{
			if (RequestReaderChange != null)
			{
				RequestReaderChange(this,new EventArgs()) ;
			}
		}

		/// <summary>
		/// Hides Form.Dispose so that disposal from another thread still runs on the UI thread.
		/// </summary>
		public new void Dispose()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Action(
					delegate()
					{
						base.Dispose();
					})
				);
			}
			else
			{
				base.Dispose();
			}
		}

		#region IModal Members

		/// <summary>
		/// Gives the IModal interface access to the form's modal ShowDialog.
		/// </summary>
		DialogResult IModal.ShowDialog()
		{
			return this.ShowDialog();
		}

		#endregion
	}
}
