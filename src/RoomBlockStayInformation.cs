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
    public class RoomBlockStayInformation
    {
        public string Adults { get; set; }
        public string Children { get; set; }
        public string ArriveDate { get; set; }
        public string DepartDate { get; set; }
        public string RatePlanID { get; set; }
        public string PromoCode { get; set; }
    }
}
