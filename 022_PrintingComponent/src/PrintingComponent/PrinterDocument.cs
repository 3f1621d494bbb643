/*
 * Splits a print file path shaped like language_width_name.prn into its directory, language, print
 * width and name, and rebuilds the same path from those parts. The constructor does all parsing
 * once; the read-only properties expose the parts, and FileName reassembles them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace PrintingComponent
{
  public class PrinterDocument
  {
    //fields
    private string directory = string.Empty;
    private string printWidth = string.Empty;
    private string language = string.Empty;
    private string name = string.Empty;

    public PrinterDocument(string fileName)
    {
      try
      {
        string tempString = string.Empty;
        int pos = 0;

        tempString = fileName;

        if (tempString.IndexOf(Path.DirectorySeparatorChar) >= 0)
        {
          directory = new FileInfo(tempString).DirectoryName;
          if (directory.Length != 0)
          {
            // A trailing backslash is added so that removing directory.Length characters also
            // strips the separator.
            if (!directory.EndsWith(@"\"))
            {
              directory += @"\";
            }
            tempString = tempString.Remove(0, directory.Length);
          }
        }

        // With no underscore, pos is -1 and Substring throws, which the catch turns into "Invalid
        // file name"; "EN_80_Receipt.prn" gives language "EN".
        pos = tempString.IndexOf("_");
        language = tempString.Substring(0, pos);
        tempString = tempString.Substring(pos + 1);

        pos = tempString.IndexOf("_");
        printWidth = tempString.Substring(0, pos);

        // A non-numeric width such as "EN_wide_x.prn" makes int.Parse throw.
        int intLength = int.Parse(printWidth);
        tempString = tempString.Substring(pos + 1);

        name = tempString.Replace(".prn", "");

      }
      catch
      {
        printWidth = string.Empty;
        language = string.Empty;
        name = string.Empty;

        throw new Exception("Invalid file name");
      }
    }//PrinterDocument constructor

    public string PrintWidth
    {
      get { return printWidth; }
    }//PrintWidth property

    public string Language
    {
      get { return language; }
    }//Language property

    public string Name
    {
      get { return name; }
    }//Name property

    public string FileName
    {
      get
      {
        // If any part is empty, FileName returns an empty string.
        if (printWidth == string.Empty || language == string.Empty ||Name == string.Empty)
        {
          return string.Empty;
        }

        return directory + language + "_" + printWidth + "_" + Name + ".prn";
      }//get
    }//FileName property

  }//class
}//namespace
