using System;
using System.Text;
using System.Runtime.InteropServices;

namespace FeaturesDemoComponents
{
	/// <summary>
	/// Summary description for ITC_Logger.
	/// </summary>
	public static class ITC_Logger
	{
        /// <summary>
        /// Static fields initialize in textual order. The facility must come before the zones, or
        /// CreateZone runs on null and the type initializer fails. The two zones receive indexes 0
        /// and 1 from the automatic allocator.
        /// </summary>
        public static EventLogFacility logFacility = new EventLogFacility("FeaturesDemo");
        public static EventLogZone main = logFacility.CreateZone("main");
        public static EventLogZone comm = logFacility.CreateZone("communication");
        /// <summary>
        /// Log message to LogGrid. Message should be in the form "LogClass: msg".
        /// LogClass is of type LogWarnings, LogErrors, LogAlways or LogDebug
        /// This format will form code genereated by Visual Studio and can impact the Output Window.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="msg">message to log</param>
        public static void LogEventHandler(object sender, string msg)
        {
            // A message with no recognised class tag is logged as Success. Only the text up to the
            // first ": " is removed, whether or not it names a log class.
            EventLog.Severity sev = EventLog.Severity.Success;

            // A null message is ignored. The tag checks run in this order, so a message containing
            // both LogErrors and LogWarnings logs as Error, and LogAlways maps to Fatal.
            if (msg == null)
                return;
            // Define the Severity type based on LogClass name
            if (msg.IndexOf("LogErrors") >= 0)
                sev = EventLog.Severity.Error;
            else if (msg.IndexOf("LogWarnings") >= 0)
                sev = EventLog.Severity.Warn;
            else if (msg.IndexOf("LogDebug") >= 0)
                sev = EventLog.Severity.Info;
            else if (msg.IndexOf("LogAlways") >= 0)
                sev = EventLog.Severity.Fatal;

            // Keep only message, forget about LogClass
            if (msg.IndexOf(": ") >= 0)
                msg = msg.Substring(msg.IndexOf(": ") + 2);

            // Check for multiple lines and log in a LogDisplay one each
            if (msg.IndexOf('\n') >= 0)
            {
                // Every line keeps the severity of the whole message. A '\r' before each '\n'
                // stays at the end of its line, and empty lines are dropped by Log.
                string[] sa = msg.Split('\n');
                foreach(string s in sa)
                    Log(sev, s);
            }
            else
                Log(sev, msg);

        }

        /// <summary>
        /// Writes to the main zone only. Lines over 80 characters are cut into 80-character pieces,
        /// and every piece after the first is prefixed with two spaces. For example, 170 characters
        /// gives 0-79, then "  " + 80-159 and "  " + 160-169.
        /// </summary>
        private static void Log(EventLog.Severity sev, string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;
            // Split the line in LogDisplay width
            if (msg.Length > 80)
            {
                for (int i = 0; i < msg.Length; i += 80)
                {
                    if (i == 0)
                        main.LogString(sev, msg.Substring(0, 80));
                    else
                        main.LogString(sev, "  " + msg.Substring(i, Math.Min(80, msg.Length - i)));
                }
            }
            else
                main.LogString(sev, msg);
        }
	}

    #region Event Logging
    #region Event log messages severity and facility

    /// <summary>
    /// Provides definitions of eventlog flags.
    /// </summary>
    public class EventLog
    {
        /// <summary>
        /// Defines the severity of the event
        /// </summary>
        public enum Severity : int
        {
            /// <summary>Information only message</summary>
            Info = 4,
            /// <summary>System Fatal Error</summary>
            Fatal = 13,
            /// <summary>Error message</summary>
            Error = 12,
            /// <summary>Warning message</summary>
            Warn = 8,
            /// <summary>Success message</summary>
            Success = 0,
            /// <summary>User defined severity #1</summary>
            User1 = 7,		
            /// <summary>User defined severity #2</summary>
            User2 = 6,		
            /// <summary>User defined severity #3</summary>
            User3 = 5,		
            /// <summary>User defined severity #4</summary>
            User4 = 3,		
            /// <summary>User defined severity #5</summary>
            User5 = 2,		
            /// <summary>User defined severity #6</summary>
            User6 = 1,		
        };//Severity

      
    }
    #endregion

    #region EventLogFacility
	/// <summary>
	/// A facilility corresponds to a subsystem or product in ITC_EventLog Explorer.
	/// <p>
	/// See: ITC_EventLog.EventLogZone
	/// </summary>
    public class EventLogFacility
    {
        /// <summary>
        /// The upper bound (exclusive) of a facility number.
        /// </summary>
        public const int MaxFacilityNumber	= 2048;//2^11
        /// <summary>
        /// The maximum number of subdivisions in a facility. 
        /// </summary>
        public const int MaxZonesPerFacility = 32;
        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE; the facility name is appended to it as the subkey.
        /// </summary>
        private string facilitiesSubkeyPath = @"Software\Intermec\EventLog\FacilitiesEx\";

