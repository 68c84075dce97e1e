/*
 * Runs a short demo of the error log. Main creates an ErrorLog, attaches a ConsoleObserver and
 * appends one message, one warning and one error. After each append the observer prints the log's
 * state and its newest entry. Main then prints the four counters and walks the copied entry
 * collection.
 */
using System;
using Lansano.Library.Component.ErrorLog;
using Lansano.Library.Component.Utils;

namespace ErrorLogExample
{
    /// <summary>
    /// The caller's observer: prints the log's state and its last entry on each update.
    /// </summary>
    public class ConsoleObserver : IObserver
    {
        private ISubject m_subject;

        public ISubject Subject
        {
            get { return m_subject; }
            set { m_subject = value; }
        }

        public void Update()
        {
            // The cast works because the log assigns itself to Subject before it calls Update.
            LogEntry last = ((IErrorLog)m_subject).GetLastEntry();
            Console.WriteLine("{0}: {1} {2} {3}", m_subject.State, last.Id, last.Priority, last.Description);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            ErrorLog errorLog = new ErrorLog();
            IErrorLog log = errorLog;
            errorLog.Attach(new ConsoleObserver());

            log.Message("Started");
            log.Warning("Disk almost full");
            log.Error("File not found");

            Console.WriteLine("Count {0}, Errors {1}, Warnings {2}, Messages {3}", log.Count, log.Errors, log.Warnings, log.Messages);
            foreach (LogEntry entry in log.GetLogCollection())
            {
                Console.WriteLine("{0} {1} {2}", entry.Id, entry.Priority, entry.Description);
            }
        }
    }
}
