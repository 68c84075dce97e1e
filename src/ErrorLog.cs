/*
 * Keeps an in-memory, numbered log of messages, warnings and errors, and tells attached observers
 * after each write unless notification is switched off for that write. Every write, read and clear
 * takes the one static lock. Writes append under the lock and release it before observers are
 * called. Ids come from a single running count shared by all three kinds, so they follow insertion
 * order across kinds. Readers get either the stored entries in a new list, or fresh copies
 * renumbered from 1 in an ObservableCollection.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lansano.Library.Component.Utils;

namespace Lansano.Library.Component.ErrorLog
{
    /// <summary>
    /// The log operations are implemented explicitly, so callers reach them only through an
    /// IErrorLog reference, while the observer members are public.
    /// </summary>
    public class ErrorLog : IErrorLog, ISubject
    {
        /// <summary>
        /// Static, so every instance appends, reads and clears under one shared lock.
        /// </summary>
        private static object syncLock = new object();
        /// <summary>
        /// Per-kind totals, each raised by one write and all reset by Clear, so together they
        /// always equal m_count.
        /// </summary>
        private int m_errors;
        private int m_warnings;
        private int m_messages;
        /// <summary>
        /// Running number behind each new Id: the next entry gets m_count + 1, so the first entry
        /// after construction or Clear has Id 1.
        /// </summary>
        private int m_count;
        private List<LogEntry> m_log;
        /// <summary>
        /// Default used by the overloads that take no notify argument; true until a caller sets
        /// IErrorLog.Notify.
        /// </summary>
        private bool m_notify = true;

        /// <summary>
        /// Created on the first Attach; while it is null, Notify returns at once.
        /// </summary>
        private List<IObserver> m_observers = null;
        /// <summary>
        /// Last state passed to Notify while observers were attached; it stays empty until that
        /// first happens.
        /// </summary>
        private string m_subjectState = "";

        public ErrorLog()
        {
            m_log = new List<LogEntry>();
        }
        #region IErrorLog Members

        int IErrorLog.Count
        {
            get { return m_log.Count; }
        }

        int IErrorLog.Errors
        {
            get { return m_errors; }
        }

        int IErrorLog.Warnings
        {
            get { return m_warnings; }
        }

        int IErrorLog.Messages
        {
            get { return m_messages; }
        }

        bool IErrorLog.Notify
        {
            get { return m_notify; }
            set { m_notify = value; }
        }

        void IErrorLog.Message(string text)
        {
            Message(text, m_notify);
        }

        void IErrorLog.Error(string text)
        {
            Error(text, m_notify);
        }

        void IErrorLog.Warning(string text)
        {
            Warning(text, m_notify);
        }

        void IErrorLog.Message(string text, bool notify)
        {
            Message(text, notify);
        }

        void IErrorLog.Error(string text, bool notify)
        {
            Error(text, notify);
        }

        void IErrorLog.Warning(string text, bool notify)
        {
            Warning(text, notify);
        }

        ObservableCollection<LogEntry> IErrorLog.GetLogCollection()
        {
            return GetLogCollection();
        }

        List<LogEntry> IErrorLog.GetLog()
        {
            return GetLog();
        }

        ObservableCollection<LogEntry> IErrorLog.GetMessageCollection()
        {
            return GetMessageCollection();
        }

        List<LogEntry> IErrorLog.GetMessages()
        {
            return GetMessages();
        }

        ObservableCollection<LogEntry> IErrorLog.GetWarningCollection()
        {
            return GetWarningCollection();
        }

        List<LogEntry> IErrorLog.GetWarnings()
        {
            return GetWarnings();
        }

        ObservableCollection<LogEntry> IErrorLog.GetErrorCollection()
        {
            return GetErrorCollection();
        }

        List<LogEntry> IErrorLog.GetErrors()
        {
            return GetErrors();
        }

        LogEntry IErrorLog.GetLastEntry()
        {
            return GetLastEntry();
        }

        LogEntry IErrorLog.GetLastMessage()
        {
            // Returns null when no message exists, unlike GetLastEntry, which returns a
            // placeholder entry on an empty log.
            return GetMessages().LastOrDefault();
        }

        LogEntry IErrorLog.GetLastWarning()
        {
            return GetWarnings().LastOrDefault();
        }

        LogEntry IErrorLog.GetLastError()
        {
            return GetErrors().LastOrDefault();
        }

        void IErrorLog.Clear()
        {
            Clear();
        }
        #endregion

        #region ISubject Membres

        /// <summary>
        /// Observers read this after their Subject is set to this log, to tell which kind of write
        /// triggered the update.
        /// </summary>
        public string State
        {
            get { return m_subjectState; }
        }

        public void Attach(IObserver observer)
        {
            if (m_observers == null)
            {
                m_observers = new List<IObserver>();
            }
            // There is no duplicate check: attaching the same observer twice makes it receive each
            // update twice, and one Detach removes only one occurrence.
            m_observers.Add(observer);
        }

        public void Detach(IObserver observer)
        {
            if (m_observers == null)
            {
                return;
            }
            m_observers.Remove(observer);
        }

        public void Notify(string state)
        {
            if (m_observers == null)
            {
                return;
            }
            // Set before the loop so that every observer's Update sees the new state.
            m_subjectState = state;
            // Iterates over a copy, so an observer may Attach or Detach during Update without
            // breaking the enumeration of the list.
            foreach (var observer in m_observers.ToArray())
            {
                // Assigning the subject before each Update lets an observer tell which log raised
                // the update.
                observer.Subject = this;
                observer.Update();
            }
        }

        #endregion

        private void Message(string text, bool notify)
        {
            lock (syncLock)
            {
                // The Id is read before the increment; for example, with three entries already
                // logged, this message gets Id 4.
                m_log.Add(new LogEntry(m_count + 1, LogPriority.Message, text));
                m_count++;
                m_messages++;
            }
            // This runs after the lock is released, so observer code never executes while the
            // shared lock is held. With no observers attached, the call does nothing.
            if (notify == true)
            {
                Notify("MessageLogUpdate");
            }
        }

        /// <summary>
        /// Same steps as Message, but the entry is counted as an error and announced with its own
        /// state string.
        /// </summary>
        private void Error(string text, bool notify)
        {
            lock (syncLock)
            {
                m_log.Add(new LogEntry(m_count + 1, LogPriority.Error, text));
                m_count++;
                m_errors++;
            }
            if (notify == true)
            {
                Notify("ErrorLogUpdate");
            }
        }

        private void Warning(string text, bool notify)
        {
            lock (syncLock)
            {
                m_log.Add(new LogEntry(m_count + 1, LogPriority.Warning, text));
                m_count++;
                m_warnings++;
            }
            if (notify == true)
            {
                Notify("WarningLogUpdate");
            }
        }

        /// <summary>
        /// Builds fresh LogEntry copies numbered 1, 2, 3 in log order, so editing them leaves the
        /// stored entries untouched.
        /// </summary>
        private ObservableCollection<LogEntry> GetLogCollection()
        {
            int index = 1;

            ObservableCollection<LogEntry> collection = new ObservableCollection<LogEntry>();

            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    collection.Add(new LogEntry(index++, entry.Priority, entry.Description));
                }
            }
            return collection;
        }

        private List<LogEntry> GetLog()
        {
            // The new list holds the same LogEntry objects. Adding or removing items doesn't touch
            // the log, but setting an entry's properties changes the stored entry.
            List<LogEntry> log = new List<LogEntry>();
            lock (syncLock)
            {
                log.AddRange(m_log);
            }
            return log;
        }

        private ObservableCollection<LogEntry> GetMessageCollection()
        {
            // Numbering restarts at 1 within the filtered set: for a log of message Id 1, error Id
            // 2 and message Id 3, this returns messages with Ids 1 and 2.
            int index = 1;
            ObservableCollection<LogEntry> collection = new ObservableCollection<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Message)
                    {
                        collection.Add(new LogEntry(index++, entry.Priority, entry.Description));
                    }
                }
            }
            return collection;
        }

        private List<LogEntry> GetMessages()
        {
            // Keeps the stored entries with their original Ids; in the same example, the messages
            // keep Ids 1 and 3.
            List<LogEntry> log = new List<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Message) log.Add(entry);
                }
            }
            return log;
        }

        private ObservableCollection<LogEntry> GetWarningCollection()
        {
            int index = 1;
            ObservableCollection<LogEntry> collection = new ObservableCollection<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Warning)
                    {
                        collection.Add(new LogEntry(index++, entry.Priority, entry.Description));
                    }
                }
            }
            return collection;
        }

        private List<LogEntry> GetWarnings()
        {
            List<LogEntry> log = new List<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Warning) log.Add(entry);
                }
            }
            return log;
        }

        private ObservableCollection<LogEntry> GetErrorCollection()
        {
            int index = 1;
            ObservableCollection<LogEntry> collection = new ObservableCollection<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Error)
                    {
                        collection.Add(new LogEntry(index++, entry.Priority, entry.Description));
                    }
                }
            }
            return collection;
        }

        private List<LogEntry> GetErrors()
        {
            List<LogEntry> log = new List<LogEntry>();
            lock (syncLock)
            {
                foreach (LogEntry entry in m_log)
                {
                    if (entry.Priority == LogPriority.Error) log.Add(entry);
                }
            }
            return log;
        }

        private LogEntry GetLastEntry()
        {
            lock (syncLock)
            {
                // An empty log yields a placeholder with Id 0, priority Invalid and empty text
                // instead of null.
                return (m_log.Count > 0) ? m_log[(m_log.Count - 1)] : new LogEntry(0, LogPriority.Invalid, "");
            }
        }

        private void Clear()
        {
            // Resets the running number and the per-kind counters, so the next entry gets Id 1.
            lock (syncLock)
            {
                m_count = 0;
                m_errors = 0;
                m_warnings = 0;
                m_messages = 0;
                // Observers are not told about the clear, and both the attached observers and the
                // Notify setting stay as they are.
                m_log.Clear();
            }
        }
    }
}
