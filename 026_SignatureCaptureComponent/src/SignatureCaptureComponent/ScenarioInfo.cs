/*
 * Holds a field-by-field copy of one scenario's settings so they can be put back later. Copy reads
 * each listed property from a scenario. Apply writes the same set back to a scenario and then
 * calls that scenario's own Apply once every property has been assigned.
 */
using Intermec.DataCollection;

namespace SignatureCaptureComponent
{
	public class ScenarioInfo
	{
		int AreaHeight;
		int AreaWidth;
		scenario.AutomaticCorrectionType AutomaticCorrection;
		int BarcodeHeight;
		scenario.BarcodeIdentifierType BarcodeIdentifier;
		int BarcodeLength;
		string BarcodeMask;
		int BarcodeWidth;
		scenario.CaptionPositionType CaptionPosition;
		string CaptionString;
		scenario.EnableDisable ContrastEnhancement;
		scenario.DateTimePositionType DateTimePosition;
		string Filename;
		scenario.FileOutputFormatType FileOutputFormat;
		scenario.FilePaddingType FilePadding;
		byte Filtering;
		bool FlipPicture;
		scenario.FocusType FocusCheck;
		int HorizontalOffset;
		int ImageRatioCheck;
		bool MirrorPicture;
		scenario.ModeType Mode;
		scenario.OutputFormatMode OutputFormat;
		scenario.ProjectiveMappingResolutionType ProjectiveMappingResolution;
		byte QualitySetting;
		scenario.EnableDisable Sharpening;
		int VerticalOffset;

		/// <summary>
		/// The fields hold values, enums and immutable strings, so this snapshot stays the same
		/// when the source scenario is changed afterwards.
		/// </summary>
		public void Copy(scenario s)
		{
			AreaHeight = s.AreaHeight;
			AreaWidth = s.AreaWidth;
			AutomaticCorrection = s.AutomaticCorrection;
			BarcodeHeight = s.BarcodeHeight;
			BarcodeIdentifier = s.BarcodeIdentifier;
			BarcodeLength = s.BarcodeLength;
			BarcodeMask = s.BarcodeMask;
			BarcodeWidth = s.BarcodeWidth;
			CaptionPosition = s.CaptionPosition;
			CaptionString = s.CaptionString;
			ContrastEnhancement = s.ContrastEnhancement;
			DateTimePosition = s.DateTimePosition;
			Filename = s.Filename;
			FileOutputFormat = s.FileOutputFormat;
			FilePadding = s.FilePadding;
			Filtering = s.Filtering;
			FlipPicture = s.FlipPicture;
			FocusCheck = s.FocusCheck;
			HorizontalOffset = s.HorizontalOffset;
			ImageRatioCheck = s.ImageRatioCheck;
			MirrorPicture = s.MirrorPicture;
			Mode = s.Mode;
			OutputFormat = s.OutputFormat;
			ProjectiveMappingResolution = s.ProjectiveMappingResolution;
			QualitySetting = s.QualitySetting;
			Sharpening = s.Sharpening;
			VerticalOffset = s.VerticalOffset;
		}
		/// <summary>
		/// Restores every field captured by Copy onto the given scenario, which does not have to be
		/// the one copied from.
		/// </summary>
		public void Apply(scenario s)
		{
			s.AreaHeight = AreaHeight;
			s.AreaWidth = AreaWidth;
			s.AutomaticCorrection = AutomaticCorrection;
			s.BarcodeHeight = BarcodeHeight;
			s.BarcodeIdentifier = BarcodeIdentifier;
			s.BarcodeLength = BarcodeLength;
			s.BarcodeMask = BarcodeMask;
			s.BarcodeWidth = BarcodeWidth;
			s.CaptionPosition = CaptionPosition;
			// The caption is written only when it differs, and a stored null is written as an
			// empty string. For example, a stored null with a current "Sign here" gives the
			// scenario ""; if both are null, nothing is written.
			if (s.CaptionString != CaptionString)
			{
				if (CaptionString == null)
					s.CaptionString = string.Empty;
				else
					s.CaptionString = CaptionString;
			}


			s.ContrastEnhancement = ContrastEnhancement;
			s.DateTimePosition = DateTimePosition;	
			s.Filename = Filename;
			s.FileOutputFormat = FileOutputFormat;
			s.FilePadding = FilePadding;
			s.Filtering = Filtering;
			s.FlipPicture = FlipPicture;
			s.FocusCheck = FocusCheck;
			s.HorizontalOffset = HorizontalOffset;
			s.ImageRatioCheck = ImageRatioCheck;
			s.MirrorPicture = MirrorPicture;
			s.Mode = Mode;
			s.OutputFormat = OutputFormat;
			s.ProjectiveMappingResolution = ProjectiveMappingResolution;
			s.QualitySetting = QualitySetting;
			s.Sharpening = Sharpening;
			s.VerticalOffset = VerticalOffset;

			// Called once, after all of the assignments above.
			s.Apply();
		}
	}
}
