using System;
using System.Drawing.Imaging;

namespace InkCaptureComponent
{
    /// <summary>
    /// Converts an image format to the file extension it is saved with, and back
    /// </summary>
    public class ImageFormatToStringConversion
    {
        /// <summary>
        /// The formats a drawing can be saved in, and their file extensions
        /// </summary>
        public static readonly ImageFormat[] Formats = { ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Jpeg, ImageFormat.Png };
        private static readonly string[] extensions = { "bmp", "gif", "jpg", "png" };

        private ImageFormat format;

        private ImageFormatToStringConversion(ImageFormat format)
        {
            this.format = format;
        }

        /// <summary>
        /// Wraps an image format
        /// </summary>
        public static explicit operator ImageFormatToStringConversion(ImageFormat format)
        {
            return new ImageFormatToStringConversion(format);
        }

        /// <summary>
        /// Wraps the image format of a file extension; an unknown extension gives no format
        /// </summary>
        public static explicit operator ImageFormatToStringConversion(string extension)
        {
            int index = Array.FindIndex(extensions, e => string.Compare(e, extension, true) == 0);
            return new ImageFormatToStringConversion(index < 0 ? null : Formats[index]);
        }

        /// <summary>
        /// Gets the file extension of the image format
        /// </summary>
        public static explicit operator string(ImageFormatToStringConversion conversion)
        {
            int index = Array.IndexOf(Formats, conversion.format);
            return index < 0 ? conversion.format.ToString().ToLower() : extensions[index];
        }

        /// <summary>
        /// Gets the image format
        /// </summary>
        public static explicit operator ImageFormat(ImageFormatToStringConversion conversion)
        {
            return conversion.format;
        }
    }
}
