/*
 * Checks PlayListItem as an ordered list of announcements: the play sequence with signatures,
 * copying, reordering by the Order field, and saving and loading a whole PlayList through Utils.
 * Playback is walked with GetFirstToPlay and then IsNextToPlay/GetNextToPlay. Comparisons use
 * tuples of the fields that must survive. The Parent in those tuples checks that each announcement
 * points at the list that holds it.
 */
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
            // Both signatures come from the Setting, so its before and after files frame the two
            // announcements.
            item.SetSignature(true, false, true, false);
            item.Add("one", "one.mp3");
            item.Add("two", "two.mp3");

            var played = new System.Collections.Generic.List<string>();
            // GetFirstToPlay starts the walk, and IsNextToPlay and GetNextToPlay continue it, so
            // it has to come first.
            played.Add(item.GetFirstToPlay(setting).FilePath);
            while (item.IsNextToPlay(setting))
                played.Add(item.GetNextToPlay(setting).FilePath);

            Assert.Equal(new[] { "before.mp3", "one.mp3", "two.mp3", "after.mp3" }, played);
            // Past the after-signature, GetNextToPlay gives null instead of wrapping round.
            Assert.Null(item.GetNextToPlay(setting));
        }

        [Fact]
        public void CopyIsASeparatePlaylistWithTheSameContent()
        {
            var item = new PlayListItem() { Name = "list", PlayTime = new DateTime(2025, 3, 4, 7, 30, 0), Zone = 5, SignatureFilePathAfter = "own.mp3" };
            item.SetDays(new[] { true, false, true, false, false, false, false });
            item.SetSignature(true, false, false, true);
            item.Add("one", "one.mp3");
            item.Add("two", "two.mp3;00:00:01.000;00:00:02.000;0.5");

            var copy = (PlayListItem)item.Copy();
            copy.Add("three", "three.mp3");

            Assert.Equal((item.Name, item.PlayTime, item.Days, item.Zone, item.SignatureBefore, item.SignatureAfter, item.SignatureFilePathAfter),
                (copy.Name, copy.PlayTime, copy.Days, copy.Zone, copy.SignatureBefore, copy.SignatureAfter, copy.SignatureFilePathAfter));
            // Putting copy in the expected tuples checks that each copied announcement's Parent is
            // the new list. Name, path with cut fields, and Order stay the same.
            Assert.Equal(item.Items.Select(m => (m.Name, m.FilePath, copy, m.Order)), copy.Items.Take(2).Select(m => (m.Name, m.FilePath, m.Parent, m.Order)));
            // No copied announcement equals an original, and adding a third one to the copy leaves
            // the original at two.
            Assert.Empty(copy.Items.Intersect(item.Items));
            Assert.Equal(2, item.Items.Count);
        }

        [Fact]
        public void MovedAndDeletedAnnouncementsKeepTheirOrder()
        {
            var item = new PlayListItem();
            foreach (var name in new[] { "a", "b", "c" })
                item.Add(name, name + ".mp3");

            // As the main window's down button: swap Order with the neighbour, then sort.
            var b = item.Items[1];
            // Setting c to 1 and b to 2 swaps their places. OrderItems then sorts by Order, giving
            // a, c, b.
            item.Items[2].Order = 1;
            b.Order = 2;
            item.OrderItems();
            // Removing a leaves the orders 1 and 2. After the second OrderItems, the test expects
            // c at 0 and b at 1, so the gap is closed.
            item.Remove(item.Items[0]);
            item.OrderItems();

            Assert.Equal(new[] { ("c", 0), ("b", 1) }, item.Items.Select(m => (m.Name, m.Order)));
            // The first announcement to play follows the new order.
            Assert.Equal("c.mp3", item.GetFirstToPlay(new Setting()).FilePath);
        }

        [Fact]
        public void SavedPlaylistsLoadTheSame()
        {
            var list = new PlayList();
            for (int i = 0; i < 2; i++)
            {
                var item = new PlayListItem() { Name = "list" + i, PlayTime = new DateTime(2025, 3, 4 + i, 7 + i, 30, 0), Zone = 1 + i, SignatureFilePathAfter = "own.mp3" };
                item.SetDays(i == 0, true);
                // Days, signatures and zones differ between the two lists, so a mix-up while
                // loading would show in the comparison.
                item.SetSignature(true, false, false, i == 1);
                item.Add("first" + i, "first.mp3;00:00:01.000;00:00:02.000;0.5");
                item.Add("second" + i, "second.mp3");
                list.Items.Add(item);
            }
            // A unique temp name keeps runs from clashing, and finally deletes the file even if
            // Save or Load throws.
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
            // Zip pairs the lists by position, so loading must keep their order. b in the expected
            // tuple checks that each loaded announcement's Parent is its loaded list.
            foreach (var (a, b) in list.Items.Zip(loaded.Items))
            {
                Assert.Equal((a.Name, a.PlayTime, a.Days, a.Zone, a.SignatureBefore, a.SignatureAfter, a.SignatureFilePathAfter),
                    (b.Name, b.PlayTime, b.Days, b.Zone, b.SignatureBefore, b.SignatureAfter, b.SignatureFilePathAfter));
                Assert.Equal(a.Items.Select(m => (m.Name, m.FilePath, b, m.Order)), b.Items.Select(m => (m.Name, m.FilePath, m.Parent, m.Order)));
            }
        }
    }
}
