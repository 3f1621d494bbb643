/* PrinterForm 

Shows the selected printer, lets the user choose a printer language,
printhead width and document, and requests printing of that document.

*/

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using FeaturesDemoComponents;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Intermec.Components;
using Intermec.Components.UI;
using Intermec.Components.Printing;



namespace PrintingComponent{
	/// <summary>
	/// Print Sample form
	/// </summary>
	public class PrinterForm : System.Windows.Forms.Form, IPrintingForm, IModal, IDisposable {

	#region --- private ---

		/// <summary>
		/// A dialog that shows the current printer's name, address and model, builds language and
		/// printhead width choices from the document names it is given, and lists documents for
		/// printing. Setting Printer, running UpdateForm or changing either choice raises
		/// ResetDocumentList with a file pattern, then rebuilds the document combo from the
		/// documents list. Picking a document enables Print, which hands the matching
		/// PrinterDocument to PrintDocument subscribers. UpdateForm, ShowWaitIndicator,
		/// HideWaitIndicator and Dispose rerun themselves on the UI thread when called from another
		/// thread. The barcode scanner is switched off on Load and restored on Closing.
		/// </summary>
		private Printer printer = null;
		/// <summary>
		/// Scanner enable state saved in PrinterForm_Load and written back in PrinterForm_Closing.
		/// </summary>
		private bool initialScannerEnableValue;
        /// <summary>
        /// When true, UpdateForm and ShowErrorMessage show no message boxes.
        /// </summary>
        private bool testMode = false;
		/// <summary>
		/// Names supplied through Documents; LoadDocumentsComboBox sorts this list in place and
		/// clears it if its loading block throws.
		/// </summary>
		private List<string> documents = new List<string>();
		/// <summary>
		/// Holds PrinterDocument objects in the same order as the entries after "None Selected" in
		/// comboBoxDocuments, so combo index i maps to printDocuments[i - 1].
		/// </summary>
		private ArrayList printDocuments = new ArrayList();
        /// <summary>
        /// Backing delegates for the three events; each stays null until a handler is added, which
        /// is why every raise checks for null first.
        /// </summary>
        private EventHandler WifiSetupRequestHandler = null;
        private ResetDelegate ResetDocumentListHandler = null;
        private PrintDelegate PrintDocumentHandler = null;

    #endregion


    #region --- public ---

        // event setters

        public event EventHandler WifiSetupRequest
        {
            add { WifiSetupRequestHandler += value; }
            remove { WifiSetupRequestHandler -= value; }
        }

        /// <summary>
        /// Raised with a file pattern such as "*.prn" or a language and width pattern whenever the
        /// printer is set or the document list is rebuilt.
        /// </summary>
        public event ResetDelegate ResetDocumentList
        {
            add { ResetDocumentListHandler += value; }
            remove { ResetDocumentListHandler -= value; }
        }

        /// <summary>
        /// Raised by the Print button with the PrinterDocument chosen in comboBoxDocuments.
        /// </summary>
        public event PrintDelegate PrintDocument        
        {
            add { PrintDocumentHandler += value; }
            remove { PrintDocumentHandler -= value; }
        }


         public PrinterForm(){
            // intialize components
			InitializeComponent();

			// initialize controls
			InitializeControls();
        }
        
         /// <summary>
         /// Setting raises ResetDocumentList with GetPrinterPattern's result but does not refresh
         /// labels or combos; UpdateForm does that.
         /// </summary>
         public Printer Printer{
            get {
                return this.printer;
            }
            set {
                this.printer = value;
                if (ResetDocumentListHandler != null)
                {
                    ResetDocumentListHandler.Invoke(GetPrinterPattern());
                }
            }
        }

		/// <summary>
		/// Keeps the caller's list reference, so the Sort in LoadDocumentsComboBox reorders the
		/// caller's list too.
		/// </summary>
		public List<string> Documents{
			set{ this.documents = value; }
		}

        /// <summary>
        /// WiFi access is toggled by adding miWifi to or removing it from the main menu; the
        /// Contains checks stop it being added twice or removed when absent.
        /// </summary>
        public bool AllowWiFiSetup
        {
	        get{
                return this.mainMenu1.MenuItems.Contains(miWifi);
            }            
	        set
	        {
                if (value && !this.mainMenu1.MenuItems.Contains(miWifi))
                {
                    this.mainMenu1.MenuItems.Add(miWifi);
                }
                else if (!value && this.mainMenu1.MenuItems.Contains(miWifi))
                {
                    this.mainMenu1.MenuItems.Remove(miWifi);
                }
            }
        }

