/*
 * Contract for reading and setting whether the display is shown.
 */
using System;

namespace SensorComponent.ScreenBlanking
{
    public interface IBlankScreen : IDisposable
    {
        bool ShowDisplay { get; set; }
    }
}
