/*
 * Account kinds by numeric id, declared out of numeric order.
 */
namespace braviRel.Enums
{
    public enum AccountType
    {
        TravelAgent = 5,
        Corporate = 2,
        UnitOwner = 3,
        Group = 7,
        Company = 1,
        Individual = 4,
        GiftCertificate = 8
    }
}
