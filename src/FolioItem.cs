#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;

#endregion NameSpaces

namespace braviRel
{
    public class FolioItem : IEditable
    {
        public FolioItem(bool master, FolioClass parent)
        {
            this.masterItem = master;
            this.Parent = parent;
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
        public SummaryBase TheAmountSummary { get; }
        public PaymentInfo PaymentInformation { get; set; }
        public void Aggregate()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public double GetAmount(bool includeTaxes, bool aggregate, int folioEntityType, bool isQuote)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public bool IsCardType()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public bool IsItemPosted()
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        public void setIsModifiedToFalseFItem()
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void changeRoomIdOnFitem(int roomID, DateTime dateEffective, string roomNumber)
        {
            throw new NotImplementedException("Folios: room charges generated from a stay's rates, long stays, room moves, cancellation and credit amounts");
        }
        public void voidFolioItem(string voidNote)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void voidPaymentItem(Reservation reservation, Account account, string voidNote, SqlConnection conn, string userName, bool flag)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public FolioItem CreateNewSubTransaction(ArrayList values, string transactionID, string itemID, int folioEntityType, bool isTaxable, bool isQuote, SqlConnection conn)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void CreateSubTransactionForPOS(string description, string amount, int folioEntityType, bool isTaxable, string ledgerAccountName, string ledgerAccountID, SqlConnection conn, DateTime dateEffective)
        {
            throw new NotImplementedException("Folios: payments, transfers, voids, card authorisations and charge routing");
        }
        public void AddTaxSubTransaction(double amount, DateTime dateEffective, bool flag, string s1, string s2, int folioEntityType, bool isTaxable, bool isQuote, SqlConnection conn)
        {
            throw new NotImplementedException("Folios: load, show, look up, add charges, summarise and save");
        }
    }
}
