using System;
using System.IO;
using System.Linq;
using Rozhlas.Objects;
using Xunit;

namespace Rozhlas.Tests
{
    public class PlayListTests
    {
        [Fact]
        public void PlaylistGivesSignaturesAroundItsAnnouncementsInOrder()
        {
            var setting = new Setting() { SignatureBefore = "before.mp3", SignatureAfter = "after.mp3" };
            var item = new PlayListItem();
            item.SetSignature(true, false, true, false);
            item.Add("one", "one.mp3");
            item.Add("two", "two.mp3");

            var played = new System.Collections.Generic.List<string>();
            played.Add(item.GetFirstToPlay(setting).FilePath);
            while (item.IsNextToPlay(setting))
                played.Add(item.GetNextToPlay(setting).FilePath);

            Assert.Equal(new[] { "before.mp3", "one.mp3", "two.mp3", "after.mp3" }, played);
            Assert.Null(item.GetNextToPlay(setting));
        }

        [Fact]
        public void SavedPlaylistsLoadTheSame()
        {
            var list = new PlayList();
            for (int i = 0; i < 2; i++)
            {
                var item = new PlayListItem() { Name = "list" + i, PlayTime = new DateTime(2025, 3, 4 + i, 7 + i, 30, 0), Zone = 1 + i, SignatureFilePathAfter = "own.mp3" };
                item.SetDays(i == 0, true);
                item.SetSignature(true, false, false, i == 1);
                item.Add("first" + i, "first.mp3;00:00:01.000;00:00:02.000;0.5");
                item.Add("second" + i, "second.mp3");
                list.Items.Add(item);
            }
            var file = Path.Combine(Path.GetTempPath(), "rozhlas-" + Guid.NewGuid().ToString("N") + ".ini");
            PlayList loaded;
            try
            {
                Utils.Save(file, list);
                loaded = Utils.Load<PlayList>(file);
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(2, loaded.Items.Count);
            foreach (var (a, b) in list.Items.Zip(loaded.Items))
            {
                Assert.Equal((a.Name, a.PlayTime, a.Days, a.Zone, a.SignatureBefore, a.SignatureAfter, a.SignatureFilePathAfter),
                    (b.Name, b.PlayTime, b.Days, b.Zone, b.SignatureBefore, b.SignatureAfter, b.SignatureFilePathAfter));
                Assert.Equal(a.Items.Select(m => (m.Name, m.FilePath, b, m.Order)), b.Items.Select(m => (m.Name, m.FilePath, m.Parent, m.Order)));
            }
        }
    }
}
