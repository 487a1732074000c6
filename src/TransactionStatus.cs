/*
 * Codes 3 and 4; 3 is also SummaryBase's void status.
 */
namespace braviRel.Enums
{
    public enum TransactionStatus
    {
        Voided = 3,
        Authorized = 4
    }
}
