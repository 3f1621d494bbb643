/*
 * Replays a recorded location track from a text file onto an ILocationView on a background thread.
 * Start launches the thread once, and only when a view is set and the file exists. Read loads the
 * whole file first. It then walks the lines, sleeping for the delay in each line's first field
 * before passing that line's latitude, longitude, altitude and provider type to
 * view.DisplayLocation. Bad lines and bad delays are skipped without any report.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace LocationServicesComponent
{
	public class LocationFileReader
	{
        private Thread readerThread; 
        private string filePath;
        private ILocationView view;

        public LocationFileReader(string file,ILocationView view)
        {
            this.filePath = file;
            this.view = view;
        }

        /// <summary>
        /// Once readerThread is set, later calls do nothing, even after the replay has finished.
        /// </summary>
        public void Start()
        {
            if (view != null
                && System.IO.File.Exists(filePath)
                && readerThread == null)
            {
                readerThread = new System.Threading.Thread(Read);
                // As a background thread it does not keep the process alive once the foreground
                // threads end.
                readerThread.IsBackground = true;
                readerThread.Start();
            }
        }

        void Read()
        {
            try
            {
                StreamReader sr = null;
                List<string> fileContents = new List<string>();
                try
                {
                    // If reading fails partway, the catch below swallows the error and the lines
                    // read so far are still replayed.
                    sr = new StreamReader(filePath);

                    while(!sr.EndOfStream)
                    {
                        fileContents.Add(sr.ReadLine());
                        // Lines beginning with // are comments and are dropped right after being
                        // read.
                        if (fileContents[fileContents.Count - 1].StartsWith("//"))
                        {
                            fileContents.RemoveAt(fileContents.Count - 1);
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                        sr.Dispose();
                        sr = null;
                    }
                }
                double Latitude=0.0;
                double Longitude=0.0;
                float? Altitude = (float?)0.0;
                Intermec.LocationService.Consumer.LocationData.ProviderTypeValues? ProvType=null;
                string[] sections = null;
                if (fileContents.Count > 0)
                {
                    // Field 0 of each line is the delay in seconds before that line is shown. The
                    // first line's delay is slept here, and each later delay at the end of the
                    // previous iteration. For example, lines starting with 2 and 0.5 give a 2000
                    // ms wait, the first point, a 500 ms wait, then the second point.
                    Wait(fileContents[0].Trim());

                }
                for (int i = 0; i < fileContents.Count; i++)
                {
                    try
                    {
                        sections = fileContents[i].Split(',');
                        Latitude = double.Parse(sections[1].Trim());
                        Longitude = double.Parse(sections[2].Trim());
                        try
                        {
                            Altitude = (float?)float.Parse(sections[3].Trim());
                        }
                        catch
                        {
                            Altitude = null;
                        }
                        try
                        {
                            // With fewer than five fields ProvType is not reset, so the previous
                            // line's provider type is passed again.
                            if (sections.Length >= 5)
                            {
                                ProvType = (Intermec.LocationService.Consumer.LocationData.ProviderTypeValues)Enum.Parse(typeof(Intermec.LocationService.Consumer.LocationData.ProviderTypeValues), sections[4].Trim(), true);
                            }
                        }
                        catch
                        {
                            ProvType = null;
                        }
                        view.DisplayLocation(Latitude, Longitude, Altitude, ProvType);
                    }
                    catch 
                    {
                    }
                    if (i < fileContents.Count - 1)
                    {
                        Wait(fileContents[i + 1].Trim());
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Do nothing
            }
        }

        private void Wait(string text)
        {
            if (!(String.IsNullOrEmpty(text)))
            {
                try
                {
                    Thread.Sleep((int)((float.Parse(text.Split(',')[0])) * 1000.0));
                }
                catch
                {
                }
            }
        }
	}
}
