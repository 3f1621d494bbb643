using System;
using System.Drawing;
using Intermec.Components.UI.AdvancedGraphics;
using Intermec.Components.UI;

namespace Intermec.Components.Gallery
{
    public class ImageInfo
    {
        string fullName;
        /// <summary>
        /// 全路径名
        /// </summary>
        public string FullName
        {
            get { return fullName; }
        }
        public string Name
        {
            // Only the last part of the path, e.g. "\Photos\a.jpg" gives "a.jpg".
            get { return System.IO.Path.GetFileName(fullName); }
        }
        DateTime creationDate;
        /// <summary>
        /// 文件创建时间
        /// </summary>
        public DateTime CreationDate
        {
            get { return creationDate; }
        }
        string gpsInfo;
        /// <summary>
        /// GPS信息
        /// </summary>
        public string GpsInfo
        {
            get { return gpsInfo; }
        }

        Image image;
        /// <summary>
        /// 图片。只有从Bitmap创建的实例才有该属性。否则就请用GetImage方法获得Image对象。
        /// </summary>
        public Image Image
        {
            get { if (image != null) return this.image; else return null; }
        }

        Size size;
        /// <summary>
        /// 图片大小。只有从Bitmap创建的实例才可以设置大小。读取大小先查找Image的大小；如果Image为空则返回已经设置的大小。
        /// </summary>
        public Size Size
        {
            get
            {
                if (image != null) return image.Size;
                else return this.size;
            }
            set
            {
                // When an image is held, the getter reports the image's own size, so a value set
                // here would never be read.
                if (image == null) this.size = value;
            }
        }

        private ImageInfo()
        {
        }

        /// <summary>
        /// 创建一个不包含图像对象的图片信息对象。
        /// </summary>
        /// <param name="fullName">图像全路径</param>
        /// <param name="creationDate">图像创建日期</param>
        public ImageInfo(string fullName, DateTime creationDate)
            : this(fullName, creationDate, null, string.Empty)
        {
        }

        /// <summary>
        /// 创建一个不包含图像对象的图片信息对象。
        /// </summary>
        /// <param name="fullName">图像全路径</param>
        /// <param name="creationDate">图像创建日期</param>
        public ImageInfo(string fullName, DateTime creationDate, string gpsInfo)
            : this(fullName, creationDate, null, gpsInfo)
        {
        }


        /// <summary>
        /// 创建一个包含图像对象的图片信息对象。
        /// </summary>
        /// <param name="fullName">图像全路径</param>
        /// <param name="creationDate">图像创建日期</param>
        /// <param name="image">图像对象</param>
        public ImageInfo(string fullName, DateTime creationDate, Image image)
            : this(fullName, creationDate, image, string.Empty)
        {
        }
        /// <summary>
        /// 创建一个包含图像对象的图片信息对象。
        /// </summary>
        /// <param name="fullName">图像全路径</param>
        /// <param name="creationDate">图像创建日期</param>
        /// <param name="image">图像对象</param>
        public ImageInfo(string fullName, DateTime creationDate, Image image, string gpsInfo)
        {
            this.fullName = fullName;
            this.creationDate = creationDate;
            this.gpsInfo = gpsInfo;
            this.image = image;
        }

        /// <summary>
        /// 获得图像对象
        /// </summary>
        /// <returns>图像对象实例。出错返回null</returns>
        public System.Drawing.Image GetImage()
        {
            try
            {
                // This tests the size field, not the property. An unset or 0x0 size loads the
                // picture at full size; anything else loads it scaled to Width x Height.
                if (size == Size.Empty)
                    return Tools.LoadLargeBitmap(this.FullName);
                else
                    return Tools.LoadLargeBitmap(this.FullName, this.Size.Width, this.Size.Height, 0f, true);
            }
            catch (Exception ex)
            {
                // The error is logged with the path and the exception text, so callers must handle
                // a null return.
                DebugLog.Write(DebugLog.LOGLEVEL.Error, "Failed to load " + this.FullName + "\r\n" + ex.ToString());
                return null;
            }
        }

        #region == operators ==
        public override bool Equals(object obj)
        {
            // Defers to the == operator so Equals and == give the same answer.
            return (obj != null && obj is ImageInfo && this == (ImageInfo)obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(ImageInfo a, ImageInfo b)
        {
            // The casts to object keep these null checks from calling this operator again. Two
            // nulls are equal; one null never equals an entry.
            if ((object)a == null || (object)b == null)
            {
                if ((object)a == null && (object)b == null)
                    return true;
                else
                    return false;
            }
            // Two entries are equal when their paths match, or when both hold an image and it is
            // the same Image instance.
            return (a.FullName == b.FullName
                || (a.image != null && b.image != null && a.Image == b.Image)
                );
        }
        public static bool operator !=(ImageInfo a, ImageInfo b)
        {
            return !(a == b);
        }
        #endregion
    }
}
