/*
 * Two long-stay options, explicitly numbered 1 and 2.
 */
namespace braviRel.Enums
{
    public enum LongStayOptions
    {
        DateBooked = 1,
        FirstDayEachMonth = 2
    }
}
