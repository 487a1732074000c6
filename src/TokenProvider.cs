namespace braviRel
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using zenraLix.PaymentProcessing;
    public class TokenProvider
    {

       #region Constants
        /// <summary>
        /// This is sent with every credential lookup. It starts at DefaultIDMinusOne and, being a
        /// public static field, affects every caller in the process.
        /// </summary>
        public static int ClientID = innConstants.DefaultIDMinusOne;
        #endregion Constants



        #region Get CC Token
        /// <summary>
        /// This method is invoked to get the Token for CC number at the Reservation
        /// </summary>
        /// <param name="pCCNumber"></param>
        /// <param name="pNameonCard"></param>
        /// <param name="pExpDate"></param>
        /// <param name="pCCToken"></param>
        /// <param name="pCCLast4Digits"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="pReferenceID"></param>
        /// <param name="pReferenceTypeID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static string GetCCToken(string pCCNumber,string pNameonCard,string pExpDate,string pCCToken,string pCCLast4Digits,int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType,SqlCommand pTransCommandObj)
        {
            // A valid card number takes priority. The token and last four digits are used only
            // when the number fails validation.
            if(Utils.isValidCreditCard(pCCNumber))
            {
                return GetCCToken(pCCNumber,pNameonCard,pExpDate,pPropertyID,pReferenceID,pReferenceTypeID,pGatewayTransactionType,pTransCommandObj); 
            }
            else
            {
                return GetCCToken(pCCToken,pCCLast4Digits,pPropertyID,pReferenceID,pReferenceTypeID,pGatewayTransactionType,pTransCommandObj);
            }
        
        }

        /// <summary>
        /// This method is invoked to get the Token for CC number without Billing info at the Reservation and FrontDesk
        /// </summary>
        /// <param name="pCCNumber"></param>
        /// <param name="pNameonCard"></param>
        /// <param name="pExpDate"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="pReferenceID"></param>
        /// <param name="pReferenceTypeID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static string GetCCToken(string pCCNumber,string pNameonCard,string pExpDate, int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType, SqlCommand pTransCommandObj)
        {           
            // retrieve the merchant account id
            int n = GetMerchantAccountID(pPropertyID,pGatewayTransactionType ,pTransCommandObj);
 
            // No billing address is set on this path, so address fields stay at their defaults.
            CardAuthRequestInfo ccRequest = new CardAuthRequestInfo();
            ccRequest.CardNumber = pCCNumber;
            ccRequest.NameonCard = pNameonCard;
            ccRequest.ExpirationMonth = Utils.GetMonth(pExpDate);
            ccRequest.ExpirationYear = Utils.GetYear(pExpDate);

            return GetCCToken(ccRequest,pPropertyID,pReferenceID,pReferenceTypeID,pGatewayTransactionType,n,pTransCommandObj);
            
        }
        /// <summary>
        /// This method is invoked to get the Token for an existing CC token without Billing info at the Front desk
        /// </summary>
        /// <param name="pCCToken"></param>
        /// <param name="pCCLast4Digits"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="pReferenceID"></param>
        /// <param name="pReferenceTypeID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static string GetCCToken(string pCCToken,string pCCLast4Digits,int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType, SqlCommand pTransCommandObj)
        {           
            // retrieve the merchant account id
            int n = GetMerchantAccountID(pPropertyID,pGatewayTransactionType ,pTransCommandObj);
 
            // With no card number, GetCCToken takes the token path. A local token triggers a
            // lookup of the stored card details.
            CardAuthRequestInfo ccRequest = new CardAuthRequestInfo();
            ccRequest.TokenNumber = pCCToken;
            ccRequest.Last4Digit = pCCLast4Digits;
            return GetCCToken(ccRequest,pPropertyID,pReferenceID, pReferenceTypeID, pGatewayTransactionType, n, pTransCommandObj);
            
        }
        /// <summary>
        /// This method is invoked to get the credit card information or Token for given payment info
        /// </summary>
        /// <param name="pPaymentinfo">Payment info with card and billing details</param>
        /// <param name="pPropertyID">Property ID</param> 
        /// <param name="pReferenceID">Reference ID</param>
        /// <param name="pReferenceTypeID">Reference type ID</param>
        /// <param name="pGatewayTransactionType">Gateway type</param>
        /// <param name="pTransCommandObj">Sql command object</param>
        /// <returns></returns>
        public static string GetCCToken(PaymentInfo pPaymentinfo,int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType, SqlCommand pTransCommandObj)
        {              
            // retrieve the merchant account id
            int n = GetMerchantAccountID(pPropertyID,pGatewayTransactionType,pTransCommandObj);

            CardAuthRequestInfo ccRequest = new CardAuthRequestInfo();
            ccRequest.CardNumber = pPaymentinfo.CreditCardNo;
            ccRequest.NameonCard = pPaymentinfo.NameOnCard;
            ccRequest.ExpirationMonth = Utils.GetMonth(pPaymentinfo.ExpDate);
            ccRequest.ExpirationYear = Utils.GetYear(pPaymentinfo.ExpDate);
            ccRequest.Last4Digit = pPaymentinfo.CCLast4Digits;
                
            // bill info
            ccRequest.Address1 = pPaymentinfo.Address1;
            ccRequest.Address2 = pPaymentinfo.Address2;
            ccRequest.City = pPaymentinfo.City;
            ccRequest.State = pPaymentinfo.State;
            ccRequest.PostalCode = pPaymentinfo.PostalCode;
            ccRequest.Last4Digit = pPaymentinfo.CCLast4Digits;
            return GetCCToken(ccRequest,pPropertyID,pReferenceID, pReferenceTypeID, pGatewayTransactionType, n, pTransCommandObj);

        }

        /// <summary>
        /// This method is invoked to get the MerchandAccountID
        /// </summary>
        /// <param name="pPropertyID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static int GetMerchantAccountID(int pPropertyID,int pGatewayTransactionType,SqlCommand pTransCommandObj)
        {
            int n = innConstants.DefaultIDMinusOne;
            // retrieve the merchant account id
            DataSet pnGatewayDS = PaymentGateways.GetMerchantPropertyList(pPropertyID,pGatewayTransactionType, pTransCommandObj);
            if (pnGatewayDS != null && pnGatewayDS.Tables.Count > 0 && pnGatewayDS.Tables[0].Rows.Count > 0)
            {
                // Only the first row is used. When the lookup yields no data set, no table or no
                // rows, the result stays DefaultIDMinusOne, and callers pass that value on
                // unchanged.
                n = Convert.ToInt32(pnGatewayDS.Tables[0].Rows[0]["MerchantAccountId"].ToString());
            }
            return n;
        }
        /// <summary>
        /// Gets credit card or token using third-party token provider. Stores credit card info in inroad db
        /// and frees processor to do actual authroization.
        /// </summary>
        /// <param name="pCCRequest"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="pReferenceID"></param>
        /// <param name="pReferenceTypeID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pMerchantAccountID"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static string GetCCToken(CardAuthRequestInfo pCCRequest, int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType, int pMerchantAccountID, SqlCommand pTransCommandObj)
        {
            // Null is returned only when both the card number and the token are null or empty. If
            // either one is present, processing goes on.
            if(null == pCCRequest.CardNumber || pCCRequest.CardNumber == string.Empty)
            {
                if(null == pCCRequest.TokenNumber  || pCCRequest.TokenNumber == string.Empty)
                return null;
            }
            bool isRetrieve = false;    // only retrieve is set to true
            bool isZenraLixToken = false;
            // This is captured before GetCCNumberByzenraLixToken fills in CardNumber below. It
            // records whether the caller arrived holding only a token and wants the card number
            // back. Reading it after that lookup would always give false for a local token.
            bool isRetrieveCCNumber = Utils.IsStringEmptyOrNull(pCCRequest.CardNumber);
            CardAuthRequestInfo ccRequest = new CardAuthRequestInfo();
            if (pCCRequest.TokenNumber != null && pCCRequest.TokenNumber != string.Empty)
            {
                //need to check to see that the token is an zenralix token
                isZenraLixToken = CheckZenraLixToken(pCCRequest.TokenNumber); //if exception then the pCCToken is the token created by thrid-party provider
                if( isZenraLixToken )  //pCCToken is zenralix token.  The customer is updating the credi card information
                {
                    // Billing changes are saved against the local token before its details are
                    // read back. The read that follows then returns the updated values.
                    UpdateTokenInfo(pCCRequest,isZenraLixToken,pPropertyID,pGatewayTransactionType, pMerchantAccountID,pTransCommandObj);    //Update rows in token table using zenralix token
                    GetCCNumberByzenraLixToken(pCCRequest,pTransCommandObj);   
                    // A local token with no stored card number ends here, before any provider
                    // call. It returns the token itself when the caller brought a card number, and
                    // an empty string when the caller wanted the number.
                    if(String.Empty == pCCRequest.CardNumber || null ==  pCCRequest.CardNumber )
                    {
                        if(!isRetrieveCCNumber) //customer is/n't retrieving the credit card number.  Return Zenralix token.
                        return pCCRequest.TokenNumber;
                        else //customer is retreiving the credit card. Token tables is not updated, no data returned. assign return value to empty
                        return string.Empty;
                    }
                    ccRequest.TokenNumber = pCCRequest.TokenNumber;
                    setTargetCCRequest( pCCRequest,ccRequest  );
                }
                else
                {
                    //cctoken is updated by thrid-party Token Provider
                    ccRequest.TokenNumber = pCCRequest.TokenNumber;
                    ccRequest.Last4Digit = pCCRequest.Last4Digit;
                    // The provider's copy of the card details is updated before any retrieve call
                    // is made.
                    UpdateTokenInfo(pCCRequest,isZenraLixToken,pPropertyID,pGatewayTransactionType, pMerchantAccountID,pTransCommandObj);   //Update information in token table
                }
                // The provider is asked to resolve the token back to a card number only for a
                // third-party token. A local token is sent the other way, to be exchanged for a
                // provider token.
                isRetrieve = !isZenraLixToken;
            }
            else
            {
                //customer is using credit card
                setTargetCCRequest( pCCRequest,ccRequest  );
            }
            string ccToken = doTokenProcessing(pCCRequest,ccRequest,isRetrieve,isZenraLixToken,pPropertyID,pReferenceID, pReferenceTypeID, pGatewayTransactionType, pMerchantAccountID, pTransCommandObj);
            // The combined "cardNumber,token" form is returned only when the caller supplied a
            // local token without a card number and processing produced something other than that
            // card number. That happens when the provider issued a new token. For example, with
            // card 4111…1111 and provider token T9, the result is "4111…1111,T9". If processing
            // returned the card number itself, it passes through on its own.
            if (isRetrieveCCNumber && isZenraLixToken && ccToken != pCCRequest.CardNumber)
            {
                if (Utils.IsStringEmptyOrNull(ccToken))
                {
                    return string.Empty;
                }
                else
                {
                    return pCCRequest.CardNumber + "," + ccToken;
                }
            }
            else
            {
                return ccToken;
            }
        }

        private static string doTokenProcessing(CardAuthRequestInfo pCCRequest,CardAuthRequestInfo ccRequest,bool isRetrieve,bool isZenraLixToken,int pPropertyID,int pReferenceID,int pReferenceTypeID,int pGatewayTransactionType,int pMerchantAccountID,SqlCommand pTransCommandObj)
        {
            //Get Gateway Information
            DataTable dtGateway = GetTokenCredential(pPropertyID,pGatewayTransactionType, pMerchantAccountID, pTransCommandObj);
            // The provider is used only when a credential row exists and its iszenraLix flag is
            // false. In every other case, control falls through to the local handling after the if
            // block.
            if (dtGateway != null && dtGateway.Rows.Count > 0 && !Convert.ToBoolean(dtGateway.Rows[0]["iszenraLix"]))
            {
                DataRow dr = dtGateway.Rows[0];
                try
                {
                    //create token provider instance
                    IPaymentGateway payProivder = PaymentGatewayManager.GetPaymentGateway(dr["TokenProviderName"].ToString(),
                        new GatewayConfiguration(dr["MerchantAccountID"].ToString(),
                                                    dr["GatewayLoginID"].ToString(),
                                                    dr["GatewayPassword"].ToString(),
                                                    dr["GatewayTransactionKey"].ToString(),
                                                    Convert.ToBoolean(dr["testMode"])
                                                )
                                                );
                    CardAuthResponse arsp = new CardAuthResponse();
                    // get the credit card number
                    if (isRetrieve)
                    {
                        arsp = payProivder.GetCreditCardNumber(ccRequest);
                    }
                    else
                    {
                        arsp = payProivder.GetTokenNumber(ccRequest);
                    }
                    // The response code is upper-cased before comparison, so the check does not
                    // depend on the case the provider uses.
                    if (arsp.ResponseCode.ToUpper() == arsp.ResponseCodes.SUCCESSFUL_TRANSACTION)
                    {
                        if (isRetrieve)
                        {
                            return arsp.CCNumber;
                        }
                        else
                        {
                            // update the CC token
                            if (isZenraLixToken)
                            {
                                // On a successful exchange, the local token is replaced by the
                                // provider token for this reference. A third-party token is simply
                                // re-recorded against the booking.
                                deleteZenraLixToken(pCCRequest.TokenNumber, arsp.CCTokenNo, pReferenceID, pReferenceTypeID, pTransCommandObj);
                            }
                            else
                            {
                                UpdateCCToken(pReferenceID, pReferenceTypeID, arsp.CCTokenNo, pTransCommandObj);
                            }
                            // The caller's request object is changed here. The comparison in
                            // GetCCToken after doTokenProcessing sees this new token.
                            pCCRequest.TokenNumber=arsp.CCTokenNo;
                            return arsp.CCTokenNo;
                        }
                    }
                    else
                    {
                            // A failed lookup is tried again once, using DefaultIDMinusOne as the
                            // property. The recursion stops because the second call already
                            // carries that value and takes the fall-through path.
                            if (isRetrieve && pPropertyID != innConstants.DefaultIDMinusOne)
                            {
                                return doTokenProcessing(pCCRequest,ccRequest,isRetrieve,isZenraLixToken,innConstants.DefaultIDMinusOne, pReferenceID, pReferenceTypeID,  pGatewayTransactionType,  pMerchantAccountID,  pTransCommandObj);
                            }
                        
                        
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }
            // For a third-party token that the provider could not resolve, this exception is the
            // only outcome. The single & gives the same result as && here, because both sides are
            // plain bools.
            if (!isZenraLixToken&isRetrieve)
                throw new Exception(braviRel.Utils.getExceptionMessage(innConstants.GetEnumDescription(innConstants.Exceptions.RetrieveCCFail)));
            // For a local token that was not exchanged, the booking is pointed at the local token,
            // and the card number copied into ccRequest is returned.
            if (isZenraLixToken)
            {
                //update the credit card info
                UpdateCCToken(pReferenceID,pReferenceTypeID, pCCRequest.TokenNumber, pTransCommandObj);
                return ccRequest.CardNumber;
            }
            else
            {
                // This is reached for a raw card number, with no token supplied, when no provider
                // handled it. The card is then stored locally.
                return GetExceptionResponse(pReferenceID, pReferenceTypeID, pCCRequest, isRetrieve, pTransCommandObj);
                    
            }
        }

        public static void UpdateTokenInfo(CardAuthRequestInfo pCCRequest, bool pIsZenraLixToken, int pPropertyID, int pGatewayTransactionType, int pMerchantAccountID, SqlCommand pTransCommandObj)
        {
            CardAuthRequestInfo ccRequest = new CardAuthRequestInfo();
             if (pCCRequest.TokenNumber != null && pCCRequest.TokenNumber != string.Empty)
            {
                ccRequest.TokenNumber = pCCRequest.TokenNumber;
                ccRequest.Last4Digit = pCCRequest.Last4Digit;
                if (pIsZenraLixToken)        //if not zenralix token then don't do this
                {
                    GetCCNumberByzenraLixToken(ccRequest,pTransCommandObj);
                    // Local billing details are rewritten only when the incoming name and expiry
                    // month are both non-empty and at least one stored field differs. A request
                    // that carries only a token leaves the stored row alone.
                    if (pCCRequest.NameonCard != string.Empty  && 
                        pCCRequest.ExpirationMonth != string.Empty &&
                        (ccRequest.NameonCard != pCCRequest.NameonCard  ||
                           ccRequest.ExpirationMonth != pCCRequest.ExpirationMonth  ||
                           ccRequest.ExpirationYear != pCCRequest.ExpirationYear  ||
                           ccRequest.Address1 != pCCRequest.Address1 ||
                           ccRequest.Address2 != pCCRequest.Address2  ||
                           ccRequest.City != pCCRequest.City || 
                           ccRequest.State != pCCRequest.State  ||
                           ccRequest.PostalCode != pCCRequest.PostalCode
                        )
                    )
                    {
                        // DefaultIDMinusOne is passed as the reference id and type together with
                        // UpdateBillInfo, so that the existing token row is updated rather than a
                        // new one recorded against a booking.
                        PaymentInfo pInfo = new PaymentInfo(pCCRequest.NameonCard,pCCRequest.CardNumber,pCCRequest.ExpirationMonth+"/"+pCCRequest.ExpirationYear,null,
                                                            pCCRequest.Address1,pCCRequest.Address2,pCCRequest.City,pCCRequest.State, pCCRequest.PostalCode,
                                                            false,null,null,-1);
                        pInfo. UpdateBillInfo  = true;
                        PaymentGateways.GetZenraLixCCToken(innConstants.DefaultIDMinusOne, 
                                                        innConstants.DefaultIDMinusOne, 
                                                        pInfo, 
                                                        ccRequest.TokenNumber,
                                                        pTransCommandObj,
                                                        "");
                    }
                }
                else 
                {
                    //cctoken is updated by thrid-party Token Provider, need to update information in token table
                    if(null != pCCRequest.NameonCard && pCCRequest.NameonCard != string.Empty)
                    ccRequest.NameonCard = pCCRequest.NameonCard;
                    // Expiry is copied only when a month was supplied. Otherwise ExpiryDate keeps
                    // its default, and the check below on ExpiryDate decides whether the provider
                    // is called.
                    if(pCCRequest.ExpirationMonth != string.Empty)
                    {
                        ccRequest.ExpiryDate = pCCRequest.ExpiryDate;
                        ccRequest.ExpirationMonth = pCCRequest.ExpirationMonth;
                        // The year goes through Utils.GetYear even though it is already a year
                        // component. This normalises it into the form the provider update expects.
                        ccRequest.ExpirationYear = Utils.GetYear(pCCRequest.ExpirationYear);
                    }
                    // The provider update is attempted only when both a name and an expiry are
                    // known. A partial request with only a token is skipped silently, without an
                    // exception.
                    if (ccRequest.NameonCard != string.Empty  &&  ccRequest.ExpiryDate != string.Empty )
                    {   
                        updateGatewayTokenInfo(ccRequest,pPropertyID, pGatewayTransactionType, pMerchantAccountID, pTransCommandObj);
                    }
                }
            }
            else
            {
                // An update with no token cannot identify a row, so it is rejected outright.
                throw new Exception(braviRel.Utils.getExceptionMessage(innConstants.GetEnumDescription(innConstants.Exceptions.UpdateCCFail)));
            }
        }
        private static void updateGatewayTokenInfo(CardAuthRequestInfo pCCRequest,int pPropertyID,int pGatewayTransactionType,int pMerchantAccountID, SqlCommand pTransCommandObj)
        {
            //Get Gateway Information
            DataTable dtGateway = GetTokenCredential(pPropertyID,pGatewayTransactionType, pMerchantAccountID, pTransCommandObj);
            if (dtGateway != null && dtGateway.Rows.Count > 0 && !Convert.ToBoolean(dtGateway.Rows[0]["iszenraLix"]))
            {
                DataRow dr = dtGateway.Rows[0];
                try
                {

                    //create token provider instance
                    IPaymentGateway payProivder = PaymentGatewayManager.GetPaymentGateway(dr["TokenProviderName"].ToString(),
                        new GatewayConfiguration(dr["MerchantAccountID"].ToString(),
                                                    dr["GatewayLoginID"].ToString(),
                                                    dr["GatewayPassword"].ToString(),
                                                    dr["GatewayTransactionKey"].ToString(),
                                                    Convert.ToBoolean(dr["testMode"])
                                                )
                                                );
                    CardAuthResponse arsp = new CardAuthResponse();
                    // update the token provider
                    arsp  = payProivder.UpdateCCInfo(pCCRequest);
                    if (arsp.ResponseCode.ToUpper() == arsp.ResponseCodes.SUCCESSFUL_TRANSACTION)
                    {
                        return;
                    }
                }
                catch
                {
                }
            }
            // A missing credential row, a local-store configuration, a non-success response and
            // any exception from the provider all end in the same UpdateCCFail exception.
            throw new Exception(braviRel.Utils.getExceptionMessage(innConstants.GetEnumDescription(innConstants.Exceptions.UpdateCCFail)));
        }
        #endregion



        #region Token Helper Functions
        /// <summary>
        /// Check is zenralix token. Exception happens is the token is not zenralix token
        /// </summary>
        /// <param name="pCCToken"></param>
        /// <returns></returns>
        public static bool CheckZenraLixToken(string pCCToken)
        {
            try
            {
                // A token counts as a locally stored one exactly when it parses as a Guid. Any
                // other format, including one from the third-party provider, lands in the catch
                // and returns false, so this must stay a pure format test.
                Guid g = new Guid(pCCToken);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private static void UpdateCCToken(int pReferenceID,int pReferenceTypeID, string pCCToken, SqlCommand pTransCommandObj)
        {
           PaymentGateways.UpdateCCToken(pReferenceID, pReferenceTypeID, pCCToken, pTransCommandObj);
        }
        private static void deleteZenraLixToken(string pZenraLixCCToken, string pCCToken,int pReferenceID, int pReferenceTypeID, SqlCommand pTransCommandObj)
        {
            PaymentGateways.DeleteZenraLixToken(pZenraLixCCToken, pCCToken, pReferenceID,pReferenceTypeID,pTransCommandObj);
        }
        private static string GetExceptionResponse(int pReferenceID, int pReferenceTypeID, CardAuthRequestInfo pCCRequest, bool pIsRetrieve, SqlCommand pTransCommandObj)
        {
            // When retrieving, an empty string signals that the provider no longer holds the
            // token. No card is charged or stored locally.
            if(pIsRetrieve)
                {
                    // Provider no longer has token, return empty string when there is zenralix token - do not do real credit card process.
                    return string.Empty;
                }
                PaymentInfo pInfo = new PaymentInfo(pCCRequest.NameonCard, pCCRequest.CardNumber, pCCRequest.ExpirationMonth + "/" + pCCRequest.ExpirationYear, pCCRequest.CvvNumber,
                                                    pCCRequest.Address1, pCCRequest.Address2, pCCRequest.City, pCCRequest.State, pCCRequest.PostalCode,
                                                    false, null, null, -1, null, pCCRequest.Last4Digit);
                // Null is passed as the token, so the card is stored as a new local entry tied to
                // this reference.
                DataTable dt = PaymentGateways.GetZenraLixCCToken(pReferenceID, pReferenceTypeID,pInfo , null, pTransCommandObj,"");

                // When the local store returns a row, its token becomes the booking's token and
                // the return value.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // update the CC token
                    string cctoken = dt.Rows[0]["ccTokenNo"].ToString();
                    UpdateCCToken(pReferenceID,  pReferenceTypeID, cctoken, pTransCommandObj);
                    return cctoken;
                }
                else
                {
                    // No longer exists when there was an zenralix token so no effect
                	if(!Utils.IsStringEmptyOrNull(pCCRequest.CardNumber ) && !Utils.isValidCreditCard(pCCRequest.CardNumber ))
                		return pCCRequest.CardNumber ;
               		else
               			return string.Empty;
                }
        }
        /// <summary>
        /// Get the token provider credentials for the property and merchant account
        /// </summary>
        /// <param name="pPropertyID"></param>
        /// <param name="pGatewayTransactionType"></param>
        /// <param name="pMerchantAccountID"></param>
        /// <param name="pTransCommandObj"></param>
        /// <returns></returns>
        public static DataTable GetTokenCredential(int pPropertyID,int pGatewayTransactionType,int pMerchantAccountID,SqlCommand pTransCommandObj)
        {
            
            try
            {
                PaymentGateways _paymentgateway = new PaymentGateways();
                // The gateway transaction type is sent as a string, and the class-wide ClientID is
                // included in the lookup.
                DataSet dsGetNewCreditToken = _paymentgateway.GetTokenProviderCredential(pPropertyID, pGatewayTransactionType.ToString(),pMerchantAccountID, pTransCommandObj,ClientID);
                if(dsGetNewCreditToken.Tables.Count > 0)
                {
                    // Only the first table is used. Null is returned when the data set holds no
                    // tables, and callers test for that before reading rows.
                    return dsGetNewCreditToken.Tables[0];
                }
                else
                {
                    return  null;
                }
            }
            catch(Exception exp)
            {
                throw exp;
            }
        }
        /// <summary>
        /// Get cc number by zenralix token
        /// </summary>
        /// <param name="pCCRequest"></param>
        /// <param name="pTransCommandObj"></param>
        public static void GetCCNumberByzenraLixToken(CardAuthRequestInfo pCCRequest,SqlCommand pTransCommandObj)
        {
            // The lookup is by token only: the reference ids are DefaultIDMinusOne and no payment
            // info is given. The name on card is passed along as well.
            DataTable dt = PaymentGateways.GetZenraLixCCToken(innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, null, pCCRequest.TokenNumber, pTransCommandObj, pCCRequest.NameonCard);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (null != dt.Rows[0]["ccNumber"].ToString() &&
                    dt.Rows[0]["ccNumber"].ToString() != string.Empty)
                {
                    
                    // The stored number is decrypted before use. When the column is empty,
                    // CardNumber keeps whatever value it had on entry.
                    pCCRequest.CardNumber = Utils.GetDecryptCCNumber(dt.Rows[0]["ccNumber"].ToString());
               }
                // All billing fields are overwritten from the stored row, even when the caller had
                // supplied its own values.
                pCCRequest.NameonCard = dt.Rows[0]["ccName"].ToString();
                pCCRequest.ExpirationMonth = Utils.GetMonth(dt.Rows[0]["ExpDate"].ToString());
                pCCRequest.ExpirationYear= Utils.GetYear(dt.Rows[0]["ExpDate"].ToString());
                pCCRequest.ExpiryDate = dt.Rows[0]["ExpDate"].ToString();
                pCCRequest.Address1 = dt.Rows[0]["billAddress1"].ToString();
                pCCRequest.Address2 = dt.Rows[0]["billAddress2"].ToString();
                pCCRequest.City = dt.Rows[0]["billCity"].ToString();
                pCCRequest.State = dt.Rows[0]["billState"].ToString();
                pCCRequest.Country = dt.Rows[0]["billCountry"].ToString();
                pCCRequest.PostalCode = dt.Rows[0]["billZip"].ToString();
                pCCRequest.Last4Digit = dt.Rows[0]["ccLast4Digits"].ToString();
            }
        }
 
        
        #endregion
        #region Private Methods
        /// <summary>
        /// This copies the card and billing fields, but not the token, CVV, country or ExpiryDate.
        /// Callers set TokenNumber themselves where they need it.
        /// </summary>
        private static void setTargetCCRequest(CardAuthRequestInfo pSourceCCRequest, CardAuthRequestInfo pTargetCCRequest)
        {
            pTargetCCRequest.CardNumber  = pSourceCCRequest.CardNumber ;
            pTargetCCRequest.NameonCard  = pSourceCCRequest.NameonCard ;
            pTargetCCRequest.ExpirationMonth  = pSourceCCRequest.ExpirationMonth ;
            pTargetCCRequest.ExpirationYear  = pSourceCCRequest.ExpirationYear ;

            pTargetCCRequest.Address1  = pSourceCCRequest.Address1 ;
            pTargetCCRequest.Address2  = pSourceCCRequest.Address2 ;
            pTargetCCRequest.City  = pSourceCCRequest.City ;
            pTargetCCRequest.State  = pSourceCCRequest.State ;
            pTargetCCRequest.PostalCode  = pSourceCCRequest.PostalCode ;
            pTargetCCRequest.Last4Digit  = pSourceCCRequest.Last4Digit ;
        }
        #endregion
    }
}
