using System;
using Intermec.Components.UI.AdvancedGraphics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace Intermec.Components.UI
{
    /// <summary>
    /// Defines an image which can contain transparent areas. Supports .ipr and .png file formats.
    /// </summary>
    public class AlphaImage : IDisposable
    {
        /// <summary>
        /// Contains the native image for drawing capabilities.
        /// </summary>
        IImage img;
        /// <summary>
        /// Contains the size of the image.
        /// </summary>
        Size size;

        /// <summary>
        /// Creates a WMP AlphaImage from a Bitmap
        /// </summary>
        /// <param name="IMG">A bitmap loaded with the IImage interface</param>
        internal AlphaImage(IImage IMG)
        {
            // Takes ownership of the COM image; Dispose releases it.
            img = IMG;
            UpdateSize();
        }

        /// <summary>
        /// Creates a 32-bit argb PNG transparent area
        /// </summary>
        /// <param name="width">Width of the image</param>
        /// <param name="height">Height of the image</param>
        internal AlphaImage(int width, int height)
        {
            try
            {
                IBitmapImage imgBmp = null;
                // On failure img stays null and UpdateSize leaves the size empty.
                uint sts = Tools.Factory.CreateNewBitmap((uint)width, (uint)height, PixelFormatID.PixelFormat32bppARGB, out imgBmp);
                img = (IImage)imgBmp;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            UpdateSize();
        }

        /// <summary>
        /// Accepts a byte array as input data.  Only byte[] is currently supported overall.
        /// </summary>
        /// <param name="data">Input data to be converted into an image.  Currently only byte[] image data is supported.</param>
        public AlphaImage(object data)
        {
            if ((data is byte[]))
            {
                this.Create((byte[])data);
            }
            else
            {
                throw new NotSupportedException("Only byte[] is currently supported");
            }
        }

        /// <summary>
        /// Creates the image using byte[] data.
        /// </summary>
        /// <param name="imgData">img data.</param>
        public AlphaImage(byte[] imgData)
        {
            Create(imgData);
        }


        /// <summary>
        /// Takes an image file (32-bit ARGB PNG or PixelFormat32bppARGB (.ipr) supported) and loads it into the AlhlaImage.
        /// </summary>
        /// <param name="imageFilePath"></param>
        public AlphaImage(string imageFilePath)
        {
            if (File.Exists(imageFilePath) == true)
            {
                StreamReader sr = new StreamReader(imageFilePath);
                BinaryReader br = new BinaryReader(sr.BaseStream);

                // ReadBytes takes an int count, so longer files cannot be read into one array.
                if (sr.BaseStream.Length > int.MaxValue)
                {
                    throw new OutOfMemoryException("File - " + imageFilePath + " is too large!");
                }

                byte[] data = new byte[br.BaseStream.Length];
                data = br.ReadBytes((int)br.BaseStream.Length);
                br.Close();
                sr.Close();

                Create(data);
            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        /// <summary>
        /// Gets the size of the image.
        /// </summary>
        /// <value>The size.</value>
        public Size Size
        {
            get
            {
                return size;
            }
        }

        /// <summary>
        /// Width of the image.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get
            {
                return size.Width;
            }
        }

        /// <summary>
        /// Height of the image.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get
            {
                return size.Height;
            }
        }

        /// <summary>
        /// Draws the image into the specified Graphics object.
        /// </summary>
        /// <param name="g">The Graphics object.</param>
        public void Draw(Graphics g)
        {
            if (g != null)
            {
                IntPtr hDC = g.GetHdc();
                Rectangle d = new Rectangle(0, 0, Width, Height);

                img.Draw(hDC, ref d, IntPtr.Zero);

                g.ReleaseHdc(hDC);
            }
        }

        /// <summary>
        /// Draws the image at the specified point in the destination Graphics object.
        /// </summary>
        /// <param name="g">The Graphics object.</param>
        /// <param name="offset">Offset. The point to draw the image.</param>
        public void Draw(Graphics g, Point offset)
        {
            if (g != null)
            {
                IntPtr hDC = g.GetHdc();
                // Native Draw takes right and bottom edges, not width and height.
                Rectangle d = new Rectangle(offset.X, offset.Y, offset.X + Width, offset.Y + Height);

                img.Draw(hDC, ref d, IntPtr.Zero);

                g.ReleaseHdc(hDC);
            }
        }

        /// <summary>
        /// Draws the image into the specified region in the destination Graphics object.
        /// </summary>
        /// <param name="g">Destination Graphics object.</param>
        /// <param name="destination">Region to draw the image into.</param>
        public void Draw(Graphics g, Rectangle destination)
        {
            if (g != null)
            {
                IntPtr hDC = g.GetHdc();
                Rectangle d = new Rectangle(destination.X, destination.Y, destination.X + destination.Width, destination.Y + destination.Height);

                img.Draw(hDC, ref d, IntPtr.Zero);

                g.ReleaseHdc(hDC);
            }
        }


        /// <summary>
        /// Releases the image.
        /// </summary>
        public void Dispose()
        {
            // Releasing leaves img set, so a second Dispose call releases it again.
            if (img != null)
            {
                Marshal.ReleaseComObject(img);
            }
        }




        #region Native Access Functions
        /// <summary>
        /// Used to access the native methods of WMP for conversion of the specified image data.
        /// </summary>
        /// <param name="imgData">The image data.</param>
        private void Create(byte[] imgData)
        {
            img = Tools.GetAlphaImage(imgData);
            UpdateSize();
        }

        /// <summary>
        /// Updates the size because very odd graphical problems occur when the image size is incorectly high!
        /// </summary>
        private void UpdateSize()
        {
            if (img != null)
            { 
                try
                    {
                        ImageInfo _info = new ImageInfo();
                        img.GetImageInfo(out _info);

                        // On high-resolution screens the reported size is the pixel size times the
                        // screen scale, so drawing stretches the image; at scale 2 a 32x32 image
                        // reports 64x64.
                        if (Info.HighResScreen)
                            size = new Size((int)((float)_info.Width * Info.ScreenScale), (int)((float)_info.Height * Info.ScreenScale));
                        else
                            size = new Size((int)_info.Width, (int)_info.Height);
                    }
                catch (System.Runtime.InteropServices.COMException exc)
                {
                    // The last Win32 error is added to the message and the COM exception kept as
                    // the inner exception.
                    int lastWin32Error = Marshal.GetLastWin32Error();
                    Exception newExc = new Exception("Last Error reports: " + lastWin32Error.ToString(), exc);
                    throw newExc;
                }
            }
        }
        #endregion
    }
}
