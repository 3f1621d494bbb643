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
            set { fullName = value; }
        }
        string name;
        public string Name
        {
            // Only the last part of the path, e.g. "\Photos\a.jpg" gives "a.jpg", unless a name
            // was set.
            get { return name ?? System.IO.Path.GetFileName(fullName); }
            set { name = value; }
        }
        string path;
        /// <summary>
        /// The folder of the picture.
        /// </summary>
        public string Path
        {
            get { return path ?? System.IO.Path.GetDirectoryName(fullName); }
            set { path = value; }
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
            set { image = value; }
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
        /// Information about the picture file: its creation date and the text of the .gps file
        /// beside it (empty when there is none).
        /// </summary>
        /// <param name="fullName">Full path of the picture</param>
        /// <param name="size">Size to load it at; Size.Empty loads it at full size</param>
        public ImageInfo(string fullName, Size size)
            : this(fullName, System.IO.File.GetCreationTime(fullName), null, string.Empty)
        {
            string gpsFile = System.IO.Path.ChangeExtension(fullName, ".gps");
            if (System.IO.File.Exists(gpsFile))
            {
                this.gpsInfo = System.IO.File.ReadAllText(gpsFile).Trim();
            }
            this.size = size;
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
