/*
 * Names a single dirty-flag value, Add, numbered 2.
 */
namespace braviRel
{
    public enum DirtyFlag
    {
        Add = 2
    }
}
