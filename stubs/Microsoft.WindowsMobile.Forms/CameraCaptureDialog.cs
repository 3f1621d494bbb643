// Stand-in for Microsoft.WindowsMobile.Forms.CameraCaptureDialog, the device's own camera dialog.
// ShowDialog takes the next image file by name (starting over after the last) of the folder that
// the environment variable CAMERA_IMAGES_DIR names, copies it as it is into the temporary folder
// and answers OK with its path in FileName; with no such image it answers Cancel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode
    {
        Still,
    }

    public class CameraCaptureDialog
    {
        private static readonly string[] imageExtensions = { ".bmp", ".gif", ".jpg", ".jpeg", ".png", ".tif", ".tiff" };
        private static int nextImage;

        private Form owner;
        private string title = string.Empty;
        private CameraCaptureMode mode = CameraCaptureMode.Still;
        private string fileName = string.Empty;

        public Form Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public CameraCaptureMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        public DialogResult ShowDialog()
        {
            string folder = Environment.GetEnvironmentVariable("CAMERA_IMAGES_DIR");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return DialogResult.Cancel;
            }

            List<string> images = new List<string>();
            foreach (string file in Directory.GetFiles(folder))
            {
                if (Array.IndexOf(imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                {
                    images.Add(file);
                }
            }
            if (images.Count == 0)
            {
                return DialogResult.Cancel;
            }
            images.Sort(StringComparer.Ordinal);

            string image = images[nextImage++ % images.Count];
            fileName = Path.Combine(Path.GetTempPath(), "Capture" + nextImage + Path.GetExtension(image));
            File.Copy(image, fileName, true);
            return DialogResult.OK;
        }
    }
}
