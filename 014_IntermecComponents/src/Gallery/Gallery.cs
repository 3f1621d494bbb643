using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Intermec.Components.Shared;
using Intermec.Components.UI;

namespace Intermec.Components.Gallery
{
    /// <summary>
    /// Class that provides the default implementation of a gallery component.
    /// </summary>
    public class Gallery : MarshalByRefObject, IGallery
    {
        #region Private Members

        private const string componentName = "Gallery";
        private bool disposed;
        private IGalleryForm galleryForm;
        private int index;
        private int thumbnailIndex;
        private List<ImageInfo> images;
        private string[] fileTypes;


        #endregion


        #region IComponent Members

#pragma warning disable 0067 // Hide unused events warning
        public event EventHandler Disposed;
#pragma warning restore 0067

        /// <summary>
        /// Shows the gallery until the user leaves it.
        /// </summary>
        /// <param name="parameters">The folders to browse (the folders of the resource "FileTypes"
        /// when none is given) and the picture files to show, in any order.</param>
        /// <returns>null</returns>
        public object Start(params object[] parameters)
        {
            List<string> folders = new List<string>();
            if (parameters != null)
            {
                foreach (object parameter in parameters)
                {
                    string path = parameter as string;
                    if (string.IsNullOrEmpty(path)) continue;

                    if (Directory.Exists(path))
                        folders.Add(path);
                    else
                        Add(path);
                }
            }

            if (folders.Count > 0)
            {
                ImagePaths = folders.ToArray();
            }

            ShowDialog();
            return null;
        }

        public string ResourceRoot
        {
            get { return Name; }
        }

        public string Name
        {
            get { return componentName; }
        }

        public bool Supported
        {
            get { return true; }
        }

        #endregion


        #region IGallery Events

        
        public event EventHandler RequestSendToServer;

        #endregion


        #region Default Constructors

        /// <summary>
        /// Default Gallery constructor.  Each Gallery instance by default will displays it's
        /// contents in a modal dialog box.
        /// </summary>
        public Gallery() : this(true)
        {

        }

        /// <summary>
        /// Gallery constructor.  Allows you to specify if the Gallery instance should 
        /// be modal.  If true a dialog box is used to display the contents, otherwise
        /// the contents are displayed in the current form.
        /// </summary>
        /// <param name="modal"></param>
        public Gallery(bool modal)
        {
            ResourceHelper.ComponentName = componentName;

            galleryForm = new GalleryForm();
            // Starts hidden; callers turn it on through ShowSendToServerButton.
            galleryForm.ShowSendToServerButton = false;
            galleryForm.Delete += new DeleteDelegate(form_Delete);
            galleryForm.MoveForward += new EventHandler(form_MoveForward);
            galleryForm.MoveBackward += new EventHandler(form_MoveBackward);
            galleryForm.RequestSendToServer += new EventHandler(form_RequestSendToServer);

            images 				= new List<ImageInfo>();
            index 				= 0;
            thumbnailIndex 		= 0;
            // Each entry is used as a directory path in ShowDialog. If the resource is missing,
            // this is null and ShowDialog fails when it loops over the entries.
            fileTypes 			= ResourceHelper.GetResourceObject("FileTypes") as string[];
        }


        /// <summary>
        /// Gallery destructor.
        /// </summary>
        ~Gallery()
        {
            Dispose(false);
        }

        #endregion


        #region IGallery Members

        /// <summary>
        /// Refreshes the items.
        /// </summary>
        public void Refresh()
        {
            // Handlers are removed before disposing so the old form keeps no reference back to
            // this gallery.
            galleryForm.Delete -= this.form_Delete;
            galleryForm.MoveForward -= this.form_MoveForward;
            galleryForm.MoveBackward -= this.form_MoveBackward;
            galleryForm.RequestSendToServer -= this.form_RequestSendToServer;
            galleryForm.Dispose();

            galleryForm = new GalleryForm();
            // The new form is not given the old ShowSendToServerButton or MaximumZoomLevel values;
            // they must be set again after Refresh.
            galleryForm.ShowSendToServerButton = false;
            galleryForm.Delete += this.form_Delete;
            galleryForm.MoveForward += this.form_MoveForward;
            galleryForm.MoveBackward += this.form_MoveBackward;
            galleryForm.RequestSendToServer += this.form_RequestSendToServer;

            // index and thumbnailIndex are not reset here.
            images = new List<ImageInfo>();
        }


