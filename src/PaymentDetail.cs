namespace braviRel
{
    /// <summary>
    /// How a folio is paid: the payment type and its reference (a card token, an account).
    /// </summary>
    public class PaymentDetail
    {
        public int PaymentTypeID { get; set; } = innConstants.DefaultIDMinusOne;
        public string PaymentTypeName { get; set; } = string.Empty;
        public string PaymentReferenceID { get; set; } = string.Empty;
    }
}
