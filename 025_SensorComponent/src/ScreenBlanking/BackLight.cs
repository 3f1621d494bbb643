using System;
using System.Runtime.InteropServices;
using Intermec.Components;

namespace SensorComponent.ScreenBlanking
{
    /// <summary>
    /// Switches the display on and off through the power state of the BKL1: backlight device.
    /// </summary>
    public class Backlight : IBlankScreen, IDisposable
    {
        /// <summary>
        /// Passed as dwDeviceFlags to mark pvDevice as a device name.
        /// </summary>
        private const int POWER_NAME = 0x00000001;
        private const string pvDevice = "BKL1:";

        public enum BacklightState
        {
            /// <summary>
            /// The values match CEDEVICE_POWER_STATE D0..D4 and D_Unspecified (-1), so the enum can
            /// be marshalled directly.
            /// </summary>
            Unspecified = -1, Full = 0, Low = 1, Standby = 2, Sleep = 3, Off = 4
        }

        [DllImport("coredll")]
        static extern int SetDevicePower(string pvDevice,
                    int dwDeviceFlags, BacklightState DeviceState);

        /// <summary>
        /// Get the backlight power state
        /// </summary>
        /// <param name="PowerState"> holds the power off state, see the values below </param>
        ///<remarks>
        /// Define the device power management state (device-specific): 
        /// typedef enum CEDEVICEPOWERSTATE     {     
        /// D0        = (0),          //  Full On         : Full power, full functionality     
        /// D1        = (1),          //  Low Power On    : Fully functional at low power/performance     
        /// D2        = (2),          //  Standby         : Partially powered with automatic wake     
        /// D3        = (3),          //  Sleep           : Partially powered with device initiated wake     
        /// D4        = (4),          //  Off             : Unpowered     
        /// D_Unspecified = (-1)      //  same as D0     
        /// } CEDEVICE_POWER_STATE, *PCEDEVICE_POWER_STATE; 
        /// </remarks>
        [DllImport("CoreDLL")]
        static extern int GetDevicePower(string device,
            int dwDeviceFlags, out BacklightState PowerState);

        public static void SetState(BacklightState state)
        {
            // The return value is ignored, so failures are silent.
            SetDevicePower(pvDevice, POWER_NAME, state);
        }

        public static BacklightState GetState()
        {
            BacklightState backlightState;
            // If the call fails, the returned state has not been set by the device.
            GetDevicePower(pvDevice, POWER_NAME, out backlightState);
            return backlightState;
        }

        public bool ShowDisplay
        {
            get
            {
                BacklightState state = GetState();
                // Unspecified is counted as not showing, along with Off.
                return !(BacklightState.Off == state || BacklightState.Unspecified == state);
            }
            set
            {
                if (value)
                {
                    SetState(BacklightState.Full);
                }
                else
                {
                    SetState(BacklightState.Off);
                }
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            // Full power is set first so the screen is lit, then Unspecified is set, as the
            // sequence shown here does.
            SetState(BacklightState.Full);
            SetState(BacklightState.Unspecified);
        }

        #endregion
    }
}
