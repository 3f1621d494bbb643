/*
 * Shows a step count and a live graph of sensor values, with a Set menu item that raises
 * RequestCalibrate. Code outside the form feeds it through StepCount, StepLevel and AddPoint. A 10
 * ms timer repaints the graph so points added between ticks get drawn. The first nonzero StepLevel
 * adds a line to the graph, and every StepLevel set moves that first line to the new level, colors
 * it red and zeroes the count field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Intermec.Components;
using Intermec.Components.UI;

using FeaturesDemoComponents;

namespace SensorComponent.Pedometer {
        public partial class PedometerForm : FormWithDefaultMenu, IPedometerView, IRequestAbout, IRequestInstructions, IDisposableView, IModal {

                /// <summary>
                /// Backing field for StepCount; setting StepLevel puts it back to zero.
                /// </summary>
                int stepCount;
                /// <summary>
                /// Zero means not calibrated, as Calibrated reads it.
                /// </summary>
                double stepLevel;

                /// <summary>
                /// A Windows Forms timer, so clock_Tick runs on the UI thread.
                /// </summary>
                private System.Windows.Forms.Timer clock = new System.Windows.Forms.Timer();

                public PedometerForm() {
                        InitializeComponent();
                        graphSteps.Points.QueueSize = 100;

                        clock.Interval = 10;
                        clock.Tick += new EventHandler(clock_Tick);
                        clock.Enabled = true;

                        InitializeControls();
                }

                /// <summary>
                /// Weighted brightness on the 0–255 scale: the weights sum to 1, so white
                /// (255,255,255) gives sqrt(1.0 × 255²) = 255 and black gives 0.
                /// </summary>
                private double GetBrightness(Color c) {
                        return Math.Sqrt(
                          .241 * Math.Pow(c.R, 2) +
                          .691 * Math.Pow(c.G, 2) +
                          .068 * Math.Pow(c.B, 2));
                }

                private void InitializeControls() {
                        Color back, front;

                        // Afterwards back holds the brighter default and front the darker; the
                        // form then takes the darker one as background and the brighter as text,
                        // whichever way round Default sets them.
                        if (GetBrightness(Default.BackColor) > GetBrightness(Default.ForeColor)) {
                                back = Default.BackColor;
                                front = Default.ForeColor;
                        } else {
                                back = Default.ForeColor;
                                front = Default.BackColor;
                        }

                        // general form and control initialization
                        BackColor = front;
                        ForeColor = back;

                        lblGraph.ForeColor = ForeColor;
                        lblGraph.BackColor = BackColor;
                        graphSteps.BackColor = BackColor;
                        graphSteps.ForeColor = ForeColor;
                        lblCount.ForeColor = ForeColor;
                        lblSteps.ForeColor = ForeColor;
                        pnlDivider.BackColor = ForeColor;

                        // Set before the resource lookups below; the other forms in this component
                        // set the same name.
                        ResourceHelper.ComponentName = "Sensor";

                        Text = ResourceHelper.GetResourceString("Pedometer_Title");
                        // Name mirrors the localized title, and IRequestAbout.Name returns it.
                        Name = Text;

                        lblSteps.Text = ResourceHelper.GetResourceString("Pedometer_Steps");
                        lblGraph.Text = ResourceHelper.GetResourceString("Pedometer_StepMeter");

                        miCalibrate.Text = ResourceHelper.GetResourceString("Pedometer_Menu_Set");

                        SetupMenu();
                }

                /// <summary>
                /// Clears the plotted points once the base handler returns, so plotting resumes
                /// from an empty graph; InstructionsClicked does the same.
                /// </summary>
                protected override void AboutClicked(object sender, EventArgs args) {
                        base.AboutClicked(sender, args);
                        graphSteps.Points.Clear();
                }

                protected override void InstructionsClicked(object sender, EventArgs args) {
                        base.InstructionsClicked(sender, args);
                        graphSteps.Points.Clear();
                }

                public int StepCount {
                        get {
                                return stepCount;
                        }
                        // Stores the count, then updates the label through Invoke, which runs the
                        // lambda on the UI thread and waits for it, so another thread may set
                        // this.
                        set {
                                stepCount = value;
                                System.Action ai = () => {
                                        lblCount.Text = stepCount.ToString();
                                };
                                Invoke(ai);
                        }
                }

                /// <summary>
                /// True once StepLevel holds any nonzero value; setting it back to 0 makes this
                /// false again.
                /// </summary>
                public bool Calibrated {
                        get {
                                return stepLevel != 0;
                        }
                }

                public double StepLevel {
                        get {
                                return stepLevel;
                        }
                        set {
                                // A line is added only on the change from uncalibrated to a
                                // nonzero level, first drawn in the graph's back color with a pen
                                // scaled by Info.ScreenScale; sets while calibrated reuse it.
                                if (!Calibrated && value != 0) {
                                        graphSteps.Lines.Add(new LineInfo() { Color = graphSteps.BackColor, PenSize = Info.ScreenScale });
                                }
                                stepLevel = value;
                                stepCount = 0;
                                // Lines[0] is the line added above; its level is the step level
                                // converted to graph screen units, and it is recolored red on
                                // every set.
                                graphSteps.Lines[0].Level = graphSteps.GetScreenValueFromData(stepLevel);
                                graphSteps.Lines[0].Color = Color.FromArgb(255, 0, 0);
                        }
                }

                /// <summary>
                /// X is Environment.TickCount in ms and Y is g. With last point (5000, 1.00), a
                /// sample at tick 5008 with g 0.995 gives 0.005 ≤ .01 and is dropped; g 0.98 gives
                /// 0.02 and is kept. Any g above the last Y inside the 10 ms window is dropped too.
                /// </summary>
                public void AddPoint(double g) {
                        if (graphSteps.Points.Count != 0) {
                                PointD last = graphSteps.Points[graphSteps.Points.Count - 1];
                                if (last.X + 10 >= Environment.TickCount && graphSteps.Points[graphSteps.Points.Count - 1].Y - g <= .01) {
                                        return;
                                }
                        }

                        graphSteps.Points.Add(new PointD(Environment.TickCount, g));
                }

                /// <summary>
                /// Delegate behind RequestCalibrate; the explicit accessors add and remove handlers
                /// on it.
                /// </summary>
                private Action ai;
                public event Action RequestCalibrate {
                        add {
                                ai += value;
                        }
                        remove {
                                ai -= value;
                        }
                }

                /// <summary>
                /// Only this repaints the graph; AddPoint itself does not invalidate.
                /// </summary>
                private void clock_Tick(object sender, EventArgs e) {
                        graphSteps.Invalidate();
                }

                /// <summary>
                /// With no handlers attached the click does nothing.
                /// </summary>
                private void miCalibrate_Click(object sender, EventArgs e) {
                        if (ai != null) {
                                ai();
                        }
                }

                protected override void OnLoad(EventArgs e) {
                        base.OnLoad(e);

                        Utilities.MaximizeFontSize(lblCount, false);
                }

                private void miExit_Click(object sender, EventArgs e) {
                        // Setting DialogResult closes the form when it was shown with ShowDialog.
                        DialogResult = DialogResult.OK;
                }

                protected override void OnActivated(EventArgs e) {
                        Cursor.Current = Cursors.Default;
                        base.OnActivated(e);
                }

                protected override void OnResize(EventArgs e) {
                        base.OnResize(e);

                        // Deferred with BeginInvoke so it runs after the resize. Landscape drops
                        // the spacer; portrait restores it after re-adding the count and steps
                        // labels, since Add order decides how top-docked labels stack. A square
                        // form changes nothing.
                        BeginInvoke(new Action(() => {
                                if (Width > Height && Controls.Contains(lblSpacer)) {
                                        Controls.Remove(lblSpacer);
                                } else if (Width < Height && !Controls.Contains(lblSpacer)) {
                                        Controls.Add(lblCount);
                                        Controls.Add(lblSteps);
                                        Controls.Add(lblSpacer);
                                }
                        }));
                }

                #region IRequestAbout Members

                string IRequestAbout.Name {
                        get {
                                return Name;
                        }
                }

                #endregion

                #region IDisposableView
                void IDisposableView.Show() {
                        Show();
                }

                void IDisposableView.Hide() {
                        Hide();
                }
                #endregion IDisposableView

                #region IModal
                DialogResult IModal.ShowDialog() {
                        return ShowDialog();
                }
                #endregion IModal
        }
}
