using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Intermec.Components.Printing;
using Intermec.Components.UI;

namespace PrintingComponent
{
    /// <summary>
    /// Lists the available printers and lets the user pick one of them.
    /// </summary>
    public class SelectPrinter_FF_Form : Form, ISelectPrinterForm, Intermec.Components.IModal, IWaitIndicator
    {
        #region Instance Variables
        List<Printer> availablePrinters = new List<Printer>();
        #endregion

        #region Controls
        System.Windows.Forms.Label lblAvailablePrinters;
        System.Windows.Forms.ListBox lbAvailablePrinters;
        System.Windows.Forms.Label lblWait;
        System.Windows.Forms.Button buttonOK;
        System.Windows.Forms.Button buttonCancel;
        #endregion

        #region Constructor
        public SelectPrinter_FF_Form()
        {
            InitializeComponent();
        }
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Gets the selected printer
        /// </summary>
        public Printer SelectedPrinter
        {
            get
            {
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
            get { return this.availablePrinters.ToArray(); }
            set
            {
                ThreadStart d = delegate
                {
                    this.availablePrinters = new List<Printer>(value == null ? new Printer[0] : value);
                    this.lbAvailablePrinters.Items.Clear();
                    foreach (Printer p in this.availablePrinters)
                    {
                        lbAvailablePrinters.Items.Add(string.IsNullOrEmpty(p.Name) ? p.Model.ToString() : p.Name + " (" + p.Model.ToString() + ")");
                    }
                    if (lbAvailablePrinters.Items.Count > 0)
                    {
                        this.lbAvailablePrinters.SelectedIndex = 0;
                    }
                };
                if (this.InvokeRequired)
                    this.Invoke(d);
                else
                    d();
            }
        }

        /// <summary>
        /// Checks or sets whether the wait indicator should be displayed
        /// </summary>
        bool IWaitIndicator.ShowWaitIndicator
        {
            get { return this.lblWait.Visible; }
            set
            {
                ThreadStart d = delegate
                {
                    this.lblWait.Visible = value;
                    this.lbAvailablePrinters.Enabled = !value;
                    this.buttonOK.Enabled = !value;
                };
                if (this.InvokeRequired)
                    this.Invoke(d);
                else
                    d();
            }
        }

        /// <summary>
        /// Invokes the given delegate on the form's thread
        /// </summary>
        object ISelectPrinterForm.Invoke(Delegate method)
        {
            return this.Invoke(method);
        }

        /// <summary>
        /// Shows this form as a modal dialog
        /// </summary>
        DialogResult Intermec.Components.IModal.ShowDialog()
        {
            return ShowDialog();
        }
        #endregion

        #region Windows Form Designer generated code
        void InitializeComponent()
        {
            this.lblAvailablePrinters = new System.Windows.Forms.Label();
            this.lbAvailablePrinters = new System.Windows.Forms.ListBox();
            this.lblWait = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAvailablePrinters
            // 
            this.lblAvailablePrinters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblAvailablePrinters.Location = new System.Drawing.Point(3, 6);
            this.lblAvailablePrinters.Name = "lblAvailablePrinters";
            this.lblAvailablePrinters.Size = new System.Drawing.Size(224, 18);
            this.lblAvailablePrinters.Text = "Available Printers";
            // 
            // lbAvailablePrinters
            // 
            this.lbAvailablePrinters.Location = new System.Drawing.Point(5, 27);
            this.lbAvailablePrinters.Name = "lbAvailablePrinters";
            this.lbAvailablePrinters.Size = new System.Drawing.Size(242, 199);
            this.lbAvailablePrinters.TabIndex = 0;
            // 
            // lblWait
            // 
            this.lblWait.Location = new System.Drawing.Point(5, 100);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(242, 23);
            this.lblWait.Text = "Please Wait";
            this.lblWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblWait.Visible = false;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(5, 232);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(172, 232);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // SelectPrinter_FF_Form
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(252, 262);
            this.Controls.Add(this.lblWait);
            this.Controls.Add(this.lblAvailablePrinters);
            this.Controls.Add(this.lbAvailablePrinters);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.Name = "SelectPrinter_FF_Form";
            this.Text = "Select Printer";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
