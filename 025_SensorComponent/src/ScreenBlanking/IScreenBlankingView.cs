/*
 * Orientation-aware view carrying a settable IBlankScreen for display control.
 */
using Intermec.Components;

namespace SensorComponent.ScreenBlanking
{
    public interface IScreenBlankingView : IOrientationModeAwareView, IDisposableView, IModal
    {
        IBlankScreen DisplayControl {set;get;}
    }
}
