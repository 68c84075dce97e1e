/*
 * Contract for a numbered log of messages, warnings and errors: writing entries, reading the
 * per-kind totals, reading all entries or one kind as lists or ObservableCollections, fetching the
 * latest entry and clearing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lansano.Library.Component.ErrorLog
{
    public interface IErrorLog
    {
        int Count { get; }
        int Errors { get; }
        int Warnings { get; }
        int Messages { get; }
        /// <summary>
        /// Default for the one-argument writers; each two-argument overload overrides it for that
        /// call only.
        /// </summary>
        bool Notify { get; set; }

        void Message(string text);
        void Message(string text, bool notify);
        void Error(string text);
        void Error(string text, bool notify);
        void Warning(string text);
        void Warning(string text, bool notify);
        List<LogEntry> GetLog();
        List<LogEntry> GetMessages();
        List<LogEntry> GetWarnings();
        List<LogEntry> GetErrors();
        LogEntry GetLastEntry();
        LogEntry GetLastMessage();
        LogEntry GetLastWarning();
        LogEntry GetLastError();
        ObservableCollection<LogEntry> GetLogCollection();
        ObservableCollection<LogEntry> GetErrorCollection();
        ObservableCollection<LogEntry> GetWarningCollection();
        ObservableCollection<LogEntry> GetMessageCollection();
        void Clear();
    }
}