        /// <summary>
        /// Sets or gets the image location.
        /// </summary>
        /// <param name="filePath"></param>
        public void Add(string filePath)
        {
            Add(filePath, Size.Empty);
        }

        /// <summary>
        /// Sets or gets the image location.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="size"></param>
        public void Add(string filePath, Size size)
        {
            try
            {
                ImageInfo info = new ImageInfo(filePath, size);
                images.Add(info);
                galleryForm.Add(info);
                // The newest image becomes current. Errors from a bad path or file are ignored and
                // the image is skipped.
                index = images.Count - 1;
            }
            catch { }
        }

        /// <summary>
        /// Displays the images.
        /// </summary>
        public void ShowDialog()
        {
            // The folders are scanned only when no images were added directly.
            if (images.Count == 0)
            {
                foreach (string type in fileTypes)
                {
                    //Only add directories that also have the file type.  Previously resulted in selecting the wrong thumbnail.
                    if (Directory.Exists(type))
                    {
                        foreach (string file in Directory.GetFiles(type))
                        {
                            // GetFiles returns full paths, so this check only matters if an entry
                            // is exactly "." or "..".
                            if (file == "." || file == "..") continue;
                            // Only pictures: the .gps file beside a picture is read by its ImageInfo.
                            if (!SupportedImageFormats.IsSupported(file)) continue;

                            FileInfo fileInfo = new FileInfo(file);

                            ImageInfo opInfo = new ImageInfo(fileInfo.FullName, Size.Empty);
                            opInfo.FullName = fileInfo.FullName;
                            opInfo.Name = fileInfo.Name;
                            opInfo.Path = fileInfo.DirectoryName;
                            opInfo.Size = Size.Empty;
                            images.Add(opInfo);
                            galleryForm.Add(opInfo);
                        }
                    }
                }
            }

            if (galleryForm.ShowThumbnails == false && images.Count > 0)
            {
                // If the form has no selection yet, the first image is shown.
                index = (galleryForm.CurrentIndex == -1) ? 0 : galleryForm.CurrentIndex;
                galleryForm.CurrentImageInfo = images[index];
            }

            galleryForm.ShowDialog();
        }


        /// <summary>
        /// Gets or sets the Image Gallery's max zoom level
        /// </summary>
        /// <exception cref="System.Exception">If value is not a valid double</exception>
        public double MaximumZoomLevel
        {
            get
            {
                return this.galleryForm.MaxZoom;
            }

            set
            {
                this.galleryForm.MaxZoom = value;
            }
        }


        /// <summary>
        /// Sets or retrieves the image paths.
        /// </summary>
        public string[] ImagePaths
        {
            get
            {
                // Returns a copy, so callers cannot change the folders in use. Null if no folder
                // list was loaded.
                string[] returnValue = null;
                if (fileTypes != null)
                {
                    returnValue = new string[fileTypes.Length];
                    fileTypes.CopyTo(returnValue, 0);
                }
                return returnValue;
            }

            set
            {
                // A null or empty array throws ArgumentOutOfRangeException. Each entry must be
                // non-null and non-empty, or an ArgumentException type is thrown.
                if (value != null && value.Length > 0)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] == null) throw new ArgumentNullException("value[ " + i + " ]");
                        if (value[i] == string.Empty) throw new ArgumentException("value[" + i + "] is empty.", "value");
                    }

