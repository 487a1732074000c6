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
    public class RoomBlock
    {
        public int RoomBlockID { get; set; }
        public bool AutoAssignRoom { get; set; }
        public double AdhocRateAmount { get; set; }
        public RoomBlockStayInformation RoomBlockStayInformation { get; set; }
    }
}
