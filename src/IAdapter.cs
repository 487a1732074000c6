/*
 * An interface with no members, so any class can implement it.
 */
namespace braviRel
{
    public interface IAdapter
    {
    }
}
