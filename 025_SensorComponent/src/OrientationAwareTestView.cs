using System;
using System.Windows.Forms;

namespace SensorComponent
{
    /// <summary>
    /// View that does nothing, for tests; EnteredDesiredMode is raised each time the view comes
    /// into its desired mode (IsInDesiredMode turns from false to true).
    /// </summary>
    public class OrientationAwareTestView : IOrientationModeAwareView
    {
        private OrientationMode desiredMode = OrientationMode.Unknown;
        private bool isInDesiredMode;

        public event Action EnteredDesiredMode;

        public OrientationMode DesiredMode
        {
            get { return desiredMode; }
            set
            {
                // As the demo views do, listeners hear of a real change only.
                if (desiredMode != value)
                {
                    desiredMode = value;
                    if (DesiredModeChanged != null)
                    {
                        DesiredModeChanged();
                    }
                }
            }
        }

        public bool IsInDesiredMode
        {
            get { return isInDesiredMode; }
            set
            {
                bool entered = value && !isInDesiredMode;
                isInDesiredMode = value;
                if (entered && EnteredDesiredMode != null)
                {
                    EnteredDesiredMode();
                }
            }
        }

        public event Action DesiredModeChanged;

        #region IRequestAbout Members
        public event Action RequestAbout;

        public string Name
        {
            get { return "Orientation Test View"; }
        }

        public bool DisplayAboutButton
        {
            get { return false; }
            set { }
        }
        #endregion

        #region IDisposableView Members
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
        #endregion
    }
}