		public bool TestMode{
			get{ return this.testMode; }
			set{ this.testMode = value; }
		}
		/// <summary>
		/// Shows the current printer details and reloads the selection lists.
		/// </summary>
		public void UpdateForm(){
			// From a worker thread the method reruns itself on the UI thread through Invoke and
			// returns, so controls are only touched by their owning thread.
			if (InvokeRequired)
			{
				this.Invoke(new ThreadStart(UpdateForm));
                return;
			}
			// "*.prn" is the no-printer pattern; it is kept unless a printer with a non-empty Type
			// exists, and the final check uses it to decide whether to warn.
			string printerPattern = "*.prn";

			// clear printer labels for current printer
			this.labelName.Text = "---";
			this.labelAddress.Text = "---";
			this.labelModel.Text = "---";

			// set values if printer exists
			if (this.printer == null || printer.Type.Length == 0)
			{
                // A printer whose Type is empty counts as not found; Address and Model then stay
                // "---".
                this.labelName.Text = ResourceHelper.GetResourceString("PrinterForm_Label_NoPrinterFound");
            }
			else 
			{
                this.labelModel.Text = this.printer.Type;
                if (this.printer.Address.Length != 0)
                {
                    this.labelAddress.Text = this.printer.Address;
                }
                if (this.printer.Name.Length != 0)
                {
                    this.labelName.Text = this.printer.Name;
                }
				// GetPrinterPattern returns "*.prn" when Language is NotSet, so a found printer
				// with no language still triggers the warning below.
				printerPattern = GetPrinterPattern();
			}
			// The language and width combos are filled first; setting their SelectedIndex can fire
			// their SelectedIndexChanged handlers, which may rebuild the document list before the
			// next call rebuilds it again.
			LoadLanguageAndPrintheadWidthComboBoxes(printerPattern);
			LoadDocumentsComboBox(printerPattern);
			
			// notify the user if no printer was detected
			if (printerPattern.Equals("*.prn") && !TestMode)
			{
                MessageBox.Show(ResourceHelper.GetResourceString("PrinterForm_MessageBox_NotDetected"), ResourceHelper.GetResourceString("PrinterForm_MessageBox_Warning"));
                // Brings the form back to the front once the warning box is closed.
                this.Activate();
            }
		}

		/// <summary>
		/// In TestMode the error is dropped and no box is shown.
		/// </summary>
		public void ShowErrorMessage(string message){
			if (!TestMode)
				MessageBox.Show(message, ResourceHelper.GetResourceString("PrinterForm_MessageBox_Error"), 
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1); 
		}

		public void ShowWaitIndicator(){
			if (InvokeRequired)
			{
				this.Invoke(new ThreadStart(ShowWaitIndicator));
                return;
			}
            Cursor.Current = Cursors.WaitCursor;
	        Thread.Sleep(0);
            // On Windows CE the whole form is disabled while busy; HideWaitIndicator re-enables
            // it, so the two calls must be paired.
            if (HardwareInfo.IsCE)
            {
                this.Enabled = false;
            }
		}

		public void HideWaitIndicator(){
			if (InvokeRequired)
			{
				this.Invoke(new ThreadStart(HideWaitIndicator));
				return;
			}
            Cursor.Current = Cursors.Default;
            if (HardwareInfo.IsCE)
            {
                this.Enabled = true;
            }
		}
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // AutoScroll is set through BeginInvoke so it runs after the resize is processed; it
            // is on only when the form is wider than tall, e.g. 320x240 gives true, 240x320 false.
            this.BeginInvoke(new System.Action(delegate
            {
                this.AutoScroll = Width > Height;
            }));                
        }

