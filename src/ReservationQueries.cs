/*
 * Wraps the reservation module's stored procedures, one call per method, each building its own
 * SqlParameter array. A call runs through SqlHelper on a connection or on a SqlCommand the caller
 * supplies. The connection is either ConnBraviRel, set by the constructor, or one passed to the
 * static and some instance methods. A command-based call overwrites the command's CommandText and
 * CommandType, so it joins the command's connection and transaction, and calls sharing one command
 * must run one after another. saveReservationDetails is the main write path: it saves the
 * reservation row, reads back the saved ID and then writes the mailing and billing contacts on the
 * same command. Shared helpers turn sentinel IDs and null strings into DBNull and map CRS codes to
 * local values; where a scalar result goes straight into Convert, a procedure that returns no row
 * gives 0, an empty string or false.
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
    /// Holds no state of its own. Instance methods that take neither a connection nor a command run
    /// on ConnBraviRel, inherited from taldeNiaBase.
    /// </summary>
    public class ReservationQueries : taldeNiaBase
    {
        /// <summary>
        /// Leaves ConnBraviRel as taldeNiaBase has it, so this form suits the static methods and
        /// the ones that are handed a connection or a command.
        /// </summary>
        public ReservationQueries()
        {
        }
        /// <summary>
        /// Stores the connection used by the queries that take neither a connection nor a command.
        /// These include getConfirmationNo without a command, the room, property and reservation
        /// look-ups, the status changes, the CRS and place mappings, and postFoliosOnCheckOut.
        /// </summary>
        public ReservationQueries(SqlConnection conn)
        {
            this.ConnBraviRel = conn;
        }
        /// <summary>
        /// The client's rate plans (ratePlanID, ratePlanDesc): the one plan asked for, or all of
        /// them for -1.
        /// </summary>
        public static DataSet getRatePlanList(int ratePlanID, int clientID, SqlConnection conn)
        {
            // Being static, the look-up runs on the connection passed in rather than on
            // ConnBraviRel, so it can be called without an instance.
            SqlParameter[] paramArray = new SqlParameter[2];
            paramArray[0] = new SqlParameter("@ratePlanID", SqlDbType.Int);
            paramArray[0].Value = ratePlanID;
            paramArray[1] = new SqlParameter("@clientID", SqlDbType.Int);
            paramArray[1].Value = clientID;
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_rateplan_list", paramArray);
        }
        /// <summary>
        /// The parameters of the availability look-ups, in the order of insert_room_details: the
        /// party, the stay (endDate is the departure, or the early check-out), where, which room
        /// (-1 for any), the two booking flags ("True"/"False"), the book-by-room flag, the
        /// reservation whose own nights count as free, block, rate plan and promo code. An empty
        /// children count is 0.
        /// </summary>
        public static SqlParameter[] getConcurrencyParameters(string adults, string children, string startDate, string endDate, string sourceID, string townID, string clientID, string propertyID, string roomClassID, string roomID, string flag1, string flag2, string isBookByRoom, string reservationID, string blockID, string ratePlanID, string promoCode)
        {
            // A fresh array is built on each call. The availability look-ups further down take it
            // from the caller rather than building their own, so this method decides every value
            // they send.
            SqlParameter[] arParms = new SqlParameter[17];
            arParms[0] = new SqlParameter("@adults", SqlDbType.Int);
            // Convert.ToInt32 on a string gives 0 for null and throws FormatException for text
            // that is not a whole number. Only children gets an explicit empty-string case.
            arParms[0].Value = Convert.ToInt32(adults);
            arParms[1] = new SqlParameter("@persons", SqlDbType.Int);
            // Persons is the party size: adults "2" with children "" gives 2 + 0 = 2, with
            // children "1" gives 3. An empty adults string is not covered and throws.
            arParms[1].Value = Convert.ToInt32(adults) + (children == string.Empty ? 0 : Convert.ToInt32(children));
            arParms[2] = new SqlParameter("@dateArrived", SqlDbType.DateTime);
            // Convert.ToDateTime parses with the current culture, so both dates must be written in
            // the running thread's format. Unlike getRoomsAvailable, they are not passed through
            // getServerDate first.
            arParms[2].Value = Convert.ToDateTime(startDate);
            arParms[3] = new SqlParameter("@dateDeparted", SqlDbType.DateTime);
            arParms[3].Value = Convert.ToDateTime(endDate);
            arParms[4] = new SqlParameter("@sourceid", SqlDbType.Int);
            arParms[4].Value = Convert.ToInt32(sourceID);
            arParms[5] = new SqlParameter("@townID", SqlDbType.Int);
            arParms[5].Value = Convert.ToInt32(townID);
            arParms[6] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[6].Value = Convert.ToInt32(clientID);
            arParms[7] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[7].Value = Convert.ToInt32(propertyID);
            arParms[8] = new SqlParameter("@roomClassID", SqlDbType.Int);
            arParms[8].Value = Convert.ToInt32(roomClassID);
            arParms[9] = new SqlParameter("@roomID", SqlDbType.Int);
            arParms[9].Value = Convert.ToInt32(roomID);
            arParms[10] = new SqlParameter("@enforce", SqlDbType.Bit);
            // Convert.ToBoolean on text ignores case and surrounding spaces; a null string gives
            // false, and any other text, such as "1", throws FormatException.
            arParms[10].Value = Convert.ToBoolean(flag1);
            arParms[11] = new SqlParameter("@validRate", SqlDbType.Bit);
            arParms[11].Value = Convert.ToBoolean(flag2);
            arParms[12] = new SqlParameter("@assignRoom", SqlDbType.Int);
            // Unlike the two flags above, isBookByRoom must be integer text, because it is parsed
            // with Convert.ToInt32 for an Int parameter.
            arParms[12].Value = Convert.ToInt32(isBookByRoom);
            arParms[13] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[13].Value = Convert.ToInt32(reservationID);
            arParms[14] = new SqlParameter("@blockID", SqlDbType.Int);
            arParms[14].Value = Convert.ToInt32(blockID);
            arParms[15] = new SqlParameter("@ratePlanID", SqlDbType.Int);
            arParms[15].Value = Convert.ToInt32(ratePlanID);
            arParms[16] = new SqlParameter("@ratePromoCode", SqlDbType.NVarChar, 50);
            // An empty or null promo code is sent as NULL. The cast to object lets both branches
            // of the conditional share one type.
            arParms[16].Value = string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode;
            return arParms;
        }
        /// <summary>
        /// DataView.ToTable copies the rows the view currently exposes, with its RowFilter and Sort
        /// applied, into a new DataTable that no longer follows the source table.
        /// </summary>
        public static DataTable CreateTable(DataView view)
        {
            return view.ToTable();
        }
        public static DataSet LoadResDetail(int reservationID, SqlConnection conn)
        {
            // Differs from LoadAnyResDetail only in the status it sends:
            // innConstants.DefaultIDMinusOne as @statusID.
            return LoadAnyResDetail(reservationID, innConstants.DefaultIDMinusOne, conn);
        }
        public static DataSet LoadAnyResDetail(int reservationID, int status, SqlConnection conn)
        {
            SqlParameter[] arParms = new SqlParameter[2];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@statusID", SqlDbType.Int);
            arParms[1].Value = status;
            return SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "load_res_detail", arParms);
        }
        /// <summary>
        /// Runs on the caller's command, so the reservation row and both contacts go through one
        /// connection and whatever transaction that command carries. The result is the reservation
        /// ID read from the procedure's first result row.
        /// </summary>
        public int saveReservationDetails(Reservation reservation, SqlCommand cmd)
        {
            SqlParameter[] arParms = new SqlParameter[48];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservation.ReservationID;
            arParms[1] = new SqlParameter("@dateLastUpdated", SqlDbType.DateTime);
            // A new reservation has no stamp yet.
            arParms[1].Value = reservation.ReservationID == innConstants.defaultReservationID ? (object)DBNull.Value : reservation.DateLastUpdated;
            arParms[2] = new SqlParameter("@userUpdate", SqlDbType.Int);
            // The user, like most ID fields below, goes through getIDValue, so a sentinel or
            // non-numeric ID is stored as NULL rather than as a number.
            arParms[2].Value = getIDValue(reservation.userId);
            arParms[3] = new SqlParameter("@statusID", SqlDbType.Int);
            arParms[3].Value = Convert.ToInt32(reservation.ReservationStatusValue);
            arParms[4] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[4].Value = reservation.InnClientID;
            arParms[5] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[5].Value = reservation.PropertyID;
            arParms[6] = new SqlParameter("@townID", SqlDbType.Int);
            arParms[6].Value = reservation.TownID;
            arParms[7] = new SqlParameter("@guestFirstName", SqlDbType.NVarChar, 100);
            arParms[7].Value = getStringValue(reservation.GuestFirstName);
            arParms[8] = new SqlParameter("@guestLastName", SqlDbType.NVarChar, 100);
            arParms[8].Value = getStringValue(reservation.GuestLastName);
            arParms[9] = new SqlParameter("@salutation", SqlDbType.NVarChar, 20);
            arParms[9].Value = getStringValue(reservation.GuestSalutation);
            arParms[10] = new SqlParameter("@frequentGuestID", SqlDbType.Int);
            arParms[10].Value = getIDValue(reservation.FrequentGuestID);
            arParms[11] = new SqlParameter("@accountID", SqlDbType.Int);
            // The company profile's ID, or the account a group reservation was made for.
            int accountID = reservation.CompanyID;
            // CompanyID wins unless it is the sentinel; only then is AccountID parsed. Example:
            // CompanyID 15 sends 15 and AccountID is never read; CompanyID -1 with AccountID "42"
            // sends 42; with AccountID "" the parse fails.
            if (accountID == innConstants.DefaultIDMinusOne && !int.TryParse(reservation.AccountID, out accountID))
            {
                // int.TryParse leaves 0 in accountID when it fails, so the sentinel is put back
                // before getIDValue turns it into NULL.
                accountID = innConstants.DefaultIDMinusOne;
            }
            arParms[11].Value = getIDValue(accountID);
            arParms[12] = new SqlParameter("@travelAgentID", SqlDbType.Int);
            arParms[12].Value = getIDValue(reservation.TravelAgentID);
            arParms[13] = new SqlParameter("@houseAccountID", SqlDbType.Int);
            arParms[13].Value = getIDValue(reservation.HouseAccountID);
            arParms[14] = new SqlParameter("@gcAccountID", SqlDbType.Int);
            arParms[14].Value = getIDValue(reservation.GCAccountID);
            arParms[15] = new SqlParameter("@gcID", SqlDbType.Int);
            arParms[15].Value = getIDValue(reservation.GCID);
            arParms[16] = new SqlParameter("@specialInstructions", SqlDbType.NVarChar, 1000);
            arParms[16].Value = getStringValue(reservation.SpecialInstructions);
            arParms[17] = new SqlParameter("@sourceID", SqlDbType.Int);
            // SourceID and SubSourceID are sent as they are, not through getIDValue, so a sentinel
            // value reaches the procedure as a number, not NULL.
            arParms[17].Value = reservation.SourceID;
            arParms[18] = new SqlParameter("@subSourceID", SqlDbType.Int);
            arParms[18].Value = reservation.SubSourceID;
            arParms[19] = new SqlParameter("@useMailingInfo", SqlDbType.Bit);
            arParms[19].Value = reservation.IsUseMailInfoChecked;
            arParms[20] = new SqlParameter("@doNotMove", SqlDbType.NVarChar, 10);
            arParms[20].Value = getStringValue(reservation.DoNotMove);
            arParms[21] = new SqlParameter("@isGroup", SqlDbType.Bit);
            arParms[21].Value = reservation.IsGroup;
            arParms[22] = new SqlParameter("@billingTypeID", SqlDbType.Int);
            arParms[22].Value = getIDValue(reservation.BillingTypeID);
            arParms[23] = new SqlParameter("@billingAccountNumber", SqlDbType.NVarChar, 50);
            arParms[23].Value = getStringValue(reservation.BillingAccountNumber);
            arParms[24] = new SqlParameter("@cclast4digits", SqlDbType.NVarChar, 4);
            arParms[24].Value = getStringValue(reservation.CCLast4digits);
            arParms[25] = new SqlParameter("@dateExpiration", SqlDbType.NVarChar, 10);
            arParms[25].Value = getStringValue(reservation.BillingCreditCardExpDate);
            arParms[26] = new SqlParameter("@cvvCode", SqlDbType.NVarChar, 500);
            arParms[26].Value = getStringValue(reservation.BillingNotes);
            arParms[27] = new SqlParameter("@taxExempt", SqlDbType.Bit);
            arParms[27].Value = reservation.IsTaxExempt;
            arParms[28] = new SqlParameter("@taxExemptID", SqlDbType.NVarChar, 50);
            arParms[28].Value = getStringValue(reservation.TaxExemptID);
            arParms[29] = new SqlParameter("@paymentReferenceID", SqlDbType.NVarChar, 50);
            arParms[29].Value = getStringValue(reservation.PaymentReferenceID);
            arParms[30] = new SqlParameter("@numberOfAdults", SqlDbType.Int);
            // Party counts are sent raw: a reservation with no children stores 0, not NULL.
            arParms[30].Value = reservation.Adults;
            arParms[31] = new SqlParameter("@numberOfChildren", SqlDbType.Int);
            arParms[31].Value = reservation.Childern;
            arParms[32] = new SqlParameter("@dateStart", SqlDbType.DateTime);
            // Each date is turned into text, passed through getServerDate and parsed again with
            // Convert.ToDateTime, so what getServerDate returns must be readable in the current
            // culture.
            arParms[32].Value = Convert.ToDateTime(getServerDate(reservation.StartDate.ToString()));
            arParms[33] = new SqlParameter("@dateEnd", SqlDbType.DateTime);
            arParms[33].Value = Convert.ToDateTime(getServerDate(reservation.EndDate.ToString()));
            arParms[34] = new SqlParameter("@earlyCheckOut", SqlDbType.NVarChar, 30);
            arParms[34].Value = getStringValue(reservation.EarlyCheckout);
            arParms[35] = new SqlParameter("@marketSegmentValue", SqlDbType.Int);
            arParms[35].Value = getIDValue(reservation.MarketSegmentValue);
            arParms[36] = new SqlParameter("@referralsValue", SqlDbType.Int);
            arParms[36].Value = getIDValue(reservation.ReferralsValue);
            arParms[37] = new SqlParameter("@ratePlanID", SqlDbType.Int);
            arParms[37].Value = getIDValue(reservation.RatePlanID);
            arParms[38] = new SqlParameter("@ratePromoCode", SqlDbType.NVarChar, 50);
            arParms[38].Value = getStringValue(reservation.PromoCode);
            arParms[39] = new SqlParameter("@extConfirmationNumber", SqlDbType.NVarChar, 50);
            arParms[39].Value = getStringValue(reservation.ExtConfirmationNumber);
            arParms[40] = new SqlParameter("@blockID", SqlDbType.Int);
            arParms[40].Value = getIDValue(reservation.BlockID);
            arParms[41] = new SqlParameter("@isBlockedRes", SqlDbType.Int);
            arParms[41].Value = reservation.IsBlockedRes;
            arParms[42] = new SqlParameter("@isPickedRes", SqlDbType.Int);
            arParms[42].Value = reservation.IsPickedRes;
            arParms[43] = new SqlParameter("@blockRes_status", SqlDbType.Int);
            arParms[43].Value = getIDValue(reservation.RoomBlockStatus);
            arParms[44] = new SqlParameter("@cancellationNumber", SqlDbType.NVarChar, 50);
            arParms[44].Value = getStringValue(reservation.CancellationNumber);
            arParms[45] = new SqlParameter("@adhocRateAmount", SqlDbType.Decimal);
            // Convert.ToDecimal makes the value match the Decimal parameter; from a double it
            // rounds to 15 significant digits and throws OverflowException for NaN or infinity.
            arParms[45].Value = Convert.ToDecimal(reservation.AdhocRateAmount);
            arParms[46] = new SqlParameter("@transferResID", SqlDbType.Int);
            arParms[46].Value = reservation.TransferReservationID;
            arParms[47] = new SqlParameter("@parkingLotID", SqlDbType.Int);
            // Unlike getIDValue, only DEFAULTIDZERO becomes NULL here; any other value, the -1
            // sentinel included, is sent as a number.
            arParms[47].Value = reservation.ParkingLotID == innConstants.DEFAULTIDZERO ? (object)DBNull.Value : reservation.ParkingLotID;

            // The command text is set just before execution because the same command is reused by
            // saveReservationContact below, which replaces CommandText and CommandType.
            cmd.CommandText = "save_reservation_details";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, cmd);
            DataTable dtSaved = new DataTable();
            // An adapter is used instead of ExecuteNonQuery because the procedure's result row is
            // needed. Fill runs cmd as its select command inside cmd's transaction, and opens and
            // closes the connection itself when it is closed.
            new SqlDataAdapter(cmd).Fill(dtSaved);
            // The first row must exist: a procedure that returns no row makes this throw
            // IndexOutOfRangeException before any contact is written.
            int savedReservationID = Convert.ToInt32(dtSaved.Rows[0]["reservationID"]);
            // -1: another user saved the reservation since it was loaded; nothing was written.
            if (savedReservationID != innConstants.DefaultIDMinusOne)
            {
                // The saved stamp comes back in the result row and is converted through
                // getClientDate before parsing, so the reservation object carries the stamp the
                // database now holds.
                reservation.DateUpdate = Convert.ToDateTime(getClientDate(dtSaved.Rows[0]["dateUpdate"].ToString()));
                // The contacts are keyed to savedReservationID, not reservation.ReservationID, so
                // a new reservation's contacts land on the ID just created rather than on
                // defaultReservationID. The Mailing fields go as type 1.
                saveReservationContact(savedReservationID, 1, reservation.MailingSalutation, reservation.ContactFirstName, reservation.ContactLastName,
                    reservation.Mailing_phoneCountryCode, reservation.Mailing_phoneNumber, reservation.Mailing_phoneExtention,
                    reservation.Mailing_altPhonecountryCode, reservation.Mailing_altPhoneNumber, reservation.Mailing_altPhoneExtention,
                    reservation.Mailing_faxCountryCode, reservation.Mailing_faxNumber, reservation.Mailing_faxExtention, reservation.MailingEmail,
                    reservation.MailingAddress1, reservation.MailingAddress2, reservation.MailingAddress3, reservation.MailingCity,
                    reservation.MailingCountryID, reservation.MailingTerritoryId, reservation.MailingPostalCode, cmd);
                // The Billing fields follow as type 2 on the same command. Each call replaces
                // CommandText, so the two saves run one after the other inside the caller's
                // transaction.
                saveReservationContact(savedReservationID, 2, reservation.BillingSalutation, reservation.Billing_FirstName, reservation.Billing_LastName,
                    reservation.Billing_phoneCountryCode, reservation.Billing_phoneNumber, reservation.Billing_phoneExtention,
                    reservation.Billing_altPhonecountryCode, reservation.Billing_altPhoneNumber, reservation.Billing_altPhoneExtention,
                    reservation.Billing_faxCountryCode, reservation.Billing_faxNumber, reservation.Billing_faxExtention, reservation.BillingEmail,
                    reservation.BillingAddress1, reservation.BillingAddress2, reservation.BillingAddress3, reservation.BillingCity,
                    reservation.BillingCountryID, reservation.BillingTerritoryId, reservation.BillingPostalCode, cmd);
            }
            // A caller must check for DefaultIDMinusOne: then no contact was saved and DateUpdate
            // was not refreshed.
            return savedReservationID;
        }

        /// <summary>
        /// Saves one of the reservation's contacts: type 1 is the mailing contact, 2 the billing one.
        /// </summary>
        private void saveReservationContact(int reservationID, int contactTypeID, string salutation, string firstName, string lastName,
            string phoneCountryCode, string phoneNumber, string phoneExtension, string altPhoneCountryCode, string altPhoneNumber,
            string altPhoneExtension, string faxCountryCode, string faxNumber, string faxExtension, string email, string address1,
            string address2, string address3, string city, string countryID, string territoryID, string postalCode, SqlCommand cmd)
        {
            // Every text field goes through getStringValue, so a null becomes NULL while "" is
            // stored as an empty string. Country and territory go through getIDValue(string).
            SqlParameter[] arParms = new SqlParameter[22];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@contactTypeID", SqlDbType.Int);
            arParms[1].Value = contactTypeID;
            arParms[2] = new SqlParameter("@salutation", SqlDbType.NVarChar, 20);
            arParms[2].Value = getStringValue(salutation);
            arParms[3] = new SqlParameter("@contactFirstName", SqlDbType.NVarChar, 100);
            arParms[3].Value = getStringValue(firstName);
            arParms[4] = new SqlParameter("@contactLastName", SqlDbType.NVarChar, 100);
            arParms[4].Value = getStringValue(lastName);
            arParms[5] = new SqlParameter("@phoneCountryCode", SqlDbType.NVarChar, 10);
            arParms[5].Value = getStringValue(phoneCountryCode);
            arParms[6] = new SqlParameter("@phoneNumber", SqlDbType.NVarChar, 30);
            arParms[6].Value = getStringValue(phoneNumber);
            arParms[7] = new SqlParameter("@phoneExtension", SqlDbType.NVarChar, 10);
            arParms[7].Value = getStringValue(phoneExtension);
            arParms[8] = new SqlParameter("@altPhoneCountryCode", SqlDbType.NVarChar, 10);
            arParms[8].Value = getStringValue(altPhoneCountryCode);
            arParms[9] = new SqlParameter("@altPhoneNumber", SqlDbType.NVarChar, 30);
            arParms[9].Value = getStringValue(altPhoneNumber);
            arParms[10] = new SqlParameter("@altPhoneExtension", SqlDbType.NVarChar, 10);
            arParms[10].Value = getStringValue(altPhoneExtension);
            arParms[11] = new SqlParameter("@faxCountryCode", SqlDbType.NVarChar, 10);
            arParms[11].Value = getStringValue(faxCountryCode);
            arParms[12] = new SqlParameter("@faxNumber", SqlDbType.NVarChar, 30);
            arParms[12].Value = getStringValue(faxNumber);
            arParms[13] = new SqlParameter("@faxExtension", SqlDbType.NVarChar, 10);
            arParms[13].Value = getStringValue(faxExtension);
            arParms[14] = new SqlParameter("@email", SqlDbType.NVarChar, 100);
            arParms[14].Value = getStringValue(email);
            arParms[15] = new SqlParameter("@address1", SqlDbType.NVarChar, 100);
            arParms[15].Value = getStringValue(address1);
            arParms[16] = new SqlParameter("@address2", SqlDbType.NVarChar, 100);
            arParms[16].Value = getStringValue(address2);
            arParms[17] = new SqlParameter("@address3", SqlDbType.NVarChar, 100);
            arParms[17].Value = getStringValue(address3);
            arParms[18] = new SqlParameter("@city", SqlDbType.NVarChar, 50);
            arParms[18].Value = getStringValue(city);
            arParms[19] = new SqlParameter("@countryID", SqlDbType.Int);
            // The country arrives as text: "12" is sent as 12, while "", "abc" or a sentinel
            // becomes NULL.
            arParms[19].Value = getIDValue(countryID);
            arParms[20] = new SqlParameter("@territoryID", SqlDbType.Int);
            // The SELECT placeholder of the territory list means no territory.
            arParms[20].Value = getIDValue(territoryID);
            arParms[21] = new SqlParameter("@postalCode", SqlDbType.NVarChar, 20);
            arParms[21].Value = getStringValue(postalCode);

            // Shares the command with saveReservationDetails, so this overwrites its procedure
            // name and runs inside the same transaction. ExecuteNonQuery's row count is ignored.
            cmd.CommandText = "save_reservation_contact";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, cmd);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// An ID of -1 (or 0, the unset value of the code lists) is stored as NULL.
        /// </summary>
        private static object getIDValue(int id)
        {
            // Example: getIDValue(5) sends 5, while DefaultIDMinusOne or DEFAULTIDZERO sends
            // DBNull.Value. The cast to object boxes id so both branches share one type.
            return id == innConstants.DefaultIDMinusOne || id == innConstants.DEFAULTIDZERO ? (object)DBNull.Value : id;
        }

        /// <summary>
        /// An ID held as text: empty, "-1" or anything not numeric is stored as NULL.
        /// </summary>
        private static object getIDValue(string id)
        {
            // Example: "12" becomes 12; "12.5", "" or null fail TryParse and become NULL; "-1"
            // parses and then meets the int overload's sentinel rule.
            int value;
            return int.TryParse(id, out value) ? getIDValue(value) : DBNull.Value;
        }

        private static object getStringValue(string value)
        {
            // Only null becomes DBNull.Value; "" and whitespace are kept and stored as they are,
            // not as NULL.
            return value == null ? (object)DBNull.Value : value;
        }
        /// <summary>
        /// The command is optional so the same look-up serves both a running save, which passes its
        /// command, and a plain read, which does not.
        /// </summary>
        public int getConfirmationNo(int reservationID, SqlCommand cmd = null)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            // Within a save the number is read on the caller's command and transaction.
            if (cmd != null)
            {
                cmd.CommandText = "get_confirmation_no";
                cmd.CommandType = CommandType.StoredProcedure;
                setParametersToSqlCommand(arParms, cmd);
                // ExecuteScalar returns null when the procedure gives no row, and
                // Convert.ToInt32(null) turns that into 0.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            // Without a command the number is read on ConnBraviRel, outside any transaction the
            // caller may have open.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_confirmation_no", arParms));
        }
        /// <summary>
        /// The reservation (table 0: guest, dates, status, property) and its nights with their
        /// rooms (table 1).
        /// </summary>
        public DataSet getReservationInformation(int reservationID)
        {
            // Runs on ConnBraviRel, and the caller reads both tables from the DataSet returned.
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_reservation_information", arParms);
        }
        public DataSet getPropertyDetails(int propertyID)
        {
            // The whole DataSet from get_property_details is returned; callers pick the table and
            // columns they need.
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[0].Value = propertyID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_property_details", arParms);
        }
        public DataSet getRoomDetails(int roomID)
        {
            // Looked up on ConnBraviRel, outside any transaction, with the room ID as the only
            // parameter.
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@roomID", SqlDbType.Int);
            arParms[0].Value = roomID;
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_room_details", arParms);
        }
        public DataTable getRoomsAvailable(string adults, string children, string startDate, string endDate, string propertyID, string roomClassID, string sourceID, string clientID, int assignRoom, string promoCode)
        {
            // Builds its own ten parameters rather than using getConcurrencyParameters, and sends
            // children separately instead of a persons total.
            SqlParameter[] arParms = new SqlParameter[10];
            arParms[0] = new SqlParameter("@adults", SqlDbType.Int);
            arParms[0].Value = Convert.ToInt32(adults);
            arParms[1] = new SqlParameter("@children", SqlDbType.Int);
            // An empty children string is 0 here: adults "2" with children "" sends 2 and 0.
            arParms[1].Value = children == string.Empty ? 0 : Convert.ToInt32(children);
            arParms[2] = new SqlParameter("@dateStart", SqlDbType.DateTime);
            // Both dates go through getServerDate before parsing, as in saveReservationDetails.
            arParms[2].Value = Convert.ToDateTime(getServerDate(startDate));
            arParms[3] = new SqlParameter("@dateEnd", SqlDbType.DateTime);
            arParms[3].Value = Convert.ToDateTime(getServerDate(endDate));
            arParms[4] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[4].Value = Convert.ToInt32(propertyID);
            arParms[5] = new SqlParameter("@roomClassID", SqlDbType.Int);
            arParms[5].Value = Convert.ToInt32(roomClassID);
            arParms[6] = new SqlParameter("@sourceID", SqlDbType.Int);
            arParms[6].Value = Convert.ToInt32(sourceID);
            arParms[7] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[7].Value = Convert.ToInt32(clientID);
            arParms[8] = new SqlParameter("@assignRoom", SqlDbType.Int);
            arParms[8].Value = assignRoom;
            arParms[9] = new SqlParameter("@ratePromoCode", SqlDbType.NVarChar, 50);
            arParms[9].Value = string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode;
            // Only the first result table is kept; any other result set the procedure returns is
            // dropped.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rooms_available", arParms).Tables[0];
        }
        /// <summary>
        /// True when no reservation holds the room on a night from dateStart up to dateEnd.
        /// </summary>
        public bool checkSyndicateRooms(DateTime dateStart, DateTime dateEnd, int roomID)
        {
            // The dates are sent as given, time of day included; no .Date is taken here.
            SqlParameter[] arParms = new SqlParameter[3];
            arParms[0] = new SqlParameter("@dateStart", SqlDbType.DateTime);
            arParms[0].Value = dateStart;
            arParms[1] = new SqlParameter("@dateEnd", SqlDbType.DateTime);
            arParms[1].Value = dateEnd;
            arParms[2] = new SqlParameter("@roomID", SqlDbType.Int);
            arParms[2].Value = roomID;
            // Convert.ToBoolean on the scalar gives false when no row comes back, since null
            // converts to false, and true for any non-zero number.
            return Convert.ToBoolean(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "check_syndicate_rooms", arParms));
        }
        public void changeReservationStatusValue(int reservationID, int statusValue, int userID)
        {
            // Runs on ConnBraviRel, so the change is written at once and outside any transaction
            // the caller holds.
            SqlParameter[] arParms = new SqlParameter[3];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@statusID", SqlDbType.Int);
            arParms[1].Value = statusValue;
            arParms[2] = new SqlParameter("@userID", SqlDbType.Int);
            arParms[2].Value = userID;
            SqlHelper.ExecuteNonQuery(ConnBraviRel, CommandType.StoredProcedure, "change_reservation_status", arParms);
        }
        public void changeReservationStatusAndCreditLimitValue(int reservationID, int statusValue, int userID, double creditLimit)
        {
            SqlParameter[] arParms = new SqlParameter[4];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@statusID", SqlDbType.Int);
            arParms[1].Value = statusValue;
            arParms[2] = new SqlParameter("@userID", SqlDbType.Int);
            arParms[2].Value = userID;
            arParms[3] = new SqlParameter("@creditLimit", SqlDbType.Decimal);
            // The double credit limit becomes a decimal: it is rounded to 15 significant digits,
            // and NaN or infinity throws OverflowException.
            arParms[3].Value = Convert.ToDecimal(creditLimit);
            SqlHelper.ExecuteNonQuery(ConnBraviRel, CommandType.StoredProcedure, "change_reservation_status_and_credit_limit", arParms);
        }
        public void excludeRoomsForReservation(int reservationID, string excludeRoomDates, int mode, int userID, SqlCommand cmd)
        {
            // mode is sent as @statusID, and excludeRoomDates as @dateEffective, passed through
            // unchanged.
            SqlParameter[] arParms = new SqlParameter[4];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@statusID", SqlDbType.Int);
            arParms[1].Value = mode;
            // VarChar is given no size, so the size is taken from the value and long date lists
            // are sent whole.
            arParms[2] = new SqlParameter("@dateEffective", SqlDbType.VarChar);
            arParms[2].Value = excludeRoomDates;
            arParms[3] = new SqlParameter("@userID", SqlDbType.Int);
            arParms[3].Value = userID;
            // On the caller's command, so this runs in the same transaction as the other
            // command-based writes made through it.
            cmd.CommandText = "update_reservation_status";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, cmd);
            cmd.ExecuteNonQuery();
        }
        public void deleteRoomsForThisReservation(int reservationID, SqlCommand cmd)
        {
            // Needs a command from the caller; there is no connection form of this delete.
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            cmd.CommandText = "delete_rooms_for_reservation";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(arParms, cmd);
            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// The rooms free on every night of the stay that getConcurrencyParameters describes; the
        /// nights the reservation (reservationID, also in the parameters) holds count as free.
        /// </summary>
        public DataTable GetCommonlyAvailableRoomsForThatDateRange(SqlParameter[] parameters, int reservationID, SqlCommand cmd)
        {
            // Only the procedure name differs from GetAvaliableRoomsForEachDay; getAvailableRooms
            // does the rest, and the procedure sees only what is in parameters.
            return getAvailableRooms("get_commonly_available_rooms", parameters, cmd);
        }
        /// <summary>
        /// The same, night by night: a row (dateEffective, room) for each night and each room free
        /// on it.
        /// </summary>
        public DataTable GetAvaliableRoomsForEachDay(SqlParameter[] parameters, int reservationID, SqlCommand cmd = null)
        {
            // With no command given, the look-up runs on ConnBraviRel outside any transaction.
            return getAvailableRooms("get_available_rooms_for_each_day", parameters, cmd);
        }

        /// <summary>
        /// Runs an availability look-up on the caller's command (and so in its transaction) when
        /// one is given, else on the connection.
        /// </summary>
        private DataTable getAvailableRooms(string procedureName, SqlParameter[] parameters, SqlCommand cmd)
        {
            // Connection form: SqlHelper runs the procedure and only the first result table is
            // kept.
            if (cmd == null)
            {
                return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, procedureName, parameters).Tables[0];
            }
            // Command form: the procedure name and parameters replace whatever the caller's
            // command held, and Fill reads the first result set into a new table.
            cmd.CommandText = procedureName;
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(parameters, cmd);
            DataTable dtRooms = new DataTable();
            new SqlDataAdapter(cmd).Fill(dtRooms);
            return dtRooms;
        }
        /// <summary>
        /// Makes the reservation tax exempt from exemptFrom to exemptTo (both included), set at
        /// currentDate; with isUpdateFolio 1 the taxes on its folios for those nights are voided
        /// too.
        /// </summary>
        public void setExemption(int reservationID, int isUpdateFolio, DateTime exemptFrom, DateTime exemptTo, DateTime currentDate, SqlConnection conn)
        {
            // Runs on the connection passed in. The dates are sent as given, so any time part goes
            // to the procedure too.
            SqlParameter[] arParms = new SqlParameter[5];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@isUpdateFolio", SqlDbType.Int);
            arParms[1].Value = isUpdateFolio;
            arParms[2] = new SqlParameter("@exemptFrom", SqlDbType.DateTime);
            arParms[2].Value = exemptFrom;
            arParms[3] = new SqlParameter("@exemptTo", SqlDbType.DateTime);
            arParms[3].Value = exemptTo;
            arParms[4] = new SqlParameter("@currentDate", SqlDbType.DateTime);
            arParms[4].Value = currentDate;
            SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "set_exemption", arParms);
        }
        /// <summary>
        /// The taxes on the reservation's folios for the nights from exemptFrom to exemptTo: what
        /// an exemption over them takes off.
        /// </summary>
        public DataSet getFolioItemsForExemption(int reservationID, DateTime exemptFrom, DateTime exemptTo, SqlConnection conn)
        {
            // Takes the same reservation and range as setExemption, without the update flag and
            // current date.
            SqlParameter[] arParms = new SqlParameter[3];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@exemptFrom", SqlDbType.DateTime);
            arParms[1].Value = exemptFrom;
            arParms[2] = new SqlParameter("@exemptTo", SqlDbType.DateTime);
            arParms[2].Value = exemptTo;
            return SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_folio_items_for_exemption", arParms);
        }
        /// <summary>
        /// Runs inside the caller's transaction. Both overloads send the same two parameters, built
        /// by getDefaultStatusParameters.
        /// </summary>
        public int getDefaultStatusValue(int sourceID, int propertyID, SqlCommand cmd)
        {
            cmd.CommandText = "get_default_status";
            cmd.CommandType = CommandType.StoredProcedure;
            setParametersToSqlCommand(getDefaultStatusParameters(sourceID, propertyID), cmd);
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
        public int getDefaultStatusValue(int sourceID, int propertyID, SqlConnection conn)
        {
            // Connection form of the same look-up. As with the command form, a procedure with no
            // row gives 0.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(conn, CommandType.StoredProcedure, "get_default_status", getDefaultStatusParameters(sourceID, propertyID)));
        }

        /// <summary>
        /// A new array on every call keeps the overloads from sharing SqlParameter objects, since a
        /// SqlParameter can belong to only one parameter collection at a time.
        /// </summary>
        private static SqlParameter[] getDefaultStatusParameters(int sourceID, int propertyID)
        {
            SqlParameter[] arParms = new SqlParameter[2];
            arParms[0] = new SqlParameter("@sourceID", SqlDbType.Int);
            arParms[0].Value = sourceID;
            arParms[1] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[1].Value = propertyID;
            return arParms;
        }
        /// <summary>
        /// The keys waiting at the routing station for the terminal's key encoder.
        /// </summary>
        public DataSet getKeyInformation(string toStationNumber, string terminalNumber, int propertyID, SqlConnection conn, int keyLink)
        {
            // Get and remove send the same four parameters, each call with its own fresh array
            // from getKeyParameters.
            return SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_key_information", getKeyParameters(toStationNumber, terminalNumber, propertyID, keyLink));
        }
        /// <summary>
        /// Takes those keys off the station.
        /// </summary>
        public void removeKeyInformation(string toStationNumber, string terminalNumber, int propertyID, SqlConnection conn, int keyLink)
        {
            SqlHelper.ExecuteNonQuery(conn, CommandType.StoredProcedure, "remove_key_information", getKeyParameters(toStationNumber, terminalNumber, propertyID, keyLink));
        }

        private static SqlParameter[] getKeyParameters(string toStationNumber, string terminalNumber, int propertyID, int keyLink)
        {
            // The station and terminal are NVarChar(20); a longer value is cut to 20 characters
            // when sent.
            SqlParameter[] arParms = new SqlParameter[4];
            arParms[0] = new SqlParameter("@toStationNumber", SqlDbType.NVarChar, 20);
            arParms[0].Value = toStationNumber;
            arParms[1] = new SqlParameter("@terminalNumber", SqlDbType.NVarChar, 20);
            arParms[1].Value = terminalNumber;
            arParms[2] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[2].Value = propertyID;
            arParms[3] = new SqlParameter("@keyLink", SqlDbType.Int);
            arParms[3].Value = keyLink;
            return arParms;
        }
        /// <summary>
        /// At check-out, when confirmed (isConfirm 1), posts the pending items of the reservation's
        /// folios and the item that carries its balance to an account (autoTransferFItemID).
        /// </summary>
        public void postFoliosOnCheckOut(int reservationID, int userID, Guid autoTransferFItemID, int isConfirm)
        {
            // Runs on ConnBraviRel. The item ID is a Guid sent as UniqueIdentifier, and isConfirm
            // is an Int rather than a Bit.
            SqlParameter[] arParms = new SqlParameter[4];
            arParms[0] = new SqlParameter("@reservationID", SqlDbType.Int);
            arParms[0].Value = reservationID;
            arParms[1] = new SqlParameter("@userID", SqlDbType.Int);
            arParms[1].Value = userID;
            arParms[2] = new SqlParameter("@autoTransferFItemID", SqlDbType.UniqueIdentifier);
            arParms[2].Value = autoTransferFItemID;
            arParms[3] = new SqlParameter("@isConfirm", SqlDbType.Int);
            arParms[3].Value = isConfirm;
            SqlHelper.ExecuteNonQuery(ConnBraviRel, CommandType.StoredProcedure, "post_folios_on_checkout", arParms);
        }
        /// <summary>
        /// The CRS named so, or -1.
        /// </summary>
        public int getInnCenterCrsId(string crsName)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@crsName", SqlDbType.NVarChar, 50);
            arParms[0].Value = crsName;
            // When the procedure returns no row, Convert.ToInt32(null) gives 0.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_innCenter_crs_id", arParms));
        }
        public int getInnCenterCrsCCTypeId(int crsID, int clientID, string crsCCTypeName)
        {
            // Credit card types are scoped by client only; the property is sent as
            // DefaultIDMinusOne.
            return getCrsMappedID(crsID, "CCType", crsCCTypeName, clientID, innConstants.DefaultIDMinusOne);
        }
        public string getinnCenterRatePlanListValueByCrsRatePlanCode(int crsID, string ratePlanCode, int clientID)
        {
            // Convert.ToString(null) is "", so an unmapped rate plan code gives an empty string,
            // not DefaultIDMinusOne.
            return Convert.ToString(getCrsMappedValue(crsID, "RatePlan", ratePlanCode, clientID, innConstants.DefaultIDMinusOne));
        }
        public int getinnCenterRoomClassIdByCrsRoomTypeCode(int crsID, string roomTypeCode, string propertyID)
        {
            // Room types are scoped by property only; the property text is parsed with
            // Convert.ToInt32 and the client is sent as DefaultIDMinusOne.
            return getCrsMappedID(crsID, "RoomType", roomTypeCode, innConstants.DefaultIDMinusOne, Convert.ToInt32(propertyID));
        }
        /// <summary>
        /// The CRS room type code of the room class, or an empty string.
        /// </summary>
        public string getCrsRoomTypeCodeByinnCenterRoomClassId(int crsID, string roomClassID, string propertyID)
        {
            // Maps the other way, from a local room class to a CRS code, through get_crs_code. The
            // local value is sent as text and no client is sent.
            SqlParameter[] arParms = new SqlParameter[4];
            arParms[0] = new SqlParameter("@crsID", SqlDbType.Int);
            arParms[0].Value = crsID;
            arParms[1] = new SqlParameter("@codeType", SqlDbType.NVarChar, 20);
            arParms[1].Value = "RoomType";
            arParms[2] = new SqlParameter("@innCenterValue", SqlDbType.NVarChar, 50);
            arParms[2].Value = roomClassID;
            arParms[3] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[3].Value = Convert.ToInt32(propertyID);
            // Convert.ToString gives "" both for no row and for a NULL value.
            return Convert.ToString(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_crs_code", arParms));
        }
        public int getinnCenterResStatusIdByCrsResStatusId(int crsID, string crsStatusCode)
        {
            // Reservation statuses are scoped neither by client nor by property.
            return getCrsMappedID(crsID, "ResStatus", crsStatusCode, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne);
        }
        public int getinnCenterSourceIdByCrsSourceId(int crsID, string crsSourceID, int clientID)
        {
            // Sources are scoped by client; the property is sent as DefaultIDMinusOne.
            return getCrsMappedID(crsID, "Source", crsSourceID, clientID, innConstants.DefaultIDMinusOne);
        }
        public int GetPropertyIdInfo(int crsID, string crsPropertyID)
        {
            // Properties, chain codes and origin codes below are all mapped with both client and
            // property sent as DefaultIDMinusOne.
            return getCrsMappedID(crsID, "Property", crsPropertyID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne);
        }
        public int GetListIdInfoBasedonCrsChainCode(int crsID, string crsChainCode)
        {
            return getCrsMappedID(crsID, "ChainCode", crsChainCode, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne);
        }
        public int GetListIdInfoBasedonOrigionCode(int crsID, string originCode)
        {
            return getCrsMappedID(crsID, "OriginCode", originCode, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne);
        }

        /// <summary>
        /// What a CRS code of the given kind (codeType) stands for here, for the client and the
        /// property (-1: any); null when the code is not mapped.
        /// </summary>
        private object getCrsMappedValue(int crsID, string codeType, string crsCode, int clientID, int propertyID)
        {
            SqlParameter[] arParms = new SqlParameter[5];
            arParms[0] = new SqlParameter("@crsID", SqlDbType.Int);
            arParms[0].Value = crsID;
            arParms[1] = new SqlParameter("@codeType", SqlDbType.NVarChar, 20);
            arParms[1].Value = codeType;
            arParms[2] = new SqlParameter("@crsCode", SqlDbType.NVarChar, 50);
            arParms[2].Value = crsCode;
            arParms[3] = new SqlParameter("@clientID", SqlDbType.Int);
            arParms[3].Value = clientID;
            arParms[4] = new SqlParameter("@propertyID", SqlDbType.Int);
            arParms[4].Value = propertyID;
            // ExecuteScalar returns the first column of the first row, or null when the procedure
            // returns no row.
            return SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_crs_mapped_value", arParms);
        }

        /// <summary>
        /// The same as an ID: -1 when the code is not mapped.
        /// </summary>
        private int getCrsMappedID(int crsID, string codeType, string crsCode, int clientID, int propertyID)
        {
            // Example: a mapped code whose value is 7 returns 7; an unknown code brings back null
            // and returns DefaultIDMinusOne.
            object value = getCrsMappedValue(crsID, codeType, crsCode, clientID, propertyID);
            return value == null ? innConstants.DefaultIDMinusOne : Convert.ToInt32(value);
        }
        /// <summary>
        /// The state, by code or name, and its country (stateID, countryID); no row for an unknown
        /// state.
        /// </summary>
        public DataTable getStateIdAndCountryIdBasedOnState(string state)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@state", SqlDbType.NVarChar, 100);
            arParms[0].Value = state;
            // Only the first result table is returned, with one row per match and none when
            // nothing matches.
            return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_state_and_country_id", arParms).Tables[0];
        }
        /// <summary>
        /// The state's ID, or -1 for an unknown state.
        /// </summary>
        public int getStateIdBasedOnState(string state)
        {
            // Runs the procedure once. A caller needing both the state and its country can call
            // getStateIdAndCountryIdBasedOnState once instead of this and
            // getCountryIdBasedOnState.
            DataTable dtState = getStateIdAndCountryIdBasedOnState(state);
            return dtState.Rows.Count == 0 ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtState.Rows[0]["stateID"]);
        }
        /// <summary>
        /// The country of the state, or -1 for an unknown state.
        /// </summary>
        public int getCountryIdBasedOnState(string state)
        {
            // Reads the first matching row only, the same way getStateIdBasedOnState does.
            DataTable dtState = getStateIdAndCountryIdBasedOnState(state);
            return dtState.Rows.Count == 0 ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtState.Rows[0]["countryID"]);
        }
        /// <summary>
        /// The country, by code or name, or -1.
        /// </summary>
        public int getCountryIdInfoBasedonCountry(string country)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@country", SqlDbType.NVarChar, 100);
            arParms[0].Value = country;
            // When no row comes back, Convert.ToInt32(null) gives 0.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_country_id", arParms));
        }
        /// <summary>
        /// The country's name, or an empty string for an unknown ID.
        /// </summary>
        public string getCountryNameBasedonCountryId(string countryID)
        {
            SqlParameter[] arParms = new SqlParameter[1];
            arParms[0] = new SqlParameter("@countryID", SqlDbType.Int);
            // The ID arrives as text: a null gives 0, and non-numeric text throws FormatException
            // before any query runs.
            arParms[0].Value = Convert.ToInt32(countryID);
            return Convert.ToString(SqlHelper.ExecuteScalar(ConnBraviRel, CommandType.StoredProcedure, "get_country_name", arParms));
        }
        /// <summary>
        /// The nightly amount of a derived rate for the party over fromDate to toDate (departure),
        /// from get_derived_rates: its effective amount over its interval. Empty when the derived
        /// rate is not offered then.
        /// </summary>
        public string GetRevisedDerivedRate(string clientID, string propertyID, int roomClassID, int sourceID, DateTime fromDate, DateTime toDate, int adults, int children, string promoCode, int derivedRateID, SqlConnection conn)
        {
            // These parameters use SqlParameter(name, value), so each type is inferred from the
            // value rather than given.
            SqlParameter[] paramsDerivedRates = new SqlParameter[13];
            paramsDerivedRates[0] = new SqlParameter("@adults", adults);
            // Persons is adults plus children: 2 adults and 1 child send 3.
            paramsDerivedRates[1] = new SqlParameter("@persons", adults + children);
            paramsDerivedRates[2] = new SqlParameter("@dateArrived", fromDate);
            paramsDerivedRates[3] = new SqlParameter("@dateDeparted", toDate);
            paramsDerivedRates[4] = new SqlParameter("@sourceID", sourceID);
            // Town, room and rate plan are sent as DefaultIDMinusOne and the folio item date as
            // NULL, so only the party, stay, source, client, property, room class and promo code
            // narrow the result.
            paramsDerivedRates[5] = new SqlParameter("@townID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[6] = new SqlParameter("@clientID", Convert.ToInt32(clientID));
            paramsDerivedRates[7] = new SqlParameter("@propertyID", Convert.ToInt32(propertyID));
            paramsDerivedRates[8] = new SqlParameter("@roomClassID", roomClassID);
            paramsDerivedRates[9] = new SqlParameter("@roomID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[10] = new SqlParameter("@FolioItemDate", DBNull.Value);
            paramsDerivedRates[11] = new SqlParameter("@ratePlanID", innConstants.DefaultIDMinusOne);
            paramsDerivedRates[12] = new SqlParameter("@ratePromoCode", string.IsNullOrEmpty(promoCode) ? (object)DBNull.Value : promoCode);
            DataSet dsDerivedRates = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, "get_derived_rates", paramsDerivedRates);
            // The filter is built from an int, so no quoting is needed; when several rows match,
            // only the first is used.
            DataRow[] rows = dsDerivedRates.Tables[0].Select("derivedrateId = " + derivedRateID);
            if (rows.Length == 0)
            {
                return string.Empty;
            }
            // Example: effectiveAmount 300 over rateInterval 3 gives "100"; 250 over 3 gives a
            // long decimal fraction. A zero interval throws DivideByZeroException, and ToString
            // uses the current culture's decimal separator.
            return (Convert.ToDecimal(rows[0]["effectiveAmount"]) / Convert.ToInt32(rows[0]["rateInterval"])).ToString();
        }
    }
}
