namespace zenraLix.PaymentProcessing
{
    /// <summary>
    /// The response codes a token provider answers with, upper case (callers upper-case the code
    /// they get before comparing).
    /// </summary>
    public class CardResponseCodes
    {
        public string SUCCESSFUL_TRANSACTION
        {
            get { return "SUCCESS"; }
        }
        /// <summary>The card number is not a card number (it fails the check digit).</summary>
        public string INVALID_CARD
        {
            get { return "INVALID_CARD"; }
        }
        /// <summary>The provider holds no card for the token.</summary>
        public string INVALID_TOKEN
        {
            get { return "INVALID_TOKEN"; }
        }
        /// <summary>The merchant account's login was refused.</summary>
        public string AUTHENTICATION_FAILED
        {
            get { return "AUTHENTICATION_FAILED"; }
        }
    }
}