		private void InitializeControls()
        {
            // set colors
            BackColor = Default.BackColor;
            ForeColor = Default.ForeColor;
            if (HardwareInfo.IsCE)
            {
                // CE specific changes

                Icon = Utilities.GetAssemblyIcon();
                MaximizeBox = false;

                // If MenuHeight were 26 and ScreenScale 1, the border top becomes 31; against the
                // designer top of 23 that is a delta of 8, so the border's height drops from 90 to
                // 82.
                int textBoxPrinterBorderTop = (int)((int)SystemInformation.MenuHeight + Info.ScreenScale * 5.0f);
                int verticalDelta = textBoxPrinterBorderTop - textBoxPrinterBorder.Location.Y;

                textBoxPrinterBorder.Height -= verticalDelta;
                // The delta is reused as the gap from the border's old top to the name label,
                // taken before the border moves: with designer values 30 - 23 = 7, so every label
                // below shifts down 7 pixels.
                verticalDelta = labelNameLiteral.Location.Y - textBoxPrinterBorder.Location.Y;
                textBoxPrinterBorder.Location = new Point(textBoxPrinterBorder.Location.X, textBoxPrinterBorderTop);
                 
                labelSelectedPrinterLiteral.Hide();

                labelAddressLiteral.Location = new Point(labelAddressLiteral.Location.X, labelAddressLiteral.Location.Y + verticalDelta);
                labelModelLiteral.Location = new Point(labelModelLiteral.Location.X, labelModelLiteral.Location.Y + verticalDelta);
                labelNameLiteral.Location = new Point(labelNameLiteral.Location.X, labelNameLiteral.Location.Y + verticalDelta);

                labelAddress.Location = new Point(labelAddress.Location.X, labelAddress.Location.Y + verticalDelta);
                labelModel.Location = new Point(labelModel.Location.X, labelModel.Location.Y + verticalDelta);
                labelName.Location = new Point(labelName.Location.X, labelName.Location.Y + verticalDelta);

                // Centers the form on the primary screen, e.g. a 240x268 form on a 240x320 screen
                // lands at (0, 26).
                Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            }

			// Labels sitting on the printer border box get its white background.
			labelAddressLiteral.BackColor = Color.White;
			labelModelLiteral.BackColor = Color.White;
			labelNameLiteral.BackColor = Color.White;
			labelAddress.BackColor = Color.White;
			labelModel.BackColor = Color.White;
			labelName.BackColor = Color.White;
			textBoxPrinterBorder.BackColor = Color.White;

			labelSelectedPrinterLiteral.BackColor = BackColor;
			labelSelectedPrinterLiteral.ForeColor = ForeColor;
			labelPrinterLanguage.BackColor = BackColor;
			labelPrinterLanguage.ForeColor = ForeColor;
			labelPrintheadWidth.BackColor = BackColor;
			labelPrintheadWidth.ForeColor = ForeColor;
			labelSelectedDocumentLiteral.BackColor = BackColor;
			labelSelectedDocumentLiteral.ForeColor = ForeColor;
			buttonPrint.BackColor = BackColor;

			// localize text elements
			Text = ResourceHelper.GetResourceString("PrinterForm_Title");
			labelSelectedPrinterLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_SelectedPrinter");
			labelNameLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Name");
			labelAddressLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Address");
			labelModelLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Model");
			labelPrinterLanguage.Text = ResourceHelper.GetResourceString("PrinterForm_Label_PrinterLanguage");
			labelPrintheadWidth.Text = ResourceHelper.GetResourceString("PrinterForm_Label_PrintheadWidth");
			labelSelectedDocumentLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_SelectedDocument");
			buttonPrint.Text = ResourceHelper.GetResourceString("PrinterForm_Button_Print");
			miExit.Text = ResourceHelper.GetResourceString("PrinterForm_MenuItem_Exit");
            miWifi.Text = ResourceHelper.GetResourceString("PrinterForm_MenuItem_WiFiPrinting");

			// localize graphic elements
			this.buttonPrint.Button_Up = ResourceHelper.GetResourceImage("button_normal_140x35");
			this.buttonPrint.Button_Down = ResourceHelper.GetResourceImage("button_selected_140x35");
        }

