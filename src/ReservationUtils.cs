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
    public class ReservationUtils
    {
        public DataTable SelectDistinct(DataTable source, string[] columnNames)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public DataTable CreateAssignedRoomsList(ArrayList roomAssignments)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
    }
}
