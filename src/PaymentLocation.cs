#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel.Enums
{
    public enum PaymentLocation
    {
        Reservation = 1,
        Account = 2
    }
}
