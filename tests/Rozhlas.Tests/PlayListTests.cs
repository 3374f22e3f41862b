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
    }
}
