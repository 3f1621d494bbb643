/*
 * Extension methods that set a scenario's capture area and barcode size from System.Drawing
 * values.
 */
using System.Drawing;
using Intermec.DataCollection;
using SignatureCaptureComponent;

namespace SignatureCaptureComponent
{
    public static class SignatureCaptureHelpers
    {
        public static void SetCaptureArea(this scenario scenario, Rectangle area)
        {
            scenario.AreaHeight = area.Height;
            scenario.AreaWidth = area.Width;
            // Offsets point at the rectangle's centre: X 10, Y 20, width 100 and height 40 give
            // horizontal 60 and vertical 40.
            scenario.VerticalOffset = area.Y + (area.Height / 2);
            scenario.HorizontalOffset = area.X + (area.Width / 2);
        }

        public static void SetBarcodeSize(this scenario scenario, Size size)
        {
            scenario.BarcodeHeight = size.Height;
            scenario.BarcodeWidth = size.Width;
        }
    }
}
