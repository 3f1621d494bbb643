/*
 * Shows the printers found by a search, the details of the one selected, and the printable
 * documents that fit it, and raises events so the caller can reload the document list, print, or
 * open network setup. Data moves in one direction: AvailablePrinters fills the list box, and
 * picking an entry sets Printer. That raises ResetDocumentList, and UpdateForm then rebuilds the
 * labels and the language, width and document comboboxes from the Documents list. Picking a
 * document and pressing Print raises PrintDocument with the parsed document. Public members that
 * can be called from another thread re-run themselves on the form's thread through Invoke.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Intermec.Components.Printing;
using Intermec.Components.UI;
using Printer = Intermec.Components.Printing.Printer;
using PrinterModel = Intermec.Components.Printing.PrinterModel;
using PrinterStatus = Intermec.Components.Printing.PrinterStatus;
using PrinterLanguage = Intermec.Components.Printing.PrinterLanguage;
using FeaturesDemoComponents;

namespace PrintingComponent
{
    public class Printer_FF_Form : Form, IPrintingForm, ISelectPrinterForm, Intermec.Components.IModal, IWaitIndicator
    {
        #region Instance Variables
        /// <summary>
        /// Printer whose details and documents are shown. It may be null, which GetPrinterPattern
        /// and UpdateForm treat as no printer.
        /// </summary>
        Printer printer;
        /// <summary>
        /// Discovered printers, kept in the same order as the list box entries so that a list index
        /// also indexes this list.
        /// </summary>
        List<Printer> availablePrinters = new List<Printer>();
        /// <summary>
        /// Document file names from the Documents setter; both comboboxes loaders enumerate it.
        /// </summary>
        List<string> documents;
        bool testMode;
        /// <summary>
        /// Parsed documents shown in comboBoxDocuments. Entry i matches combobox item i + 1,
        /// because item 0 is the none-selected placeholder.
        /// </summary>
        ArrayList printDocuments = new ArrayList();
        #endregion

        #region Controls
        System.ComponentModel.IContainer components = null;
        System.Windows.Forms.MenuStrip mainMenu;
        System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        System.Windows.Forms.ToolStripMenuItem networkPrinterToolStripMenuItem;
        System.Windows.Forms.ComboBox comboBoxPrintheadWidth;
        System.Windows.Forms.Label labelPrintheadWidth;
        System.Windows.Forms.ComboBox comboBoxLanguage;
        System.Windows.Forms.Label labelPrinterLanguage;
        System.Windows.Forms.ComboBox comboBoxDocuments;
        System.Windows.Forms.Label labelSelectedDocumentLiteral;
        System.Windows.Forms.Label labelAddress;
        System.Windows.Forms.Label labelAddressLiteral;
        System.Windows.Forms.Label labelModel;
        System.Windows.Forms.Label labelName;
        System.Windows.Forms.Label labelModelLiteral;
        System.Windows.Forms.Label labelNameLiteral;
        System.Windows.Forms.Label labelSelectedPrinterLiteral;
        System.Windows.Forms.Button buttonPrint;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.ListBox lbAvailablePrinters;
        System.Windows.Forms.Label lblAvailablePrinters;
        System.Windows.Forms.Label lblWait;
        System.Windows.Forms.Panel pnlWait;
        System.Windows.Forms.Panel pnlSelectedPrinter;
        System.Windows.Forms.Panel pnlPrinterList;
        #endregion

        #region Events
        public event EventHandler WifiSetupRequest;
        /// <summary>
        /// Raised with a file pattern before the form reads the document list, such as "*.prn" or
        /// an empty string when there is no printer.
        /// </summary>
        public event ResetDelegate ResetDocumentList;
        /// <summary>
        /// Receives the PrinterDocument taken from printDocuments for the chosen combobox item.
        /// </summary>
        public event PrintDelegate PrintDocument;
        #endregion

        #region Constructor
        /**
         * Constructs PrinterForm.
         */
        public Printer_FF_Form()
        {
            InitializeComponent();
            // The window handle is made at once, as the device's forms have it, so the printer
            // search's thread marshals its calls onto the form even before the form shows.
            CreateHandle();
            // Colours, captions and icon are applied after the designer has built the controls, so
            // the designer's values are overridden.
            InitializeControls();

            // Passing null keeps the empty list from the field initialiser, so the setter takes
            // its single-panel branch and lays the form out without the printer list.
            AvailablePrinters = null;
        }
        #endregion

        #region Public Properties
        /**
         * Gets or sets a Printer object.  When set, it updates the fields of the form.
         * 
         * @param _printer The Intermec.Components.Printing.Printer object to load this object's fields with.
         */
        public Printer Printer
        {
            get { return this.printer; }
            set
            {
                // The field is assigned before the event, so a handler that calls
                // GetPrinterPattern or reads Printer already sees the new printer.
                this.printer = value;
                if (ResetDocumentList != null)
                {
                    // Reset the list of possible documents to print.
                    ResetDocumentList(GetPrinterPattern());
                }
            }
        }

        /**
         * Sets the list of possible documents to display to the user.
         *
         * @param _documents The list of documents.
         */
        public List<string> Documents { set { documents = value; } }

        /**
         * Gets or sets whether this form hs toe allow WiFi print server setup.
         */
        public bool AllowWiFiSetup
        {
            get { return networkPrinterToolStripMenuItem.Visible; }
            set { networkPrinterToolStripMenuItem.Visible = value; }
        }

        /**
         * Gets or sets the boolean value indicating whether this form is being displayed in test mode.
         */
        public bool TestMode
        {
            get { return this.testMode; }
            set { testMode = value; }
        }
        #endregion

        #region Public Methods
        /**
         * Displays an error message in an error MessageBox.
         */
        public void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, ResourceHelper.GetResourceString("PrinterForm_MessageBox_Error"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                                                MessageBoxDefaultButton.Button1);
        }

        /**
         * Updates this form with any changes made to it's backing objects.
         */
        public void UpdateForm()
        {
            // Called from another thread, the method re-runs itself on the form's thread and
            // returns, so the control updates below only run on that thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new ThreadStart(this.UpdateForm));
                return;
            }

            // "*.prn" is the generalised pattern, for which LoadDocumentsComboBox lists nothing,
            // so with no printer only the placeholder document shows.
            string pattern = "*.prn";
            labelName.Text = "---";
            labelAddress.Text = "---";
            labelModel.Text = "---";

            // A printer with an empty Type counts as not found, the same as a null printer.
            if (printer == null || printer.Type.Length == 0)
            {
                labelName.Text = ResourceHelper.GetResourceString("PrinterForm_Label_NoPrinterFound");
            }
            else
            {
                labelModel.Text = printer.Type;
                if (printer.Address.Length > 0) { labelAddress.Text = printer.Address; }
                if (printer.Name.Length > 0) { labelName.Text = printer.Name; }
                pattern = GetPrinterPattern();
            }
            // The comboboxes are loaded first because selecting their entries fires their
            // handlers, which reload documents. The LoadDocumentsComboBox call that follows runs
            // last, so the printer's own pattern decides the final list.
            LoadLanguageAndPrintheadWidthComboBoxes(pattern);
            LoadDocumentsComboBox(pattern);
        }

        /**
         * Shows the wait indicator window on the form.
         */
        public void ShowWaitIndicator()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ThreadStart(this.ShowWaitIndicator));
                return;
            }

            // Only the panel is toggled here; the IWaitIndicator property below also disables the
            // inputs.
            this.pnlWait.Visible = true;
            this.pnlWait.BringToFront();
        }

        /**
         * Hides the wait indicator on the form.
         */
        public void HideWaitIndicator()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ThreadStart(this.HideWaitIndicator));
                return;
            }

            this.pnlWait.Visible = false;
            this.pnlWait.SendToBack();
        }
        #endregion

        #region Private Initialization Methods
        /**
         * Initializes this form's controls.
         */
        void InitializeControls()
        {
            // Alpha 255 makes the colour fully opaque whatever alpha the source colour carries.
            BackColor = Color.FromArgb(255, Default.BackColor);
            ForeColor = Color.FromArgb(255, Default.ForeColor);
            labelSelectedPrinterLiteral.BackColor = this.BackColor;
            labelSelectedPrinterLiteral.ForeColor = this.ForeColor;
            labelPrinterLanguage.BackColor = this.BackColor;
            labelPrinterLanguage.ForeColor = this.ForeColor;
            labelPrintheadWidth.BackColor = this.BackColor;
            labelPrintheadWidth.ForeColor = this.ForeColor;
            labelSelectedDocumentLiteral.BackColor = this.BackColor;
            labelSelectedDocumentLiteral.ForeColor = this.ForeColor;
            labelAddressLiteral.BackColor = Color.White;
            labelAddressLiteral.ForeColor = Color.Black;
            labelModelLiteral.BackColor = Color.White;
            labelModelLiteral.ForeColor = Color.Black;
            labelNameLiteral.BackColor = Color.White;
            labelNameLiteral.ForeColor = Color.Black;
            labelAddress.BackColor = Color.White;
            labelAddress.ForeColor = Color.Black;
            labelModel.BackColor = Color.White;
            labelModel.ForeColor = Color.Black;
            labelName.BackColor = Color.White;
            labelName.ForeColor = Color.Black;
            buttonPrint.BackColor = SystemColors.Control;
            buttonPrint.ForeColor = SystemColors.ControlText;
            lblWait.ForeColor = SystemColors.ControlText;
            // Alpha 100 makes the wait panel's background partly transparent.
            pnlWait.BackColor = Color.FromArgb(100, SystemColors.Control);

            Text = ResourceHelper.GetResourceString("PrinterForm_Title");
            labelSelectedPrinterLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_SelectedPrinter");
            labelNameLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Name");
            labelAddressLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Address");
            labelModelLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_Model");
            labelPrinterLanguage.Text = ResourceHelper.GetResourceString("PrinterForm_Label_PrinterLanguage");
            labelPrintheadWidth.Text = ResourceHelper.GetResourceString("PrinterForm_Label_PrintheadWidth");
            labelSelectedDocumentLiteral.Text = ResourceHelper.GetResourceString("PrinterForm_Label_SelectedDocument");
            buttonPrint.Text = ResourceHelper.GetResourceString("PrinterForm_Button_Print");

            // CodeBase is a file URI. UriBuilder.Path extracts the path, and UnescapeDataString
            // turns escapes such as %20 back into characters before the icon is read from the
            // assembly file.
            string codebase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            codebase = Uri.UnescapeDataString(new UriBuilder(codebase).Path);
            this.Icon = Icon.ExtractAssociatedIcon(codebase);
        }
        #endregion

        #region Private Helper Methods
        /**
         * Returns a file pattern string, for use in generating the documents combobox.
         */
        string GetPrinterPattern()
        {
            // An empty pattern is only sent through ResetDocumentList by the Printer setter;
            // UpdateForm uses "*.prn" when there is no printer.
            if (printer == null)
            {
                return string.Empty;
            }
            // For example, a LanguageString of "X" and a PrintWidth of 4 give "X_4_*.prn". An
            // unknown language falls back to the generalised "*.prn".
            return (printer.Language == PrinterLanguage.Unknown) ? "*.prn" : printer.LanguageString + "_" + printer.PrintWidth + "_*.prn";
        }

        /**
         * Loads the Language and Printhead Width ComboBoxes with the printer languages and
         * printhead widths found in the available documents.
         * 
         * @param pattern The current document pattern.
         */
        void LoadLanguageAndPrintheadWidthComboBoxes(string pattern)
        {
            Hashtable languages = new Hashtable();
            Hashtable printheadWidths = new Hashtable();
            PrinterDocument curDocument;
            // Each file name is parsed into a PrinterDocument only to read its language and width.
            // Any file that fails to parse, or whose width is not an integer, is skipped by the
            // empty catch.
            foreach (string fn in documents)
            {
                try
                {
                    curDocument = new PrinterDocument(fn);
                    // The languages table uses the language as both key and value, so the
                    // ContainsValue check stops a duplicate key from throwing in Add.
                    if (!languages.ContainsValue(curDocument.Language))
                        languages.Add(curDocument.Language, curDocument.Language);
                    // Widths are compared by integer value while the raw string is the key, so two
                    // strings that parse to the same number give one entry.
                    if (!printheadWidths.ContainsValue(int.Parse(curDocument.PrintWidth)))
                        printheadWidths.Add(curDocument.PrintWidth, int.Parse(curDocument.PrintWidth));
                }
                catch {}
            }
            bool hasValidLanguage = false, hasValidPHW = false;
            comboBoxLanguage.Items.Clear();

            /** Load Language ComboBox **/
            foreach (string key in SortedHashTable(languages))
            {
                comboBoxLanguage.Items.Add(key);
                if (printer != null && 
                    printer.Language != PrinterLanguage.Unknown && 
                    key.ToUpper().StartsWith(printer.LanguageString))
                {
                    // If several languages start with the printer's language string, the last one
                    // in sorted order stays selected.
                    comboBoxLanguage.SelectedIndex = comboBoxLanguage.Items.Count - 1;
                    hasValidLanguage = true;
                }
            }
            comboBoxPrintheadWidth.Items.Clear();

            /** Load Printhead Width ComboBox **/
            foreach (string key in SortedHashTable(printheadWidths))
            {
                // The " inch" suffix is added for display; the selection handlers take the first
                // character of the item back out to build a pattern.
                comboBoxPrintheadWidth.Items.Add(key + " inch");
                if (printer != null &&
                    printer.Language != PrinterLanguage.Unknown &&
                    key.Equals(printer.PrintWidth))
                {
                    comboBoxPrintheadWidth.SelectedIndex = comboBoxPrintheadWidth.Items.Count - 1;
                    hasValidPHW = true;
                }
            }

            /** Select the first entries in the language and printhead width comboboxes, if we can't 
             * match them to the printer we're printing to.
             **/
            if (!hasValidLanguage)
            {
                comboBoxLanguage.Items.Insert(0, ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
                comboBoxLanguage.SelectedIndex = 0;
            }
            if (!hasValidPHW)
            {
                comboBoxPrintheadWidth.Items.Insert(0, ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
                comboBoxPrintheadWidth.SelectedIndex = 0;
            }
        }

        /**
         * Returns a new ICollection object containing the passed in Hashtable's elements,
         * but sorted based on their value.
         */
        ICollection SortedHashTable(Hashtable ht)
        {
            // Only the values are kept, turned into strings, and the sort is by string. The widths
            // 4 and 10 therefore come out as "10", "4".
            ArrayList tmp = new ArrayList();
            foreach (DictionaryEntry entry in ht)
            {
                tmp.Add(entry.Value.ToString());
            }
            tmp.Sort();
            return tmp;
        }

        /**
         * Loads the Documents ComboBox with the available documents for the given pattern, and
         * the currently selected printer.
         *
         * @param pattern The pattern to use to search for documents. 
         */
        void LoadDocumentsComboBox(string pattern)
        {
            // printDocuments is cleared at the same time as the combobox items, which keeps the
            // offset-by-one index pairing that buttonPrint_Click depends on.
            printDocuments.Clear();

            // The event is raised before the document list is read, so a handler can replace the
            // contents of the list that is enumerated below.
            if (ResetDocumentList != null)
            {
                ResetDocumentList(pattern);
            }

            comboBoxDocuments.Items.Clear();

            comboBoxDocuments.Items.Add(ResourceHelper.GetResourceString("PrinterForm_Label_NoneSelected"));
            // Selecting the placeholder fires comboBoxDocuments_SelectedIndexChanged, which
            // disables Print whenever the index actually changes.
            comboBoxDocuments.SelectedIndex = 0;

            /** Don't load anything if they have a generalized pattern **/
            if (pattern.Equals("*.prn"))
                return;

            try
            {
                if (documents.Count > 0)
                {
                    // The shared list is sorted in place, so later readers see it in this order
                    // too.
                    documents.Sort();
                    for (int i = 0; i < documents.Count; i++)
                    {
                        // Only the file name part is parsed, with any directory removed.
                        string fn = Path.GetFileName(documents[i]);
                        try
                        {
                            // A document is added to printDocuments and to the combobox in the
                            // same step, so one that fails to parse is left out of both and the
                            // pairing holds.
                            PrinterDocument current = new PrinterDocument(fn);
                            printDocuments.Add(current);
                            comboBoxDocuments.Items.Add((current).Name.Replace("_", " "));
                        }
                        catch {}
                    }
                }
                // Print stays disabled after a reload until the user picks a real document.
                buttonPrint.Enabled = false;
            }
            catch
            {
                documents.Clear();
            }
        }
        #endregion

        #region Event Handlers

        void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it with Cancel.
            DialogResult = DialogResult.Cancel;
        }

        void networkPrinterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (WifiSetupRequest != null)
            {
                WifiSetupRequest(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds a pattern from the two selections. Language "X" with width "4 inch" gives
        /// "X_4*.prn", because only the first character of the width item is taken.
        /// </summary>
        void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxPrintheadWidth.SelectedIndex >= 0 && comboBoxLanguage.SelectedIndex >= 0)
            {
                // If either combobox shows the placeholder, its text goes into the pattern as it
                // stands.
                LoadDocumentsComboBox(comboBoxLanguage.SelectedItem.ToString() + "_" + comboBoxPrintheadWidth.SelectedItem.ToString()[0] + "*.prn");
            }
        }

        void comboBoxPrintheadWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does the same as the language handler, so a change to either combobox rebuilds the
            // document list from both selections.
            if (comboBoxPrintheadWidth.SelectedIndex >= 0 && comboBoxLanguage.SelectedIndex >= 0)
            {
                LoadDocumentsComboBox(comboBoxLanguage.SelectedItem.ToString() + "_" + comboBoxPrintheadWidth.SelectedItem.ToString()[0] + "*.prn");
            }
        }

        void comboBoxDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the placeholder, so only a real document enables Print.
            if (comboBoxDocuments.SelectedIndex > 0)
            {
                buttonPrint.Enabled = true;
            }
            else
            {
                buttonPrint.Enabled = false;
            }
        }

        void buttonPrint_Click(object sender, EventArgs e)
        {
            // The index is checked again because Print can be clicked only when the guard holds,
            // yet the offset below would read index -1 on the placeholder.
            if (comboBoxDocuments.SelectedIndex > 0)
            {
                // The wait cursor covers the PrintDocument handler, which runs on this thread
                // before the cursor is reset.
                Cursor.Current = Cursors.WaitCursor;
                if (PrintDocument != null)
                {
                    // Subtracting one undoes the placeholder offset: combobox item 3 maps to
                    // printDocuments[2].
                    PrintDocument(printDocuments[comboBoxDocuments.SelectedIndex - 1]);
                }
                Cursor.Current = Cursors.Default;
            }
        }

        void lbAvailablePrinters_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list box also fires this handler with index -1, which the range check
            // ignores.
            if (lbAvailablePrinters.SelectedIndex >= 0 && lbAvailablePrinters.SelectedIndex < availablePrinters.Count)
            {
                // Going through the property raises ResetDocumentList before UpdateForm reloads
                // the labels and comboboxes.
                Printer = availablePrinters[lbAvailablePrinters.SelectedIndex];
                UpdateForm();
            }
        }

        #endregion

        #region Utility
        #region Interface Implementation
        /// <summary>
        /// Gets the selected printer
        /// </summary>
        public Printer SelectedPrinter
        {
            get 
            { 
                // Uses the same range check as the selection handler. When there is no selection,
                // or the list box was left empty, the result is null.
                if (this.lbAvailablePrinters.SelectedIndex >= 0 && this.lbAvailablePrinters.SelectedIndex < this.availablePrinters.Count)
                {
                    return this.availablePrinters[this.lbAvailablePrinters.SelectedIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the list of available printers
        /// </summary>
        public Printer[] AvailablePrinters
        {
            get
            {
                // ToArray returns a new array, so callers cannot change the form's list through
                // it.
                return this.availablePrinters.ToArray();
            }
            set
            {
                // The layout work is wrapped in a delegate so it can run directly or be marshalled
                // onto the form's thread with Invoke.
                ThreadStart d = delegate
                    {
                        // A null value keeps the current printers and only redoes the layout.
                        if (value != null)
                        {
                            this.availablePrinters = new List<Printer>(value);
                        }
                        this.lbAvailablePrinters.Items.Clear();
                        // The list panel is shown only for more than one printer. With exactly one
                        // printer the list box stays empty, so SelectedPrinter returns null.
                        if (this.availablePrinters != null && this.availablePrinters.Count > 1)
                        {
                            this.pnlPrinterList.Visible = true;
                            // The details panel moves to the right of the list, and the minimum
                            // width becomes the sum of both panels. With the designer sizes that
                            // is 244 + 255 = 499.
                            pnlSelectedPrinter.Location = new System.Drawing.Point(this.pnlPrinterList.Right, this.pnlPrinterList.Top);
                            MinimumSize = new System.Drawing.Size(pnlSelectedPrinter.Width + pnlPrinterList.Width, MinimumSize.Height);
                            this.Size = MinimumSize;
                            foreach (Printer p in this.availablePrinters)
                            {
                                // Labels fall back in order: name with model, then name alone,
                                // then model with address, then model alone.
                                if (!string.IsNullOrEmpty(p.Name) && p.Model != PrinterModel.Unknown)
                                {
                                    lbAvailablePrinters.Items.Add(p.Name + " (" + p.Model.ToString() + ")");
                                }
                                else if (!string.IsNullOrEmpty(p.Name) && p.Model == PrinterModel.Unknown)
                                {
                                    lbAvailablePrinters.Items.Add(p.Name);
                                }
                                else if (!string.IsNullOrEmpty(p.Address))
                                {
                                    lbAvailablePrinters.Items.Add(p.Model.ToString() + " (" + p.Address + ")");
                                }
                                else
                                {
                                    lbAvailablePrinters.Items.Add(p.Model.ToString());
                                }
                            }
                            if (lbAvailablePrinters.Items.Count > 0)
                            {
                                // Selecting the first entry fires
                                // lbAvailablePrinters_SelectedIndexChanged, which sets Printer and
                                // refreshes the form.
                                this.lbAvailablePrinters.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            // The details panel takes the list panel's place at (0, 27). The
                            // minimum size becomes 244 + 10 = 254 wide and 24 + 304 + 5 = 333 high
                            // with the designer sizes.
                            pnlSelectedPrinter.Location = pnlPrinterList.Location;
                            MinimumSize = new System.Drawing.Size(pnlSelectedPrinter.Right + 10, this.mainMenu.Height + pnlSelectedPrinter.Bottom + 5);
                            this.Size = MinimumSize;
                            this.pnlPrinterList.Visible = false;
                        }
                    };
                // Both branches return at once; the delegate is the only place the work happens.
                if (this.InvokeRequired)
                {
                    this.Invoke(d);
                    return;
                }
                else
                {
                    d();
                    return;
                }
            }
        }

        /// <summary>
        /// Checks or sets whether the wait indicator should be displayed
        /// </summary>
        bool IWaitIndicator.ShowWaitIndicator
        {
            get
            {
                return this.pnlWait.Visible;
            }
            set
            {
                // Beyond the panel, this locks every input that could start a reload, a print or
                // an exit while waiting.
                ThreadStart d = delegate
                {
                    if (value)
                    {
                        this.pnlWait.BringToFront();
                        this.buttonPrint.Enabled = false;
                    }
                    else
                    {
                        pnlWait.SendToBack();
                        // On hiding, Print is re-enabled only if a real document, not the
                        // placeholder, is selected.
                        this.buttonPrint.Enabled = this.comboBoxDocuments.SelectedIndex > 0;
                    }
                    this.pnlWait.Visible = value;
                    this.comboBoxDocuments.Enabled = !value;
                    this.comboBoxLanguage.Enabled = !value;
                    this.comboBoxPrintheadWidth.Enabled = !value;
                    this.exitToolStripMenuItem.Enabled = !value;
                    this.networkPrinterToolStripMenuItem.Enabled = !value;
                };
                if (this.InvokeRequired)
                {
                    this.Invoke(d);
                    return;
                }
                else
                {
                    d();
                    return;
                }
            }
        }

        /// <summary>
        /// Invokes the given delegate on the form's thread
        /// </summary>
        object ISelectPrinterForm.Invoke(Delegate method)
        {
            // Forwards to Control.Invoke, which runs the delegate on the form's thread and returns
            // its result.
            return this.Invoke(method);
        }

        /// <summary>
        /// Shows this form as a modal dialog
        /// </summary>
        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            // Calls Form.ShowDialog, so the caller blocks until the form closes with a
            // DialogResult, as the Exit item sets.
            return ShowDialog();
        }
        #endregion
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here; base.Dispose handles the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.networkPrinterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBoxPrintheadWidth = new System.Windows.Forms.ComboBox();
            this.labelPrintheadWidth = new System.Windows.Forms.Label();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.labelPrinterLanguage = new System.Windows.Forms.Label();
            this.comboBoxDocuments = new System.Windows.Forms.ComboBox();
            this.labelSelectedDocumentLiteral = new System.Windows.Forms.Label();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelAddressLiteral = new System.Windows.Forms.Label();
            this.labelModel = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelModelLiteral = new System.Windows.Forms.Label();
            this.labelNameLiteral = new System.Windows.Forms.Label();
            this.labelSelectedPrinterLiteral = new System.Windows.Forms.Label();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbAvailablePrinters = new System.Windows.Forms.ListBox();
            this.lblAvailablePrinters = new System.Windows.Forms.Label();
            this.lblWait = new System.Windows.Forms.Label();
            this.pnlWait = new System.Windows.Forms.Panel();
            this.pnlSelectedPrinter = new System.Windows.Forms.Panel();
            this.pnlPrinterList = new System.Windows.Forms.Panel();
            this.mainMenu.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlWait.SuspendLayout();
            this.pnlSelectedPrinter.SuspendLayout();
            this.pnlPrinterList.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem,
            this.networkPrinterToolStripMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(529, 24);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "menuStrip1";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // networkPrinterToolStripMenuItem
            // 
            this.networkPrinterToolStripMenuItem.Name = "networkPrinterToolStripMenuItem";
            this.networkPrinterToolStripMenuItem.Size = new System.Drawing.Size(94, 20);
            this.networkPrinterToolStripMenuItem.Text = "Network Printer";
            this.networkPrinterToolStripMenuItem.Click += new System.EventHandler(this.networkPrinterToolStripMenuItem_Click);
            // 
            // comboBoxPrintheadWidth
            // 
            this.comboBoxPrintheadWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrintheadWidth.Location = new System.Drawing.Point(131, 164);
            this.comboBoxPrintheadWidth.Name = "comboBoxPrintheadWidth";
            this.comboBoxPrintheadWidth.Size = new System.Drawing.Size(102, 21);
            this.comboBoxPrintheadWidth.TabIndex = 27;
            this.comboBoxPrintheadWidth.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrintheadWidth_SelectedIndexChanged);
            // 
            // labelPrintheadWidth
            // 
            this.labelPrintheadWidth.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPrintheadWidth.Location = new System.Drawing.Point(128, 145);
            this.labelPrintheadWidth.Name = "labelPrintheadWidth";
            this.labelPrintheadWidth.Size = new System.Drawing.Size(100, 18);
            this.labelPrintheadWidth.TabIndex = 28;
            this.labelPrintheadWidth.Text = "Printhead Width";
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguage.Location = new System.Drawing.Point(7, 164);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Size = new System.Drawing.Size(103, 21);
            this.comboBoxLanguage.TabIndex = 26;
            this.comboBoxLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguage_SelectedIndexChanged);
            // 
            // labelPrinterLanguage
            // 
            this.labelPrinterLanguage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPrinterLanguage.Location = new System.Drawing.Point(4, 145);
            this.labelPrinterLanguage.Name = "labelPrinterLanguage";
            this.labelPrinterLanguage.Size = new System.Drawing.Size(104, 18);
            this.labelPrinterLanguage.TabIndex = 29;
            this.labelPrinterLanguage.Text = "Printer Language";
            // 
            // comboBoxDocuments
            // 
            this.comboBoxDocuments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocuments.Location = new System.Drawing.Point(7, 219);
            this.comboBoxDocuments.Name = "comboBoxDocuments";
            this.comboBoxDocuments.Size = new System.Drawing.Size(226, 21);
            this.comboBoxDocuments.TabIndex = 24;
            this.comboBoxDocuments.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocuments_SelectedIndexChanged);
            // 
            // labelSelectedDocumentLiteral
            // 
            this.labelSelectedDocumentLiteral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSelectedDocumentLiteral.Location = new System.Drawing.Point(7, 198);
            this.labelSelectedDocumentLiteral.Name = "labelSelectedDocumentLiteral";
            this.labelSelectedDocumentLiteral.Size = new System.Drawing.Size(224, 18);
            this.labelSelectedDocumentLiteral.TabIndex = 30;
            this.labelSelectedDocumentLiteral.Text = "Selected Document";
            // 
            // labelAddress
            // 
            this.labelAddress.BackColor = System.Drawing.SystemColors.Window;
            this.labelAddress.Location = new System.Drawing.Point(63, 30);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(152, 23);
            this.labelAddress.TabIndex = 31;
            this.labelAddress.Text = "---";
            // 
            // labelAddressLiteral
            // 
            this.labelAddressLiteral.BackColor = System.Drawing.SystemColors.Window;
            this.labelAddressLiteral.Location = new System.Drawing.Point(2, 30);
            this.labelAddressLiteral.Name = "labelAddressLiteral";
            this.labelAddressLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelAddressLiteral.TabIndex = 32;
            this.labelAddressLiteral.Text = "Address:";
            // 
            // labelModel
            // 
            this.labelModel.BackColor = System.Drawing.SystemColors.Window;
            this.labelModel.Location = new System.Drawing.Point(63, 56);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(152, 23);
            this.labelModel.TabIndex = 33;
            this.labelModel.Text = "---";
            // 
            // labelName
            // 
            this.labelName.BackColor = System.Drawing.SystemColors.Window;
            this.labelName.Location = new System.Drawing.Point(63, 4);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(152, 23);
            this.labelName.TabIndex = 34;
            this.labelName.Text = "---";
            // 
            // labelModelLiteral
            // 
            this.labelModelLiteral.BackColor = System.Drawing.SystemColors.Window;
            this.labelModelLiteral.Location = new System.Drawing.Point(3, 56);
            this.labelModelLiteral.Name = "labelModelLiteral";
            this.labelModelLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelModelLiteral.TabIndex = 35;
            this.labelModelLiteral.Text = "Model:";
            // 
            // labelNameLiteral
            // 
            this.labelNameLiteral.BackColor = System.Drawing.SystemColors.Window;
            this.labelNameLiteral.Location = new System.Drawing.Point(3, 4);
            this.labelNameLiteral.Name = "labelNameLiteral";
            this.labelNameLiteral.Size = new System.Drawing.Size(54, 23);
            this.labelNameLiteral.TabIndex = 36;
            this.labelNameLiteral.Text = "Name:";
            // 
            // labelSelectedPrinterLiteral
            // 
            this.labelSelectedPrinterLiteral.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSelectedPrinterLiteral.Location = new System.Drawing.Point(7, 3);
            this.labelSelectedPrinterLiteral.Name = "labelSelectedPrinterLiteral";
            this.labelSelectedPrinterLiteral.Size = new System.Drawing.Size(224, 18);
            this.labelSelectedPrinterLiteral.TabIndex = 37;
            this.labelSelectedPrinterLiteral.Text = "Selected Printer";
            // 
            // buttonPrint
            // 
            this.buttonPrint.Location = new System.Drawing.Point(7, 242);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(75, 23);
            this.buttonPrint.TabIndex = 38;
            this.buttonPrint.Text = "Print";
            this.buttonPrint.UseVisualStyleBackColor = true;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.labelNameLiteral);
            this.panel1.Controls.Add(this.labelModelLiteral);
            this.panel1.Controls.Add(this.labelName);
            this.panel1.Controls.Add(this.labelModel);
            this.panel1.Controls.Add(this.labelAddressLiteral);
            this.panel1.Controls.Add(this.labelAddress);
            this.panel1.Location = new System.Drawing.Point(7, 27);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(226, 91);
            this.panel1.TabIndex = 39;
            // 
            // lbAvailablePrinters
            // 
            this.lbAvailablePrinters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbAvailablePrinters.FormattingEnabled = true;
            this.lbAvailablePrinters.Location = new System.Drawing.Point(5, 27);
            this.lbAvailablePrinters.Name = "lbAvailablePrinters";
            this.lbAvailablePrinters.Size = new System.Drawing.Size(242, 238);
            this.lbAvailablePrinters.TabIndex = 40;
            this.lbAvailablePrinters.SelectedIndexChanged += new System.EventHandler(this.lbAvailablePrinters_SelectedIndexChanged);
            // 
            // lblAvailablePrinters
            // 
            this.lblAvailablePrinters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblAvailablePrinters.Location = new System.Drawing.Point(3, 6);
            this.lblAvailablePrinters.Name = "lblAvailablePrinters";
            this.lblAvailablePrinters.Size = new System.Drawing.Size(224, 18);
            this.lblAvailablePrinters.TabIndex = 41;
            this.lblAvailablePrinters.Text = "Available Printers";
            // 
            // lblWait
            // 
            this.lblWait.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWait.BackColor = System.Drawing.SystemColors.Window;
            this.lblWait.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblWait.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWait.Location = new System.Drawing.Point(66, 89);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(383, 118);
            this.lblWait.TabIndex = 42;
            this.lblWait.Text = "Please Wait";
            this.lblWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlWait
            // 
            this.pnlWait.Controls.Add(this.lblWait);
            this.pnlWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWait.Location = new System.Drawing.Point(0, 0);
            this.pnlWait.Name = "pnlWait";
            this.pnlWait.Size = new System.Drawing.Size(529, 308);
            this.pnlWait.TabIndex = 43;
            this.pnlWait.Visible = false;
            // 
            // pnlSelectedPrinter
            // 
            this.pnlSelectedPrinter.Controls.Add(this.buttonPrint);
            this.pnlSelectedPrinter.Controls.Add(this.comboBoxPrintheadWidth);
            this.pnlSelectedPrinter.Controls.Add(this.labelPrintheadWidth);
            this.pnlSelectedPrinter.Controls.Add(this.comboBoxLanguage);
            this.pnlSelectedPrinter.Controls.Add(this.labelPrinterLanguage);
            this.pnlSelectedPrinter.Controls.Add(this.comboBoxDocuments);
            this.pnlSelectedPrinter.Controls.Add(this.labelSelectedDocumentLiteral);
            this.pnlSelectedPrinter.Controls.Add(this.labelSelectedPrinterLiteral);
            this.pnlSelectedPrinter.Controls.Add(this.panel1);
            this.pnlSelectedPrinter.Location = new System.Drawing.Point(282, 27);
            this.pnlSelectedPrinter.Name = "pnlSelectedPrinter";
            this.pnlSelectedPrinter.Size = new System.Drawing.Size(244, 277);
            this.pnlSelectedPrinter.TabIndex = 0;
            // 
            // pnlPrinterList
            // 
            this.pnlPrinterList.Controls.Add(this.lblAvailablePrinters);
            this.pnlPrinterList.Controls.Add(this.lbAvailablePrinters);
            this.pnlPrinterList.Location = new System.Drawing.Point(0, 27);
            this.pnlPrinterList.Name = "pnlPrinterList";
            this.pnlPrinterList.Size = new System.Drawing.Size(255, 277);
            this.pnlPrinterList.TabIndex = 43;
            // 
            // Printer_FF_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 308);
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.pnlPrinterList);
            this.Controls.Add(this.pnlSelectedPrinter);
            this.Controls.Add(this.pnlWait);
            this.MainMenuStrip = this.mainMenu;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(498, 323);
            this.Name = "Printer_FF_Form";
            this.Text = "Printer_FF_Form";
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.pnlWait.ResumeLayout(false);
            this.pnlSelectedPrinter.ResumeLayout(false);
            this.pnlPrinterList.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
