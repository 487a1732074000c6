namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// The token provider's answer: its response code, with the codes to compare it against, and
    /// the card number or token it gave back.
    /// </summary>
    public class CardAuthResponse
    {
        private readonly CardResponseCodes responseCodes = new CardResponseCodes();

        public string ResponseCode { get; set; } = string.Empty;
        public CardResponseCodes ResponseCodes
        {
            get { return responseCodes; }
        }
        public string CCNumber { get; set; } = string.Empty;
        public string CCTokenNo { get; set; } = string.Empty;
    }
}
