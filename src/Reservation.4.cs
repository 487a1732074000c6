/*
 * Persists group room assignments and reservation status through stored procedures, copies an
 * account profile's contact, billing, notes and charge-routing data onto the reservation, saves
 * folios, and works out per-night rates and room availability. The three stored-procedure methods
 * each build a SqlParameter array, bind it to the shared resCommandObj through
 * setParametersToSqlCommand and then execute, so each one resets CommandText and CommandType
 * before binding. copyAccountToReservation drives the mailing, billing and general-info copies in
 * a set order. assignRatesDetailsToRoomAssigmments asks RateEngine for each rate plan's best rate,
 * flattens it to one entry per night with getDailyRates, folds the plans together with
 * Utils.getBestRates and writes the winners into RoomsAssignmentList.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Collections;

namespace braviRel
{
    /// <summary>
    /// Summary description for reservation.
    /// </summary>
    public partial class Reservation : taldeNiaBase
    {
        /// <summary>
        /// This method performs the job of saving/updating the data coming from Group Quick
        /// </summary>
        /// <param name="pStartDate">
        /// start dare of the block
        /// </param>
        /// <param name="pEndDate">
        /// end dat of the block
        /// </param>
        /// <param name="pUserUpdate">
        /// User id performaing the operation
        /// </param>
        /// <param name="pReservationID">
        /// reservation id fot the block, in case of new reservation -1.
        /// </param>
        /// <param name="pBlockID">
        /// Block id. In case of new reservation -1
        /// </param>
        /// <param name="pAssignedRoomID">
        /// Assigned room number if any, else -1
        /// </param>
        /// <param name="pUnAssignedRoomID">
        /// Unassigned room count
        /// </param>
        /// <param name="pRoomNumber">
        /// Room numer
        /// </param>
        /// <param name="pIsNewlyAssigned">
        /// Is newly assigned
        /// </param>
        /// <param name="pIsNewReservation">
        /// Is new Reservation
        /// </param>
        private void SaveRoomAssignment(string pStartDate, string pEndDate, string pUserUpdate,
            Int32 pReservationID, string pBlockID, Int32 pAssignedRoomID, Int32 pUnAssignedRoomID,
            string pRoomNumber, bool pIsNewlyAssigned, bool pIsNewReservation)
        {
            // Thirteen parameters whose names must match what Save_AssignRooms_GQ declares; the
            // array size and the index of each entry have to stay in step if a parameter is added.
            SqlParameter[] arPrams = new SqlParameter[13];
            arPrams[0] = new SqlParameter("@iClientID", SqlDbType.Int);
            // Client and property come from the instance rather than the arguments, so InnClientID
            // must already be set; copyGeneralInfoToreservation is one place that sets it from the
            // profile.
            arPrams[0].Value = this.InnClientID;

            arPrams[1] = new SqlParameter("@iPropertyID", SqlDbType.Int);
            arPrams[1].Value = this.propertyID;

            arPrams[2] = new SqlParameter("@dStartdate", SqlDbType.DateTime);
            // The start and end dates arrive as text in DateTime-typed parameters; ADO.NET
            // converts them when the command runs, so date text that does not parse fails at
            // execution, not here.
            arPrams[2].Value = pStartDate;

            arPrams[3] = new SqlParameter("@dEnddate", SqlDbType.DateTime);
            arPrams[3].Value = pEndDate;

            arPrams[4] = new SqlParameter("@userUpdate", SqlDbType.Int);
            // A null or empty user id is sent as DBNull; any other value is trimmed and converted,
            // and non-numeric text throws FormatException before the database is touched.
            if(string.IsNullOrEmpty(pUserUpdate))
            {
                arPrams[4].Value = DBNull.Value;
            }
            else
            {
                arPrams[4].Value = Convert.ToInt32(pUserUpdate.Trim());
            }
            

            arPrams[5] = new SqlParameter("@reservationID", SqlDbType.Int);
            arPrams[5].Value = pReservationID;

            arPrams[6] = new SqlParameter("@blockID", SqlDbType.Int);            
            // An empty block id falls back to the DefaultIDMinusOne sentinel; a non-empty value
            // must be numeric or Convert.ToInt32 throws.
            if (string.IsNullOrEmpty(pBlockID))
                arPrams[6].Value = innConstants.DefaultIDMinusOne;
            else
                arPrams[6].Value = Convert.ToInt32(pBlockID);

            arPrams[7] = new SqlParameter("@assignRoomID", SqlDbType.Int);
            arPrams[7].Value = pAssignedRoomID;

            arPrams[8] = new SqlParameter("@unassignRoomID", SqlDbType.Int);
            arPrams[8].Value = pUnAssignedRoomID;

            // The room number is bound as nvarchar of size 100.
            arPrams[9] = new SqlParameter("@roomNumber", SqlDbType.NVarChar, 100);
            arPrams[9].Value = pRoomNumber;

            arPrams[10] = new SqlParameter("@isNewlyassigned", SqlDbType.Bit);
            arPrams[10].Value = pIsNewlyAssigned;

            arPrams[11] = new SqlParameter("@isNewReservation", SqlDbType.Bit);
            arPrams[11].Value = pIsNewReservation;

            arPrams[12] = new SqlParameter("@dateUpdate", SqlDbType.DateTime);
            // The update stamp is the web server's local clock at the moment the parameters are
            // built, not a database time.
            arPrams[12].Value = DateTime.Now;

            // resCommandObj is shared by every method in this class part, so its text and type are
            // overwritten here on each call and must be set before the parameters are bound.
            this.resCommandObj.CommandText = "Save_AssignRooms_GQ";
            this.resCommandObj.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arPrams, resCommandObj);
            // A zero result means the procedure saved no rooms.
            if (Convert.ToInt32(this.resCommandObj.ExecuteScalar()) == 0)
            {
                // Besides an explicit zero, a null scalar (no row returned) also converts to 0
                // through Convert.ToInt32 and lands here; the exception stops the caller's save
                // sequence.
                throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
            }
        }

        /// <summary>
        /// Updates the previously assigned room number.
        /// </summary>
        /// <param name="dateEffective"></param>
        /// <param name="roomClassID"></param>
        /// <param name="roomAssignmentNumber"></param>
        /// <param name="BlockID"></param>
        private void Update_RoomAssignmentNO(DateTime dateEffective, int roomClassID, int roomAssignmentNumber
            , int BlockID, int ReservationID)
        {
            // Same build-bind-execute pattern as SaveRoomAssignment, with five parameters for
            // Update_RoomAssignmentNO_GQ.
            SqlParameter[] arPrams = new SqlParameter[5];
            arPrams[0] = new SqlParameter("@dateEffective", SqlDbType.DateTime);
            arPrams[0].Value = dateEffective;

            arPrams[1] = new SqlParameter("@roomClassID", SqlDbType.Int);
            arPrams[1].Value = roomClassID;

            arPrams[2] = new SqlParameter("@roomAssignmentNumber", SqlDbType.Int);
            arPrams[2].Value = roomAssignmentNumber;

            arPrams[3] = new SqlParameter("@blockID", SqlDbType.Int);
            arPrams[3].Value = BlockID;

            arPrams[4] = new SqlParameter("@reservationID", SqlDbType.Int);
            arPrams[4].Value = ReservationID;

            this.resCommandObj.CommandText = "Update_RoomAssignmentNO_GQ";
            this.resCommandObj.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arPrams, resCommandObj);

            // As in SaveRoomAssignment, a zero or null scalar both convert to 0 and raise the
            // no-rooms exception.
            if (Convert.ToInt32(this.resCommandObj.ExecuteScalar()) == 0)
            {
                throw new Exception(innConstants.NO_ROOMS_ERROR_MESSAGE);
            }
        }

        /// <summary>
        /// Updating the room assignment status
        /// </summary>
        /// <param name="arrRoomAssignment"></param>
        /// <param name="pSelectedExcludeRoomDate"></param>
        /// <returns></returns>
        public ArrayList removeRoomsFromResRoomsAssignmentList(ArrayList arrRoomAssignment
                            ,String pSelectedExcludeRoomDate)
        {
            // Returns a new list holding only the assignments whose dateEffective day matches none
            // of the comma-separated dates; the input list is left as it was. Example: assignments
            // for nights A, B and C with pSelectedExcludeRoomDate naming B return A and C in their
            // original order.
            string indexOfRoomTobeExcluded = string.Empty;
            ArrayList arrayList = new ArrayList();
            // A null date string throws here; an empty one yields a single empty entry, which
            // Convert.ToDateTime rejects with FormatException as soon as there is at least one
            // assignment to compare.
            string[] splitExcludedRoom = pSelectedExcludeRoomDate.Split(',');
            // Tracks whether the current assignment matched any excluded date; it is cleared after
            // each assignment so the result for one room does not carry into the next.
            bool isRoomSelected = false;
            for (int i = 0; i < arrRoomAssignment.Count; i++)
            {
                for (int j = 0; j < splitExcludedRoom.Length; j++)
                {
                    // Every element must be a RoomAssignment or the cast throws
                    // InvalidCastException.
                    RoomAssignment room = (RoomAssignment)arrRoomAssignment[i];

                    // Only the Date parts are compared, so time-of-day differences between the two
                    // values do not prevent a match.
                    if (Convert.ToDateTime(splitExcludedRoom[j].ToString()).Date
                                                == Convert.ToDateTime(room.dateEffective).Date)
                    {
                        indexOfRoomTobeExcluded = indexOfRoomTobeExcluded + i.ToString() + ",";
                        isRoomSelected = true;
                    }
                }
                // An assignment is kept only if no excluded date matched it.
                if (!isRoomSelected)
                {
                    arrayList.Add(arrRoomAssignment[i]);
                }
                isRoomSelected = false;
            }
            return arrayList;
        }
        public void excludeRoomsForReservation(int pReservationID, string strSelectedExcludedRoom, int pStatusID, int pUserID)
        {
            // Sends the reservation, the new status and the user to update_reservation_status; the
            // result of the update is not read.
            SqlParameter[] arPrams = new SqlParameter[4];
            arPrams[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arPrams[0].Value = pReservationID;
            arPrams[1] = new SqlParameter("@statusID", SqlDbType.Int);
            arPrams[1].Value = pStatusID;
            // The selected dates go as one varchar string with no size given, so the length is
            // taken from the value and no date conversion happens on this side.
            arPrams[2] = new SqlParameter("@dateEffective", SqlDbType.VarChar);
            arPrams[2].Value = strSelectedExcludedRoom;
            arPrams[3] = new SqlParameter("@userID", SqlDbType.Int);
            arPrams[3].Value = pUserID;

            this.resCommandObj.CommandText = "update_reservation_status";
            this.resCommandObj.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arPrams, resCommandObj);
            // Runs on the shared resCommandObj, so it uses whatever connection and transaction
            // that command currently carries.
            this.resCommandObj.ExecuteNonQuery();
        }
        public void SaveAccountFolio(int pAccountID, FolioClass accntFolio)
        {
            // Convenience overload that saves without a room id.
            SaveAccountFolio(pAccountID, accntFolio, null);
        }
        public void SaveAccountFolio(int pAccountID, FolioClass accntFolio, string pRoomID)
        {
            // Saves the given account folio with status 1 through the shared command; afterwards
            // the reservation's master folio, not accntFolio, is marked with status 1.
            accntFolio.SaveFolioDetails(pAccountID, 1, this.AccntFolios,
                this.resCommandObj, this.userId, pRoomID, null);
            this.resMasterFolio.FolioStatusID = 1;
        }
        private void SaveFolio()
        {
            // Nothing is saved while ReservationID still holds the DefaultIDMinusOne sentinel, so
            // the reservation must have its id before folios are written; the call then returns
            // silently.
            if (this.ReservationID != innConstants.DefaultIDMinusOne)
            {
               
                // The account folios collection is passed along, unlike the advanced-groups path,
                // which passes null.
                this.resMasterFolio.SaveFolioDetails(this.ReservationID, 1,this.AccntFolios,
                    this.resCommandObj, this.userId, null, null);

                this.resMasterFolio.FolioStatusID = 1;
            }
        }
        private void SaveFolioForAdvancedGroups(int pBlockID, int pAssignedRoomID, int pUnAssignedRoomID)
        {
            if (this.ReservationID != innConstants.DefaultIDMinusOne)
            {
                // Saves the master folio without account folios, then transfers folio data for the
                // block and room ids through the same command, using the reservation's dates, user
                // and the profile's tax-exempt flag.
                resMasterFolio.SaveFolioDetails(this.ReservationID, 1,null,
                    this.resCommandObj, this.userId, null, null);

                this.resMasterFolio.TransferFolioForAdvancedGroups(InnClientID, this.propertyID,
                    pBlockID, pAssignedRoomID, pUnAssignedRoomID, this.ReservationID,this.startDate,this.endDate
                    ,this.userId,GuestProfile.IsTaxExempt, this.resCommandObj);                
                // Status 1 is set only after both calls return; an exception from either leaves
                // the status as it was.
                this.resMasterFolio.FolioStatusID = 1;
            }
        }
        public int getConfirmationNo(int resID)
        {
            // Convert.ToInt32 turns a null query result into 0, so 0 means no confirmation number
            // was found.
            return Convert.ToInt32(this.resQuries.getConfirmationNo(resID));
        }
        public bool checkSyndicateRooms(DateTime dateStart, DateTime dateEnd, int pRoomID)
        {
            // The query object is given the reservation's current connection before each call
            // here, so it runs on the same connection as the rest of the reservation.
            resQuries.ConnBraviRel = ConnBraviRel;
            return this.resQuries.checkSyndicateRooms(dateStart, dateEnd, pRoomID);
        }
        public DataSet getPropertyDetails(int pPropertyID)
        {
            resQuries.ConnBraviRel = ConnBraviRel;
            return this.resQuries.getPropertyDetails(pPropertyID);
        }
        public void changeReservationStatusValue(int pReservationID, int pStatusValue, int userID)
        {
            // Same connection hand-off as checkSyndicateRooms before the status change.
            resQuries.ConnBraviRel = ConnBraviRel;
            this.resQuries.changeReservationStatusValue(pReservationID, pStatusValue, userID);
        }

        public void changeReservationStatusAndCreditLimit(int pReservationID, int pStatusValue, int userID, Double creditLimit)
        {
            // Same connection hand-off; the credit limit is written along with the status.
            resQuries.ConnBraviRel = ConnBraviRel;
            this.resQuries.changeReservationStatusAndCreditLimitValue(pReservationID, pStatusValue, userID, creditLimit);
        }

        public void copyAccountMailingToReservation()
        {
            // Overwrites every mailing phone, fax, address, contact-name and email field with the
            // profile's values, including blank ones.
            this.Mailing_altPhonecountryCode = this.guestProfile.Mailing_altPhonecountryCode;
            this.Mailing_altPhoneExtention = this.guestProfile.Mailing_altPhoneExtention;
            this.Mailing_altPhoneNumber = this.guestProfile.Mailing_altPhoneNumber;
            this.Mailing_faxCountryCode = this.guestProfile.Mailing_faxCountryCode;
            this.Mailing_faxNumber = this.guestProfile.Mailing_faxNumber;
            this.Mailing_faxExtention = this.guestProfile.Mailing_faxExtention;
            this.Mailing_phoneCountryCode = this.guestProfile.Mailing_phoneCountryCode;
            this.Mailing_phoneExtention = this.guestProfile.Mailing_phoneExtention;
            this.Mailing_phoneNumber = this.guestProfile.Mailing_phoneNumber;
            this.MailingAddress1 = this.guestProfile.MailingAddress1;
            this.MailingAddress2 = this.guestProfile.MailingAddress2;
            this.MailingAddress3 = this.guestProfile.MailingAddress3;
            this.MailingCity = this.guestProfile.MailingCity;
            this.MailingPostalCode = this.guestProfile.MailingPostalCode;
            this.MailingCountryID = this.guestProfile.MailingCountryID;
            this.MailingTerritoryId = this.guestProfile.MailingTerritoryId;
            this.MailingSalutation = GuestProfile.MailingSalutation;
            this.ContactFirstName = this.guestProfile.ContactFirstName;
            this.ContactLastName = this.guestProfile.ContactLastName;
            this.MailingEmail = this.guestProfile.MailingEmail;
        }

        public void copyAccountBillingToReservation()
        {
            // Copies billing phone, fax, name, address and email fields from the profile
            // unconditionally, overwriting what the reservation held.
            this.Billing_altPhonecountryCode = this.guestProfile.Billing_altPhonecountryCode;
            this.Billing_altPhoneExtention = this.guestProfile.Billing_altPhoneExtention;
            this.Billing_altPhoneNumber = this.guestProfile.Billing_altPhoneNumber;
            this.Billing_faxCountryCode = this.guestProfile.Billing_faxCountryCode;
            this.Billing_faxExtention = this.guestProfile.Billing_faxExtention;
            this.Billing_faxNumber = this.guestProfile.Billing_faxNumber;
            this.BillingSalutation = GuestProfile.BillingSalutation;
            this.Billing_FirstName = this.guestProfile.Billing_ContactFirstName;
            this.Billing_LastName = this.guestProfile.Billing_ContactLastName;
            this.Billing_phoneCountryCode = this.guestProfile.Billing_phoneCountryCode;
            this.Billing_phoneExtention = this.guestProfile.Billing_phoneExtention;
            this.Billing_phoneNumber = this.guestProfile.Billing_phoneNumber;
            this.BillingAddress1 = this.guestProfile.BillingAddress1;
            this.BillingAddress2 = this.guestProfile.BillingAddress2;
            this.BillingAddress3 = this.guestProfile.BillingAddress3;
            this.BillingCity = this.guestProfile.BillingCity;
            this.BillingPostalCode = this.guestProfile.BillingPostalCode;
            this.BillingCountryID = this.guestProfile.BillingCountryID;
            this.BillingTerritoryId = this.guestProfile.BillingTerritoryId;
            this.BillingEmail = this.guestProfile.BillingEmail;
            // Billing type, type name, account number and card expiry date are copied only when
            // the profile's AccountPaymentTypeID is not 3; for type 3 the reservation keeps its
            // own values.
            if (this.guestProfile.AccountPaymentTypeID != 3)
            {
                this.BillingTypeID = this.guestProfile.BillingTypeID.ToString();
                this.BillingTypeName = this.guestProfile.BillTypeName.ToString();
                this.BillingAccountNumber = this.guestProfile.BillingAccountNumber;
                this.BillingCreditCardExpDate = this.guestProfile.BillingCreditCardExpDate;
            }

        }

        public void copyAccountToReservation()
        {
            // For account type "4" the profile's salutation and account names also become the
            // guest's names.
            if (guestProfile.AccountType == "4")
            {
                GuestSalutation = GuestProfile.Salutation;
                this.GuestFirstName = guestProfile.AccountFirstName;
                this.GuestLastName = guestProfile.AccountLastName;

            }

            // The group branch needs account type "7", a non-null assignment list and a first
            // assignment whose BlockID differs from the sentinel string; only then do the profile
            // flags decide whether mailing and billing are copied. An empty but non-null list
            // throws at index 0. Example: type "7" with a block and only
            // IsCopyBillingToReservation set copies billing but leaves mailing untouched.
            if (this.guestProfile.AccountType == "7" && this.RoomsAssignmentList != null
                             && ((RoomAssignment)this.RoomsAssignmentList[0]).BlockID != innConstants.DefaultIDMinusOneString)
            {
                //making a group
                if (GuestProfile.IsCopyMailingToReservation)
                  {
                    this.copyAccountMailingToReservation();
                  }
                if (GuestProfile.IsCopyBillingToReservation)
                {
                    copyAccountBillingToReservation();
                }
            }
            else
            {
                // Outside the group case both copies happen unconditionally; they write disjoint
                // sets of fields, so their order does not change the outcome.
                this.copyAccountBillingToReservation();
                this.copyAccountMailingToReservation();
            }
            // Runs in every case and last, so its assignments win over anything the branch above
            // wrote to the same fields.
            copyGeneralInfoToreservation();
        }

        public void copyGeneralInfoToreservation()
        {
            // When the profile does not request a billing copy, the billing salutation and contact
            // names are still brought over, so the reservation never keeps its own billing names
            // in that case.
            if (!GuestProfile.IsCopyBillingToReservation)
            {
                this.BillingSalutation = GuestProfile.BillingSalutation;
                this.Billing_FirstName = this.guestProfile.Billing_ContactFirstName;
                this.Billing_LastName = this.guestProfile.Billing_ContactLastName;
            }
            this.SpecialInstructions = this.guestProfile.SpecialInstructions;
            this.IsUseMailInfoChecked = this.guestProfile.IsUseMailInfoChecked;

            // Exactly one of FrequentGuestID, TravelAgentID, HouseAccountID or companyID receives
            // the profile's AccountID: types "4", "5" and "6" pick the first three, and any other
            // type, such as "7", falls to companyID. The other three fields are not cleared.
            if (this.guestProfile.AccountType == "4")
            {
                this.FrequentGuestID = this.guestProfile.AccountID;
            }
            else if (this.guestProfile.AccountType == "5")
            {
                this.TravelAgentID = this.guestProfile.AccountID;
            }
            else if (this.guestProfile.AccountType == "6")
            {
                this.HouseAccountID = this.guestProfile.AccountID;
            }
            else
            {
                this.companyID = this.guestProfile.AccountID;
            }
            // Tax-exempt status, billing notes and the card's last four digits follow the profile
            // whatever the account type.
            this.IsTaxExempt = this.guestProfile.IsTaxExempt;
            this.TaxExemptID = this.guestProfile.TaxExemptID;
            this.BillingNotes = this.guestProfile.BillingNotes;
            this.CCLast4digits = guestProfile.CCLast4digits;
            // InnClientID is replaced by the profile's client id; SaveRoomAssignment later sends
            // this value as @iClientID.
            this.InnClientID = this.guestProfile.AccClientID;

            //In case its a company profile then assign the company name here.
            if (this.guestProfile.AccountType == "1" ||
                this.guestProfile.AccountType == "2" ||
                this.guestProfile.AccountType == "7")
            {
                this.CompanyName = this.guestProfile.AccountName;
            }
            if (this.guestProfile.AccountType == "5")
            {
                this.TravelAgentName = this.guestProfile.AccountName;
            }
            this.MarketSegmentValue = guestProfile.MarketSegmentValue;
            // The referral value goes through Convert.ToInt32, so non-numeric text throws
            // FormatException and a null value becomes 0.
            this.ReferralsValue = Convert.ToInt32(guestProfile.ReferralValue);
            this.MarketSegmentName = guestProfile.MarketSegmentName;
            this.ReferralName = Convert.ToString(guestProfile.ReferralName);
        }

        public void copyAccountNotesToReservationNotes()
        {
            // With no profile nothing is copied; otherwise the reservation's notes list is created
            // on demand so copies can be appended.
            if (this.guestProfile != null)
            {
                if (this.CurrentNotes.NotesItems == null)
                {
                    this.CurrentNotes.NotesItems = new ArrayList();
                }
                NotesItem noteItem = null;
                // The profile's own notes list must be non-null or the loop throws.
                foreach (NotesItem item in this.guestProfile.CurrentNotes.NotesItems)
                {
                    // Only notes with status 0 and of type 1 or 5 are copied.
                    if (item.NoteStatusID == 0)
                    {
                        if (item.NoteTypeID == 1 || 
                            item.NoteTypeID == 5)
                        {
                            // A clone is taken so re-pointing the copy does not change the
                            // profile's note; the copy refers to whatever ReservationID holds at
                            // call time, with reference type 3 and dirty flag 2. Calling the
                            // method twice appends the same notes twice, since nothing checks for
                            // duplicates.
                            noteItem = (NotesItem)item.Clone();
                            noteItem.ReferenceID = this.ReservationID;
                            noteItem.ReferenceTypeID = 3;
                            noteItem.DirtyFlag = 2;
                            this.CurrentNotes.NotesItems.Add(noteItem);
                        }
                    }
                }
            }
        }

        public void copyChargeRoutingToReservation()
        {
            FolioClass accFolioObj;
            // When the first room assignment belongs to a block, the charge-routing source is the
            // sub-folio keyed by that block id; otherwise it is the account's master folio. Only
            // the first assignment is checked, and an empty non-null list throws at index 0.
            if (this.RoomsAssignmentList != null 
                && ((RoomAssignment)this.RoomsAssignmentList[0]).BlockID != innConstants.DefaultIDMinusOneString)
            {
                //We know that we have to get folio for a block
                accFolioObj = GuestProfile.AccMasterFolio.SubFolios.getFolioObject(
                    Convert.ToInt32(((RoomAssignment)this.RoomsAssignmentList[0]).BlockID));             
            }
            else
            {
                accFolioObj = GuestProfile.AccMasterFolio;
            }
            // Only the routing option is copied; the rest of the reservation's master folio is
            // left unchanged.
            this.ResMasterFolio.ChargeRoutingOption = accFolioObj.ChargeRoutingOption;
        }
        public void resetFolioStatus()
        {
            // Resets the master folio first, then each account folio, found by converting every
            // hashtable key to an int, so the keys must be numeric.
            this.ResMasterFolio.resetFolioStatus();
            if (this.AccntFolios != null && this.AccntFolios.HtFolioObjects.Count > 0)
            {
                foreach (DictionaryEntry item in this.AccntFolios.HtFolioObjects)
                {
                    this.AccntFolios.getFolioObject(Convert.ToInt32(item.Key)).resetFolioStatus();
                }
            }
        }
        public DataSet getReservationInformation(int resID)
        {
            // Replaces resQuries with a new query object on the current connection; later calls in
            // this class that use resQuries reuse this instance.
            this.resQuries = new ReservationQueries(this.ConnBraviRel);
            return this.resQuries.getReservationInformation(resID);
        }
        /// <summary>
        /// Gets the calculated rate for ever rate value.
        /// </summary>
        /// <param name="pSourceID"></param>
        /// <param name="dtChargeType"></param>
        /// <param name="rmAssignCountStart"></param>
        /// <param name="pIsSplit"></param>
        /// <param name="pRatePlanID"></param>
        /// <param name="pPromocode"></param>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public DataSet assignRatesDetailsToRoomAssigmments(int pRoomClassID, int pSourceID, DataTable dtChargeType,
                                        int rmAssignCountStart, bool pIsSplit,
                                        int pRatePlanID, string pPromocode,DateTime dtStart, DateTime dtEnd)
        {
            // Two paths: for a normal stay every rate-plan row is priced by RateEngine, the
            // per-night lists are folded into one best list, and that list is written into
            // RoomsAssignmentList starting at rmAssignCountStart before inventory and derived
            // inventory rates are loaded and merged. For a long stay only monthly inventory rates
            // are loaded and no assignment is touched. The returned set stays null when no plan
            // produced a usable rate.
            DataSet inventoryData = null;
            ArrayList listRatesForAllDayReturn = new ArrayList();
            ArrayList arrayRates = new ArrayList();
            TaxCalculation tc = new TaxCalculation(this.ConnBraviRel);
            this.fQueries = new FolioQueries(this.ConnBraviRel);
            Utils utils = new Utils(this.ConnBraviRel);
            // Adults and children come from ResDetails positions 0 and 1; an empty children entry
            // counts as 0, but an empty adults entry throws FormatException.
            int adults = Convert.ToInt32(this.ResDetails[0].ToString());
            int children = Convert.ToString(this.ResDetails[1].ToString()).Equals(string.Empty) ? 0 : Convert.ToInt32(this.ResDetails[1].ToString());
            // Counts whole nights from the TimeSpan. Example: start at midnight on day 1 and end
            // at midnight on day 4 gives 3.
            int days = (dtEnd - dtStart).Days;
            if (!IsLongRes)
            {
                #region NOT LONG STAY
                for (int count = 0; count < dtChargeType.Rows.Count; count++)
                {
                    // Each row supplies its own ratePlanID to the engine, which also gets the
                    // instance's PromoCode; pPromocode and pRatePlanID are used only by the
                    // inventory queries further down.
                    RateEngine r = new RateEngine(dtStart, dtEnd, adults, children, pRoomClassID, pSourceID,
                        Convert.ToInt32(dtChargeType.Rows[count]["ratePlanID"]), PromoCode, this.propertyID.ToString(),
                        SessionData.ClientID.ToString(), this.ConnBraviRel);
                    r.innUserContainer = this.innUserContainer;

                    zenraLix.CombinedRate saCombinedRate = r.BestRate;
                    // A plan with no best rate is skipped without adding anything to arrayRates.
                    if (!saCombinedRate.IsNull)
                    {
                        listRatesForAllDayReturn = getDailyRates(saCombinedRate, adults, children, pRoomClassID,
                            pSourceID, PromoCode, this.propertyID.ToString(),
                                        SessionData.ClientID.ToString(), this.ConnBraviRel);
                        // The flattened list must hold exactly one entry per night. Example: a
                        // 3-night stay whose best rate covers only 2 dates clears the list and
                        // stops the loop, so later plans are not tried but lists already collected
                        // are still used below.
                        if (listRatesForAllDayReturn.Count != days)
                        {
                            listRatesForAllDayReturn = new ArrayList();
                            break;
                        }
                        else
                        {
                            arrayRates.Add(listRatesForAllDayReturn);
                        }
                    }
                }
                if (arrayRates.Count > 0)
                {
                    // The first plan's list is the starting point; each further list is combined
                    // with the running result. Example: three plans give two getBestRates calls,
                    // first over lists 1 and 2, then over that result and list 3.
                    ArrayList calculatedRates = (ArrayList)arrayRates[0];
                    if (arrayRates.Count > 1)
                    {
                        for (int arrayCount = 1; arrayCount < arrayRates.Count; arrayCount++)
                        {
                            calculatedRates = utils.getBestRates(calculatedRates, (ArrayList)arrayRates[arrayCount], 
                                                                adults, children, this.ConnBraviRel);
                        }
                    }
                    listRatesForAllDayReturn = calculatedRates;
                    ResRoomLog objResRom;
                    DataSet dsRateDetailsRow = null;
                    // Caches the rate-details DataSet per rate id so each distinct rate is queried
                    // at most once per call.
                    Hashtable htRates = new Hashtable(10, .25F);
                    for (int assignCount = 0; assignCount < days; assignCount++)
                    {
                        Int32 currentRateId = 0;
                        Int32 PreviousRateId = 0;
                        
                        if(listRatesForAllDayReturn[assignCount] != null)
                        {
                            currentRateId = Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Value.ToString());
                        }
                        
                        if (assignCount != 0)
                        {
                            if (listRatesForAllDayReturn[assignCount - 1] != null)
                            {
                                PreviousRateId =  Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount - 1]).Value.ToString());
                            }
                        }
                        // Rate details are looked up only on the first night or when the rate id
                        // changes from the previous night; otherwise the previous night's details
                        // are reused. Example: rate ids 10, 10, 12 trigger lookups on nights 0 and
                        // 2.
                        if (assignCount == 0 || currentRateId != PreviousRateId)
                        {
                            if (htRates.ContainsKey(((ListItem)listRatesForAllDayReturn[assignCount]).Value.ToString()))
                            {
                                dsRateDetailsRow = (DataSet)htRates[((ListItem)listRatesForAllDayReturn[assignCount]).Value.ToString()];
                            }
                            else
                            {
                                dsRateDetailsRow = fQueries.getRateDetails(((ListItem)listRatesForAllDayReturn[assignCount]).Value);
                                htRates.Add(((ListItem)listRatesForAllDayReturn[assignCount]).Value.ToString(), dsRateDetailsRow);
                            }
                        }
                        ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).rateID
                                    = ((ListItem)listRatesForAllDayReturn[assignCount]).Value;

                        // A plain inventory rate (invRate equal to DEFAULTIDONE and no override
                        // id) takes its display name and plan from the rate details; anything else
                        // is labelled Rate Override and takes the instance's ratePlanID member.
                        if (Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Attributes["invRate"]) == innConstants.DEFAULTIDONE
                            && Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Attributes["RateOverrideIdV1"]) == 0)
                        {
                            ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).rateName
                                = dsRateDetailsRow.Tables[0].Rows[0]["rateDisplayName"].ToString();

                            ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).ratePlanID
                                = dsRateDetailsRow.Tables[0].Rows[0]["ratePlanID"].ToString();
                        }
                        else
                        {
                            ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).rateName
                                = "Rate Override";
                                ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).ratePlanID
                                = ratePlanID;
                        }

                        ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).rateValue
                                        = string.Format("{0:F2}", Convert.ToDouble(((ListItem)listRatesForAllDayReturn[assignCount]).Text));
                        ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).DerivedRateID=Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Attributes["derivedrateID"]);
                        ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).InvRate = Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Attributes["invRate"]);
                        ((RoomAssignment)RoomsAssignmentList[rmAssignCountStart]).RateOverrideIdV1 = Convert.ToInt32(((ListItem)listRatesForAllDayReturn[assignCount]).Attributes["RateOverrideIdV1"]);
                        // Each night fills the next RoomAssignment, so the list needs at least
                        // rmAssignCountStart plus days entries. Amounts are stored with two
                        // decimals, e.g. 120 becomes 120.00. The counter is a by-value parameter,
                        // so the caller's value does not move.
                        rmAssignCountStart++;
                    }

                    dsRateDetailsRow = null;
                    htRates = null;
                    // A fresh query object on the current connection is used for the inventory
                    // lookups.
                    this.fQueries = new FolioQueries(this.ConnBraviRel);
                    DataSet dsDerivedData = null;
                    // Regular and derived inventory rates cover the whole stay and take the
                    // property from the first room assignment, along with pRatePlanID and
                    // pPromocode.
                    inventoryData = fQueries.getInventoryRates(adults, adults + children,
                                    dtStart, dtEnd, pSourceID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne,
                                    Convert.ToInt32(((RoomAssignment)this.RoomsAssignmentList[0]).propertyID.ToString()),
                                    innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, null,
                                    Convert.ToInt32(pRatePlanID), pPromocode);
                    dsDerivedData = fQueries.getDerivedInventoryRates(adults, adults + children, dtStart, dtEnd,
                                    pSourceID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne,
                                    Convert.ToInt32(((RoomAssignment)this.RoomsAssignmentList[0]).propertyID.ToString()),
                                    innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne, null,
                                    Convert.ToInt32(pRatePlanID), pPromocode);
                    // When both sets have tables, derived rows are merged into the first regular
                    // table; when only the derived set has tables, it becomes the result; when
                    // neither has any, the regular set is returned as is.
                    if (inventoryData.Tables.Count > 0 && dsDerivedData.Tables.Count > 0)
                    {
                        inventoryData.Tables[0].Merge(dsDerivedData.Tables[0]);
                    }
                    else if (inventoryData.Tables.Count == 0 && dsDerivedData.Tables.Count != 0)
                    {
                        inventoryData = dsDerivedData;
                    }

                    // If Utils.IsEmptyDataSet reports the set empty while per-night rates were
                    // found, one row with rateid -1 is added so callers receive a row rather than
                    // nothing.
                    if (Utils.IsEmptyDataSet(inventoryData) && arrayRates.Count > 0)
                    {
                        DataRow dRow = inventoryData.Tables[0].NewRow();
                        dRow["rateid"] = -1;
                        inventoryData.Tables[0].Rows.Add(dRow);
                    }
                }
                #endregion
            }
            else
            {
                // Long stays use the monthly inventory query, which, unlike the daily path, takes
                // the room class and the session's client id; RoomsAssignmentList is not updated
                // on this path.
                inventoryData = fQueries.getMonthlyInventoryRates(adults, adults + children,
                                dtStart, dtEnd, pSourceID, innConstants.DefaultIDMinusOne, SessionData.ClientID,
                                 Convert.ToInt32(((RoomAssignment)this.RoomsAssignmentList[0]).propertyID.ToString()),
                                 pRoomClassID, innConstants.DefaultIDMinusOne, null,
                                 Convert.ToInt32(pRatePlanID), pPromocode);
            }
            return inventoryData;
        }

        private ArrayList getDailyRates(zenraLix.CombinedRate bestRate, int adults,
            int children, int pRoomClassID, int pSourceID, string promoCode,
            String propertyID, String clientID, SqlConnection connInn)
        {
            // Flattens the best rate into one ListItem per covered date, in the order of
            // InventoryRates and their dates. Example: two rates covering 2 dates and 1 date give
            // 3 items. Value carries the rate id, Text the amount, and the attributes carry the
            // derived-rate, inventory and override ids that assignRatesDetailsToRoomAssigmments
            // reads back.
            ArrayList listRatesForAllDay = new ArrayList();
            for (int i = 0; i < bestRate.InventoryRates.Length; i++)
            {
                zenraLix.InventoryRate salesRate = bestRate.InventoryRates[i];
                int innerCount = 0;
                while (innerCount < salesRate.RatePeriod.Dates.Length)
                {
                    ListItem li = new ListItem();
                    li.Value = salesRate.RateId.ToString();
                    // Only a derived rate without an override gets a recalculated amount; every
                    // other rate uses its stored Amount.
                    if (salesRate.DerivedRateId > 0 && salesRate.RateOverrideIdV1 == 0)
                    {
                        // The query is issued with the period's dates, passing the day after
                        // ToDate as the end, and with the same arguments for every date in that
                        // period; the connection is supplied explicitly.
                        ReservationQueries rq = new ReservationQueries();
                        String _amount = rq.GetRevisedDerivedRate(clientID,
                                                      propertyID, pRoomClassID, (int)pSourceID,
                                                      salesRate.RatePeriod.FromDate,
                                                      salesRate.RatePeriod.ToDate.AddDays(1),
                                                      adults, children, promoCode,
                                                      salesRate.DerivedRateId, connInn);
                        // The revised amount replaces the stored one only when it is non-empty and
                        // not negative; non-numeric text throws FormatException.
                        if (_amount != String.Empty && Convert.ToDouble(_amount)>=0.0d)
                        {
                            //Derived Rate to be cresaed and applied                                 
                            li.Text = _amount;
                        }
                        else
                        {
                            li.Text = salesRate.Amount.ToString();
                        }
                    }
                    else
                    {
                        li.Text = salesRate.Amount.ToString();
                    }
               
                    li.Attributes.Add("derivedRateID", salesRate.DerivedRateId.ToString());
                    li.Attributes.Add("invRate", salesRate.InvRate.ToString());
                    li.Attributes.Add("RateOverrideIdV1", salesRate.RateOverrideIdV1.ToString());
                    // One item is added per date even when consecutive dates share a rate, so the
                    // list length equals the number of covered dates, which the caller compares
                    // with the night count.
                    listRatesForAllDay.Add(li);
                    innerCount++;
                }
            }
            return listRatesForAllDay;
        }



        /// <summary>
        /// Gets a list of rooms that are avaliable in the given range.
        /// </summary>
        /// <returns></returns>
        public DataTable getAvalibleRoomsForTheReservation(int pSourceID, SqlCommand innCommand)
        {
            // Split stays get per-day availability; otherwise rooms free across the whole range
            // are fetched. Both paths run on the caller's command.
            DataTable dsRoomsTOBeSplit = null;
            ReservationQueries resQueries = new ReservationQueries(this.ConnBraviRel);
            if (this.IsRoomsSplit)
            {
                dsRoomsTOBeSplit = this.getRoomAvaliableforeachDay(ResDetails, pSourceID, innCommand);
            }
            else
            {                
                string pRoomClassID = string.Empty;
                //this condition is added because for group we have to pass roomclassID
                if (!ResDetails[7].ToString().Equals(string.Empty) && !ResDetails[7].ToString().Equals(""))
                {
                    pRoomClassID = ResDetails[7].ToString();

                }
                else
                {
                    pRoomClassID = ResDetails[3].ToString();
                }
                // The two boolean arguments are passed as the text False, and ResDetails position
                // 4 fills a slot that the per-day path fills with the sentinel string.
                SqlParameter[] arrsqlPrams = ReservationQueries.getConcurrencyParameters(ResDetails[0].ToString(), ResDetails[1].ToString(), ResDetails[2].ToString(),
                                                             pRoomClassID, pSourceID.ToString(),
                                                             innConstants.DefaultIDMinusOneString, InnClientID.ToString(), ResDetails[4].ToString(),
                                                             innConstants.DefaultIDMinusOneString, innConstants.DefaultIDMinusOneString,
                                                             false.ToString(), false.ToString(), IsBookByRoom, this.ReservationID.ToString(),
                                                             innConstants.DefaultIDMinusOneString,innConstants.DefaultIDMinusOneString,String.Empty);

                // The caller's command is passed through, so the query runs with whatever
                // connection and transaction it carries.
                dsRoomsTOBeSplit = resQueries.GetCommonlyAvailableRoomsForThatDateRange(arrsqlPrams, ReservationID, innCommand);
            }
            return dsRoomsTOBeSplit;
        }

        /// <summary>
        /// Gets the rooms availability for given range for the particular date
        /// </summary>
        /// <param name="pReservDetails"></param>
        /// <param name="pSourceID"></param>
        /// <returns></returns>
        private DataTable getRoomAvaliableforeachDay(ArrayList pReservDetails, int pSourceID, SqlCommand InnCenterCommand)
        {
            // Uses the same room-class choice as the unsplit path, preferring position 7 over
            // position 3.
            ReservationQueries resQueries = new ReservationQueries(this.ConnBraviRel);
            string pRoomClassID = string.Empty;
            //this condition is added because for group we have to pass roomclassID
            if (!pReservDetails[7].ToString().Equals(string.Empty) && !pReservDetails[7].ToString().Equals(""))
            {
                pRoomClassID = pReservDetails[7].ToString();

            }
            else
            {
                pRoomClassID = pReservDetails[3].ToString();
            }



            // Same concurrency parameters as the unsplit path except that the slot filled there by
            // ResDetails position 4 gets the DefaultIDMinusOne sentinel string here.
            SqlParameter[] arrsqlPrams = ReservationQueries.getConcurrencyParameters(pReservDetails[0].ToString(), pReservDetails[1].ToString(), pReservDetails[2].ToString(),
                                                             pRoomClassID, pSourceID.ToString(),
                                                             innConstants.DefaultIDMinusOneString, InnClientID.ToString(), innConstants.DefaultIDMinusOneString,
                                                             innConstants.DefaultIDMinusOneString, innConstants.DefaultIDMinusOneString,
                                                             false.ToString(), false.ToString(), IsBookByRoom, this.ReservationID.ToString(),
                                                             innConstants.DefaultIDMinusOneString,innConstants.DefaultIDMinusOneString,String.Empty);

            // Returns the availability table for each day of the range, queried through the
            // caller's command.
            return resQueries.GetAvaliableRoomsForEachDay(arrsqlPrams, ReservationID,InnCenterCommand);
        }
    }
}
