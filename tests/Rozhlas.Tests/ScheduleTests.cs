/*
 * Checks the timing rules that decide when something plays: a one-off playlist at its time, a
 * weekday playlist on its days, ring hours at their start and end, and service mode, which plays a
 * library with a service record inserted. The time-based tests poll once a second through
 * DuePolled and count how many polls reported something due. "Plays once" therefore means exactly
 * one hit in four polls. xUnit makes a new instance for each test, so each test gets its own
 * TestFiles folder, removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Rozhlas.Objects;
using Xunit;

// GResource.Culture is global and LanguageTextsFollowTheCulture changes it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rozhlas.Tests
{
    public class ScheduleTests : IDisposable
    {
        readonly TestFiles m_files = new TestFiles();
        readonly string m_dir;

        /// <summary>
        /// m_dir is the folder TestFiles gives for an empty name. The service tests create their
        /// library and record under it.
        /// </summary>
        public ScheduleTests() { m_dir = m_files.Path(string.Empty); }

        public void Dispose() { m_files.Dispose(); }

        [Fact]
        public void PlaylistDueNowPlaysOnce()
        {
            var item = new PlayListItem() { PlayTime = DateTime.Now };

            // The first check uses up the due time, so an immediate second check is false.
            Assert.True(item.IsReadyToPlay());
            Assert.False(item.IsReadyToPlay());
        }

        // Polls once a second through a due window and a second past it, as the main window's timer does.
        static T[] DuePolled<T>(Func<T> poll)
        {
            var due = new System.Collections.Generic.List<T>();
            // The sleep sits in the increment clause, so there are four polls a second apart, plus
            // one more second of waiting after the last poll.
            for (var i = 0; i < 4; i++, Thread.Sleep(1000))
            {
                var result = poll();
                // Results equal to default, such as false or null, count as not due and are
                // dropped.
                if (!Equals(result, default(T)))
                    due.Add(result);
            }
            return due.ToArray();
        }

        [Fact]
        public void WeekdayPlaylistPlaysOnceOnlyOnSelectedDays()
        {
            // Weekday mode compares hh:mm:00 with now, so it is due only in the first seconds of a minute.
            while (DateTime.Now.Second != 0)
                Thread.Sleep(1000 - DateTime.Now.Millisecond);
            var today = new bool[7];
            // Maps DayOfWeek, which starts at Sunday 0, to Monday-first indexes. Monday 1 becomes
            // 0 and Sunday 0 becomes 6.
            today[((int)DateTime.Now.DayOfWeek + 6) % 7] = true;
            var onToday = new PlayListItem() { PlayTime = DateTime.Now };
            onToday.SetDays(today);
            var onOtherDays = new PlayListItem() { PlayTime = DateTime.Now };
            onOtherDays.SetDays(today.Select(d => !d).ToArray());

            // Every poll checks that the other-days list never fires, while today's list must fire
            // exactly once.
            Assert.Single(DuePolled(() => { Assert.False(onOtherDays.IsReadyToPlay()); return onToday.IsReadyToPlay(); }));
        }

        [Theory]
        [InlineData(true, 0, -3600, "before.mp3")]
        [InlineData(true, -3600, 0, "after.mp3")]
        [InlineData(false, 0, -3600, null)]
        public void RingHourRingsOnceAtStartAndEnd(bool enabled, int startFromNow, int endFromNow, string expected)
        {
            var now = DateTime.Now.TimeOfDay;
            // Dropping the milliseconds leaves whole seconds, so start or end can equal the polled
            // time.
            now = new TimeSpan(now.Hours, now.Minutes, now.Seconds);
            var hour = new RingHour()
            {
                Enabled = enabled,
                RingBefore = "before.mp3",
                RingAfter = "after.mp3",
                PlayTimeStart = now.Add(TimeSpan.FromSeconds(startFromNow)),
                PlayTimeEnd = now.Add(TimeSpan.FromSeconds(endFromNow)),
            };

            // An hour that starts now and ended an hour ago gives only the before-ring, once. The
            // reverse gives only the after-ring. A disabled hour gives nothing.
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, DuePolled(() => hour.IsReadyToPlay()?.FilePath));
        }

        [Fact]
        public void ServiceModeInsertsTheServiceRecordAndWrapsRound()
        {
            var library = Directory.CreateDirectory(Path.Combine(m_dir, "lib")).FullName;
            foreach (var name in new[] { "a.mp3", "b.mp3", "c.mp3" })
                File.WriteAllText(Path.Combine(library, name), "x");
            var record = Path.Combine(m_dir, "service.mp3");
            File.WriteAllText(record, "x");
            // Three library files, with the service record inserted after every two.
            var setting = new Setting() { ServicePathLibrary = library, ServiceRecord = record, InsetServiceRecordAfter = 2 };
            var service = new ServicePlayListItem(null);

            // A FilePath may carry cut fields after the path, so each entry goes through
            // MessageFile to keep only the path.
            var played = new[] { service.GetFirstToPlay(setting) }
                .Concat(Enumerable.Range(0, 5).Select(i => service.GetNextToPlay(setting)))
                .Select(p => new MessageFile(p.FilePath).FilePath).ToArray();

            // Worked order: two library files, the record at index 2, the third file, the first
            // file again at index 4, then the record at index 5.
            Assert.Equal(record, played[2]);
            Assert.Equal(record, played[5]);
            // Library order is not fixed, so the three files are compared sorted. played[4] equal
            // to played[0] shows the list wrapping round.
            Assert.Equal(new[] { "a.mp3", "b.mp3", "c.mp3" },
                new[] { played[0], played[1], played[3] }.Select(Path.GetFileName).OrderBy(p => p));
            Assert.Equal(played[0], played[4]);
        }

        [Fact]
        public void ServiceModeWithEmptyLibraryPlaysTheServiceRecord()
        {
            var record = Path.Combine(m_dir, "service.mp3");
            File.WriteAllText(record, "x");
            // With an empty library and InsetServiceRecordAfter at 0, only the record is left,
            // both first and next.
            var setting = new Setting() { ServicePathLibrary = Directory.CreateDirectory(Path.Combine(m_dir, "lib")).FullName, ServiceRecord = record, InsetServiceRecordAfter = 0 };
            var service = new ServicePlayListItem(null);

            Assert.Equal(record, new MessageFile(service.GetFirstToPlay(setting).FilePath).FilePath);
            Assert.Equal(record, new MessageFile(service.GetNextToPlay(setting).FilePath).FilePath);
        }
    }
}
