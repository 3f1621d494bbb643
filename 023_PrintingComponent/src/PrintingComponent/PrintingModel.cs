/*
 * Lists the files in Globals.DocumentPath that match a pattern, or gives an empty list when the
 * folder does not exist; Reset empties that list and scans again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using FeaturesDemoComponents.AppSettings;
using Intermec.Components.Printing;


namespace PrintingComponent
{
    public class PrintingModel:IPrintingModel
    {
        List<string> documentFiles;

        public void Initialize(string pattern)
        {
            if (Directory.Exists(Globals.DocumentPath))
            {
                this.documentFiles = new List<string>(Directory.GetFiles(Globals.DocumentPath,pattern));
            }
            else
            {
                this.documentFiles = new List<string>();
            }
        }

		public void Reset(string pattern)
		{
			// Initialize must have run first, since documentFiles is null until then; Clear also
			// empties the old list that callers got through Documents.
			this.documentFiles.Clear();
			this.Initialize(pattern);
		}

        public List<string> Documents
        {
            get { return this.documentFiles; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            return;
        }

        #endregion
    }
}
