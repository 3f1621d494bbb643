using System;
using Intermec.Components;
using Intermec.Components.UI;

namespace AlleTix
{
    /// <summary>
    /// Defines the FileIndexSettings view interface.
    /// </summary>
    public interface IFileIndexSettingsView : IModal, IDisposable
    {
		/// <summary>
		/// Lets the view be told whether it may close, as when index entry is required.
		/// </summary>
		bool AllowExit { get; set; }

        IndexSettings Settings { get; set; }

    }
}
