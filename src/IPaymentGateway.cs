/*
 * Contract of the gateways PaymentGatewayManager creates: three card requests, each answered by a
 * CardAuthResponse.
 */
namespace zenraLix.PaymentProcessing
{
    public interface IPaymentGateway
    {
        CardAuthResponse GetCreditCardNumber(CardAuthRequestInfo request);
        CardAuthResponse GetTokenNumber(CardAuthRequestInfo request);
        CardAuthResponse UpdateCCInfo(CardAuthRequestInfo request);
    }
}
