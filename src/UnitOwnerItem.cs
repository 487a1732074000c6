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
    /// Loads, saves and deletes one unit owner charge item and its ledger accounts. Besides the
    /// travel agent fields, it adds net-of-expenses settings. Saves go through UnitOwnerItemComObj,
    /// which must be set beforehand.
    /// </summary>
    public class UnitOwnerItem : taldeNiaBase
    {
        #region UnitOwner Item properties

        /// <summary>
        /// -1 marks an unsaved item. Loading is skipped for it, and the save procedure returns the
        /// real ID.
        /// </summary>
        int unitOwnerItemID = -1;
        int propertyID;
        string unitOwnerItemName = String.Empty;
        string unitOwnerItemDescription = String.Empty;
        string unitOwnerItemDisplayName = String.Empty;
        double unitOwnerItemValue;
        int categoryID;
        int unitOwnerItemType;
        bool groupIndividualItems;
        int active;
        /// <summary>
        /// Must be assigned before saveUnitOwnerItem is called. Reads use the shared connection
        /// instead.
        /// </summary>
        private SqlCommand unitOwnerItemComObj;


        #endregion UnitOwner Item properties

        #region Public variables

        string propertyName;
        private DataTable associatedLedgerAccounts;
        int userUpdate;
        string loginID;
        DateTime dateUpdate;

        bool netOfExpenses;
        /// <summary>
        /// Held as a string so that an empty value, the default, can mean no rank. It must be empty
        /// or parse as an integer, or saving throws.
        /// </summary>
        string rank = String.Empty;
        bool includeOtherNetExpenses;
        
        int isPercent;
        #endregion Public Variables

        #region Public properties

        public SqlCommand UnitOwnerItemComObj
        {
            get { return unitOwnerItemComObj; }
            set { unitOwnerItemComObj = value; }
        }
        public DataTable AssociatedLedgerAccounts
        {
            get { return associatedLedgerAccounts; }
            set { associatedLedgerAccounts = value; }
        }
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }
        public int UnitOwnerItemID
        {
            get { return unitOwnerItemID; }
            set { unitOwnerItemID = value; }
        }
        public int PropertyID
        {
            get { return propertyID; }
            set { propertyID = value; }
        }
        public string UnitOwnerItemName
        {
            get { return unitOwnerItemName; }
            set { unitOwnerItemName = value; }
        }
        public string UnitOwnerItemDescription
        {
            get { return unitOwnerItemDescription; }
            set { unitOwnerItemDescription = value; }
        }
        public string UnitOwnerItemDisplayName
        {
            get { return unitOwnerItemDisplayName; }
            set { unitOwnerItemDisplayName = value; }
        }
        public double UnitOwnerItemValue
        {
            get { return unitOwnerItemValue; }
            set { unitOwnerItemValue = value; }
        }
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }
        public int UnitOwnerItemType
        {
            get { return unitOwnerItemType; }
            set { unitOwnerItemType = value; }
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

        public bool NetOfExpenses
        {
            get { return netOfExpenses; }
            set { netOfExpenses = value; }
        }

        public string Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public bool IncludeOtherNetExpenses
        {
            get { return includeOtherNetExpenses; }
            set { includeOtherNetExpenses = value; }
        }
        public int IsPercent
        {
            get { return isPercent; }
            set { isPercent = value; }
        }
        #endregion Public properties
        #region Contructors

        /// <summary>
        /// This Constructor will expect the connection which will be used in save and retrieval of UnitOwner Items
        /// </summary>
        /// <param name="conBraviRelConnection"></param>
        public UnitOwnerItem(SqlConnection conBraviRelConnection)
        {
            ConnBraviRel = conBraviRelConnection;
        }

        

        /// <summary>
        /// This Constructor will expect properties ID and Item ID to fill in the UnitOwnerItem properties so that the details can be retrieved from DB or stored in DB
        /// </summary>
        /// <param name="pEntityID"></param>
        /// <param name="pUnitOwnerItemID"></param>
        /// <param name="pPropertyID"></param>
        /// <param name="pPropertyName"></param>
        /// <param name="pConBraviRelConnection"></param>
        public UnitOwnerItem(int pEntityID, int pUnitOwnerItemID, int pPropertyID, string pPropertyName, SqlConnection pConBraviRelConnection)
        {
            // EntityID is set here, unlike the travel agent constructor, which drops its entity
            // argument.
            EntityID = pEntityID;
            ConnBraviRel = pConBraviRelConnection;
            // Set through the property. The ID must be in place before the load reads it.
            UnitOwnerItemID = pUnitOwnerItemID;
            propertyID = pPropertyID;
            propertyName = pPropertyName;
            setUnitOwnerItemDetails();
        }
        #endregion Contructors
        #region Private Methods


       
        /// <summary>
        /// This method will call a method to execute a SP to get the details of a UnitOwner Item using ItemID if the item ID is not -1 and
        /// calls corresponding method to fill in the UnitOwnerItem properties
        /// </summary>
        private void setUnitOwnerItemDetails()
        {
            // A new item keeps its defaults and gets no ledger table, so a save writes the item
            // alone.
            if (UnitOwnerItemID != -1)
            {
                // The procedure must return the item row in table 0 and its ledger accounts in
                // table 1.
                DataSet dsUnitOwnerItemDetail = get_unitOwnerItem_detail(UnitOwnerItemID);                            
                fillUnitOwnerItemProperties(dsUnitOwnerItemDetail.Tables[0]);

                associatedLedgerAccounts = new DataTable();
                associatedLedgerAccounts = CreateAssignLedgAccTable(associatedLedgerAccounts);
                 //Add details of the ledger accounts associated with the UnitOwner

                DataRow dr;
                foreach (DataRow drTmp in dsUnitOwnerItemDetail.Tables[1].Rows)
                {
                    dr = associatedLedgerAccounts.NewRow();
                    dr["ledgerAccountID"] = drTmp["ledgerAccountID"].ToString();
                    dr["ledgerAccountName"] = drTmp["ledgerAccountName"].ToString();
                    // "E" tags rows loaded from the database. Saving does not check it.
                    dr["mode"] = "E";               
                    associatedLedgerAccounts.Rows.Add(dr);                   
                }
            }
        }

        /// <summary>
        /// This method will fill the public properties with the details given in the passed datatable
        /// </summary>
        private void fillUnitOwnerItemProperties(DataTable dtUnitOwnerItemDetail)
        {
            // Uses the first row only. A null in propertyID, value, category, type or isPercent
            // throws, because only the flag and rank columns have DBNull fallbacks.
            propertyID = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["propertyID"].ToString());
            unitOwnerItemName = dtUnitOwnerItemDetail.Rows[0]["unitOwnerItemName"].ToString();
            unitOwnerItemDescription = dtUnitOwnerItemDetail.Rows[0]["unitOwnerItemDescription"].ToString();
            unitOwnerItemDisplayName = dtUnitOwnerItemDetail.Rows[0]["unitOwnerItemDisplayName"].ToString();
            unitOwnerItemValue = Convert.ToDouble(dtUnitOwnerItemDetail.Rows[0]["unitOwnerItemValue"].ToString());
            categoryID = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["category"].ToString());
            unitOwnerItemType = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["unitOwnerItemType"].ToString());
            groupIndividualItems = (Convert.IsDBNull(dtUnitOwnerItemDetail.Rows[0]["groupIndividualItems"])) ? false : Convert.ToBoolean(dtUnitOwnerItemDetail.Rows[0]["groupIndividualItems"]);
            active = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["active"]);
            userUpdate = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["userUpdate"]);
            loginID = Convert.ToString(dtUnitOwnerItemDetail.Rows[0]["loginID"]);
            dateUpdate = Convert.ToDateTime(dtUnitOwnerItemDetail.Rows[0]["dateUpdate"]);

            netOfExpenses = (Convert.IsDBNull(dtUnitOwnerItemDetail.Rows[0]["netOfExpenses"])) ? false : Convert.ToBoolean(dtUnitOwnerItemDetail.Rows[0]["netOfExpenses"]);
            // A null rank becomes an empty string, which the save turns back into a null. For
            // example, rank "3" is sent as 3, and "" is sent as DBNull.
            rank = (Convert.IsDBNull(dtUnitOwnerItemDetail.Rows[0]["netExpRank"])) ? "" : dtUnitOwnerItemDetail.Rows[0]["netExpRank"].ToString();
            includeOtherNetExpenses = (Convert.IsDBNull(dtUnitOwnerItemDetail.Rows[0]["includeOtherNetExpenses"])) ? false : Convert.ToBoolean(dtUnitOwnerItemDetail.Rows[0]["includeOtherNetExpenses"]);
            isPercent = Convert.ToInt32(dtUnitOwnerItemDetail.Rows[0]["isPercent"].ToString());
        }

        #endregion Private Methods

        #region Public Methods


        public DataSet getUnitOwnerTypeList()
        {
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_unitOwnerItemTypes");
        }
        /// <summary>
        /// Retrieves the list of UnitOwner Items added for the passed property
        /// </summary>
        /// <param name="pPropertyID">ID of the property</param>
        /// <param name="pStatus">Status of item (enabled/disabled)</param>
        /// <param name="pType">Type of item</param>
        /// <returns>Dataset of UnitOwner Item list for the property</returns>
        public DataSet get_unitOwnerItem_list(int pPropertyID, int pStatus, int pType)
        {
            // Three parameters are used here. The travel agent list allocates four.
            SqlParameter[] paramArray = new SqlParameter[3];

            paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[0].Value = pPropertyID;

            paramArray[1] = new SqlParameter("@status", SqlDbType.Int);
            // Status goes through StatusFlag.Value, the same mapping the save applies to active.
            paramArray[1].Value = StatusFlag.Value(pStatus);

            paramArray[2] = new SqlParameter("@type", SqlDbType.Int);
            paramArray[2].Value = pType;

            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_unitOwnerItem_list", paramArray);
        }
        /// <summary>
        /// Retrieves the list of UnitOwner Item details added for the passed ID
        /// </summary>
        /// <param name="pUnitOwnerItemID">ID of the UnitOwner Item</param>
        /// <returns>Dataset of UnitOwner Item list for the ID</returns>
        public DataSet get_unitOwnerItem_detail(int pUnitOwnerItemID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];

            paramArray[0] = new SqlParameter("@unitOwnerItemID", SqlDbType.Int);
            paramArray[0].Value = pUnitOwnerItemID;

            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_unitOwnerItem_detail", paramArray);
        }
        /// <summary>
        /// This method will take care of adding a new UnitOwner Item and updates existing record in DB
        /// </summary>
        public void saveUnitOwnerItem(int pUserID)
        {
            //Get the sp parameters filled in an array
            SqlParameter[] paramArray = new SqlParameter[15];

            paramArray[0] = new SqlParameter("@unitOwnerItemID", SqlDbType.Int);
            paramArray[0].Value = unitOwnerItemID;

            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;

            paramArray[2] = new SqlParameter("@unitOwnerItemName", SqlDbType.NVarChar);
            paramArray[2].Value = unitOwnerItemName;

            paramArray[3] = new SqlParameter("@unitOwnerItemDescription", SqlDbType.NVarChar);
            paramArray[3].Value = unitOwnerItemDescription;

            paramArray[4] = new SqlParameter("@unitOwnerItemDisplayName", SqlDbType.NVarChar);
            paramArray[4].Value = unitOwnerItemDisplayName;

            // Money is fixed-point, so the double is rounded to that scale when sent.
            paramArray[5] = new SqlParameter("@unitOwnerItemValue", SqlDbType.Money);
            paramArray[5].Value = unitOwnerItemValue;

            paramArray[6] = new SqlParameter("@category", SqlDbType.Int);
            paramArray[6].Value = categoryID;

            paramArray[7] = new SqlParameter("@unitOwnerItemType", SqlDbType.Int);
            paramArray[7].Value = unitOwnerItemType;

            paramArray[8] = new SqlParameter("@groupIndividualItems", SqlDbType.Bit);
            paramArray[8].Value = groupIndividualItems;

            paramArray[9] = new SqlParameter("@active", SqlDbType.Int);
            paramArray[9].Value = StatusFlag.Value(active);

            paramArray[10] = new SqlParameter("@userUpdate", SqlDbType.Int);
            paramArray[10].Value = pUserID;

            paramArray[11] = new SqlParameter("@netOfExpenses", SqlDbType.Bit);
            paramArray[11].Value = netOfExpenses;

            paramArray[12] = new SqlParameter("@rank", SqlDbType.Int);
            // Equals is called on the field, so a null rank set through the property throws here.
            // Only an empty string maps to null.
            if (rank.Equals(String.Empty))
                paramArray[12].Value = DBNull.Value;
            else
                paramArray[12].Value = Convert.ToInt32(rank);

            paramArray[13] = new SqlParameter("@includeOtherNetExpenses", SqlDbType.Bit);
            paramArray[13].Value = includeOtherNetExpenses;

            // Declared as Bit while the same value is an int elsewhere. Values other than 0 and 1
            // are coerced when the parameter is sent.
            paramArray[14] = new SqlParameter("@isPercent", SqlDbType.Bit);
            paramArray[14].Value = isPercent;

            // The shared command is reset for this procedure. The ledger save changes the text
            // again after it.
            unitOwnerItemComObj.CommandText = "save_unitOwnerItem";
            unitOwnerItemComObj.CommandType = CommandType.StoredProcedure;

            setParametersToSqlCommand(paramArray, unitOwnerItemComObj);

            // The scalar result must be the item ID. It replaces -1 for a new item, so the ledger
            // rows link to it.
            unitOwnerItemID = Convert.ToInt32(unitOwnerItemComObj.ExecuteScalar());

            //The retrieved unitOwnerItemID is passed to update associated ledger accounts
            if (unitOwnerItemID > 0 && associatedLedgerAccounts != null)
            {
                saveUnitOwnerLedgerAccounts(associatedLedgerAccounts);
            }
        }


        /// <summary>
        /// This method will save the unitOwner ledger Accounts in the DB
        /// </summary>
        private void saveUnitOwnerLedgerAccounts(DataTable pAssociatedLedgerAccounts)
        {            

            //Save each ledger account associated with this UnitOwnerItem
            foreach (DataRow dr in pAssociatedLedgerAccounts.Rows)
            {
                SqlParameter[] paramArray = new SqlParameter[3];

                paramArray[0] = new SqlParameter("@propertyID", SqlDbType.Int);
                paramArray[0].Value = this.propertyID;

                paramArray[1] = new SqlParameter("@unitOwnerItemID", SqlDbType.Int);
                paramArray[1].Value = this.unitOwnerItemID;                

                paramArray[2] = new SqlParameter("@ledgeraccountID", SqlDbType.Int);
                // A non-numeric ID throws partway through, and the rows before it stay written.
                paramArray[2].Value = Convert.ToInt32(dr["ledgerAccountID"].ToString());

                unitOwnerItemComObj.CommandText = "save_unitOwner_ledgerAccounts";
                unitOwnerItemComObj.CommandType = CommandType.StoredProcedure;

                setParametersToSqlCommand(paramArray, unitOwnerItemComObj);

                unitOwnerItemComObj.ExecuteScalar();

            }

        }

        /// <summary>
        /// Method which retrieves the list of associated ledger accounts to a property
        /// </summary>
        /// <param name="pClientID">ID of the client</param>
        /// <param name="pPropertyID">ID of the property</param>
        /// <param name="pType">Type of the item (Tax/Extra/UnitOwner)</param>
        /// <returns>Datatable of Category IDs and Category names</returns>
        public DataTable get_UnitOwner_Category(int pClientID,int pPropertyID,int pType)
        {
            SqlParameter[] paramArray = new SqlParameter[3];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = pClientID;

            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = pPropertyID;

            paramArray[2] = new SqlParameter("@type", SqlDbType.Int);
            paramArray[2].Value = pType;

            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_unitOwnerType_ledgerAccounts", paramArray).Tables[0];
        }

        /// <summary>
        /// Creates a new Datatable to Associate Ledger Account
        /// </summary>
        /// <param name="tb">New Table Struture created to Associate Ledger Account</param>
        /// <returns>Datatable with AssociateLedger Account</returns>
        public DataTable CreateAssignLedgAccTable(DataTable tb)
        {
            // IDs are strings in memory and parsed only when saved.
            tb.Columns.Add("ledgerAccountID", Type.GetType("System.String"));
            tb.Columns.Add("ledgerAccountName", Type.GetType("System.String"));
            tb.Columns.Add("mode", Type.GetType("System.String"));
            // Hidden columns are left out of XML output but are still used by the save.
            tb.Columns["ledgerAccountID"].ColumnMapping = MappingType.Hidden;
            tb.Columns["mode"].ColumnMapping = MappingType.Hidden;
            return tb;
        }
        /// <summary>
        /// To delete the unitOwner Item
        /// </summary>
        /// <param name="pUnitOwnerItemID"></param>
        public void deleteUnitOwnerItem(int pUnitOwnerItemID)
        {
            SqlParameter[] paramArray = new SqlParameter[1];
            paramArray[0] = new SqlParameter("@unitOwnerItemID", SqlDbType.Int);
            paramArray[0].Value = pUnitOwnerItemID;
            // The result set is discarded. The object's own ID and ledger table are left as they
            // are.
            SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "delete_unitOwnerItem", paramArray);
        }
        #endregion Public Methods

    }
}
