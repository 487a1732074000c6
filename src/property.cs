#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class property : taldeNiaBase
    {
        /// <summary>
        /// Loads the property's settings row into PropertyDetail (table 0: propertyID, clientID,
        /// propertyName, assignRoomsAutomatic).
        /// </summary>
        public property(SqlConnection conn, int propertyID)
        {
            this.ConnBraviRel = conn;
            this.PropertyDetail = new ReservationQueries(conn).getPropertyDetails(propertyID);
        }
        public DataSet PropertyDetail { get; set; }
        public void fillPropertyPreferences()
        {
            throw new NotImplementedException("PBX and POS interfaces: call, video-on-demand, minibar, internet and restaurant postings, room status, replies");
        }
        public int CallAccountingPostsTo { get; set; }
        public int VideoOnDemandPostsTo { get; set; }
        public int MiniBarPostTo { get; set; }
        public int InternetChargesPostsTo { get; set; }
        public int PointOfSalePostsTo { get; set; }
        public int OtherDevicesPostsTo { get; set; }
        public string UnassignedPostingsTo { get; set; }
        public string PIpAddress { get; set; }
    }
}
