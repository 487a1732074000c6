namespace braviRel
{
    /// <summary>
    /// The balance of a gift certificate account folio: the value still to be redeemed.
    /// </summary>
    public class GiftCertificateBalance : SummaryBase
    {
    }
}
