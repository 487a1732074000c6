/*
 * Names the numeric ledger account types that folio items carry.
 */
namespace braviRel.Enums
{
    public enum FolioItemLedgerType
    {
        Charge = 1,
        RoomCharge = 2,
        Package = 4,
        SCharge = 5
    }
}
