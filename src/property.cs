/*
 * Holds one property's settings for the business layer. The constructor loads the property's
 * detail row through ReservationQueries on the shared connection and keeps the property ID.
 * fillPropertyPreferences then reads the interface preferences by stored procedure into the
 * posting properties below. Until it has run, those properties hold the type defaults: 0 for the
 * integers and null for the strings.
 */
#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    public class property : taldeNiaBase
    {
        /// <summary>
        /// The property whose interface preferences fillPropertyPreferences loads.
        /// </summary>
        private int preferencesPropertyID;

        /// <summary>
        /// Loads the property's settings row into PropertyDetail (table 0: propertyID, clientID,
        /// propertyName, assignRoomsAutomatic).
        /// </summary>
        public property(SqlConnection conn, int propertyID)
        {
            this.ConnBraviRel = conn;
            this.PropertyDetail = new ReservationQueries(conn).getPropertyDetails(propertyID);
            // Kept so that fillPropertyPreferences can run later on the same property without
            // being given the ID again.
            this.preferencesPropertyID = propertyID;
        }
        public DataSet PropertyDetail { get; set; }
        /// <summary>
        /// Loads the property's interface preferences: the ledger account each kind of interface
        /// charge posts to, the account that takes unassigned postings, and the PBX interface's
        /// address. A setting not made is -1 (the address "").
        /// </summary>
        public void fillPropertyPreferences()
        {
            SqlParameter[] parm = new SqlParameter[1];
            parm[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            parm[0].Value = preferencesPropertyID;
            // Tables[0] needs the procedure to return at least one result set. An empty first
            // table is allowed and leaves every setting at its not-set default.
            DataTable preferences = SqlHelper.ExecuteDataset(this.ConnBraviRel, CommandType.StoredProcedure, "get_propertyInterfacePreferences", parm).Tables[0];
            // Defaults are assigned before the row is read, so a property with no preferences row
            // gets the not-set values rather than whatever an earlier call left behind.
            CallAccountingPostsTo = innConstants.DefaultIDMinusOne;
            VideoOnDemandPostsTo = innConstants.DefaultIDMinusOne;
            MiniBarPostTo = innConstants.DefaultIDMinusOne;
            InternetChargesPostsTo = innConstants.DefaultIDMinusOne;
            PointOfSalePostsTo = innConstants.DefaultIDMinusOne;
            OtherDevicesPostsTo = innConstants.DefaultIDMinusOne;
            UnassignedPostingsTo = innConstants.DefaultIDMinusOneString;
            PIpAddress = string.Empty;
            // Only the first row is used; any further rows are ignored.
            if (preferences.Rows.Count > 0)
            {
                DataRow row = preferences.Rows[0];
                // Convert.ToInt32 throws InvalidCastException on a DBNull column, so each of these
                // six account columns must hold a value when the row exists.
                CallAccountingPostsTo = Convert.ToInt32(row["callAccountingPostsTo"]);
                VideoOnDemandPostsTo = Convert.ToInt32(row["videoOnDemandPostsTo"]);
                MiniBarPostTo = Convert.ToInt32(row["miniBarPostTo"]);
                InternetChargesPostsTo = Convert.ToInt32(row["internetChargesPostsTo"]);
                PointOfSalePostsTo = Convert.ToInt32(row["pointOfSalePostsTo"]);
                OtherDevicesPostsTo = Convert.ToInt32(row["otherDevicesPostsTo"]);
                // ToString on a DBNull gives an empty string, not the not-set default, so a null
                // column here and in pbxIpAddress reads as "".
                UnassignedPostingsTo = row["unassignedPostingsTo"].ToString();
                PIpAddress = row["pbxIpAddress"].ToString();
            }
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