        /// <summary>
        /// Index of the most recently reserved zone. CreateZone(string) starts its search here.
        /// </summary>
        private int lastIndex = 0;
        private bool m_logIsAvailable = false;
        /// <summary>
        /// Becomes bits 16-26 of every event id built by this facility's zones, hence the limit of
        /// 2048.
        /// </summary>
        private int m_facilityNumber = 0;	//0..2047
        private string m_facilityName;
        /// <summary>
        /// Slot i holds the zone reserved with index i. Slots are filled by ReserveZone and never
        /// cleared.
        /// </summary>
        private EventLogZone[] zones = new EventLogZone[MaxZonesPerFacility];

        #region Imported Methods
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCIsEventLogged")]
        private static extern int ITCIsEventLogged(UInt32 dwEvent);
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCRegisterFacility")]
        public static extern int ITCRegisterFacility([MarshalAs(UnmanagedType.LPWStr)]string name);
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor that registers a new facility with a number automatically allocated by ITCLogger.
        /// </summary>
        public EventLogFacility(string facilityName)
        {
            this.Name = facilityName;
            try
            {
                // The native side chooses the number; it is not checked against MaxFacilityNumber
                // here.
                this.Number = ITCRegisterFacility(facilityName);
                this.m_logIsAvailable = true;
            }
            catch
            {
                // When running on the desktop, ITCRegisterFacility throws a .net DllNotFoundException
                // We catch all exceptions in case of issues with ITCEventLog or a copy of non-ITC code
                // under WinXP/CE
                this.Number = 0;
                this.m_logIsAvailable = false;
            }
        }

        /// <summary>
        /// Constructor for using an existing (already registered) facilityNumber.
        /// Unnecessary _when running on an ITC device_.
        /// Requires a unique instance number in the range 0..MaxFacilityNumber.
        /// </summary>
        public EventLogFacility(int facilityNumber)
        {
            if (facilityNumber < 0 || facilityNumber >= MaxFacilityNumber)
                throw new ArgumentOutOfRangeException("facilityNumber");
            this.Number = facilityNumber;
            try
            {
                // The following line is used to detect if the log is available. (MC70 vs. Emulator.)
                ITCIsEventLogged(0);
                this.m_logIsAvailable = true;
            }
            catch
            {
                // When running on the desktop, ITCIsEventLogged throws a .net DllNotFoundException
                // in WinXp. In CE, the function is still acccessible, but throws a 
                // NotImplementedException.
                // We catch all exceptions in case of issues with ITCEventLog or a copy of non-ITC code
                // under WinXP/CE
                this.m_logIsAvailable = false;
            }
        }

        /// <summary>
        /// Constructor that registers a new facility using a specified facilityNumber.
        /// <p>
        /// Requires a unique instance number in the range 0..MaxFacilityNumber.
        /// </summary>
        public EventLogFacility(string facilityName, int facilityNumber)
        {
            if (facilityNumber < 0 || facilityNumber >= MaxFacilityNumber)
                throw new ArgumentOutOfRangeException("facilityNumber");
            // Number must be set before SelfRegisterFacility. That method stores Number when the
            // registry has no value, and replaces it with the stored value otherwise.
            this.Number = facilityNumber;
            this.Name = facilityName;
            this.SelfRegisterFacility();
            // Only NotImplementedException is absorbed here. Any other failure of the probe, such
            // as a missing DLL, propagates out of this constructor.
            try
            {
                // The following line is used to detect if the log is available. (MC70 vs. Emulator.)
                ITCIsEventLogged(0);
                this.m_logIsAvailable = true;
            }
            catch (NotImplementedException)
            {
            }
        }
        #endregion    // constructors
        #region Properties
        /// <summary>
        /// Returns true if eventlogging is available; false otherwise.
        /// </summary>
        public bool LogIsAvailable
        {
            get { return m_logIsAvailable; }
        }

        /// <summary>
        /// The instance number of this facility
        /// </summary>
        public int Number
        {
            get { return m_facilityNumber; }
            private set { m_facilityNumber = value; }
        }

