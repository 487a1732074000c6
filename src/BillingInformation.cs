namespace braviRel
{
    /// <summary>
    /// How a folio is billed: the billing (payment) type.
    /// </summary>
    public class BillingInformation
    {
        public string BillingTypeID { get; set; } = string.Empty;
        public string BillingTypeName { get; set; } = string.Empty;
    }
}