                    fileTypes = new string[value.Length];
                    // Stores a copy, so later changes to the caller's array have no effect.
                    value.CopyTo(fileTypes, 0);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value");
                }
            }
        }
       #endregion

        /// <summary>
        /// Gets or sets the show send to server button
        /// </summary>
        public bool ShowSendToServerButton
        {
            get
            {
                return this.galleryForm.ShowSendToServerButton;
            }
            set
            {
                this.galleryForm.ShowSendToServerButton = value;
            }
        }


        /// <summary>
        /// finalizes the last image
        /// </summary>
        public void FinalizeLastImage()
        {
            this.galleryForm.ShowWaitIndicator = true;

            if (this.images.Count > 0)
            {
                // Setting CurrentIndex already sets CurrentImageInfo, so the next line loads the
                // same image a second time.
                this.galleryForm.CurrentIndex = this.images.Count - 1;
                this.galleryForm.CurrentImageInfo = this.images[this.galleryForm.CurrentIndex];
            }

            this.galleryForm.ShowWaitIndicator = false;
        }

        #region Protected Utility functions

        private void form_RequestSendToServer(object sender, EventArgs e)
        {
            if (this.RequestSendToServer != null)
            {
                this.RequestSendToServer(this, e);
            }
        }


        private void form_MoveForward(object sender, EventArgs e)
        {
            this.galleryForm.ShowWaitIndicator = true;
            // The step starts from the image the form shows (a thumbnail may have been picked).
            if (this.galleryForm.CurrentIndex >= 0) this.index = this.galleryForm.CurrentIndex;

            // index stays within 0..Count-1. At the last image nothing changes, and only the
            // button states are updated.
            if (this.index + 1 < images.Count && this.images.Count != 0)
            {
                ++this.index;
                this.galleryForm.CurrentIndex = this.index;
            }

            this.galleryForm.CanMoveForward = (this.index + 1 < images.Count);
            // Moving forward always leaves an earlier image, so Prev stays enabled, even when
            // nothing moved.
            this.galleryForm.CanMoveBackward = true;

            this.galleryForm.ShowWaitIndicator = false;
        }


        private void form_MoveBackward(object sender, EventArgs e)
        {
            this.galleryForm.ShowWaitIndicator = true;
            if (this.galleryForm.CurrentIndex >= 0) this.index = this.galleryForm.CurrentIndex;
            // Enabled first and then recomputed below from the final index.
            this.galleryForm.CanMoveForward = true;

            if (this.index != 0 && this.images.Count != 0)
            {
                --this.index;
                this.galleryForm.CurrentIndex = this.index;
            }

            galleryForm.CanMoveBackward = (index != 0);
            galleryForm.CanMoveForward = (this.index + 1 < this.images.Count);

            this.galleryForm.ShowWaitIndicator = false;
        }


        private void form_Delete(object sender, bool state)
        {
            // true means delete all. Files that cannot be deleted are skipped, and the list is
            // emptied either way.
            if (state == true)
            {
                foreach (ImageInfo info in this.images)
                {
                    try { File.Delete(info.FullName); }
                    catch { }
                    this.galleryForm.Remove(info);
                }

                this.images.Clear();
            }
            else
            {
                // The entry is taken out of both lists before the file is deleted, so a failed
                // File.Delete does not leave it showing. That exception is not caught here.
                if (this.galleryForm.CurrentIndex >= 0) this.index = this.galleryForm.CurrentIndex;
                this.images.Remove((ImageInfo)sender);
                this.galleryForm.Remove((ImageInfo)sender);

                File.Delete(((ImageInfo)sender).FullName);

                this.galleryForm.ShowWaitIndicator = true;

                // Worked out from the index before it is clamped. With 3 images at index 2,
                // deleting leaves 2 images, so Next is off and index becomes 1.
                this.galleryForm.CanMoveForward = (this.index < this.images.Count - 1);
                this.galleryForm.CanMoveBackward = (this.index > 0);


                if (this.index >= images.Count)  //Will happen if last index is deleted
                {
                    // If the list is now empty this gives -1: the form then shows no image.
                    this.index = this.images.Count - 1;
                }

                if (this.index >= 0)
                    this.galleryForm.CurrentIndex = this.index;
                else
                    this.galleryForm.CurrentImageInfo = null;

                this.galleryForm.ShowWaitIndicator = false;
            }
        }
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Disposes the gallery object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected IDisposable Members

        /// <summary>
        /// Disposes the gallery object.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unhooks the events so the form keeps no reference back to this gallery once
                    // it is disposed.
                    galleryForm.Delete -= this.form_Delete;
                    galleryForm.MoveForward -= this.form_MoveForward;
                    galleryForm.MoveBackward -= this.form_MoveBackward;
                    galleryForm.RequestSendToServer -= this.form_RequestSendToServer;
                    galleryForm.Dispose();
                    galleryForm = null;
                }
            }

            // Runs on the finalizer path too, so later Dispose calls do nothing.
            disposed = true;
        }

        #endregion

        /// <summary>
        /// Gets or sets the ImageInfo image (Used for Emulator testing)
        /// </summary>
        public Image TestImageView
        {
            get
            {
                // Throws NullReferenceException when there is no current image.
                return galleryForm.CurrentImageInfo.Image;
            }

            set
            {
                galleryForm.CurrentImageInfo.Image = value;
                // Setting the same object again makes the form reload it and show the new Image.
                galleryForm.CurrentImageInfo = galleryForm.CurrentImageInfo;
            }
        }

    }
}