        /// <summary>
        /// The name of this facility
        /// </summary>
        public string Name
        {
            get { return m_facilityName; }
            private set { m_facilityName = value; }
        }
        #endregion // Properties
        #region private methods
        /// <summary>
        /// Self-registers the facility name in the registry. This call is redundant
        /// if the required facility registry entry has been made by setup or installation.<p>
        /// Failure in this method (such as when running in a non-Administrator mode) are
        /// essentially ignored.
        /// </summary>
        private void SelfRegisterFacility()
        {
            try
            {
                // Needs write access to HKEY_LOCAL_MACHINE. Without it the exception is swallowed
                // and Number stays as passed.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(facilitiesSubkeyPath + this.Name);
                object facilityNumber = key.GetValue(String.Empty);
                // A stored value that is not an int makes the cast throw, which is also swallowed
                // and leaves Number unchanged.
                if (facilityNumber == null)
                    key.SetValue(String.Empty, Number);
                else
                    Number = (int)facilityNumber;
            }
            catch
            {	// Ignore exceptions if we can't create the subkey.
                // For example, if we're running in non-admin mode.
            }
        }
        #endregion // private methods

        #region public methods
        /// <summary>
        /// Creates a zone with a specific index.
        /// <p>
        /// A Facility may have max of 32 zones. Throws ArgumentOutOfRangeException if index
        /// is not in the range 0..MaxZonesPerFacility. Throws ArgumentException if
        /// the index is already used by another zone.
        /// </summary> 
        public EventLogZone CreateZone(string name, int index)
        {
            if (index < 0 || index >= MaxZonesPerFacility)
                throw new ArgumentOutOfRangeException("index");

            // Checked here so that a duplicate index reports ArgumentException; ReserveZone would
            // report ArgumentOutOfRangeException instead.
            if (zones[index] != null)
                throw new ArgumentException(String.Format("Zone index {0:d} is already used", index), "index");

            EventLogZone z = new EventLogZone(name, index, this);
            zones[index] = z;
            return z;
        }

        /// <summary>
        /// Creates a zone on the next free index in sequentional allocation pattern.
        /// <p>
        /// A facility has a maximum of EventLogFacility.MaxZonesPerFacility. Attempts to create more
        /// cause an OverflowException to be thrown.
        /// </summary> 
        public EventLogZone CreateZone(string name)
        {
            int index = -1;
            // Wrap-around search starting at the last reserved index. With lastIndex 10 and slot 4
            // free, slots 10, 11 and onward are tried first, so 4 is only reached after wrapping
            // past 31.
            for (int i = 0; i < MaxZonesPerFacility; i++)
            {
                if (zones[(i + lastIndex) % MaxZonesPerFacility] == null)
                {
                    index = (i + lastIndex) % MaxZonesPerFacility;
                    break;
                }
            }

            if (index == -1)
                throw new OverflowException(String.Format("all zones have been allocated"));

            // Not stored here; the EventLogZone constructor reserves the slot and updates
            // lastIndex.
            EventLogZone z = new EventLogZone(name, index, this);
            return z;
        }

        /// <summary>
        /// Reserved a zone instance number. Called by the EventLogZone constructor
        /// </summary>
        public void ReserveZone(EventLogZone zone, int index)
        {
            // A taken index also reports ArgumentOutOfRangeException.
            if (index < 0 || index >= MaxZonesPerFacility || zones[index] != null)
                throw new ArgumentOutOfRangeException("index");
            zones[index] = zone;
            lastIndex = index;
        }
        #endregion // public methods
    }
    #endregion // EventLogFacility

    #region EventLogZone
    /// <summary>
    /// A log zone represents a level of granularity within a facility (similar to a
    /// component, layer, or functional group in your system).
    /// <p>
    /// A facility may have a maximum of 32 log zones. 
    /// <p>
    /// This class wraps ITCEventLog.dll.
    /// </summary>
    /// 
    /// <seealso cref="EventLogFacility" />
    public class EventLogZone
    {

