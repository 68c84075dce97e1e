/*
 * xUnit tests for ErrorLog, reached through its IErrorLog and ISubject views. They cover running
 * ids and counters, and the filtered lists, which hold the stored entries in new lists. They also
 * check that collection copies are renumbered, cover last-entry lookups on an empty and a filled
 * log, and check that Clear restarts ids. Further tests cover reads during concurrent appends,
 * observer notification, and the Notify switch against the per-call flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lansano.Library.Component.ErrorLog;
using Lansano.Library.Component.Utils;
using Xunit;

namespace ErrorLogTests
{
    /// <summary>
    /// Records State on each Update, reading it through the Subject that the log assigns.
    /// </summary>
    public class RecordingObserver : IObserver
    {
        public ISubject Subject { get; set; }
        public List<string> States { get; } = new List<string>();

        public void Update()
        {
            States.Add(Subject.State);
        }
    }

    public class ErrorLogTests
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with an empty
        /// log.
        /// </summary>
        private readonly ErrorLog m_errorLog = new ErrorLog();
        private IErrorLog Log => m_errorLog;

        [Fact]
        public void EntriesGetRunningIdsAndCounts()
        {
            Log.Message("m");
            Log.Warning("w");
            Log.Error("e");
            Log.Message("m2");

            // Ids run 1 to 4 in append order across all priorities.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Log.GetLog().Select(e => e.Id));
            Assert.Equal(new[] { LogPriority.Message, LogPriority.Warning, LogPriority.Error, LogPriority.Message },
                Log.GetLog().Select(e => e.Priority));
            Assert.Equal("w", Log.GetLog()[1].Description);
            Assert.Equal(4, Log.Count);
            Assert.Equal(2, Log.Messages);
            Assert.Equal(1, Log.Warnings);
            Assert.Equal(1, Log.Errors);
        }

        [Fact]
        public void ListsGiveStoredEntriesInANewList()
        {
            Log.Error("e");
            Log.Message("m");
            Log.Warning("w");

            List<LogEntry> all = Log.GetLog();
            // Assert.Same shows that the filtered lists hold the same entry objects as GetLog;
            // only the list itself is new.
            Assert.Same(all[0], Log.GetErrors().Single());
            Assert.Same(all[1], Log.GetMessages().Single());
            Assert.Equal(3, Log.GetWarnings().Single().Id);

            // Clearing the returned lists leaves the log's storage intact, so the count stays 3
            // and one message remains.
            all.Clear();
            Log.GetMessages().Clear();
            Assert.Equal(3, Log.Count);
            Assert.Single(Log.GetMessages());
        }

        [Fact]
        public void CollectionsAreCopiesNumberedFromOne()
        {
            Log.Error("e");
            Log.Message("m1");
            Log.Message("m2");

            var messages = Log.GetMessageCollection();
            // Copies are renumbered from 1 within each collection: m1 and m2 get 1 and 2, though
            // their log ids are 2 and 3.
            Assert.Equal(new[] { 1, 2 }, messages.Select(e => e.Id));
            Assert.Equal(new[] { "m1", "m2" }, messages.Select(e => e.Description));
            Assert.Equal(1, Log.GetErrorCollection().Single().Id);
            Assert.Empty(Log.GetWarningCollection());
            Assert.Equal(new[] { 1, 2, 3 }, Log.GetLogCollection().Select(e => e.Id));

            // Changing a copy's Id leaves the stored m1 at its log id 2.
            messages[0].Id = 9;
            Assert.Equal(2, Log.GetMessages()[0].Id);
        }

        [Fact]
        public void LastEntries()
        {
            // On an empty log GetLastEntry returns a placeholder with Invalid priority and Id 0,
            // while the per-priority getters return null.
            LogEntry placeholder = Log.GetLastEntry();
            Assert.Equal(LogPriority.Invalid, placeholder.Priority);
            Assert.Equal(0, placeholder.Id);
            Assert.Equal("", placeholder.Description);
            Assert.Null(Log.GetLastMessage());
            Assert.Null(Log.GetLastWarning());
            Assert.Null(Log.GetLastError());

            Log.Message("m1");
            Log.Warning("w");
            Log.Message("m2");
            Log.Error("e");

            // After m1, w, m2, e, each getter returns the newest entry of its own priority.
            Assert.Equal("e", Log.GetLastEntry().Description);
            Assert.Equal("m2", Log.GetLastMessage().Description);
            Assert.Equal("w", Log.GetLastWarning().Description);
            Assert.Equal("e", Log.GetLastError().Description);
        }

        [Fact]
        public void ClearEmptiesTheLogAndRestartsIds()
        {
            Log.Message("m");
            Log.Error("e");
            // Clear resets the counters and the id sequence, so the next append gets Id 1.
            Log.Clear();

            Assert.Equal(0, Log.Count);
            Assert.Empty(Log.GetLog());
            Assert.Equal(0, Log.Messages);
            Assert.Equal(0, Log.Errors);
            Log.Warning("w");
            Assert.Equal(1, Log.GetLastEntry().Id);
            Assert.Equal(1, Log.Warnings);
        }

        [Fact]
        public async Task GettersReadWhileAnotherThreadAppends()
        {
            // The writer appends 5000 messages without notifying while this thread keeps reading.
            // The test fails if a read throws or an append is lost.
            var writer = Task.Run(() =>
            {
                for (int i = 0; i < 5000; i++)
                {
                    Log.Message("m", false);
                }
            });
            while (!writer.IsCompleted)
            {
                Log.GetMessages();
            }
            await writer;
            Assert.Equal(5000, Log.Messages);
        }

        [Fact]
        public void ObserversAreToldAfterEachAppend()
        {
            ISubject subject = m_errorLog;
            // With no observer attached, Notify leaves State as the empty string.
            subject.Notify("ignored");
            Assert.Equal("", subject.State);

            var observer = new RecordingObserver();
            subject.Attach(observer);
            Log.Error("e");
            Log.Warning("w");
            Log.Message("m");
            Assert.Same(m_errorLog, observer.Subject);
            // Each append sets a priority-specific state before calling Update.
            Assert.Equal(new[] { "ErrorLogUpdate", "WarningLogUpdate", "MessageLogUpdate" }, observer.States);

            // After Detach the next append is not recorded, so the count stays 3.
            subject.Detach(observer);
            Log.Message("m");
            Assert.Equal(3, observer.States.Count);

            // Attaching twice makes a single append record two states, 3 + 2 = 5.
            subject.Attach(observer);
            subject.Attach(observer);
            Log.Message("m");
            Assert.Equal(5, observer.States.Count);
        }

        [Fact]
        public void NotifySwitchGovernsOnlyTheOverloadsWithoutArgument()
        {
            var observer = new RecordingObserver();
            m_errorLog.Attach(observer);

            // With the switch off, the overloads without a flag stay silent, but passing true
            // still notifies; with it on, passing false silences the call.
            Log.Notify = false;
            Log.Message("m");
            Log.Warning("w");
            Log.Error("e");
            Assert.Empty(observer.States);
            Log.Error("e", true);
            Assert.Equal(new[] { "ErrorLogUpdate" }, observer.States);

            Log.Notify = true;
            Log.Message("m", false);
            Log.Warning("w", false);
            Assert.Single(observer.States);
        }
    }
}
