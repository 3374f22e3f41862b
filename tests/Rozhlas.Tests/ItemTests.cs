/*
 * Checks rules of single playlist items: when zoning lets an item play, how selected days are
 * listed, where a playlist's signatures come from, and how MessageFile reads a path with cut
 * fields. Each test builds its item and Setting in place and compares one result. Theories feed
 * several cases through the same check.
 */
using System;
using Rozhlas.Objects;
using Rozhlas.Resource;
using Xunit;

namespace Rozhlas.Tests
{
    public class ItemTests
    {
        [Theory]
        [InlineData(false, 0, true)]
        [InlineData(true, 0, false)]
        [InlineData(true, 8, true)]
        public void ItemIsPlayedWhenItHasAZoneOrZoningIsOff(bool zoning, int zone, bool expected)
        {
            var item = new MessageItem() { Zone = zone };

            // With zoning off, zone 0 still plays. With zoning on, zone 0 is skipped and a
            // non-zero zone such as 8 plays.
            Assert.Equal(expected, item.IsAnyZone(new Setting() { IsZoneEnabled = zoning }));
        }

        [Fact]
        public void PlaylistListsItsSelectedDays()
        {
            var item = new PlayListItem();
            // The seven flags run Monday to Sunday. True at the first, third and last place
            // therefore lists Monday, Wednesday and Sunday, joined with ", ".
            item.SetDays(true, false, true, false, false, false, true);

            Assert.Equal(GResource.Monday + ", " + GResource.Wednesday + ", " + GResource.Sunday, item.DayFormatted);
        }

        [Theory]
        [InlineData(false, true, "own-before.mp3", "own-after.mp3")]
        [InlineData(true, true, "setting-before.mp3", "setting-after.mp3")]
        [InlineData(false, false, null, null)]
        public void SignatureComesFromSettingOrFromTheItem(bool bySetting, bool byFile, string before, string after)
        {
            var setting = new Setting() { SignatureBefore = "setting-before.mp3", SignatureAfter = "setting-after.mp3" };
            var item = new PlayListItem() { SignatureFilePathBefore = "own-before.mp3", SignatureFilePathAfter = "own-after.mp3" };
            // The same setting/file pair is given for both the before and the after signature.
            // When both flags are true, the second case expects the setting's files to win. With
            // both false, no signature is given.
            item.SetSignature(bySetting, byFile, bySetting, byFile);

            Assert.Equal((before, after), (item.GetSignature(setting, true), item.GetSignature(setting, false)));
        }

        [Theory]
        [InlineData("a.mp3;xx;00:00:02.000;abc", 0, 2000, 1f)]
        [InlineData("a.mp3;00:00:01.000;yy;0,5", 1000, 0, 0.5f)]
        public void MessageFileKeepsDefaultsForBadFields(string text, int startMs, int endMs, float volume)
        {
            // Unreadable fields don't throw; each falls back on its default: "xx" as start gives
            // zero, "yy" as end gives zero, and "abc" as volume gives 1. The readable fields keep
            // their values.
            var file = new MessageFile(text);

            Assert.Equal(("a.mp3", TimeSpan.FromMilliseconds(startMs), TimeSpan.FromMilliseconds(endMs), volume),
                (file.FilePath, file.Start, file.End, file.Volume));
        }
    }
}
