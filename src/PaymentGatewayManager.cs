#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace zenraLix.PaymentProcessing
{
    public static class PaymentGatewayManager
    {
        public static IPaymentGateway GetPaymentGateway(string providerName, GatewayConfiguration config)
        {
            throw new NotImplementedException("Card tokens: tokenize a card, read it back, update its billing details");
        }
    }
}
