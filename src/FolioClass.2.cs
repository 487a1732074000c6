/*
 * Turns rows of a folio DataTable into a tree of FolioItem objects, then projects those items into
 * DataTables that are bound to DataGrid controls. FillTheFolioArrayList builds each top-level item
 * and, for master items, copies the matching sub-transaction rows into a scratch table and calls
 * itself to fill the item's subTransactions. The bind methods share the folioItems list, the
 * selectedFolioItem and the isIncludedInGrid flag on every item. The flag has to be reset first,
 * then narrowed by the date and gift filters, and only then read by EnterRowsIntoTheLineGridTable.
 * FolioEntityType 2 with AccountType 1 or 7 adds paid and unpaid status icons and chooses the line
 * grid layout over the payment layout.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.UI;
using Microsoft.ApplicationBlocks.Data;
using System.Collections.Generic;
using innAuthLib.main;
using innAuthLib.Utility;
using zenraLix.PaymentProcessing;
using zenraLix.PaymentProcessing.Manager.Processing;
using Cybersource.Processor;
using Cybersource.Request;
using zenraLix.PaymentProcessing.Manager.Core;
namespace braviRel
{
    public partial class FolioClass : taldeNiaBase      // inherits the taldeNiaBase class from braviRel
    {
        /// <summary>
        /// Appends one FolioItem to folioArray for each row of dTable, in row order. When master is
        /// true, each item's sub-transactions are taken from dTransTable by itemID and card data
        /// from dPayTable, so the caller must pass both tables. The recursive call for sub-items
        /// passes master false and null tables, and that branch never reads either table, so
        /// sub-items are nested only one level deep.
        /// </summary>
        public void FillTheFolioArrayList(DataTable dTable
            , ArrayList folioArray
            , bool master
            , DataTable dTransTable
            , DataTable dPayTable)
        {
            // A null table adds nothing and leaves folioArray exactly as it was passed in.
            if (dTable == null)
            {
                return;
            }
            DataTable dtSpecific;
            // Clone copies only the schema of dTable, so dtSpecific starts empty and has the same
            // columns. It is reused as a scratch table for each master item's sub-rows.
            dtSpecific = dTable.Clone();

            foreach (DataRow dRow in dTable.Rows)
            {
                FolioItem fItem = new FolioItem(master, this);
                // Null columns map to fixed fallbacks: GUIDs become innConstants.DefaultGuid, most
                // integers become -1 and strings become empty. Later code tests for these
                // fallbacks, for example reservationID -1 and transactionID -1.
                fItem.itemID = Convert.IsDBNull(dRow["itemID"]) ? innConstants.DefaultGuid : new Guid(dRow["itemID"].ToString());
                fItem.transactionID = Convert.IsDBNull(dRow["transactionID"]) ? -1 : Convert.ToInt32(dRow["transactionID"]);
                // A missing effective date falls back to the current time, passed through
                // getClientDate like stored dates are.
                fItem.dateEffective = Convert.IsDBNull(dRow["dateEffective"]) ? Convert.ToDateTime(getClientDate(DateTime.Now.ToString())) : Convert.ToDateTime(getClientDate(dRow["dateEffective"].ToString()));
                fItem.ledgerAccountName = Convert.IsDBNull(dRow["ledgeraccountname"]) ? "" : Convert.ToString(dRow["ledgeraccountname"]);
                fItem.ledgeraccountID = Convert.IsDBNull(dRow["ledgeraccountid"]) ? -1 : Convert.ToInt32(dRow["ledgeraccountid"]);
                fItem.ledgeraccounttypeid = Convert.IsDBNull(dRow["ledgeraccounttypeid"]) ? -1 : Convert.ToInt32(dRow["ledgeraccounttypeid"]);
                // Category and CategoryID start as copies of the ledger account name and id. The
                // sub-item branch further down reads them again from the same columns.
                fItem.Category = Convert.IsDBNull(dRow["ledgeraccountname"]) ? "" : Convert.ToString(dRow["ledgeraccountname"]);
                fItem.CategoryID = Convert.IsDBNull(dRow["ledgeraccountid"]) ? -1 : Convert.ToInt32(dRow["ledgeraccountid"]);
                fItem.displayCaption = Convert.IsDBNull(dRow["displayCaption"]) ? "" : Convert.ToString(dRow["displayCaption"]);
                fItem.roomID = Convert.IsDBNull(dRow["roomID"]) ? -1 : Convert.ToInt32(dRow["roomID"]);
                fItem.roomNumber = Convert.IsDBNull(dRow["roomNumber"]) ? "" : Convert.ToString(dRow["roomNumber"]);
                fItem.propertyID = Convert.IsDBNull(dRow["propertyID"]) ? -1 : Convert.ToInt32(dRow["propertyID"]);
                fItem.propertyName = Convert.IsDBNull(dRow["propertyName"]) ? "" : Convert.ToString(dRow["propertyName"]);
                fItem.reservationID = Convert.IsDBNull(dRow["reservationID"]) ? -1 : Convert.ToInt32(dRow["reservationID"]);
                fItem.itemDetail = Convert.IsDBNull(dRow["itemDetail"]) ? "" : Convert.ToString(dRow["itemDetail"]);
                fItem.note = Convert.IsDBNull(dRow["note"]) ? "" : Convert.ToString(dRow["note"]);
                fItem.referenceId = Convert.IsDBNull(dRow["referenceId"]) ? -1 : Convert.ToInt32(dRow["referenceId"]);
                fItem.referenceTypeId = Convert.IsDBNull(dRow["referenceTypeId"]) ? -1 : Convert.ToInt32(dRow["referenceTypeId"]);
                // The amount is parsed through its string form and then rounded by
                // Utils.getRoundValue. A null amount gives 0 and skips the rounding.
                double dblAmount = Convert.IsDBNull(dRow["amount"]) ? 0 : Convert.ToDouble(dRow["amount"].ToString());
                fItem.amount = Convert.IsDBNull(dRow["amount"]) ? 0 : Utils.getRoundValue(dblAmount);
                fItem.transactionStatusID = Convert.IsDBNull(dRow["transactionStatusID"]) ? -1 : Convert.ToInt32(dRow["transactionStatusID"]);
                fItem.parentItemID = Convert.IsDBNull(dRow["parentItemID"]) ? innConstants.DefaultGuid : new Guid(dRow["parentItemID"].ToString());
                // isTaxable and isIgnore have no DBNull fallback, so both columns must hold a
                // value in every row. Convert.ToBoolean cannot convert DBNull.
                fItem.isTaxable = Convert.ToBoolean(dRow["isTaxable"]);
                fItem.isIgnore = Convert.ToBoolean(dRow["isIgnore"]);
                fItem.isPercent = Convert.IsDBNull(dRow["isPercent"]) ? false : Convert.ToBoolean(dRow["isPercent"]);
                fItem.taxItemValue = Convert.IsDBNull(dRow["taxItemValue"]) ? 0 : Convert.ToDouble(dRow["taxItemValue"]);
                fItem.GiftCertificateNo = dRow["giftCertificateNo"] == DBNull.Value ? -1 : Convert.ToInt32(dRow["giftCertificateNo"].ToString());
                fItem.IssuedBy = Convert.IsDBNull(dRow["issuedBy"]) ? -1 : Int32.Parse(dRow["issuedBy"].ToString());
                fItem.IssuedTo = Convert.IsDBNull(dRow["issuedTo"]) ? string.Empty : dRow["issuedTo"].ToString();
                fItem.DateInsert = Convert.IsDBNull(dRow["dateInsert"]) ? Convert.ToDateTime(getClientDate(DateTime.Now.ToString())) : Convert.ToDateTime(getClientDate(dRow["dateInsert"].ToString()));
                fItem.dateAudited = Convert.IsDBNull(dRow["dateAudited"]) ? string.Empty : getClientDate(dRow["dateAudited"].ToString());
                fItem.UserAudited = Convert.IsDBNull(dRow["userAudited"]) ? innConstants.DefaultIDMinusOne : int.Parse(dRow["userAudited"].ToString());
                fItem.masterItem = master;
                // dateStatement is kept as a string in Global.strDateFormat, or null when the row
                // has none. getFolioItemsForSelectedDates treats null as "not on any statement"
                // when no statement dates are set.
                if (Convert.IsDBNull(dRow["dateStatement"]))
                {
                    fItem.dateStatement = null;
                }
                else
                {
                    fItem.dateStatement = Convert.ToDateTime(getClientDate(dRow["dateStatement"].ToString())).ToString(Global.strDateFormat);
                }
                // dateAudited is assigned again here, replacing the raw client-date string set
                // above with a value formatted in Global.strDateFormat.
                if (Convert.IsDBNull(dRow["dateAudited"]))
                {
                    fItem.dateAudited = null;
                }
                else
                {
                    fItem.dateAudited = Convert.ToDateTime(getClientDate(dRow["dateAudited"].ToString())).ToString(Global.strDateFormat);
                }

                // dateCommission takes the place of dateStatement in the date filter when the
                // parent account's type is "5".
                if (Convert.IsDBNull(dRow["dateCommission"]))
                {
                    fItem.dateCommission = null;
                }
                else
                {
                    fItem.dateCommission = Convert.ToDateTime(getClientDate(dRow["dateCommission"].ToString())).ToString(Global.strDateFormat);
                }
                fItem.DoNotRoute = Convert.IsDBNull(dRow["DoNotRoute"]) ? false : Convert.ToBoolean(dRow["DoNotRoute"]);
                // A ParentPaymentItemID other than DefaultGuid links the item to a payment item.
                // EnterRowsIntoTheLineGridTable hides linked items, and the payment and
                // advance-deposit views list them under their payment instead.
                fItem.ParentPaymentItemID = Convert.IsDBNull(dRow["ParentPaymentItemID"]) ? innConstants.DefaultGuid : new Guid(dRow["ParentPaymentItemID"].ToString());
                // Due dates, payment amounts and status icons are filled in only when aged
                // receivables mode is 2, the folio entity type is 2 and the account type is 1 or
                // 7.
                if (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2 && folioEntityType == 2)
                {
                    if (AccountType == 1 || AccountType == 7)
                    {
                        if (!Convert.IsDBNull(dRow["dueDate"]))
                        {
                            fItem.DueDate = Convert.ToDateTime(dRow["dueDate"].ToString());
                        }
                        if (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2)
                        {
                            if (ListFolioItemPayments != null)
                            {
                                // The payment record comes from ListFolioItemPayments by itemID,
                                // and only the first match is used. With no match, the balance,
                                // paid and total amounts keep whatever values the new FolioItem
                                // starts with.
                                List<FolioItemPayment> lst = ListFolioItemPayments.FindAll(
                                     delegate(FolioItemPayment fitempay)
                                     {
                                         return fitempay.ItemID == fItem.itemID;
                                     });
                                if (lst.Count > 0)
                                {
                                    fItem.ItemBalAmount = (double)lst[0].OpeningBalance;
                                    fItem.ItemPaidAmount = (double)lst[0].PaidAmount;
                                    fItem.ItemTotalAmount = (double)lst[0].TotalAmount;
                                }
                            }
                        }
                        // The icon is chosen by the first rule that matches, so the order of these
                        // branches matters. Example: total 100, paid 100, amount 100 on a master
                        // item gives fully-paid. Total 100 with balance 40 gives partially-paid,
                        // or the envelope icon if DueDate is before today. Total 100 with balance
                        // 100 and a past due date gives unpaid-due. Ledger account type 3 never
                        // gets an icon.
                        if (fItem.ledgeraccounttypeid == 3)
                        {
                            fItem.ItemStatus = string.Empty;
                        }
                        else if (fItem.transactionStatusID != 3 && fItem.ItemPaidAmount >= 0 && fItem.ItemPaidAmount >= fItem.ItemTotalAmount && fItem.amount > 0 && fItem.masterItem)
                        {
                            fItem.ItemStatus = "Folio_Images/fully-paid.png";
                        }
                        else if (fItem.ItemTotalAmount != fItem.ItemBalAmount && fItem.amount > 0 && fItem.masterItem)
                        {
                            if (fItem.DueDate.Date < DateTime.Now.Date)
                            {
                                fItem.ItemStatus = "Folio_Images/partially-paid-due-envelope.png";
                            }
                            else
                            {
                                fItem.ItemStatus = "Folio_Images/partially-paid.png";
                            }
                        }
                        else if (fItem.ItemTotalAmount == fItem.ItemBalAmount && fItem.masterItem)
                        {
                            // An unset due date, DateTime.MinValue, is excluded here, so an unpaid
                            // item with no due date gets no envelope icon.
                            if (!DateTime.MinValue.Equals(fItem.DueDate.Date) && fItem.DueDate.Date < DateTime.Now.Date)
                            {
                                fItem.ItemStatus = "Folio_Images/unpaid-due-envelope.png";
                            }
                            else
                            {
                                fItem.ItemStatus = string.Empty;
                            }
                        }

                    }
                }

                // The scratch table is emptied for every row, so sub-rows of the previous item are
                // never carried into the next item.
                dtSpecific.Rows.Clear();
                if (master)
                {
                    // We need to get the subtransactions for this item
                    // call this method again
                    DataRow[] dSubTrans = dTransTable.Select("itemID = '" + fItem.itemID.ToString() + "'");
                    dtSpecific.Clear();

                    if (dSubTrans != null && dSubTrans.Length != 0)
                    {
                        foreach (DataRow drSub in dSubTrans)
                        {
                            // Columns are copied by name, so each name listed must exist in both
                            // dTransTable and the schema cloned from dTable. Columns that are not
                            // copied, such as dateStatement, dueDate, derivedRateID and
                            // ParentPaymentItemID, keep the column default in the new row, and the
                            // sub-items read them from there.
                            DataRow drNew = dtSpecific.NewRow();

                            drNew["itemID"] = drSub["itemID"];
                            drNew["transactionID"] = drSub["transactionID"];
                            drNew["dateEffective"] = drSub["dateEffective"];
                            drNew["ledgerAccountName"] = drSub["ledgerAccountName"];
                            drNew["ledgeraccountID"] = drSub["ledgeraccountID"];
                            drNew["ledgeraccounttypeid"] = drSub["ledgeraccounttypeid"];
                            drNew["displayCaption"] = drSub["displayCaption"];
                            drNew["roomID"] = drSub["roomID"];
                            drNew["roomNumber"] = drSub["roomNumber"];
                            drNew["propertyID"] = drSub["propertyID"];
                            drNew["propertyName"] = drSub["propertyName"];
                            drNew["reservationID"] = drSub["reservationID"];
                            drNew["itemDetail"] = drSub["itemDetail"];
                            drNew["note"] = drSub["note"];
                            drNew["referenceId"] = drSub["referenceId"];
                            drNew["referenceTypeId"] = drSub["referenceTypeId"];
                            drNew["amount"] = drSub["amount"];

                            drNew["transactionStatusID"] = drSub["transactionStatusID"];
                            drNew["parentItemID"] = drSub["parentItemID"];
                            drNew["isTaxable"] = drSub["isTaxable"];
                            drNew["isIgnore"] = drSub["isIgnore"];
                            drNew["isPercent"] = drSub["isPercent"];
                            drNew["taxItemValue"] = drSub["taxItemValue"];
                            drNew["GiftCertificateNo"] = drSub["GiftCertificateNo"];
                            drNew["IssuedBy"] = drSub["IssuedBy"];
                            drNew["IssuedTo"] = drSub["IssuedTo"];
                            drNew["DateInsert"] = drSub["DateInsert"];
                            drNew["dateAudited"] = drSub["dateAudited"];
                            drNew["UserAudited"] = drSub["UserAudited"];
                            drNew["loginID"] = drSub["loginID"];
                            drNew["packageQuantity"] = drSub["packageQuantity"];
                            drNew["templateItemID"] = drSub["templateItemID"];
                            drNew["isVAT"] = drSub["isVAT"];
                            dtSpecific.Rows.Add(drNew);
                        }
                        // AcceptChanges marks the copied rows unchanged before the recursive call
                        // reads them. The rows are not written back anywhere.
                        dtSpecific.AcceptChanges();

                        // Sub-items are built by the same method with master false, which forces
                        // their status as shown in the else branch below and skips any further
                        // nesting.
                        FillTheFolioArrayList(dtSpecific, fItem.subTransactions, false, null, null);

                    }
                    ((ItemBalance)fItem.bSummary).BalanceText = "Room Charges";

                    // see if we have a credit card number for this guy
                    if (fItem.referenceTypeId == 5)
                    {
                        DataRow[] acctPayRow = dPayTable.Select("itemID = '" + fItem.itemID.ToString() + "' and paymentID = '" + fItem.referenceId.ToString() + "'");

                        if (acctPayRow.Length > 0)
                        {
                            DataRow drPayRow = acctPayRow[0];

                            // A null column read through a DataRow indexer returns DBNull, whose
                            // ToString is empty, so the empty-string test is what actually skips
                            // rows without a card number.
                            if (drPayRow["creditCardNumber"] != null && drPayRow["creditCardNumber"].ToString() != string.Empty)
                            {
                                // isKeyedIn must hold text that Convert.ToBoolean accepts, and
                                // transactionType must be non-null. Otherwise building the
                                // PaymentInfo throws.
                                fItem.PaymentInformation = new PaymentInfo(drPayRow["nameOnCard"].ToString()
                                    , drPayRow["creditCardNumber"].ToString()
                                    , drPayRow["expdate"].ToString()
                                    , string.Empty
                                    , drPayRow["address1"].ToString()
                                    , drPayRow["address2"].ToString()
                                    , drPayRow["city"].ToString()
                                    , drPayRow["stateName"].ToString()
                                    , drPayRow["postalCode"].ToString()
                                    , Convert.ToBoolean(drPayRow["isKeyedIn"].ToString())
                                    , string.Empty
                                    , "1"
                                    , Convert.ToInt32(drPayRow["transactionType"])
                                    , drPayRow["creditCardNumber"].ToString()
                                    , drPayRow["ccLast4digits"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    // Sub-items read the category again from the ledger account columns, using
                    // this casing of the column names.
                    fItem.Category = Convert.IsDBNull(dRow["ledgeraccountName"]) ? "" : Convert.ToString(dRow["ledgeraccountName"]);
                    fItem.CategoryID = Convert.IsDBNull(dRow["ledgeraccountID"]) ? -1 : Convert.ToInt32(dRow["ledgeraccountID"]);

                    // Any status other than 7, 8 or 9 is rewritten to 4 on sub-items, including 1
                    // and 3. Because of that, the pending and void checks in
                    // EnterRowsIntoTheLineGridTable, which look for 1 and 3, never hide a
                    // sub-item.
                    if (fItem.transactionStatusID != 7 && fItem.transactionStatusID != 8 && fItem.transactionStatusID != 9)
                    {
                        fItem.transactionStatusID = 4;
                    }
                }
                // store the WHO and WHEN for this transaction
                fItem.UserUpdateDate = Convert.IsDBNull(dRow["dateinsert"]) ? Convert.ToDateTime(getClientDate(DateTime.Now.ToString())) : Convert.ToDateTime(getClientDate(dRow["dateinsert"].ToString()));
                fItem.UserUpdateName = Convert.IsDBNull(dRow["loginid"]) ? string.Empty : Convert.ToString(dRow["loginid"]);
                // packageQuantity goes through Utils.getValueForDataColumn before it is converted,
                // so a null in that column depends on that helper's result.
                fItem.ItemQuantity = Convert.ToInt32(Utils.getValueForDataColumn(dRow["packageQuantity"]));

                fItem.TemplateItemID = Convert.IsDBNull(dRow["templateItemID"]) ? innConstants.DefaultGuid : new Guid(dRow["templateItemID"].ToString());
                fItem.isVAT = Convert.IsDBNull(dRow["isVAT"]) ? false : Convert.ToBoolean(dRow["isVAT"]);
                // A null derivedRateID becomes 0, not the -1 fallback used for most other integer
                // columns.
                fItem.DerivedRateID = Convert.IsDBNull(dRow["derivedRateID"]) ? 0 : Convert.ToInt32(dRow["derivedRateID"]);
                // When the item's id differs from itemIDNext, a fresh random GUID replaces
                // itemIDNext and is stored in the session under "itemEntityCount". The new value
                // is not taken from the item.
                if (fItem.itemID != itemIDNext)
                {
                    itemIDNext = Guid.NewGuid();
                    Session["itemEntityCount"] = itemIDNext;
                }
                // A master item is added only after its sub-items and payment info have been
                // attached, so callers see complete items.
                folioArray.Add(fItem);
            }
        }

        /// <summary>
        /// Returns a three-element list: the reference id and display caption of the last matching
        /// "Room Charge" item for the room and date, and the sum of the matching items' rounded
        /// aggregate amounts formatted with two decimals. Example: two matches with aggregates 50
        /// and 30.25 give "80.25". With no match, all three entries are empty strings.
        /// </summary>
        public ArrayList GetRateNameAndAmount(int roomID, string dateEffective)
        {
            bool RoomFound = false;
            // This method gets the corresponding Rate Name for the given Room ID and Effective Date
            ArrayList returnValue = new ArrayList();

            // First check and return values for Room Charge
            double raDolValue = 0;
            int referenceID = 0;
            string displayCaption = "";
            DateTime itemDate;
            itemDate = DateTime.MinValue;
            DateTime dateEffectiveToCompare;
            dateEffectiveToCompare = DateTime.MinValue;
            for (int i = 0; i <= folioItems.Count - 1; i++)
            {
                FolioItem f = (FolioItem)folioItems[i];
                // Both dates go through string form before they are compared. DateTime.ToString in
                // the general format drops fractional seconds, so the comparison is exact only to
                // the second, and dateEffective must parse in the current culture.
                itemDate = Convert.ToDateTime(((FolioItem)folioItems[i]).dateEffective.ToString());
                dateEffectiveToCompare = Convert.ToDateTime(dateEffective.ToString());
                // The ledger account name must equal "Room Charge" exactly, with case counted. A
                // match on room and date alone is not enough.
                if ((f.roomID == roomID) && (itemDate == dateEffectiveToCompare) && (f.ledgerAccountName.Equals("Room Charge")))
                {
                    // Aggregate must run before amount_aggregate is read, so the total includes
                    // amounts held at the sub-transaction level.
                    f.Aggregate();   // This aggregation is for taking care of transactions where more than one item are in the sub transaction level.

                    referenceID = f.referenceId;
                    displayCaption = f.displayCaption.ToString();
                    raDolValue = raDolValue + Utils.getRoundValue(f.amount_aggregate);
                    RoomFound = true;
                }
            }
            if (!RoomFound)
            {
                returnValue.Add(string.Empty);
                returnValue.Add(string.Empty);
                returnValue.Add(string.Empty);
            }
            else
            {
                returnValue.Add(referenceID);
                returnValue.Add(displayCaption);
                returnValue.Add(string.Format("{0:F2}", raDolValue));
            }
            return returnValue;
        }

        public void DataGridBind(int mode, DataGrid dGrid)
        {
            // Modes 1 and 2 show every folio item, modes 3 and 4 show the selected item's details,
            // and mode 5 shows the selected payment. Any other mode binds nothing and leaves the
            // grid unchanged.
            if (mode == 1 || mode == 2)
            {
                DataGridBind(dGrid, folioItems, true);
            }
            else if (mode == 3 || mode == 4)
            {
                DataGridBindItemDetails(dGrid);
            }
            else if (mode == 5)
            {
                DataGridBindPayment(dGrid);
            }
        }

        /// <summary>
        /// First marks every item in fItems and their sub-items as excluded. For entity type 2 it
        /// then lets the date filter and the gift filter switch items back on; other entity types
        /// include everything. The surviving rows are written into a new line table, which is kept
        /// as currentTable and bound to the grid.
        /// </summary>
        public void DataGridBind(DataGrid dGrid, ArrayList fItems, bool includeAll)
        {
            DataTable dt = CreateLineGridTable();

            // set all items to be INCLUDED
            resetFolioItemsToInclude(fItems, false);

            if (folioEntityType == 2)
            {
                // first check for folioItems filter
                getFolioItemsForSelectedDates(fItems);

                // then check for gift filter
                getFolioItemsForGiftFilter(fItems);
            }
            else
            {
                resetFolioItemsToInclude(fItems, true);
            }
            EnterRowsIntoTheLineGridTable(dt, fItems, includeAll, true);

            dGrid.DataSource = dt;

            currentTable = dt;

            dGrid.DataBind();
        }

        /// <summary>
        /// Lists the deposits linked to the selected item. First it finds items in folioItems whose
        /// ParentPaymentItemID is the selected item's id. For each of those it takes every item in
        /// advDepositFolioobj whose parentItemID matches, followed by that item's sub-transactions.
        /// With no selected item, an empty table is bound.
        /// </summary>
        public void ShowAdavanceDepositLedger(DataGrid dGrid, FolioClass advDepositFolioobj)
        {

            DataTable dt = null;
            // The line layout is used only for entity type 2 with account type 1 or 7 and a
            // selected item whose ledger account type is not 3. Every other case uses the payment
            // layout.
            if (FolioEntityType == 2)
            {
                if (AccountType == 1 || AccountType == 7)
                {
                    if (selectedFolioItem != null && selectedFolioItem.ledgeraccounttypeid != 3)
                    {
                        dt = CreateLineGridTable();
                    }
                    else
                    {
                        dt = CreatePayGridTable();
                    }
                }
                else
                {
                    dt = CreatePayGridTable();
                }
            }
            else
            {
                dt = CreatePayGridTable();
            }

            List<FolioItem> advanceList = new List<FolioItem>();
            if (selectedFolioItem != null)
            {
                foreach (FolioItem al in folioItems)
                {
                    if (al.ParentPaymentItemID == selectedFolioItem.itemID)
                    {
                        advanceList.Add(al);
                    }
                }
                if (advanceList.Count > 0)
                {
                    foreach (FolioItem al in advanceList)
                    {
                        foreach (FolioItem advFolioClsObj in advDepositFolioobj.FolioItems)
                        {
                            if (advFolioClsObj.parentItemID == al.itemID)
                            {
                                DataRow song = dt.NewRow();
                                // Each row is filled with the same test that chose the table
                                // layout, so the fill method always matches the table's columns.
                                if (FolioEntityType == 2)
                                {
                                    if (AccountType == 1 || AccountType == 7)
                                    {
                                        if (selectedFolioItem != null && selectedFolioItem.ledgeraccounttypeid != 3)
                                        {

                                            FillRowWithItem(song, advFolioClsObj, false);
                                        }
                                        else
                                        {
                                            FillPayRowWithItem(song, advFolioClsObj);
                                        }
                                    }
                                    else
                                    {
                                        FillPayRowWithItem(song, advFolioClsObj);
                                    }
                                }
                                else
                                {
                                    FillPayRowWithItem(song, advFolioClsObj);
                                }
                                dt.Rows.Add(song);

                                foreach (FolioItem subAdvItems in advFolioClsObj.subTransactions)
                                {
                                    DataRow dr = dt.NewRow();
                                    if (FolioEntityType == 2)
                                    {
                                        if (AccountType == 1 || AccountType == 7)
                                        {
                                            if (selectedFolioItem != null && selectedFolioItem.ledgeraccounttypeid != 3)
                                            {

                                                FillRowWithItem(dr, subAdvItems, false);
                                            }
                                            else
                                            {
                                                FillPayRowWithItem(dr, subAdvItems);
                                            }
                                        }
                                        else
                                        {
                                            FillPayRowWithItem(dr, subAdvItems);
                                        }
                                    }
                                    else
                                    {
                                        FillPayRowWithItem(dr, subAdvItems);
                                    }
                                    dt.Rows.Add(dr);
                                }
                            }
                        }
                    }
                }
            }

            dGrid.DataSource = dt;
            dGrid.DataBind();
        }

        /// <summary>
        /// Runs only while giftDetails is set. Each top-level item and its whole sub-tree get the
        /// result of CheckFolioItemAddedToGridorNot.
        /// </summary>
        public void getFolioItemsForGiftFilter(ArrayList fItems)
        {
            if (giftDetails != null)
            {
                GiftCertificate giftCertificate = new GiftCertificate(ConnBraviRel);

                foreach (FolioItem item in fItems)
                {
                    bool isIncludedInGrid = giftCertificate.CheckFolioItemAddedToGridorNot(item, giftDetails);
                    item.isIncludedInGrid = isIncludedInGrid;
                    resetFolioItemsToInclude(item.subTransactions, isIncludedInGrid);
                }

                // GiftDetails is cleared afterwards, so the gift filter affects only one bind and
                // the next bind shows items without it.
                GiftDetails = null;
            }
        }

        /// <summary>
        /// Needs a non-null selectedFolioItem. The table starts with the selected item, followed by
        /// all of its sub-items, which are forced to included first. Rows are filled with aggregate
        /// false.
        /// </summary>
        public void DataGridBindItemDetails(DataGrid dGrid)
        {
            DataTable dt = CreateLineGridTable();

            DataRow song = dt.NewRow();
            FillRowWithItem(song, selectedFolioItem, false);
            dt.Rows.Add(song);
            resetFolioItemsToInclude(selectedFolioItem.subTransactions, true);

            EnterRowsIntoTheLineGridTable(dt, selectedFolioItem.subTransactions, true, false);
            // A negative amount makes the view also list the items linked to the selected item,
            // with their sub-items, and then sort all rows by transactionID. A non-negative amount
            // keeps the selected item first and leaves the rows unsorted.
            if (selectedFolioItem.amount < 0)
            {

                ArrayList advanceList = new ArrayList();
                foreach (FolioItem al in folioItems)
                {
                    if (al.ParentPaymentItemID == selectedFolioItem.itemID)
                    {
                        advanceList.Add(al);
                    }
                }
                if (advanceList.Count > 0)
                {
                    foreach (FolioItem al in advanceList)
                    {
                        {
                            DataRow song1 = dt.NewRow();
                            // Linked items are added here directly with FillRowWithItem. This
                            // bypasses the rule in EnterRowsIntoTheLineGridTable that hides items
                            // with a ParentPaymentItemID.
                            FillRowWithItem(song1, al, false);
                            dt.Rows.Add(song1);

                            foreach (FolioItem subAdvItems in al.subTransactions)
                            {
                                DataRow dr = dt.NewRow();
                                FillRowWithItem(dr, subAdvItems, false);
                                dt.Rows.Add(dr);
                            }
                        }
                    }
                }

                ReservationQueries resQueries = new ReservationQueries();
                DataView dView = new DataView(dt);
                // Sorting is done through a DataView, and ReservationQueries.CreateTable turns the
                // sorted view back into a table for binding.
                dView.Sort = "transactionID";
                DataTable dTable = ReservationQueries.CreateTable(dView);


                dGrid.DataSource = dTable;
                dGrid.DataBind();
            }
            else
            {
                dGrid.DataSource = dt;
                dGrid.DataBind();
            }
        }

        /// <summary>
        /// The payment counterpart of DataGridBindItemDetails, and it also needs a non-null
        /// selectedFolioItem. Sub-items and linked items are always added, with no inclusion or
        /// status checks, and the rows are always sorted by transactionID.
        /// </summary>
        public void DataGridBindPayment(DataGrid dGrid)
        {
            DataTable dt = CreatePayGridTable();

            DataRow song = dt.NewRow();
            FillPayRowWithItem(song, selectedFolioItem);
            dt.Rows.Add(song);
            EnterRowsIntoThePayGridTable(dt, selectedFolioItem.subTransactions);
            ArrayList advanceList = new ArrayList();
            foreach (FolioItem al in folioItems)
            {
                if (al.ParentPaymentItemID == selectedFolioItem.itemID)
                {
                    advanceList.Add(al);
                }
            }
            if (advanceList.Count > 0)
            {
                foreach (FolioItem al in advanceList)
                {
                    {
                        DataRow song1 = dt.NewRow();
                        FillPayRowWithItem(song1, al);
                        dt.Rows.Add(song1);

                        foreach (FolioItem subAdvItems in al.subTransactions)
                        {
                            DataRow dr = dt.NewRow();
                            FillPayRowWithItem(dr, subAdvItems);
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }

            ReservationQueries resQueries = new ReservationQueries();
            DataView dView = new DataView(dt);
            dView.Sort = "transactionID";
            DataTable dTable = ReservationQueries.CreateTable(dView);

            dGrid.DataSource = dTable;
            dGrid.DataBind();
        }

        /// <summary>
        /// Only ever sets items and their sub-trees to included, never excluded, so the caller must
        /// clear the flags first. If only the end date is set, no branch matches and nothing is
        /// included.
        /// </summary>
        void getFolioItemsForSelectedDates(ArrayList fItems)
        {
            foreach (FolioItem item in fItems)
            {
                if (StatementFromDate != null & StatementToDate != null)
                {
                    // Both ends of the range are inclusive, and the comparison uses the item's
                    // full date and time. Example: an end date that converts to midnight of the
                    // 31st excludes an item dated 14:00 on the 31st.
                    if (item.dateEffective >= Convert.ToDateTime(StatementFromDate)
                        && item.dateEffective <= Convert.ToDateTime(StatementToDate))
                    {
                        item.isIncludedInGrid = true;
                        resetFolioItemsToInclude(item.subTransactions, true);
                    }
                }
                else if (StatementFromDate != null & StatementToDate == null)
                {
                    // With only a start date, the start date is treated as a statement date. It
                    // must equal the item's dateStatement, or its dateCommission when the parent
                    // account type is "5". A null AccountParent includes nothing.
                    if (AccountParent != null)
                    {
                        if (AccountParent.AccountType != "5")
                        {
                            if (item.dateStatement != null && Convert.ToDateTime(item.dateStatement) == Convert.ToDateTime(StatementFromDate))
                            {
                                item.isIncludedInGrid = true;
                                resetFolioItemsToInclude(item.subTransactions, true);
                            }
                        }
                        else
                        {
                            if (item.dateCommission != null && Convert.ToDateTime(item.dateCommission) == Convert.ToDateTime(StatementFromDate))
                            {
                                item.isIncludedInGrid = true;
                                resetFolioItemsToInclude(item.subTransactions, true);
                            }
                        }
                    }
                }
                else if (StatementFromDate == null & StatementToDate == null)
                {
                    if (AccountParent != null)
                    {
                        // With no dates set, the view shows items not yet on any statement: a null
                        // dateStatement counts for ordinary parents and a null dateCommission for
                        // type "5" parents.
                        if ((AccountParent.AccountType != "5" && item.dateStatement == null)
                            || (AccountParent.AccountType == "5" && item.dateCommission == null))
                        {
                            item.isIncludedInGrid = true;
                            resetFolioItemsToInclude(item.subTransactions, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag on every item in fItems and calls itself on each item's subTransactions,
        /// so the whole tree under fItems takes the same value.
        /// </summary>
        public void resetFolioItemsToInclude(ArrayList fItems, bool isInclude)
        {
            foreach (FolioItem item in fItems)
            {
                item.isIncludedInGrid = isInclude;
                resetFolioItemsToInclude(item.subTransactions, isInclude);
            }
        }

        /// <summary>
        /// Builds the same detail table as DataGridBindItemDetails but returns it instead of
        /// binding it. It adds no linked items, does no sorting, and does not reset the sub-items'
        /// flags, so sub-items that a filter has excluded stay out.
        /// </summary>
        public DataTable selectedItemDetails()
        {
            DataTable dt = CreateLineGridTable();

            DataRow song = dt.NewRow();
            FillRowWithItem(song, selectedFolioItem, false);
            dt.Rows.Add(song);

            EnterRowsIntoTheLineGridTable(dt, selectedFolioItem.subTransactions, true, false);

            return dt;
        }

        /// <summary>
        /// Adds one row per visible item of fItems at this level only. Sub-items appear as rows
        /// only when a caller passes a subTransactions list itself. The aggregate flag is passed on
        /// to FolioItem.GetAmount.
        /// </summary>
        void EnterRowsIntoTheLineGridTable(DataTable dTable, ArrayList fItems, bool includeAll, bool aggregate)
        {
            foreach (FolioItem item in fItems)
            {
                // Items linked to a payment are switched off on the item itself, not just for this
                // table, so they also stay hidden in later binds until a reset includes them
                // again.
                if (item.ParentPaymentItemID != innConstants.DefaultGuid)
                {
                    item.isIncludedInGrid = false;
                }

                if (item.isIncludedInGrid)
                {
                    // Pending items, status 1, and void items, status 3, are skipped unless the
                    // matching display flag is on. Items marked as used advances are always
                    // skipped.
                    if ((item.transactionStatusID != 1) || (displayPendingItems))
                    {
                        if ((item.transactionStatusID != 3) || (displayVoidItems))
                        {
                            if (item.isItemAdvanceUtilised == false)
                            {
                                DataRow song = dTable.NewRow();
                                bool bFound = false;
                                // aggregate this level and the subtransactions level
                                if (item.ledgeraccounttypeid == 3)
                                {
                                    if (folioEntityType == 2)
                                    {
                                        if (AccountType == 1 || AccountType == 7)
                                        {
                                            item.ItemStatus = string.Empty;
                                        }
                                    }
                                    // A ledger type 3 item gets its own row if it is a master item
                                    // not in status 9, if it is void or in status 9 while void
                                    // display is on and it is a master item, or if its status is
                                    // 4.
                                    if (item.masterItem == true && item.transactionStatusID != 9 || ((item.transactionStatusID == 3 || item.transactionStatusID == 9) && (displayVoidItems && item.masterItem == true) || (item.transactionStatusID == 4)))
                                    {
                                        FillRowWithItem(song, item, aggregate);

                                        bFound = true;
                                    }
                                    else
                                    {
                                        // Otherwise each qualifying sub-item fills the same row in
                                        // turn, so the row ends up holding the last qualifying
                                        // sub-item. Only one row is added.
                                        foreach (FolioItem sub in item.subTransactions)
                                        {
                                            if ((sub.masterItem == true && sub.transactionStatusID != 3 && sub.transactionStatusID != 9) || (displayVoidItems))
                                            {
                                                FillRowWithItem(song, sub, aggregate);
                                                bFound = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (folioEntityType == 2)
                                    {
                                        if (AccountType == 1 || AccountType == 7)
                                        {
                                            // check for method to display image for room charges and other transactions
                                            if (item.transactionID == -1)
                                            {
                                                item.ItemStatus = string.Empty;
                                            }
                                            else if (item.transactionStatusID != 3 && item.ItemPaidAmount >= 0 && item.ItemPaidAmount >= item.ItemTotalAmount && item.amount > 0 && item.masterItem)
                                            {
                                                item.ItemStatus = "Folio_Images/fully-paid.png";
                                            }
                                            else if (item.ItemTotalAmount != item.ItemBalAmount && item.amount > 0 && item.masterItem)
                                            {
                                                if (item.DueDate.Date < DateTime.Now.Date)
                                                {
                                                    item.ItemStatus = "Folio_Images/partially-paid-due-envelope.png";
                                                }
                                                else
                                                {
                                                    item.ItemStatus = "Folio_Images/partially-paid.png";
                                                }
                                            }
                                            else if (item.ItemTotalAmount == item.ItemBalAmount && item.masterItem)
                                            {
                                                if (!DateTime.MinValue.Equals(item.DueDate.Date) && item.DueDate.Date < DateTime.Now.Date)
                                                {
                                                    item.ItemStatus = "Folio_Images/unpaid-due-envelope.png";
                                                }
                                                else
                                                {
                                                    item.ItemStatus = string.Empty;
                                                }
                                            }

                                            FillRowWithItem(song, item, aggregate);
                                            // When showPaidItems is off, fully paid items are left
                                            // out. Example: total 100 and paid 100 on a master
                                            // item gives bFound false. Rows with transactionID -1,
                                            // and non-master rows whose total and paid amounts are
                                            // both 0, are still added.
                                            if (item.transactionID == -1 || showPaidItems ||
                                                ((!showPaidItems) && ((item.ItemTotalAmount != item.ItemPaidAmount) || (!item.masterItem && item.ItemTotalAmount == item.ItemPaidAmount && item.ItemTotalAmount == 0))))
                                            {
                                                bFound = true;
                                            }
                                            else
                                            {
                                                bFound = false;
                                            }
                                        }
                                        else
                                        {
                                            FillRowWithItem(song, item, aggregate);
                                            bFound = true;
                                        }
                                    }
                                    else
                                    {
                                        FillRowWithItem(song, item, aggregate);
                                        bFound = true;
                                    }
                                }

                                // FillRowWithItem has already marked the item as included even
                                // when bFound is false and the row is dropped here.
                                if (bFound)
                                {
                                    dTable.Rows.Add(song);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one payment row for every item in fItems, with no inclusion or status filtering and
        /// no recursion into sub-items.
        /// </summary>
        void EnterRowsIntoThePayGridTable(DataTable dTable, ArrayList fItems)
        {
            DataRow song = null;
            foreach (FolioItem item in fItems)
            {
                song = dTable.NewRow();
                FillPayRowWithItem(song, item);
                dTable.Rows.Add(song);
                song = null;
            }
        }

        /// <summary>
        /// Copies a FolioItem into a row of the line grid, so dRow must come from a table made by
        /// CreateLineGridTable. The item is also marked as included in the grid.
        /// </summary>
        private void FillRowWithItem(DataRow dRow, FolioItem fItem, bool aggregate)
        {
            dRow["transactionID"] = fItem.transactionID;
            dRow["itemID"] = fItem.itemID;
            dRow["Date"] = fItem.dateEffective;
            dRow["Category"] = fItem.Category;
            dRow["CategoryID"] = fItem.CategoryID;
            dRow["displayCaption"] = fItem.displayCaption;
            dRow["itemDetail"] = fItem.itemDetail;
            dRow["note"] = fItem.note;
            dRow["roomNumber"] = fItem.roomNumber;
            dRow["propertyID"] = fItem.propertyID;
            dRow["propertyName"] = fItem.propertyName;

            // A reservationID of -1, the fallback for a missing value, is shown as an empty
            // string.
            if (fItem.reservationID != -1)
            {
                dRow["reservationID"] = fItem.reservationID.ToString();
            }
            else
            {
                dRow["reservationID"] = "";
            }
            // The amount shown depends on whether taxes are included in the grid, the aggregate
            // flag, the entity type and whether this is a quote. All of these are passed on to
            // FolioItem.GetAmount.
            dRow["amount"] = fItem.GetAmount(this.includeTaxesInGrid, aggregate, folioEntityType, IsQuote);
            // The status icon path is the folio images path followed by the numeric status and
            // ".gif". Example: status 4 gives the path ending in "4.gif".
            dRow["transactionStatus"] = innConstants.FolioImagesPath + fItem.transactionStatusID.ToString() + ".gif";
            dRow["referenceTypeId"] = fItem.referenceTypeId;
            dRow["referenceId"] = fItem.referenceId;
            dRow["parentItemId"] = fItem.parentItemID;
            dRow["isMaster"] = fItem.masterItem;
            dRow["ledgerAccountId"] = fItem.ledgeraccountID;
            dRow["isTaxable"] = fItem.isTaxable;
            dRow["ledgerAccountTypeId"] = fItem.ledgeraccounttypeid;
            dRow["dateStatement"] = fItem.dateStatement;
            dRow["quantity"] = fItem.ItemQuantity;
            dRow["giftCertificateNo"] = fItem.GiftCertificateNo;
            dRow["issuedBy"] = fItem.IssuedBy;
            dRow["issuedTo"] = fItem.IssuedTo;
            dRow["DateInsert"] = fItem.DateInsert;
            dRow["DateAudited"] = fItem.dateAudited;
            dRow["UserAudited"] = fItem.UserAudited;
            dRow["taxAmount"] = fItem.amount_taxes_aggregate;
            fItem.isIncludedInGrid = true;
            dRow["derivedRateID"] = fItem.DerivedRateID;
            dRow["itemStatus"] = fItem.ItemStatus;
            // Only the date part of DueDate is stored, so the time of day is dropped from the due
            // date column.
            dRow["dueDate"] = fItem.DueDate.Date;
        }
    }
}
