/*
 * Numbers five folio kinds; explicit values fix each member's number.
 */
namespace braviRel.Enums
{
    public enum FolioType
    {
        Generic = 3,
        DueTo = 4,
        GuestLedger = 5,
        Reservation = 1,
        Account = 2
    }
}
