// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary) that 028's
// Intermec.Install.CreateShortCut uses: the shell creates a shortcut, the caller sets its
// properties and Save writes the shortcut file, one "Name=Value" a line.
namespace IWshRuntimeLibrary
{
    using System.IO;

    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string pathLink;

        public WshShortcut(string pathLink)
        {
            this.pathLink = pathLink;
        }

        public string TargetPath { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(pathLink, new string[] {
                "TargetPath=" + TargetPath, "WindowStyle=" + WindowStyle, "Description=" + Description,
                "WorkingDirectory=" + WorkingDirectory, "IconLocation=" + IconLocation });
        }
    }
}
