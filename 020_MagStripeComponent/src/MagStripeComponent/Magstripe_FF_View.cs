/*
 * Shows the results of magnetic-stripe reads on a Windows Forms form and implements the view side
 * of a reader workflow. A controller pushes state in through DisplayData, ReaderAvailable,
 * DisplayConnecting and the wait-indicator methods, and hears back through RequestRead when the
 * user picks Swipe. Most of these entry points marshal themselves onto the UI thread with Invoke,
 * so background callbacks can call them. After load, the description label's font is refitted to
 * the label whenever its text changes or the form is resized. The last value given to
 * ReaderAvailable decides what Clear shows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using FeaturesDemoComponents;
using Intermec.Components.Printing;
using Intermec.Components.UI;

namespace MagStripeComponent
{
    public partial class Magstripe_FF_View : Form, IMagStripeView, Intermec.Components.IModal
    {
        /// <summary>
        /// Text shown when a reader becomes available and when Clear is chosen with a reader
        /// present.
        /// </summary>
        private string instructions = string.Empty;

        /// <summary>
        /// Used as a format string: its {0} receives either an error string's length or "?" for
        /// card data that did not validate.
        /// </summary>
        private string failureText = string.Empty;
        private string ConnectingTxt = string.Empty;
        private string NoReaderTxt = string.Empty;

        private string CCAccountNumberTxt = string.Empty;
        private string CCExpirationTxt = string.Empty;
        private string CCIssuerTxt = string.Empty;
        private string CCNameTxt = string.Empty;
        private string DriverEndorsementsTxt = string.Empty;
        private string DriverExpiresTxt = string.Empty;
        private string DriverGenderTxt = string.Empty;
        private string DriverNameTxt = string.Empty;
        private string DriverNumberTxt = string.Empty;
        private string DriverRestrictionsTxt = string.Empty;

        // Used to format the string getting displayed on the form
        const string format = "{0} {1}\r\n";

        /// <summary>
        /// Lets ReaderAvailable re-invoke itself on the UI thread while keeping its bool argument.
        /// </summary>
        private delegate void SendBool(bool value);

        public Magstripe_FF_View()
        {
            InitializeComponent();
            InitializeControls();
            // Going through the setter shows NoReaderTxt and disables Swipe from the start, which
            // is why InitializeControls must load the resource strings before this line.
            DisplayData = null;
        }

        private void InitializeControls()
        {
            // FromArgb(255, color) keeps the theme's RGB but forces the colours fully opaque.
            BackColor = Color.FromArgb(255, Intermec.Components.UI.Default.BackColor);
            ForeColor = Color.FromArgb(255, Intermec.Components.UI.Default.ForeColor);
            lblDescription.ForeColor = ForeColor;
            failureText = ResourceHelper.GetResourceString("Failure");

            ConnectingTxt = ResourceHelper.GetResourceString("Connecting");
            NoReaderTxt = ResourceHelper.GetResourceString("NoReader");

            CCAccountNumberTxt = ResourceHelper.GetResourceString("CCAccount");
            CCExpirationTxt = ResourceHelper.GetResourceString("CCExpires");
            CCIssuerTxt = ResourceHelper.GetResourceString("CCIssuer");
            CCNameTxt = ResourceHelper.GetResourceString("CCName");
            DriverEndorsementsTxt = ResourceHelper.GetResourceString("DLEndoresments");
            DriverExpiresTxt = ResourceHelper.GetResourceString("DLExpires");
            DriverGenderTxt = ResourceHelper.GetResourceString("DLGender");
            DriverNameTxt = ResourceHelper.GetResourceString("DLName");
            DriverNumberTxt = ResourceHelper.GetResourceString("DLNumber");
            DriverRestrictionsTxt = ResourceHelper.GetResourceString("DLRestrictions");

            Text = ResourceHelper.GetResourceString("Title");
            swipeToolStripMenuItem.Text = ResourceHelper.GetResourceString("MenuSwipe");
            clearToolStripMenuItem.Text = ResourceHelper.GetResourceString("MenuClear");

            // Please Wait..
            lblPleaseWait.Text = ResourceHelper.GetResourceString("MSR_Label_PleaseWait");

            // CodeBase is a file URI; UriBuilder.Path extracts its path and UnescapeDataString
            // turns escapes such as %20 back into characters, giving a file path that
            // ExtractAssociatedIcon can open.
            string codebase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            codebase = Uri.UnescapeDataString(new UriBuilder(codebase).Path);
            this.Icon = Icon.ExtractAssociatedIcon(codebase);
        }

        /// <summary>
        /// updates the data displayed on the form, callbacks from background threads must
        /// switch to the main thread to change values
        /// </summary>
        private void ThreadSafeUpdateDisplay()
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the update, and the return stops this
                // background call from touching controls itself.
                this.Invoke(new ThreadStart(ThreadSafeUpdateDisplay));
                return;
            }

            // Every branch except the null one leaves Swipe enabled. A DisplayData of any other
            // type leaves the label text as it was.
            swipeToolStripMenuItem.Enabled = true; //Allow user to swipe another card

            // Without data there is no reader to show
            if(DisplayData == null)
            {
                lblDescription.Text = NoReaderTxt;
                swipeToolStripMenuItem.Enabled = false; // Disable Swipe menu
                return;
            }
            // A string means we hit an error, just display it on screen
            else if(DisplayData is string)
            {
                // The error string itself is not shown, only its length, inserted into
                // failureText.
                lblDescription.Text =  string.Format(failureText, ((string)DisplayData).Length);
                swipeToolStripMenuItem.Enabled = true;
            }
            else if (DisplayData is CreditCardData)
            {
                CreditCardData ccData = (CreditCardData)DisplayData;

                string output = string.Empty;

                if (ccData.Valid)
                {
                    output += string.Format(format, CCNameTxt, ccData.Name);
                    output += string.Format(format, CCIssuerTxt, ccData.Issuer);
                    if (ccData.ExpirationDate != null)
                    {
                        // Shows only the month and two-digit year of the card's expiry.
                        output += string.Format(format, CCExpirationTxt, ccData.ExpirationDate.Value.ToString("MM/yy"));
                    }
                    if (!string.IsNullOrEmpty(ccData.AccountNumber))
                    {
                        output += CCAccountNumberTxt + " ";

                        // Masks all but the last four characters: for a 16-digit number, indexes 0
                        // to 11 become "*" and 12 to 15 are shown. A number of four or fewer
                        // characters is shown in full.
                        for (int i = 0; i < ccData.AccountNumber.Length; i++)
                        {
                            if(i < ccData.AccountNumber.Length - 4)
                            {
                                output += "*";
                            }
                            else
                            {
                                output += ccData.AccountNumber[i];
                            }
                        }
                    }
                    lblDescription.Text = output;
                    swipeToolStripMenuItem.Enabled = true; // Enable Swipe menu
                }
                else
                {
                    // An invalid card shows the failure text with "?", and Swipe stays enabled
                    // from the earlier step.
                    lblDescription.Text = string.Format(failureText, "?");
                }
            }
            else if (DisplayData is DriversLicenseData)
            {
                DriversLicenseData dlData = (DriversLicenseData)DisplayData;

                if (dlData.Valid)
                {
                    string output = string.Empty;
                    output += string.Format(format, DriverNameTxt, dlData.Name);
                    output += string.Format(format, DriverNumberTxt, dlData.IdNumber);
                    if (dlData.ExpirationDate != null)
                    {
                        output += string.Format(format, DriverExpiresTxt, dlData.ExpirationDate.Value.ToString("MM/dd/yyyy"));
                    }
                    if (!string.IsNullOrEmpty(dlData.Endorsements))
                    {
                        output += string.Format(format, DriverEndorsementsTxt, dlData.Endorsements);
                    }
                    if (!string.IsNullOrEmpty(dlData.Restrictions))
                    {
                        output += string.Format(format, DriverRestrictionsTxt, dlData.Restrictions);
                    }
                    if (dlData.Gender != null)
                    {
                        output += string.Format(format, DriverGenderTxt, dlData.Gender);
                    }
                    // The address block is always appended, even when its parts are empty, and it
                    // ends without a line break.
                    output += string.Format("{0}\r\n{1}, {2} {3}", dlData.Address, dlData.City, dlData.State, dlData.PostalCode);
                    lblDescription.Text = output;
                    swipeToolStripMenuItem.Enabled = true; // Enable Swipe menu
                }
                else
                {
                    lblDescription.Text = string.Format(failureText, "?");
                }
            }
        }


        /// <summary>
        /// Measures each non-empty line at the label's current font to find the widest one. It then
        /// grows a font from 8pt in 0.5pt steps until that line would reach the label width less 10
        /// pixels, or the line height times the line count plus 10% would reach the label height.
        /// Finally it steps back one increment. If even 8pt does not fit, the loop never runs and
        /// the label gets 7.5pt.
        /// </summary>
        private void MaximizeTextSize(Label lbl)
        {
            // The thread only lets the caller return at once. All measuring and the font change
            // still run on the UI thread through BeginInvoke (Mono runs an Invoke made while the
            // form loads on the calling thread, and two measurings at once crash its drawing
            // library).
            Thread nonBlockResize = new Thread(
                delegate()
                {
                    this.BeginInvoke(new ThreadStart(
                    delegate
                    {

                        // if the text is empty we won't bother trying to do anything
                        if (lbl != null && !string.IsNullOrEmpty(lbl.Text))
                        {

                            Graphics LabelGraphics = this.CreateGraphics();

                            string text = lbl.Text;
                            // Double line breaks get a space between them so intended blank lines
                            // survive the removal below. Splitting on the '\r' and '\n' characters
                            // leaves an empty entry between each pair, so "A\r\nB" becomes ["A",
                            // "", "B"] and then ["A", "B"].
                            List<string> lines = new List<string>(text.Replace("\r\n\r\n", "\r\n \r\n").Split("\r\n".ToCharArray()));
                            string longestLine = string.Empty;
                            int longestLineSize = 0;
                            SizeF currentTextSize = new SizeF();

                            // Remove empty lines
                            for (int idx = 0; idx < lines.Count; ++idx)
                            {
                                // Removend entirely blank lines
                                if (lines[idx].Length == 0)
                                {
                                    lines.RemoveAt(idx);
                                    // Steps back so the entry that shifted into this index is
                                    // still checked.
                                    --idx;
                                }
                                else
                                {

                                    // Find the longest line
                                    currentTextSize = LabelGraphics.MeasureString(lines[idx], lbl.Font);
                                    // The widest line is chosen by measured width in the current
                                    // font, not by character count.
                                    if (currentTextSize.Width > longestLineSize)
                                    {
                                        longestLineSize = (int)currentTextSize.Width;
                                        longestLine = lines[idx];
                                    }
                                }
                            }

                            float FontSize = 8F; // Default Font Size

                            currentTextSize = LabelGraphics.MeasureString(longestLine, new Font(lbl.Font.Name, FontSize, lbl.Font.Style));

                            // The 10 is so that we keep away from the edges
                            while (currentTextSize.Width < lbl.Width - 10 && (currentTextSize.Height * lines.Count) * 1.1 < lbl.Height)
                            {
                                // Increase size of font by small amounts
                                FontSize += .5f;
                                currentTextSize = LabelGraphics.MeasureString(longestLine, new Font(lbl.Font.Name, FontSize, lbl.Font.Style));
                            }

                            // Undo the last increase
                            FontSize -= .5f;

                            // Changing Font does not change Text, so this does not fire
                            // TextChanged and start another refit.
                            lbl.Font = new Font(lbl.Font.Name, FontSize, lbl.Font.Style);

                            LabelGraphics.Dispose();
                            LabelGraphics = null;
                        }
                    }));
                }
                );

            // As a background thread it does not keep the process alive if the form closes before
            // it runs.
            nonBlockResize.IsBackground = true;
            nonBlockResize.Start();
        }


        #region IMagStripeView Members

        /// <summary>
        /// Every assignment, even of the same value, redraws the label through
        /// ThreadSafeUpdateDisplay.
        /// </summary>
        public object DisplayData
        {
            get { return displayData; }
            set
            {
                displayData = value;
                ThreadSafeUpdateDisplay();
            }
        }
        private object displayData;

        public string Instructions
        {
            get { return instructions; }
            set { instructions = value; }
        }

        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public bool DisplayAttachedMSR
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        public bool AllowAttachedMSR
        {
            get { return false; }
            set { }
        }

/// <summary>
/// Writes the label directly without marshalling, so callers need to be on the UI thread.
/// </summary>
public void DisplayError(string message)
{
lblDescription.Text = message;
}

/// <summary>
/// Remembered so that Clear can choose between the instructions and the no-reader text.
/// </summary>
private bool readerAvailable;

public void ReaderAvailable(bool available)
{
if (this.InvokeRequired)
{
this.Invoke(new SendBool(ReaderAvailable), new object[] { available });
return;
}

readerAvailable = available;

if (available)
{
lblDescription.Text = Instructions;
swipeToolStripMenuItem.Enabled = true;
}
else
{
lblDescription.Text = NoReaderTxt;
swipeToolStripMenuItem.Enabled = false;
}
}

public void DisplayConnecting()
{
if (this.InvokeRequired)
{
this.Invoke(new ThreadStart(DisplayConnecting));
return;
}

lblDescription.Text = ConnectingTxt;
}

/// <summary>
/// Set at the end of OnLoad and cleared on closing. Resize events outside that window start no font
/// fitting.
/// </summary>
bool formLoaded = false;

public void ShowWaitIndicator()
{
if (this.InvokeRequired)
{
this.Invoke(new ThreadStart(ShowWaitIndicator));
return;
}

// Both labels fill the client area, so z-order alone decides which one is visible. Bringing the
// wait label forward covers the description.
lblPleaseWait.BringToFront();
}

public void HideWaitIndicator()
{
if (this.InvokeRequired)
{
this.Invoke(new ThreadStart(HideWaitIndicator));
return;
}

// Sending the wait label back uncovers the description label.
lblPleaseWait.SendToBack();
}

#region events

public event EventHandler RequestRead;
public event EventHandler RequestReaderChange;

#endregion

#region form UI

// Swipe event 
private void swipeToolStripMenuItem_Click(object sender, EventArgs e)
{
// Swipe stays disabled until a later DisplayData assignment or ReaderAvailable(true) re-enables
// it, which prevents overlapping read requests.
swipeToolStripMenuItem.Enabled = false; // Disable Swipe menu

// With no subscriber, clicking only disables Swipe.
if (RequestRead != null)
{
RequestRead(this, new EventArgs());
}
}

// Clear event
private void clearToolStripMenuItem_Click(object sender, EventArgs e)
{
// Clear resets the text only; DisplayData keeps the last card read.
if (readerAvailable)
{
lblDescription.Text = Instructions;
}
else
{
lblDescription.Text = NoReaderTxt;
}
}

protected override void OnResize(EventArgs e)
{
base.OnResize(e);
if (formLoaded)
{
MaximizeTextSize(lblDescription);
MaximizeTextSize(lblPleaseWait);
}
}

protected override void OnLoad(EventArgs e)
{
base.OnLoad(e);
// Hooked here rather than in the constructor, so the text set during construction does not trigger
// fitting before the form has loaded.
lblDescription.TextChanged += new EventHandler(lblDescription_TextChanged);
MaximizeTextSize(lblDescription);
MaximizeTextSize(lblPleaseWait);
formLoaded = true;
}

protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
{
formLoaded = false;
base.OnClosing(e);

// Be sure to unhook the event handler
lblDescription.TextChanged -= new EventHandler(lblDescription_TextChanged);
}

void lblDescription_TextChanged(object sender, EventArgs e)
{
MaximizeTextSize(lblDescription);
}


#endregion

#endregion

/// <summary>
/// Explicit implementation that forwards to the modal Form.ShowDialog and returns its result.
/// </summary>
DialogResult Intermec.Components.IModal.ShowDialog()
{
return ShowDialog();
}
}
}
