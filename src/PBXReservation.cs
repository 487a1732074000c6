#region NameSpaces

using System;
using System.Data;

#endregion NameSpaces

namespace braviRel
{
    public class PBXReservation
    {
        public PBXReservation(string connectionString)
        {
        }
        public DataTable getRoomIDAndRoomNobasedOnStationID(string stationID, string propertyID)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public static bool AsyncWebserviceCall(string ipAddress, int port, string body, string messageLabel)
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
    }
}
