/*
 * Shows the pedometer instructions: a localized title and step texts plus images loaded by name,
 * with the menu set up last.
 */
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;

using FeaturesDemoComponents;

namespace SensorComponent.Pedometer {
        public partial class PedometerInstructionsForm : BaseInstructionsForm, IDisposableView {

                public PedometerInstructionsForm() {
                        InitializeComponent();
                        IntializeControls();
                }

                /// <summary>
                /// Only the text color comes from Default; the background is left as the base form
                /// sets it, and the divider is painted in the text color.
                /// </summary>
                private void IntializeControls() {
                        // general form and control initialization
                        ForeColor = Default.ForeColor;

                        lblInstructions.ForeColor = ForeColor;
                        lblStep1.ForeColor = ForeColor;
                        lblStep2.ForeColor = ForeColor;
                        pnlDivider.BackColor = ForeColor;

                        // Same component name as the pedometer form, set before the string lookups
                        // below.
                        ResourceHelper.ComponentName = "Sensor";

                        Text = ResourceHelper.GetResourceString("PedometerInstructions_Title");
                        lblInstructions.Text = ResourceHelper.GetResourceString("PedometerInstructions_Instructions");
                        lblStep1.Text = ResourceHelper.GetResourceString("PedometerInstructions_Step1");
                        lblStep2.Text = ResourceHelper.GetResourceString("PedometerInstructions_Step2");


                        pb1.AlphaImage = ResourceAssistant.GetAlphaImage("a1");
                        pb2.AlphaImage = ResourceAssistant.GetAlphaImage("a2");

                        // pbSet and pbSet2 load the same image; these three get StretchImage here,
                        // while pb1 and pb2 already have it from the designer.
                        pbSet.AlphaImage = ResourceAssistant.GetAlphaImage("aSet");
                        pbSet.SizeMode = PictureBoxSizeMode.StretchImage;
                        pbWalking.AlphaImage = ResourceAssistant.GetAlphaImage("aWalking");
                        pbWalking.SizeMode = PictureBoxSizeMode.StretchImage;
                        pbSet2.AlphaImage = ResourceAssistant.GetAlphaImage("aSet");
                        pbSet2.SizeMode = PictureBoxSizeMode.StretchImage;

                        // Called after the texts and images are in place, as in the other forms.
                        SetupMenu();
                }

                #region IDisposableView
                /// <summary>
                /// Explicit interface wrappers over the form's own Show and Hide.
                /// </summary>
                void IDisposableView.Show() {
                        Show();
                }

                void IDisposableView.Hide() {
                        Hide();
                }

                #endregion IDisposableView
        }
}
