/*
 * Starts the signature capture controller when the hardware supports it, and otherwise shows a
 * localized message. The controller is disposed on either path. SigCapSettings snapshots a capture
 * object's light goal and its four scenarios so they can be written back later.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Intermec.Components;
using Intermec.DataCollection;
using System.Runtime.CompilerServices;

namespace SignatureCaptureComponent
{
	public class SigCapSettings
	{
		List<ScenarioInfo> scenerios = new List<ScenarioInfo>();
		int lightGoal;
		public SigCapSettings(Intermec.DataCollection.SignatureCapture2 sigCap)
		{
			if (sigCap != null)
			{
				lightGoal = sigCap.LightGoal;
				CopyScenerio(sigCap.Scenario1);
				CopyScenerio(sigCap.Scenario2);
				CopyScenerio(sigCap.Scenario3);
				CopyScenerio(sigCap.Scenario4);
			}
		}
		/// <summary>
		/// Expects a snapshot built from a non-null object. Only then does the list hold four
		/// entries, in Scenario1 to Scenario4 order, which matches the indexes used below.
		/// </summary>
		public void Restore(Intermec.DataCollection.SignatureCapture2 sigCap)
		{
			sigCap.LightGoal = lightGoal;
			scenerios[0].Apply(sigCap.Scenario1);
			scenerios[1].Apply(sigCap.Scenario2);
			scenerios[2].Apply(sigCap.Scenario3);
			scenerios[3].Apply(sigCap.Scenario4);
		}
		void CopyScenerio(scenario s)
		{
			ScenarioInfo si = new ScenarioInfo();
			si.Copy(s);
			scenerios.Add(si);
		}
	}


	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		public static void Main()
		{
			SignatureCaptureController con = new SignatureCaptureController();
			if (con.Supported)
			{
				con.ShowExitConfirmation = true;
				con.Start(null);
			}
			else
			{
				MessageBox.Show(ObjectStore.GetString("Signature Capture", "SignatureCapture_MessageBox_HardwareNotSupported"));
			}
			con.Dispose();
			con = null;
		}
	}
}
