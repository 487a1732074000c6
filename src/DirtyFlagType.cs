/*
 * Holds the dirty-flag UPDATE value, 1, as an int constant.
 */
namespace braviRel
{
    public static class DirtyFlagType
    {
        public const int UPDATE = 1;
    }
}
