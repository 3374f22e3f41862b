namespace Rozhlas.Objects
{
    /// <summary>
    /// An item played into zones: Zone is the bit mask of zones 1-4.
    /// </summary>
    public interface IZoneObject
    {
        int Zone { get; set; }
    }
}
