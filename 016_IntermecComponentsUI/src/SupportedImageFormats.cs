using System.Collections.Generic;
using System.IO;

namespace Intermec.Components.UI
{
	/// <summary>
	/// The image file formats the imaging library decodes, as upper-case extensions.
	/// </summary>
	public class SupportedImageFormats
	{
		public static readonly List<string> Formats = new List<string>(new string[] { ".BMP", ".GIF", ".JPG", ".JPEG", ".PNG" });

		/// <summary>
		/// True when the file name ends in one of the Formats, in any case.
		/// </summary>
		public static bool IsSupported(string path)
		{
			return Formats.Contains(Path.GetExtension(path).ToUpper());
		}
	}
}
