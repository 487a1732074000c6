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
    public class CardAuthResponse
    {
        public string ResponseCode { get; set; }
        public CardResponseCodes ResponseCodes { get; }
        public string CCNumber { get; set; }
        public string CCTokenNo { get; set; }
    }
}
