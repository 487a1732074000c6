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
    public class Account : taldeNiaBase
    {
        public Account(int entityID, int accountID, string mode, SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        public Account(int entityID, int accountID, string mode, SqlConnection conn, string accountType)
        {
            this.ConnBraviRel = conn;
        }
        public int AccountID { get; set; }
        public int AccClientID { get; set; }
        public int AccountPaymentTypeID { get; set; }
        public int BillingTypeID { get; set; }
        public int MarketSegmentValue { get; set; }
        public int FolioTypeMode { get; set; }
        public bool IsTaxExempt { get; set; }
        public bool IsUseMailInfoChecked { get; set; }
        public bool IsCopyBillingToReservation { get; set; }
        public bool IsCopyMailingToReservation { get; set; }
        public FolioClass accMasterFolio;
        public FolioClass AccMasterFolio { get; set; }
        public FolioClass CurrentFolio { get; set; }
        public FolioClasses ResFolios { get; set; }
        public FolioClasses AccFolios { get; set; }
        public NotesClass CurrentNotes { get; set; }
        public string AccountFirstName { get; set; }
        public string AccountLastName { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
        public string BillingAccountNumber { get; set; }
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingAddress3 { get; set; }
        public string BillingCity { get; set; }
        public string BillingCountryID { get; set; }
        public string BillingCreditCardExpDate { get; set; }
        public string BillingEmail { get; set; }
        public string BillingNotes { get; set; }
        public string BillingPostalCode { get; set; }
        public string BillingSalutation { get; set; }
        public string BillingTerritoryId { get; set; }
        public string Billing_ContactFirstName { get; set; }
        public string Billing_ContactLastName { get; set; }
        public string Billing_altPhoneExtention { get; set; }
        public string Billing_altPhoneNumber { get; set; }
        public string Billing_altPhonecountryCode { get; set; }
        public string Billing_faxCountryCode { get; set; }
        public string Billing_faxExtention { get; set; }
        public string Billing_faxNumber { get; set; }
        public string Billing_phoneCountryCode { get; set; }
        public string Billing_phoneExtention { get; set; }
        public string Billing_phoneNumber { get; set; }
        public string BillTypeName { get; set; }
        public string CCLast4digits { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactLastName { get; set; }
        public string MailingAddress1 { get; set; }
        public string MailingAddress2 { get; set; }
        public string MailingAddress3 { get; set; }
        public string MailingCity { get; set; }
        public string MailingCountryID { get; set; }
        public string MailingEmail { get; set; }
        public string MailingPostalCode { get; set; }
        public string MailingSalutation { get; set; }
        public string MailingTerritoryId { get; set; }
        public string Mailing_altPhoneExtention { get; set; }
        public string Mailing_altPhoneNumber { get; set; }
        public string Mailing_altPhonecountryCode { get; set; }
        public string Mailing_faxCountryCode { get; set; }
        public string Mailing_faxExtention { get; set; }
        public string Mailing_faxNumber { get; set; }
        public string Mailing_phoneCountryCode { get; set; }
        public string Mailing_phoneExtention { get; set; }
        public string Mailing_phoneNumber { get; set; }
        public string MarketSegmentName { get; set; }
        public string ReferralName { get; set; }
        public string ReferralValue { get; set; }
        public string Salutation { get; set; }
        public string SpecialInstructions { get; set; }
        public string TaxExemptID { get; set; }
    }
}
