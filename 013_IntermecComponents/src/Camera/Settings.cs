/*
 * Holds the camera component's persisted options in static fields shared by every Settings
 * instance and by the static helpers. GetValues and SetValues convert between those fields and a
 * dictionary keyed by the mapping names. LoadSettings and SaveSettings each build a short-lived
 * instance named after Name and call the base Load or Save. GetAndApplySettings pushes the fields
 * onto a Camera object and CopySettings pulls them back, so a typical cycle is load, apply, let
 * the camera change, copy, save. Flash and white balance use small integer codes, explained where
 * they are mapped.
 */
using System;

using System.Collections.Generic;
using Intermec.Components;

using PictureBoxUpdateType = Intermec.Multimedia.Camera.PictureBoxUpdateType;
using ImprintCaptionPosType = Intermec.Multimedia.Camera.ImprintCaptionPosType;
using ImprintCompassPosType = Intermec.Multimedia.Camera.ImprintCompassPosType;
using ImprintDateTimePosType = Intermec.Multimedia.Camera.ImprintDateTimePosType;
using ImageType = Intermec.Multimedia.Camera.ImageType;
using ImageResolutionType = Intermec.Multimedia.Camera.ImageResolutionType;
using FilenamePaddingType = Intermec.Multimedia.Camera.FilenamePaddingType;

namespace Intermec.Components.Camera
{
	public class Settings : Intermec.Components.Settings
	{
		#region Variables

		/// <summary>
		/// Dictionary keys used by GetValues and SetValues. SetValues uses them as case labels, so
		/// each must be a distinct constant, and renaming one changes which stored entry it
		/// matches.
		/// </summary>
		private const string mappingViewFinderResolution = "View Finder Resolution";
		private const string mappingViewFinderMode		 = "View Finder Mode";
		private const string mappingCaptionLocation		 = "Caption Location";
		private const string mappingCaption				 = "Caption";
		private const string mappingCompassLocation		 = "Compass Location";
		private const string mappingTimeStampLocation	 = "Timestamp Location";
		private const string mappingDirectory			 = "Directory";
		private const string mappingFileName			 = "File Name";
		private const string mappingImageType			 = "Image Type";
		private const string mappingMotionDetectionEnabled = "Motion Detection Enabled";
		private const string mappingSnapshotResolution	 = "Snapshot Resolution";
		private const string mappingCompressionQuality	 = "Compression Quality";
		private const string mappingFilenamePadding		 = "Filename Padding";
		private const string mappingFlash				 = "Flash";
		private const string mappingWhiteBalance			 = "White Balance";

		/// <summary>
		/// All option fields are static, so every instance reads and writes the same values, and
		/// these defaults apply until SetValues or CopySettings overwrite them.
		/// </summary>
		private static string name = String.Empty;

		/// <summary>
		/// Included in GetValues and SetValues, but never applied to or copied from the camera
		/// object in this class.
		/// </summary>
		private static ViewFinderResolution viewFinderResolution = ViewFinderResolution.Automatic;
		private static PictureBoxUpdateType viewFinderMode = PictureBoxUpdateType.PictureBox_Timer;

		private static ImprintCaptionPosType captionLocation = ImprintCaptionPosType.ImprintCaption_NONE;
		private static string caption = String.Empty;
		private static ImprintCompassPosType compassLocation = ImprintCompassPosType.ImprintCompass_NONE;
		private static ImprintDateTimePosType timeStampLocation = ImprintDateTimePosType.ImprintDateTime_NONE;

		private static string directory = "\\My Documents\\My Pictures";
		private static string filename = "CAM";
		private static ImageType imageType = ImageType.BMP;

		private static bool motionDetectionEnabled = false;
		private static ImageResolutionType snapshotResolution = ImageResolutionType.Normal;
		private static int compressionQuality = 60;
		private static FilenamePaddingType filenamePadding = FilenamePaddingType.PrefixZero;
		/// <summary>
		/// Flash code: -1 requests automatic mode where supported, 0 selects the minimum flash
		/// value, and any other number selects the maximum.
		/// </summary>
		private static int flash = 1;
		/// <summary>
		/// White balance code: zero or below asks for automatic mode, or 4500 if the camera lacks
		/// it; a positive number is written as the camera's white balance value.
		/// </summary>
		private static int whiteBalance = 0;

