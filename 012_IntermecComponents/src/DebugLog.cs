namespace Intermec.Components
{
    using System;
    using System.IO;

    /// <summary>
    /// Logging object to log messages and errors to file.
    /// <para>
    /// WARNING: Every log operation is written to the file immediately.  This is a
    /// pretty serious performance hit.  Be careful when coding to not call it
    /// so often it slows down the system too much.
    /// </para>
    /// </summary>
    public sealed class DebugLog
    {
        /// <summary>
        /// Available log levels.
        /// </summary>
        /// <remarks>Order of the enumerations is significant, from least to 
        /// highest priority.
        /// If new log levels are to be added, care must be taken not to break
        /// the significance of the ordering of the enumerations NOR should you attempt
        /// rearrange the sequencing of the existing enumerations.</remarks>
        public enum LOGLEVEL
        {
            /// <summary>
            /// Only serious errors are logged
            /// </summary>
            LogErrors = 0,
            /// <summary>
            /// Warnings, plus errors are logged
            /// </summary>
            LogWarnings,
            /// <summary>
            /// Debug info, plus warnings and errors are logged
            /// </summary>
            LogDebug,
            /// <summary>
            /// Most useful information, plus debug, warnings, and errors are logged
            /// </summary>
            LogMessages,
            /// <summary>
            /// Everything will be logged
            /// </summary>
            LogAlways,
            // Names that callers use for the levels above
            ERROR = LogErrors, Error = LogErrors, LOGLEVEL_ERROR = LogErrors, LOG_ERROR = LogErrors, LOG_ERR = LogErrors,
            LOGERRORS = LogErrors, LOGERROR = LogErrors, DLERR = LogErrors, CRITICAL = LogErrors, LOGLEVEL_CRITICAL = LogErrors,
            ALERT = LogErrors, MINIMAL = LogErrors, LOG_LEVEL_0 = LogErrors,
            WARNING = LogWarnings, WARN = LogWarnings, LOG_WARN = LogWarnings, LOGWARNINGS = LogWarnings, LOGLEVEL_WARN = LogWarnings,
            DEBUG = LogDebug, Debug = LogDebug, LOGLEVEL_DEBUG = LogDebug, TRACE = LogDebug, LOGLEVEL_VERBOSE = LogDebug,
            INFO = LogMessages, INFORM = LogMessages, LOGLEVELINFORM = LogMessages, LOGLEVEL_INFO = LogMessages,
            LOGLEVEL_INFORMATION = LogMessages, NOTE = LogMessages, COMM = LogMessages, DLINFO = LogMessages,
            ALWAYS = LogAlways, LOG_ALWAYS = LogAlways, MUST = LogAlways, PROD = LogAlways, LOG_LEVEL_4 = LogAlways
        }



        /// <summary>
        /// When any handler is attached, every entry goes to the handlers instead of the file, and
        /// level filtering is skipped.
        /// </summary>
        public static event DebugLog.LogEventHandler logData = null;

        public delegate void LogEventHandler(object sender, string msg);

        #region Member Data Block
        /// <summary>
        /// Defines the default base name for the log file.
        /// </summary>
        private static string m_LogName = "IntermecComponents.log";

        /// <summary>
        /// Defines the default location for the log file
        /// </summary>
        private static string m_LogPath = string.Empty;

        /// <summary>
        /// Defines the default base name for the log file.
        /// Long ago, the original RFTMCL.LOG would get so large that it would get slow and sometimes even chew up
        /// all the remaining memory.  At that point you'd have to delete it to gather useful information
        /// which was a real pain because the log file was usually stored in RAM and disappeared after a cold-boot.
        /// This Backup log saves the information that would otherwise be lost.
        /// </summary>
        private static string m_BackupLogName = "IntermecComponentsBackup.log";              // *** NEVER CHANGE THIS!! ***
        private static string m_LogPathAndName = string.Empty;
        private static string m_BackupLogPathAndName = string.Empty;
        /// <summary>
        /// 100 KB, so with the backup at most about twice this is kept on disk.
        /// </summary>
        private static long m_MaxLogSize = (1024 * 100);  // 100k max size for log by default

        /// <summary>
        /// Default log level setting
        /// </summary>
        private static LOGLEVEL m_LogLevel = LOGLEVEL.LogAlways;
        #endregion
        #region Properties
        public static LOGLEVEL LogLevel
        {
            get { return m_LogLevel; }
            set { m_LogLevel = value; }
        }

        /// <summary>
        /// Gets or sets the log path be used.  Also makes sure the log path exists and creates the
        /// full log file path and backup path.
        /// </summary>
        /// <remarks>The log path will default to the current working directory if not yet
        /// specified and there is an attempt to read it.</remarks>
        public static string LogPath
        {
            get
            {
                // Falls back to the working directory only when the getter is read; the path
                // properties below read the field directly and may combine with an empty path.
                if (m_LogPath.Length < 1)
                {
                    m_LogPath = ReflectionHelper.GetCurrentDirectory();
                }
                return m_LogPath;
            }
            set
            {
                m_LogPath = value;
                try
                {
                    // make sure the directory exists
                    if (!Directory.Exists(m_LogPath))
                    {
                        Directory.CreateDirectory(m_LogPath);
                    }
                }
                catch
                {
                    // if any kind of exception, then don't use this path
                    m_LogPath = ".";
                }

                // reset the full log path file name
                m_LogPathAndName = Path.Combine(m_LogPath, LogName);
                // Both full paths are rebuilt so later writes use the new directory.
                m_BackupLogPathAndName = Path.Combine(m_LogPath, BackupLogName);
            }
        }

        public static string LogPathAndName
        {
            get
            {
                if (m_LogPathAndName.Length < 1)
                {
                    m_LogPathAndName = Path.Combine(m_LogPath, m_LogName);
                }

                return m_LogPathAndName;
            }
        }

        public static string BackupLogPathAndName
        {
            get
            {
                if (m_BackupLogPathAndName.Length < 1)
                {
                    m_BackupLogPathAndName = Path.Combine(m_LogPath, m_BackupLogName);
                }

                return m_BackupLogPathAndName;
            }
        }

        /// <summary>
        /// Gets or sets the Log name.  Setting this property will immediately re-set
        /// the LogPathAndName to refelct the new log name.
        /// </summary>
        /// <remarks>If sometime later the Log Path is set (LogPath property)
        /// then the LogPathAndName will be updated again.</remarks>
        public static string LogName
        {
            get
            {
                return m_LogName;
            }
            set
            {
                m_LogName = value;
                m_LogPathAndName = Path.Combine(m_LogPath, m_LogName);
            }
        }

        /// <summary>
        /// Gets or sets the backup log name.  Setting this property will immediately re-set
        /// the BackupLogPathAndName to refelct the new backup log name.
        /// </summary>
        /// <remarks>If sometime later the Log Path is set (LogPath property)
        /// then the BackupLogPathAndName will be updated again.</remarks>
        public static string BackupLogName
        {
            get
            {
                return m_BackupLogName;
            }
            set
            {
                m_BackupLogName = value;
                m_BackupLogPathAndName = Path.Combine(m_LogPath, m_BackupLogName);
            }
        }

        /// <summary>
        /// Gets or sets the maximum log size.
        /// </summary>
        public static long MaxLogSize
        {
            get
            {
                return m_MaxLogSize;
            }
            set
            {
                m_MaxLogSize = value;
            }
        }
        #endregion
        #region Public Methods
        public static void Write(string logEntry)
        {
            Write(LOGLEVEL.LogDebug, logEntry, DateTime.Now);
        }

        public static void Write(Exception error)
        {
            if (error != null)
            {
                Write(LOGLEVEL.LogErrors, error.ToString(), DateTime.Now);
            }
        }

        public static void Write(LOGLEVEL logLevel, string logEntry)
        {
            Write(logLevel, logEntry, DateTime.Now);
        }

        public static void Write(LOGLEVEL logLevel, string logEntry, DateTime eventTime)
        {
            if (logData != null)
            {
                logData.Invoke(null, CreateLogLine(logEntry, logLevel, eventTime));
                return;
            }
            // Only log if loglevel was set at required level
            if (logLevel <= m_LogLevel || logLevel == LOGLEVEL.LogAlways)
            {
                // If the log file exceeds the max size, move it to the backup and
                // start over
                FileInfo f = new FileInfo(LogPathAndName);
                // Rotation keeps only one older copy: the previous backup is deleted before the
                // current log takes its name.
                if (f.Exists && f.Length >= MaxLogSize)
                {
                    System.IO.File.Delete(BackupLogPathAndName);
                    System.IO.File.Move(LogPathAndName, BackupLogPathAndName);
                }

                // Create the log line
                string LogLine = CreateLogLine(logEntry, logLevel,
                                   eventTime);
                bool WriteSuccessful = false;
                // Tries at most twice, because the append can fail while the file is briefly held
                // elsewhere. A failure after both tries is silently lost.
                for (int Pass = 0; (Pass < 2 && !WriteSuccessful); Pass++)
                {
                    try
                    {
                        // Uses the field rather than LogPathAndName; this matches only once that
                        // property or a setter has filled it in, which the size check above does.
                        StreamWriter LogWriter = System.IO.File.AppendText(m_LogPathAndName);
                        LogWriter.WriteLine(LogLine);
                        LogWriter.Close();
                        WriteSuccessful = true;
                    }
                    catch { }
                }
            }
        }
        #endregion
        #region Private Methods
        private static string CreateLogLine(string logEntry, LOGLEVEL logLevel, DateTime eventTime)
        {
            // Stop any error in the logEntry from messing up the CreateLogLine method
            if (string.IsNullOrEmpty(logEntry))
            {
                logEntry = "(null entry!)";
            }

            DateTime serverTime = eventTime;
            // DateTime.MinValue marks an unset time and is replaced with the current time.
            if (serverTime == DateTime.MinValue)
            {
                serverTime = DateTime.Now;
            }
            string logLine;
            // Milliseconds since boot; this lets entries within the same second be ordered.
            int tickCount = Environment.TickCount;
            logLine = String.Format("{0} ({1}) {2}: {3}", serverTime.ToString("MM/dd/yyyy HH:mm:ss"), tickCount, logLevel, logEntry);
            return logLine;
        }
        #endregion

    }
}
