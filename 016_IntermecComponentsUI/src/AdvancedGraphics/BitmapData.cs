namespace Intermec.Components.UI.AdvancedGraphics
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing.Imaging;
    
    /// <summary>
    /// Field order and sequential layout must match the native imaging bitmap data block, so fields
    /// cannot be reordered or retyped.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapData
    {
        internal uint Width;
        internal uint Height;
        internal int Stride;
        internal PixelFormatID PixelFormat;
        internal IntPtr Scan0;
        internal IntPtr Reserved;

        /// <summary>
        /// Copies every field, including the Scan0 pointer, so both copies refer to the same pixel
        /// buffer.
        /// </summary>
        internal BitmapData(BitmapData data)
        {
            Width = data.Width;
            Height = data.Height;
            Stride = data.Stride;
            PixelFormat = data.PixelFormat;
            Scan0 = data.Scan0;
            Reserved = data.Reserved;
        }
    } 
}
