/*
 * Gives the code 2 the name Active, this enum's only member.
 */
namespace braviRel.Enums
{
    public enum RunningAgedReceivables
    {
        Active = 2
    }
}
