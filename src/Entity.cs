/*
 * Entity kinds used for notes and folios: Reservation 1, Account 2.
 */
namespace braviRel.Enums
{
    public enum Entity
    {
        Account = 2,
        Reservation = 1
    }
}
