/*
 * Gives PaymentLocation two members with fixed values: Reservation 1, Account 2.
 */
namespace braviRel.Enums
{
    public enum PaymentLocation
    {
        Reservation = 1,
        Account = 2
    }
}
