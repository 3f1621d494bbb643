/*
 * Shows the inactivity-sensor instructions: the constructor builds the designer controls, then
 * applies the default colours, localized texts, images and the menu. The IDisposableView members
 * pass straight through to the Form's own Show and Hide.
 */
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;

using FeaturesDemoComponents;

namespace SensorComponent.Inactivity
{
  public partial class InactivityInstructionsForm : BaseInstructionsForm, IDisposableView, IModal
  {
    public InactivityInstructionsForm()
    {
      InitializeComponent();
      // Must come after InitializeComponent, because every control it touches is created there.
      InitializeControls();
    }

    private void InitializeControls()
    {
      BackColor = Default.BackColor;
      ForeColor = Default.ForeColor;
      lblInstructions.ForeColor = Default.ForeColor;
      lblStep1.ForeColor = Default.ForeColor;
      lblStep2.ForeColor = Default.ForeColor;
      lblStep3.ForeColor = Default.ForeColor;
      lblHigh.ForeColor = Default.ForeColor;
      lblLow.ForeColor = Default.ForeColor;
      // The dividers take the foreground colour as their background, so these 1-pixel-high panels
      // draw as lines in the text colour.
      pnlDivider.BackColor = Default.ForeColor;
      pnlDivider2.BackColor = Default.ForeColor;

      // ComponentName is static, so this assignment also holds for any later ResourceHelper use
      // outside this form. It is made before the string lookups that follow.
      FeaturesDemoComponents.ResourceHelper.ComponentName = "Sensor";
      Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_Title");

      lblInstructions.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_Instructions"); 

      lblStep1.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_Step1");
      lblStep2.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_Step2");
      lblStep3.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_Step3");
      lblHigh.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_HighSensitivity");
      lblLow.Text = FeaturesDemoComponents.ResourceHelper.GetResourceString("InactivityInstructions_LowSensitivity");

      pb1.AlphaImage = ResourceAssistant.GetAlphaImage("a1");
      pb2.AlphaImage = ResourceAssistant.GetAlphaImage("a2");
      pbAlarm.AlphaImage = ResourceAssistant.GetAlphaImage("aAlarm");

      SetupMenu();
    }

    #region IDisposableView Members

    /// <summary>
    /// Explicit interface implementations, so callers holding an IDisposableView reach the Form's
    /// Show and Hide.
    /// </summary>
    void IDisposableView.Show()
    {
      Show();
    }

    void IDisposableView.Hide()
    {
      Hide();
    }

    #endregion
  }
}
