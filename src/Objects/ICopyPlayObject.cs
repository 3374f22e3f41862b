/*
 * Declares the copy contract; MessageItem implements it by building a new item from its fields.
 */
namespace Rozhlas.Objects
{
    public interface ICopyPlayObject
    {
        object Copy();
    }
}
