/*
 * Runs TokenProvider against a database opened through Db.Open, using the properties and merchant
 * accounts described on the class below. Each test first tokenizes a known card number, then
 * checks what came back: the token's form, its read-back to the card number, a swap for a
 * processor token, a billing-detail update, or the helper lookups. Tests share no state beyond the
 * seeded rows, and each test uses its own folio ids. Within a test the order matters, because a
 * token has to be issued before it can be read back, swapped or updated.
 */
using System;
using System.Data.SqlClient;
using Xunit;
using zenraLix.PaymentProcessing;

namespace braviRel.Tests
{
    /// <summary>
    /// Card tokens, as the reservation and front-desk pages ask for them: property 501 has no card
    /// processor, 502 uses the processor stand-in, 503 names a processor that refuses its login and
    /// 504 keeps cards in the product's vault (data/50-tokens.sql); 8300001 uses the processor live
    /// (data/73-payment-mends.sql). Gateway transaction type and reference type are 1 (a new card for
    /// a reservation's folio); each test has its own folio ids.
    /// </summary>
    public class TokenProviderTests
    {
        /// <summary>
        /// Read-back results are compared against these numbers, and the last-four strings passed
        /// on retrieval ("1111" for Visa, "4444" for MasterCard) match their endings.
        /// </summary>
        private const string Visa = "4111111111111111";
        private const string MasterCard = "5555555555554444";

        /// <summary>
        /// Fixed billing fields around a chosen card number and token; the helper test below shows
        /// that the constructor sets CCTokenNo from these two arguments rather than copying ccToken
        /// as given.
        /// </summary>
        private static PaymentInfo Payment(string creditCardNo, string ccToken)
        {
            return new PaymentInfo("Ann Lee", creditCardNo, "12/28", string.Empty, "1 Harbour Rd", string.Empty, "Portwell",
                "ME", "04101", false, string.Empty, "1", 1, ccToken, "1111");
        }

        [Fact]
        public void Card_IsTokenizedAtTheProcessorOrInTheVault_AsTheMerchantAccountSays()
        {
            using (SqlConnection conn = Db.Open())
            {
                // A processor token is recognized by its CS prefix, since CheckZenraLixToken only
                // accepts vault tokens.
                string processorToken = TokenProvider.GetCCToken(Visa, "Ann Lee", "12/28", string.Empty, string.Empty, 502, 20101, 1, 1, conn.CreateCommand());
                string noProcessorToken = TokenProvider.GetCCToken(Payment(Visa, null), 501, 20102, 1, 1, conn.CreateCommand());
                CardAuthRequestInfo request = new CardAuthRequestInfo { CardNumber = MasterCard, NameonCard = "Ann Lee", ExpirationMonth = "12", ExpirationYear = "2028" };
                // This overload takes the merchant account id as an argument, so it is looked up
                // on a separate command before the call.
                string vaultToken = TokenProvider.GetCCToken(request, 504, 20103, 1, 1, TokenProvider.GetMerchantAccountID(504, 1, conn.CreateCommand()), conn.CreateCommand());

                Assert.StartsWith("CS", processorToken);
                Assert.True(TokenProvider.CheckZenraLixToken(noProcessorToken));
                Assert.True(TokenProvider.CheckZenraLixToken(vaultToken));
            }
        }

