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
    public class CardAuthRequestInfo
    {
        public string CardNumber { get; set; }
        public string NameonCard { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public string ExpiryDate { get; set; }
        public string CvvNumber { get; set; }
        public string Last4Digit { get; set; }
        public string TokenNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }
}
