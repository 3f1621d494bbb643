/*
 * Provides a pedometer view with no visible window that only stores the step count and step level
 * and raises events, so model logic can be driven without a form. Show, Hide, Dispose and AddPoint
 * do nothing, and ShowDialog returns DialogResult.None at once.
 */
using System;
using System.Windows.Forms;

namespace SensorComponent.Pedometer
{
    public class PedometerTestView : IPedometerView
    {
        private int count=0;
        private double stepLevel = 0;

        public event Action StepCountChanged;
        public void Calibrate()
        {
            if (RequestCalibrate != null)
                RequestCalibrate();
        }

        public int StepCount
        {
            set
            {
                // StepCountChanged fires only when the value really changes, so setting 5 twice
                // raises it once; with no subscribers the value is still stored.
                bool changed = count != value;
                count = value;
                if (changed && StepCountChanged != null)
                    StepCountChanged();
            }
            get { return count; }
        }
        public bool Calibrated
        {
            // A step level of exactly zero, the initial value, counts as not calibrated.
            get { return this.stepLevel != 0; }
        }
        public double StepLevel
        {
            get { return this.stepLevel; }
            set { this.stepLevel = value; }
        }

        public void AddPoint(double g)
        {
        }
        public event Action RequestCalibrate;

        #region IRequestAbout Members
        public event Action RequestAbout;
        public string Name
        {
            get { return "Pedometer Test View"; }
        }
        public bool DisplayAboutButton
        {
            get { return false; }
            set { }
        }
        #endregion

        #region IRequestInstructions Members
        public event Action RequestInstructions;
        #endregion

        #region IDisposableView Members
        public void Show()
        { }
        public void Hide()
        { }
        public void Dispose()
        { }
        #endregion

        #region IModal Members
        public DialogResult ShowDialog()
        {
            return DialogResult.None;
        }
        #endregion
    }
}
