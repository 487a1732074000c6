/*
 * Names two folio balance states with the explicit numbers 1 and 2.
 */
namespace braviRel.Enums
{
    public enum FolioStatus
    {
        OutOfBalance = 2,
        BalanceZero = 1
    }
}
