/*
 * Pedometer view: step count and level, calibration state, incoming g samples, and a calibrate
 * request event.
 */
using System;
using Intermec.Components;
using SensorComponent.QuickScan;

namespace SensorComponent.Pedometer
{
    public interface IPedometerView : IRequestAbout, IRequestInstructions, IDisposableView, IModal
    {
        int StepCount { get; set;}
        bool Calibrated { get; }
        double StepLevel { get; set; }
        void AddPoint(double g);
        event Action RequestCalibrate;
    }
}
