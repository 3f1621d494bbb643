using System;
using Intermec.Components;
using System.IO;
using Intermec.DataCollection.ImageConditioning;

namespace AlleTix.Settings
{
    /// <summary>
    /// Where captured files go and how they are named. Invalid values given to the setters are
    /// silently ignored.
    /// </summary>
    public class Storage
    {
        private string documentPath = "\\My Documents\\MDI";

        public string CapturedDocumentLocation
        {
            get { return documentPath; }
            set
            {
                try
                {
                    // check if directory does not exist
                    // and try to create one
                    if (!Directory.Exists(value))
                    {
                        Directory.CreateDirectory(value);
                    }

                    // check that we end in a separator
                    if (!value.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        // add separator
                        value += Path.DirectorySeparatorChar;
                    }

                    // set our value
                    documentPath = value;

                }
                catch { }

            }
        }

        private string fileNameTemplateWithApplicationLevelMacros = "doc_$(num)";
        public string FileNameTemplate
        {
            get { return fileNameTemplateWithApplicationLevelMacros; }
            set
            {
                // attempt to build a file name and make
                // sure that all is good.
                try
                {
                    // Only accepts names of 1 to 200 characters that have a non-empty part before
                    // the extension.
                    if ((value.Length <= 200) && (value.Length > 0) && Path.GetFileNameWithoutExtension(value).Length > 0)
                    {
                        // Building a FileInfo throws on characters that are invalid in a path; the
                        // throw skips the assignment below.
                        FileInfo fi = new FileInfo(this.CapturedDocumentLocation + value);

                        // if we come out the other end -- all must be good
                        fileNameTemplateWithApplicationLevelMacros = value;
                    }
                }
                catch { }
            }
        }

        private string snapshotFilenameTemplateWithApplicationLevelMacros = "snap_$(num)";
        public string SnapshotFileNameTemplate
        {
            get { return snapshotFilenameTemplateWithApplicationLevelMacros; }
            set
            {
                // attempt to build a file name and make
                // sure that all is good.
                try
                {
                    if ((value.Length <= 200) && (value.Length > 0) && Path.GetFileNameWithoutExtension(value).Length > 0)
                    {
                        FileInfo fi = new FileInfo(this.CapturedDocumentLocation + value);

                        // if we come out the other end -- all must be good
                        snapshotFilenameTemplateWithApplicationLevelMacros = value;
                    }
                }
                catch { }
            }
        }

        private int memoryLimit = 13;
        public int FolderMemoryLimit
        {
            get { return memoryLimit; }
            set { memoryLimit = value; }
        }
    }
}
