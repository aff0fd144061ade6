using System.Diagnostics;

namespace pelretix.Libs.Diagnostics
{
    /// <summary>
    /// Writes entries to the event log under the caller's source name.
    /// </summary>
    public static class Log
    {
        public static void WriteEntry(string source, string message, EventLogEntryType type, int eventId)
        {
            EventLog.WriteEntry(source, message, type, eventId);
        }
    }
}
