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
    public class NotesClass : taldeNiaBase
    {
        public NotesClass(int entityRefID, int entityType, SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public int EntityRefID { get; set; }
        public int EntityType { get; set; }
        public int ConfirmationNumber { get; set; }
        public ArrayList NotesItems { get; set; }
        public void saveNotes(SqlCommand cmd)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
    }
}
