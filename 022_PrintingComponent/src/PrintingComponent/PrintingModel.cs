/*
 * Keeps the list of document files found in the global document folder for a file pattern.
 * Initialize fills it, Reset empties and refills it, Documents exposes the live list, and Dispose
 * holds nothing to release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static FeaturesDemoComponents.AppSettings;

namespace PrintingComponent
{
    public class PrintingModel : IPrintingModel, IDisposable
    {
        #region Fields

        private List<string> documentFiles;

        #endregion
        #region Methods

        public void Initialize(string pattern)
        {
            // A missing document folder, or an empty pattern (no printer), yields an empty list
            // rather than an exception.
            if (Directory.Exists(Globals.DocumentPath) && pattern.Length > 0)
                documentFiles = new List<string>(Directory.GetFiles(Globals.DocumentPath, pattern));
            else
                documentFiles = new List<string>();
        }

        /// <summary>
        /// Initialize assigns a new list, so a reference taken from Documents before Reset stays
        /// empty; read Documents again afterwards.
        /// </summary>
        public void Reset(string pattern)
        {
            documentFiles.Clear();
            Initialize(pattern);
        }
        #endregion
        #region Properties

        public List<string> Documents
        {
            get { return documentFiles; }
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
        }
        #endregion

    }
}
