using System;
using Intermec.Components;
using Intermec.DataCollection;

namespace ImageCaptureComponent
{
    /// <summary>
    /// This interface defines all the UI code necessary for the Settings view.
    /// It is meant to be implemented by the Platform specific view for Image Capture.
    /// </summary>
    public interface IImageCaptureSettingsView : IModal, IDisposable
    {
        /// <summary>
        /// Gets or sets the imager object of the device. This can be checked to see what settings it supports.
        /// </summary>
        Imager ImagerObject { get; set; }
    }
}
