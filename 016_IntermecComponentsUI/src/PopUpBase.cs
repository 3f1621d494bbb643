using System;
using Microsoft.WindowsCE.Forms;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace Intermec.Components.UI
{
    /// <summary>
    /// Borderless form that rests just above the on-screen keyboard, or at the bottom of the
    /// keyboard area when the keyboard is hidden, and can slide into that spot.
    /// </summary>
    public class PopUpBase : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private InputPanel SIP;
        private Point startPosition;

        #region Slide
        private bool slide = true;
        public bool Slide
        {
            get { return slide; }
            set { slide = value; }
        }
        public Point StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }
        #endregion

        public PopUpBase()
        {
            InitializeComponent();
            this.SIP = new InputPanel();
            this.SIP.EnabledChanged += new System.EventHandler(this.SIP_EnabledChanged);
            // The start point puts the form's top edge on the bottom of the input panel area, so
            // the slide rises from there. It is read before UpdateFormPosition moves the form.
            startPosition = new Point(this.Location.X, SIP.Bounds.Bottom);
            this.FormBorderStyle = FormBorderStyle.None;
            this.ControlBox = false;
            this.MinimizeBox = false;
            UpdateFormPosition();
        }

        private void SIP_EnabledChanged(object sender, EventArgs e)
        {
            UpdateFormPosition();
        }

        /// <summary>
        /// Only Y changes. The form's bottom edge lands on the input panel's top when the panel is
        /// shown and on its bottom when hidden. For example, a panel top of 214 and a height of 150
        /// give Y = 64.
        /// </summary>
        protected void UpdateFormPosition()
        {
            if (SIP.Enabled)
            {
                this.Location = new Point(this.Location.X, SIP.Bounds.Top - this.Height);
            }
            else
            {
                this.Location = new Point(this.Location.X, SIP.Bounds.Bottom - this.Height);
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PopUpBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 150);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "PopUpBase";
            this.Text = "PopUpBase";
            this.ResumeLayout(false);

        }

        #endregion


        protected virtual void AutoScaleForm()
        {
            this.Width = Screen.PrimaryScreen.Bounds.Width;
        }

        public new void Show()
        {
            if (slide)
            {
                // Work out the resting place first, then jump to the start point and let the
                // thread move the form back.
                UpdateFormPosition();
                Point targetPosition = this.Location;
                this.Location = startPosition;
                SlideThread(targetPosition);
            }
            base.Show();
        }

        public new DialogResult ShowDialog()
        {
            Show();
            // The desktop's ShowDialog takes only a hidden form; Show has placed it and started
            // its slide.
            Visible = false;
            return base.ShowDialog();
        }

        public new void Dispose()
        {
            SIP.EnabledChanged -= new System.EventHandler(this.SIP_EnabledChanged);
            base.Dispose();
        }

        #region GUI Thread Safe Methods

        delegate Point GetPoint();
        delegate void SetPoint(Point p);

        /// <summary>
        /// Called from the slide thread, so the move is marshalled to the UI thread, where a form's
        /// location may be set.
        /// </summary>
        private void ThreadSafeUpdatePosition(Point position)
        {
            if (InvokeRequired)
            {
                base.Invoke(new SetPoint(ThreadSafeUpdatePosition), new object[] { position });
            }
            else
            {
                this.Location = position;
            }
        }
        private Point ThreadSafeGetPosition()
        {
            if (InvokeRequired)
            {
                return (Point)base.Invoke(new GetPoint(ThreadSafeGetPosition));
            }
            else
            {
                return this.Location;
            }
        }

        /// <summary>
        /// Each step covers half the remaining distance, 100 ms apart. It snaps to the target once
        /// both axes are closer than ScreenScale * 3. With a threshold of 3, Y going from 300 to
        /// 100 passes 200, 150, 125, 113, 107, 104 and 102, then snaps.
        /// </summary>
        private void SlideThread(Point targetLocation)
        {
            // Every move goes through Invoke, so each step waits until the UI thread handles it.
            new Thread(() =>
            {
                Point CurrentLocation = ThreadSafeGetPosition();
                Point Movement;
                int Target = (int)(Info.ScreenScale * 3);
                try
                {
                    do
                    {
                        Movement = new Point(targetLocation.X - CurrentLocation.X, targetLocation.Y - CurrentLocation.Y);
                        if (Math.Abs(Movement.X) < Target && Math.Abs(Movement.Y) < Target)
                        {
                            CurrentLocation = targetLocation;
                            ThreadSafeUpdatePosition(targetLocation);
                        }
                        else
                        {
                            CurrentLocation.X += Movement.X / 2;
                            CurrentLocation.Y += Movement.Y / 2;
                            ThreadSafeUpdatePosition(CurrentLocation);
                            Thread.Sleep(100);
                        }
                    }
                    while (targetLocation != CurrentLocation);
                }
                catch (InvalidOperationException)
                {
                    // The form was closed during its slide, its window gone: the slide ends.
                }
            })
                {
                    // A background thread does not keep the process alive if the app exits
                    // mid-slide.
                    Name = "Intermec.Components.UI.PopUpBase slide",
                    IsBackground = true
                }.Start();
        }
        #endregion
    }
}