        #region Imported Methods
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCIsEventLogged")]
        private static extern int ITCIsEventLogged(UInt32 dwEvent);
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCLogString")]
        private static extern int ITCLogString(uint dwEvent, Byte[] format, [MarshalAs(UnmanagedType.LPWStr)] string message);
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCRegisterZone")]
        public static extern int ITCRegisterZone([MarshalAs(UnmanagedType.LPWStr)]string facilityName, [MarshalAs(UnmanagedType.LPWStr)]string zoneName, int zoneIndex);
        [DllImport("ITCEventLog.dll", EntryPoint = "ITCLogObject")]
        private static extern uint ITCLogObject(uint dwEvent, Byte[] caption, Byte[] type, Byte[] obj, int length);
        #endregion
        #region private fields
        /// <summary>
        /// Shared format argument for every native string-logging call. The message itself goes as
        /// the separate string argument.
        /// </summary>
        private static Byte[] percentls = new Byte[] { 0x25, 0x6C, 0x73, 0 };
        /// <summary>
        /// Event id without severity: the facility number sits in bits 16-26 and the zone index in
        /// bits 11-15. Each call ORs the severity into bits 28-31. Example: facility 5, zone 2,
        /// Error (12) gives 0x00050000 | 0x00001000 | 0xC0000000 = 0xC0051000.
        /// </summary>
        private uint partialEventId;
        #endregion // private fields
        #region Constructors
        /// <summary>
        /// Constructor that registers a new log zone instance, to a specified index location
        /// in the owning parent facility.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// An index outside the range 0..EventLogFacility.MaxZonesPerFacility, or an index already in use
        /// </exception>
        public EventLogZone(string name, int index, EventLogFacility facility)
        {
            // Reserved first, so a bad or taken index throws before any field is set or anything
            // is registered.
            facility.ReserveZone(this, index);

            this.Name = name;
            this.Facility = facility;

            partialEventId = (uint)(facility.Number << 16 | index << 11);
            // When false, every logging method returns without calling into the native DLL.
            this.LogIsAvailable = facility.LogIsAvailable;

            if (this.LogIsAvailable)           // Registers a new log zone if facility supports ITCEventLog
            {
                // A facility built from a number alone has no name, so its zones are not
                // registered natively.
                if (facility.Name != null)
                {
                    try
                    {
                        ITCRegisterZone(facility.Name, name, index);
                    }
                    catch
                    {	// Ignore exceptions if we can't create the zone. Do noting.
                    }
                }
            }
        }
        #endregion // constructors
        #region Properties
        /// <summary>
        /// The log zone name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// If ITCEventLog.dll is not supported by OS, the zone is not an EventLogZone
        /// or if some issue prevents the zone register,  LogIsAvailable returns false.
        /// </summary>
        public bool LogIsAvailable { get; private set; }

        private EventLogFacility Facility { get; set; }
        #endregion // Properties
        #region public methods
        /// <summary>
        /// Write log data as a strig if LogIsAvailable and event is logged
        /// </summary>
        public void LogString(EventLog.Severity severity, string message)
        {
            uint ev;
            // Error and Fatal shift into the int sign bit. The cast to uint keeps the same bits
            // that the other overloads get by casting before the shift.
            ev = partialEventId | (uint)((int)severity << 28);
            // LogIsAvailable is tested first, so the native probe is skipped when logging is
            // unavailable.
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                ITCLogString(ev, percentls, message);
            }
        }

        /// <summary>
        /// Writes a formatted log message if LogIsAvailable and event is logged
        /// </summary>
        public void LogString(EventLog.Severity severity, string format, object arg0)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                // Formatting happens only for events that will actually be written.
                string message = string.Format(format, arg0);
                ITCLogString(ev, percentls, message);
            }
        }

        /// <summary>
        /// Writes a formatted log message if LogIsAvailable and event is logged
        /// </summary>
        public void LogString(EventLog.Severity severity, string format, object arg0, object arg1)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                string message = string.Format(format, arg0, arg1);
                ITCLogString(ev, percentls, message);
            }
        }

        /// <summary>
        /// Writes a formatted log message if LogIsAvailable and event is logged
        /// </summary>
        public void LogString(EventLog.Severity severity, string format, object arg0, object arg1, object arg2)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                string message = string.Format(format, arg0, arg1, arg2);
                ITCLogString(ev, percentls, message);
            }
        }

        /// <summary>
        /// Writes a formatted log message if LogIsAvailable and event is logged
        /// </summary>
        public void LogString(EventLog.Severity severity, string format, object[] args)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                string message = string.Format(format, args);
                ITCLogString(ev, percentls, message);
            }
        }

        /// <summary>
        /// Writes arbitrary data to a log if ITCEventLog.dll is supported by OS and event is logged
        /// </summary>
        public void LogObject(EventLog.Severity severity, string type, string caption, Byte[] obj)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            if (LogIsAvailable && ITCIsEventLogged(ev) != 0)
            {
                // Both strings are UTF-8 with an explicit terminating zero for the native side.
                // When the event is logged, obj must not be null, since obj.Length would throw.
                Byte[] captionZe = System.Text.Encoding.UTF8.GetBytes(caption + '\0');
                Byte[] typeZe = System.Text.Encoding.UTF8.GetBytes(type + '\0');
                ITCLogObject(ev, captionZe, typeZe, obj, obj.Length);
            }
        }

        /// <summary>
        /// Check if an event of a certain severity is being logged
        /// </summary>
        public bool IsEventLogged(EventLog.Severity severity)
        {
            uint ev;
            ev = partialEventId | (uint)(severity) << 28;
            return (LogIsAvailable && 0 != ITCIsEventLogged(ev));
        }
        #endregion // methods
    }
    #endregion // ITCEventLogZone
    #endregion // Event Logging
}
