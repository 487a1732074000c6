/*
 * Builds unsaved folio items (charges, transfers, payments, mirror bill-statement lines), keeps
 * them in this folio's folioItems list sorted by effective date, and writes the folio and its
 * items through one shared SqlCommand. Each creation method gives the item a new Guid from
 * GetNextItemID and marks it for insert or payment through DirtyFlag. SaveFolioDetails first flags
 * parents of changed subtransactions, then stores the folio header through FolioQueries and hands
 * off to SaveFolioItemDetails. That method settles selected payments, saves each item and its
 * subtransactions, and swaps each master item's temporary Guid for the one getParentID returns,
 * first rewriting any links that still hold the old Guid. Sub-folios are saved recursively with
 * the same identity and command.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace braviRel
{
    public partial class FolioClass: taldeNiaBase
    {
        /// <summary>
        /// Builds a new charge item, places it in folioItems by date and returns it. The item's ID
        /// always comes from GetNextItemID. The room branch tests this folio's own folioEntityType
        /// field. Reservation folios always copy the room, account folios copy it only when
        /// roomNumber is non-null, and any other entity type leaves the item's room fields at their
        /// defaults.
        /// </summary>
        public FolioItem CreateFolioItem(int itemID, DateTime dateEffective, String ledgerAccountChosen, int ledgerAccountID,
            String displayCaption, int roomId, String roomNumber, int referenceId, int referenceTypeId, double amount,
            String transactionstatus, int iFolioEntityType, bool isTaxable,
            int ledgerType, int rtComponentQuantity, int giftCertificateNo, int issuedBy, string issuedTo, int derivedRateID)
        {
            FolioItem tempItem = new FolioItem(true, this);
            
            tempItem.itemID = GetNextItemID();

            // The item has no stored transaction yet. savePaymentDetails and SaveFolioItemDetails
            // call getParentID with transactionID only after SaveFolioItem has run.
            tempItem.transactionID = innConstants.DefaultIDMinusOne;

            // The status comes from the image name passed in: a value ending in "1.gif" gives
            // status 1, and any other value, including an empty string, gives 2. A null
            // transactionstatus throws NullReferenceException here.
            if (transactionstatus.EndsWith("1.gif"))
            {
                tempItem.transactionStatusID = 1;
            }
            else
            {
                tempItem.transactionStatusID = 2;
            }

            tempItem.dateEffective = dateEffective;

            tempItem.ledgerAccountName = ledgerAccountChosen;
            tempItem.ledgeraccountID = ledgerAccountID;
            tempItem.ledgeraccounttypeid = ledgerType;
            // Category mirrors the ledger name and ID. SaveFolioItemDetails compares Category
            // against fixed account and reservation names to decide whether payment links are
            // rewritten.
            tempItem.Category = ledgerAccountChosen;
            tempItem.CategoryID = ledgerAccountID;

            tempItem.displayCaption = displayCaption;
            tempItem.GiftCertificateNo = giftCertificateNo;
            tempItem.IssuedBy = issuedBy;
            tempItem.IssuedTo = issuedTo;
            tempItem.DerivedRateID = derivedRateID;
            // For example, with folioEntityType equal to FOLIO_FROM_ACCOUNT and roomNumber null,
            // roomId is ignored even if it is set.
            if (folioEntityType == innConstants.FOLIO_FROM_RESERVATION)
            {
                tempItem.roomID = roomId;
                tempItem.roomNumber = roomNumber;
            }
            else if (folioEntityType == innConstants.FOLIO_FROM_ACCOUNT)
            {
                if (roomNumber != null)
                {
                    tempItem.roomID = roomId;
                    tempItem.roomNumber = roomNumber;
                }
            }

            tempItem.propertyID = PropertyID;

            // The reference pair is copied only when a real type is given. A type of
            // DefaultIDMinusOne leaves both fields at the item's defaults, even if referenceId is
            // set.
            if (referenceTypeId != innConstants.DefaultIDMinusOne)
            {
                tempItem.referenceId = referenceId;
                tempItem.referenceTypeId = referenceTypeId;
            }

            // Amounts are rounded by Utils.getRoundValue before storing, so later sums work on
            // rounded values.
            tempItem.amount = Utils.getRoundValue(amount);
            tempItem.ItemQuantity = rtComponentQuantity;

            // The insert flag makes the save path insert this row. setFolioItemsStatus and the
            // settlement logic leave insert-flagged items as they are.
            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;

            AddFolioItemInDateOrder(folioItems, tempItem);

            return tempItem;
        }

        /// <summary>
        /// Same steps as the overload above, except that DerivedRateID is not set and keeps the
        /// item's default.
        /// </summary>
        public FolioItem CreateFolioItem(int itemID, DateTime dateEffective, String ledgerAccountChosen, int ledgerAccountID,
          String displayCaption, int roomId, String roomNumber, int referenceId, int referenceTypeId, double amount,
          String transactionstatus, int iFolioEntityType, bool isTaxable,
          int ledgerType, int rtComponentQuantity, int giftCertificateNo, int issuedBy, string issuedTo)
        {
            FolioItem tempItem = new FolioItem(true, this);

            tempItem.itemID = GetNextItemID();

            tempItem.transactionID = innConstants.DefaultIDMinusOne;

            if (transactionstatus.EndsWith("1.gif"))
            {
                tempItem.transactionStatusID = 1;
            }
            else
            {
                tempItem.transactionStatusID = 2;
            }

            tempItem.dateEffective = dateEffective;

            tempItem.ledgerAccountName = ledgerAccountChosen;
            tempItem.ledgeraccountID = ledgerAccountID;
            tempItem.ledgeraccounttypeid = ledgerType;
            tempItem.Category = ledgerAccountChosen;
            tempItem.CategoryID = ledgerAccountID;

            tempItem.displayCaption = displayCaption;
            tempItem.GiftCertificateNo = giftCertificateNo;
            tempItem.IssuedBy = issuedBy;
            tempItem.IssuedTo = issuedTo;
            if (folioEntityType == innConstants.FOLIO_FROM_RESERVATION)
            {
                tempItem.roomID = roomId;
                tempItem.roomNumber = roomNumber;
            }
            else if (folioEntityType == innConstants.FOLIO_FROM_ACCOUNT)
            {
                if (roomNumber != null)
                {
                    tempItem.roomID = roomId;
                    tempItem.roomNumber = roomNumber;
                }
            }

            tempItem.propertyID = PropertyID;

            if (referenceTypeId != innConstants.DefaultIDMinusOne)
            {
                tempItem.referenceId = referenceId;
                tempItem.referenceTypeId = referenceTypeId;
            }

            tempItem.amount = Utils.getRoundValue(amount);
            tempItem.ItemQuantity = rtComponentQuantity;

            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
            
            AddFolioItemInDateOrder(folioItems, tempItem);

            return tempItem;
        }

        /// <summary>
        /// Finds the insert position by a linear scan. index ends one past the last item whose date
        /// is not later than the new one, and the scan stops at the first strictly later item.
        /// Example: existing dates 1, 3, 3, 5 and a new date of 3 gives index 3, so the new item
        /// goes after both equal dates and before 5. An empty list gives index 0. If the list is
        /// out of order, the item lands just before the first later entry.
        /// </summary>
        public void AddFolioItemInDateOrder(ArrayList fItems, FolioItem fItem)
        {
            int index = 0;
            for (int i = 0; i < fItems.Count; i++)
            {
                FolioItem tempFItem = (FolioItem)fItems[i];
                if (fItem.dateEffective < tempFItem.dateEffective)
                {
                    break;
                }
                else
                {
                    index = i + 1;
                }
            }
            fItems.Insert(index, fItem);
        }

        public void createTransferFolioItem(String itemID, DateTime dateEffective, String ledgerAccountChosen, String ledgerAccountID, 
                                            String displayCaption, String referenceId, String referenceTypeId, 
                                            String amount, String property, FolioItem fTransferItem,
                                            String pAccountID, int pFolioEntityType, FolioClass resMasterFolio, bool isTaxable)
        {
            FolioItem tempItem = new FolioItem(true, this);

            tempItem.itemID = GetNextItemID();

            // A transfer item is not saved yet and takes its status and due date from the item
            // being transferred, when there is one.
            tempItem.transactionID = -1;

            // With no source item, transactionStatusID keeps the FolioItem default.
            if (fTransferItem != null)
            {
                tempItem.transactionStatusID = fTransferItem.transactionStatusID;
            }

            tempItem.dateEffective = dateEffective;

            tempItem.ledgerAccountName = ledgerAccountChosen;
            tempItem.ledgeraccountID = Convert.ToInt32(ledgerAccountID);
            // Transfer items always get ledger type 5, whatever the chosen account's own type is.
            tempItem.ledgeraccounttypeid = 5;
            tempItem.Category = ledgerAccountChosen;
            tempItem.CategoryID = Convert.ToInt32(ledgerAccountID);

            tempItem.displayCaption = displayCaption;
            tempItem.itemDetail = displayCaption;
            
            tempItem.propertyID = Convert.ToInt32(property);

            tempItem.referenceId = Convert.ToInt32(referenceId);
            
            // A null referenceTypeId leaves the item's default type, while referenceId is always
            // converted.
            if (referenceTypeId != null)
            {
                tempItem.referenceTypeId = Convert.ToInt32(referenceTypeId);
            }

            tempItem.amount = Utils.getRoundValue(Convert.ToDouble(amount));

            // parentItemID links the transfer to the item it came from. updateParentItemID later
            // replaces this link with the saved ID once the source item is stored. Without a
            // source item it is DefaultGuid.
            if (fTransferItem != null)
            {
                tempItem.parentItemID = fTransferItem.itemID;
            }
            else
            {
                tempItem.parentItemID = innConstants.DefaultGuid;
            }
            
            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;

            tempItem.UserUpdateDate = DateTime.Now;
            tempItem.UserUpdateName = innUserContainer.UserName;

            tempItem.isIncludedInGrid = true;
            if (fTransferItem != null)
            {
                // Only the date part of the source due date is kept, so 14:30 on a day becomes
                // midnight of that day.
                tempItem.DueDate = fTransferItem.DueDate.Date;	
            }
            AddFolioItemInDateOrder(folioItems, tempItem);
            
            // add subtransactions
            if (fTransferItem != null)
            {
                // Each source subtransaction is turned into a positional value list for
                // CreateNewSubTransaction. The order of entries must match what that method reads.
                // Every source subtransaction must have a non-null ledgerAccountName,
                // displayCaption and note, or ToString throws.
                foreach (FolioItem subTransFolioItem in fTransferItem.subTransactions)
                {
                    ArrayList SVSubTransFolioValues = new ArrayList();
                    SVSubTransFolioValues.Add(subTransFolioItem.dateEffective.ToString()); //Date
                    SVSubTransFolioValues.Add(subTransFolioItem.ledgeraccountID.ToString()); //ledgerCategoryID
                    SVSubTransFolioValues.Add(subTransFolioItem.ledgerAccountName.ToString()); //ledgerCategoryName
                    // The amount is negated as text. For example, a source subtransaction of 25
                    // becomes "-25", which reverses it on this folio.
                    SVSubTransFolioValues.Add((-subTransFolioItem.amount).ToString());
                    SVSubTransFolioValues.Add(subTransFolioItem.displayCaption.ToString()); //DisplayCaption
                    SVSubTransFolioValues.Add(subTransFolioItem.note.ToString()); //NoteDescription
                    SVSubTransFolioValues.Add(false.ToString()); //IsPosted
                    SVSubTransFolioValues.Add("0.00");  //TaxesPercent
                    SVSubTransFolioValues.Add(false);   //isTaxExempt
                    SVSubTransFolioValues.Add(string.Empty); //ReceiptNumber
                    SVSubTransFolioValues.Add(false);//bill printed flag
                    // The new subtransaction gets the still-unsaved transactionID (-1) and the new
                    // item's Guid. The master's real ID is pushed onto it again in
                    // SaveFolioItemDetails after the master is saved.
                    FolioItem tempSubTransItem = tempItem.CreateNewSubTransaction(SVSubTransFolioValues, tempItem.transactionID.ToString(), tempItem.itemID.ToString(), folioEntityType, isTaxable, IsQuote, ConnBraviRel);


                    tempSubTransItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
                    tempSubTransItem.itemDetail = displayCaption;
                    // The amount is set again here directly from the double, so the stored value
                    // is exactly the negated source amount and does not depend on how the string
                    // above was parsed.
                    tempSubTransItem.amount = -subTransFolioItem.amount;
                    // The copied subtransaction loses the source reference and points to no
                    // specific record, with the reservation reference type.
                    tempSubTransItem.referenceId = innConstants.DefaultIDMinusOne;

                    tempSubTransItem.referenceTypeId = innConstants.FOLIO_REF_TYPE_RESERVATION; // ref type = 3
                    tempSubTransItem.DueDate = fTransferItem.DueDate.Date;
                }
            }
        }

        /// <summary>
        /// Same flow as createTransferFolioItem, with four differences: IsIgnore is set on the item
        /// and its subtransactions, room details are copied from the source item, no due date is
        /// set, and it works without a user container.
        /// </summary>
        public void createAdvDepositTransferFolioItem(String itemID, DateTime dateEffective, String ledgerAccountChosen, String ledgerAccountID,
                                            String displayCaption, String referenceId, String referenceTypeId,
                                            String amount, String property, FolioItem fTransferItem,
                                            String pAccountID, int pFolioEntityType, FolioClass resMasterFolio, bool isTaxable, bool IsIgnore)
        {
            FolioItem tempItem = new FolioItem(true, this);

            tempItem.itemID = GetNextItemID();

            tempItem.transactionID = -1;

            if (fTransferItem != null)
            {
                tempItem.transactionStatusID = fTransferItem.transactionStatusID;
            }

            tempItem.dateEffective = dateEffective;

            tempItem.ledgerAccountName = ledgerAccountChosen;
            tempItem.ledgeraccountID = Convert.ToInt32(ledgerAccountID);
            tempItem.ledgeraccounttypeid = 5;
            tempItem.Category = ledgerAccountChosen;
            tempItem.CategoryID = Convert.ToInt32(ledgerAccountID);

            tempItem.displayCaption = displayCaption;
            tempItem.itemDetail = displayCaption;

            tempItem.propertyID = Convert.ToInt32(property);
            // isIgnore matters during settlement: SaveFolioItemDetails never marks an ignored
            // master charge as settled.
            tempItem.isIgnore = IsIgnore;

            if (fTransferItem != null)
            {
                tempItem.roomID = fTransferItem.roomID;
                tempItem.roomNumber = fTransferItem.roomNumber;
            }

            tempItem.referenceId = Convert.ToInt32(referenceId);

            if (referenceTypeId != null)
            {
                tempItem.referenceTypeId = Convert.ToInt32(referenceTypeId);
            }

            tempItem.amount = Utils.getRoundValue(Convert.ToDouble(amount));

            if (fTransferItem != null)
            {
                tempItem.parentItemID = fTransferItem.itemID;
            }
            else
            {
                tempItem.parentItemID = innConstants.DefaultGuid;
            }

            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;

            tempItem.UserUpdateDate = DateTime.Now;
            // When no user container is present, the update name is the fixed string "CRSAdapter".
            if (innUserContainer != null)
            {
                tempItem.UserUpdateName = innUserContainer.UserName;
            }
            else
            {
                tempItem.UserUpdateName = "CRSAdapter";
            }

            tempItem.isIncludedInGrid = true;
            AddFolioItemInDateOrder(folioItems, tempItem);

            // add subtransactions
            if (fTransferItem != null)
            {
                foreach (FolioItem subTransFolioItem in fTransferItem.subTransactions)
                {
                    ArrayList SVSubTransFolioValues = new ArrayList();
                    SVSubTransFolioValues.Add(subTransFolioItem.dateEffective.ToString()); //Date
                    SVSubTransFolioValues.Add(subTransFolioItem.ledgeraccountID.ToString()); //ledgerCategoryID
                    SVSubTransFolioValues.Add(subTransFolioItem.ledgerAccountName.ToString()); //ledgerCategoryName
                    SVSubTransFolioValues.Add((-subTransFolioItem.amount).ToString());
                    SVSubTransFolioValues.Add(subTransFolioItem.displayCaption.ToString()); //DisplayCaption
                    SVSubTransFolioValues.Add(subTransFolioItem.note.ToString()); //NoteDescription
                    SVSubTransFolioValues.Add(false.ToString()); //IsPosted
                    SVSubTransFolioValues.Add("0.00");  //TaxesPercent
                    SVSubTransFolioValues.Add(false);   //isTaxExempt
                    SVSubTransFolioValues.Add(string.Empty); //ReceiptNumber
                    SVSubTransFolioValues.Add(false);//bill printed flag
                    FolioItem tempSubTransItem = tempItem.CreateNewSubTransaction(SVSubTransFolioValues, tempItem.transactionID.ToString(), tempItem.itemID.ToString(), folioEntityType, isTaxable, IsQuote, ConnBraviRel);


                    tempSubTransItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
                    tempSubTransItem.itemDetail = displayCaption;
                    tempSubTransItem.amount = -subTransFolioItem.amount;
                    tempSubTransItem.referenceId = innConstants.DefaultIDMinusOne;

                    tempSubTransItem.referenceTypeId = innConstants.FOLIO_REF_TYPE_RESERVATION; // ref type = 3
                    // Subtransactions share the master's ignore setting, so the whole transfer is
                    // treated alike.
                    tempSubTransItem.isIgnore = IsIgnore;
                }
            }
        }

        /// <summary>
        /// Create new payment item from a tuple of items needed.
        /// </summary>
        public void CreateNewPaymentItem(ArrayList payDetails)
        {
            // payDetails is read by position: 0 date, 1 ledger category ID, 2 ledger category
            // name, 3 amount, 4 caption, 5 note. Fewer than six entries throws
            // ArgumentOutOfRangeException. DateTime.Parse uses the current culture.
            DateTime effectiveDate = DateTime.Parse(payDetails[0].ToString());
            int ledgerCategoryId = Convert.ToInt32(payDetails[1].ToString());
            string ledgerCategoryName = payDetails[2].ToString();
            double amount = Convert.ToDouble(payDetails[3]);
            string displayCaption = payDetails[4].ToString();
            string noteDescr = payDetails[5].ToString();
            string iRoomNumberData = string.Empty;

            FolioItem tempItem = new FolioItem(true, this);

            tempItem.itemID = GetNextItemID();

            tempItem.transactionID = -1;

            // New payments always start with status 1.
            tempItem.transactionStatusID = 1;

            tempItem.dateEffective = effectiveDate;

            tempItem.ledgerAccountName = ledgerCategoryName;
            tempItem.ledgeraccountID = ledgerCategoryId;
            tempItem.ledgeraccounttypeid = innConstants.LEDGER_TYPE_PAYMENT;
            tempItem.Category = ledgerCategoryName;
            tempItem.CategoryID = ledgerCategoryId;

            // iRoomNumberData is empty here, so an empty caption stays empty. itemDetail always
            // takes the raw caption.
            tempItem.displayCaption = displayCaption.Equals(string.Empty) ? iRoomNumberData : displayCaption;
            tempItem.itemDetail = displayCaption;

            //received.. don't recalculate
            tempItem.note = noteDescr;
            // The received amount is negated before rounding, so a payment of 100 is stored as
            // -100 against the folio's charges.
            tempItem.amount = Utils.getRoundValue(-amount);

            // Payments use the in-payment flag, not the insert flag. The save path and
            // setFolioItemsStatus treat the two differently.
            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INPAYMENT;

            AddFolioItemInDateOrder(folioItems, tempItem);

            // The new payment becomes the selected item so the caller can work with it right away.
            selectedFolioItem = tempItem;
        }

        /// <summary>
        /// Builds a separate account-mode FolioClass for associatedAccountID and posts a mirror
        /// line there. It reuses this folio's command, so the write joins whatever transaction that
        /// command carries. ClientID is copied so the category lookup runs for the same client.
        /// </summary>
        private void CreateReservationBillStatement(FolioItem fItem, SqlCommand innCenterCommand1, int userId)
        {
            FolioClass accountFolio = new FolioClass(
                    associatedAccountID, innConstants.FOLIO_MODE_ACCOUNTS, folioStatus, ConnBraviRel, "Account-Master", 
                    "Account-Master Description", 2, -1);
            
            accountFolio.ClientID = clientID;

            // The mirror line records this folio's reservationID, so the account entry can be
            // traced back to the reservation.
            accountFolio.AddReservationBillStatemenet(fItem, this.reservationID, innCenterCommand1, userId);
        }

        /// <summary>
        /// Creates the mirror line and saves it straight away with SaveFolioItem under this folio's
        /// folioID, without adding it to folioItems. The amount is negated, so a payment of -100
        /// becomes a charge of 100. Date and status are copied from the source item.
        /// </summary>
        private void AddReservationBillStatemenet(FolioItem fItem, int pReservationID, SqlCommand innCenterCommand1, int userId)
        {
            FolioItem tempItem = new FolioItem(true, this);

            tempItem.itemID = GetNextItemID();
            tempItem.dateEffective = fItem.dateEffective;

            //received.. don't recalculate
            tempItem.amount = Utils.getRoundValue(-fItem.amount);
            
            tempItem.reservationID = pReservationID;
            tempItem.transactionStatusID = fItem.transactionStatusID;
            
            tempItem.ledgeraccounttypeid = 1;
            tempItem.displayCaption = "Restaurant";
            tempItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
            folioQueries = new FolioQueries(ConnBraviRel);
            // The ledger account is looked up by client rather than taken from the source item.
            tempItem.ledgeraccountID = folioQueries.GetReservationCategory(clientID);

            // If no reservation category exists for the client, nothing is saved and the method
            // returns quietly.
            if (tempItem.ledgeraccountID != innConstants.DefaultIDMinusOne)
            { 
            SaveFolioItem(tempItem, innCenterCommand1, userId, folioID);
            }
        }


        /// <summary>
        /// Every new item gets its ID here. The value is a Guid and only temporary for master
        /// items, because SaveFolioItemDetails and savePaymentDetails replace it after saving.
        /// </summary>
        public Guid GetNextItemID ()
        {
            return getNextItemEntityCount();
        }

        /// <summary>
        /// Linear search of mainCategorySource for the first row whose ledgerAccountID matches. It
        /// returns null when there is no match. The (int) cast throws InvalidCastException if that
        /// column holds DBNull or a non-int value.
        /// </summary>
        public DataRow GetLedgerType (int ledgerID)
        {
            foreach (DataRow dr in mainCategorySource.Rows)
            {
                if ((int)dr["ledgerAccountID"] == ledgerID)
                {
                    return dr;
                }
            }

            return null;
        }

        /// <summary>
        /// Saves this folio, its items and then every sub-folio, all through innCenterCommand.
        /// identity becomes the account ID in accounts mode and the reservation ID otherwise, and
        /// sub-folios inherit it through FolioIdentity.
        /// </summary>
        public void SaveFolioDetails(int identity, int pFolioEntityType, 
            FolioClasses resFolioClassesObj, SqlCommand innCenterCommand, int userId, string roomID, FolioClasses accFolioClassesObj)
        {
            if (folioMode == innConstants.FOLIO_MODE_ACCOUNTS)
            {
                accountID = identity;
            }
            else
            {
                reservationID = identity;
            }
            FolioIdentity = identity;

            folioQueries = new FolioQueries(ConnBraviRel);
            // This runs before the status is read and before anything is saved. Masters whose
            // subtransactions changed are flagged for update first, so the item save below also
            // writes them.
            setFolioItemsStatus();
            FolioStatus = this.getFolioStatus();
            // A status of 0 skips this folio's own header and items. Sub-folios and template
            // synchronisation below still run.
            if(FolioStatus != 0)
            {
            // The header and items are skipped only when advance groups are enabled and this is
            // the default room block folio. A null user container always proceeds.
            if (innUserContainer == null || !innUserContainer.EnabledAdvanceGroups || folioName != innConstants.DefaultRoomBlockName)
            {
                // Status 3 inserts a new header with mode 1. A DefaultIDMinusOne result raises
                // FOLIO_ALREADY_EXIST, which stops the save before any items or sub-folios are
                // written.
                if (FolioStatus == 3)
                {
                    folioID = folioQueries.SaveFolioDetails(innConstants.DefaultIDMinusOne, reservationID, accountID, folioStatusID, 1, innCenterCommand, roomID, this); //insert...


                    if (folioID == innConstants.DefaultIDMinusOne)
                    {
                        throw (new Exception(innConstants.FOLIO_ALREADY_EXIST));
                    }

                }
                else
                {
                    // Any other non-zero status updates the existing header with mode 2, keeping
                    // the current folioID.
                    folioID = folioQueries.SaveFolioDetails(folioID, reservationID, accountID, folioStatusID, 2, innCenterCommand, roomID, this); //update...
                }

                // Items are saved only when the header save produced a positive folio ID.
                if (folioID > 0)
                {
                    SaveFolioItemDetails(pFolioEntityType, resFolioClassesObj, innCenterCommand, userId, accFolioClassesObj);
                }
            }
            }


            // Sub-folios are saved recursively, each with this folio's identity. In reservation
            // mode the room argument is the sub-folio's transAccountRoomID. Otherwise it is the
            // sub-folio's key as text, or null when its FolioType is 7.
            if (SubFolios!=null && SubFolios.HtFolioObjects.Count > 0)
            {
                foreach (DictionaryEntry de in SubFolios.HtFolioObjects)
                {
                    SubFolios.getFolioObject((int)de.Key).FolioIdentity = identity;
                    if (folioEntityType == innConstants.FOLIO_MODE_RESERVATION)
                    {                                         
                            SubFolios.getFolioObject((int)de.Key).SaveFolioDetails(FolioIdentity, pFolioEntityType,
                                resFolioClassesObj, innCenterCommand, userId, SubFolios.getFolioObject((int)de.Key).transAccountRoomID, accFolioClassesObj);
                    }
                    else
                    {
                        FolioClass folioObj = SubFolios.getFolioObject((int)de.Key);
                        string accId = folioObj.FolioType == 7 ? null : de.Key.ToString();
                        folioObj.SaveFolioDetails(FolioIdentity, pFolioEntityType,
                        resFolioClassesObj, innCenterCommand, userId, accId, accFolioClassesObj);
                    }
                }
            }

            // For template accounts, pending new and voided item ID lists are pushed through
            // SynchronizeTemplateItems only when copying to picked reservations is enabled. Both
            // lists are then cleared so the next save does not send them again. folioQueries is
            // always set, because it is created earlier in this method.
            if (AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE)
            {
                if (itemIdForNewItems != string.Empty || itemIdForVoidedItems != string.Empty)
                {
                    if (IsCopyNewFolioItemToPickedReservation)
                    {
                        folioQueries.SynchronizeTemplateItems(itemIdForNewItems, itemIdForVoidedItems, IsCopyNewFolioItemToPickedReservation, innCenterCommand);
                        itemIdForNewItems = string.Empty;
                        itemIdForVoidedItems = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh FolioQueries and passes every argument unchanged to
        /// SynchronizeTemplateItemsForAdvancedGroups on the caller's command.
        /// </summary>
        public void TransferFolioForAdvancedGroups(int pClientID, int pPropertyID, int pBlockID, int pAssignedRoomID, int pUnAssignedRoomID, int pReservationID, 
                                                DateTime pStartDate, DateTime pEndDate, int pUserID, bool isTaxExempt, SqlCommand innCenterCommand)
        {
            folioQueries = new FolioQueries(ConnBraviRel);
            folioQueries.SynchronizeTemplateItemsForAdvancedGroups(pClientID, pPropertyID, pBlockID, pAssignedRoomID, pUnAssignedRoomID, pReservationID, pStartDate, pEndDate, pUserID, isTaxExempt, innCenterCommand);
        }

        /// <summary>
        /// Marks a master item for update when any of its subtransactions is flagged for insert or
        /// update and the master itself is unchanged. Masters with any other flag, such as insert
        /// or in-payment, keep it. The flag is reset for each master, so one item's subtransactions
        /// never affect another.
        /// </summary>
        private void setFolioItemsStatus()
        {
            bool isRoomChargeExist = false;
            foreach (FolioItem fItem in FolioItems)
            {
                isRoomChargeExist = false;
                    foreach (FolioItem fSubItem in fItem.subTransactions)
                {
                    if ((fSubItem.DirtyFlag == innConstants.DIRTY_FLAG_UPDATE) || (fSubItem.DirtyFlag == innConstants.DIRTY_FLAG_INSERT))
                    {
                        isRoomChargeExist = true;
                    }
                }

                if (isRoomChargeExist && fItem.DirtyFlag == innConstants.DIRTY_FLAG_NO_CHANGE)
                {
                    fItem.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                }
            }
        }

        /// <summary>
        /// Runs in two phases. Settlement first marks charges covered by selected payments as
        /// status 2. Saving then writes each item, swaps master IDs for the saved ones and fixes
        /// every link that still holds a temporary ID. Nothing happens unless folioID is set and
        /// the ID for this folio's entity type is not -1.
        /// </summary>
        private void SaveFolioItemDetails(int pFolioEntityType,
            FolioClasses resFolioClassesObj, SqlCommand innCenterCommand1, int userId, FolioClasses accFolioClassesObj)
        {
            Guid parentItemId = innConstants.DefaultGuid; ;


            if (folioID != -1 && ((FolioEntityType == innConstants.FOLIO_FROM_ACCOUNT && accountID != -1) || (FolioEntityType == innConstants.FOLIO_FROM_RESERVATION && reservationID != -1)))
            {
                //We synchronize folioitems when the paid out folio items are received and we are saving
                //This is a fix to handle synchronization after receiving a payment of an account item.  
                
                if (this !=null && (AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT || AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE))
                {
                    // Settlement applies only to account and template folios, and only to master
                    // payment items that have recorded payment selections.
                    foreach (FolioItem fitem in folioItems)
                    {
                        if (TempListFolioItemPayments !=null && (fitem.masterItem && (fitem.ledgeraccounttypeid == innConstants.LEDGER_TYPE_PAYMENT)))
                        {


                            List<FolioItemPayment> folioItemPayment = TempListFolioItemPayments.getFolioItemPayObject(fitem.itemID);

                            if (folioItemPayment != null)
                            {

                                // Only checked selections that are not advance deposits count
                                // toward settling charges.
                                List<FolioItemPayment> lstFolioItemSelectedPayment = folioItemPayment.FindAll(fitempay => fitempay.IsChecked == true && fitempay.IsAdvanceDeposit != true);

                                if (lstFolioItemSelectedPayment.Count() > 0)
                                {
                                    foreach (FolioItemPayment folioitempay in lstFolioItemSelectedPayment)
                                    {
                                        foreach (FolioItem foliochargeitem in folioItems)
                                        {
                                            // A payment with no parent payment link settles the
                                            // charges picked in its selections. A payment linked
                                            // to a parent item settles only that parent, and only
                                            // when the parent is a non-payment charge with a
                                            // negative aggregate and the payment is not a card
                                            // type.
                                            if (fitem.ParentPaymentItemID == innConstants.DefaultGuid)
                                            {
                                                if (foliochargeitem.itemID == folioitempay.ItemID)
                                                {
                                                    if (foliochargeitem.masterItem == true &&  foliochargeitem.isIgnore ==false)
                                                    {
                                                        if(foliochargeitem.transactionStatusID != 2)
                                                        {
                                                            foliochargeitem.transactionStatusID = 2;
                                                            foliochargeitem.dateAudited = DateTime.Now.ToString();
                                                            // Only unchanged items are switched to update. Items
                                                            // already flagged insert or update keep their flag,
                                                            // so a new item is still inserted rather than
                                                            // updated.
                                                            if (foliochargeitem.DirtyFlag != innConstants.DIRTY_FLAG_INSERT && foliochargeitem.DirtyFlag != innConstants.DIRTY_FLAG_UPDATE)
                                                            {
                                                                foliochargeitem.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (foliochargeitem.itemID == fitem.ParentPaymentItemID)
                                                {
                                                    //And its folioitemid is equal to folioitem paymentid

                                                    //Updating only for account charges
                                                    if ((foliochargeitem.masterItem == true && foliochargeitem.isIgnore == false) && (foliochargeitem.ledgeraccounttypeid != innConstants.LEDGER_TYPE_PAYMENT && foliochargeitem.amount_aggregate < 0) )
                                                    {
                                                        if (foliochargeitem.transactionStatusID != 2 && !fitem.IsCardType())
                                                        {
                                                            foliochargeitem.transactionStatusID = 2;
                                                            foliochargeitem.dateAudited = DateTime.Now.ToString();
                                                            if (foliochargeitem.DirtyFlag != innConstants.DIRTY_FLAG_INSERT && foliochargeitem.DirtyFlag != innConstants.DIRTY_FLAG_UPDATE)
                                                            {
                                                                foliochargeitem.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The payment itself becomes status 2 unless it is a card
                                    // type. dateAudited is stamped in every case once it had
                                    // selections.
                                    if (!fitem.IsCardType()) 
                                    {
                                        fitem.transactionStatusID = 2;
                                    }
                                    fitem.dateAudited = DateTime.Now.ToString();
                                }
                            }
                        }
                    }
                }

                // Items marked as used advances are not saved here. All others are saved, and then
                // master items take their saved ID.
                foreach (FolioItem fItem in folioItems)
                {
                    if (!fItem.isItemAdvanceUtilised)
                    {


                        // The Guid from before the save is kept so that items pointing to it
                        // through ParentPaymentItemID can still be found after itemID is replaced.
                        Guid fItemGuid = fItem.itemID;
                        SaveFolioItem(fItem, innCenterCommand1, userId, folioID);

                        if (fItem.masterItem == true && pFolioEntityType == innConstants.FOLIO_FROM_RESERVATION)
                        {
                            // getParentID must run after SaveFolioItem, because it looks the item
                            // up by the transactionID produced by that save.
                            parentItemId = getParentID(fItem.transactionID, innCenterCommand1);
                            // Links in other reservation folios are rewritten while fItem.itemID
                            // still holds the old Guid. updateParentItemID matches on that old
                            // value.
                            updateParentItemId(fItem, parentItemId, resFolioClassesObj, innCenterCommand1);

                            // && binds tighter than ||, so this is true either for payment items
                            // whose category is none of the fixed account or reservation names,
                            // or, when aged receivables is 2, for negative non-payment items on
                            // account or template folios.
                            if ((fItem.ledgeraccounttypeid == innConstants.LEDGER_TYPE_PAYMENT) && (!fItem.Category.Equals("Account (Unit Owner)")) && (!fItem.Category.Equals("Account (Corp/Member)")) && (!fItem.Category.Equals("Account (House Account)")) && (!fItem.Category.Equals("Account (Travel Agent)")) && (!fItem.Category.Equals("Account (Group)")) && (!fItem.Category.Equals("Reservation")) && (!fItem.Category.StartsWith("Account - ")) && (!fItem.Category.StartsWith("Reservation - ")) || (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2 && (AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT || AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE) && (fItem.ledgeraccounttypeid != innConstants.LEDGER_TYPE_PAYMENT && fItem.amount < 0)))
                            {
                                bool isParentPaymentUpdated = false;
                                // In aged receivables mode 2, negative non-payment items on
                                // account or template folios always relink. Otherwise the link is
                                // rewritten only when the reservation parent exists and the item's
                                // date is on or before the reservation start date.
                                if (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2)
                                {
                                    if (AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT || AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE)
                                    {
                                        if (fItem.ledgeraccounttypeid != innConstants.LEDGER_TYPE_PAYMENT && fItem.amount < 0)
                                        {
                                            this.updateParentPaymentItemID(fItem, this.folioItems, fItemGuid, parentItemId);
                                            isParentPaymentUpdated = true;
                                        }
                                    }
                                }
                                if (!isParentPaymentUpdated && fItem.Parent.ReservationParent != null && fItem.dateEffective <= fItem.Parent.ReservationParent.StartDate)
                                {
                                    this.updateParentPaymentItemID(fItem, this.folioItems, fItemGuid, parentItemId);
                                }
                            }

                            // If this item is the stored checkout transfer item, that stored ID
                            // follows it to the saved value.
                            if (resCheckOutTransferFItemID != innConstants.DefaultGuid)
                            {
                                if (resCheckOutTransferFItemID == fItem.itemID)
                                {
                                    resCheckOutTransferFItemID = parentItemId;
                                }
                            }

                            // The ID is replaced last because every lookup above still needs the
                            // temporary Guid.
                            fItem.itemID = parentItemId;
                        }
                        else if (fItem.masterItem == true && pFolioEntityType == innConstants.FOLIO_FROM_ACCOUNT) //transfer folio to account
                        {

                            // Account transfer path. Links in other account folios are rewritten
                            // only when an account folio collection is supplied.
                            parentItemId = getParentID(fItem.transactionID, innCenterCommand1);

                            if (accFolioClassesObj != null && accFolioClassesObj.HtFolioObjects.Count > 0)
                            {
                                updateParentItemId(fItem, parentItemId, accFolioClassesObj, innCenterCommand1);
                            }
                            // The parent account's AccountType is a string here, so it is compared
                            // with the constants' text form.
                            if (fItem.Parent.AccountParent.AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT.ToString() || fItem.Parent.AccountParent.AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE.ToString())
                            {
                                bool isParentPaymentUpdated = false;
                                if (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2)
                                {
                                    if (AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT || AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE)
                                    {
                                        if (fItem.ledgeraccounttypeid != innConstants.LEDGER_TYPE_PAYMENT && fItem.amount < 0)

                                        {
                                            this.updateParentPaymentItemID(fItem, this.folioItems, fItemGuid, parentItemId);
                                            isParentPaymentUpdated = true;
                                        }
                                    }
                                }
                                // Without the aged receivables rewrite, payments and non-payment
                                // items with a negative aggregate relink, unless their category is
                                // one of the fixed account or reservation names.
                                if (!isParentPaymentUpdated && (fItem.ledgeraccounttypeid == innConstants.LEDGER_TYPE_PAYMENT || (fItem.ledgeraccounttypeid != innConstants.LEDGER_TYPE_PAYMENT && fItem.amount_aggregate < 0)))
                                {
                                    if ((!fItem.Category.Equals("Account (Unit Owner)")) && (!fItem.Category.Equals("Account (Corp/Member)")) && (!fItem.Category.Equals("Account (House Account)")) && (!fItem.Category.Equals("Account (Travel Agent)")) &&
                                        (!fItem.Category.Equals("Account (Group)")) && (!fItem.Category.Equals("Reservation")) && (!fItem.Category.StartsWith("Account - ")) && (!fItem.Category.StartsWith("Reservation - ")))
                                    {
                                        this.updateParentPaymentItemID(fItem, this.folioItems, fItemGuid, parentItemId);
                                    }
                                }
                            }
                            fItem.itemID = parentItemId;
                        }

                        // Subtransactions are saved after their master and carry its final ID, so
                        // for masters they get the saved Guid.
                        foreach (FolioItem fitem in fItem.subTransactions)
                        {
                            fitem.itemID = fItem.itemID;
                            SaveFolioItem(fitem, innCenterCommand1, userId, folioID);
                        }
                                        
                        // A new payment on a folio tied to an account also posts a mirror line on
                        // that account through CreateReservationBillStatement.
                        if (fItem.ledgeraccounttypeid == innConstants.LEDGER_TYPE_PAYMENT && fItem.DirtyFlag == innConstants.DIRTY_FLAG_INSERT && associatedAccountID != innConstants.DefaultIDMinusOne)
                        {
                            CreateReservationBillStatement(fItem, innCenterCommand1, userId);
                        }
                    }
                    else if (innUserContainer != null && innUserContainer.RunningAgedReceivables == 2 && this != null)
                    {
                        // Used advances are not saved as items. In aged receivables mode 2 on
                        // account or template folios, non-card ones are recorded through
                        // InsertPaymentDetails with an empty Guid.
                        if (AccountType == innConstants.ACCOUNT_ATTRIB_ACCOUNT || AccountType == innConstants.ACCOUNT_ATTRIB_TEMPLATE)
                        {
                            if (!fItem.IsCardType() && !IsCardPayment && fItem.isItemAdvanceUtilised)
                            {
                                InsertPaymentDetails(Guid.Empty, fItem, userId, innCenterCommand1);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Saves one item and its subtransactions under iFolioID. It returns the saved ID for a
        /// master item, which also becomes its itemID, and DefaultGuid for any other item.
        /// </summary>
        public Guid savePaymentDetails(int folioTypeMode, FolioItem fItem, SqlCommand innCenterCommand1,
            int userId, int iFolioID)
        {
            Guid parentItemId = innConstants.DefaultGuid;

            SaveFolioItem(fItem, innCenterCommand1, userId, iFolioID);
            
            if (fItem.masterItem == true)
            {
                parentItemId = getParentID(fItem.transactionID, innCenterCommand1);
                fItem.itemID = parentItemId;
            }
            
            foreach (FolioItem fitem in fItem.subTransactions)
            {
                fitem.itemID = fItem.itemID;
                SaveFolioItem(fitem, innCenterCommand1, userId, iFolioID);
            }
            
            return parentItemId;
        }

        /// <summary>
        /// Only reference types 4 and reservation are handled. For type 4 the referenceId is
        /// resolved to an account and then to that account's folio ID. For the reservation type,
        /// referenceId already is the folio ID. The local folioID hides the field of the same name.
        /// </summary>
        public void updateParentItemId(FolioItem fItem, Guid ItemID, FolioClasses folioClassesObj, SqlCommand innCenterCommand1)
        {
            if (fItem.referenceTypeId == 4 || fItem.referenceTypeId == innConstants.FOLIO_REF_TYPE_RESERVATION)
            {
                folioQueries = new FolioQueries(ConnBraviRel);
                string accId = string.Empty;
                int folioID = -1;
                if (fItem.referenceTypeId == 4)
                {
                    accId = folioQueries.getFolioDetails(fItem.referenceId, innCenterCommand1);
                    folioID = folioQueries.getFolioIDForAccount(-1, Convert.ToInt32(accId), innCenterCommand1);
                }
                else
                {
                    folioID = fItem.referenceId;
                }

                // If the collection has no folio with that ID, no links are changed.
                FolioClass fTempClassObj = folioClassesObj.getFolioObject(folioID);

                if (fTempClassObj != null)
                {
                    updateParentItemID(fItem, ItemID, fTempClassObj);

                    if (fTempClassObj.SubFolios != null)
                    {
                        foreach (DictionaryEntry de in fTempClassObj.SubFolios.HtFolioObjects)
                        {
                            updateParentItemID(fItem, ItemID, fTempClassObj.SubFolios.getFolioObject((int)de.Key));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Finds the first item whose ParentPaymentItemID holds the pre-save Guid and points it,
        /// with all its subtransactions, to the saved ID. The scan stops after that one match, so
        /// any later items with the same link keep the old Guid. The folioItems parameter hides the
        /// field of the same name.
        /// </summary>
        public void updateParentPaymentItemID(FolioItem paymentItem, ArrayList folioItems, Guid itemIDBeforeSave, Guid itemID)
        {
            for (int fItemCount = 0; fItemCount < folioItems.Count; fItemCount++)
            {
                FolioItem tempFItem = (FolioItem)folioItems[fItemCount];
                if (tempFItem.ParentPaymentItemID == itemIDBeforeSave)
                {
                    tempFItem.ParentPaymentItemID = itemID;

                    foreach (FolioItem fitem in tempFItem.subTransactions)
                    {
                        fitem.ParentPaymentItemID = itemID;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Rewrites links inside fTempClassObj's items that belong to the folio named by
        /// fItem.referenceId. An item whose parentItemID is fItem's old ID gets the new ID. When
        /// fItem points to that item as its parent and has a gift certificate ID set, that item's
        /// subtransactions pointing to fItem are switched too. fItem.itemID must still be the old
        /// Guid when this runs.
        /// </summary>
        private void updateParentItemID(FolioItem fItem, Guid ItemID, FolioClass fTempClassObj)
        {
            ArrayList fItems = fTempClassObj.getFiloItemsList();

            for (int fItemCount = 0; fItemCount < fItems.Count; fItemCount++)
            {
                FolioItem tempFItem = (FolioItem)fItems[fItemCount];

                if (tempFItem.Parent.FolioID == fItem.referenceId)
                {
                    if (tempFItem.parentItemID == fItem.itemID)
                    {
                        tempFItem.parentItemID = ItemID;
                    }
                    if (fItem.parentItemID == tempFItem.itemID && fItem.GCID != innConstants.DefaultIDMinusOne)
                    {
                        //parentitem Id and amount coming form this table
                        foreach (FolioItem subItem in tempFItem.subTransactions)
                        {
                            if (subItem.parentItemID == fItem.itemID)
                            {
                                subItem.parentItemID = ItemID;
                            }
                        }

                    }
                }
            }
        }

        
    }
}
