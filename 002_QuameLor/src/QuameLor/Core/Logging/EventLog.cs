/*
 * Writes messages, warnings, errors and exceptions to the Windows Application event log, under a
 * source name stored earlier with EventLogConfig.SetSource. Each EventLogger method opens the log,
 * sets the source and writes one event with its own event ID and category from EventLogConfig.
 * Common.AppVersion is always the last insertion string. Every exception is swallowed, so a
 * logging call never throws to its caller.
 */
using System;
using System.Diagnostics;

namespace QuameLor.Core.Logging {
    public static class EventLogger {

        public static void LogMessage(string msg) {
            try {
                using (EventLog eventLog = new EventLog(EventLogConfig.LOG_NAME)) {
                    eventLog.Source = EventLogConfig.GetSource();
                    // The two insertion strings are msg followed by Common.AppVersion. The warning
                    // and error variants below use the same order.
                    eventLog.WriteEvent(new EventInstance(EventLogConfig.MessageID.MESSAGE, EventLogConfig.Category.MESSAGE, EventLogEntryType.Information), msg, Common.AppVersion);
                }
            } catch (Exception) {
                // Discard all exceptions
            }
        }

        public static void LogWarning(string warn) {
            try {
                using (EventLog eventLog = new EventLog(EventLogConfig.LOG_NAME)) {
                    eventLog.Source = EventLogConfig.GetSource();
                    eventLog.WriteEvent(new EventInstance(EventLogConfig.MessageID.WARNING, EventLogConfig.Category.WARNING, EventLogEntryType.Warning), warn, Common.AppVersion);
                }
            } catch (Exception) {
                // Discard all exceptions
            }
        }

        public static void LogError(string err) {
            try {
                using (EventLog eventLog = new EventLog(EventLogConfig.LOG_NAME)) {
                    eventLog.Source = EventLogConfig.GetSource();
                    eventLog.WriteEvent(new EventInstance(EventLogConfig.MessageID.ERROR, EventLogConfig.Category.ERROR, EventLogEntryType.Error), err, Common.AppVersion);
                }
            } catch (Exception) {
                // Discard all exceptions
            }
        }

        public static void LogException(Exception ex) {
            try {
                using (EventLog eventLog = new EventLog(EventLogConfig.LOG_NAME)) {
                    eventLog.Source = EventLogConfig.GetSource();
                    // Exception events carry three insertion strings: the short message, the full
                    // ToString text with its stack trace, and then the version. A null ex throws
                    // inside the try and is swallowed, so nothing is logged.
                    eventLog.WriteEvent(new EventInstance(EventLogConfig.MessageID.EXCEPTION, EventLogConfig.Category.EXCEPTION, EventLogEntryType.Error), ex.Message, ex.ToString(), Common.AppVersion);
                }  
            } catch (Exception) {
                // Discard all exceptions
            }
        }

        public static void LogUnhandledException(Exception ex) {
            try {
                using (EventLog eventLog = new EventLog(EventLogConfig.LOG_NAME)) {
                    eventLog.Source = EventLogConfig.GetSource();
                    eventLog.WriteEvent(new EventInstance(EventLogConfig.MessageID.UNHANDLED_EXCEPTION, EventLogConfig.Category.UNHANDLED_EXCEPTION, EventLogEntryType.Error), ex.Message, ex.ToString(), Common.AppVersion);
                }
            } catch (Exception) {
                // Discard all exceptions
            }
        }
    }

    public static class EventLogConfig {
        public const string LOG_NAME = "Application";

        /// <summary>
        /// Every EventLogger call shares this value and reads it on each write. It stays null until
        /// SetSource runs.
        /// </summary>
        private static string _source;
        public static void SetSource(string source) {
            _source = source;
        }
        public static string GetSource() {
            return _source;
        }

        /// <summary>
        /// Categories 1–5 pair one-to-one with MessageID values 90–94, one pair for each event kind
        /// in EventLogger.
        /// </summary>
        public static class Category {
            public const int MESSAGE = 1;
            public const int WARNING = 2;
            public const int ERROR = 3;
            public const int EXCEPTION = 4;
            public const int UNHANDLED_EXCEPTION = 5;
        }

        public static class MessageID {
            public const int MESSAGE = 90;
            public const int WARNING = 91;
            public const int ERROR = 92;
            public const int EXCEPTION = 93;
            public const int UNHANDLED_EXCEPTION = 94;
        }
    }

}
