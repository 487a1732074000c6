#region NameSpaces

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// One line of a folio: a charge, payment or transfer (a master item) or one of its
    /// sub-transactions (taxes and the like), with the amounts summed over them.
    /// </summary>
    public class FolioItem : IEditable
    {
        /// <summary>
        /// Ledger account type of a tax; tax sub-transactions are summed apart from the rest.
        /// </summary>
        private const int LEDGER_TYPE_TAX = 4;

        /// <summary>
        /// Ids that are not known yet hold -1, as the folio's loader gives them for NULL columns.
        /// </summary>
        public FolioItem(bool master, FolioClass parent)
        {
            this.masterItem = master;
            this.Parent = parent;
            this.subTransactions = new ArrayList();
            this.bSummary = new ItemBalance();
            this.transactionID = innConstants.DefaultIDMinusOne;
            this.transactionStatusID = innConstants.DefaultIDMinusOne;
            this.ledgeraccountID = innConstants.DefaultIDMinusOne;
            this.ledgeraccounttypeid = innConstants.DefaultIDMinusOne;
            this.CategoryID = innConstants.DefaultIDMinusOne;
            this.roomID = innConstants.DefaultIDMinusOne;
            this.propertyID = innConstants.DefaultIDMinusOne;
            this.reservationID = innConstants.DefaultIDMinusOne;
            this.referenceId = innConstants.DefaultIDMinusOne;
            this.referenceTypeId = innConstants.DefaultIDMinusOne;
            this.GiftCertificateNo = innConstants.DefaultIDMinusOne;
            this.IssuedBy = innConstants.DefaultIDMinusOne;
            this.UserAudited = innConstants.DefaultIDMinusOne;
            this.GCID = innConstants.DefaultIDMinusOne;
        }
        public FolioClass Parent { get; set; }
        public Guid itemID;
        public Guid parentItemID;
        public Guid ParentPaymentItemID { get; set; }
        public Guid TemplateItemID { get; set; }
        public int transactionID;
        public int transactionStatusID;
        public int oldtransactionStatusID;
        public FolioItemStatus FolioItemStatusObj { get; set; }
        public DateTime dateEffective;
        public string dateAudited;
        public string dateStatement;
        public string dateCommission;
        public DateTime DateInsert { get; set; }
        public DateTime DueDate { get; set; }
        public int UserAudited { get; set; }
        public DateTime UserUpdateDate { get; set; }
        public string UserUpdateName { get; set; }
        public int ledgeraccountID;
        public string ledgerAccountName;
        public int ledgeraccounttypeid;
        public string Category;
        public int CategoryID;
        public string displayCaption;
        public string itemDetail;
        public string note;
        public int roomID;
        public string roomNumber;
        public int propertyID;
        public string propertyName;
        public int reservationID;
        public int AccountID { get; set; }
        public int referenceId;
        public int referenceTypeId;
        public double amount;
        public double amount_aggregate;
        public double amount_taxes_aggregate;
        public double taxItemValue;
        public double ItemTotalAmount { get; set; }
        public double ItemPaidAmount { get; set; }
        public double ItemBalAmount { get; set; }
        public int ItemQuantity { get; set; }
        public string ItemStatus { get; set; }
        public bool masterItem;
        public bool isTaxable;
        public bool isIgnore;
        public bool isPercent;
        public bool isVAT;
        public bool isIncludedInGrid;
        public bool isItemAddedNow;
        public bool isItemModified;
        public bool isItemAdvanceUtilised;
        public bool DoNotRoute { get; set; }
        public bool IsReservationItemRoute { get; set; }
        public bool IsFolioItemPosted { get; set; }
        public int GiftCertificateNo { get; set; }
        public int GCID { get; set; }
        public int IssuedBy { get; set; }
        public string IssuedTo { get; set; }
        public int DerivedRateID { get; set; }
        public ArrayList subTransactions;
        public SummaryBase bSummary;

        /// <summary>
        /// The item's own summary: its amount with its sub-transactions.
        /// </summary>
        public SummaryBase TheAmountSummary
        {
            get
            {
                ArrayList thisItem = new ArrayList();
                thisItem.Add(this);
                this.bSummary.Summarize(thisItem, true);
                return this.bSummary;
            }
        }
        public PaymentInfo PaymentInformation { get; set; }

        /// <summary>
        /// Sums the item with its sub-transactions into amount_aggregate, and the taxes among them
        /// into amount_taxes_aggregate. Void sub-transactions (status 3 or 9) are left out.
        /// </summary>
        public void Aggregate()
        {
            this.amount_aggregate = this.amount;
            this.amount_taxes_aggregate = 0;
            foreach (FolioItem subItem in this.subTransactions)
            {
                if (subItem.transactionStatusID == 3 || subItem.transactionStatusID == 9)
                {
                    continue;
                }
                this.amount_aggregate = Utils.getRoundValue(this.amount_aggregate + subItem.amount);
                if (subItem.ledgeraccounttypeid == LEDGER_TYPE_TAX)
                {
                    this.amount_taxes_aggregate = Utils.getRoundValue(this.amount_taxes_aggregate + subItem.amount);
                }
            }
        }

        /// <summary>
        /// The amount to show or count: aggregated over the sub-transactions, with or without
        /// their taxes, or the item's own amount.
        /// </summary>
        public double GetAmount(bool includeTaxes, bool aggregate, int folioEntityType, bool isQuote)
        {
            if (aggregate)
            {
                this.Aggregate();
                if (includeTaxes)
                {
                    return this.amount_aggregate;
                }
                return Utils.getRoundValue(this.amount_aggregate - this.amount_taxes_aggregate);
            }
            return this.amount;
        }

        /// <summary>
        /// A card payment: the item refers to a card payment (reference type 5), whose card data
        /// the folio attaches.
        /// </summary>
        public bool IsCardType()
        {
            return this.referenceTypeId == 5;
        }

        /// <summary>
        /// Posted: audited (closed by the night audit) or marked posted.
        /// </summary>
        public bool IsItemPosted()
        {
            return this.IsFolioItemPosted || !string.IsNullOrEmpty(this.dateAudited);
        }
        /// <summary>
        /// A copy of the item with copies of its sub-transactions and a summary of its own, so the
        /// copy can be changed (as a stay's extended night is) without changing the item.
        /// </summary>
        public object Clone()
        {
            FolioItem copy = (FolioItem)this.MemberwiseClone();
            copy.bSummary = new ItemBalance();
            copy.subTransactions = new ArrayList();
            foreach (FolioItem subItem in this.subTransactions)
            {
                copy.subTransactions.Add(subItem.Clone());
            }
            return copy;
        }
        /// <summary>
        /// Aggregates the item and clears isItemModified, so a later room change may move it again.
        /// </summary>
        public void setIsModifiedToFalseFItem()
        {
            this.Aggregate();
            this.isItemModified = false;
        }

        /// <summary>
        /// Moves the item and its sub-transactions to the room and date given. A stored item is
        /// marked changed, so the next save writes the move.
        /// </summary>
        public void changeRoomIdOnFitem(int roomID, DateTime dateEffective, string roomNumber)
        {
            this.roomID = roomID;
            this.roomNumber = roomNumber;
            this.dateEffective = dateEffective;
            if (this.DirtyFlag == innConstants.DIRTY_FLAG_NO_CHANGE)
            {
                this.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
            }
            foreach (FolioItem subItem in this.subTransactions)
            {
                subItem.changeRoomIdOnFitem(roomID, dateEffective, roomNumber);
            }
        }
        /// <summary>
        /// Voids the item and its sub-transactions (status 3) with the note given; the next save
        /// writes it. An item not saved yet keeps its insert flag.
        /// </summary>
        public void voidFolioItem(string voidNote)
        {
            this.transactionStatusID = (int)Enums.TransactionStatus.Voided;
            this.note = voidNote;
            if (this.DirtyFlag == innConstants.DIRTY_FLAG_NO_CHANGE)
            {
                this.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
            }
            foreach (FolioItem subItem in this.subTransactions)
            {
                subItem.transactionStatusID = (int)Enums.TransactionStatus.Voided;
                if (subItem.DirtyFlag == innConstants.DIRTY_FLAG_NO_CHANGE)
                {
                    subItem.DirtyFlag = innConstants.DIRTY_FLAG_UPDATE;
                }
            }
        }

        /// <summary>
        /// Voids a payment (or other) item as voidFolioItem does, in the user's name. With
        /// isVoidLinkedItems, the items that the reservation's account folios or the account's
        /// folios hold for it (naming it as their parent, as the other side of a transfer does)
        /// are voided too; either of reservation and account may be null.
        /// </summary>
        public void voidPaymentItem(Reservation reservation, Account account, string voidNote, SqlConnection conn, string userName, bool isVoidLinkedItems)
        {
            this.voidFolioItem(voidNote);
            this.UserUpdateName = userName;
            this.UserUpdateDate = DateTime.Now;
            if (isVoidLinkedItems)
            {
                this.voidLinkedItems(reservation == null ? null : reservation.AccntFolios, voidNote, userName);
                this.voidLinkedItems(account == null ? null : account.AccFolios, voidNote, userName);
            }
        }

        private void voidLinkedItems(FolioClasses folios, string voidNote, string userName)
        {
            if (folios == null || folios.HtFolioObjects == null)
            {
                return;
            }
            foreach (DictionaryEntry de in folios.HtFolioObjects)
            {
                foreach (FolioItem linkedItem in ((FolioClass)de.Value).FolioItems)
                {
                    if (linkedItem != this && linkedItem.parentItemID == this.itemID && linkedItem.transactionStatusID != (int)Enums.TransactionStatus.Voided)
                    {
                        linkedItem.voidFolioItem(voidNote);
                        linkedItem.UserUpdateName = userName;
                        linkedItem.UserUpdateDate = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new sub-transaction to this (master) item from positional values: [0] date,
        /// [1] ledger account id, [2] ledger account name, [3] amount, [4] caption, [5] note,
        /// [6] posted ("True"/"False"), [7] tax percent, [8] tax exempt, [9] receipt number and
        /// [10] bill printed (not kept). The ledger account's type is read from the folio
        /// categories; the sub-transaction is saved (insert) with its master.
        /// </summary>
        public FolioItem CreateNewSubTransaction(ArrayList values, string transactionID, string itemID, int folioEntityType, bool isTaxable, bool isQuote, SqlConnection conn)
        {
            FolioItem subItem = this.newSubTransaction(new Guid(itemID));
            subItem.dateEffective = Convert.ToDateTime(values[0].ToString());
            subItem.ledgeraccountID = Convert.ToInt32(values[1].ToString());
            subItem.ledgerAccountName = values[2].ToString();
            subItem.Category = subItem.ledgerAccountName;
            subItem.CategoryID = subItem.ledgeraccountID;
            subItem.amount = Utils.getRoundValue(Convert.ToDouble(values[3].ToString()));
            subItem.displayCaption = values[4].ToString();
            subItem.note = values[5].ToString();
            subItem.IsFolioItemPosted = Convert.ToBoolean(values[6].ToString());
            subItem.taxItemValue = Convert.ToDouble(values[7].ToString());
            subItem.isTaxable = isTaxable && !Convert.ToBoolean(values[8].ToString());
            subItem.isIgnore = isQuote;

            DataRow[] ledgerRows = new FolioQueries(conn).GetFolioCategories(this.Parent.ClientID, this.propertyID, subItem.ledgeraccountID,
                subItem.ledgerAccountName, -1).Tables[0].Select();
            subItem.ledgeraccounttypeid = ledgerRows.Length > 0 ? Convert.ToInt32(ledgerRows[0]["ledgerAccountTypeID"]) : this.ledgeraccounttypeid;
            this.subTransactions.Add(subItem);
            return subItem;
        }

        /// <summary>
        /// Adds a part of a POS check (tip, service charge, tax, discount or a sales category) as
        /// a sub-transaction of this item, on the item's ledger account; "Tax" is counted as a
        /// tax.
        /// </summary>
        public void CreateSubTransactionForPOS(string description, string amount, int folioEntityType, bool isTaxable, string ledgerAccountName, string ledgerAccountID, SqlConnection conn, DateTime dateEffective)
        {
            FolioItem subItem = this.newSubTransaction(this.itemID);
            subItem.dateEffective = dateEffective;
            subItem.ledgeraccountID = Convert.ToInt32(ledgerAccountID);
            subItem.ledgerAccountName = ledgerAccountName;
            subItem.Category = ledgerAccountName;
            subItem.CategoryID = subItem.ledgeraccountID;
            subItem.ledgeraccounttypeid = description == "Tax" ? LEDGER_TYPE_TAX : this.ledgeraccounttypeid;
            subItem.displayCaption = description;
            subItem.itemDetail = description;
            subItem.amount = Utils.getRoundValue(Convert.ToDouble(amount));
            subItem.isTaxable = isTaxable;
            this.subTransactions.Add(subItem);
        }

        /// <summary>
        /// A new sub-transaction of this item, not saved yet: the master's status, room, property
        /// and reservation.
        /// </summary>
        private FolioItem newSubTransaction(Guid masterItemID)
        {
            FolioItem subItem = new FolioItem(false, this.Parent);
            subItem.itemID = masterItemID;
            subItem.transactionStatusID = this.transactionStatusID;
            subItem.roomID = this.roomID;
            subItem.roomNumber = this.roomNumber;
            subItem.propertyID = this.propertyID;
            subItem.propertyName = this.propertyName;
            subItem.reservationID = this.reservationID;
            subItem.isIncludedInGrid = this.isIncludedInGrid;
            subItem.DateInsert = DateTime.Now;
            subItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
            return subItem;
        }

        /// <summary>
        /// Adds one tax sub-transaction for each tax the property charges on the item's ledger
        /// account: a percentage of the amount, or a flat amount. A tax-exempt item gets none.
        /// </summary>
        public void AddTaxSubTransaction(double amount, DateTime dateEffective, bool flag, string s1, string s2, int folioEntityType, bool isTaxable, bool isQuote, SqlConnection conn)
        {
            this.isTaxable = isTaxable;
            if (!isTaxable)
            {
                return;
            }
            int taxPropertyID = this.propertyID != innConstants.DefaultIDMinusOne ? this.propertyID : this.Parent.PropertyID;
            TaxCalculation taxCalculation = new TaxCalculation(conn);
            DataTable taxes = taxCalculation.GetTaxDetails(this.Parent.ClientID, taxPropertyID, this.ledgeraccountID, string.Empty, -1).Tables[0];
            foreach (DataRow tax in taxes.Rows)
            {
                bool isPercentTax = Convert.ToBoolean(tax["isPercent"]);
                double taxValue = Convert.ToDouble(tax["taxValue"]);

                FolioItem taxItem = new FolioItem(false, this.Parent);
                taxItem.itemID = this.itemID;
                taxItem.transactionStatusID = this.transactionStatusID;
                taxItem.dateEffective = dateEffective;
                taxItem.ledgerAccountName = tax["ledgerAccountName"].ToString();
                taxItem.ledgeraccountID = Convert.ToInt32(tax["ledgerAccountID"]);
                taxItem.ledgeraccounttypeid = Convert.ToInt32(tax["ledgerAccountTypeID"]);
                taxItem.Category = taxItem.ledgerAccountName;
                taxItem.CategoryID = taxItem.ledgeraccountID;
                taxItem.displayCaption = tax["ledgerAccountDescription"].ToString() != string.Empty ? tax["ledgerAccountDescription"].ToString() : taxItem.ledgerAccountName;
                taxItem.roomID = this.roomID;
                taxItem.roomNumber = this.roomNumber;
                taxItem.propertyID = this.propertyID;
                taxItem.propertyName = this.propertyName;
                taxItem.reservationID = this.reservationID;
                taxItem.isPercent = isPercentTax;
                taxItem.taxItemValue = taxValue;
                taxItem.isTaxable = true;
                taxItem.amount = isPercentTax ? Utils.getRoundValue(amount * taxValue / 100) : Utils.getRoundValue(taxValue);
                taxItem.isIgnore = isQuote;
                taxItem.isIncludedInGrid = this.isIncludedInGrid;
                taxItem.DateInsert = this.DateInsert;
                taxItem.DirtyFlag = innConstants.DIRTY_FLAG_INSERT;
                this.subTransactions.Add(taxItem);
            }
        }
    }
}
