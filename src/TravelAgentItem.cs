#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using innBoardControl;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Loads, saves and deletes one travel agent charge item and its linked ledger accounts through
    /// stored procedures. Reads go through the shared connection, while saves go through
    /// TravelAgentItemComObj, which must be set beforehand.
    /// </summary>
    public class TravelAgentItem : taldeNiaBase
    {
        #region Travel Agent Item properties

        int propertyID;
        /// <summary>
        /// -1 marks an item not yet stored. Loading skips it, and the save procedure receives it as
        /// the item ID and returns the stored ID.
        /// </summary>
        private int travelAgentItemID = -1;
        string travelAgentItemName = String.Empty;
        string travelAgentItemDescription = String.Empty;
        string travelAgentItemDisplayName = String.Empty;
        double travelAgentItemValue;
        int categoryID;
        int travelAgentItemType;
        int accountType;
        bool groupIndividualItems;
        int active;
        
        /// <summary>
        /// Used only by the save methods. It must be assigned, with its connection and any
        /// transaction, before saveTravelAgentItem is called, or the save fails with a null
        /// reference.
        /// </summary>
        private SqlCommand travelAgentItemComObj;

        #endregion Travel Agent Item properties

        #region Public variables

        string propertyName;
        /// <summary>
        /// Null until an item is loaded or the table is assigned. While it stays null, saving
        /// writes the item alone and no ledger accounts.
        /// </summary>
        private DataTable associatedLedgerAccounts;
        int userUpdate;
        string loginID;
        DateTime dateUpdate;
        int isPercent;

        public int AccountType
        {
            get { return accountType; }
            set { accountType = value; }
        }
        
        #endregion Public Variables

        #region Public properties

        public SqlCommand TravelAgentItemComObj
        {
            get { return travelAgentItemComObj; }
            set { travelAgentItemComObj = value; }
        }
        public DataTable AssociatedLedgerAccounts
        {
            get { return associatedLedgerAccounts; }
            set { associatedLedgerAccounts = value; }
        }

        public int PropertyID
        {
            get { return propertyID; }
            set { propertyID = value; }
        }
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }
        public int TravelAgentItemID
        {
            get { return travelAgentItemID; }
            set { travelAgentItemID = value; }
        }
        public string TravelAgentItemName
        {
            get { return travelAgentItemName; }
            set { travelAgentItemName = value; }
        }
        public string TravelAgentItemDescription
        {
            get { return travelAgentItemDescription; }
            set { travelAgentItemDescription = value; }
        }
        public string TravelAgentItemDisplayName
        {
            get { return travelAgentItemDisplayName; }
            set { travelAgentItemDisplayName = value; }
        }
        public double TravelAgentItemValue
        {
            get { return travelAgentItemValue; }
            set { travelAgentItemValue = value; }
        }
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }
        public int TravelAgentItemType
        {
            get { return travelAgentItemType; }
            set { travelAgentItemType = value; }
        }
        public bool GroupIndividualItems
        {
            get { return groupIndividualItems; }
            set { groupIndividualItems = value; }
        }
        public int Active
        {
            get { return active; }
            set { active = value; }
        }
        public int UserUpdate
        {
            get { return userUpdate; }
            set { userUpdate = value; }
        }
        public string LoginID
        {
            get { return loginID; }
            set { loginID = value; }
        }
        public DateTime DateUpdate
        {
            get { return dateUpdate; }
            set { dateUpdate = value; }
        }
        public int IsPercent 
        {
            get { return isPercent; }
            set { isPercent = value; }
        }

        #endregion Public properties
        #region Contructors

        /// <summary>
        /// Creates an empty Travel Agent Item
        /// </summary>
        public TravelAgentItem()
        {
        }

        /// <summary>
        /// This Constructor will expect the connection which will be used in save and retrieval of Travel Agent Items
        /// </summary>
        /// <param name="conBraviRelConnection"></param>
        public TravelAgentItem(SqlConnection conBraviRelConnection)
        {
            ConnBraviRel = conBraviRelConnection;
        }


        ///<summary>
        ///This Constructor will expect properties ID and Item ID to fill in the TravelAgentItem properties so that the details can be retrieved from DB or stored in DB
        ///</summary>
        ///<param name="entityID"></param>
        ///<param name="pItemID" ></param>
        ///<param name="pPropertyID"></param>
        ///<param name="pPropertyName"></param>
        ///<param name="pConBraviRelConnection"></param>
        public TravelAgentItem(int entityID, int pItemID, int pPropertyID, string pPropertyName, SqlConnection pConBraviRelConnection)
        {
            ConnBraviRel = pConBraviRelConnection;
            travelAgentItemID = pItemID;
            propertyID = pPropertyID;
            propertyName = pPropertyName;
            // The ID fields must be set before this call, because the load reads them. The
            // entityID argument is not stored anywhere.
            setTravelAgentItemDetails();
        }
        #endregion Contructors
        #region Private Methods



        /// <summary>
        /// This method will call a method to execute a SP to get the details of a Travel Agent Item using ItemID if the item ID is not -1 and
        /// calls corresponding method to fill in the TravelAgentItem properties
        /// </summary>
        private void setTravelAgentItemDetails()
        {
            // A new item keeps its default values and gets no ledger account table, so
            // AssociatedLedgerAccounts stays null.
            if (travelAgentItemID != -1)
            {
                // The detail procedure must return two tables: the item row first, then its ledger
                // accounts. If either table is missing, indexing throws.
                DataSet dsTravelAgentItemDetail = get_TravelAgentItem_detail(TravelAgentItemID);
                fillTravelAgentItemProperties(dsTravelAgentItemDetail.Tables[0]);

                // The table is rebuilt on every load, so ledger rows from an earlier load never
                // carry over.
                associatedLedgerAccounts = new DataTable();
                associatedLedgerAccounts = CreateAssignLedgAccTable(associatedLedgerAccounts);

                //Add details of the ledger accounts associated with the Travel Agent Item
                DataRow dr;
                foreach (DataRow drTmp in dsTravelAgentItemDetail.Tables[1].Rows)
                {
                    dr = associatedLedgerAccounts.NewRow();
                    dr["ledgerAccountID"] = drTmp["ledgerAccountID"].ToString();
                    dr["ledgerAccountName"] = drTmp["ledgerAccountName"].ToString();
                    // Rows read from the database are tagged "E". The mode column is hidden, and
                    // the save loop sends every row whatever its mode.
                    dr["mode"] = "E";
                    associatedLedgerAccounts.Rows.Add(dr);
                }
            }
        }

        /// <summary>
        /// This method will fill the public properties with the details given in the passed datatable
        /// </summary>
        private void fillTravelAgentItemProperties(DataTable dtTravelAgentItemDetail)
        {
            // Reads only the first row and throws if the item row is absent. A null in propertyID,
            // value, category, type or isPercent makes the conversion fail, because only
            // groupIndividualItems has a DBNull fallback.
            propertyID = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["propertyID"].ToString());
            travelAgentItemName = dtTravelAgentItemDetail.Rows[0]["TravelAgentItemName"].ToString();
            travelAgentItemDescription = dtTravelAgentItemDetail.Rows[0]["TravelAgentItemDescription"].ToString();
            travelAgentItemDisplayName = dtTravelAgentItemDetail.Rows[0]["TravelAgentItemDisplayName"].ToString();
            travelAgentItemValue = Convert.ToDouble(dtTravelAgentItemDetail.Rows[0]["TravelAgentItemValue"].ToString());
            categoryID = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["category"].ToString());
            travelAgentItemType = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["TravelAgentItemType"].ToString());
            // A null flag in the database reads as false, so a saved item comes back as false
            // rather than null.
            groupIndividualItems = (Convert.IsDBNull(dtTravelAgentItemDetail.Rows[0]["groupIndividualItems"])) ? false : Convert.ToBoolean(dtTravelAgentItemDetail.Rows[0]["groupIndividualItems"]);
            active = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["active"]);
            userUpdate = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["userUpdate"]);
            loginID = Convert.ToString(dtTravelAgentItemDetail.Rows[0]["loginID"]);
            dateUpdate = Convert.ToDateTime(dtTravelAgentItemDetail.Rows[0]["dateUpdate"]);
            // Assigned through the property rather than the field; both hold the same value.
            IsPercent = Convert.ToInt32(dtTravelAgentItemDetail.Rows[0]["isPercent"].ToString());
        }

        #endregion Private Methods

        #region Public Methods


        /// <summary>
        /// Runs on ConnBraviRel and needs no item to be loaded.
        /// </summary>
        public DataSet getTravelAgentTypeList()
        {
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_TravelAgentItemTypes");
        }
        /// <summary>
        /// Retrieves the list of Travel Agent Items added for the passed property
        /// </summary>
        /// <param name="propertyID">ID of the property</param>
        /// <param name="status">Status of item (enabled/disabled)</param>
        /// <param name="type">Type of item (Extra or Tax)</param>
        /// <returns>Dataset of Travel Agent Item list for the property</returns>
        public DataSet get_TravelAgentItem_list(int propertyID, int status, int type)
        {
            // The array has room for four parameters but only three are filled. The last slot
            // stays null.
            SqlParameter[] paramArray = new SqlParameter[4];

            paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[0].Value = propertyID;

            paramArray[1] = new SqlParameter("@status", SqlDbType.Int);
            // The raw status is mapped through StatusFlag.Value before it is sent. Save does the
            // same with active, so both use the same encoding.
            paramArray[1].Value = StatusFlag.Value(status);

            paramArray[2] = new SqlParameter("@type", SqlDbType.Int);
            paramArray[2].Value = type;

            // Uses the shared connection, not the command object that saves use, so a transaction
            // on that command does not cover this read.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_travelAgentItem_list", paramArray);
        }
        /// <summary>
        /// Retrieves the list of Travel Agent Item details added for the passed ID
        /// </summary>
        /// <param name="TravelAgentItemID">ID of the Travel Agent Item</param>
        /// <returns>Dataset of Travel Agent Item list for the ID</returns>
        public DataSet get_TravelAgentItem_detail(int TravelAgentItemID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];

            paramArray[0] = new SqlParameter("@TravelAgentItemID", SqlDbType.Int);
            paramArray[0].Value = TravelAgentItemID;

            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_TravelAgentItem_detail", paramArray);
        }
        /// <summary>
        /// This method will take care of adding a new Travel Agent Item and updates existing record in DB
        /// </summary>
        public void saveTravelAgentItem(int pUserID)
        {
            //Get the sp parameters filled in an array
            SqlParameter[] paramArray = new SqlParameter[12];

            paramArray[0] = new SqlParameter("@TravelAgentItemID", SqlDbType.Int);
            paramArray[0].Value = travelAgentItemID;

            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;

            paramArray[2] = new SqlParameter("@TravelAgentItemName", SqlDbType.NVarChar);
            paramArray[2].Value = travelAgentItemName;

            paramArray[3] = new SqlParameter("@TravelAgentItemDescription", SqlDbType.NVarChar);
            paramArray[3].Value = travelAgentItemDescription;

            paramArray[4] = new SqlParameter("@TravelAgentItemDisplayName", SqlDbType.NVarChar);
            paramArray[4].Value = travelAgentItemDisplayName;

            // Money is a fixed-point type, so the double value is converted and rounded to its
            // scale when sent.
            paramArray[5] = new SqlParameter("@TravelAgentItemValue", SqlDbType.Money);
            paramArray[5].Value = travelAgentItemValue;

            paramArray[6] = new SqlParameter("@category", SqlDbType.Int);
            paramArray[6].Value = categoryID;

            paramArray[7] = new SqlParameter("@TravelAgentItemType", SqlDbType.Int);
            paramArray[7].Value = travelAgentItemType;

            paramArray[8] = new SqlParameter("@groupIndividualItems", SqlDbType.Bit);
            paramArray[8].Value = groupIndividualItems;

            paramArray[9] = new SqlParameter("@active", SqlDbType.Int);
            // Active is stored raw in the object but sent through StatusFlag.Value, matching the
            // status filter in the list query.
            paramArray[9].Value = StatusFlag.Value(active);

            paramArray[10] = new SqlParameter("@userUpdate", SqlDbType.Int);
            paramArray[10].Value = pUserID;

            paramArray[11] = new SqlParameter("@isPercent", SqlDbType.Int);
            paramArray[11].Value = IsPercent;

            // The command object is reused, so the text and type are set fresh on every call. The
            // ledger save later overwrites them.
            travelAgentItemComObj.CommandText = "save_travelAgentItem";
            travelAgentItemComObj.CommandType = CommandType.StoredProcedure;

            setParametersToSqlCommand(paramArray, travelAgentItemComObj);

            // The procedure must return the item ID as its scalar. For a new item, that result
            // replaces -1, so the ledger rows that follow are tied to the stored item.
            travelAgentItemID = Convert.ToInt32(travelAgentItemComObj.ExecuteScalar());

            //The retrieved travelAgentItemID is passed to update associated ledger accounts
            if (travelAgentItemID > 0 && associatedLedgerAccounts != null)
            {
                saveTravelAgentLedgerAccounts(associatedLedgerAccounts);
            }
        }

        /// <summary>
        /// This method will save the travel Agent ledger Accounts in the DB
        /// </summary>
        private void saveTravelAgentLedgerAccounts(DataTable pAssociatedLedgerAccounts)
        {            

            //Save each ledger account associated with this TravelAgentItem
            foreach (DataRow dr in pAssociatedLedgerAccounts.Rows)
            {
                SqlParameter[] paramArray = new SqlParameter[3];

                paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
                paramArray[0].Value = this.propertyID;

                paramArray[1] = new SqlParameter("@travelAgentItemID", SqlDbType.Int);
                paramArray[1].Value = this.travelAgentItemID;

                paramArray[2] = new SqlParameter("@ledgeraccountID", SqlDbType.Int);
                // The ID is stored as a string in the table. A non-numeric or empty value throws
                // here, and the rows before it stay saved.
                paramArray[2].Value = Convert.ToInt32(dr["ledgerAccountID"].ToString());

                travelAgentItemComObj.CommandText = "save_travelAgent_ledgerAccounts";
                travelAgentItemComObj.CommandType = CommandType.StoredProcedure;

                // Parameters are reapplied on each pass, because the same command object carries a
                // new set for every row.
                setParametersToSqlCommand(paramArray, travelAgentItemComObj);

                travelAgentItemComObj.ExecuteScalar();
            }
        }
        /// <summary>
        /// Method which retrieves the list of associated ledger accounts to a property
        /// </summary>
        /// <param name="pClientID">ID of the client</param>
        /// <param name="pPropertyID">ID of the property</param>
        /// <param name="pType">Type of the item (Tax/Extra/UnitOwner)</param>
        /// <returns>Datatable of Category IDs and Category names</returns>
        public DataTable get_travelAgent_Category(int pClientID, int pPropertyID, int pType)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = pClientID;

            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = pPropertyID;

            paramArray[2] = new SqlParameter("@type", SqlDbType.Int);
            paramArray[2].Value = pType;

            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_travelAgentType_ledgerAccounts", paramArray).Tables[0];
        }

        /// <summary>
        /// Creates a new Datatable to Associate Ledger Account
        /// </summary>
        /// <param name="tb">New Table Struture created to Associate Ledger Account</param>
        /// <returns>Datatable with AssociateLedger Account</returns>
        public DataTable CreateAssignLedgAccTable(DataTable tb)
        {
            // The ID is kept as a string so that loaded rows and rows added by callers share one
            // column type. It is parsed to int only on save.
            tb.Columns.Add("ledgerAccountID", Type.GetType("System.String"));
            tb.Columns.Add("ledgerAccountName", Type.GetType("System.String"));
            tb.Columns.Add("mode", Type.GetType("System.String"));
            // The hidden mapping keeps the ID and mode columns out of XML output of the table.
            // They are still read on save.
            tb.Columns["ledgerAccountID"].ColumnMapping = MappingType.Hidden;
            tb.Columns["mode"].ColumnMapping = MappingType.Hidden;
            return tb;
        }
        /// <summary>
        /// To delete the travelAgent Item
        /// </summary>
        /// <param name="pTravelAgentItemID"></param>
        public void deleteTravelAgentItem(int pTravelAgentItemID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@travelAgentItemID", SqlDbType.Int);
            paramArray[0].Value = pTravelAgentItemID;
            // Runs as a dataset query and discards the result. It does not clear the in-memory ID
            // or ledger table.
            SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "delete_travelAgentItem", paramArray);
        }
        #endregion Public Methods

    }
}
