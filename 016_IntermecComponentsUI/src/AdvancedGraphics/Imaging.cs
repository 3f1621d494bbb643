namespace Intermec.Components.UI.AdvancedGraphics
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    // The device's imaging library (COM), declared as Tools and AlphaImage call it. Methods keep
    // their vtable order; a slot the code does not call is declared only to hold its place.
    // Rectangles are passed as RECT (left, top, right, bottom), as the callers fill them.

    internal enum PixelFormatID : int
    {
        PixelFormat32bppARGB = 0x0026200A
    }

    internal enum InterpolationHint : int
    {
        InterpolationHintDefault = 0
    }

    internal enum BufferDisposalFlag : int
    {
        BufferDisposalFlagNone = 0
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ImageInfo
    {
        internal Guid RawDataFormat;
        internal PixelFormatID pixelFormat;
        internal uint Width;
        internal uint Height;
        internal uint TileWidth;
        internal uint TileHeight;
        internal double Xdpi;
        internal double Ydpi;
        internal uint Flags;
    }

    [ComImport, Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImagingFactory
    {
        [PreserveSig] uint CreateImageFromStream();
        [PreserveSig] uint CreateImageFromFile([MarshalAs(UnmanagedType.LPWStr)] string filename, out IImage image);
        [PreserveSig] uint CreateImageFromBuffer([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image);
        [PreserveSig] uint CreateNewBitmap(uint width, uint height, PixelFormatID pixelFormat, out IBitmapImage bitmap);
        [PreserveSig] uint CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormatID pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }

    [ComImport, Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImage
    {
        [PreserveSig] uint GetPhysicalDimension(out Size size);
        [PreserveSig] uint GetImageInfo(out ImageInfo info);
        [PreserveSig] uint SetImageFlags();
        /// <param name="srcRect">The part of the image to draw, or IntPtr.Zero for all of it.</param>
        [PreserveSig] uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr srcRect);
    }

    [ComImport, Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IBitmapImage
    {
        [PreserveSig] uint GetSize(out Size size);
    }

    [ComImport, Guid("327ABDAF-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IBasicBitmapOps
    {
        [PreserveSig] uint Clone();
        [PreserveSig] uint Rotate(float angle, InterpolationHint hints, out IBitmapImage bitmap);
    }

    internal static class ImageExtensions
    {
        /// <summary>
        /// Draws the srcRect part of the image: the one Draw slot takes the source as a pointer.
        /// </summary>
        internal static uint Draw(this IImage image, IntPtr hdc, ref Rectangle dstRect, ref Rectangle srcRect)
        {
            GCHandle source = GCHandle.Alloc(srcRect, GCHandleType.Pinned);
            try
            {
                return image.Draw(hdc, ref dstRect, source.AddrOfPinnedObject());
            }
            finally
            {
                source.Free();
            }
        }
    }
}
