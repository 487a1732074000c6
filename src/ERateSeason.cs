/*
 * Names the fields of a rate season, numbered implicitly from Rate at 0 to RateName at 16.
 */
namespace braviRel
{
    public enum ERateSeason
    {
        Rate,
        Property,
        Name,
        DateStart,
        DateEnd,
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Active,
        Status,
        Description,
        RateSeasonID,
        RateName
    }
}