        [Fact]
        public void Token_IsTurnedBackIntoTheCardNumber_AndAVaultTokenSwappedForAProcessorToken()
        {
            using (SqlConnection conn = Db.Open())
            {
                SqlCommand cmd = conn.CreateCommand();
                // Both tokens are issued on one shared command, and folio 20202 is reused below so
                // that the swap and its read-back act on the same card.
                string processorToken = TokenProvider.GetCCToken(Visa, "Ann Lee", "12/28", 502, 20201, 1, 1, cmd);
                string vaultToken = TokenProvider.GetCCToken(MasterCard, "Ann Lee", "12/28", 501, 20202, 1, 1, cmd);

                // When a vault token is passed with property 502, the result is the card number
                // and a new processor token joined by a comma, which is why it is split further
                // down.
                string swapped = TokenProvider.GetCCToken(vaultToken, "4444", 502, 20202, 1, 1, cmd);

                Assert.Equal(Visa, TokenProvider.GetCCToken(processorToken, "1111", 502, 20201, 1, 1, cmd));
                Assert.StartsWith(MasterCard + ",CS", swapped);
                Assert.Equal(MasterCard, TokenProvider.GetCCToken(swapped.Split(',')[1], "4444", 502, 20202, 1, 1, cmd));
                // Once the token has been swapped, reading the same vault token through property
                // 501 gives an empty string, unlike the unswapped vault token read back in
                // PropertyWithNoProcessor.
                Assert.Equal(string.Empty, TokenProvider.GetCCToken(vaultToken, "4444", 501, 20202, 1, 1, cmd));
                // A CS token that was never issued makes retrieval throw a plain Exception rather
                // than return null, and the test pins its message to the description of
                // RetrieveCCFail.
                Exception failure = Assert.Throws<Exception>(() => TokenProvider.GetCCToken("CS0000NOBODYISSUED", "0000", 502, 20203, 1, 1, cmd));
                Assert.Equal(innConstants.GetEnumDescription(innConstants.Exceptions.RetrieveCCFail), failure.Message);
            }
        }

        [Fact]
        public void BillingDetails_AreUpdatedForAToken_AndARefusedUpdateFails()
        {
            using (SqlConnection conn = Db.Open())
            {
                SqlCommand cmd = conn.CreateCommand();
                string vaultToken = TokenProvider.GetCCToken(Payment(Visa, null), 501, 20301, 1, 1, cmd);
                string processorToken = TokenProvider.GetCCToken(Payment(Visa, null), 502, 20302, 1, 1, cmd);
                string liveToken = TokenProvider.GetCCToken(Payment(Visa, null), 8300001, 8300101, 1, 1, cmd);

                // Vault updates pass true and merchant account -1, which is the value
                // GetMerchantAccountID gives for 501; the processor updates pass false, their
                // account id, and ExpiryDate as MM/yyyy alongside the separate month and year.
                TokenProvider.UpdateTokenInfo(new CardAuthRequestInfo { TokenNumber = vaultToken, NameonCard = "Ann Lee-Moss", ExpirationMonth = "03",
                    ExpirationYear = "2031", Address1 = "9 Quay St", City = "Portwell", State = "ME", PostalCode = "04102" }, true, 501, 1, -1, cmd);
                TokenProvider.UpdateTokenInfo(new CardAuthRequestInfo { TokenNumber = processorToken, NameonCard = "Ann Lee-Moss", ExpirationMonth = "03",
                    ExpirationYear = "2031", ExpiryDate = "03/2031" }, false, 502, 1, 5020, cmd);
                TokenProvider.UpdateTokenInfo(new CardAuthRequestInfo { TokenNumber = liveToken, NameonCard = "Ann Lee-Moss", ExpirationMonth = "03",
                    ExpirationYear = "2031", ExpiryDate = "03/2031" }, false, 8300001, 1, 8300001, cmd);
                // GetCCNumberByzenraLixToken fills the object it is given in place, so the
                // assertions read the fields after the call; Last4Digit matches the "1111" that
                // Payment supplied when the card was first stored.
                CardAuthRequestInfo stored = new CardAuthRequestInfo { TokenNumber = vaultToken };
                TokenProvider.GetCCNumberByzenraLixToken(stored, cmd);

                Assert.Equal(new[] { Visa, "Ann Lee-Moss", "03", "2031", "9 Quay St", "04102", "1111" },
                    new[] { stored.CardNumber, stored.NameonCard, stored.ExpirationMonth, stored.ExpirationYear, stored.Address1, stored.PostalCode, stored.Last4Digit });
                // A refused processor update surfaces the same way as a failed retrieval, through
                // a plain Exception carrying the UpdateCCFail description.
                Exception failure = Assert.Throws<Exception>(() => TokenProvider.UpdateTokenInfo(new CardAuthRequestInfo { TokenNumber = "CS0000NOBODYISSUED",
                    NameonCard = "Ann Lee", ExpirationMonth = "03", ExpirationYear = "2031", ExpiryDate = "03/2031" }, false, 502, 1, 5020, cmd));
                Assert.Equal(innConstants.GetEnumDescription(innConstants.Exceptions.UpdateCCFail), failure.Message);
            }
        }