		#endregion

		#region Properties

		/// <summary>
		/// Component name
		/// </summary>
		public static string Name
		{
			get
			{
				return Settings.name;
			}
			set
			{
				Settings.name = value;
			}
		}

		/// <summary>
		/// Camera view finder resolution
		/// </summary>
		public static ViewFinderResolution ViewFinderResolution
		{
			get
			{
				return Settings.viewFinderResolution;
			}

			set
			{
				Settings.viewFinderResolution = value;
			}
		}

		public static string Directory
		{
			get
			{
				return Settings.directory;
			}

			set
			{
				Settings.directory = value;
			}
		}

		public static ImageType FileFormat
		{
			get
			{
				return Settings.imageType;
			}

			set
			{
				Settings.imageType = value;
			}
		}

		public static FilenamePaddingType FilenamePadding
		{
			get
			{
				return Settings.filenamePadding;
			}

			set
			{
				Settings.filenamePadding = value;
			}
		}

		public static string Filename
		{
			get
			{
				return Settings.filename;
			}

			set
			{
				Settings.filename = value;
			}
		}


		#endregion

		#region Constructor

		public Settings()
			: base()
		{
		}

		/// <summary>
		/// Component constructor
		/// </summary>
		/// <param name="componentName">component name</param>
		public Settings(string componentName)
			: base()
		{
			// This also overwrites the static Name shared with every instance, so the name of the
			// last constructed instance is the one LoadSettings and SaveSettings use.
			Settings.Name = componentName;
			this.ComponentName = Settings.Name;
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Load settings from registry
		/// </summary>
		public static void LoadSettings()
		{
			// A fresh instance carries Name as its component name into the base Load.
			Settings settings = new Settings(Settings.Name);
			settings.Load();
		}

		/// <summary>
		/// Save settings to registry
		/// </summary>
		public static void SaveSettings()
		{
			Settings settings = new Settings(Settings.Name);
			settings.Save();
		}

		/// <summary>
		/// Saves specified Camera object settings to registry
		/// </summary>
		/// <param name="cameraObject">Camera object</param>
		public static void SaveSettings(Intermec.Multimedia.Camera cameraObject)
		{
			Settings settings = new Settings(Settings.Name);
			// The camera's current state is copied into the static fields before Save runs, so
			// Save finds the camera's values in those fields.
			Settings.CopySettings(cameraObject);
			settings.Save();
		}

		/// <summary>
		/// Loads the settings from registry and applies them to the Camera object
		/// </summary>
		/// <param name="cameraObject">The specific Camera object</param>
		public static void GetAndApplySettings(Intermec.Multimedia.Camera cameraObject)
		{
			// Loading first refreshes the fields before they are applied. The assignments then run
			// in order inside one try, so the first setter that throws stops all later ones and
			// the error is only logged.
			Settings.LoadSettings();

			try
			{
				cameraObject.PictureBoxUpdate = Settings.viewFinderMode;
                cameraObject.ImprintCaptionPos = Settings.captionLocation;
                cameraObject.ImprintCaptionString = Settings.caption;
                cameraObject.ImprintCompassPos = Settings.compassLocation;
                cameraObject.ImprintDateTimePos = Settings.timeStampLocation;
                
                cameraObject.SnapshotFile.TrySetAndCreateDirectory(Settings.directory);
                // Spaces in the stored prefix become underscores, so "My Cam" is applied as
                // "My_Cam" while the field keeps the space.
                cameraObject.SnapshotFile.Filename = Settings.filename.Replace(' ', '_');
                cameraObject.SnapshotFile.ImageFormatType = Settings.imageType;
                cameraObject.MotionDetection.Enabled = Settings.motionDetectionEnabled;

                cameraObject.SnapshotFile.ImageResolution = Settings.snapshotResolution;
                cameraObject.SnapshotFile.JPGQuality = Settings.compressionQuality;
                cameraObject.SnapshotFile.FilenamePadding = Settings.filenamePadding;

				// Apply flash setting
				if (cameraObject.Features.Flash.Available)
				{
					// Trace: flash -1 with auto support turns Auto on. Flash -1 without auto
					// support fails the 0 test and falls to the last branch, which sets the
					// maximum. Flash 0 sets the minimum, and 1 or 5 also set the maximum. Auto is
					// cleared after each manual value is set.
					if (Settings.flash == -1 && cameraObject.Features.Flash.SupportsAutoMode)
						cameraObject.Features.Flash.Auto = true;
					else if(Settings.flash == 0)
					{
                        cameraObject.Features.Flash.CurrentValue = cameraObject.Features.Flash.MinValue;
						cameraObject.Features.Flash.Auto = false;
					}
					else
					{
						cameraObject.Features.Flash.CurrentValue = cameraObject.Features.Flash.MaxValue;
						cameraObject.Features.Flash.Auto = false;
					}
				}

				// Apply white balance setting
				if (cameraObject.Features.WhiteBalance.Available)
				{
					// With whiteBalance 0 or -1 and auto support, Auto is enabled and the field is
					// left alone. Without auto support, the field itself becomes 4500, so a later
					// GetValues reports 4500 instead of the automatic code.
					if (Settings.whiteBalance <= 0 && cameraObject.Features.WhiteBalance.SupportsAutoMode)
						cameraObject.Features.WhiteBalance.Auto = true;
                    else
                    {
                        // if default in reg, set some default wb
                        if (Settings.whiteBalance <= 0)
                            Settings.whiteBalance = 4500;

						cameraObject.Features.WhiteBalance.CurrentValue = Settings.whiteBalance;
                    }
				}

			}
			catch(Exception ex)
			{
				DebugLog.Write(DebugLog.LOGLEVEL.ERROR, ex.ToString());
			}
		}

		/// <summary>
		/// Copies the settings of the Camera object into the registry settings
		/// </summary>
		/// <param name="cameraObject">Camera object</param>
		public static void CopySettings(Intermec.Multimedia.Camera cameraObject)
		{
			// This reverses GetAndApplySettings, except that directory and filename are taken as
			// the camera holds them, so an underscore produced when applying is kept.
			Settings.viewFinderMode = cameraObject.PictureBoxUpdate;

            Settings.captionLocation = cameraObject.ImprintCaptionPos;
            Settings.caption = cameraObject.ImprintCaptionString;
            Settings.compassLocation = cameraObject.ImprintCompassPos;
            Settings.timeStampLocation = cameraObject.ImprintDateTimePos;

			Settings.directory = cameraObject.SnapshotFile.Directory;
			Settings.filename = cameraObject.SnapshotFile.Filename;
			Settings.imageType = cameraObject.SnapshotFile.ImageFormatType;

			Settings.motionDetectionEnabled = cameraObject.MotionDetection.Enabled;

			Settings.snapshotResolution = cameraObject.SnapshotFile.ImageResolution;
			Settings.compressionQuality = cameraObject.SnapshotFile.JPGQuality;
			Settings.filenamePadding = cameraObject.SnapshotFile.FilenamePadding;

			// When flash is unavailable the field keeps its previous code. Otherwise auto maps to
			// -1, a value equal to MinValue maps to 0, and anything else maps to 1, which
			// GetAndApplySettings turns back into MaxValue.
			if (cameraObject.Features.Flash.Available)
			{	
				if (cameraObject.Features.Flash.SupportsAutoMode && cameraObject.Features.Flash.Auto)
            		Settings.flash = -1;
				else if (cameraObject.Features.Flash.CurrentValue == cameraObject.Features.Flash.MinValue)
					Settings.flash = 0;
				else
					Settings.flash = 1;
			}

			// Auto maps to -1, which GetAndApplySettings reads as automatic because it is at or
			// below 0. A manual value is stored as the camera reports it, and an unavailable
			// feature leaves the field as it was.
			if (cameraObject.Features.WhiteBalance.Available)
			{	
				if (cameraObject.Features.WhiteBalance.SupportsAutoMode && cameraObject.Features.WhiteBalance.Auto)
					Settings.whiteBalance = -1;
				else
					Settings.whiteBalance = cameraObject.Features.WhiteBalance.CurrentValue;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Get entire list of settings
		/// </summary>
		/// <returns>All settings</returns>
		public override Dictionary<string, object> GetValues()
		{
			// Enum values go in as enum objects, not strings. Each key is added once, so Add never
			// meets a duplicate here.
			Dictionary<string, object> values = new Dictionary<string, object>();

			values.Add(Settings.mappingViewFinderResolution, Settings.viewFinderResolution);
			values.Add(Settings.mappingViewFinderMode, Settings.viewFinderMode);
			values.Add(Settings.mappingCaptionLocation, Settings.captionLocation);
			values.Add(Settings.mappingCaption, Settings.caption);
			values.Add(Settings.mappingCompassLocation, Settings.compassLocation);
			values.Add(Settings.mappingTimeStampLocation, Settings.timeStampLocation);
			values.Add(Settings.mappingDirectory, Settings.directory);
			values.Add(Settings.mappingFileName, Settings.filename);
			values.Add(Settings.mappingImageType, Settings.imageType);
			values.Add(Settings.mappingMotionDetectionEnabled, Settings.motionDetectionEnabled);
			values.Add(Settings.mappingSnapshotResolution, Settings.snapshotResolution);
			values.Add(Settings.mappingCompressionQuality, Settings.compressionQuality);
			values.Add(Settings.mappingFilenamePadding, Settings.filenamePadding);
			values.Add(Settings.mappingFlash, Settings.flash);
			values.Add(Settings.mappingWhiteBalance, Settings.whiteBalance);
			
			return values;
		}

		/// <summary>
		/// Set a list of values
		/// </summary>
		/// <param name="values">Settings to set</param>
		public override void SetValues(Dictionary<string, object> values)
		{
			// Keys that match no mapping are ignored, and mappings absent from the dictionary
			// leave their fields unchanged.
			foreach (string key in values.Keys)
			{
				switch (key)
				{
					// White balance and flash pass 1 as TryParseInt's second argument, where the
					// other numeric and enum cases pass the field's current value. A flash of 1
					// means maximum, and a white balance of 1 is a manual value.
					case mappingWhiteBalance:
						Settings.whiteBalance = TryParseInt(values[key], 1);
						break;
					case mappingFlash:
						Settings.flash = TryParseInt(values[key], 1);
						break;
					case mappingViewFinderResolution:
						Settings.viewFinderResolution = (ViewFinderResolution) TryParseEnum(values[key], typeof(ViewFinderResolution), Settings.viewFinderResolution);
						break;

					case mappingViewFinderMode:
						Settings.viewFinderMode = (PictureBoxUpdateType) TryParseEnum(values[key], typeof(PictureBoxUpdateType), Settings.viewFinderMode);
						break;

					case mappingCaptionLocation:
						Settings.captionLocation = (ImprintCaptionPosType)TryParseEnum(values[key], typeof(ImprintCaptionPosType), Settings.captionLocation);
						break;

					// Caption, directory and file name are cast rather than parsed, so their
					// stored values must already be strings; a null value passes the cast and is
					// stored as null.
					case mappingCaption:
						Settings.caption = (string) values[key];
						break;

					case mappingCompassLocation:
						Settings.compassLocation = (ImprintCompassPosType)TryParseEnum(values[key], typeof(ImprintCompassPosType), Settings.compassLocation);
						break;

					case mappingTimeStampLocation:
						Settings.timeStampLocation = (ImprintDateTimePosType)TryParseEnum(values[key], typeof(ImprintDateTimePosType), Settings.timeStampLocation);
						break;

					case mappingDirectory:
						Settings.directory = (string)values[key];
						break;

					case mappingFileName:
						Settings.filename = (string)values[key];
						break;

					case mappingImageType:
						Settings.imageType = (ImageType)TryParseEnum(values[key], typeof(ImageType), Settings.imageType);
						break;

					case mappingMotionDetectionEnabled:
						Settings.motionDetectionEnabled = TryParseBool(values[key], Settings.motionDetectionEnabled);
						break;

					case mappingSnapshotResolution:
						Settings.snapshotResolution = (ImageResolutionType)TryParseEnum(values[key], typeof(ImageResolutionType), Settings.snapshotResolution);
						break;

					case mappingCompressionQuality:
						Settings.compressionQuality = TryParseInt(values[key], Settings.compressionQuality);
						break;

					case mappingFilenamePadding:
						Settings.filenamePadding = (FilenamePaddingType)TryParseEnum(values[key], typeof(FilenamePaddingType), Settings.filenamePadding);
						break;
				}
			}
		}

		#endregion
	}
}
