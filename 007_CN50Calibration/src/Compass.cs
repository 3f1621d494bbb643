/*
 * Wraps a compass sensor opened through SensorWrapper. The constructor opens the sensor handle and
 * starts a CalibrationProc thread. That thread calls ReadCompass on each pass, and also
 * ReadCalibrationStatus while CalibrationMode is set. Each reader returns true only when its value
 * differs from the last one kept in LastCompassData or LastCalState; on true, the thread raises
 * CompassEvent or CalibrationEvent on the UI thread through OwnerCtrl.Invoke and the fire
 * delegates. Setting AutoCalibrate switches the sensor's auto-calibration and turns calibration
 * polling on or off. Calibration data can be copied into a local-machine registry value and
 * applied back to the sensor later.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsMobile.SharedSource.Utilities;

namespace CN50Calibration
{
    public class Compass
    {
        /// <summary>
        /// Last reported sample; ReadCompass compares each new sample with it, so unchanged
        /// readings raise no event.
        /// </summary>
        private CompassData LastCompassData = new CompassData();
        internal Control OwnerCtrl;
        // we use the Control.Invoke to ensure the event is called on the UI thread, not the compass
        // internal events
        private CalibrationEventHandler AutoCalibrationEvent;
        internal delegate void fireCalibrationEvent(object sender, CalibrationArgs args);
        /// <summary>
        /// Bound in the constructor to fireAsyncCalibrationEvent; the reader thread hands it to
        /// Control.Invoke with an argument array matching its signature.
        /// </summary>
        internal fireCalibrationEvent MyCalibrationDelegateFire;
        private CompassEventHandler CompassDataEvent;
        internal delegate void fireCompassEvent(object sender, CompassArgs args);
        internal fireCompassEvent MyCompassDelegateFire;
        internal CalibrationProc MyReader;
        /// <summary>
        /// Read by the reader thread on each pass to decide whether to poll calibration status;
        /// only the AutoCalibrate setter assigns it, so LoadCalibration clears it too.
        /// </summary>
        internal bool CalibrationMode;
        /// <summary>
        /// Set through CompassApplicationCorrection; Camera makes ReadCompass rotate the heading by
        /// the display orientation.
        /// </summary>
        internal ApplicationCorrectionType AppCorrType;

        /// <summary>
        /// Runs on the UI thread through Invoke; the sender argument is ignored and this Compass is
        /// passed as sender instead.
        /// </summary>
        internal void fireAsyncCalibrationEvent(object sender, CalibrationArgs Args)
        {
            // fire the event
            if (AutoCalibrationEvent != null)
                AutoCalibrationEvent(this, Args);

        } // fireAsyncCalibrationEvent

        internal void fireAsyncCompassEvent(object sender, CompassArgs Args)
        {
            // fire the event
            if (CompassDataEvent != null)
                CompassDataEvent(this, Args);

        } // fireAsyncCompassEvent

        public event CalibrationEventHandler CalibrationEvent
        {
            // Synchronized locks this instance for each add and remove, so concurrent
            // subscriptions cannot lose a handler in the read-modify-write of the delegate field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                AutoCalibrationEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                AutoCalibrationEvent -= value;
            }
        } // CalibrationEvent

        public event CompassEventHandler CompassEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                CompassDataEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                CompassDataEvent -= value;
            }
        } // CompassEvent

        private IntPtr Handle = IntPtr.Zero;

        /// <summary>
        /// Raw 8-byte calibration status last seen; -1 makes the first status count as a change
        /// unless the sensor reports exactly that value.
        /// </summary>
        private long LastCalState = -1;

        public Compass(Control CallingForm)
        {
            OwnerCtrl = CallingForm;
            // Both fire delegates are created before the reader thread starts, because it may
            // invoke them on its first successful read.
            MyCalibrationDelegateFire = new fireCalibrationEvent(this.fireAsyncCalibrationEvent);
            MyCompassDelegateFire = new fireCompassEvent(this.fireAsyncCompassEvent);

            // The handle must be open before the thread starts, since the thread's first pass
            // already reads the sensor through it; on failure the constructor throws and no thread
            // is started.
            Handle = SensorWrapper.SensorOpen(SensorWrapper.Profiles.SENSOR_PROFILE_COMPASS);
            if (Handle == IntPtr.Zero)
            {
                throw new SystemException("Error opening Sensor");
            }
            MyReader = new CalibrationProc(this);
            MyReader.start();
        } // contructor

        ~Compass()
        {
            // A compass whose open failed has no handle to close
            if (Handle != IntPtr.Zero && SensorWrapper.SensorClose(Handle) == SensorWrapper.BOOL.FALSE)
                throw new SystemException("Error Closing Sensor");
        } // destructor

        /// <summary>
        /// Reads 8 bytes of extended calibration status and returns false, leaving the flags as the
        /// caller set them, when all 8 bytes match the last status. Otherwise it stores the new
        /// status, takes the flag bits from the second 4-byte word, and returns true. Example: a
        /// word of 0x0B sets xCal, yCal and BetterX.
        /// </summary>
        internal Boolean ReadCalibrationStatus(ref Boolean xCal, ref Boolean yCal, ref Boolean zCal,
            ref Boolean BetterX, ref Boolean BetterY, ref Boolean BetterZ)
        {
            byte[] buffer1 = new byte[8];
            Int32 iBytesRead = 0;
            SensorWrapper.BOOL wrapperResult = SensorWrapper.SensorGetParam(Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_CALIBRATION_STATUS_EX, buffer1, 8, ref iBytesRead);
            if (wrapperResult == SensorWrapper.BOOL.FALSE)
            {
                throw new SystemException("Unable to read calibration status");
            }
            Int32 status;
            long calibrationState = BitConverter.ToInt64(buffer1, 0);
            if (LastCalState == calibrationState)
                return false;

            LastCalState = calibrationState;
            Int32 dist = BitConverter.ToInt32(buffer1, 0);
            status = BitConverter.ToInt32(buffer1, 4);
            // bit x:0  y:1  z:2
            if ((status & 0x1) != 0) xCal = true;
            if ((status & 0x2) != 0) yCal = true;
            if ((status & 0x4) != 0) zCal = true;

            // bit x:3, y:4, z:5
            BetterX = Convert.ToBoolean(status & 0x8);
            BetterY = Convert.ToBoolean(status & 0x10);
            BetterZ = Convert.ToBoolean(status & 0x20);

            if (BetterX || BetterY || BetterZ)
            {
                // A sound plays whenever a changed status reports improvement on any axis.
                Sounds.Sound.PlayWavResource("Quietest.wav");
            }
            return true;
        } // ReadCalibrationStatus

        /// <summary>
        /// Queries the display driver without changing anything: CDS_TEST with only
        /// DM_DISPLAYORIENTATION in dmFields fills dmDisplayOrientation, which is cast straight to
        /// DisplayOrientation.
        /// </summary>
        private DisplayOrientation GetOsOrientaion()
        {
            SensorWrapper.DEVMODE modeSettings = new SensorWrapper.DEVMODE();
            modeSettings.dmSize =
                (short)Marshal.SizeOf(typeof(SensorWrapper.DEVMODE));
            modeSettings.dmFields = SensorWrapper.DM_DISPLAYORIENTATION; // read orientation flag

            if (SensorWrapper.ChangeDisplaySettingsEx(null, ref modeSettings,
              IntPtr.Zero, SensorWrapper.CDS_TEST, IntPtr.Zero) != SensorWrapper.DISP_CHANGE_SUCCESSFUL)
            {
                throw new Exception("Unable to read orientation");
            }
            return (DisplayOrientation)modeSettings.dmDisplayOrientation;
        } // GetOsOrientaion

        /// <summary>
        /// Reads one sample, turns pitch and roll into signed angles, optionally rotates the
        /// heading for camera use, and returns true only when the result differs from
        /// LastCompassData. Data is overwritten even when false is returned.
        /// </summary>
        internal Boolean ReadCompass(ref CompassData Data)
        {
            Int32 ParamSize = 0;
            SensorWrapper.BOOL wrapperResult;
            SensorWrapper.InternalCompassData icd =
                new SensorWrapper.InternalCompassData();

            wrapperResult = SensorWrapper.SensorRead(Handle, ref icd,
                Marshal.SizeOf(icd), ref ParamSize);
            if (wrapperResult == SensorWrapper.BOOL.FALSE)
            {
                throw new SystemException("Unable to read compass");
            }
            Data.direction = icd.direction;
            Data.intensity = icd.intensity;
            // Pitch from 0 to 179 stays as is and larger values become negative, then the sign is
            // flipped: 30 gives -30, while 350 gives -10 and then 10.
            if (icd.pitch >= 0 && icd.pitch <= 179)
                Data.pitch = icd.pitch;
            else
                Data.pitch = icd.pitch - 360;
                
            Data.pitch = Data.pitch * -1;

            // Roll is folded the same way, with the sign flipped in one step: 30 gives -30, and
            // 350 gives 360 - 350 = 10.
            if (icd.roll >= 0 && icd.roll <= 179)
                Data.roll = icd.roll * -1;
            else
                Data.roll = 360 - icd.roll;
            

            Data.yaw = icd.yaw;
            // Only Camera changes the heading; with None it passes through unchanged.
            switch (AppCorrType)
            {
                case ApplicationCorrectionType.Camera:
                    // Subtracts the screen rotation from the heading and wraps the result with %
                    // 360: direction 100 in DMDO_90 gives (100 + 270) % 360 = 10. DMDO_0 leaves
                    // the heading as read.
                    switch (GetOsOrientaion())
                    {
                        case DisplayOrientation.DMDO_90:
                            Data.direction = (Data.direction + 270) % 360;
                            break;
                        case DisplayOrientation.DMDO_180:
                            Data.direction = (Data.direction + 180) % 360;
                            break;
                        case DisplayOrientation.DMDO_270:
                            Data.direction = (Data.direction + 90) % 360;
                            break;
                    }
                    break;
            } // AppCorrType switch
            
            // Struct equality compares all five fields, so a change in any field counts as new
            // data.
            if (LastCompassData.Equals(Data) == true)
                return false;
            LastCompassData = Data;
            return true;
        } // ReadCompass

        /// <summary>
        /// Copies the sensor's 27-byte calibration data into a binary registry value, opening the
        /// key or creating it if absent; the key is flushed before closing so the value reaches
        /// storage.
        /// </summary>
        public void SaveCalibration()
        {
            Int32 iBytesRead = 0;
            int cbBuffer = 27;
            IntPtr hkCC = IntPtr.Zero;
            byte[] buffer = new byte[cbBuffer];
            SensorWrapper.BOOL wrapperResult = SensorWrapper.SensorGetParam(Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_CALIBRATION_DATA, buffer, cbBuffer, ref iBytesRead);

            if (wrapperResult == SensorWrapper.BOOL.FALSE)
                throw new SystemException("Unable to read calibration data");

            hkCC = Registry.OpenKey(Registry.GetRootKey(Registry.HKey.LOCAL_MACHINE),
                "Software\\Intermec\\Compass");
            if (hkCC == IntPtr.Zero)
                hkCC = Registry.CreateKey(Registry.GetRootKey(Registry.HKey.LOCAL_MACHINE), 
                    "Software\\Intermec\\Compass");
            if (hkCC != IntPtr.Zero)
            {
                Registry.SetValue(hkCC, "CalibrationData", Registry.ValueType.REG_BINARY, buffer);
            }
            else
                throw new SystemException("Unable to write calibration data to registry");

            Registry.RegFlushKey(hkCC);
            Registry.CloseKey(hkCC);
                        
        } // SaveCalibration

        /// <summary>
        /// Fetches the current calibration data into a local buffer and throws only when the sensor
        /// read fails.
        /// </summary>
        public void ReadCalibration()
        {
            Int32 iBytesRead = 0;
            int cbBuffer = 27;
            byte[] buffer = new byte[cbBuffer];
            
            SensorWrapper.BOOL wrapperResult = SensorWrapper.SensorGetParam(
                Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_CALIBRATION_DATA,
                buffer, cbBuffer, ref iBytesRead);

            if (wrapperResult == SensorWrapper.BOOL.FALSE)
                throw new SystemException("Unable to read calibration data");
        } // ReadCalibration

        /// <summary>
        /// Applies data saved by SaveCalibration. It returns quietly when the key is absent but
        /// throws when the key exists without the value. Auto-calibration is switched off before
        /// the stored bytes are written to the sensor, which also stops calibration polling in the
        /// reader thread.
        /// </summary>
        public void LoadCalibration()
        {
            Int32 iBytesRead = 0;
            int cbBuffer = 27;
            
            IntPtr hkCC;
            hkCC = Registry.OpenKey(Registry.GetRootKey(Registry.HKey.LOCAL_MACHINE),
                "Software\\Intermec\\Compass");
            if (hkCC == IntPtr.Zero)
                return;
            byte[] buffer = (byte[])Registry.GetValue(hkCC, "CalibrationData");
            Registry.CloseKey(hkCC);
            if (buffer == null)
                throw new SystemException("Unable to read calibration data");

            AutoCalibrate = false;
            SensorWrapper.BOOL wrapperResult = SensorWrapper.SensorSetParam(
                Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_CALIBRATION_DATA,
                buffer, cbBuffer, ref iBytesRead);

            if (wrapperResult == SensorWrapper.BOOL.FALSE)
                throw new SystemException("Unable to apply calibration data ");
        } // LoadCalibration

        /// <summary>
        /// Write-only; the new value takes effect on the next ReadCompass call.
        /// </summary>
        public ApplicationCorrectionType CompassApplicationCorrection
        {
            set
            {
                AppCorrType = value;
            } // set
        } // CompassApplicationCorrection

        /// <summary>
        /// Asks the sensor to reset calibration with an empty parameter and reads the calibration
        /// data before and after; a failure in either read or in the reset throws.
        /// </summary>
        public void ResetCalibration() 
        {
            Int32 iBytesRead = 0;
            byte[] buffer = null;

            // must read current factory data to preserve Heading Offset and Declination
            ReadCalibration();
            
            SensorWrapper.BOOL wrapperResult =
                SensorWrapper.SensorSetParam(Handle,
                SensorWrapper.Params.SENSOR_PARAM_MGNT_RESET_CALIBRATION,
                buffer, 0, ref iBytesRead);

            if (wrapperResult == SensorWrapper.BOOL.FALSE)
                throw new SystemException("Unable to reset calibration");
            ReadCalibration();
        } // ResetCalibration

        /// <summary>
        /// Sensor auto-calibration flag, exchanged as a 4-byte integer; the getter treats any value
        /// other than BOOL.FALSE as true.
        /// </summary>
        public Boolean AutoCalibrate
        {
            get
            {
                Int32 iBytesRead = 0;
                int cbBuffer = 4;
                byte[] buffer = new byte[cbBuffer];
                SensorWrapper.BOOL wrapperResult = SensorWrapper.SensorGetParam(Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE, buffer, cbBuffer, ref iBytesRead);
                if (wrapperResult == SensorWrapper.BOOL.FALSE)
                {
                    throw new SystemException("Unable to get AutoCalibrate mode");
                }
                Int32 result;
                result = BitConverter.ToInt32(buffer, 0);
                if (result == (Int32)SensorWrapper.BOOL.FALSE)
                    return (false);
                else
                    return (true);
            }
            set
            {
                Int32 iBytesRead = 0;
                // Convert.ToInt32 yields 1 or 0, and GetBytes gives its four bytes in machine byte
                // order.
                byte[] buffer = BitConverter.GetBytes(Convert.ToInt32(value));
                SensorWrapper.BOOL result = SensorWrapper.SensorSetParam(Handle, SensorWrapper.Params.SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE, buffer, 4, ref iBytesRead);
                if (result == SensorWrapper.BOOL.FALSE)
                {
                    throw new SystemException("Unable to set AutoCalibrate mode");
                }
                // Calibration polling follows the new mode only after the sensor accepts it; on
                // failure CalibrationMode keeps its old value.
                CalibrationMode = value;
            }
        }
    } // class Compass
} // namespace
