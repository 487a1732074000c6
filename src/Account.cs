/*
 * Builds an in-memory account from the database on the caller's connection. The first row of
 * get_account_details' first table fills the profile, and its second table fills the mailing and
 * billing contacts. Then the notes load, and the master folio is built from the account's stored
 * folios, or as a new folio when none is marked master. Both constructors run these steps in this
 * order, and each later step reads fields that an earlier one set. The result holds one master
 * folio, reached through AccMasterFolio and CurrentFolio, plus two empty folio collections.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Microsoft.ApplicationBlocks.Data;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// A guest, company, travel-agent, house or group profile with its mailing and billing details,
    /// notes and master folio.
    /// </summary>
    public class Account : taldeNiaBase
    {
        /// <summary>
        /// Loads the account, its notes and its master folio.
        /// </summary>
        public Account(int entityID, int accountID, string mode, SqlConnection conn)
        {
            // The connection is set first because every query in loadAccountDetails and
            // createDefaultFolio runs on it.
            this.ConnBraviRel = conn;
            this.EntityID = entityID;
            // AccountID must be set before loadAccountDetails, which sends it as its only
            // parameter, and before createDefaultFolio, which reads the folios by it.
            this.AccountID = accountID;
            // FolioTypeMode is passed to the master folio's constructor, so it has to be set
            // before createDefaultFolio runs.
            this.FolioTypeMode = innConstants.FOLIO_MODE_ACCOUNTS;
            loadAccountDetails();
            // Notes are looked up by the account id together with the Account entity value, 2.
            this.CurrentNotes = new NotesClass(accountID, (int)Enums.Entity.Account, conn);
            // This must run after loadAccountDetails. Setting the folio's Parent is documented to
            // run setParentProperty, which copies AccClientID into a folio whose client is still
            // -1.
            createDefaultFolio();
        }
        /// <summary>
        /// The same for an account the caller knows the type of (the interfaces' house accounts).
        /// </summary>
        public Account(int entityID, int accountID, string mode, SqlConnection conn, string accountType)
            : this(entityID, accountID, mode, conn)
        {
        }

        /// <summary>
        /// Copies the profile from the single account row and the contacts from the contact rows;
        /// fields with no row to read keep their null default.
        /// </summary>
        private void loadAccountDetails()
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@accountID", SqlDbType.Int);
            arParms[0].Value = this.AccountID;
            DataSet dsAccount = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_account_details", arParms);
            // Only row 0 is read; an id with no account row makes Rows[0] throw
            // IndexOutOfRangeException.
            DataRow row = dsAccount.Tables[0].Rows[0];
            // Convert.ToInt32 and Convert.ToBoolean throw on DBNull, so clientID,
            // accountPaymentTypeID and the four bit columns must hold values. billingTypeID and
            // marketSegmentValue are checked and fall back to 0.
            this.AccClientID = Convert.ToInt32(row["clientID"]);
            // ToString turns DBNull into an empty string, so text fields read this way are never
            // null once their row exists.
            this.AccountType = row["accountType"].ToString();
            this.AccountName = row["accountName"].ToString();
            this.AccountFirstName = row["accountFirstName"].ToString();
            this.AccountLastName = row["accountLastName"].ToString();
            this.Salutation = row["salutation"].ToString();
            this.AccountPaymentTypeID = Convert.ToInt32(row["accountPaymentTypeID"]);
            // A null billingTypeID becomes 0, so 0 here covers both a stored 0 and a null column.
            this.BillingTypeID = Convert.IsDBNull(row["billingTypeID"]) ? 0 : Convert.ToInt32(row["billingTypeID"]);
            this.BillTypeName = row["billingTypeName"].ToString();
            this.BillingAccountNumber = row["billingAccountNumber"].ToString();
            this.BillingCreditCardExpDate = row["dateExpiration"].ToString();
            this.CCLast4digits = row["cclast4digits"].ToString();
            this.BillingNotes = row["billingNotes"].ToString();
            this.IsTaxExempt = Convert.ToBoolean(row["taxExempt"]);
            this.TaxExemptID = row["taxExemptID"].ToString();
            this.SpecialInstructions = row["specialInstructions"].ToString();
            this.IsUseMailInfoChecked = Convert.ToBoolean(row["useMailingInfo"]);
            this.IsCopyMailingToReservation = Convert.ToBoolean(row["copyMailingToReservation"]);
            this.IsCopyBillingToReservation = Convert.ToBoolean(row["copyBillingToReservation"]);
            this.MarketSegmentValue = Convert.IsDBNull(row["marketSegmentValue"]) ? 0 : Convert.ToInt32(row["marketSegmentValue"]);
            this.MarketSegmentName = row["marketSegmentName"].ToString();
            // Left null when there is none, which the reservation reads as 0.
            this.ReferralValue = Convert.IsDBNull(row["referralsValue"]) ? null : row["referralsValue"].ToString();
            this.ReferralName = row["referralName"].ToString();

            // Row 0 of the contacts is the mailing contact, row 1 the billing contact.
            DataTable dtContacts = dsAccount.Tables[1];
            // With no contact rows, every mailing and billing field stays null, unlike the empty
            // strings that a present but blank row gives.
            if (dtContacts.Rows.Count > 0)
            {
                DataRow mailing = dtContacts.Rows[0];
                this.MailingSalutation = mailing["salutation"].ToString();
                this.ContactFirstName = mailing["contactFirstName"].ToString();
                this.ContactLastName = mailing["contactLastName"].ToString();
                this.Mailing_phoneCountryCode = mailing["phoneCountryCode"].ToString();
                this.Mailing_phoneNumber = mailing["phoneNumber"].ToString();
                this.Mailing_phoneExtention = mailing["phoneExtension"].ToString();
                this.Mailing_altPhonecountryCode = mailing["altPhoneCountryCode"].ToString();
                this.Mailing_altPhoneNumber = mailing["altPhoneNumber"].ToString();
                this.Mailing_altPhoneExtention = mailing["altPhoneExtension"].ToString();
                this.Mailing_faxCountryCode = mailing["faxCountryCode"].ToString();
                this.Mailing_faxNumber = mailing["faxNumber"].ToString();
                this.Mailing_faxExtention = mailing["faxExtension"].ToString();
                this.MailingEmail = mailing["email"].ToString();
                this.MailingAddress1 = mailing["address1"].ToString();
                this.MailingAddress2 = mailing["address2"].ToString();
                this.MailingAddress3 = mailing["address3"].ToString();
                this.MailingCity = mailing["city"].ToString();
                // A null country becomes the text "1" and a null territory becomes
                // innConstants.SELECT, so both fields hold a value whenever the mailing row
                // exists.
                this.MailingCountryID = Convert.IsDBNull(mailing["countryID"]) ? 1.ToString() : mailing["countryID"].ToString();
                this.MailingTerritoryId = Convert.IsDBNull(mailing["territoryID"]) ? innConstants.SELECT : mailing["territoryID"].ToString();
                this.MailingPostalCode = mailing["postalCode"].ToString();
            }
            // The billing contact needs a second row; with only one row, the billing fields stay
            // null while the mailing ones are filled.
            if (dtContacts.Rows.Count > 1)
            {
                DataRow billing = dtContacts.Rows[1];
                this.BillingSalutation = billing["salutation"].ToString();
                this.Billing_ContactFirstName = billing["contactFirstName"].ToString();
                this.Billing_ContactLastName = billing["contactLastName"].ToString();
                this.Billing_phoneCountryCode = billing["phoneCountryCode"].ToString();
                this.Billing_phoneNumber = billing["phoneNumber"].ToString();
                this.Billing_phoneExtention = billing["phoneExtension"].ToString();
                this.Billing_altPhonecountryCode = billing["altPhoneCountryCode"].ToString();
                this.Billing_altPhoneNumber = billing["altPhoneNumber"].ToString();
                this.Billing_altPhoneExtention = billing["altPhoneExtension"].ToString();
                this.Billing_faxCountryCode = billing["faxCountryCode"].ToString();
                this.Billing_faxNumber = billing["faxNumber"].ToString();
                this.Billing_faxExtention = billing["faxExtension"].ToString();
                this.BillingEmail = billing["email"].ToString();
                this.BillingAddress1 = billing["address1"].ToString();
                this.BillingAddress2 = billing["address2"].ToString();
                this.BillingAddress3 = billing["address3"].ToString();
                this.BillingCity = billing["city"].ToString();
                // These are the same null defaults as for the mailing country and territory.
                this.BillingCountryID = Convert.IsDBNull(billing["countryID"]) ? 1.ToString() : billing["countryID"].ToString();
                this.BillingTerritoryId = Convert.IsDBNull(billing["territoryID"]) ? innConstants.SELECT : billing["territoryID"].ToString();
                this.BillingPostalCode = billing["postalCode"].ToString();
            }
        }

        /// <summary>
        /// Builds the account's master folio from its stored master folio row (or a new one when
        /// it has none), as Reservation.createDefaultFolio does for a reservation.
        /// </summary>
        private void createDefaultFolio()
        {
            // The defaults describe an unsaved folio: status 3 (the value FolioClass treats as not
            // yet stored), the default reservation folio name and description, and property -1.
            int nFolioStatus = 3;
            string sFolioName = innConstants.defaultReservationFolioName;
            string sFolioDesc = innConstants.defaultReservationFolioDescription;
            int nPropertyID = innConstants.DefaultIDMinusOne;
            DataRow masterRow = null;
            // Passing reservation id -1 with the account id asks for the account's folios, the
            // same argument order createSubFolios uses for an account. A null or empty result
            // keeps the defaults.
            DataSet ds = new FolioQueries(this.ConnBraviRel).getFolios(innConstants.DefaultIDMinusOne, this.AccountID);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only rows whose isDefault equals MasterFolio qualify; if several do, the first
                // one returned is used.
                DataRow[] rows = ds.Tables[0].Select("isDefault=" + innConstants.MasterFolio.ToString());
                if (rows.Length > 0)
                {
                    masterRow = rows[0];
                    // Status 0 marks a stored folio with nothing to save, the same value
                    // resetFolioStatus gives a loaded folio.
                    nFolioStatus = 0;
                    sFolioName = masterRow["folioName"].ToString();
                    sFolioDesc = masterRow["folioDescription"].ToString();
                    // A null propertyID stays at -1, the same marker the default uses.
                    nPropertyID = Convert.IsDBNull(masterRow["propertyID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(masterRow["propertyID"]);
                }
            }
            // The folio is built before Parent is set, so a folio with client -1 can take the
            // account's client when Parent is assigned.
            this.AccMasterFolio = new FolioClass(this.AccountID, this.FolioTypeMode, nFolioStatus, this.ConnBraviRel, sFolioName, sFolioDesc,
                (int)Enums.Entity.Account, nPropertyID, innConstants.DefaultIDMinusOne);
            this.AccMasterFolio.Parent = this;
            // Credit limit, routing option and payment details are read only for a stored master;
            // a new folio keeps its constructor defaults.
            if (masterRow != null)
            {
                this.AccMasterFolio.CreditLimit = Convert.ToDouble(Utils.getValueForDataColumn(masterRow["creditlimit"]));
                this.AccMasterFolio.ChargeRoutingOption = Convert.ToString(Utils.getValueForDataColumn(masterRow["chargeRoutingOption"]));
                // ds.Tables[1] is the payment table that getPaymentAndBillingInfo filters by
                // folioid, so getFolios must return it whenever a master row was found. That
                // method also walks any sub-folios the folio holds.
                this.AccMasterFolio.getPaymentAndBillingInfo(this.AccMasterFolio.FolioID, ds.Tables[1]);
            }
            // CurrentFolio starts as the same object as the master, so changes made through either
            // are seen by both.
            this.CurrentFolio = this.AccMasterFolio;
            // The account and reservation folio collections start empty, each with its own
            // Hashtable, so callers can add folios without creating the table first.
            this.AccFolios = new FolioClasses();
            this.AccFolios.HtFolioObjects = new Hashtable();
            this.ResFolios = new FolioClasses();
            this.ResFolios.HtFolioObjects = new Hashtable();
        }
        public int AccountID { get; set; }
        /// <summary>
        /// AccClientID is copied into the account's folios that have no client of their own.
        /// </summary>
        public int AccClientID { get; set; }
        public int AccountPaymentTypeID { get; set; }
        public int BillingTypeID { get; set; }
        public int MarketSegmentValue { get; set; }
        public int FolioTypeMode { get; set; }
        public bool IsTaxExempt { get; set; }
        public bool IsUseMailInfoChecked { get; set; }
        public bool IsCopyBillingToReservation { get; set; }
        public bool IsCopyMailingToReservation { get; set; }
        /// <summary>
        /// The account's master folio; AccMasterFolio is the same folio.
        /// </summary>
        public FolioClass accMasterFolio;
        /// <summary>
        /// Reads and writes the public accMasterFolio field directly, so assigning either one
        /// replaces the folio seen through both.
        /// </summary>
        public FolioClass AccMasterFolio
        {
            get { return accMasterFolio; }
            set { accMasterFolio = value; }
        }
        public FolioClass CurrentFolio { get; set; }
        /// <summary>
        /// ResFolios and AccFolios start empty; createDefaultFolio loads no stored folios into
        /// them.
        /// </summary>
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
        /// <summary>
        /// Country and territory ids are kept as text, with the null defaults set in
        /// loadAccountDetails.
        /// </summary>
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
