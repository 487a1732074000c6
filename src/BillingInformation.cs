#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// How a folio is billed: the billing (payment) type.
    /// </summary>
    public class BillingInformation
    {
        public string BillingTypeID { get; set; } = string.Empty;
        public string BillingTypeName { get; set; } = string.Empty;
    }
}
