using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;


namespace Intermec.Components.UI.AdvancedGraphics
{
	/// <summary>
	/// A set of tools for the AdvancedGraphics
	/// </summary>
	public class Tools
	{
		// We want to allow the image toolkit to run on the designer, but we need to make sure
		// the FF native functions are called on compact framework, so that we have slightly
		// different call signatures that we use depending on the framework we are running in.
        [DllImport("coredll.dll", EntryPoint="DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);
        [DllImport("coredll.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject_FF(IntPtr hObject);

		[DllImport("coredll.dll", EntryPoint = "AlphaBlend")]
        private static extern int AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);
        [DllImport("Msimg32.dll", EntryPoint = "AlphaBlend")]
        private static extern int AlphaBlend_FF(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);

		// COM error code reported when there is not enough memory to load an image
		private const int COM_OutOfMemory = unchecked((int)0x80070008);

		// Recreating our AdvancedGraphics library each time a function is performed would be a waste
		// of processing time, so this is shared amongst all functions
		// It is therefore imperative for other classes that need a ImagingFactory to access it through this property
		internal static IImagingFactory Factory
		{
			get 
			{
				if(factory == null) 
				{
					// The CLSID selects the native imaging factory COM class; creation happens
					// once, on first access, and the instance is reused afterwards.
					Type t = Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E"));
                    factory = (IImagingFactory)Activator.CreateInstance(t);
				}
				return factory;
			}
		}
		private static IImagingFactory factory;

		/// <summary>
		/// Determines the size of the image at the specified path
		/// </summary>
		/// <param name="path">The path of the image.</param>
		/// <returns>The size of the image</returns>
		public static Size GetImageSize(String path)
		{
			Size size = new Size();
			IImage img = null;
			Exception ex = null;
			try
			{
				// Using the ImagingFactory.CreateImageFromFile() method, load in the resource
				// from the specified path
				Factory.CreateImageFromFile(path, out img);

				// Create an ImagInfo struct to store information about the image
				ImageInfo imgInfo = new ImageInfo();

				// Use the GetImageInfo() function of the loaded image to gather its info
				img.GetImageInfo(out imgInfo);
				
				// Initialize a Size variable with the image's width and height 
				size = new Size((int)imgInfo.Width, (int)imgInfo.Height);

			}
			catch(Exception evt)
			{
				// The exception is held until the COM image has been released in the finally
				// block, then rethrown.
				ex = evt;
			}
			finally
			{ // Release the image
				if(img != null)
					Marshal.ReleaseComObject(img);
			}
			// Rethrowing the captured object resets its stack trace to this line.
			if(ex != null)
				throw ex; // Float the error up the chain
			return size;
		}

		/// <summary>
		/// Loads a large bitmap which zoom factor will be calculated from the screen resolution
		/// </summary>
		/// <param name="path">Image path</param>
		/// <returns></returns>
		public static Bitmap LoadLargeBitmap(String path)
		{
			// A zoom factor of -1 makes the zoom loop run zero times, so an image at least as
			// large as the screen returns null.
			return LoadLargeBitmap(path, -1, -1);
		}

		/// <summary>
		/// Loads a large bitmap which zoom factor is informed
		/// </summary>
		/// <param name="path">Image Path</param>
		/// <param name="bestZoomFactor">Image zoom factor</param>
		/// <returns></returns>
		public static Bitmap LoadLargeBitmap(String path, int bestZoomFactor)
		{
			Bitmap retVal = null;
			Size destSize = new Size();
			bool fLoaded = false;
			// Determine the size of the image at the path
			Size imageSize = GetImageSize(path);

			// If the image width and height are smaller that the screen size 
			// we can just load it 32bits
			if( ( imageSize.Width < Screen.PrimaryScreen.Bounds.Size.Width) 
				&& (imageSize.Height < Screen.PrimaryScreen.Bounds.Height))
			{
				// Images strictly smaller than the screen in both dimensions are loaded at their
				// own size with no zoom.
				destSize = imageSize;
				retVal = LoadLargeBitmap(path, destSize.Width, destSize.Height, 0.0F, true);
			}
			else
			{ // Load the image 32 bits, and see whether we can display the image at the original size, if not
				// we will zoom it until it fits.
				for(int i = bestZoomFactor; (!fLoaded) && (i > 0); i--)
				{
					// Each pass asks for a size that is a whole multiple of the screen, counting
					// down; with a 240x320 screen and zoom 3 it tries 720x960, then 480x640, then
					// 240x320.
					destSize = new Size(Screen.PrimaryScreen.Bounds.Size.Width * i, Screen.PrimaryScreen.Bounds.Size.Height * i);
					try
					{
						retVal = LoadLargeBitmap(path, destSize.Width, destSize.Height, 0.0F, true);
					}
					catch(System.OutOfMemoryException)
					{
					}
					catch(System.Runtime.InteropServices.COMException ex)
					{
						// Only the out-of-memory COM error moves on to the next smaller zoom; any
						// other COM error ends the load.
						if(ex.ErrorCode != COM_OutOfMemory)
							throw ex;
					}
					// The loop stops at the first size that loads; if every size fails, null is
					// returned.
					if(retVal != null)
					{
						fLoaded = true;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Loads a large bitmap at the specified size.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="destinationSize">The size to load the image at.</param>
		/// <returns>A valid bitmap.</returns>
		public static Bitmap LoadLargeBitmap(String path, Size destinationSize)
		{
			return LoadLargeBitmap(path, destinationSize.Width, destinationSize.Height);
		}

		
		/// <summary>
		/// Loads a large bitmap, using a 32-bit alpha bitmap.
		/// </summary>
        /// <param name="path">The path of the image to load</param>
        /// <param name="width">Width to resize the image to, -1 for no width adjustment</param>
        /// <param name="height">Height to resize the image to, -1 for no height adjustment</param>
        /// <returns>A bitmap containing the appropriate loaded image</returns>
		public static Bitmap LoadLargeBitmap(String path, int width, int height)
		{
			// Zero rotation and no aspect-ratio lock.
			return LoadLargeBitmap(path, width, height, 0.0F);
        }

        /// <summary>
        /// Loads a large bitmap, using a 32-bit alpha bitmap.
        /// </summary>
        /// <param name="path">The path of the image to load</param>
        /// <param name="width">Width to resize the image to, -1 for no width adjustment</param>
        /// <param name="height">Height to resize the image to, -1 for no height adjustment</param>
        /// <param name="iRotate">The degree of rotation desired</param>
        /// <returns>A bitmap containing the appropriate loaded image</returns>
		public static Bitmap LoadLargeBitmap(String path, int width, int height, float iRotate) 
		{
			return LoadLargeBitmap(path, width, height, iRotate, false);
		}

		/// <summary>
		/// Loads a large bitmap, using a 32-bit alpha bitmap.
		/// </summary>
        /// <param name="path">The path of the image to load</param>
        /// <param name="width">Width to resize the image to, -1 for no width adjustment</param>
        /// <param name="height">Height to resize the image to, -1 for no height adjustment</param>
        /// <param name="iRotate">The degree of rotation desired</param>
        /// <param name="maintainAspectRatio">Determines whether the aspect ratio should be maintained when both width and height are entered</param>
        /// <returns>A bitmap containing the appropriate loaded image</returns>
        public static Bitmap LoadLargeBitmap(String path, int width, int height, float iRotate, bool maintainAspectRatio)
        {
            Bitmap gdiBmp = null;

			IImage srcImage = null;
			IBasicBitmapOps bitmapOps = null;
			IBitmapImage bitmap = null;
			IImage image = null;
			Bitmap bmp = null;
			Exception triggeredException = null;
            
			try 
			{	
				// Load the image
				Factory.CreateImageFromFile(path, out srcImage);

				// If the width and height is not set (-1) then get the image size
				if (width < 0 && height < 0 && !maintainAspectRatio)
				{
					ImageInfo info;
					srcImage.GetImageInfo(out info);
					width = (int)info.Width;
					height = (int)info.Height;
				}
					// at least one dimension is provided, calculate the proportional opposite value
				else if (width < 0 || height < 0)
				{
					Size physDim;
					srcImage.GetPhysicalDimension(out physDim);

					if(width < 0)
					{
						// Integer truncation, and a zero physical height here divides by zero.
						width = (int)((double)physDim.Width * height / physDim.Height);
					}
					else
					{
						height = (int)((double)physDim.Height * width / physDim.Width);
					}
				}
                else if (maintainAspectRatio)
                {
                    Size physDim;
                    srcImage.GetPhysicalDimension(out physDim);

                    // A portrait source keeps the given height and recomputes width; otherwise
                    // width is kept and height recomputed, so the result can exceed the other
                    // requested dimension.
                    if (physDim.Width < physDim.Height)
                    {
                        width = (int)((double)physDim.Width * height / physDim.Height);
                    }
                    else
                    {
                        height = (int)((double)physDim.Height * width / physDim.Width);
                    }
                }

				// Resize the image
				Factory.CreateBitmapFromImage(srcImage, (uint)width, (uint)height, PixelFormatID.PixelFormat32bppARGB, InterpolationHint.InterpolationHintDefault, out bitmap);
				
				// Rotate the bitmap if necessary
				if (iRotate != 0)
				{
					// Rotation is truncated toward zero to a multiple of 90; 135 becomes 90 and 80
					// becomes 0.
					iRotate = (int)(iRotate / 90.0f) * 90;
					bitmapOps = (IBasicBitmapOps)bitmap;
					// The rotated bitmap replaces the reference to the unrotated one.
					bitmapOps.Rotate(iRotate, InterpolationHint.InterpolationHintDefault, out bitmap);
				}

				image = (IImage)bitmap;

				// Create our GDI+ Bitmap
				bmp = new Bitmap( width, height);
				using(Graphics g = Graphics.FromImage(bmp))
				{
					IntPtr contextHandle = g.GetHdc();
					Rectangle rect = new Rectangle(0, 0, width, height);
					// Drawing through the device context renders the native image into the managed
					// bitmap.
					image.Draw(contextHandle, ref rect, IntPtr.Zero);
					g.ReleaseHdc(contextHandle);

					// Retrieve a compatible GDI bitmap from the current device context:
					IntPtr gdiHandle = bmp.GetHbitmap();
					if (gdiHandle != IntPtr.Zero) 
					{
						if (gdiBmp != null) 
						{
							gdiBmp.Dispose();
							gdiBmp = null;
						}

                        // If we're designing, use the ff assembly.
						gdiBmp = System.Drawing.Image.FromHbitmap(gdiHandle);
                        // The design surface and the device need different native DeleteObject
                        // entry points.
                        if (Info.DesignTime)
                        {
                            DeleteObject_FF(gdiHandle);
                        }
                        else
                        {
                            DeleteObject(gdiHandle);
                        }
						
						gdiHandle = IntPtr.Zero;
				
					}
				}
			}
			catch(Exception err)
			{
				// Held until the COM objects are released, then rethrown.
				triggeredException = err;
			} 
			finally 
			{ // Release the bitmap
				if (bmp != null) 
					bmp.Dispose();
				if (srcImage != null)
					Marshal.ReleaseComObject(srcImage);
				if (bitmap != null)
					Marshal.ReleaseComObject(bitmap);
				if (bitmapOps != null)
					Marshal.ReleaseComObject(bitmapOps);
				if (image != null)
					Marshal.ReleaseComObject(image);
			}

			if (triggeredException != null) 
				throw triggeredException; // Clear the bitmap and throw the exception again
			
			return gdiBmp;
		}
			
		/// <summary>
		/// Resize an image to fit within the specified width and height.
		/// </summary>
		/// <param name="path">Path of the image.</param>
		/// <param name="width">Width to resize the image to.</param>
		/// <param name="height">Height to resize the image to.</param>
		/// <returns>A resized bitmap.</returns>
		public static Bitmap ResizeToFit(String path, int width, int height) 
		{
			Bitmap gdiBmp = null;

			IImage srcImage = null;
			IBitmapImage bitmap = null;
			IImage image = null;
			Bitmap bmp = null;
			Exception triggeredException = null;
            
			try 
			{	
				// Load the image
				Factory.CreateImageFromFile(path, out srcImage);

				ImageInfo imageInfo;
                srcImage.GetImageInfo(out imageInfo);

				// Calculate proportional sizes if necessary
				if (width != imageInfo.Width || height != imageInfo.Height) 
				{
					// A zero requested height, or a zero image height, divides by zero here.
					if( ((float)width / (float)height) > 
                        ((float)imageInfo.Width / (float)imageInfo.Height))
						height = (int)(width * ((float)imageInfo.Height / (float)imageInfo.Width));
					else
						width = (int)(height * ((float)imageInfo.Width / (float)imageInfo.Height));
				}

				// Resize the image
				Factory.CreateBitmapFromImage(srcImage, (uint)width, (uint)height, PixelFormatID.PixelFormat32bppARGB, InterpolationHint.InterpolationHintDefault, out bitmap);

				image = (IImage)bitmap;

				// Create our GDI+ Bitmap
				bmp = new Bitmap( width, height);
				using(Graphics g = Graphics.FromImage(bmp))
				{
					IntPtr dc = g.GetHdc();
					Rectangle rect = new Rectangle(0, 0, width, height);
					image.Draw(dc, ref rect, IntPtr.Zero);
					g.ReleaseHdc(dc);

					// Retrieve a compatible GDI bitmap from the current device context:
					IntPtr gdiHandle = bmp.GetHbitmap();
					if (gdiHandle != IntPtr.Zero) 
					{
						// If we're designing, use the ff assembly.
						gdiBmp = System.Drawing.Image.FromHbitmap(gdiHandle);
						if (Info.DesignTime)
						{
							DeleteObject_FF(gdiHandle);
						}
						else
						{
							DeleteObject(gdiHandle);
						}

					    gdiHandle = IntPtr.Zero;
				
					}
				}
			}
			catch(Exception err)
			{
				triggeredException = err;
			} 
			finally 
			{ // Release the bitmap
				if (bmp != null) 
					bmp.Dispose();
				if (srcImage != null)
					Marshal.ReleaseComObject(srcImage);
				if (bitmap != null)
					Marshal.ReleaseComObject(bitmap);
				if (image != null)
					Marshal.ReleaseComObject(image);
			}

			if (triggeredException != null) 
				throw triggeredException; // Clear the bitmap and throw the exception again
			
			return gdiBmp;

		}

		/// <summary>
		/// Creates a 32-bit AlphaImage from an image formatted as PixelFormat32bppARGB buffer
		/// </summary>
		/// <param name="imageBytes">The bytes of the 32-bpp ARGB image</param>
		/// <returns>An image containing the provided bytes</returns>
		internal static IImage GetAlphaImage(byte[] imageBytes) 
		{
			IImage retVal = null;
			if (imageBytes != null) 
			{ 
				// BufferDisposalFlagNone leaves the managed array owned by the caller; a null
				// array yields null instead of an exception.
				Factory.CreateImageFromBuffer(imageBytes, (uint)imageBytes.Length, BufferDisposalFlag.BufferDisposalFlagNone, out retVal);
			}
			return retVal;
		}

        #region ShadeRectangle

        /// <summary>
        /// Layout must match the four-byte native BLENDFUNCTION structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BlendFunction
        { 
            internal byte BlendOp;
            internal byte BlendFlags;
            internal byte SourceConstantAlpha;
            internal byte AlphaFormat;

            internal BlendFunction(byte opaqueLevel)
            { 
                // Zero op and zero alpha format blend with the constant alpha only, ignoring any
                // per-pixel alpha.
                this.BlendOp = 0;
                this.BlendFlags = 0;
                this.SourceConstantAlpha = opaqueLevel;
                this.AlphaFormat = 0;                
            } 
        }

        /// <summary>
        /// Shade a rectangular area in the destination
        /// </summary>
        /// <param name="destination">The Graphics Object to Draw into</param>
        /// <param name="area">The area to shade</param>
        /// <param name="color">The color to shade the area</param>
        /// <param name="alphaLevel">The desired translucency of the shaded area</param>
        public static void ShadeRectangle(Graphics destination, Rectangle area, Color color, byte alphaLevel)
        {
            // A bitmap filled with the colour is blended over the area, so the area size must be
            // positive.
            Bitmap alphaBmp = new Bitmap(area.Width, area.Height);

            Graphics g = Graphics.FromImage(alphaBmp);
            g.Clear(color);

            IntPtr hDestination = destination.GetHdc();
            IntPtr hSource = g.GetHdc();
            BlendFunction bf = new BlendFunction(alphaLevel);
            
            // Ensure the proper function is called, depending on the framework we are running the assembly on!
            if (Info.DesignTime)
            {
                AlphaBlend_FF(hDestination, area.Location.X, area.Location.Y, area.Width, area.Height, hSource, 0, 0, area.Width, area.Height, bf);
            }
            else
            {
                AlphaBlend(hDestination, area.Location.X, area.Location.Y, area.Width, area.Height, hSource, 0, 0, area.Width, area.Height, bf);
            }

            // Both device contexts must be released before the Graphics objects are disposed.
            g.ReleaseHdc(hSource);
            destination.ReleaseHdc(hDestination);
            g.Dispose(); g = null;

            alphaBmp.Dispose(); alphaBmp = null;
        }

        #endregion

        #region DrawIImage

        internal static void DrawIImage(Graphics g, IImage img, Rectangle destination)
        {
            DrawIImage(g, img, destination, Rectangle.Empty);
        }

        internal static void DrawIImage(Graphics g, IImage img, Rectangle destination, Rectangle source)
        {
            IntPtr hDC = g.GetHdc();
            DrawIImage(hDC, img, destination, source);
            g.ReleaseHdc(hDC);
        }

        internal static void DrawIImage(IntPtr hDC, IImage img, Rectangle destination, Rectangle source)
        {
            // The native Draw takes the rectangle as left, top, right, bottom, so width and height
            // are turned into edge coordinates; (10,10,50,20) becomes (10,10,60,30).
            Rectangle d = new Rectangle(destination.X, destination.Y, destination.X + destination.Width, destination.Y + destination.Height);
            Rectangle s = new Rectangle(source.X, source.Y, source.X + source.Width, source.Y + source.Height);

            if (img != null && hDC != IntPtr.Zero)
            {
                // An empty source rectangle draws the whole image.
                if (source != Rectangle.Empty)
                {
                    img.Draw(hDC, ref d, ref s);
                }
                else
                {
                    img.Draw(hDC, ref d, IntPtr.Zero);
                }
            }
        }


        #endregion

        public static Image RotateImage(Image input, int degrees)
        {
            if (input != null)
            {
                MemoryStream ms = null;
                IImage srcImage = null;
                IImage dstImage = null;
                byte[] data = null;
                uint status;

                IBitmapImage dstBitmap = null;
                IBasicBitmapOps bmpOps = null;
                Image result = null;
                
                try
                {
                    try
                    {
                        ms = new MemoryStream();
                        // The image is round-tripped through an in-memory BMP so the native
                        // factory can decode it.
                        input.Save(ms, ImageFormat.Bmp);

                        // GetBuffer returns the whole internal buffer, which can be longer than
                        // the written data.
                        data = ms.GetBuffer();
                        ms.Close();
                        ms.Dispose();
                        ms = null;

                        status = Factory.CreateImageFromBuffer(data, (uint)data.Length, BufferDisposalFlag.BufferDisposalFlagNone, out srcImage);
                        
                        // Each native step continues only on a zero status; any failure, or an
                        // exception, ends with a null result.
                        if (status == 0)
                        {
                            ImageInfo info;
                            srcImage.GetImageInfo(out info);

                            status = Factory.CreateBitmapFromImage(srcImage, info.Width, info.Height, info.pixelFormat, AdvancedGraphics.InterpolationHint.InterpolationHintDefault, out dstBitmap);
                            
                            if (status == 0)
                            {
                                // Truncated to a multiple of 90, as in LoadLargeBitmap.
                                degrees = (int)(degrees / 90.0f) * 90;
                                bmpOps = (IBasicBitmapOps)dstBitmap;
                                status = bmpOps.Rotate(degrees, InterpolationHint.InterpolationHintDefault, out dstBitmap);
                            
                                if (status == 0)
                                {
                                    dstImage = (IImage)dstBitmap;

                                    dstImage.GetImageInfo(out info);

                                    // Sized from the rotated bitmap, so width and height swap for
                                    // 90 and 270 degrees.
                                    result = new Bitmap((int)info.Width, (int)info.Height, PixelFormat.Format32bppRgb);

                                    using (Graphics g = Graphics.FromImage(result))
                                    {
                                        IntPtr hDC = g.GetHdc();
                                        Rectangle destination = new Rectangle(0, 0, (int)info.Width, (int)info.Height);
                                        dstImage.Draw(hDC, ref destination, IntPtr.Zero);
                                        g.ReleaseHdc(hDC);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Exceptions are swallowed and the method returns null instead.
                        ex.ToString();
                    }
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Close();
                        ms.Dispose();
                        ms = null;
                    }

                    if (data != null)
                    {
                        data = null;
                    }

                    if (srcImage != null)
                    {
                        Marshal.ReleaseComObject(srcImage);
                        srcImage = null;
                    }

                    if (dstBitmap != null)
                    {
                        Marshal.ReleaseComObject(dstBitmap);
                        dstBitmap = null;
                    }

                    if (dstImage != null)
                    {
                        Marshal.ReleaseComObject(dstImage);
                        dstImage = null;
                    }

                    if (bmpOps != null)
                    {
                        Marshal.ReleaseComObject(bmpOps);
                        bmpOps = null;
                    }
                }

                return result;
            }
            else
            {
                return null;
            }
        }
        
		private static BitmapData ConvertBitmapData(byte[] bytes)
		{
			BitmapData result = new BitmapData();
			try
			{
				// The header reads four 32-bit fields at offsets 0, 4, 8 and 12, so 16 bytes are
				// needed; a 13 to 15 byte array throws and is swallowed, returning a default
				// result.
				if(bytes != null && bytes.Length > 12)
				{
					result.Height = BitConverter.ToUInt32(bytes, 0);
					result.Width = BitConverter.ToUInt32(bytes, 4);
					result.Stride = BitConverter.ToInt32(bytes, 8);
					result.PixelFormat = (PixelFormatID)BitConverter.ToInt32(bytes, 12);
					// Pixel copying starts at offset 12, the same offset as the pixel format
					// field.
					byte[] scan0 = new byte[bytes.Length - 12];
					Array.Copy(bytes, 12, scan0, 0, scan0.Length);
					// The unmanaged buffer is owned by the returned struct; it must be freed with
					// Marshal.FreeHGlobal.
					IntPtr unmanagedBuffer = Marshal.AllocHGlobal(scan0.Length);
					Marshal.Copy(scan0, 0, unmanagedBuffer, scan0.Length);
					result.Scan0 = unmanagedBuffer;
				}
			}
			catch
			{
			}
			return result;
		}

		private static Bitmap ConvertToBitmap(IBitmapImage bmp)
		{
			Size size = new Size();
			bmp.GetSize(out size);
			return ConvertToBitmap(bmp, size.Width, size.Height);
		}

		/// <summary>
		/// The IBitmapImage passed in is released in finally, so callers must not use it
		/// afterwards.
		/// </summary>
		private static Bitmap ConvertToBitmap(IBitmapImage bmp, int width, int height)
		{
			Bitmap gdiBmp = null;
			IImage srcImage = null;
			IBasicBitmapOps bitmapOps = null;
			IImage image = null;
			Bitmap bmp32bpp = null;

			try
			{
				// image is the same COM object as bmp, so it is released twice in finally.
				image = (IImage)bmp;
				
				// Create our GDI+ Bitmap
				bmp32bpp = new Bitmap(width, height);
				using(Graphics g = Graphics.FromImage(bmp32bpp))
				{
					IntPtr contextHandle = g.GetHdc();
					Rectangle rect = new Rectangle(0, 0, width, height);
					image.Draw(contextHandle, ref rect, IntPtr.Zero);
					g.ReleaseHdc(contextHandle);

					// Retrieve a compatible GDI bitmap from the current device context:
					IntPtr gdiHandle = bmp32bpp.GetHbitmap();
					if (gdiHandle != IntPtr.Zero) 
					{
						if (gdiBmp != null) 
						{
							gdiBmp.Dispose();
							gdiBmp = null;
						}

						gdiBmp = System.Drawing.Image.FromHbitmap(gdiHandle);
						if (Intermec.Components.UI.Info.DesignTime)
							DeleteObject_FF(gdiHandle);
						else
							DeleteObject(gdiHandle);
						gdiHandle = IntPtr.Zero;
				
					}
				}

			}
			catch(Exception ex)
			{
				// Failures are swallowed and null is returned.
				ex.ToString();
			}
			finally
			{ // Release the bitmap
				if (bmp32bpp != null) 
					bmp32bpp.Dispose();
				if (srcImage != null)
					Marshal.ReleaseComObject(srcImage);
				if (bmp != null)
					Marshal.ReleaseComObject(bmp);
				if (bitmapOps != null)
					Marshal.ReleaseComObject(bitmapOps);
				if (image != null)
					Marshal.ReleaseComObject(image);
			}
			return gdiBmp;
		}
	}
}