        [Fact]
        public void Helpers_FindTheMerchantAccountAndCredentials_AndTellTokensFromCardNumbers()
        {
            using (SqlConnection conn = Db.Open())
            {
                PaymentInfo card = Payment(Visa, "CSOLDTOKEN");
                PaymentInfo token = Payment("CS1234ISSUED", null);

                // -1 is the result for a property with no merchant account, and GetTokenCredential
                // then returns an empty table rather than throwing.
                Assert.Equal(5020, TokenProvider.GetMerchantAccountID(502, 1, conn.CreateCommand()));
                Assert.Equal(-1, TokenProvider.GetMerchantAccountID(501, 1, conn.CreateCommand()));
                Assert.Equal("Cybersource", TokenProvider.GetTokenCredential(502, 1, 5020, conn.CreateCommand()).Rows[0]["TokenProviderName"]);
                Assert.Equal(0, TokenProvider.GetTokenCredential(501, 1, -1, conn.CreateCommand()).Rows.Count);
                // Any GUID string counts as a vault token, while a CS token does not, so this
                // check is how the two kinds are told apart.
                Assert.True(TokenProvider.CheckZenraLixToken(Guid.NewGuid().ToString()));
                Assert.False(TokenProvider.CheckZenraLixToken("CS1234ISSUED"));
                // With a real card number, the CS token passed in is dropped and CCTokenNo stays
                // empty; with a CS value as the card number, it is also copied into CCTokenNo.
                Assert.Equal(string.Empty, card.CCTokenNo);
                Assert.Equal("CS1234ISSUED", token.CreditCardNo);
                Assert.Equal("CS1234ISSUED", token.CCTokenNo);
            }
        }

        [Fact]
        public void MistypedCardNumber_IsNotSentToTheProcessor()
        {
            using (SqlConnection conn = Db.Open())
            {
                // This number differs from Visa only in its last digit, and the call returns null
                // instead of a token even though property 502 has a processor.
                Assert.Null(TokenProvider.GetCCToken("4111111111111112", "Ann Lee", "12/28", string.Empty, string.Empty, 502, 20501, 1, 1, conn.CreateCommand()));
            }
        }

        [Fact]
        public void PropertyWithNoProcessor_KeepsTheCardInTheVault_AndReadsItBack()
        {
            using (SqlConnection conn = Db.Open())
            {
                string token = TokenProvider.GetCCToken(Visa, "Ann Lee", "12/28", 501, 20601, 1, 1, conn.CreateCommand());

                Assert.True(TokenProvider.CheckZenraLixToken(token));
                Assert.Equal(Visa, TokenProvider.GetCCToken(token, "1111", 501, 20601, 1, 1, conn.CreateCommand()));
            }
        }

        [Fact]
        public void ProcessorFailure_FallsBackToTheVault()
        {
            using (SqlConnection conn = Db.Open())
            {
                // Property 503's processor refuses its login, yet the call still returns a vault
                // token, and that token reads back to the card number.
                string token = TokenProvider.GetCCToken(Visa, "Ann Lee", "12/28", 503, 20701, 1, 1, conn.CreateCommand());

                Assert.True(TokenProvider.CheckZenraLixToken(token));
                Assert.Equal(Visa, TokenProvider.GetCCToken(token, "1111", 503, 20701, 1, 1, conn.CreateCommand()));
            }
        }

        [Fact]
        public void PaymentHoldingAVaultToken_IsNotTokenizedAgain()
        {
            using (SqlConnection conn = Db.Open())
            {
                string vaultToken = TokenProvider.GetCCToken(Visa, "Ann Lee", "12/28", 501, 20801, 1, 1, conn.CreateCommand());
                PaymentInfo payment = Payment(vaultToken, vaultToken);

                // Because the payment already holds a vault token as its card number, the same
                // token comes back without a new one being issued, and CCTokenNo still holds it
                // afterwards.
                Assert.Equal(vaultToken, TokenProvider.GetCCToken(payment, 501, 20801, 1, 1, conn.CreateCommand()));
                Assert.Equal(vaultToken, payment.CCTokenNo);
            }
        }
    }
}
