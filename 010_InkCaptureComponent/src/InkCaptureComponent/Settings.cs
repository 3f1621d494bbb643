using System;
using System.Collections.Generic;
using Intermec.Components;
using System.Drawing.Imaging;

namespace InkCaptureComponent
{
   /// <summary>
   /// Settings for InkCapture
   /// </summary>
   public class Settings : Intermec.Components.Settings
   {
       /// <summary>
       /// All mapping names
       /// </summary>
       const string mappingnameDirectory = "Directory";
       const string mappingnameFilename = "File Name";
       const string mappingnameFormat = "Format";
       #region mapped values
       string directory = @"\My Documents\My Pictures";
       string filename = "Ink";
       ImageFormat format = ImageFormat.Jpeg;

       #endregion

       /// <summary>
       /// Constructor for InkCapture Settings
       /// </summary>
       /// <param name="componentName">Name of the class constructing it</param>
       public Settings(string componentName) 
       {
           // The directory is set at run time from the platform's My Pictures path, replacing the
           // field initializer.
           this.ComponentName = componentName;
           directory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
       }
       /// <summary>
       /// Gets and sets the default directory for save
       /// </summary>
       public string Directory
       {
           get { return directory; }
           set { directory = value; }
       }
       /// <summary>
       /// Gets and sets the filename
       /// </summary>
       public string Filename
       {
           get { return filename; }
           set { filename = value; }
       }
       /// <summary>
       /// Gets and sets the file type
       /// </summary>
       public ImageFormat Format
       {
           get { return format; }
           set { format = value; }
       }

       /// <summary>
       /// Gets the dictionary of mapped settings values
       /// </summary>
       /// <returns>Mapped settings</returns>
       public override Dictionary<string, object> GetValues()
       {
           Dictionary<string, object> values = new Dictionary<string, object>();
           values.Add(mappingnameDirectory, directory);
           values.Add(mappingnameFilename, filename);
           // The format is stored as its string form so the settings store holds text rather than
           // an ImageFormat object.
           values.Add(mappingnameFormat, (string)(ImageFormatToStringConversion)format);
           return values;
       }

       /// <summary>
       /// Sets Component Settings from dictionary of Mapped Settings
       /// </summary>
       /// <param name="values">Mapped settings</param>
       public override void SetValues(Dictionary<string, object> values)
       {
           // Unknown keys are ignored and missing keys keep their current values, so partial
           // dictionaries are accepted.
           foreach (string name in values.Keys)
           {
               switch (name)
               {
                   case mappingnameDirectory:
                       directory = (string)values[name];
                       break;
                   case mappingnameFilename:
                       filename = (string)values[name];
                       break;
                   case mappingnameFormat:
                       // ToString is used before conversion so any stored value type is turned
                       // back into an ImageFormat through its text form.
                       format = (ImageFormat)(ImageFormatToStringConversion)values[name].ToString();
                       break;
               }
           }
       }
   }
}
