using System.Collections.Generic;

namespace ImageCaptureComponent
{
    /// <summary>
    /// The values are static, so every instance and component name shares one file name and
    /// directory. Instances exist only to drive the base Load and Save.
    /// </summary>
    public class Settings : Intermec.Components.Settings
    {
        // Identifiers used for saving and retrieving the values to/from an XML file.
        private const string mappingnameFilename = "File Name";
        /// <summary>
        /// These keys identify values already written to the XML file. Renaming them stops older
        /// files from mapping back.
        /// </summary>
        private const string mappingnameDirectory = "Directory";

        /// <summary>
        /// These defaults apply until loaded values replace them.
        /// </summary>
        private static string filename = "Image_";
        private static string directory = @"\My Documents\ImageCapture";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        public Settings(string name)
        {
            // Save the name of the component.
            base.ComponentName = name;
        }

        /// <summary>
        /// Filename to assign the image upon saving.
        /// </summary>
        public static string FileName
        {
            set
            {
                // Set the value.
                filename = value;
            }

            get
            {
                return filename;
            }
        }

        /// <summary>
        /// Directory to save the image.
        /// </summary>
        public static string Directory
        {
            set
            {
                // Set the value.
                directory = value;
            }

            get
            {
                return directory;
            }
        }

        /// <summary>
        /// Load the saved settings, as default values.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        public static void LoadSettings(string componentName)
        {
            // The instance carries only the component name. Loaded values go into the static
            // fields through SetValues, so the change is visible to all callers.
            Settings settings = new Settings(componentName);

            // Load the saved settings
            settings.Load();
        }

        /// <summary>
        /// Save the current settings.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        public static void SaveSettings(string componentName)
        {
            Settings settings = new Settings(componentName);

            // Save the current settings
            settings.Save();
        }

        /// <summary>
        /// Returns the current values to be saved.
        /// </summary>
        /// <returns>Values keyed by their identifiers.</returns>
        public override Dictionary<string, object> GetValues()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();

            // Add throws on a duplicate key, so the two identifiers must stay distinct.
            values.Add(mappingnameDirectory, directory);
            values.Add(mappingnameFilename, filename);

            return values;
        }

        /// <summary>
        /// Applies values that were loaded.
        /// </summary>
        /// <param name="values">Properties to set.</param>
        public override void SetValues(Dictionary<string, object> values)
        {
            // Loop through each of the values in the XML file.
            foreach (string key in values.Keys)
            {
                // Set the value, base on the name.
                switch (key)
                {
                    case mappingnameDirectory:
                        // The cast throws InvalidCastException if the stored value is not a
                        // string. A stored null becomes null. Keys not matched by a case are
                        // ignored.
                        directory = (string)values[key];
                        break;

                    case mappingnameFilename:
                        filename = (string)values[key];
                        break;
                }
            }
        }

    }
}
