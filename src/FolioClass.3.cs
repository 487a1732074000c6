/*
 * Defines part of the FolioClass partial: the table layouts for the folio line and payment grids,
 * the selection and lookup of folio items across a folio and its sub-folios, amount summaries, and
 * lookup tables and drop-downs for categories, rates, taxes and item statuses. It also generates
 * room-charge items from a reservation's room assignments and rate rows. Most methods create a new
 * FolioQueries on the shared connection for each call rather than reusing one. State shared
 * between calls includes selectedFolioItem, currentCategorySource and mainCategorySource,
 * propertyID, MaxGiftCertificateNo, and the package flag and container that
 * CreateAutoGenerationItems resets at the end of each run.
 */
namespace braviRel
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;

    public partial class FolioClass : taldeNiaBase
    {
        /// <summary>
        /// Copies one item into a row built by CreatePayGridTable; it sets each of that table's 13
        /// columns, so a renamed column on either side makes the DataRow indexer throw. Besides
        /// filling the row, it also changes the item by setting its isIncludedInGrid flag.
        /// </summary>
        private void FillPayRowWithItem(DataRow dRow, FolioItem fItem)
        {
            dRow["transactionID"] = fItem.transactionID;
            dRow["Date"] = fItem.dateEffective;
            dRow["Category"] = fItem.Category;
            dRow["CategoryID"] = fItem.CategoryID;
            dRow["PaymentDetails"] = fItem.itemDetail;
            dRow["referenceTypeId"] = fItem.referenceTypeId;
            dRow["referenceId"] = fItem.referenceId;
            dRow["note"] = fItem.note;
            // The first flag passed is the inverse of includeTaxesInGrid, so the grid amount
            // changes with that setting as well as with the folio entity type and the quote state.
            dRow["amount"] = fItem.GetAmount(!includeTaxesInGrid, false, FolioEntityType, IsQuote);
            // Image path is the folio image folder plus the status ID plus ".gif"; for example,
            // status ID 2 gives FolioImagesPath + "2.gif".
            dRow["transactionStatus"] = innConstants.FolioImagesPath + fItem.transactionStatusID.ToString() + ".gif";
            dRow["transactionStatusID"] = fItem.transactionStatusID;
            dRow["master"] = fItem.masterItem;
            dRow["taxAmount"] = fItem.amount_taxes_aggregate;
            fItem.isIncludedInGrid = true;
        }

        /// <summary>
        /// Returns a new, empty table with 33 typed columns and no rows. Values put into it must
        /// convert to these types; dateStatement and dateAudited are strings, while dateInsert and
        /// dueDate are DateTime.
        /// </summary>
        private DataTable CreateLineGridTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("transactionID", System.Type.GetType("System.Int32"));
            table.Columns.Add("itemID", System.Type.GetType("System.Guid"));
            table.Columns.Add("Date", System.Type.GetType("System.DateTime"));
            table.Columns.Add("Category", System.Type.GetType("System.String"));
            table.Columns.Add("CategoryID", System.Type.GetType("System.Int32"));
            table.Columns.Add("displayCaption", System.Type.GetType("System.String"));
            table.Columns.Add("itemDetail", System.Type.GetType("System.String"));
            table.Columns.Add("note", System.Type.GetType("System.String"));
            table.Columns.Add("roomNumber", System.Type.GetType("System.String"));
            table.Columns.Add("propertyID", System.Type.GetType("System.Int32"));
            table.Columns.Add("propertyName", System.Type.GetType("System.String"));
            table.Columns.Add("reservationID", System.Type.GetType("System.String"));
            table.Columns.Add("amount", System.Type.GetType("System.Double"));
            table.Columns.Add("transactionStatus", System.Type.GetType("System.String"));
            table.Columns.Add("referenceTypeId", System.Type.GetType("System.Int32"));
            table.Columns.Add("referenceId", System.Type.GetType("System.Int32"));
            table.Columns.Add("parentItemId", System.Type.GetType("System.Guid"));
            table.Columns.Add("isMaster", System.Type.GetType("System.Boolean"));
            table.Columns.Add("ledgerAccountId", System.Type.GetType("System.Int32"));
            table.Columns.Add("isTaxable", System.Type.GetType("System.Int32"));
            table.Columns.Add("ledgerAccountTypeId", System.Type.GetType("System.Int32"));
            table.Columns.Add("dateStatement", System.Type.GetType("System.String"));
            table.Columns.Add("quantity", System.Type.GetType("System.Int32"));
            table.Columns.Add("giftCertificateNo", System.Type.GetType("System.Int32"));
            table.Columns.Add("issuedBy", System.Type.GetType("System.Int32"));
            table.Columns.Add("issuedTo", System.Type.GetType("System.String"));
            table.Columns.Add("dateInsert", System.Type.GetType("System.DateTime"));
            table.Columns.Add("dateAudited", System.Type.GetType("System.String"));
            table.Columns.Add("UserAudited", System.Type.GetType("System.Int32"));
            table.Columns.Add("taxAmount", System.Type.GetType("System.Double"));
            table.Columns.Add("derivedRateID", System.Type.GetType("System.Int32"));
            table.Columns.Add("itemStatus", System.Type.GetType("System.String"));
            table.Columns.Add("dueDate", System.Type.GetType("System.DateTime"));
            return table;            
        }

        /// <summary>
        /// Each call builds a separate table, so two callers never share rows or column changes.
        /// </summary>
        public DataTable dtFItemsTable()
        {
            return CreateLineGridTable();
        }
    
        /// <summary>
        /// Payment-grid layout; FillPayRowWithItem writes every one of these columns, and "master"
        /// is an Int32 even though it is filled from the item's masterItem.
        /// </summary>
        private DataTable CreatePayGridTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("transactionID", System.Type.GetType("System.Int32"));
            table.Columns.Add("Date", System.Type.GetType("System.DateTime"));
            table.Columns.Add("Category", System.Type.GetType("System.String"));
            table.Columns.Add("CategoryID", System.Type.GetType("System.Int32"));
            table.Columns.Add("PaymentDetails", System.Type.GetType("System.String"));
            table.Columns.Add("referenceTypeId", System.Type.GetType("System.Int32"));
            table.Columns.Add("referenceId", System.Type.GetType("System.Int32"));
            table.Columns.Add("note", System.Type.GetType("System.String"));
            table.Columns.Add("amount", System.Type.GetType("System.Double"));
            table.Columns.Add("transactionStatus", System.Type.GetType("System.String"));
            table.Columns.Add("transactionStatusID", System.Type.GetType("System.Int32"));
            table.Columns.Add("master", System.Type.GetType("System.Int32"));
            table.Columns.Add("taxAmount", System.Type.GetType("System.Double"));
            return table;
        }

        /// <summary>
        /// Returns the stored table reference itself, so changes a caller makes to it also change
        /// this folio's table.
        /// </summary>
        public DataTable CurrentTable
        {
            get
            {
                return currentTable;
            }
        }

        /// <summary>
        /// DefaultGuid clears the selection. Any other ID is looked up only in this folio's own
        /// items, not in sub-folios, and the first match is kept. If nothing matches, the previous
        /// selection stays in place.
        /// </summary>
        public void SelectedItem(Guid itemID)
        {
            if (itemID == innConstants.DefaultGuid)
            {
                selectedFolioItem = null;
                return;
            }
            for (int i = 0; i < folioItems.Count; i++)
            {
                if (itemID == ((FolioItem)folioItems[i]).itemID)
                {
                    selectedFolioItem = (FolioItem)folioItems[i];
                    break;
                }
            }
        }
        /// <summary>
        /// Checks the items of the folio passed in, not this one, so it can test any sub-folio. It
        /// scans the whole list without stopping early and returns true if at least one item has
        /// the ID.
        /// </summary>
        public bool chkItemExists(Guid itemID, FolioClass fClass)
        {
            bool bItemExists = false;
            foreach (FolioItem fItem in fClass.folioItems)
            {
                if (itemID == fItem.itemID)
                {
                    bItemExists = true;
                }
            }
            return bItemExists;
        }
        /// <summary>
        /// A folio checks its own items only when it is a master folio, so a non-master folio never
        /// returns itself here. Sub-folios are then searched in the order the hashtable enumerates
        /// them, and the first one holding the item wins. The result is null when no folio holds
        /// the item.
        /// </summary>
        public FolioClass getFolioForTheItem(Guid itemID)
        {
            FolioClass fClass = null;
            bool bItemExists = false;
            if (IsMasterFolio)
            {
                if (chkItemExists(itemID, this))
                {
                    bItemExists = true;
                    fClass = this;
                }
            }
            if (!bItemExists)
            {
                if (subFolios.HtFolioObjects.Count > 0)
                {
                    foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                    {
                        if (chkItemExists(itemID, SubFolios.getFolioObject(((int)de.Key))))
                        {
                            fClass = SubFolios.getFolioObject(((int)de.Key));
                            break;
                        }
                    }
                }
            }
            return fClass;
        }

        /// <summary>
        /// Sets the selection directly, without checking that the item belongs to this folio.
        /// </summary>
        public void setSeletedPaymentItem(FolioItem fPayItem)
        {
            selectedFolioItem = fPayItem;
        }

        public FolioItem GetSelectedItem()
        {
            return selectedFolioItem;
        }

        /// <summary>
        /// Only modes 3 and 4 return a summary, taken from the selected item, so a selection must
        /// exist for those modes. Every other mode returns null.
        /// </summary>
        public SummaryBase GetAmountSummary(int mode)
        {
            if (mode == 4 || mode == 3)
            {
                return selectedFolioItem.TheAmountSummary;
            }
            return null;
        }
        
        /// <summary>
        /// Recomputes the shared bSummary in place and returns that same object. For entity types
        /// and folio types that match neither branch, it returns whatever totals the last call left
        /// in it.
        /// </summary>
        public SummaryBase GetAmountSummary()
        {
            if (FolioEntityType == 1 || FolioType == 6)
            {
                bSummary.Summarize(folioItems, includePendingInTotal);
            }
            else if (FolioEntityType == 2)
            {
                string fromDate = string.Empty;
                string toDate = string.Empty;

                // Null statement dates become empty strings, so Summarize always receives non-null
                // strings.
                if (StatementFromDate == null)
                {
                    fromDate = string.Empty;
                }
                else
                {
                    fromDate = StatementFromDate;
                }

                if (StatementToDate == null)
                {
                    toDate = string.Empty;
                }
                else
                {
                    toDate = StatementToDate;
                }

                // This overload takes the end date before the start date.
                bSummary.Summarize(folioItems, includePendingInTotal, toDate, fromDate);
            }
            return bSummary;
        }

        /// <summary>
        /// Accumulates a running total recursively. Items of this folio whose parent is GCItemId
        /// and whose DirtyFlag is UPDATE are added first. The total is then handed to each
        /// sub-folio, which adds its own matches and recurses further. For example, starting from
        /// 50, with a matching 20 here and a matching 30 in a sub-folio, the result is 100.
        /// </summary>
        public double GetAmount(Guid GCItemId, double amount)
        {
            foreach (FolioItem fItem in this.folioItems)
            {
                if (fItem.parentItemID == GCItemId && fItem.DirtyFlag == DirtyFlagType.UPDATE)
                {
                    amount = amount + fItem.amount;
                }
            }  
            if (SubFolios != null)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    amount = SubFolios.getFolioObject(((int)de.Key)).GetAmount(GCItemId, amount);
                }
            }
            return amount;
        }

        public int FolioID
        {
            get { return folioID; }
            set { folioID = value; }
        }
        
        /// <summary>
        /// Adds an itemStatus image-path column, built from the itemStatusID, as folder + ID +
        /// ".gif". The Contains check skips this when the returned table already has the column,
        /// because adding a duplicate column name would throw.
        /// </summary>
        public DataTable GetItemStatusDataTable()
        {
            folioQueries = new FolioQueries(ConnBraviRel);
            DataTable dtItemTaxesStatus = folioQueries.getItemStatusTypesDS().Tables[0];
            if (!dtItemTaxesStatus.Columns.Contains("itemStatus"))
            {
                dtItemTaxesStatus.Columns.Add("itemStatus", System.Type.GetType("System.String"));
                foreach (DataRow row in dtItemTaxesStatus.Rows)
                {
                    row["itemStatus"] = innConstants.FolioImagesPath + row["itemStatusID"].ToString() + ".gif";
                }
            }
            return dtItemTaxesStatus;
        }
        /// <summary>
        /// Fills the list using this folio's clientID and townID together with the user passed in.
        /// </summary>
        public void FillFolioPropertyList(DropDownList drpFolioProperty, int iUserID)
        {
            folioQueries = new FolioQueries(ConnBraviRel);
            folioQueries.FillFolioProperties(drpFolioProperty, clientID, townID, iUserID);
        }
        /// <summary>
        /// Loads categories through the three-argument overload, then drops rows by
        /// ledgerAccountTypeID: 6 and 7 unless isIncludeUnitExpRev is set, and 8 unless
        /// isIncludeTravelAgentCommission is set. The comparison uses string forms, and Clone
        /// copies only the schema. The filtered table is returned and also kept as
        /// currentCategorySource, while mainCategorySource collects every ledger account seen
        /// across calls.
        /// </summary>
        public DataTable GetFolioCategories(int ledgerAccountID, int FolioProperyID, string systemLedgerAccount, bool isIncludeUnitExpRev, bool isIncludeTravelAgentCommission)
        {
            currentCategorySource = GetFolioCategories(ledgerAccountID, FolioProperyID, systemLedgerAccount);
            DataTable tempTable = currentCategorySource.Clone();
            if (isIncludeUnitExpRev == false)
            {
                foreach (DataRow item in currentCategorySource.Rows)
                {
                    if (item["ledgerAccountTypeID"].ToString() != "6" && item["ledgerAccountTypeID"].ToString() != "7")
                    {
                        tempTable.ImportRow(item);
                    }
                }
                currentCategorySource = tempTable;
            }
            if (isIncludeTravelAgentCommission == false)
            {
                DataTable tempTable1 = currentCategorySource.Clone();
                foreach (DataRow item in currentCategorySource.Rows)
                {
                    if (item["ledgerAccountTypeID"].ToString() != "8")
                    {
                        tempTable1.ImportRow(item);
                    }
                }
                currentCategorySource = tempTable1;
            }
            if (mainCategorySource == null)
            {
                // On the first call, the main source is the same table object as the filtered
                // result. Later calls assign new tables to currentCategorySource, so the main
                // table stays separate.
                mainCategorySource = currentCategorySource;
            }
            else 
            {
                // A group join whose group is empty keeps only the current rows whose
                // ledgerAccountID, compared as a string, is not yet in the main table. For
                // example, if main holds 10 and 11 and current holds 11 and 12, only 12 is
                // imported.
                var notPresentRows = from maintbl in currentCategorySource.AsEnumerable()
                                     join currenttbl in mainCategorySource.AsEnumerable() on maintbl["ledgerAccountID"].ToString() 
                                     equals currenttbl["ledgerAccountID"].ToString() into g
                                     where g.Count() == 0
                                     select maintbl;
                // ToList runs the query in full before any import, so rows added to the main table
                // during the loop do not change which rows were selected.
                foreach (DataRow item in notPresentRows.ToList())
                {
                    mainCategorySource.ImportRow(item);
                }               
            }
            return currentCategorySource;
        }
        /// <summary>
        /// For entity type 2, the folio's propertyID field is overwritten with the given property.
        /// The change persists, so later calls that read propertyID, such as GetFolioCategoriesTax
        /// and FillDisplayDropDown, use the new value.
        /// </summary>
        public DataTable GetFolioCategories(int ledgerAccountID, int FolioProperyID, string systemLedgerAccount)
        {
            folioQueries = new FolioQueries(ConnBraviRel);
            if (FolioEntityType == 2)
            {
                propertyID = FolioProperyID;
            }
                currentCategorySource = folioQueries.GetFolioCategories(clientID, propertyID, ledgerAccountID, systemLedgerAccount, -1).Tables[0];
            return currentCategorySource;
        }
        /// <summary>
        /// Uses the current clientID and propertyID fields, so the result follows any property
        /// change made by GetFolioCategories.
        /// </summary>
        public DataTable GetFolioCategoriesTax(int ledgerAccountID, string systemLedgerAccount)
        {
            TaxCalculation taxCalc = new TaxCalculation(ConnBraviRel);
            return taxCalc.GetTaxDetails(clientID, propertyID, ledgerAccountID, systemLedgerAccount, -1).Tables[0];
        }

        /// <summary>
        /// Last table loaded or filtered by GetFolioCategories; it is null until one of those
        /// overloads has run.
        /// </summary>
        public DataTable CurrentCategorySource
        {
            get { return currentCategorySource; }
        }

        /// <summary>
        /// Replaces the list's items with the rate table, then inserts a "--Select--" entry with a
        /// null value at index 0, after binding so that the entry is not lost to the bind.
        /// </summary>
        public void FillRatesDropDown(DropDownList drpDisplay, int adults, int persons, DateTime arriveDate, DateTime departDate, int pSourceID, int pTownID, int pClientId, int pPropertyID, int pRoomClassID, int pRoomID, string folioItemDate, int ratePlanID, string ratePromoCode)
        {
            DataTable ratestaxdt = FillRatesTable(adults, persons, arriveDate, departDate, pSourceID, pTownID, pClientId, pPropertyID, pRoomClassID, pRoomID, folioItemDate, ratePlanID, ratePromoCode);
            drpDisplay.Items.Clear();
            drpDisplay.DataSource = ratestaxdt;
            drpDisplay.DataBind();
            Utils.InsertItemIntoDropDown(drpDisplay, "--Select--", null, 0);

        }

        /// <summary>
        /// Builds a two-column ID and name table from the rateID and rateDisplayName pairs that
        /// SelectDistinct returns. When the query returns no rows, the empty clone is kept, the
        /// loop does nothing and an empty table comes back. Each rateID passes through its string
        /// form before conversion to Int32.
        /// </summary>
        public DataTable FillRatesTable(int adults, int persons, DateTime arriveDate, DateTime departDate, int sourceID, int pTownID, int clientId, int pPropertyID, int roomClassID, int roomID, string folioItemDate, int ratePlanID, string ratePromoCode)
        {
            DataTable RateTaxDT = new DataTable();
            RateTaxDT.Columns.Add("RateTaxID", Type.GetType("System.Int32"));
            RateTaxDT.Columns.Add("RateTaxName", Type.GetType("System.String"));

            folioQueries = new FolioQueries(ConnBraviRel);
            DataTable ratedetail = folioQueries.getRates(adults, persons, arriveDate, departDate, sourceID, pTownID, clientId, pPropertyID, roomClassID, roomID, folioItemDate, ratePlanID, ratePromoCode);

            DataTable ratedistinctdt = RateTaxDT.Clone();
            ReservationUtils rUtils = new ReservationUtils();
            if (ratedetail.Rows.Count > 0)
            {
                string[] distinctColumns = { "rateID", "rateDisplayName" };
                ratedistinctdt = rUtils.SelectDistinct(ratedetail, distinctColumns);
            }

            for (int i = 0; i < ratedistinctdt.Rows.Count; i++)
            {
                DataRow dr = RateTaxDT.NewRow();
                dr["RateTaxID"] = Convert.ToInt32(ratedistinctdt.Rows[i]["rateID"].ToString());
                dr["RateTaxName"] = ratedistinctdt.Rows[i]["rateDisplayName"].ToString();
                RateTaxDT.Rows.Add(dr);
            }
            return RateTaxDT;
        }

        /// <summary>
        /// Sets up the display controls for a ledger account according to its ledgerAccountTypeID.
        /// The cast to int requires that column to hold a boxed Int32. Types that match no case
        /// leave both controls unchanged.
        /// </summary>
        public void FillDisplayDropDown(int ledgerID, TextBox txtDisplay, DropDownList drpDisplay)
        {
            DataRow drLedgerDetails = GetLedgerType(ledgerID);
            int ledgerType = (int)drLedgerDetails["ledgerAccountTypeID"];
            switch (ledgerType)
            {
                case 1:
                case 5:
                case 6:
                case 7:
                    // The description is cast straight to string, so a DBNull value here would
                    // throw. An empty description falls back to the account name.
                    txtDisplay.Text = (string)drLedgerDetails["ledgerAccountDescription"];
                    if (txtDisplay.Text.Equals(""))
                    {
                        txtDisplay.Text = (string)drLedgerDetails["ledgerAccountName"];
                    }
                    txtDisplay.Visible = true;
                    drpDisplay.Visible = false;

                    break;
                case 12:
                    txtDisplay.Text = (string)drLedgerDetails["ledgerAccountDescription"];
                    if (txtDisplay.Text.Equals(""))
                    {
                        txtDisplay.Text = (string)drLedgerDetails["ledgerAccountName"];
                    }
                    GiftCertificate gc = new GiftCertificate(ConnBraviRel);
                    // A number at or below MaxGiftCertificateNo is replaced by that maximum plus
                    // DEFAULTIDONE. This keeps numbers issued through this folio increasing even
                    // when the source returns one that has already been handed out here.
                    int newGiftCertificateNumber = gc.getNewGiftCertificateNumber(clientID);
                    if (newGiftCertificateNumber <= (this.MaxGiftCertificateNo))
                    {
                        newGiftCertificateNumber = this.MaxGiftCertificateNo + innConstants.DEFAULTIDONE;
                    }
                    // A zero number does not overwrite the stored maximum.
                    if (newGiftCertificateNumber != 0)
                    {
                        this.MaxGiftCertificateNo = newGiftCertificateNumber;
                    }


                    // The certificate number is added to the caption after a "#" separator.
                    txtDisplay.Text = txtDisplay.Text + "#" + Convert.ToString(newGiftCertificateNumber);
                    txtDisplay.Visible = true;
                    drpDisplay.Visible = false;
                    break;
                case 2:
                case 4:
                    folioQueries = new FolioQueries(ConnBraviRel);
                    // Binds the rates or taxes for the current propertyID field and this ledger
                    // type. Unlike the other cases, both controls are shown, and the text is
                    // always the account name.
                    drpDisplay.DataSource = folioQueries.GetFolioRatesTaxes(propertyID, ledgerType);
                    drpDisplay.DataBind();
                    Utils.InsertItemIntoDropDown(drpDisplay, "--Select--", null, 0);
                    txtDisplay.Visible = true;
                    drpDisplay.Visible = true;
                    txtDisplay.Text = (string)drLedgerDetails["ledgerAccountName"];
                    break;
            }
        }

        /// <summary>
        /// Turns room assignments into room-charge folio items. For normal reservations it walks
        /// the list from roomAssignmentStart, grouping consecutive nights by rate interval. For
        /// long reservations it uses rows produced by LongStayRates. The list must hold at least
        /// one assignment, because the first one sets PropertyID.
        /// </summary>
        public void CreateAutoGenerationItems(ArrayList roomsAssignmentList, int ledgerAccountID, int sourceID, DataSet dSetRateDetails, bool isTaxable, int roomAssignmentStart, Reservation currentReservation)
        {
            FolioMode = 3; //auto gen
            FolioStatusID = 1; //is auto gen
            int intervalCount = 0;
            packageGrp packageGroup;
            RoomAssignment roomAssignmentNext;
            int rateCount;
            int rateChecked;
            DataRow[] rateRows;
            int packageID = 0;
            RoomAssignment currentAssignment = (RoomAssignment)roomsAssignmentList[0];
            this.PropertyID = Convert.ToInt32(currentAssignment.propertyID);

            int roomCount = getRoomCount(roomsAssignmentList);
            int totalAssignCount = roomsAssignmentList.Count;
            if (currentReservation.IsLongRes == false)
            {
                // The loop has no increment clause. Every branch below advances i by at least one:
                // by 1 per night, by the interval or by the counted run.
                for (int i = roomAssignmentStart; i < roomsAssignmentList.Count; )
                {
                    currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                    // The rate row is found with a filter expression built from the assignment's
                    // rateID. When nothing matches, intervalCount and packageID keep their values
                    // from the previous assignment, or 0 on the first one.
                    rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                    if (rateRows != null && rateRows.Length > 0)
                    {
                        intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                        int.TryParse(rateRows[0]["packageID"].ToString(), out packageID);
                    }
                    if (currentAssignment.InvRate == innConstants.DEFAULTIDZERO || (currentAssignment.RateOverrideIdV1 > 0  && packageID == 0)) // custom rate
                    {
                        string pl = string.Empty;
                        currentAssignment .rateName = currentReservation.RatePlanName;
                        // The plan description is loaded only when the reservation has a rate plan
                        // other than "-1"; otherwise the item's description is empty.
                        if (currentReservation.RatePlanID != "-1")
                        {
                            string clientId = currentReservation.propertyOptions.PropertyDetail.Tables[0].Rows[0]["clientID"].ToString();
                            DataSet dsratePlan = ReservationQueries.getRatePlanList(Convert.ToInt32(currentReservation.RatePlanID), Convert.ToInt32(currentReservation.propertyOptions.PropertyDetail.Tables[0].Rows[0]["clientID"].ToString()), ConnBraviRel);
                            pl = Convert.ToString(dsratePlan.Tables[0].Rows[0]["ratePlanDesc"]);
                        }
                         // A custom-rate night becomes one item at the assignment's own rounded
                         // rate value.
                         this.CreateNewFolioItem(-1, Convert.ToDateTime(currentAssignment.dateEffective), "Room Charge", ledgerAccountID, pl, Convert.ToInt32(currentAssignment.roomID), currentAssignment.roomNumber, -1, 2, Utils.getRoundValue(Convert.ToDouble(currentAssignment.rateValue)), "1.gif", 1, isTaxable, 2, 1);
                        i++;
                    }
                    else
                    {
                        if (currentAssignment.RateOverrideIdV1 > 0 && packageID > 0) // show the rate plan name for packages rather than the rate name
                        {
                            DataSet dsratePlan = ReservationQueries.getRatePlanList(Convert.ToInt32(currentReservation.RatePlanID), Convert.ToInt32(currentReservation.propertyOptions.PropertyDetail.Tables[0].Rows[0]["clientID"].ToString()), ConnBraviRel);
                            currentAssignment.rateName = Convert.ToString(dsratePlan.Tables[0].Rows[0]["ratePlanDesc"]);
                        }
                        // Without an override, a derived rate takes its display name from the
                        // derived rate's details.
                        if (currentAssignment.RateOverrideIdV1 == 0 && currentAssignment.DerivedRateID != innConstants.DEFAULTIDZERO)
                        {
                            DataSet ratePlanDs = new DataSet();
                            folioQueries = new FolioQueries(ConnBraviRel);
                            ratePlanDs = folioQueries.getRateDetails(currentAssignment.DerivedRateID.ToString());
                            currentAssignment.rateName = ratePlanDs.Tables[0].Rows[0]["rateDisplayName"].ToString();
                        }
                        // A one-night interval charges each night separately, at the assignment
                        // rate minus the rate row's componentAmount; for example, 120 − 20 gives
                        // 100.
                        if (intervalCount == 1)
                        {
                            double totalAmount = Convert.ToDouble(currentAssignment.rateValue) - Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["componentAmount"]));
                            CreateNewRoomChargeItem(rateRows[0], currentAssignment, ledgerAccountID, isTaxable, intervalCount, roomCount, totalAmount, totalAssignCount);
                            i++;
                        }
                        else
                        {
                            #region//Find repeating rates, prepare for package charge
                            // Counts how many consecutive assignments share this rate, stopping at
                            // the interval length. For example, 9 nights on a 7-night rate stop at
                            // rateCount 7. currentAssignment and rateRows move forward during the
                            // count and are reloaded from index i afterwards.
                            roomAssignmentNext = null;
                            bool isMore = true;
                            rateCount = 1;
                            rateChecked = i;
                            while (isMore && rateChecked + 1 < roomsAssignmentList.Count)
                            {
                                roomAssignmentNext = (RoomAssignment)roomsAssignmentList[rateChecked + 1];
                                if (currentAssignment.rateID == roomAssignmentNext.rateID && rateCount < intervalCount)
                                {
                                    rateCount++;
                                    rateChecked++;

                                    currentAssignment = (RoomAssignment)roomsAssignmentList[rateChecked];
                                    rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                                    intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                                }
                                else
                                {
                                    isMore = false;
                                }
                            }
                            #endregion
                            double totalAmount = 0;
                            // A full interval becomes one charge of effectiveAmount minus
                            // componentAmount, and i skips the whole block. For example, 700 − 70
                            // gives 630 for 7 nights.
                            if (rateCount == intervalCount)
                            {
                                currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                                rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                                intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                                totalAmount = Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["componentAmount"]));
                                CreateNewRoomChargeItem(rateRows[0], currentAssignment, ledgerAccountID, isTaxable, intervalCount, roomCount, totalAmount, totalAssignCount);
                                i = i + intervalCount;
                            }
                            else if (rateCount < intervalCount && roomsAssignmentList.Count > intervalCount)
                            {
                                currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                                rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                                intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                                if (Convert.ToBoolean(rateRows[0]["isProrated"].ToString()))
                                {
                                    bool firstCharge = true;
                                    for (int j = 0; j < rateCount; j++)
                                    {
                                        totalAmount = Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["effectiveProrateAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["proRatedComponentAmount"]));
                                        CreateNewRoomChargeItem(rateRows[0], currentAssignment, ledgerAccountID, isTaxable, intervalCount, roomCount, totalAmount, firstCharge, totalAssignCount);
                                        i++;
                                        // The bounds check stops the read past the end when the
                                        // run reaches the last assignment.
                                        if (i < roomsAssignmentList.Count)
                                        {
                                            currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                                        }
                                    }
                                }
                                else
                                {
                                    currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                                    rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                                    intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                                    totalAmount = Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["componentAmount"]));
                                    CreateNewRoomChargeItem(rateRows[0], currentAssignment, ledgerAccountID, isTaxable, intervalCount, roomCount, totalAmount, totalAssignCount);
                                    i = i + rateCount;
                                }
                            }
                            else
                            {
                                // Here the run is shorter than the interval and the list is no
                                // longer than the interval. For example, a 5-night stay on a
                                // 7-night rate is charged one full effective amount less
                                // components, and i then skips those 5 nights.
                                currentAssignment = (RoomAssignment)roomsAssignmentList[i];
                                rateRows = dSetRateDetails.Tables[0].Select("rateid = " + currentAssignment.rateID);
                                intervalCount = Convert.ToInt32(rateRows[0]["rateInterval"].ToString());
                                totalAmount = Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["effectiveAmount"])) - Convert.ToDouble(Utils.getValueForDataColumn(rateRows[0]["componentAmount"]));
                                CreateNewRoomChargeItem(rateRows[0], currentAssignment, ledgerAccountID, isTaxable, intervalCount, roomCount, totalAmount, totalAssignCount);
                                i = i + rateCount;
                            }
                        }
                    }
                }
            }
            else
            {
                // For long reservations, each LongStayRates row becomes one item carrying its own
                // interval. currentAssignment is still the first assignment here, so its maxAdults
                // and maxChildren apply to the components of every package.
                DataTable dtLongStay = null;
                dtLongStay = LongStayRates(currentReservation.StartDate, currentReservation.EndDate, dSetRateDetails.Tables[0], currentReservation.RoomsAssignmentList, innUserContainer.LongReservationFormat);
                if (dtLongStay.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtLongStay.Rows)
                    {
                        CreateNewFolioItem(-1, Convert.ToDateTime(dr["DateEffective"]), "Room Charge", ledgerAccountID, dr["rateDisplayName"].ToString(), Convert.ToInt32(dr["roomID"].ToString()), dr["roomNumber"].ToString(), Convert.ToInt32(dr["rateID"]), 2, Utils.getRoundValue(Convert.ToDouble(dr["Amount"])), "1.gif", 1, isTaxable, 2, Convert.ToInt32(dr["Interval"]));
                        int packages = Convert.ToInt32(Utils.getValueForDataColumn(dr["packageID"]));
                        if (packages != innConstants.ZERO)
                        {
                            // The flag is set before the package components are generated. The
                            // component list is cleared after each package, so the next row starts
                            // empty. Each package ID is recorded only once.
                            this.isPackageAutoGenerated = true;
                            getComponentsForPackage(packages, Convert.ToInt32(currentAssignment.maxAdults), Convert.ToInt32(currentAssignment.maxChildren), roomCount, Convert.ToInt32(dr["roomID"].ToString()), dr["roomNumber"].ToString(), isTaxable, totalAssignCount);
                            createFItemsForMonthlyComponents(Convert.ToDateTime(dr["DateEffective"]), isTaxable, Convert.ToInt32(dr["Interval"]));
                            if (!arrPackageContainer.Contains(packages))
                            {
                                arrPackageContainer.Add(packages);
                            }

                            this.PackageComponents = null;
                        }
                    }
                }
            }
            // Any error collected during generation is copied onto the reservation.
            if (ErrorMsg != string.Empty)
            {
                currentReservation.ErrorMsg = ErrorMsg;
            }
            // The package flag and container are reset at the end, so the next call starts with
            // fresh values.
            isPackageAutoGenerated = false;
            arrPackageContainer = new ArrayList();
        }


    }
}
