using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

namespace XmlFixUp
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
        private System.ComponentModel.Container components = null;
        public static string fullpath;
        public static string SSPath;
        public static string ReplacePath;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(176, 93);
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "XmlFixup";
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
		static void Main(string[] args)
		{
			bool SetUninstallSoftware = false;	
			bool FilesFixed = false;
			bool Quiet = false;
			string bundleType = "";
			string bundleName = "";

			SSPath = SmartSystemsInstalled();
			ReplacePath = "";

			// Get full path to this exe
			fullpath = Path.GetDirectoryName( 
				System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase );		
		
			// Get rid of any file:\\ (or Mono's file:) info
			fullpath = fullpath.Replace("file:\\","").Replace("file:","");

			// Strip off \ if any trailing
			fullpath = fullpath.TrimEnd(new char[]{'\\'});

			// Parse the arguments
			foreach (string arg in args) 
			{	
				// Handle alternate location specified
				if (arg.StartsWith("-l:") || arg.StartsWith("\\l:") || arg.StartsWith("/l:") ||
				    arg.StartsWith("-L:") || arg.StartsWith("\\L:") || arg.StartsWith("/L:")) 
				{
					// Get the new path
					string userPath = arg.Remove(0,3);
					userPath = userPath.TrimStart(new char[]{' '});
					// -d reads fullpath at the moment it is parsed, so -l has to come before -d on
					// the command line to take effect there.
					fullpath = userPath;

					// Fix XML files if we have the path
					if (fullpath.Length > 0 && SSPath.Length > 0)
					{ 
						// Strip off \ if any trailing
						fullpath = fullpath.TrimEnd(new char[]{'\\'});

						FixXml("SS_Info.xml");
						FilesFixed = true;
					}
				}

				// Handle dir replacement
				if (arg.StartsWith("-d") || arg.StartsWith("\\d") || arg.StartsWith("/d") ||
					arg.StartsWith("-D") || arg.StartsWith("\\D") || arg.StartsWith("/D"))
				{
					// Get the new path
					string userPath = arg.Remove(0,3);
					// Remove(0,3) drops the third character whatever it is, so the path must
					// follow a one-character separator such as ':'.
					userPath = userPath.TrimStart(new char[]{' '});
					ReplacePath = userPath;

					// Fix XML files if we have the path
					if (ReplacePath.Length > 0 && SSPath.Length > 0)
					{
						// The trailing backslash pairs with the one SSPath always ends with. For
						// example, with -d:C:\Old, the text C:\Old\Server\x.exe becomes SSPath +
						// Server\x.exe.
						ReplacePath= ReplacePath +"\\";

						// Get list of files to fix up
						string[] files=Directory.GetFiles(fullpath);
						foreach (string file in files)
						{       
							// This is a substring test, so names such as a.exe.config are skipped
							// too.
							if (!Path.GetFileName(file).Contains(".exe")
								&& !Path.GetFileName(file).Contains(".dll")
								&& !Path.GetFileName(file).Contains(".pdb"))
								FixXml(Path.GetFileName(file));
						}
						FilesFixed = true;
					}	
				}

				// Handle automatic (since this file is in the same directory as files we want to fixup
				if (arg.StartsWith("-a") || arg.StartsWith("\\a") || arg.StartsWith("/a") ||
				    arg.StartsWith("-A") || arg.StartsWith("\\A") || arg.StartsWith("/A"))
				{
					FixXml("SS_Info.xml");
					FilesFixed = true;
				}

				// Handle info
				if (arg.StartsWith("-h") || arg.StartsWith("\\h") || arg.StartsWith("/h") ||
				    arg.StartsWith("-H") || arg.StartsWith("\\H") || arg.StartsWith("/H") ||
				    arg.StartsWith("-?") || arg.StartsWith("\\?") || arg.StartsWith("/?"))
				{
					MessageBox.Show("Usage:\r\n"+
						"\t-a:Automatic\tWill fixup the xml in the same directory that xmlfixup is running from\r\n"+
						"\t-h\t\tDisplays this help message\r\n"+
						"\t-l:FullPath\tSpecifies the full path where the XML can be found that needs to be fixedup\r\n"+
						"\t-q\t\tQuiet mode - no prompts\r\n"+
						"\t-u:Type,Name\tSet registry entries so this bundle can be uninstalled\r\n"+
						"\t-d:Directory\tAllows user specified directory to replace (implies -a)\r\n"+		
						"\t-v\t\tDisplays the version of this file",
						"Help");
					// Exit does not leave Main, so the remaining arguments are still processed.
					Application.Exit();
				}

				// Handle quiet mode
				if (arg.StartsWith("-q") || arg.StartsWith("\\q") || arg.StartsWith("/q") ||
				    arg.StartsWith("-Q") || arg.StartsWith("\\Q") || arg.StartsWith("/Q"))
				{
					Quiet=true;
				}

				// Handle software
				if (arg.StartsWith("-u") || arg.StartsWith("\\u") || arg.StartsWith("/u") ||
					arg.StartsWith("-U") || arg.StartsWith("\\U") || arg.StartsWith("/U"))
				{

					// Get the Type and Name
					int i=arg.IndexOf("\\");
					if (i>=1)
					{
						// Type is the text between the three-character prefix and the first
						// backslash, and name is everything after it. For example, -u:software\Foo
						// gives "software" and "Foo".
						bundleType=arg.Substring(3,i-3);
						bundleName=arg.Substring(i+1);
						SetUninstallSoftware=true;
					}
				}
				
				// Handle version
				if (arg.StartsWith("-v") || arg.StartsWith("\\v") || arg.StartsWith("/v") ||
				    arg.StartsWith("-V") || arg.StartsWith("\\V") || arg.StartsWith("/V"))
				{
					string title=System.Reflection.Assembly.GetExecutingAssembly().ToString();
					// This keeps the assembly's simple name, the text before the first comma of
					// its full name.
					title=title.Substring(0,title.IndexOf(","));
					MessageBox.Show(title+" Version "+System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(),
					                "Application Version");
				}
			}

			// Set uninstall
			if (SetUninstallSoftware)
				SetUninstallRegEntries(bundleType,bundleName); 

			// Copy launch app into the server folder
			CopyLaunchApp();

			// Do any needed installation registry tweaks for software or tool files
			if (FilesFixed)
			{
				RegTweak();
				if (!Quiet)
					MessageBox.Show("Files installed to "+fullpath,"File Installation Complete");	
			}
		
			Application.Exit();	
		}	

		public static void CopyLaunchApp()
		{
			string sourcefile = fullpath + "\\SS_LaunchAssocApp.exe";
			string targetfile = SSPath + "Server\\SS_LaunchAssocApp.exe";

			try {
				// An existing target is left as it is, and copy errors are ignored. The source is
				// deleted in every case.
				System.IO.File.Copy(sourcefile, targetfile, false);
			}
			catch (Exception)
			{}
			System.IO.File.Delete(sourcefile);
		}

		public static void FixXml(string xmlFile)
		{
			string file=fullpath+"\\"+xmlFile;
			string temp=file+"1~1";
			
			if (!File.Exists(file))
				return;
			
			// File.Delete fails on read-only files, so attributes are reset first. This clears a
			// temp file left by an earlier run.
			if (File.Exists(temp))
			{
				// Handle Hidden read-only files as well
				File.SetAttributes(temp,FileAttributes.Normal);
				File.Delete(temp);
			}

			// Copy with read-only attributes
			File.Copy(file,temp,true);

			// Delete the main file so we can replace it
			if (File.Exists(file))
			{
				// Handle Hidden read-only files as well
				File.SetAttributes(file,FileAttributes.Normal);
				File.Delete(file);
			}

			// Copy during fixup
			StreamReader reader=new StreamReader(temp);
			StreamWriter writer=new StreamWriter(file);
			string line;

			// Set what to replace with
			string repPath="%SSDIR%";
			// %SSDIR% is the placeholder replaced by default; -d swaps in the user's directory
			// text instead.
			if (ReplacePath.Length>0)
				repPath=ReplacePath;

			// Lines are rewritten with Environment.NewLine endings, and the last line always gains
			// a line break.
			while((line=reader.ReadLine())!=null)
				writer.WriteLine(Replace(line,repPath,SSPath,true));

			writer.Close();
			reader.Close();

			// Handle Hidden read-only files as well
			if (File.Exists(temp))
			{
          		File.SetAttributes(temp,FileAttributes.Normal);
				File.Delete(temp);
			}
			
        }

		//  Hack to get around NET not supporting string.Replace(string,string,bool)
		private static string Replace(string expr, string find, string repl, bool bIgnoreCase) 
		{
			int len = expr.Length;
			int substrlen = find.Length;
			// Empty input, an empty find, or a find longer than the line returns the line
			// unchanged.
			if (len == 0 || substrlen == 0 || substrlen > len) 
				return expr;
		
			if (false==bIgnoreCase) 
				return expr.Replace(find,repl);
		
			System.Text.StringBuilder sb = new System.Text.StringBuilder(len);
			int pos;

			for (pos=0; pos+substrlen<=len;) 
			{
				// The match ignores case, and matches never overlap. After a hit the scan skips
				// past the whole match.
				if (0 == string.Compare(expr,pos,find,0,substrlen,bIgnoreCase)) 
				{
					sb.Append(repl);
					pos+=substrlen;
				}
				else
					sb.Append(expr,pos++,1);
			}
		
			// This appends the tail that is shorter than find and so could not match.
			sb.Append(expr,pos,len-pos);
			return sb.ToString();
		}

		// Return SmartSystems path
		public static string SmartSystemsInstalled()
		{
				RegistryKey RK = Registry.LocalMachine;
				string SSPath="";
				
				try 
				{
					RegistryKey OurKey = RK.OpenSubKey(@"Software\Intermec\SmartSystem");
					if (OurKey != null)
					{
						SSPath=(string) OurKey.GetValue("SmartSystemPath");
						// The path is kept ending in a backslash so that callers can append
						// Server\ and SS_Lib\ directly.
						if (SSPath != null && !SSPath.EndsWith("\\"))
							SSPath = SSPath + "\\";
						OurKey.Close();
					}
				}
				catch (Exception er) 
				{
					MessageBox.Show(er.Message,"Error accessing the registry");
				}	

				// The default applies when the key or value is missing or empty, so SSPath is
				// never empty afterwards.
				if (SSPath==null || SSPath.Length==0)
					SSPath="C:\\Program Files\\Intermec\\SmartSystem\\";
			
				return SSPath;
		}
	
		//  Do registry tweaks
		public static void RegTweak()
		{
			// Check ss_lib\\Software
			int iSoftLoc=fullpath.ToLower().IndexOf("ss_lib\\software");
			int iToolLoc=fullpath.ToLower().IndexOf("ss_lib\\tools");

			// Software is checked before tools, and a match at index 0 is not counted.
			if (iSoftLoc>0)
			{
				Intermec.Install.RegUpdateSSNewSoftwareFiles();
			} 
			else if (iToolLoc>0)
			{
				Intermec.Install.RegUpdateSSNewToolFiles();
			}
		}

		//
		//  Add uninstall registry entries
		//
		public static void SetUninstallRegEntries(string type, string name){
		
			// Setup class
			Intermec.Install installObj=new Intermec.Install();

			// Build uninstall string
			string uninstallString=SSPath+"SS_Lib\\bndlUnInst.exe -u";

			// Any other type adds no letter after -u.
			if (string.Compare(type,"software",true)==0)	
				uninstallString=uninstallString+"s:";
			else if (string.Compare(type,"tool",true)==0)
				uninstallString=uninstallString+"t:";
	
			uninstallString=uninstallString+name;
			
			// Add registry entries
			Intermec.Install.UninstallRegSettings  uData = default(Intermec.Install.UninstallRegSettings);
			uData.displayName=Intermec.Install.GetBundleRegEntry(type,name);
			uData.uninstallString=uninstallString;
			uData.helpLink="http://www.intermec.com";
			uData.urlAboutInfo="http://www.intermec.com";
			uData.installLocation=installObj.GetExecutingPath();

			// Set the uninstall in registry
			installObj.AddUninstallRegEntries(Intermec.Install.GetBundleRegEntry(type,name),uData);
		}
    }
}