		private void LoadLanguageAndPrintheadWidthComboBoxes(string pattern)
        {
			// Each table stores one entry per distinct value; widths are compared as integers, so
			// two documents whose width texts parse to the same number add only one entry.
			Hashtable languageTable = new Hashtable();
			Hashtable printheadTable = new Hashtable();

			foreach (string documentName in documents)
            {
				// Any document that fails to construct, or whose PrintWidth is not an integer, is
				// skipped by the empty catch.
				try
                {
                    PrinterDocument doc = new PrinterDocument(documentName);
					if (!languageTable.ContainsValue(doc.Language))
                    {
						languageTable.Add(doc.Language, doc.Language);
					}
					if (!printheadTable.ContainsValue(Int32.Parse(doc.PrintWidth)))
                    {
                        printheadTable.Add(doc.PrintWidth, Int32.Parse(doc.PrintWidth));
					}					
                }
				catch {}
			}

            // load common printer languages 
			bool currentPrinterLanguageFound = false;
            bool currentPrinterPrintheadWidthFound = false;
            comboBoxLanguage.Items.Clear();
            foreach (string language in SortedHashTable(languageTable))
            {
                comboBoxLanguage.Items.Add(language);
                // A language is preselected when its upper-cased text starts with the printer's
                // LanguageString; if several match, the last one wins because each match
                // overwrites SelectedIndex.
                if ((Printer != null) && (printer.Language != PrinterLanguage.NotSet) &&
					(language.ToUpper().StartsWith(printer.LanguageString)))
                {
                    comboBoxLanguage.SelectedIndex = comboBoxLanguage.Items.Count - 1;
                    currentPrinterLanguageFound = true;
                }
            }
            // load print head widths 
            comboBoxPrintheadWidth.Items.Clear();
            foreach (string width in SortedHashTable(printheadTable))
            {
                // Items read as the width plus " inch", e.g. "4 inch"; the combo handlers later
                // take only the first character of this text.
                comboBoxPrintheadWidth.Items.Add(width + " inch"); 
                // Width preselection also needs the printer language to be set, and compares the
                // integer's string form against printer.PrintWidth.
                if ((Printer != null) && (printer.Language != PrinterLanguage.NotSet) &&
					(width.Equals(printer.PrintWidth)))
                {
                    comboBoxPrintheadWidth.SelectedIndex = comboBoxPrintheadWidth.Items.Count - 1;
                    currentPrinterPrintheadWidthFound = true;
                }
            }

            // Make sure we have a "None Selected" item for bad printer languages
            if (!currentPrinterLanguageFound)
            {
                // Without a match, "None Selected" is inserted at index 0 and selected; the combo
                // handlers then build their pattern from that text.
                comboBoxLanguage.Items.Insert(0, ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
                comboBoxLanguage.SelectedIndex = 0;
            }
            if (!currentPrinterPrintheadWidthFound)
            {
			    comboBoxPrintheadWidth.Items.Insert(0, ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
                comboBoxPrintheadWidth.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the table's values as strings sorted with ArrayList's default comparison, so
        /// widths order as text: "10" comes before "2".
        /// </summary>
        private ICollection SortedHashTable(Hashtable ht)
        {
            ArrayList newAL = new ArrayList();

            foreach (DictionaryEntry entry in ht)
                newAL.Add(entry.Value.ToString());

            newAL.Sort();
            return newAL;
        }

		/// <summary>
		/// The pattern only feeds the ResetDocumentList notification and the "*.prn" check; the
		/// listed documents come from the documents list without being filtered by it.
		/// </summary>
		private void LoadDocumentsComboBox(string pattern)
        {
            // clear documents array
            printDocuments.Clear();
            // notify listeners to refresh available documents
            if (ResetDocumentListHandler != null)
            { 
                // Subscribers run before documents is read, so a subscriber that replaces
                // Documents during this call is seen by the loop below.
                ResetDocumentListHandler.Invoke(pattern);
            }


            comboBoxDocuments.Items.Clear();
            // Index 0 is always "None Selected", which is why both Print and the
            // SelectedIndexChanged handler treat 0 as no choice.
            comboBoxDocuments.Items.Add(ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
            comboBoxDocuments.SelectedIndex = 0;
            // With the no-printer pattern the combo is left holding only "None Selected".
            if (pattern.Equals("*.prn"))
            {
                // no printer found
                return;
            }
			try
			{
				if  (documents.Count > 0)
				{
					// Sorting first keeps combo order and printDocuments order identical, since
					// both are appended in one loop and a document that fails to parse is skipped
					// in both.
					documents.Sort();
					for(int i=0; i<documents.Count; i++)
					{	
						// Only the file name, without its directory, is passed to PrinterDocument.
						string documentName = Path.GetFileName(documents[i]);
						try
						{
							PrinterDocument printDoc = new PrinterDocument(documentName);
							printDocuments.Add(printDoc);
							// Underscores in the document name are shown as spaces.
							comboBoxDocuments.Items.Add(printDoc.Name.Replace("_", " "));
                        }
						catch{
						}
					}
				}
                // Print stays disabled until a document is picked;
                // comboBoxDocuments_SelectedIndexChanged enables it.
                buttonPrint.Enabled = false;
            }
			catch 
			{ 		
				documents.Clear();
			}	
		}

		/// <summary>
		/// Three outcomes: no printer gives an empty string, Language NotSet gives "*.prn",
		/// otherwise e.g. LanguageString "ABC" and width "4" give "ABC_4_*.prn".
		/// </summary>
		private string GetPrinterPattern()
        {
            if (printer == null)
            {
                return string.Empty;
            }
            if (printer.Language == PrinterLanguage.NotSet)
            {
                return "*.prn";
            }

			return printer.LanguageString + "_" + printer.PrintWidth + "_" + "*.prn";
		}
        
		#endregion

		#region --- events ---

		/// <summary>
		/// The form is shown and painted before the scanner is touched; the scanner's previous
		/// ScannerEnable value is kept for PrinterForm_Closing.
		/// </summary>
		private void PrinterForm_Load(object sender, EventArgs e){
			Show();
			Update();
			Intermec.DataCollection.BarcodeReader scanner = BarcodeScanner.GetInstance();
			initialScannerEnableValue = scanner.ScannerEnable;
			scanner.ScannerEnable = false;
        }

		private void PrinterForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Return the initial scanner state
			Intermec.DataCollection.BarcodeReader scanner = BarcodeScanner.GetInstance();
			scanner.ScannerEnable = initialScannerEnableValue;
		}

		/// <summary>
		/// Both -1 (no selection) and 0 ("None Selected") disable Print.
		/// </summary>
		private void comboBoxDocuments_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (((ComboBox)sender).SelectedIndex <= 0)
            {
                buttonPrint.Enabled = false;
            }
            else
            {
                buttonPrint.Enabled = true;
            }
		}

		private void buttonPrint_Click(object sender, System.EventArgs e)
		{
			// The wait cursor covers the synchronous PrintDocument call; index minus one skips the
			// "None Selected" placeholder.
			if (comboBoxDocuments.SelectedIndex > 0)
			{
                Cursor.Current = Cursors.WaitCursor;
                if (PrintDocumentHandler != null)
                {
                    PrintDocumentHandler.Invoke(printDocuments[comboBoxDocuments.SelectedIndex - 1]);
                }
                Cursor.Current = Cursors.Default;
            }
		}

		/// <summary>
		/// Builds the pattern from the language text, "_", the first character of the width text
		/// and "*.prn", e.g. "ABC" and "4 inch" give "ABC_4*.prn"; both combos run the same
		/// rebuild.
		/// </summary>
		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (comboBoxPrintheadWidth.SelectedIndex >= 0 && comboBoxLanguage.SelectedIndex >= 0)
			{
				LoadDocumentsComboBox(comboBoxLanguage.SelectedItem.ToString() + "_" + 
					comboBoxPrintheadWidth.SelectedItem.ToString()[0]+ "*.prn");
			}
		}

		private void comboBoxLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (comboBoxPrintheadWidth.SelectedIndex >= 0 && comboBoxLanguage.SelectedIndex >= 0)
            {
				LoadDocumentsComboBox(comboBoxLanguage.SelectedItem.ToString() + "_" + 
					comboBoxPrintheadWidth.SelectedItem.ToString()[0]+ "*.prn");
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
            // Setting DialogResult closes the modal form and ShowDialog returns OK.
            DialogResult = DialogResult.OK;
		}
		#endregion
        #region --Event Consumers--

        /// <summary>
        /// Forwards the menu click to WifiSetupRequest subscribers with the original sender and
        /// arguments.
        /// </summary>
        private void miWifi_Click(object sender, EventArgs e)
        {
            if (WifiSetupRequestHandler != null)
            {
                WifiSetupRequestHandler.Invoke(sender, e);
            }
        }
        #endregion


        #region --- IDisposable Members ---

        /// <summary>
        /// Because the class re-lists IDisposable, calls through that interface reach this method;
        /// off the UI thread it disposes through Invoke on the owning thread.
        /// </summary>
        public new void Dispose()
        {
            if (InvokeRequired)
            {
                this.Invoke(new System.Action(delegate { base.Dispose();
                }));
                return;
            }
            base.Dispose();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this check keeps the null
            // from being dereferenced.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#endregion

		#region Windows Form Designer generated code
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Intermec.Components.UI.ImageButton buttonPrint;
		private System.Windows.Forms.Label labelSelectedPrinterLiteral;
		private System.Windows.Forms.TextBox textBoxPrinterBorder;
		private System.Windows.Forms.Label labelNameLiteral;
		private System.Windows.Forms.Label labelModelLiteral;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelModel;
		private System.Windows.Forms.Label labelAddressLiteral;
		private System.Windows.Forms.Label labelAddress;
		private System.Windows.Forms.Label labelSelectedDocumentLiteral;
		private System.Windows.Forms.ComboBox comboBoxDocuments;
		private System.Windows.Forms.ComboBox comboBoxLanguage;
		private System.Windows.Forms.Label labelPrinterLanguage;
		private System.Windows.Forms.ComboBox comboBoxPrintheadWidth;
		private System.Windows.Forms.Label labelPrintheadWidth;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem miWifi;
		
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.miWifi = new System.Windows.Forms.MenuItem();
            this.buttonPrint = new Intermec.Components.UI.ImageButton();
            this.labelSelectedPrinterLiteral = new System.Windows.Forms.Label();
            this.textBoxPrinterBorder = new System.Windows.Forms.TextBox();
            this.labelNameLiteral = new System.Windows.Forms.Label();
            this.labelModelLiteral = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelModel = new System.Windows.Forms.Label();
            this.labelAddressLiteral = new System.Windows.Forms.Label();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelSelectedDocumentLiteral = new System.Windows.Forms.Label();
            this.comboBoxDocuments = new System.Windows.Forms.ComboBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.labelPrinterLanguage = new System.Windows.Forms.Label();
            this.comboBoxPrintheadWidth = new System.Windows.Forms.ComboBox();
            this.labelPrintheadWidth = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miExit);
            this.mainMenu1.MenuItems.Add(this.miWifi);
            // 
            // miExit
            // 
            this.miExit.Text = "Exit Print Samples";
            this.miExit.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // miWifi
            // 
            this.miWifi.Text = "WiFi Printing";
            this.miWifi.Click += new System.EventHandler(this.miWifi_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.buttonPrint.Enabled = false;
            this.buttonPrint.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.buttonPrint.Location = new System.Drawing.Point(50, 225);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(140, 35);
            this.buttonPrint.TabIndex = 1;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // labelSelectedPrinterLiteral
            // 
            this.labelSelectedPrinterLiteral.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelSelectedPrinterLiteral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSelectedPrinterLiteral.Location = new System.Drawing.Point(8, 6);
            this.labelSelectedPrinterLiteral.Name = "labelSelectedPrinterLiteral";
            this.labelSelectedPrinterLiteral.Size = new System.Drawing.Size(224, 18);
            this.labelSelectedPrinterLiteral.Text = "Selected Printer";
            // 
            // textBoxPrinterBorder
            // 
            this.textBoxPrinterBorder.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.textBoxPrinterBorder.Enabled = false;
            this.textBoxPrinterBorder.Location = new System.Drawing.Point(6, 23);
            this.textBoxPrinterBorder.Multiline = true;
            this.textBoxPrinterBorder.Name = "textBoxPrinterBorder";
            this.textBoxPrinterBorder.Size = new System.Drawing.Size(226, 90);
            this.textBoxPrinterBorder.TabIndex = 5;
            // 
            // labelNameLiteral
            // 
            this.labelNameLiteral.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelNameLiteral.Location = new System.Drawing.Point(15, 30);
            this.labelNameLiteral.Name = "labelNameLiteral";
            this.labelNameLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelNameLiteral.Text = "Name:";
            // 
            // labelModelLiteral
            // 
            this.labelModelLiteral.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelModelLiteral.Location = new System.Drawing.Point(15, 82);
            this.labelModelLiteral.Name = "labelModelLiteral";
            this.labelModelLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelModelLiteral.Text = "Model:";
            // 
            // labelName
            // 
            this.labelName.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelName.Location = new System.Drawing.Point(75, 30);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(152, 23);
            this.labelName.Text = "---";
            // 
            // labelModel
            // 
            this.labelModel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelModel.Location = new System.Drawing.Point(75, 82);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(152, 23);
            this.labelModel.Text = "---";
            // 
            // labelAddressLiteral
            // 
            this.labelAddressLiteral.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelAddressLiteral.Location = new System.Drawing.Point(14, 56);
            this.labelAddressLiteral.Name = "labelAddressLiteral";
            this.labelAddressLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelAddressLiteral.Text = "Address:";
            // 
            // labelAddress
            // 
            this.labelAddress.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelAddress.Location = new System.Drawing.Point(75, 56);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(152, 23);
            this.labelAddress.Text = "---";
            // 
            // labelSelectedDocumentLiteral
            // 
            this.labelSelectedDocumentLiteral.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelSelectedDocumentLiteral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSelectedDocumentLiteral.Location = new System.Drawing.Point(8, 177);
            this.labelSelectedDocumentLiteral.Name = "labelSelectedDocumentLiteral";
            this.labelSelectedDocumentLiteral.Size = new System.Drawing.Size(224, 18);
            this.labelSelectedDocumentLiteral.Text = "Selected Document";
            // 
            // comboBoxDocuments
            // 
            this.comboBoxDocuments.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.comboBoxDocuments.Location = new System.Drawing.Point(6, 195);
            this.comboBoxDocuments.Name = "comboBoxDocuments";
            this.comboBoxDocuments.Size = new System.Drawing.Size(226, 22);
            this.comboBoxDocuments.TabIndex = 0;
            this.comboBoxDocuments.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocuments_SelectedIndexChanged);
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.comboBoxLanguage.Location = new System.Drawing.Point(6, 140);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(103, 22);
            this.comboBoxLanguage.TabIndex = 10;
            this.comboBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
            // 
            // labelPrinterLanguage
            // 
            this.labelPrinterLanguage.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelPrinterLanguage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPrinterLanguage.Location = new System.Drawing.Point(9, 121);
            this.labelPrinterLanguage.Name = "labelPrinterLanguage";
            this.labelPrinterLanguage.Size = new System.Drawing.Size(104, 18);
            this.labelPrinterLanguage.Text = "Printer Language";
            // 
            // comboBoxPrintheadWidth
            // 
            this.comboBoxPrintheadWidth.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.comboBoxPrintheadWidth.Location = new System.Drawing.Point(130, 140);
            this.comboBoxPrintheadWidth.Name = "comboBoxPrintheadWidth";
            this.comboBoxPrintheadWidth.Size = new System.Drawing.Size(102, 22);
            this.comboBoxPrintheadWidth.TabIndex = 13;
            this.comboBoxPrintheadWidth.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // labelPrintheadWidth
            // 
            this.labelPrintheadWidth.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.labelPrintheadWidth.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPrintheadWidth.Location = new System.Drawing.Point(134, 121);
            this.labelPrintheadWidth.Name = "labelPrintheadWidth";
            this.labelPrintheadWidth.Size = new System.Drawing.Size(100, 18);
            this.labelPrintheadWidth.Text = "Printhead Width";
            // 
            // PrinterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.comboBoxPrintheadWidth);
            this.Controls.Add(this.labelPrintheadWidth);
            this.Controls.Add(this.comboBoxLanguage);
            this.Controls.Add(this.labelPrinterLanguage);
            this.Controls.Add(this.comboBoxDocuments);
            this.Controls.Add(this.labelSelectedDocumentLiteral);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.labelAddressLiteral);
            this.Controls.Add(this.labelModel);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelModelLiteral);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.labelNameLiteral);
            this.Controls.Add(this.textBoxPrinterBorder);
            this.Controls.Add(this.labelSelectedPrinterLiteral);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "PrinterForm";
            this.Text = "Print Sample";
            this.Load += new System.EventHandler(this.PrinterForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PrinterForm_Closing);
            this.ResumeLayout(false);

        }
		#endregion

        #region IModal Members

        /// <summary>
        /// Explicit IModal implementation forwarding to Form.ShowDialog, e.g. returning OK after
        /// the Exit menu item.
        /// </summary>
        DialogResult IModal.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion
    }
}
