/*
 * Defines one log record: a priority, a numeric Id and a text, all settable after construction.
 */
namespace Lansano.Library.Component.ErrorLog
{
    public enum LogPriority
    {
        Error,
        Warning,
        Message,
        /// <summary>
        /// ErrorLog uses this only for the placeholder that GetLastEntry returns when the log is
        /// empty.
        /// </summary>
        Invalid
    }

    public class LogEntry
    {
        private LogPriority m_priority;
        private int m_id;
        private string m_description;

        public LogPriority Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        /// <summary>
        /// Assigns through the properties without checking any value, so a null description is kept
        /// as it is.
        /// </summary>
        public LogEntry(int id, LogPriority priority, string description)
        {
            Id = id;
            Priority = priority;
            Description = description;
        }
    }
}
