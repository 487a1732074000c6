/*
 * Fills a Reservation's fields from database result tables or from a room block, and builds the
 * room-assignment and folio objects that hang off it. Reservation details come from the first row
 * of a result table, or, for a group placeholder, from RoomBlock stay information plus session
 * values. Mailing and billing contacts come from a two-row table, or are blanked for groups. Room
 * details are loaded after the reservation dates and guest counts, because every RoomAssignment
 * copies startDate, endDate, adults and childern; that load ends by rebuilding the positional
 * reservDetails list. The fillRoomAssignmentObjectList overloads all lead to one builder, either
 * filling default block and room set IDs or looking up the rate through a FolioClass.
 * createDefaultFolio sets up the master folio, copying settings from the stored default folio when
 * the reservation already exists.
 */
namespace braviRel
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Web;
    using System.Collections;
    using System.Web.SessionState;

    #endregion
    /// <summary>
    /// Reservation and Group Reservation Information is maintained by this class
    /// </summary>
    public partial class Reservation : taldeNiaBase
    {
        #region Methods
        /// <summary>
        /// To Load the Object with the following details:
        /// 
        /// 1.Reservation Info
        /// 2.Billing Information
        /// </summary>
        /// <param name="dtReservationDetails">This contains the datatable of reservation results</param>
        /// <param name="bAllResDetails">This boolean parameter determine if all the reservation details should be loaded.</param>
        private void loadReservationDetails(DataTable dtReservationDetails, bool bAllResDetails)
        {
            // Every field is read from Rows[0] only, so the table needs at least one row and any
            // further rows are ignored. An empty table throws IndexOutOfRangeException. A null
            // statusID becomes the string "1".
            this.statusID = Convert.IsDBNull(dtReservationDetails.Rows[0]["statusID"]) ? "1" : dtReservationDetails.Rows[0]["statusID"].ToString();
            this.confirmationNumber = dtReservationDetails.Rows[0]["confirmationNumber"].ToString();
            this.guestFirstName = dtReservationDetails.Rows[0]["guestFirstName"].ToString();
            this.guestLastName = dtReservationDetails.Rows[0]["guestLastName"].ToString();
            // Nullable ID columns fall back to innConstants.DefaultIDMinusOne. Non-null values go
            // through ToString and Convert.ToInt32, so they must hold integer text.
            this.frequentGuestID = Convert.IsDBNull(dtReservationDetails.Rows[0]["frequentGuestID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["frequentGuestID"].ToString());
			this.companyName = dtReservationDetails.Rows[0]["companyName"].ToString();
			this.travelAgentName = dtReservationDetails.Rows[0]["travelAgentAccountName"].ToString();
			// accountID keeps the column as a string and uses DefaultIDMinusOneString for null.
			this.accountID = Convert.IsDBNull(dtReservationDetails.Rows[0]["accountID"]) ? innConstants.DefaultIDMinusOneString : dtReservationDetails.Rows[0]["accountID"].ToString();
            // companyID is read from the same accountID column as the line above, converted to
            // int. The two fields therefore carry the same account value, one as a string and one
            // as an int.
            this.companyID = Convert.IsDBNull(dtReservationDetails.Rows[0]["accountID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["accountID"].ToString());
            this.travelAgentID = Convert.IsDBNull(dtReservationDetails.Rows[0]["travelAgentID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["travelAgentID"].ToString());
            this.houseAccountID = Convert.IsDBNull(dtReservationDetails.Rows[0]["houseAccountID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["houseAccountID"].ToString());
            this.gcAccountID = Convert.IsDBNull(dtReservationDetails.Rows[0]["gcAccountID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["gcAccountID"].ToString());
            this.gcID = Convert.IsDBNull(dtReservationDetails.Rows[0]["gcID"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(dtReservationDetails.Rows[0]["gcID"].ToString());
			this.specialInstructions = dtReservationDetails.Rows[0]["specialInstructions"].ToString();
			// DBNull.ToString() returns an empty string, so both a null and an empty sourceID
			// yield 0. Any other value must parse as an integer.
			this.sourceID = dtReservationDetails.Rows[0]["sourceID"].ToString() == string.Empty ? 0 : Convert.ToInt32(dtReservationDetails.Rows[0]["sourceID"].ToString());
            // The direct cast needs a non-null boolean in useMailingInfo; DBNull there throws
            // InvalidCastException.
            this.isUsemailInfoChecked = (bool)dtReservationDetails.Rows[0]["useMailingInfo"];
			this.doNotMove = dtReservationDetails.Rows[0]["doNotMove"].ToString();
            // isGroup is true only when the column is non-null and converts to true, so a null
            // reads as false. taxExempt below follows the same rule.
            this.isGroup = !Convert.IsDBNull(dtReservationDetails.Rows[0]["isGroup"]) && Convert.ToBoolean(dtReservationDetails.Rows[0]["isGroup"]);
            // The chained assignment gives m_OldCreditCard, billingAccountNo and m_TokenNumber the
            // same string, so the stored account number is also the starting value of the other
            // two. The value from Utils.getValueForDataColumn is converted to text, and the empty
            // case stays string.Empty.
            this.m_OldCreditCard = this.billingAccountNo = this.m_TokenNumber = Convert.ToString(Utils.getValueForDataColumn(dtReservationDetails.Rows[0]["billingAccountNumber"])) == string.Empty ? string.Empty : Utils.getValueForDataColumn(dtReservationDetails.Rows[0]["billingAccountNumber"]).ToString();
			this.ccLast4digits = Convert.ToString(Utils.getValueForDataColumn(dtReservationDetails.Rows[0]["cclast4digits"])) == string.Empty ? string.Empty : Utils.getValueForDataColumn(dtReservationDetails.Rows[0]["cclast4digits"]).ToString();
            this.billingCCExpDate = dtReservationDetails.Rows[0]["dateExpiration"].ToString();
            this.isTaxExempt = !Convert.IsDBNull(dtReservationDetails.Rows[0]["taxExempt"]) && Convert.ToBoolean(dtReservationDetails.Rows[0]["taxExempt"].ToString());
			this.taxExemptID = dtReservationDetails.Rows[0]["taxExemptID"].ToString();
			this.billingCvvCode = dtReservationDetails.Rows[0]["cvvCode"].ToString();
            // numberOfAdults and numberOfChildren are not null-checked. A null becomes an empty
            // string, and Convert.ToInt32 then throws FormatException.
            this.adults = Convert.ToInt32(dtReservationDetails.Rows[0]["numberOfAdults"].ToString());
            this.childern = Convert.ToInt32(dtReservationDetails.Rows[0]["numberOfChildren"].ToString());
			// Stored date text passes through getClientDate before Convert.ToDateTime. The room
			// assignments and the night count in setReservDetailslist are later derived from these
			// two fields.
			this.startDate = Convert.ToDateTime(getClientDate(dtReservationDetails.Rows[0]["dateStart"].ToString()));
			this.endDate = Convert.ToDateTime(getClientDate(dtReservationDetails.Rows[0]["dateEnd"].ToString()));
            this.earlyCheckOut = Convert.IsDBNull(dtReservationDetails.Rows[0]["earlyCheckOut"].ToString()) ? string.Empty : dtReservationDetails.Rows[0]["earlyCheckOut"].ToString();
            this.billingTypeId = dtReservationDetails.Rows[0]["billingTypeID"].ToString();
            this.billingTypeName = dtReservationDetails.Rows[0]["billingTypeName"].ToString();
            this.PaymentReferenceID = dtReservationDetails.Rows[0]["paymentReferenceID"].ToString();
            this.guestSalutation = Convert.IsDBNull(dtReservationDetails.Rows[0]["Salutation"].ToString()) ? string.Empty : dtReservationDetails.Rows[0]["Salutation"].ToString().Trim();
            // Segment and referral values default to 0 on null; non-null values are converted
            // directly, not through text.
            this.marketSegmentValue = Convert.IsDBNull(dtReservationDetails.Rows[0]["marketSegmentValue"]) ? 0 : Convert.ToInt32(dtReservationDetails.Rows[0]["marketSegmentValue"]);
            this.referralsValue = Convert.IsDBNull(dtReservationDetails.Rows[0]["referralsValue"]) ? 0 : Convert.ToInt32(dtReservationDetails.Rows[0]["referralsValue"]);
            //To handle null value of column UserUpdate.
            this.userId = this.userUpdate = Convert.IsDBNull(dtReservationDetails.Rows[0]["UserUpdate"]) ? 0 : Convert.ToInt32(dtReservationDetails.Rows[0]["UserUpdate"]);
            // A null dateupdate falls back to the current time, passed through the same
            // getClientDate conversion. dateUpdate, dateLastUpdated and userUpdateDate therefore
            // go through the same conversion either way.
            this.dateUpdate = Convert.IsDBNull(dtReservationDetails.Rows[0]["dateupdate"]) ? Convert.ToDateTime(getClientDate(DateTime.Now.ToString())) : Convert.ToDateTime(getClientDate(dtReservationDetails.Rows[0]["dateupdate"].ToString()));
            this.dateLastUpdated = this.dateUpdate;
            // A null login ID gives an empty user name.
            this.userUpdateName = Convert.IsDBNull(dtReservationDetails.Rows[0]["loginid"]) ? string.Empty : dtReservationDetails.Rows[0]["loginid"].ToString();
            this.userUpdateDate = Convert.IsDBNull(dtReservationDetails.Rows[0]["dateupdate"]) ? Convert.ToDateTime(getClientDate(DateTime.Now.ToString())) : Convert.ToDateTime(getClientDate(dtReservationDetails.Rows[0]["dateupdate"].ToString()));
            // Rate plan ID, rate plan name and promo code each become empty strings on null.
            this.ratePlanID = Convert.IsDBNull(dtReservationDetails.Rows[0]["rateplanid"]) ? string.Empty : Convert.ToString(dtReservationDetails.Rows[0]["rateplanid"]);
			this.RatePlanName = Convert.IsDBNull(dtReservationDetails.Rows[0]["rateplanName"]) ? string.Empty : Convert.ToString(dtReservationDetails.Rows[0]["rateplanName"]);
			this.promoCode = Convert.IsDBNull(dtReservationDetails.Rows[0]["ratePromoCode"]) ? string.Empty : Convert.ToString(dtReservationDetails.Rows[0]["ratePromoCode"]);
            this.extConfirmationNumber = Convert.ToString(Utils.getValueForDataColumn(dtReservationDetails.Rows[0]["extConfirmationNumber"]));
			// blockID stays a string and uses DefaultIDMinusOneString when the column is null.
			this.blockID = Convert.IsDBNull(dtReservationDetails.Rows[0]["blockID"]) ? innConstants.DefaultIDMinusOneString : dtReservationDetails.Rows[0]["blockID"].ToString();
            // isBlockedRes and isPickedRes are parsed from text with no null check, so both
            // columns must hold integer text.
            this.IsBlockedRes = Convert.ToInt32(dtReservationDetails.Rows[0]["isBlockedRes"].ToString());
            this.IsPickedRes = Convert.ToInt32(dtReservationDetails.Rows[0]["isPickedRes"].ToString());
			// A null block status becomes DefaultIDMinusOneString; a null segment or referral name
			// becomes empty.
			this.RoomBlockStatus = Convert.IsDBNull(dtReservationDetails.Rows[0]["blockRes_status"]) ? innConstants.DefaultIDMinusOneString : Convert.ToString(dtReservationDetails.Rows[0]["blockRes_status"]);
            this.marketsegmentName = Convert.IsDBNull(dtReservationDetails.Rows[0]["marketSegment"]) ? string.Empty : Convert.ToString(dtReservationDetails.Rows[0]["marketSegment"]);
            this.referralName = Convert.IsDBNull(dtReservationDetails.Rows[0]["referral"]) ? string.Empty : Convert.ToString(dtReservationDetails.Rows[0]["referral"]);
            this.CancellationNumber = dtReservationDetails.Rows[0]["cancellationNumber"].ToString();
            this.AdhocRateAmount = Convert.ToDouble(dtReservationDetails.Rows[0]["adhocRateAmount"]);
            this.TransferReservationID = Convert.ToInt32(dtReservationDetails.Rows[0]["transferResID"]);
            this.subSourceID = Convert.ToInt32(dtReservationDetails.Rows[0]["subSourceID"]);
            // Booking audit columns are read only when bAllResDetails is true. Otherwise bookedOn,
            // userBooked and userBookedName keep whatever values the object already held.
            if (bAllResDetails == true)
            {
                this.bookedOn = dtReservationDetails.Rows[0]["bookedon"].ToString();
                this.userBooked = dtReservationDetails.Rows[0]["userbooked"].ToString();
                this.userBookedName = dtReservationDetails.Rows[0]["userbookedname"].ToString();
            }
        }

        /// <summary>
        /// To Load the Object with the following details:
        /// 
        /// 1.Reservation Info
        /// </summary>
        private void loadReservationDetails(RoomBlock rBlock)
        {
            // Builds a group reservation in memory from a room block instead of from a database
            // row. The status value comes from the literal in hardCoded and is turned into a
            // string at once. Reusing hardCoded for the user ID later therefore leaves
            // ReservationStatusValue unchanged.
            int hardCoded = 13;
            this.ReservationStatusValue = hardCoded.ToString();
            // Confirmation number, company and travel agent fields get DefaultIDMinusOneString.
            // The first name is innConstants.GroupName, and the ID fields get DefaultIDMinusOne.
            this.confirmationNumber = innConstants.DefaultIDMinusOneString;
            this.guestFirstName = innConstants.GroupName;
            this.guestLastName = string.Empty;
            this.frequentGuestID = innConstants.DefaultIDMinusOne;
            this.companyName = innConstants.DefaultIDMinusOneString;
            this.travelAgentName = innConstants.DefaultIDMinusOneString;
            this.accountID = innConstants.DefaultIDMinusOneString;
            this.companyID = innConstants.DefaultIDMinusOne;
            this.travelAgentID = innConstants.DefaultIDMinusOne;
            this.houseAccountID = innConstants.DefaultIDMinusOne;
            this.specialInstructions = string.Empty;
            // sourceID comes from the session, not from the block.
            this.sourceID = SessionData.SourceID;
            this.isUsemailInfoChecked = true;
            this.doNotMove = false.ToString();
            this.isGroup = true;
            this.billingAccountNo = string.Empty;
            this.billingCCExpDate = string.Empty;
            this.isTaxExempt = false;
            this.taxExemptID = string.Empty;
            this.billingCvvCode = string.Empty;
            // Guest counts come from the block's stay information and are converted with
            // Convert.ToInt32.
            this.adults = Convert.IsDBNull(rBlock.RoomBlockStayInformation.Adults) ? 0 : Convert.ToInt32(rBlock.RoomBlockStayInformation.Adults);
            // An empty Children value is treated as 0 instead of being handed to Convert.ToInt32.
            if (rBlock.RoomBlockStayInformation.Children != string.Empty)
            {
                this.childern = Convert.IsDBNull(rBlock.RoomBlockStayInformation.Children) ? 0 : Convert.ToInt32(rBlock.RoomBlockStayInformation.Children);
            }
            else
            {
                this.childern = 0;
            }
            // Arrive and depart dates are converted directly with Convert.ToDateTime. Unlike the
            // table-based load, they do not pass through getClientDate.
            this.startDate = Convert.IsDBNull(rBlock.RoomBlockStayInformation.ArriveDate) ? DateTime.Now : Convert.ToDateTime(rBlock.RoomBlockStayInformation.ArriveDate);
            this.endDate = Convert.IsDBNull(rBlock.RoomBlockStayInformation.DepartDate) ? DateTime.Now : Convert.ToDateTime(rBlock.RoomBlockStayInformation.DepartDate);
            this.earlyCheckOut = string.Empty;
            this.billingTypeId = string.Empty;
            this.billingTypeName = string.Empty;
            this.PaymentReferenceID = string.Empty;
            this.guestSalutation = string.Empty;
            this.marketSegmentValue = 0;
            this.referralsValue = 0;
            // userId and userUpdate both take the session's user ID. The update dates are the
            // current time through getClientDate, and the user name comes from innUserContainer.
            this.userId = this.userUpdate = hardCoded = SessionData.UserID;
            this.dateUpdate = Convert.ToDateTime(getClientDate(DateTime.Now.ToString()));
            this.dateLastUpdated = this.dateUpdate;
            this.userUpdateName = innUserContainer.UserName;
            this.userUpdateDate = Convert.ToDateTime(getClientDate(DateTime.Now.ToString()));
            this.ratePlanID = Convert.IsDBNull(rBlock.RoomBlockStayInformation.RatePlanID) ? string.Empty : Convert.ToString(rBlock.RoomBlockStayInformation.RatePlanID);
            this.promoCode = Convert.IsDBNull(rBlock.RoomBlockStayInformation.PromoCode) ? string.Empty : Convert.ToString(rBlock.RoomBlockStayInformation.PromoCode);
            // The client ID also comes from the session.
            this.innClientID = SessionData.ClientID;
            this.extConfirmationNumber = string.Empty;
            //Set the adhoc rate if it is available.
            if (Convert.ToInt32(this.ratePlanID) == 574 && rBlock.AdhocRateAmount != innConstants.DEFAULTIDZERO)
            {
                this.AdhocRateAmount = rBlock.AdhocRateAmount;
            }
        }

        /// <summary>
        /// To Load the Room details into the Object with the following details
        /// </summary>
        /// <param name="dtRoomDetails"></param>
        public void loadRoomDetails(DataTable dtRoomDetails, FolioClass folioObj)
        {
            //Default values. The values will be set to zero if there is more than one records.
            if (dtRoomDetails.Rows.Count >= 1)
            {
                // Property, town, property name and client ID come from the first row whenever at
                // least one row exists; a null clientID gives 0.
                this.propertyID = Convert.ToInt32(dtRoomDetails.Rows[0]["propertyID"].ToString());
                this.townID = Convert.ToInt32(dtRoomDetails.Rows[0]["townID"].ToString());
                this.PropertyName = dtRoomDetails.Rows[0]["propertyName"].ToString();
                this.InnClientID = Convert.IsDBNull(dtRoomDetails.Rows[0]["clientID"]) ? 0 : Convert.ToInt32(dtRoomDetails.Rows[0]["clientID"]);
            }
            // Both lists are replaced with new empty ones, dropping assignments from any earlier
            // load. reservDetails is filled again by setReservDetailslist at the end.
            this.roomsAssignmentList = new ArrayList();
            this.reservDetails = new ArrayList();
            if (dtRoomDetails.Rows.Count >= 1)
            {
                for (int i = 0; i < dtRoomDetails.Rows.Count; i++)
                {
                    // Each row becomes one RoomAssignment. The reservation-level dates, adults,
                    // childern and ReservationID are used for every room, so they must already be
                    // set. Each row supplies its own room, property, block and room set values.
                    // dateEffective is shifted with getClientDate and reformatted with
                    // Global.strDateFormat. The folio overload then looks up the rate for that
                    // room on that date.
                    this.roomsAssignmentList.Add(this.fillRoomAssignmentObjectList(folioObj
                                , this.startDate.ToString(Global.strDateFormat), this.endDate.ToString(Global.strDateFormat), this.adults.ToString(), this.childern.ToString()
                                , Convert.ToString(this.ReservationID), dtRoomDetails.Rows[i]["roomClassID"].ToString(), dtRoomDetails.Rows[i]["roomID"].ToString()
                                , dtRoomDetails.Rows[i]["roomNumber"].ToString(), dtRoomDetails.Rows[i]["propertyID"].ToString(), dtRoomDetails.Rows[i]["propertyName"].ToString()
                                , DateTime.Parse(getClientDate(dtRoomDetails.Rows[i]["dateEffective"].ToString())).ToString(Global.strDateFormat) //Convert to CLT
                                ,dtRoomDetails.Rows[i]["roomClassName"].ToString(),dtRoomDetails.Rows[i]["roomDisplayName"].ToString()
                                ,dtRoomDetails.Rows[i]["blockID"].ToString(), dtRoomDetails.Rows[i]["roomSetId"].ToString()));
                }
                // checkForSplitRooms receives the whole table; with no rows, isRoomsSplit keeps
                // its previous value.
                this.isRoomsSplit = this.checkForSplitRooms(dtRoomDetails);
            }
            // The raw table is kept as savedRoomsList even when it has no rows.
            this.savedRoomsList = dtRoomDetails;
            // roomID and roomClassID name a single room only when exactly one row exists. For
            // example, two rows or zero rows both give 0 for each.
            if (dtRoomDetails.Rows.Count == 1)
            {
                this.roomID = Convert.ToInt32(dtRoomDetails.Rows[0]["roomID"].ToString());
                this.roomClassID = Convert.ToInt32(dtRoomDetails.Rows[0]["roomClassID"].ToString());
            }
            else
            {
                this.roomID = 0;
                this.roomClassID = 0;
            }
            // Rebuilds reservDetails from the fields set above, including propertyID and
            // propertyName from the first row.
            this.setReservDetailslist();
        }

        /// <summary>
        /// This function sets the value of -- ALL-- session arraylists based on the object values.
        /// This is used while preparing the details for the Database to Save the Object.Note that it has no calling 
        /// relation to the store functions of hashtables, like storeGroupAgentAcctInfo
        /// </summary>
        public void setReservDetailslist()
        {
			// The list is positional: index 0 adults, 1 children, 2 start date, 3 end date, 4
			// propertyID, 5 propertyName, 6 night count, 7 earlyCheckOut. Inserting or reordering
			// items shifts every later index. Dates use the parameterless DateTime.ToString(), not
			// Global.strDateFormat.
			this.reservDetails = new ArrayList();
			this.reservDetails.Add(this.adults);
			this.reservDetails.Add(this.childern);
			this.reservDetails.Add(this.startDate.ToString());
			this.reservDetails.Add(this.endDate.ToString());
            this.reservDetails.Add(this.propertyID);
            this.reservDetails.Add(this.propertyName);
            // The night count is the TotalDays of endDate minus startDate, stored as text. For
            // example, a start and end exactly three days apart give "3", and 60 hours apart give
            // "2.5". An end before the start gives a negative number.
            TimeSpan span = this.endDate - this.startDate;
            this.reservDetails.Add(span.TotalDays.ToString());
            this.reservDetails.Add(this.earlyCheckOut);
        }

        public RoomAssignment fillRoomAssignmentObjectList(FolioClass folioObj
                                                , string pStartDate, string pEndDate, string pAdults, string pChildern, string pReservationID
                                                , string pRoomClassID, string pRoomID, string pRoomNumber, string pPropertyID, string pPropertyName
                                                , string pDateEffective, string pRoomClassName, string pRoomDisplayName)
        {
            // For callers with a folio but no block or room set: both are filled with
            // DefaultIDMinusOneString, and the call goes to the folio overload that does the rate
            // lookup.
            return this.fillRoomAssignmentObjectList(folioObj, pStartDate, pEndDate, pAdults, pChildern, pReservationID, pRoomClassID, pRoomID, pRoomNumber, pPropertyID, pPropertyName
                , pDateEffective, pRoomClassName, pRoomDisplayName
                , innConstants.DefaultIDMinusOneString, innConstants.DefaultIDMinusOneString);
        }
        public RoomAssignment fillRoomAssignmentObjectList(string pStartDate, string pEndDate, string pAdults, string pChildern, string pReservationID
                                                , string pRoomClassID, string pRoomID, string pRoomNumber, string pPropertyID, string pPropertyName
                                                , string pDateEffective, string pRateID, string pRateName, string pRateValue, string pRoomClassName, string pRoomDisplayName)
        {
            // For callers that already know the rate: block and room set IDs are filled with
            // DefaultIDMinusOneString, and the call goes straight to the final builder.
            return this.fillRoomAssignmentObjectList(pStartDate, pEndDate, pAdults, pChildern, pReservationID, pRoomClassID, pRoomID, pRoomNumber, pPropertyID, pPropertyName
                                     , pDateEffective, pRateID, pRateName, pRateValue, pRoomClassName, pRoomDisplayName
                                     , innConstants.DefaultIDMinusOneString, innConstants.DefaultIDMinusOneString);
        }
        public RoomAssignment fillRoomAssignmentObjectList(FolioClass folioObj
                                                , string pStartDate, string pEndDate, string pAdults, string pChildern, string pReservationID
                                                , string pRoomClassID, string pRoomID, string pRoomNumber, string pPropertyID, string pPropertyName
                                                , string pDateEffective, string pRoomClassName, string pRoomDisplayName, string pBlockID, string pRoomSetID)
        {
            ArrayList rateDetail = new ArrayList();
            // Rate details come from folioObj.GetRateNameAndAmount for the room on the effective
            // date. pRoomID must be integer text, and the returned list must hold at least three
            // items: rate ID, name and value.
            rateDetail = folioObj.GetRateNameAndAmount(Convert.ToInt32(pRoomID), pDateEffective);

            // When the returned rate ID equals DefaultIDMinusOneString, the rate name is "Multiple
            // Rates" instead of item 1. Item 2 supplies the rate value.
            return this.fillRoomAssignmentObjectList(pStartDate, pEndDate, pAdults, pChildern, pReservationID, pRoomClassID, pRoomID, pRoomNumber, pPropertyID, pPropertyName
                                                    , pDateEffective, rateDetail[0].ToString(), ((rateDetail[0].ToString()) == innConstants.DefaultIDMinusOneString) ? "Multiple Rates" : rateDetail[1].ToString(), string.Format("{0:F2}", rateDetail[2].ToString()), pRoomClassName, pRoomDisplayName
                                                    , pBlockID, pRoomSetID);          
        }
        public RoomAssignment fillRoomAssignmentObjectList(string pStartDate, string pEndDate, string pAdults, string pChildern, string pReservationID
                                                , string pRoomClassID, string pRoomID, string pRoomNumber, string pPropertyID, string pPropertyName
                                                , string pDateEffective, string pRateID, string pRateName, string pRateValue, string pRoomClassName, string pRoomDisplayName
                                                , string pBlockID, string pRoomSetID)
        {
            // Copies each argument into a new RoomAssignment, with adults and children becoming
            // the maxAdults and maxChildren values. No argument is checked except the date below.
            RoomAssignment rmAssignment = new RoomAssignment();
            rmAssignment.ArriveDate = pStartDate;
            rmAssignment.DepartDate = pEndDate;
            rmAssignment.roomClassID = pRoomClassID;
            rmAssignment.roomID = pRoomID;
            rmAssignment.roomNumber = pRoomNumber;
            rmAssignment.maxAdults = pAdults;
            rmAssignment.maxChildren = pChildern;
            rmAssignment.ReservationID = pReservationID;
            rmAssignment.propertyID = pPropertyID;
            rmAssignment.propertyName = pPropertyName;
            rmAssignment.rateID = pRateID;
            rmAssignment.rateName = pRateName;
            rmAssignment.rateValue = pRateValue;
            rmAssignment.roomClassName = pRoomClassName;
            rmAssignment.roomDisplayName = pRoomDisplayName;
            // dateEffective is parsed again with DateTime.Parse and formatted with
            // Global.strDateFormat. It must therefore be text that DateTime.Parse accepts in the
            // current culture, or FormatException is thrown.
            rmAssignment.dateEffective = DateTime.Parse(pDateEffective).ToString(Global.strDateFormat); //Convert to CLT
            rmAssignment.BlockID = pBlockID;
            rmAssignment.RoomSetID = pRoomSetID;
            return rmAssignment;
        }
        /// <summary>
        /// To Load the Mailing and Billing details into the Object
        /// </summary>
        /// <param name="dtMailAndBillDetails">Data table holding the Mailing and Billing Info</param>
        private void loadMailingAndBillingDetails(DataTable dtMailAndBillDetails)
        {
            // A null or empty table leaves every mailing and billing field unchanged. Row 0 is the
            // mailing contact and row 1 the billing contact, so a non-empty table needs at least
            // two rows. A single row throws IndexOutOfRangeException at the billing section.
            if (dtMailAndBillDetails != null && dtMailAndBillDetails.Rows.Count > 0)
            {
                this.mailing_contactFirstName = dtMailAndBillDetails.Rows[0]["contactFirstName"].ToString();
				this.mailing_contactLastName = dtMailAndBillDetails.Rows[0]["contactLastName"].ToString();
				// Phone, alternate phone and fax numbers pass through
				// Utils.ReplaceRepeatedSpecialCharacter, and the extensions are trimmed.
				this.mailing_phoneNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[0]["phoneNumber"].ToString());
                this.mailing_phoneExtention = dtMailAndBillDetails.Rows[0]["phoneExtension"].ToString().Trim();
                this.mailing_altPhoneNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[0]["altPhoneNumber"].ToString());
                this.mailing_altPhoneExtention = dtMailAndBillDetails.Rows[0]["altPhoneExtension"].ToString().Trim();
                this.mailing_faxNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[0]["faxNumber"].ToString());
				this.Mailing_faxExtention = dtMailAndBillDetails.Rows[0]["faxExtension"].ToString().Trim();
				this.mailingEmail = dtMailAndBillDetails.Rows[0]["email"].ToString();
                this.mailingAddress1 = dtMailAndBillDetails.Rows[0]["address1"].ToString();
                this.mailingAddress2 = dtMailAndBillDetails.Rows[0]["address2"].ToString();
                this.mailingAddress3 = dtMailAndBillDetails.Rows[0]["address3"].ToString();
                this.mailingCity = dtMailAndBillDetails.Rows[0]["city"].ToString();
                // A null country defaults to "1" and a null territory to innConstants.SELECT;
                // billing uses the same defaults below.
                this.mailingCountryID = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["countryID"]) ? 1.ToString() : dtMailAndBillDetails.Rows[0]["countryID"].ToString();
                this.mailingTerritoryId = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["territoryID"]) ? innConstants.SELECT : dtMailAndBillDetails.Rows[0]["territoryID"].ToString();
                this.mailingPostalCode = dtMailAndBillDetails.Rows[0]["postalCode"].ToString().Trim();
                this.mailing_altPhonecountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["altPhoneCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[0]["altPhoneCountryCode"].ToString().Trim();
                this.mailing_phoneCountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["PhoneCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[0]["PhoneCountryCode"].ToString().Trim();
                this.mailing_faxCountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["faxCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[0]["faxCountryCode"].ToString().Trim();
                
                // Billing fields mirror the mailing block but are read from row 1.
                this.billing_FirstName = dtMailAndBillDetails.Rows[1]["contactFirstName"].ToString();
                this.billing_LastName = dtMailAndBillDetails.Rows[1]["contactLastName"].ToString();
                this.billing_phoneNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[1]["phoneNumber"].ToString());
                this.billing_phoneExtention = dtMailAndBillDetails.Rows[1]["phoneExtension"].ToString().Trim();
                this.billing_altPhoneNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[1]["altPhoneNumber"].ToString());
                this.billing_altPhoneExtention = dtMailAndBillDetails.Rows[1]["altPhoneExtension"].ToString().Trim();
                this.billing_faxNumber = Utils.ReplaceRepeatedSpecialCharacter(dtMailAndBillDetails.Rows[1]["faxNumber"].ToString());
                this.billing_faxExtention = dtMailAndBillDetails.Rows[1]["faxExtension"].ToString().Trim();
                this.billingEmail = dtMailAndBillDetails.Rows[1]["email"].ToString();
                this.billingAddress1 = dtMailAndBillDetails.Rows[1]["address1"].ToString();
                this.billingAddress2 = dtMailAndBillDetails.Rows[1]["address2"].ToString();
                this.billingAddress3 = dtMailAndBillDetails.Rows[1]["address3"].ToString();
                this.billingCity = dtMailAndBillDetails.Rows[1]["city"].ToString();
                this.billingCountryID = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["countryID"]) ? 1.ToString() : dtMailAndBillDetails.Rows[1]["countryID"].ToString();
                
                this.billing_altPhonecountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["altPhoneCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[1]["altPhoneCountryCode"].ToString().Trim();
                this.billing_phoneCountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["PhoneCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[1]["PhoneCountryCode"].ToString().Trim();
                this.billing_faxCountryCode = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["faxCountryCode"]) ? string.Empty : dtMailAndBillDetails.Rows[1]["faxCountryCode"].ToString().Trim();
                this.billingTerritoryId = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["territoryID"]) ? innConstants.SELECT : dtMailAndBillDetails.Rows[1]["territoryID"].ToString();
                
                this.billingPostalCode = dtMailAndBillDetails.Rows[1]["postalCode"].ToString().Trim();
                // Both salutations are set last and trimmed: billing from row 1, mailing from row
                // 0.
                this.billingSalutation = Convert.IsDBNull(dtMailAndBillDetails.Rows[1]["salutation"].ToString()) ? string.Empty : dtMailAndBillDetails.Rows[1]["salutation"].ToString().Trim();
                this.mailingSalutation = Convert.IsDBNull(dtMailAndBillDetails.Rows[0]["salutation"].ToString()) ? string.Empty : dtMailAndBillDetails.Rows[0]["salutation"].ToString().Trim();
            }
        }

        /// <summary>
        /// To Load the Mailing and Billing details into the Object
        /// </summary>
        /// <param name="isGroupReservation">Whether the reservation is a group reservation</param>
        private void loadMailingAndBillingDetails(bool isGroupReservation)
        {
            // Only group reservations are changed: every mailing and billing field is blanked and
            // the country set to "1". When the flag is false, nothing is touched.
            if (isGroupReservation)
            {
                this.mailing_contactFirstName = string.Empty;
                this.mailing_contactLastName = string.Empty;
                this.mailing_phoneNumber = string.Empty;
                this.mailing_phoneExtention = string.Empty;
                this.mailing_altPhoneNumber = string.Empty;
                this.mailing_altPhoneExtention = string.Empty;
                this.mailing_faxNumber = string.Empty;
                this.Mailing_faxExtention = string.Empty;
                this.mailingEmail = string.Empty;
                this.mailingAddress1 = string.Empty;
                this.mailingAddress2 = string.Empty;
                this.mailingAddress3 = string.Empty;
                this.mailingCity = string.Empty;
                this.mailingCountryID = 1.ToString();
                // Unlike the table-based load, which uses innConstants.SELECT for a missing
                // territory, the group blanking sets both territories to an empty string.
                this.mailingTerritoryId = string.Empty;
                this.mailingPostalCode = string.Empty;
                this.mailing_altPhonecountryCode = string.Empty;
                this.mailing_phoneCountryCode = string.Empty;
                this.mailing_faxCountryCode = string.Empty;

                this.billing_FirstName = string.Empty;
                this.billing_LastName = string.Empty;
                this.billing_phoneNumber = string.Empty;
                this.billing_phoneExtention = string.Empty;
                this.billing_altPhoneNumber = string.Empty;
                this.billing_altPhoneExtention = string.Empty;
                this.billing_faxNumber = string.Empty;
                this.billing_faxExtention = string.Empty;
                this.billingEmail = string.Empty;
                this.billingAddress1 = string.Empty;
                this.billingAddress2 = string.Empty;
                this.billingAddress3 = string.Empty;
                this.billingCity = string.Empty;
                this.billingCountryID = 1.ToString();
                this.billing_altPhonecountryCode = string.Empty;
                this.billing_faxCountryCode = string.Empty;
                this.billing_phoneCountryCode = string.Empty;
                this.billingTerritoryId = string.Empty;
                this.billingPostalCode = string.Empty;
                this.billingSalutation = string.Empty;
                this.mailingSalutation = string.Empty;
            }  
        }

        /// <summary>
        /// Function that will create Reservation Master Folio with references to Reservation Master Folio details
        /// </summary>
        public void createDefaultFolio()
        {
            // The defaults are for a new reservation: default name and description, zero credit
            // limit, DefaultIDMinusOne access level, DEFAULTIDZERO movie restrictions, POS posting
            // on and charge routing "0". ds stays null unless an existing reservation's folios are
            // loaded, and that null later decides whether billing info is read.
            int nfolioType = 0;
            string sFolioName = innConstants.defaultReservationFolioName;
            string sFolioDesc = innConstants.defaultReservationFolioDescription;
            double dblCreditLimit = 0;
            int nAccessLevel = innConstants.DefaultIDMinusOne;
            int nMovieRestrictions = innConstants.DEFAULTIDZERO;
            bool bPOSPosting = true;
            string sChargeRoutingOption = System.Convert.ToString(0);
			DataSet ds = null;
			// A reservation whose ID equals innConstants.defaultReservationID gets folio type 3
			// and keeps the defaults. Any other ID uses type 0 and copies settings from its stored
			// folios.
			if (this.ReservationID == innConstants.defaultReservationID)
			{
				nfolioType = 3;
			}
			else
			{
				#region Load folio info from existing reservation
				nfolioType = 0;
				FolioQueries resFolioQry = new FolioQueries(this.ConnBraviRel);
				// getFolios uses this.ConnBraviRel, so the connection must be set before this
				// call. DefaultIDMinusOne is passed as its second argument.
				ds = resFolioQry.getFolios(this.ReservationID, innConstants.DefaultIDMinusOne);
				if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					// The master folio row is found with a DataTable.Select filter on isDefault
					// equal to innConstants.MasterFolio. If folios exist but none matches,
					// resFolioRow[0] throws IndexOutOfRangeException.
					DataRow[] resFolioRow = ds.Tables[0].Select("isDefault=" + innConstants.MasterFolio.ToString());
					sFolioName = resFolioRow[0]["folioName"].ToString();
					sFolioDesc = resFolioRow[0]["folioDescription"].ToString();
					this.PropertyID = Convert.ToInt32(resFolioRow[0]["propertyID"].ToString());
					this.fQueries = null;
					dblCreditLimit = Convert.ToDouble(Utils.getValueForDataColumn(resFolioRow[0]["creditlimit"]));
					nAccessLevel = Convert.IsDBNull(resFolioRow[0]["accessLevel"]) ? innConstants.DefaultIDMinusOne : Convert.ToInt32(resFolioRow[0]["accessLevel"]);
					nMovieRestrictions = Convert.IsDBNull(resFolioRow[0]["movieRestrictions"]) ? innConstants.DEFAULTIDZERO : Convert.ToInt32(resFolioRow[0]["movieRestrictions"]);
                    bPOSPosting = Convert.IsDBNull(resFolioRow[0]["posPosting"]) ? true : Convert.ToBoolean(resFolioRow[0]["posPosting"]);
                    sChargeRoutingOption = Convert.ToString(Utils.getValueForDataColumn(resFolioRow[0]["chargeRoutingOption"]));
				}
				#endregion Load folio info from existing reservation
			}
			
            // The master folio is built for this reservation from the chosen type, the connection,
            // the name, the description and this.propertyID. Parent then points it back at this
            // reservation.
            this.ResMasterFolio = new FolioClass(this.ReservationID, 1, nfolioType, this.ConnBraviRel, sFolioName, sFolioDesc, 1, this.propertyID, -1);
			this.ResMasterFolio.Parent = this;
			this.ResMasterFolio.CreditLimit = dblCreditLimit;
			this.ResMasterFolio.AccessTelephoneLevel = nAccessLevel;
            this.ResMasterFolio.POSPosting = bPOSPosting;
            this.ResMasterFolio.ChargeRoutingOption = sChargeRoutingOption;
			this.ResMasterFolio.MovieRestrictions = nMovieRestrictions;

            // Billing info is read only on the existing-reservation path, where ds is non-null.
            // That path expects a second table, Tables[1], even when the first had no rows. The
            // billing type is copied only when a row there matches the new folio's FolioID.
            if (ds != null)
            {
                this.ResMasterFolio.getPaymentAndBillingInfo(this.ResMasterFolio.FolioID, ds.Tables[1]);
                DataRow[] masterRow = ds.Tables[1].Select("folioid = " + this.ResMasterFolio.FolioID.ToString());
                if (masterRow.Length > 0)
                {
                    this.ResMasterFolio.BillingTypeID = masterRow[0]["paymentTypeID"].ToString();
                    this.ResMasterFolio.BillingTypeName = masterRow[0]["paymentTypeName"].ToString();
                }
            }
			// Account folios restart as an empty collection with a fresh Hashtable. CurrentFolio
			// is then set to the master folio, so code reading CurrentFolio after this call gets
			// the master folio.
			this.AccntFolios = new FolioClasses();
			this.AccntFolios.HtFolioObjects = new Hashtable();

            this.CurrentFolio = this.ResMasterFolio;
        }
        public void createDefaultFolio(System.Data.SqlClient.SqlConnection pconBraviRelConnection)
        {
            // The connection must be set before the parameterless overload runs, because that
            // overload builds its queries and folio from ConnBraviRel.
            this.ConnBraviRel = pconBraviRelConnection;
            this.createDefaultFolio();
        }
        
        #endregion
        #region FutureCode

        public void createNotes()
		{
		}
		#endregion
	}
}
