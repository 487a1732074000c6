#region NameSpaces

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public partial class FolioClass : taldeNiaBase
    {
        /// <summary>
        /// Runs when Parent is set.
        /// </summary>
        private void setParentProperty(taldeNiaBase parent)
        {
            // The folio takes the client and property of its reservation or account where it has
            // none of its own; its sub-folios belong to the same parent.
            Reservation reservation = parent as Reservation;
            Account account = parent as Account;
            if (reservation != null)
            {
                if (this.clientID == innConstants.DefaultIDMinusOne && reservation.InnClientID > 0)
                {
                    this.clientID = reservation.InnClientID;
                }
                if (this.propertyID == innConstants.DefaultIDMinusOne)
                {
                    this.propertyID = reservation.PropertyID;
                }
            }
            else if (account != null)
            {
                if (this.clientID == innConstants.DefaultIDMinusOne && account.AccClientID > 0)
                {
                    this.clientID = account.AccClientID;
                }
            }
            if (this.subFolios != null && this.subFolios.HtFolioObjects != null)
            {
                foreach (DictionaryEntry de in this.subFolios.HtFolioObjects)
                {
                    ((FolioClass)de.Value).Parent = parent;
                }
            }
        }
        /// <summary>
        /// The last item id handed out in this session (Session["itemEntityCount"]), or a new one.
        /// </summary>
        private Guid getCurrentItemEntityCount()
        {
            object current = Session["itemEntityCount"];
            if (current is Guid)
            {
                return (Guid)current;
            }
            return Guid.NewGuid();
        }
        /// <summary>
        /// A new temporary id for a new item, kept in the session. The item gets its lasting id
        /// from the database when it is saved.
        /// </summary>
        private Guid getNextItemEntityCount()
        {
            this.itemIDNext = Guid.NewGuid();
            Session["itemEntityCount"] = this.itemIDNext;
            return this.itemIDNext;
        }
        /// <summary>
        /// Reads the stored folios of this master's reservation or account: the master row sets
        /// FolioID, the others are loaded as sub-folios.
        /// </summary>
        private void createSubFolios()
        {
            this.subFolios = new FolioClasses();
            this.subFolios.HtFolioObjects = new Hashtable();
            // A new reservation or account has no folios stored yet.
            if (this.FolioIdentity == innConstants.DefaultIDMinusOne)
            {
                return;
            }
            DataSet folios;
            if (this.folioEntityType == (int)Enums.Entity.Account)
            {
                folios = this.folioQueries.getFolios(innConstants.DefaultIDMinusOne, this.FolioIdentity);
            }
            else
            {
                folios = this.folioQueries.getFolios(this.FolioIdentity, innConstants.DefaultIDMinusOne);
            }
            foreach (DataRow row in folios.Tables[0].Rows)
            {
                int rowFolioID = Convert.ToInt32(row["folioID"]);
                int rowPropertyID = Convert.IsDBNull(row["propertyID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(row["propertyID"]);
                // The stored master folio gives this folio its id; the other folios become its
                // sub-folios with their items loaded, keyed by folio id (an account's room folios by
                // room, the key SaveFolioDetails writes back as their room).
                if (Convert.ToInt32(row["isDefault"]) == innConstants.MasterFolio && this.folioID == innConstants.DefaultIDMinusOne)
                {
                    this.folioID = rowFolioID;
                    this.folioStatusID = Convert.ToInt32(row["folioStatusID"]);
                    if (this.propertyID == innConstants.DefaultIDMinusOne)
                    {
                        this.propertyID = rowPropertyID;
                    }
                    continue;
                }
                FolioClass subFolio = new FolioClass(this.accountType, rowFolioID, Convert.ToInt32(row["folioStatusID"]), this.FolioIdentity,
                    Convert.ToInt32(row["folioTypeID"]), innConstants.DEFAULTIDZERO, this.ConnBraviRel, row["folioName"].ToString(),
                    row["folioDescription"].ToString(), this.folioEntityType);
                subFolio.PropertyID = rowPropertyID;
                subFolio.ClientID = this.clientID;
                subFolio.TransAccountRefID = Convert.IsDBNull(row["transAccountRefID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(row["transAccountRefID"]);
                subFolio.TransAccountRoomID = Convert.IsDBNull(row["roomID"]) ? null : row["roomID"].ToString();
                subFolio.CreditLimit = Convert.ToDouble(row["creditLimit"]);
                subFolio.AccessTelephoneLevel = Convert.IsDBNull(row["accessLevel"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(row["accessLevel"]);
                subFolio.MovieRestrictions = Convert.IsDBNull(row["movieRestrictions"]) ? innConstants.DEFAULTIDZERO : Convert.ToInt32(row["movieRestrictions"]);
                subFolio.POSPosting = Convert.IsDBNull(row["posPosting"]) ? true : Convert.ToBoolean(row["posPosting"]);
                subFolio.ChargeRoutingOption = Convert.ToString(Utils.getValueForDataColumn(row["chargeRoutingOption"]));
                if (this.folioEntityType == (int)Enums.Entity.Account && !Convert.IsDBNull(row["roomID"]))
                {
                    this.subFolios.setFolioObject(Convert.ToInt32(row["roomID"]), subFolio);
                }
                else
                {
                    this.subFolios.setFolioObject(rowFolioID, subFolio);
                }
            }
        }
        /// <summary>
        /// 3 for a new folio; for a changed folio (changed items, or a status already marked
        /// changed) BalanceZero or OutOfBalance by its balance; otherwise the status as it is (0:
        /// nothing to save).
        /// </summary>
        public int getFolioStatus()
        {
            // A new folio stays new, so its row is inserted.
            if (this.FolioStatus == 3)
            {
                return this.FolioStatus;
            }
            bool isChanged = this.FolioStatus == (int)Enums.FolioStatus.OutOfBalance || this.FolioStatus == (int)Enums.FolioStatus.BalanceZero;
            foreach (FolioItem fItem in this.folioItems)
            {
                if (fItem.DirtyFlag != innConstants.DIRTY_FLAG_NO_CHANGE)
                {
                    isChanged = true;
                }
                foreach (FolioItem fSubItem in fItem.subTransactions)
                {
                    if (fSubItem.DirtyFlag != innConstants.DIRTY_FLAG_NO_CHANGE)
                    {
                        isChanged = true;
                    }
                }
            }
            if (!isChanged)
            {
                return this.FolioStatus;
            }
            if (this.CalculateFolioTotalBalance(this.PropertyID) == 0)
            {
                return (int)Enums.FolioStatus.BalanceZero;
            }
            return (int)Enums.FolioStatus.OutOfBalance;
        }
        /// <summary>
        /// Sets the status back to that of a freshly loaded folio: 0 (unchanged) for a stored one,
        /// 3 (new) for one not stored yet; sub-folios too.
        /// </summary>
        public void resetFolioStatus()
        {
            this.FolioStatus = this.FolioID == innConstants.DefaultIDMinusOne ? 3 : innConstants.DEFAULTIDZERO;
            if (this.SubFolios != null && this.SubFolios.HtFolioObjects != null)
            {
                foreach (DictionaryEntry de in this.SubFolios.HtFolioObjects)
                {
                    ((FolioClass)de.Value).resetFolioStatus();
                }
            }
        }
        /// <summary>
        /// The folio's items (FolioItems).
        /// </summary>
        public ArrayList getFiloItemsList()
        {
            return this.folioItems;
        }
        /// <summary>
        /// Takes the folio's billing type (paymentTypeID) and payment method (paymentMethodID) from
        /// the payment table of getFolios (by folioid), and each sub-folio's likewise.
        /// </summary>
        public void getPaymentAndBillingInfo(int folioID, DataTable paymentTable)
        {
            DataRow[] paymentRows = paymentTable.Select("folioid = " + folioID.ToString());
            if (paymentRows.Length > 0)
            {
                DataRow paymentRow = paymentRows[0];
                this.PayDetail.PaymentTypeID = Convert.ToInt32(paymentRow["paymentTypeID"]);
                this.PayDetail.PaymentTypeName = paymentRow["paymentTypeName"].ToString();
                this.PayDetail.PaymentReferenceID = paymentRow["paymentReferenceID"].ToString();
                this.BillInformation.BillingTypeID = paymentRow["paymentTypeID"].ToString();
                this.BillInformation.BillingTypeName = paymentRow["paymentTypeName"].ToString();
                this.PaymentTypeId = paymentRow["paymentMethodID"].ToString();
                this.PaymentReferenceID = paymentRow["paymentReferenceID"].ToString();
                this.BillingTypeID = paymentRow["paymentTypeID"].ToString();
                this.BillingTypeName = paymentRow["paymentTypeName"].ToString();
            }
            if (this.SubFolios != null && this.SubFolios.HtFolioObjects != null)
            {
                foreach (DictionaryEntry de in this.SubFolios.HtFolioObjects)
                {
                    FolioClass subFolio = (FolioClass)de.Value;
                    subFolio.getPaymentAndBillingInfo(subFolio.FolioID, paymentTable);
                }
            }
        }
        /// <summary>
        /// The number of rooms the stay's assignments use.
        /// </summary>
        public int getRoomCount(ArrayList roomsAssignmentList)
        {
            ArrayList rooms = new ArrayList();
            foreach (RoomAssignment roomAssignment in roomsAssignmentList)
            {
                if (!rooms.Contains(roomAssignment.roomID))
                {
                    rooms.Add(roomAssignment.roomID);
                }
            }
            return rooms.Count;
        }
        /// <summary>
        /// Loads the package's components into PackageComponents for the room: each priced for the
        /// party (a per-adult component for maxAdults, a per-child one for maxChildren) at its price
        /// for one interval of the rate. The room charge has the rate's componentAmount taken off.
        /// </summary>
        public void getComponentsForPackage(int packageID, int maxAdults, int maxChildren, int roomCount, int roomID, string roomNumber, bool isTaxable, int count)
        {
            FolioQueries packageQueries = new FolioQueries(this.ConnBraviRel);
            DataTable components = packageQueries.getPackageComponents(packageID, maxAdults, maxChildren).Tables[0];
            foreach (DataRow row in components.Rows)
            {
                packageGrp component = new packageGrp();
                component.packageID = packageID;
                component.ledgerAccountID = Convert.ToInt32(row["ledgerAccountID"]);
                component.ledgerAccountName = row["ledgerAccountName"].ToString();
                component.ledgerAccountTypeID = Convert.ToInt32(row["ledgerAccountTypeID"]);
                component.componentName = row["componentName"].ToString();
                component.amount = Convert.ToDouble(row["amount"]);
                component.roomID = roomID;
                component.roomNumber = roomNumber;
                this.PackageComponents.Add(component);
            }
        }
        /// <summary>
        /// Posts one item for each loaded component on the date: its price for a rate interval
        /// divided by interval (1 beside a whole interval's room charge, the rate's interval beside
        /// each prorated night).
        /// </summary>
        public void createFItemsForComponents(DateTime dateEffective, bool isTaxable, int interval)
        {
            foreach (packageGrp component in this.PackageComponents)
            {
                this.CreateNewFolioItem(-1, dateEffective, component.ledgerAccountName, component.ledgerAccountID, component.componentName,
                    component.roomID, component.roomNumber, -1, -1, Utils.getRoundValue(component.amount / interval), "1.gif",
                    this.folioEntityType, isTaxable, component.ledgerAccountTypeID, 1);
            }
        }
        /// <summary>
        /// Posts the loaded components for a long-stay line of interval nights from the date: each
        /// component's monthly price spread over those nights by the user's long-reservation format
        /// (LongStayRatesforPackages), one item for each part.
        /// </summary>
        public void createFItemsForMonthlyComponents(DateTime dateEffective, bool isTaxable, int interval)
        {
            foreach (packageGrp component in this.PackageComponents)
            {
                DataTable parts = LongStayRatesforPackages(dateEffective, dateEffective.AddDays(interval), component.amount, innUserContainer.LongReservationFormat);
                foreach (DataRow part in parts.Rows)
                {
                    this.CreateNewFolioItem(-1, Convert.ToDateTime(part["DateEffective"]), component.ledgerAccountName, component.ledgerAccountID, component.componentName,
                        component.roomID, component.roomNumber, -1, -1, Utils.getRoundValue(Convert.ToDouble(part["Amount"])), "1.gif",
                        this.folioEntityType, isTaxable, component.ledgerAccountTypeID, Convert.ToInt32(part["Interval"]));
                }
            }
        }
        /// <summary>
        /// Shows (or hides) the item and its sub-transactions in the folio grid.
        /// </summary>
        public void resetIsIncluded(FolioItem item, bool isIncluded)
        {
            item.isIncludedInGrid = isIncluded;
            resetFolioItemsToInclude(item.subTransactions, isIncluded);
        }
        /// <summary>
        /// Writes a new or changed item inside the caller's transaction; the item takes the
        /// transactionID the database gives it (a new master's itemID is read with getParentID).
        /// </summary>
        public void SaveFolioItem(FolioItem item, SqlCommand cmd, int userID, int folioID)
        {
            // An unchanged item that is already stored is left alone.
            if (item.DirtyFlag == innConstants.DIRTY_FLAG_NO_CHANGE && item.transactionID != innConstants.DefaultIDMinusOne)
            {
                return;
            }
            bool isNewItem = item.transactionID == innConstants.DefaultIDMinusOne;
            FolioQueries itemQueries = new FolioQueries(this.ConnBraviRel);
            item.transactionID = itemQueries.SaveFolioItem(item, folioID, userID, cmd);
            // A template account's new and voided master items are listed (comma-separated item
            // ids) for SaveFolioDetails to push to the reservations picked up from the template.
            if (this.AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE && item.masterItem)
            {
                bool isVoid = item.transactionStatusID == Convert.ToInt32(Enums.TransactionStatus.Voided);
                if (isNewItem && !isVoid)
                {
                    string newItemID = itemQueries.getFolioItemID(item.transactionID, cmd).ToString();
                    this.itemIdForNewItems = this.itemIdForNewItems == string.Empty ? newItemID : this.itemIdForNewItems + "," + newItemID;
                }
                else if (!isNewItem && isVoid)
                {
                    string voidedItemID = item.itemID.ToString();
                    this.itemIdForVoidedItems = this.itemIdForVoidedItems == string.Empty ? voidedItemID : this.itemIdForVoidedItems + "," + voidedItemID;
                }
            }
        }
        /// <summary>
        /// The itemID the database gave the transaction.
        /// </summary>
        public Guid getParentID(int transactionID, SqlCommand cmd)
        {
            FolioQueries itemQueries = new FolioQueries(this.ConnBraviRel);
            return itemQueries.getFolioItemID(transactionID, cmd);
        }
        /// <summary>
        /// The ways the folio can be paid: the client's payment methods at the property (any with
        /// -1) and the direct bills of the two accounts (none with -1): paymentID, ledgerAccountId,
        /// originalLedgerAccountName, ledgerAccountDescription, roomid, paymentReferenceID.
        /// </summary>
        public DataTable FolioPaymentMethods(int clientID, int propertyID, int reservationID, int accountID, int accountID2, int folioID)
        {
            SqlParameter[] paramArray = new SqlParameter[6];
            paramArray[0] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[0].Value = clientID;
            paramArray[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            paramArray[1].Value = propertyID;
            paramArray[2] = new SqlParameter("@reservationID", SqlDbType.Int);
            paramArray[2].Value = reservationID;
            paramArray[3] = new SqlParameter("@accountID", SqlDbType.Int);
            paramArray[3].Value = accountID;
            paramArray[4] = new SqlParameter("@accountID2", SqlDbType.Int);
            paramArray[4].Value = accountID2;
            paramArray[5] = new SqlParameter("@folioID", SqlDbType.Int);
            paramArray[5].Value = folioID;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_folio_payment_methods", paramArray).Tables[0];
        }
    }
}
