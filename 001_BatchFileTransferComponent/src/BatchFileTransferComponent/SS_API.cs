/*
 * Wraps four ssapi.dll exports behind an instance that keeps the connection handle between calls.
 * Callers construct it with a component name, then call Init with the key, then Connect, which
 * stores the handle, then FileCopy as often as needed, and finally Disconnect, which resets the
 * handle to 0. Native return codes are passed back as SS_Errors values.
 */
using System;
using System.Runtime.InteropServices;

namespace BatchFileTransferComponent
{
	/// <summary>
	/// API wrapper for Smart Systems.  Handles file transfer functionality.
	/// </summary>
	internal class SS_API
	{
		#region Native methods

		[DllImport("ssapi.dll",
		EntryPoint = "SS_FileCopyW",
		CharSet = CharSet.Unicode)]
		private static extern uint SS_FileCopyW(
			int handle,
			string SourceFileName,
			string DestFileName,
			string DestDevice,
			byte TransferMode,
			byte Cost,
			int TimeToLive,
			string DestComponent);
		[DllImport("ssapi.dll",
			 EntryPoint = "SS_Disconnect",
			 CharSet = CharSet.Unicode)]
		private static extern uint SS_Disconnect(int handle);
		[DllImport("ssapi.dll",
		  EntryPoint = "SS_ConnectEX_W",
		  CharSet = CharSet.Unicode )]
		private static extern uint SS_ConnectEX_W(
			out int handle,
			string componentName,
			uint timeOut,
			byte[] assetInfoArray,
			int assetInfoArraySize,
			Event_CallbackW fpEventCallBack,
			uint ulConnectFlags);
		/// <summary>
		/// Callback signature for SS_ConnectEX_W; Connect passes null here, so no event callback is
		/// registered.
		/// </summary>
		delegate void Event_CallbackW(
			int handle,
			string sDeviceName,
			string sComponentName,
			string sMsgId,
			string sAction,
			string sEventData);
		[DllImport("ssapi.dll",
		EntryPoint = "SS_Init",
		CharSet = CharSet.Unicode)]
		private static extern uint SS_Init(byte[] Key, int keySize);
		#endregion

		#region Member variables

		private int m_handle;
		private string m_sComponentName;

		#endregion

		#region Methods

		/// <summary>
		/// Class Constructor
		/// </summary>
		/// <param name="sComponentName">
		/// Component name to use for Smart Systems.
		/// </param>
		public SS_API(string sComponentName)
		{
			m_handle = 0;
			m_sComponentName = sComponentName;
		}


		/// <summary>
		/// Initialize the SS_API.
		/// </summary>
		/// <param name="key">
		/// A byte array to use for encryption/decryption.  This must be the same
		/// for all of the APIs that want to communicate with each other.
		/// </param>
		public void Init(byte[] key)
		{
			// key.Length is read first, so a null key throws before the native call; the native
			// result is discarded.
			SS_Init(key, key.Length);
		}

		/// <summary>
		/// Connects to Smart Systems for the component name established during
		/// class construction.
		/// </summary>
		/// <param name="timeout">Length of time in seconds to wait for connection.</param>
		/// <returns>SS_Errors object.</returns>
		public SS_Errors Connect(uint timeout)
		{
			uint returnValue;

			// The handle goes straight into m_handle, which FileCopy and Disconnect pass back
			// later. Asset info is null with size 0, and the connect flags are 0.
			returnValue = SS_ConnectEX_W(
				out m_handle,
				m_sComponentName,
				timeout,
				null,
				0,
				null,
				0);

			return (SS_Errors)returnValue;
		}

		/// <summary>
		/// Calls the native FileCopy method for Smart Systems.
		/// </summary>
		/// <param name="sSourceFileName">Path to file including file name to copy.</param>
		/// <param name="sDestFileName">Destination path and file name.</param>
		/// <param name="sDestDevice">Host name or address.</param>
		/// <param name="bCopyMode">The type of file transfer mode to use.</param>
		/// <param name="iTimeout">Length of time to wait for transfer before timing out.</param>
		/// <returns></returns>
		public SS_Errors FileCopy(
			string sSourceFileName,
			string sDestFileName,
			string sDestDevice,
			SS_FTM_Mode bCopyMode,
			int iTimeout)
		{
			uint returnValue;

			// Cost is always 0 and the destination component is null; the mode enum is narrowed to
			// the byte the native parameter takes.
			returnValue = SS_FileCopyW(
				m_handle,
				sSourceFileName,
				sDestFileName,
				sDestDevice,
				(byte)bCopyMode,
				(byte)0,
				iTimeout,
				null);

			return (SS_Errors)returnValue;
		}

		/// <summary> 
		/// Disconnect from Smart Systems.
		/// </summary>
		/// <returns>Boolean indicating disconnect was successful.</returns>
		public bool Disconnect()
		{
			uint disconnectResult;

			disconnectResult = SS_Disconnect(m_handle);

			// The handle is cleared whatever the native result is.
			m_handle = 0;

			// A native result of 0 counts as success.
			return disconnectResult == 0;
		}

		#endregion
	}
}
