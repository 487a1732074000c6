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
    public enum AccountType
    {
        TravelAgent = 5,
        Corporate = 2,
        UnitOwner = 3,
        Group = 7,
        Company = 1,
        Individual = 4,
        GiftCertificate = 8
    }
}
