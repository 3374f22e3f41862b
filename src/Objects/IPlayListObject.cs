namespace Rozhlas.Objects
{
    /// <summary>
    /// What the link plays item after item: GetFirstToPlay, then GetNextToPlay while IsNextToPlay.
    /// PlayStarted is called as each item starts.
    /// </summary>
    public interface IPlayListObject : IZoneObject
    {
        MessageItem GetFirstToPlay(Setting setting);
        MessageItem GetNextToPlay(Setting setting);
        bool IsNextToPlay(Setting setting);
        void PlayStarted(Audio audio);
    }
}
