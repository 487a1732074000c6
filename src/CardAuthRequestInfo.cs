namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// A card request to the token provider: the card, its expiry, its billing address and the
    /// token. Every text field starts empty, never null, so callers can compare with string.Empty.
    /// </summary>
    public class CardAuthRequestInfo
    {
        public string CardNumber { get; set; } = string.Empty;
        public string NameonCard { get; set; } = string.Empty;
        public string ExpirationMonth { get; set; } = string.Empty;
        public string ExpirationYear { get; set; } = string.Empty;
        public string ExpiryDate { get; set; } = string.Empty;
        public string CvvNumber { get; set; } = string.Empty;
        public string Last4Digit { get; set; } = string.Empty;
        public string TokenNumber { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string PostalCode { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
    }
}
