/*
 * Numbers three ledger kinds; explicit values fix each member's number.
 */
namespace braviRel
{
    public enum LedgerTypeEnum
    {
        Payment = 3,
        Reservation = 1,
        Misc = 2
    }
}
