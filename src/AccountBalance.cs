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
    /// The balance of an account folio.
    /// </summary>
    public class AccountBalance : SummaryBase
    {
    }
}
