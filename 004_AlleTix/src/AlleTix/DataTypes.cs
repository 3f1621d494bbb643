/*
 * Declares shared settings types: a view contract that exposes a DocumentCaptureSettings object, a
 * Setting record pairing a value with change and no-value flags, and two small enums.
 */
using System;
using Intermec.DataCollection;
using Intermec;
using Intermec.Components;
using Intermec.Components.UI;
using FeaturesDemoComponents;

namespace AlleTix
{
    /// <summary>
    /// Defines the document imaging settings view interface.
    /// </summary>
	public interface IEMDISettingsView : IModal, IDisposable
    {
        DocumentCaptureSettings Settings { get; set; }
    }

	public struct Setting
	{
		public bool AllowChange;
		public bool NoValue;
		public object SettingValue;
	}

	public enum AllowIndexInformationChanges
	{
		Disabled,
		Optional,
		Required
	}

	public enum DataType
	{
		NUM,
		AN,
		DT
	}
}
