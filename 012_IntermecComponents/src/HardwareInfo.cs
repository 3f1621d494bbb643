/*
 * Works out once per process which handheld model the program runs on and what hardware it has,
 * then exposes the results as read-only static properties. The static constructor runs three steps
 * in a fixed order. DetectDeviceType fills deviceType from the OEM string, the registry or
 * PwrCtlApi. DetectCamera sets supportsCamera from a registry value. DetectHardwareOptions then
 * reads both results to set every other flag, using fixed values, PAL queries, or a scanner id
 * that KernelIoControl reads from a non-volatile parameter. IsMobileDevice caches one runtime
 * check and gates every step that makes device-only calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text;

namespace Intermec.Components
{
    /// <summary>
    /// Static class, so the first access to any member runs the static constructor, and every
    /// property returns values fixed at that moment; only IsCE and IsMobileDevice compute anything
    /// lazily afterwards.
    /// </summary>
    public static class HardwareInfo
    {

        #region OEM Information Key Path
        /// <summary>
        /// Registry key read by IsPhoneOSBuild, which returns true only when a non-null value named
        /// by RILdllValueName exists under it.
        /// </summary>
        const string RILKeyPath = @"Drivers\Builtin\Ril";
        const string RILdllValueName = "Dll";
        #endregion

        #region Phone State Keypath
        /// <summary>
        /// Key read by PhoneRadioIsOff; its Status value is a bit field, and only the bit in
        /// PhoneRadioIsOffBitmask is examined.
        /// </summary>
        const string PhoneStatePath = @"System\State\Phone";
        const string PhoneStateValueName = "Status";
        /// <summary>
        /// Example: Status 0x30 gives 0x30 &amp; 0x10 = 0x10, so the radio counts as off; Status
        /// 0x20 gives 0, so the radio counts as on.
        /// </summary>
        const int PhoneRadioIsOffBitmask = 0x00000010;
        #endregion

        #region Camera Key Path
        /// <summary>
        /// Read by DetectCamera, which reports a camera only when the Camera value under this key
        /// equals 1.
        /// </summary>
        const string CameraPath = @"System\State\Hardware";
        const string CameraValueName = "Camera";
        #endregion

        #region Model INFO Key Path
        /// <summary>
        /// The Model value under this key identifies one model when the OEM string is inconclusive;
        /// the same value name is also read from the desktop OEMInformation key.
        /// </summary>
        const string modelKeyPath = @"Platform";
        const string modelValueName = "Model";
        #endregion

        #region implementation of HardWareInfo

        /// <summary>
        /// Specifies device-specific data and settings on the modified operating system and device level
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "KernelIoControl", SetLastError = true)]
        private static extern bool KernelIoControl(int dwIoControlCode, ITCParms lpInBuf,
          int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// Enumeation with all the relevant hardware devices that can be queried
        /// </summary>
        private enum DataCollectionDeviceID : byte
        {
            /// The hardware values are between 0 - 100, defined in datacollection.h
            ITC_DEVID_SCANHW_NONE = 0,                    // Device has no image scanner and no laser scanner.
            ITC_DEVID_OEM2D_IMAGER = 1,                   // 2D image engine.
            ITC_DEVID_INTERMEC2D_IMAGER = 2,              // 2D image engine.
            ITC_DEVID_SE900_LASER = 3,                    // SE900 laser.
            ITC_DEVID_SE900HS_LASER = 4,                  // High scan SE900 laser.
            ITC_DEVID_INTERMEC_E1210 = 5,                 // E1210 laser. 
            ITC_DEVID_INTERMEC_EV10 = 6,                  // Intermec EV10 2D imager for the CK60 only.
            ITC_DEVID_INTERMEC_EL10 = 7,                  // Intermec EL10 laser scanner.
            ITC_DEVID_INTERMEC_EV15 = 8,                  // Intermec EV15 2D Imager. 
            ITC_DEVID_INTERMEC_EA11 = 9,		          // Intermec EA11 2D Imager. 
            ITC_DEVID_INTERMEC_EA11_HD = 10,	          // Intermec EA11 2D Imager (High density). 
            ITC_DEVID_INTERMEC_EL35 = 11,	              // Intermec EL35 laser scanner.
            ITC_DEVID_INTERMEC_EV12 = 12,                 // Intermec EV12 2D Imager.
            ITC_DEVID_INTERMEC_EL11 = 13,                 // Intermec EL11 laser scanner.
            ITC_DEVID_INTERMEC_EL20 = 14,                 // Intermec EL20 laser scanner. 
            ITC_DEVID_INTERMEC_EA25 = 15,	              // Intermec EA25 2D Imager. 
            ITC_DEVID_INTERMEC_EX25 = 16,	              // Intermec EX25 reader. 
            ITC_DEVID_INTERMEC_EA15 = 17,		          // Intermec EA15 2D Imager. 
            ITC_DEVID_INTERMEC_EA15_HD = 18,	          // Intermec EA15 2D Imager (High density). 
            ITC_DEVID_INTERMEC_EC10 = 19,                 // Intermec EC10 2D Imager. 
            ITC_DEVID_INTERMEC_EA21U = 20,                // Intermec EA21U 2D Imager. 
            ITC_DEVID_INTERMEC_EA21D = 21,	              // Intermec EA21D 2D Imager. 
            ITC_DEVID_INTERMEC_EA20X = 22,                // Intermec EA20X 2D Imager. 
            ITC_DEVID_INTERMEC_EA11D = 23,                // Intermec EA11D 2D Imager.
            /// <summary>
            /// These two values lie outside the 0 to 23 range of the scanner ids; the CN50 branch
            /// tests one of them from its parameter block, while the scanner switch sends any such
            /// value to its default case.
            /// </summary>
            ITC_SCANNER_CFG_EA21 = 48,		              // Device has EA21 scanning software on the CN50.
            ITC_SCANNER_CFG_EA11 = 49,		              // Device has EA11 scanning software on the CN50.
        };


        /// <summary>
        /// Input buffer for KernelIoControl. The id field selects which non-volatile parameter to
        /// read, and classId is always 0 in the calls here.
        /// </summary>
        internal class ITCParms
        {
            public byte id;
            public byte classId;
        };

        /// <summary>
        /// Control code passed to KernelIoControl by both the CN50 branch and FindScanner to read a
        /// parameter selected by ITCParms.id.
        /// </summary>
        const int IOCTL_HAL_ITC_READ_PARM = 0x101002C;

        /// <summary>
        /// Parameter id used only by the CN50 branch; that read returns a block of
        /// ITC_SIZEOF_CN50_NVPARM bytes.
        /// </summary>
        const byte ITC_NVPARM_INTERMEC_MCODE = 10;

        /// <summary>
        /// Index into the 16-byte CN50 block where the scanner configuration byte sits; it must
        /// stay below ITC_SIZEOF_CN50_NVPARM or the indexing throws.
        /// </summary>
        const byte ITC_NVPARM_SCANNER_BYTE = 11;
        const byte ITC_SIZEOF_CN50_NVPARM = 16;

        // Intermec Datacollection Hardware NVRAM parameter index.
        const byte ITC_NVPARM_INTERMEC_DATACOLLECTION_HW = 26;

        // Device ID mask.
        const byte ITC_DEVID_MASK = 0x7F;

        /// <summary>
        /// Enumerates all the Handheld Device Types that have been defined in Intermec.Components
        /// </summary>
        public enum HandheldDeviceType
        {

            /// <summary>
            /// not known but appears to be intermec
            /// </summary>
            UnknownIntermecDevice = -1,
            /// <summary>
            /// Unknown Device Type
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// CK30 ---- This is a CE5.0 device, the next 4 are CE5.0
            /// </summary>
            IntermecCK30 = 1,
            /// <summary>
            /// CK31, apparently no reseller parts
            /// </summary>
            IntermecCK31 = 2,
            /// <summary>
            /// 751g
            /// </summary>
            Intermec751G = 3,
            /// <summary>
            /// CN2G
            /// </summary>
            IntermecCN2G = 4,
            /// <summary>
            /// 700 Color
            /// </summary>
            Intermec700_COLOR = 5,
            /// <summary>
            /// 700 COLOR
            /// </summary>
            Intermec700COLOR_PPC2003 = 6,
            /// <summary>
            /// CV60
            /// </summary>
            IntermecCV60_XP = 7,
            /// <summary>
            /// CV60
            /// </summary>
            IntermecCV60_CE = 8,
            /// <summary>
            /// CK60
            /// </summary>
            IntermecCK60 = 9,
            /// <summary>
            /// CN30
            /// </summary>
            IntermecCN30 = 10,
            /// <summary>
            /// CN2B
            /// </summary>
            IntermecCN2B = 11,
            /// <summary>
            /// CN3
            /// </summary>
            IntermecCN3 = 12,
            /// <summary>
            /// CV30 - apparently CV30 and CN30 aren't differentiated in PocketConsole either
            /// </summary>
            IntermecCV30 = 13,
            /// <summary>
            /// CK32
            /// </summary>
            IntermecCK32 = 14,
            /// <summary>
            /// CK3
            /// </summary>
            IntermecCK3 = 15,
            /// <summary>
            /// CN4
            /// </summary>
            IntermecCN4 = 16,
            /// <summary>
            /// CN50
            /// </summary>
            IntermecCN50 = 17,
            /// <summary>
            /// Intermec700 Series
            /// </summary>
            Intermec70Series = 18,
            /// <summary>
            /// CS40 New Gen tablet
            /// </summary>
            IntermecCS40 = 19,
            /// <summary>
            /// CV41
            /// </summary>
            IntermecCV41 = 20,
            /// <summary>
            /// CV61
            /// </summary>
            IntermecCV61 = 21,
            /// <summary>
            /// CK3NG
            /// </summary>
            IntermecCK3NG = 22,
            /// <summary>
            /// CN51
            /// </summary>
            IntermecCN51 = 23,
        };

        #region SystemParametersInfo

        /// <summary>
        /// Device-side binding, used by IsCE and DetectDeviceType; a nonzero return means the
        /// string was written into pvParam, with uiParam carrying the buffer capacity.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfoW", SetLastError = true)]
        private static extern int SystemParametersInfoForStrings(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

        /// <summary>
        /// Same SystemParametersInfoW signature, bound to the desktop user32.dll instead of
        /// coredll.dll.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SystemParametersInfoW", SetLastError = true)]
        private static extern int SystemParametersInfoForStrings_Desktop(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

        #endregion

        #region hardware properties
        /// <summary>
        /// The capability flags all start false, and DetectHardwareOptions writes them only once,
        /// during static initialization; the public getters below simply return them.
        /// </summary>
        static bool supportsBarcodeScanning = false;
        static bool supportsBluetooth = false;
        static bool supportsImageCapture = false;
        static bool supportsSignatureCapture = false;
        static bool supportsDocumentCapture = false;
        static bool supportsIlluminationToggle = false;
        static bool supportsAccelerometer = false;
        static bool supportsCompass = false;
        static bool supportsCamera = false;


        /// <summary>
        /// Does this device support the internal bar code scanner
        /// </summary>
        public static bool SupportsBarcodeScanning { get { return supportsBarcodeScanning; } }

        /// <summary>
        /// Does this device have Bluetooth
        /// </summary>
        public static bool SupportsBluetooth { get { return supportsBluetooth; } }

        /// <summary>
        /// Does this device have a image scanner
        /// </summary>
        public static bool SupportsImageCapture { get { return supportsImageCapture; } }

        /// <summary>
        /// Does this device support Signature Capture
        /// </summary>
        public static bool SupportsSignatureCapture { get { return supportsSignatureCapture; } }

        /// <summary>
        /// Does this device support document capture
        /// </summary>
        public static bool SupportsDocumentCapture { get { return supportsDocumentCapture; } }

        /// <summary>
        /// Does this device support toggling of the illumination
        /// </summary>
        public static bool SupportsIlluminationToggle { get { return supportsIlluminationToggle; } }

        /// <summary>
        /// Does this device support compass?
        /// </summary>
        public static bool SupportsCompass { get { return supportsCompass; } }

        /// <summary>
        /// Does this device support accelerometer?
        /// </summary>
        public static bool SupportsAccelerometer { get { return supportsAccelerometer; } }

        /// <summary>
        /// Does this device support camera?
        /// </summary>
        public static bool SupportsCamera { get { return supportsCamera; } }

        /// <summary>
        /// Get what device type we are running
        /// </summary>
        public static int DeviceType { get { return (int)deviceType; } }
                    
        /// <summary>
        /// Set only by the device-specific branches; neither the Unknown branch nor the reset
        /// before the scanner switch touches it, so a CN3 or CN4 that falls through to that switch
        /// still reports GPS.
        /// </summary>
        static bool supportsGPS = false;
        /// <summary>
        /// Gets a value indicating whether this platform supports GPS.
        /// </summary>
        public static bool SupportsGPS
        {
            get { return supportsGPS; }
        }
        #endregion

        /// <summary>
        /// Null until the first IsMobileDevice call, then holds that call's cached answer for the
        /// rest of the process.
        /// </summary>
        private static Nullable<bool> is_Mobile = null;

        /// <summary>
        /// Returns true if device type is CE
        /// </summary>
        /// <returns></returns>
        public static bool IsCE
        {
            // Returns false at once when not on a mobile device; otherwise it asks for the
            // platform type once and caches the answer in os_is_CE.
            get
            {
                if(IsMobileDevice())
                {
                    if (os_is_CE == null)
                    {
                        // The capacity of 256 characters is passed as uiParam, so the call knows
                        // how much room the buffer has.
                        StringBuilder info = new StringBuilder(256);
                        // Get the platform type: if it contains neither PocketPC nor SmartPhone, it is CE

                        SystemParametersInfoForStrings(SPI_GETPLATFORMTYPE, (uint)info.Capacity, info, 0);
                        // A failed call leaves the builder empty, so the result is false. A string
                        // containing "PocketPC" or "SmartPhone" also gives false. Only a non-empty
                        // string holding neither token gives true.
                        if (info != null && info.Length > 0 && info.ToString().IndexOf("PocketPC") == -1 && info.ToString().IndexOf("SmartPhone") == -1)
                        {
                            os_is_CE = true;
                        }
                        else
                            os_is_CE = false;
                    }

                    // os_is_CE is non-null here because the block above assigns it on the first
                    // call.
                    return (bool)os_is_CE;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Indexed by the numeric value of HandheldDeviceType, so position n must hold the name for
        /// enum value n; a new enum member needs its string inserted at the matching position.
        /// There is no entry for -1.
        /// </summary>
        private static readonly string[] deviceNames = new string[]{"Unknown", 
                "IntermecCK30", "IntermecCK31",	"Intermec751G",
                "IntermecCN2G", "Intermec700_COLOR", "Intermec700COLOR_PPC2003",
                "IntermecCV60_XP", "IntermecCV60_CE", "IntermecCK60", "IntermecCN30", "IntermecCN2B", "IntermecCN3",
                "IntermecCV30", "IntermecCK32", "IntermecCK3", "IntermecCN4",
                "IntermecCN50", "Intermec70Series", "IntermecCS40", "IntermecCV41", "IntermecCV61",
                "IntermecCK3R", "IntermecCN51"};


        /// <summary>
        /// Cache for IsCE; null until IsCE is first read on a mobile device.
        /// </summary>
        static Nullable<bool> os_is_CE = null;
        /// <summary>
        /// Stays Unknown whenever detection fails, and Unknown makes DetectHardwareOptions turn the
        /// scanning-related capabilities off.
        /// </summary>
        static HandheldDeviceType deviceType = HandheldDeviceType.Unknown;


        /// <summary>
        /// Static constructor - assign all the capabilities of the device
        /// </summary>
        static HardwareInfo()
        {
            // Must run first, because both DetectHardwareOptions and its CN3/CN4 branch depend on
            // deviceType.
            DetectDeviceType();

            try {
                // DetectCamera is only attempted on a mobile device; a desktop build always
                // reports no camera.
                if ( IsMobileDevice() )
                {
                    DetectCamera();
                }
                else
                {
                    supportsCamera = false;
                }
            } catch (Exception ex) {
              // Any exception is swallowed so the static constructor still finishes. An exception
              // escaping a static constructor would make every later access to the class throw
              // TypeInitializationException.
              ex.ToString();
            }
            // Runs last, because the CN3/CN4 branch reads SupportsCamera, which DetectCamera has
            // already set.
            DetectHardwareOptions();
        }

        /// <summary>
        /// On a mobile device, it matches tokens in the OEM info string and falls back to the
        /// registry Model value. On a desktop, it reads an OEM string from PwrCtlApi or the
        /// registry. If nothing matches, it settles on UnknownIntermecDevice, provided the PAL call
        /// succeeds. Any exception leaves Unknown.
        /// </summary>
        private static void DetectDeviceType()
        {
            deviceType = HandheldDeviceType.Unknown;
            try
            {
                // A 100-character buffer holds the OEM string; its capacity is passed as uiParam.
                StringBuilder info = new StringBuilder(100);
                if ( IsMobileDevice() )
                {
                    // A zero return means the call failed, and the token matching is skipped,
                    // leaving Unknown for the registry check below.
                    if (SystemParametersInfoForStrings(SPI_GETOEMINFO, (uint)info.Capacity, info, 0) != 0)
                    {
                        string devName = info.ToString();

                        // Only OEM strings containing the vendor name checked here are classified;
                        // any other string leaves deviceType Unknown for the registry fallback.
                        if (devName.IndexOf("Intermec") != -1)
                        {
                            // Provisional result that is kept when the string carries the vendor
                            // name but no model token below matches.
                            deviceType = HandheldDeviceType.UnknownIntermecDevice;

                            // This test stands apart from the prefix chain that follows, so a
                            // later match in that chain overrides it.
                            if (devName.IndexOf("AndromedaIII") != -1)
                                deviceType = HandheldDeviceType.Intermec70Series;

                            // Only the first family prefix found is examined, because the branches
                            // are chained with else. Within a family, a four-character model token
                            // also contains the three-character token it starts with, so the
                            // longer token is tested first; swapping them would report the longer
                            // model as the shorter one.
                            if (devName.IndexOf("CK") != -1)
                            {
                                if (devName.IndexOf("CK32") != -1)
                                    deviceType = HandheldDeviceType.IntermecCK32;
                                else
                                    if (devName.IndexOf("CK31") != -1)
                                        deviceType = HandheldDeviceType.IntermecCK31;
                                    else
                                        if (devName.IndexOf("CK3R") != -1 || devName.IndexOf("CK3X") != -1) //CK3X is just another name for the CK3R hardware
                                            deviceType = HandheldDeviceType.IntermecCK3NG;
                                        else
                                            if (devName.IndexOf("CK30") != -1)
                                                deviceType = HandheldDeviceType.IntermecCK30;
                                            else if (devName.IndexOf("CK3") != -1)
                                                deviceType = HandheldDeviceType.IntermecCK3;
                                            else
                                                if (devName.IndexOf("CK60") != -1 || devName.IndexOf("CK61") != -1)// CK61 is just another name for the CK60 hardware
                                                    deviceType = HandheldDeviceType.IntermecCK60;
                            }
                            else
                                if (devName.IndexOf("CN") != -1)
                                {
                                    // Same longest-match-first ordering as above: the
                                    // four-character token is tested before the three-character
                                    // token it begins with.
                                    if (devName.IndexOf("CN30") != -1)
                                        deviceType = HandheldDeviceType.IntermecCN30;
                                    else
                                        if (devName.IndexOf("CN3") != -1)
                                            deviceType = HandheldDeviceType.IntermecCN3;
                                        else
                                            if (devName.IndexOf("CN4") != -1)
                                                deviceType = HandheldDeviceType.IntermecCN4;
                                            else
                                                if (devName.IndexOf("CN50") != -1)
                                                    deviceType = HandheldDeviceType.IntermecCN50;
                                                else
                                                    if (devName.IndexOf("CN51") != -1)
                                                        deviceType = HandheldDeviceType.IntermecCN51;
                                }
                                else
                                    if (devName.IndexOf("CV") != -1)
                                    {
                                        // Only two model tokens are recognised in this family; any
                                        // other string with this prefix stays
                                        // UnknownIntermecDevice.
                                        if (devName.IndexOf("CV30") != -1)
                                            deviceType = HandheldDeviceType.IntermecCV30;
                                        else
                                            if (devName.IndexOf("CV60") != -1)
                                                deviceType = HandheldDeviceType.IntermecCV60_CE;
                                    }
                                    else
                                        if (devName.IndexOf("CS") != -1)
                                        {
                                            // A string with this family prefix but without the
                                            // full model token stays UnknownIntermecDevice.
                                            if (devName.IndexOf("CS40") != -1)
                                                deviceType = HandheldDeviceType.IntermecCS40;
                                        }
                        }
                    }
                    // For CV41, we don't get anything out of above check, so we do another check 
                    if (deviceType == HandheldDeviceType.Unknown)
                    {
                        // Declared outside the try so the finally block can close the key on every
                        // path.
                        RegistryKey regKey = null;
                        try
                        {
                            // OEM Information key is only in registry >= WM6.5/IC2.0            
                            regKey = Registry.LocalMachine.OpenSubKey(modelKeyPath);

                            // OpenSubKey returns null when the key is absent, which leaves
                            // deviceType Unknown.
                            if (regKey != null)
                            {
                                // A missing Model value returns null, so IndexOf throws and the
                                // empty catch keeps Unknown. A non-string value makes the cast
                                // throw, with the same outcome.
                                string model = (string)regKey.GetValue(modelValueName);

                                if (model.IndexOf("CV41") != -1)
                                {
                                    deviceType = HandheldDeviceType.IntermecCV41;
                                }
                            }
                        }
                        catch { } // This is here so that we get back to unknown if anything goes wrong
                        finally
                        {
                            // Closing in finally releases the key even when the cast or IndexOf
                            // above threw.
                            if (regKey != null)
                            {
                                regKey.Close();

                                regKey = null;
                            }
                        }
                    }
                }
                else
                {
                    // On a desktop runtime the OEM string comes from PwrCtlApi first; the registry
                    // is consulted only if that string is null or empty.
                    DebugLog.Write("Not mobile device. Calling PwrCtlApi.ReadConfigString()");
                    string oemString = PwrCtlApi.ReadConfigString();
                    DebugLog.Write("oemString = " + oemString);

                    if (string.IsNullOrEmpty(oemString))
                    {
                        RegistryKey key = null;
                        try
                        {
                            // OEM Information key is only in registry >= WM6.5/IC2.0            
                            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\OEMInformation");

                            if (key != null)
                            {
                                // GetValue returns null when the Model value is missing, so
                                // ToString throws; the empty catch then leaves oemString as it
                                // was.
                                oemString = key.GetValue(modelValueName).ToString();
                            }
                        }
                        catch { }
                        finally
                        {
                            if (key != null)
                            {
                                key.Close();
                                key = null;
                            }
                        }
                    }

                    // Only one model is recognised on the desktop path; any other string just logs
                    // and leaves Unknown for the final step below.
                    if (!string.IsNullOrEmpty(oemString) && oemString.IndexOf("CV61") >= 0)
                    {
                        deviceType = HandheldDeviceType.IntermecCV61;
                        DebugLog.Write("Determined device is CV61");
                    }
                    else if (oemString != null)
                    {
                        // Reached for an empty, non-null string as well. The doubled braces print
                        // literal braces, so an empty string logs as "OEM string={}", which tells
                        // it apart from the null case below.
                        DebugLog.Write(DebugLog.LOGLEVEL.LogDebug,
                            string.Format("Failed to detect hardware. OEM string={{{0}}}", oemString));
                    }
                    else
                    {
                        DebugLog.Write(DebugLog.LOGLEVEL.LogDebug,
                            "Failed to detect hardware. OEM string is null");
                    }
                }

                // Very last ditch effort to give us UnknownIntermecDevice
                if (deviceType == HandheldDeviceType.Unknown)
                {
                    // First attempt to load the assembly to try and detect platform.dll
                    PAL.SupportsWifi();
                    // Reached only if the PAL call above returned without throwing. A throw lands
                    // in the catch, which sets Unknown instead, so Unknown comes to mean that the
                    // PAL could not be used.
                    deviceType = HandheldDeviceType.UnknownIntermecDevice;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                // Any failure during detection ends in Unknown, which makes DetectHardwareOptions
                // report no capabilities.
                deviceType = HandheldDeviceType.Unknown;
            }
        }


        /// <summary>
        /// Sets the capability flags according to deviceType. Most branches return; three fall
        /// through to the scanner-id detection at the end: CN3/CN4 without a camera, CK3NG when a
        /// PAL call throws, and UnknownIntermecDevice/CN51 when a PAL call throws.
        /// </summary>
        private static void DetectHardwareOptions()
        {

            // If we don't know what device type we are, don't support anything.
            if (deviceType == HandheldDeviceType.Unknown)
            {
                supportsBarcodeScanning = false;
                supportsBluetooth = false;
                supportsImageCapture = false;
                supportsSignatureCapture = false;
                supportsDocumentCapture = false;
                supportsIlluminationToggle = false;
                supportsCompass = false;
                supportsAccelerometer = false;

                return;
            }

            if (deviceType == HandheldDeviceType.IntermecCN50)
            {
                // Stays ITC_DEVID_SCANHW_NONE if the parameter read fails, which keeps every
                // assumed capability below unchanged.
                DataCollectionDeviceID DCHWInfo = DataCollectionDeviceID.ITC_DEVID_SCANHW_NONE;


                // Sized to the full 16-byte CN50 parameter block so the scanner byte at index 11
                // is inside the buffer.
                byte[] bufferRead = new byte[ITC_SIZEOF_CN50_NVPARM];
                int returnedSize = 0;
                ITCParms parms = new ITCParms();
                parms.id = ITC_NVPARM_INTERMEC_MCODE;
                parms.classId = 0;

                /// Assuming the CN50 has an imager, laser, all the scanner options that exist on the EX25
                supportsBarcodeScanning = true;
                // These are assumed values; the parameter read below can only turn document
                // capture off, never turn anything on.
                supportsBluetooth = true;
                supportsImageCapture = false;
                supportsSignatureCapture = true;
                supportsDocumentCapture = true;
                supportsIlluminationToggle = true;
                supportsCompass = true;
                supportsGPS = true;
                supportsAccelerometer = true;

                // A false return means the read failed; DCHWInfo then keeps its default.
                if (KernelIoControl(IOCTL_HAL_ITC_READ_PARM, parms, Marshal.SizeOf(parms),
                     bufferRead, bufferRead.Length, ref returnedSize))
                {
                    // The mask keeps the low seven bits. For example, a byte of 0xB1 becomes 0x31
                    // = 49, which equals ITC_SCANNER_CFG_EA11, and that turns document capture
                    // off.
                    DCHWInfo = (DataCollectionDeviceID)(bufferRead[ITC_NVPARM_SCANNER_BYTE] & ITC_DEVID_MASK);
                }

                // Modify the capabilities based on hardware info
                if (DCHWInfo == DataCollectionDeviceID.ITC_SCANNER_CFG_EA11)
                {
                    // EA11 hardware - No support for DORDAVAN and Segway
                    supportsDocumentCapture = false;
                }

                return;
            }

            // Bluetooth, compass, GPS and accelerometer are fixed here for both families; the
            // scanning flags depend on whether DetectCamera found a camera.
            if (deviceType == HandheldDeviceType.IntermecCN3
                || deviceType == HandheldDeviceType.IntermecCN4)
            {
                supportsBluetooth = true;
                supportsCompass = false;//CN3 supports compass, but it is not used internally by default!
                supportsGPS = true;
                supportsAccelerometer = false;
                // Reads supportsCamera as set by DetectCamera. Without a camera the branch falls
                // through to the scanner switch, which sets the scanning flags and resets compass
                // and accelerometer, but keeps the Bluetooth and GPS values set here.
                if (SupportsCamera)
                {
                    // CN3 with SmartPhone phone module
                    supportsBarcodeScanning = false;
                    supportsImageCapture = false;
                    supportsSignatureCapture = false;
                    supportsDocumentCapture = false;
                    supportsIlluminationToggle = false;

                    return;
                }
                // Without a phone module the scanner hardware is detected below
            }

            // Starts from the PAL answers, then adjusts them by the scanner id read from the
            // non-volatile parameter.
            if (deviceType == HandheldDeviceType.Intermec70Series)
            {
                supportsBarcodeScanning = PAL.SupportsInternalScanner();
                supportsBluetooth = PAL.SupportsBluetooth();
                supportsImageCapture = PAL.SupportsImageCapture();
                supportsIlluminationToggle = PAL.SupportsImageIlluminationCtrl();
                supportsSignatureCapture = PAL.SupportsSignatureCapture();
                supportsDocumentCapture = PAL.SupportsDORDAVAN();
                supportsAccelerometer = PAL.SupportsAccelerometer();
                supportsGPS = PAL.SupportsGPS();
                supportsCompass = false;//no compass integration in A3 yet

                DataCollectionDeviceID scannerType = FindScanner(); //now all other kinds of hardware, with Intermec 70 series specific D/S differences
                // Two scanner ids override the PAL: one turns image capture off, the other turns
                // off both image and signature capture; any other id keeps the PAL values.
                if (scannerType == DataCollectionDeviceID.ITC_DEVID_INTERMEC_EX25)
                {
                    supportsImageCapture = false;
                }
                else
                    if (scannerType == DataCollectionDeviceID.ITC_DEVID_INTERMEC_EV12)
                    {
                        supportsImageCapture = false;
                        supportsSignatureCapture = false;
                    }

                return;
            }

            // Uses the PAL for everything except signature capture, which is reported as supported
            // whatever the PAL says; no scanner-id adjustment is made.
            if (deviceType == HandheldDeviceType.IntermecCS40)
            {
              supportsBarcodeScanning = PAL.SupportsInternalScanner();
              supportsBluetooth = PAL.SupportsBluetooth();
              supportsImageCapture = PAL.SupportsImageCapture();
              supportsSignatureCapture = true;
              supportsDocumentCapture = PAL.SupportsDORDAVAN();
              supportsIlluminationToggle = PAL.SupportsImageIlluminationCtrl();
              supportsCompass = PAL.SupportsCompass();
              supportsAccelerometer = PAL.SupportsAccelerometer();
              supportsGPS = PAL.SupportsGPS();

              return;
            }

            // Fixed values with no PAL or ioctl call. This model is detected only on the desktop
            // path, where DetectCamera never runs, so supportsCamera stays false.
            if (deviceType == HandheldDeviceType.IntermecCV61)
            {
                DebugLog.Write(DebugLog.LOGLEVEL.LogWarnings, "Not reading from PAL, using hardcoded values for detecting hardware options!");

                // For CV61:
                // Bluetooth scanning
                supportsBarcodeScanning = true;
                supportsBluetooth = true;
                // If presentation scanning supported, add scanner below, otherwise don't support any scanning! Use CK30 to do image capture!
                supportsImageCapture = false;
                supportsIlluminationToggle = false;
                supportsSignatureCapture = false;
                supportsDocumentCapture = false;
                // accelerometer supported
                supportsAccelerometer = true;
                // no gps
                supportsGPS = false;
                supportsCompass = false;

                return;
            }

            // If any PAL call throws, the catch replaces the listed flags with a fixed set;
            // supportsCamera is not in that set, so it keeps whatever value it had when the throw
            // happened.
            if (deviceType == HandheldDeviceType.IntermecCV41)
            {
              try
              {
                supportsBarcodeScanning = PAL.SupportsInternalScanner();
                supportsBluetooth = PAL.SupportsBluetooth();
                supportsImageCapture = PAL.SupportsImageCapture();
                supportsIlluminationToggle = PAL.SupportsImageIlluminationCtrl();
                supportsSignatureCapture = PAL.SupportsSignatureCapture();
                supportsDocumentCapture = PAL.SupportsDORDAVAN();
                supportsAccelerometer = PAL.SupportsAccelerometer();
                supportsGPS = PAL.SupportsGPS();
                supportsCamera = PAL.SupportsCamera();
                supportsCompass = PAL.SupportsCompass();
                // Reads the field set two lines up through its property. For example, if the PAL
                // reports no internal scanner but Bluetooth is present, barcode scanning is still
                // reported as supported.
                supportsBarcodeScanning = supportsBarcodeScanning || SupportsBluetooth;
              }
              catch
              {
                supportsBarcodeScanning = true;
                supportsBluetooth = true;
                supportsImageCapture = false;
                supportsIlluminationToggle = false;
                supportsSignatureCapture = false;
                supportsDocumentCapture = false;
                supportsAccelerometer = false;
                supportsGPS = false;
                supportsCompass = false;
              }

              return;
            }

            // Returns only when every PAL call succeeds; the catch assigns fallback values and
            // then falls through to the scanner detection below.
            if (deviceType == HandheldDeviceType.IntermecCK3NG)
            {
              try
              {
                supportsBarcodeScanning = PAL.SupportsInternalScanner();
                supportsBluetooth = PAL.SupportsBluetooth();
                supportsImageCapture = PAL.SupportsImageCapture();
                supportsIlluminationToggle = PAL.SupportsImageIlluminationCtrl();
                supportsSignatureCapture = PAL.SupportsSignatureCapture();
                supportsDocumentCapture = PAL.SupportsDORDAVAN();
                supportsAccelerometer = PAL.SupportsAccelerometer();
                supportsGPS = PAL.SupportsGPS();
                supportsCamera = PAL.SupportsCamera();
                supportsCompass = false;//! Apparently there is no compass driver for CK3 NG

                return;
              }
              catch
              {
                supportsBarcodeScanning = true;
                supportsBluetooth = true;
                supportsImageCapture = false;
                supportsIlluminationToggle = false;
                supportsSignatureCapture = true;
                supportsDocumentCapture = false;
                supportsAccelerometer = true;
                supportsGPS = false;
                supportsCompass = false;
              }
            }

            // Both device types take every capability from the PAL; if any call throws, control
            // falls through to the scanner-id detection below.
            if (deviceType == HandheldDeviceType.UnknownIntermecDevice || deviceType == HandheldDeviceType.IntermecCN51)
            {
                // We think it's intermec, but don't know what type. Use platform.dll to query what capabilities
                // the platform supports and use those values.
                try 
                {
                    supportsBarcodeScanning = PAL.SupportsInternalScanner();
                    supportsBluetooth = PAL.SupportsBluetooth();
                    supportsImageCapture = PAL.SupportsImageCapture();
                    supportsIlluminationToggle = PAL.SupportsImageIlluminationCtrl();
                    supportsSignatureCapture = PAL.SupportsSignatureCapture();
                    supportsDocumentCapture = PAL.SupportsDORDAVAN();
                    supportsAccelerometer = PAL.SupportsAccelerometer();
                    supportsGPS = PAL.SupportsGPS();
                    supportsCamera = PAL.SupportsCamera();
                    supportsCompass = PAL.SupportsCompass();

                    return;
                }
                catch
                {
                    // Fall back to detecting the scanner hardware below
                }
            }

            // Find out which laser and imager the device has
            DataCollectionDeviceID htype = FindScanner();

            // Clears the scanning-related flags so that only the matching case below turns any on;
            // Bluetooth, GPS and camera are not cleared and keep their earlier values.
            supportsBarcodeScanning = false;
            supportsImageCapture = false;
            supportsSignatureCapture = false;
            supportsDocumentCapture = false;
            supportsIlluminationToggle = false;
            supportsCompass = false;
            supportsAccelerometer = false;

            switch (htype)
            {
                // Laser and single-function scanner ids: barcode scanning only.
                case DataCollectionDeviceID.ITC_DEVID_SE900_LASER:
                case DataCollectionDeviceID.ITC_DEVID_SE900HS_LASER:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EV10:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EL10:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EV15:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EL35:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EV12:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EL11:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EL20:
                    // Scanner supports barcode only - could be QR code but we don't know
                    supportsBarcodeScanning = true;

                    break;
                // Imager ids: barcode, image and signature capture, plus illumination control;
                // document capture stays false.
                case DataCollectionDeviceID.ITC_DEVID_OEM2D_IMAGER:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC2D_IMAGER:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA11:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA11_HD:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA25:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA15:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA15_HD:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA20X:
                    supportsBarcodeScanning = true;
                    supportsImageCapture = true;
                    supportsSignatureCapture = true;
                    supportsIlluminationToggle = true;

                    break;
                // Same as the imager group, except illumination control.
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EX25:
                    supportsBarcodeScanning = true;
                    supportsImageCapture = true;
                    supportsSignatureCapture = true;
                    supportsIlluminationToggle = false; // Only has one luminaire

                    break;
                // The only ids that also enable document capture.
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA21U:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EA21D:
                    supportsBarcodeScanning = true;
                    supportsImageCapture = true;
                    supportsSignatureCapture = true;
                    supportsDocumentCapture = true;
                    supportsIlluminationToggle = true;

                    break;
                // No scanner, the ids listed here and any unlisted value, including the two
                // configuration values, leave every flag false.
                case DataCollectionDeviceID.ITC_DEVID_SCANHW_NONE:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_E1210:
                case DataCollectionDeviceID.ITC_DEVID_INTERMEC_EC10:
                default:
                    // No scanner or weird configuration
                    break;

            }
        }

        /// <summary>
        /// Reads one byte of the data-collection hardware parameter and masks it to a scanner id. A
        /// failed read or any exception returns ITC_DEVID_SCANHW_NONE.
        /// </summary>
        private static DataCollectionDeviceID FindScanner()
        {
            DataCollectionDeviceID htype = DataCollectionDeviceID.ITC_DEVID_SCANHW_NONE;
            try
            {
                byte[] buffer = new byte[1];
                int returnedSize = 0;
                ITCParms parms = new ITCParms();
                parms.id = ITC_NVPARM_INTERMEC_DATACOLLECTION_HW;
                parms.classId = 0;

                if (KernelIoControl(IOCTL_HAL_ITC_READ_PARM, parms, Marshal.SizeOf(parms),
                     buffer, buffer.Length, ref returnedSize))
                {
                    // The mask drops the high bit; for example, 0x8F becomes 0x0F = 15.
                    htype = (DataCollectionDeviceID)(buffer[0] & ITC_DEVID_MASK);
                }
            }
            catch
            {
                htype = DataCollectionDeviceID.ITC_DEVID_SCANHW_NONE;
            }

            return htype;
        }

        /// <summary>
        /// Detects whether camera is present or not.  The proper way
        /// to do this is to use CreateFile to open the CAM1: device
        /// and checking if there is an error.  We can't do this as
        /// our framework does not support CreateFile.  Thus, we will
        /// opt to use the slightly less reliable way of checking
        /// <see cref="CameraPath"/>
        /// </summary>
        private static void DetectCamera() {

          // The outer try catches anything the inner finally or IsMobileDevice might throw, so the
          // static constructor is never interrupted from here.
          try {
            if (IsMobileDevice())
            {
                RegistryKey regKey = null;

                // Defaults to no camera, so a missing key, a missing value or any failure reports
                // no camera.
                supportsCamera = false;
                try {
                
                    regKey = Registry.LocalMachine.OpenSubKey(CameraPath);
                    // Checking the value names first avoids unboxing a null from GetValue. A value
                    // that exists but is not a 32-bit integer makes the cast throw, which the
                    // empty catch absorbs.
                    if (regKey != null && new List<string>(regKey.GetValueNames()).Contains(CameraValueName))
                    {
                        Int32 value = (Int32)regKey.GetValue(CameraValueName);
                        // Only exactly 1 counts; for example, 0 or 2 both give false.
                        supportsCamera = (value == 1);
                    }
                }
                catch {  } // This is here so that we get back to unknown if anything goes wrong
                finally { 
                
                  if (regKey != null) { 
                        regKey.Close();

                        regKey = null;
                    }
                }
            }
          } catch(Exception ex) {
            ex.ToString();
          }
        }//end of DetectCamera

        /// <summary>
        /// Defaults to reporting the radio as off: on a desktop, when the key or value is missing,
        /// and when reading fails.
        /// </summary>
        private static bool PhoneRadioIsOff
        {
            get
            {
                if (IsMobileDevice())
                {
                    RegistryKey regKey = null;
                    Boolean phoneRadioIsOff = true;

                    try
                    {

                        regKey = Registry.LocalMachine.OpenSubKey(PhoneStatePath);
                        if (regKey != null)
                        {
                            // A missing Status value makes the unboxing cast throw; the catch then
                            // keeps the default true.
                            Int32 value = (Int32)regKey.GetValue(PhoneStateValueName);
                            Int32 bitMask = value & PhoneRadioIsOffBitmask;
                            phoneRadioIsOff = (bitMask == PhoneRadioIsOffBitmask);
                        }
                    }
                    catch { } // This is here so that we get back to unknown if anything goes wrong
                    finally
                    {
                        if (regKey != null)
                        {
                            regKey.Close();

                            regKey = null;
                        }
                    }

                    return phoneRadioIsOff;
                }
                else
                {
                    return true;
                }

            }
        }

        /// <summary>
        /// Returns true only when the RIL key exists and holds a non-null value named by
        /// RILdllValueName; unlike PhoneRadioIsOff, it does not check IsMobileDevice first.
        /// </summary>
        private static bool IsPhoneOSBuild
        {
            get
            {
                bool supported = false;

                RegistryKey regKey = null;
                try
                {
                    regKey = Registry.LocalMachine.OpenSubKey(RILKeyPath);
                    if (regKey != null && new List<string>(regKey.GetValueNames()).Contains(RILdllValueName))
                    {
                        object value = regKey.GetValue(RILdllValueName);
                        if (value != null)
                            supported = true;
                    }
                }
                catch { } // This is here so that we get back to unknown if anything goes wrong
                finally
                {
                    if (regKey != null)
                    {
                        regKey.Close();

                        regKey = null;
                    }
                }

                return supported;
            }
        }

        #region DllImports
        /// <summary>
        /// Returns the platform type string
        /// </summary>
        private const uint SPI_GETPLATFORMTYPE = 0x101;
        /// <summary>
        /// Returns the OEM information string
        /// </summary>
        private const uint SPI_GETOEMINFO = 0x102;
        #endregion

        #region GetDeviceType
        /// <summary>
        /// Get Device type string
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceType()
        {
            // Converts the detected deviceType to its integer value and looks it up in
            // deviceNames.
            return GetDeviceType(DeviceType);
        }

        /// <summary>
        /// Get Device Type string
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetDeviceType(int id)
        {
            // Out-of-range ids fall back to "Unknown": -1 (UnknownIntermecDevice) and anything
            // from 24 upward. For example, id 23 returns the last entry, while -1 returns
            // deviceNames[0].
            if (id >= 0 && deviceNames.Length > id)
                return deviceNames[id];
            else
                return deviceNames[0];

            }
        #endregion


        /// <summary>
        /// Decides mobile versus desktop once, by looking for a fixed token in the full name of the
        /// assembly that defines int, and caches the answer in is_Mobile.
        /// </summary>
        private static bool IsMobileDevice()
        {
            if (is_Mobile == null)
            {
                // typeof(int).Assembly is the core library of whichever runtime is executing, so
                // its full name differs between the device and desktop runtimes.
                Assembly asm = typeof(int).Assembly;
                if (asm.FullName.Contains("969DB8053D3322AC"))
                    is_Mobile = true;
                else
                    is_Mobile = false;
            }

            return (bool)is_Mobile;
        }
        #endregion
    }
}
