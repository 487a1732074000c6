// Stand-in for the card processor's token service (Cybersource), which braviRel reaches through
// zenraLix.PaymentProcessing.IPaymentGateway; PaymentGatewayManager loads this class by the provider
// name "Cybersource" stored in the database. It talks to no one: it issues tokens for the cards it is
// given and keeps them in memory for the life of the process, answers a token it never issued with a
// failure code, and refuses a merchant account with no login. As the processor's test and live systems
// do, it keeps the cards of test mode and live mode apart. It never charges anything.

using System;
using System.Collections.Generic;
using braviRel;
using zenraLix.PaymentProcessing;

namespace Cybersource.Processor
{
    /// <summary>
    /// The processor's token service for one merchant account.
    /// </summary>
    public class CybersourceGateway : IPaymentGateway
    {
        private static readonly Dictionary<string, CardAuthRequestInfo> cards = new Dictionary<string, CardAuthRequestInfo>();
        private readonly GatewayConfiguration config;

        public CybersourceGateway(GatewayConfiguration config)
        {
            this.config = config;
        }

        /// <summary>
        /// Issues a token for the card (one failing the check digit is refused).
        /// </summary>
        public CardAuthResponse GetTokenNumber(CardAuthRequestInfo request)
        {
            CardAuthResponse response = new CardAuthResponse();
            if (!IsLoggedIn(response))
            {
                return response;
            }
            if (!Utils.isValidCreditCard(request.CardNumber))
            {
                response.ResponseCode = response.ResponseCodes.INVALID_CARD;
                return response;
            }
            string token = "CS" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpper();
            CardAuthRequestInfo card = new CardAuthRequestInfo();
            card.CardNumber = request.CardNumber;
            Copy(request, card);
            lock (cards)
            {
                cards[Key(token)] = card;
            }
            response.ResponseCode = response.ResponseCodes.SUCCESSFUL_TRANSACTION;
            response.CCTokenNo = token;
            return response;
        }

        /// <summary>
        /// Gives back the card number held for the token.
        /// </summary>
        public CardAuthResponse GetCreditCardNumber(CardAuthRequestInfo request)
        {
            CardAuthResponse response = new CardAuthResponse();
            CardAuthRequestInfo card;
            if (IsLoggedIn(response) && Find(request.TokenNumber, response, out card))
            {
                response.ResponseCode = response.ResponseCodes.SUCCESSFUL_TRANSACTION;
                response.CCNumber = card.CardNumber;
                response.CCTokenNo = request.TokenNumber;
            }
            return response;
        }

        /// <summary>
        /// Updates the name, expiry and billing address held for the token.
        /// </summary>
        public CardAuthResponse UpdateCCInfo(CardAuthRequestInfo request)
        {
            CardAuthResponse response = new CardAuthResponse();
            CardAuthRequestInfo card;
            if (IsLoggedIn(response) && Find(request.TokenNumber, response, out card))
            {
                lock (cards)
                {
                    Copy(request, card);
                }
                response.ResponseCode = response.ResponseCodes.SUCCESSFUL_TRANSACTION;
                response.CCTokenNo = request.TokenNumber;
            }
            return response;
        }

        private bool IsLoggedIn(CardAuthResponse response)
        {
            if (string.IsNullOrEmpty(config.LoginID) || string.IsNullOrEmpty(config.Password))
            {
                response.ResponseCode = response.ResponseCodes.AUTHENTICATION_FAILED;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A token's key among the cards: test-mode and live cards are held apart.
        /// </summary>
        private string Key(string token)
        {
            return (config.TestMode ? "test " : "live ") + token;
        }

        private bool Find(string token, CardAuthResponse response, out CardAuthRequestInfo card)
        {
            lock (cards)
            {
                if (token != null && cards.TryGetValue(Key(token), out card))
                {
                    return true;
                }
            }
            card = null;
            response.ResponseCode = response.ResponseCodes.INVALID_TOKEN;
            return false;
        }

        /// <summary>
        /// Copies the name, expiry and billing fields the request gives (empty ones are left as they are).
        /// </summary>
        private static void Copy(CardAuthRequestInfo source, CardAuthRequestInfo target)
        {
            target.NameonCard = Pick(source.NameonCard, target.NameonCard);
            target.ExpirationMonth = Pick(source.ExpirationMonth, target.ExpirationMonth);
            target.ExpirationYear = Pick(source.ExpirationYear, target.ExpirationYear);
            target.Address1 = Pick(source.Address1, target.Address1);
            target.Address2 = Pick(source.Address2, target.Address2);
            target.City = Pick(source.City, target.City);
            target.State = Pick(source.State, target.State);
            target.PostalCode = Pick(source.PostalCode, target.PostalCode);
        }

        private static string Pick(string given, string held)
        {
            return string.IsNullOrEmpty(given) ? held : given;
        }
    }
}
