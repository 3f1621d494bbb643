using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;

using FeaturesDemoComponents;

namespace SensorComponent.ScanGesture {
        public partial class ScanGestureInstructions : BaseInstructionsForm, IDisposableView, IModal {

                public ScanGestureInstructions() {
                        InitializeComponent();
                        InitializeControls();
                }

                private void InitializeControls() {
                        // general form and control initialization
                        ForeColor = Default.ForeColor;

                        lblInstructions.ForeColor = ForeColor;
                        lblStep1.ForeColor = ForeColor;
                        lblStep2.ForeColor = ForeColor;
                        lblStep3.ForeColor = ForeColor;
                        pnlDivider.BackColor = ForeColor;

                        ResourceHelper.ComponentName = "Sensor";

                        Text = ResourceHelper.GetResourceString("ScanGestureInstructions_Title");
                        lblInstructions.Text = ResourceHelper.GetResourceString("ScanGestureInstructions_Instructions");
                        lblStep1.Text = ResourceHelper.GetResourceString("ScanGestureInstructions_Step1");
                        lblStep2.Text = ResourceHelper.GetResourceString("ScanGestureInstructions_Step2");
                        lblStep3.Text = ResourceHelper.GetResourceString("ScanGestureInstructions_Step3");

                        pb1.AlphaImage = ResourceAssistant.GetAlphaImage("a1");
                        pb2.AlphaImage = ResourceAssistant.GetAlphaImage("a2");

                        SetupMenu();
                }

                #region IDisposableView
                void IDisposableView.Show() {
                        Show();
                }

                void IDisposableView.Hide() {
                        Hide();
                }
                #endregion IDisposableView
        }
}
