#region NameSpaces

using System;
using System.Collections;
using System.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Table helpers for the reservation screens.
    /// </summary>
    public class ReservationUtils
    {
        /// <summary>
        /// Returns the distinct combinations of the named columns of a table, in the order they
        /// first appear. The result holds only those columns.
        /// </summary>
        public DataTable SelectDistinct(DataTable source, string[] columnNames)
        {
            return new DataView(source).ToTable(true, columnNames);
        }

        /// <summary>
        /// Lists a reservation's room-nights as a table, one row a night.
        /// </summary>
        public DataTable CreateAssignedRoomsList(ArrayList roomAssignments)
        {
            DataTable assignedRooms = new DataTable("AssignedRooms");
            string[] columns = { "dateEffective", "roomID", "roomNumber", "roomClassID", "roomClassName", "rateID", "rateName", "rateValue", "propertyID" };
            foreach (string column in columns)
            {
                assignedRooms.Columns.Add(column, typeof(string));
            }
            foreach (RoomAssignment room in roomAssignments)
            {
                assignedRooms.Rows.Add(room.dateEffective, room.roomID, room.roomNumber, room.roomClassID, room.roomClassName,
                    room.rateID, room.rateName, room.rateValue, room.propertyID);
            }
            return assignedRooms;
        }
    }
}
