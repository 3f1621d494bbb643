 using System;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Intermec.DataCollection;
using Intermec.Components;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Samples.Location;
using FeaturesDemoComponents;

namespace SensorComponent
{
    /// <summary>
    /// IModel provides the base interface for either real or simulated accelerometer readings.
    /// </summary>
    public delegate void AccelerometerReading(double G_Force_X, double G_Force_Y, double G_Force_Z);
    
    /// <summary>
    /// Source of accelerometer readings in g, whether real or simulated.
    /// </summary>
    public interface IModel : IDisposable
    {
        /// <summary>
        /// NewReading is fired when a new accelerometer reading is acquired from the sensor or simulator.
        /// </summary>
        event AccelerometerReading NewReading;

        /// <summary>
        /// Gets the G force acting in the X direction
        /// </summary>
        double G_Force_X { get;}

        /// <summary>
        /// Gets the G force acting in the Y direction.
        /// </summary>
        double G_Force_Y { get; }

        /// <summary>
        /// Gets the G force acting in the Z direction
        /// </summary>
        double G_Force_Z { get; }

        /// <summary>
        /// Gets or sets a value that determines whether the Model should generate GForce readings.
        /// </summary>
        bool Enabled { get; set; }
    }

    public enum OrientationMode
    {
        Unknown,
        Holster,
        Pocket,
        Level,
        Motion,
        Dock,
        Custom
    }

    public interface IRequestAbout
    {
        event Action RequestAbout;
        string Name { get; }
        bool DisplayAboutButton { get; set; }
    }

    public interface IDisposableView : IDisposable, IModal
    {
        void Show();
        void Hide();
    }

    public interface IOrientationModeAwareView : IDisposableView, IModal, IRequestAbout
    {
        OrientationMode DesiredMode { set; get; }
        bool IsInDesiredMode { set; get; }
        event Action DesiredModeChanged;
    }

    public interface IMotionAwareView : IDisposableView, IModal
    {
        void ReactToMotion();
        double Sensitivity { set; get; }
        GpsPosition LastKnownPosition { set;get;}
        event Action<double> SensitivityChanged;
    }

    public interface IRequestInstructions
    {
        event Action RequestInstructions;
    }


    public interface IBackground : IDisposable
    {
        void Show();
        void Hide();
    }

    /// <summary>
    /// Full-screen form that paints nothing, so whatever lies beneath stays visible while it covers
    /// the screen.
    /// </summary>
    public class PreventDrawForm : Form, IBackground
    {

        public PreventDrawForm()
        {
            WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Left empty on purpose so that neither the form nor its background is drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        #region IBackground Members
        /// <summary>
        /// Explicit implementations route to Form.Show and Form.Hide.
        /// </summary>
        void IBackground.Show()
        {
            this.Show();
        }

        void IBackground.Hide()
        {
            this.Hide();
        }
        #endregion
    }

    /// <summary>
    /// View that does nothing, for tests; ReactToMotion only raises Reacted.
    /// </summary>
    public class MotionAwareTestView : IMotionAwareView
    {
        private double sensitivity;

        public event Action Reacted;

        public void ReactToMotion()
        {
            if (Reacted != null)
            {
                Reacted();
            }
        }

        public double Sensitivity
        {
            get { return sensitivity; }
            set
            {
                // Subscribers get the new value before the field changes, so a handler that reads
                // Sensitivity still sees the old value.
                if (SensitivityChanged != null)
                {
                    SensitivityChanged(value);
                }
                sensitivity = value;
            }
        }

        public GpsPosition LastKnownPosition
        {
            // Always null, and any value set is discarded.
            get { return null; }
            set { }
        }

        public event Action<double> SensitivityChanged;

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Dispose()
        {
        }

        public DialogResult ShowDialog()
        {
            return DialogResult.None;
        }
    }

    public interface ISelectionView : IModal, IDisposable
    {
        void AddDemo(string name);
        bool ShowBackButton { set; get; }
        event Action<string> DemoSelected;
    }
}
