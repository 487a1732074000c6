#region Package

using Microsoft.ApplicationBlocks.Data;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using DataServices;
using System.Security.Principal;

namespace braviRel
{
    public partial class Reservation : taldeNiaBase
    {
        #region "Private Members"

        //Reservation Parameters
        private string guestFirstName = string.Empty;
        private string guestLastName = string.Empty;
        private string statusID = string.Empty;
        private string mailing_contactFirstName = string.Empty;
        private string mailing_contactLastName = string.Empty;
        private string mailing_phoneNumber = string.Empty;
        private string mailing_phoneExtention = string.Empty;
        private string mailing_altPhoneNumber = string.Empty;
        private string mailing_altPhoneExtention = string.Empty;
        private string mailing_faxNumber = string.Empty;
        private string mailing_faxExtention = string.Empty;
        private string mailingEmail = string.Empty;
        private string mailingAddress1 = string.Empty;
        private string mailingAddress2 = string.Empty;
        private string mailingAddress3 = string.Empty;
        private string mailingCity = string.Empty;
        private string mailingCountryID = "1";
        private string mailingTerritoryId = string.Empty;
        private string mailingPostalCode = string.Empty;
        private string mailing_altPhonecountryCode = string.Empty;
        private string mailing_phoneCountryCode = string.Empty;
        private string mailing_faxCountryCode = string.Empty;
        private string billing_FirstName = string.Empty;
        private string billing_LastName = string.Empty;
        private string billing_phoneNumber = string.Empty;
        private string billing_phoneExtention = string.Empty;
        private string billing_altPhoneNumber = string.Empty;
        private string billing_altPhoneExtention = string.Empty;
        private string billing_faxNumber = string.Empty;
        private string billing_faxExtention = string.Empty;
        private string billingEmail = string.Empty;
        private string billingAddress1 = string.Empty;
        private string billingAddress2 = string.Empty;
        private string billingAddress3 = string.Empty;
        private string billingCity = string.Empty;
        private string billingCountryID = "1";
        private string billingTerritoryId = string.Empty;
        private string billingPostalCode = string.Empty;
        private string billing_altPhonecountryCode = string.Empty;
        private string billing_phoneCountryCode = string.Empty;
        private string billing_faxCountryCode = string.Empty;
        /// <summary>
        /// A value of -1 means no frequent guest is linked. setReservationDetails checks for this
        /// value.
        /// </summary>
        private int frequentGuestID = innConstants.DefaultIDMinusOne;
        private string accountID = string.Empty;
        private string billingAccountNo = string.Empty;
        private string billingTypeId = string.Empty;
        private int companyID = innConstants.DefaultIDMinusOne;
        private string taxExemptID = string.Empty;
        private int roomID = innConstants.DefaultIDMinusOne;
        private string strAddorAssign = "Assign";
        private string billingTypeName = string.Empty;
        private string selectedExcludeRoomDate = string.Empty;
        private string accountToPick = string.Empty;
        private string paymentReferenceID = string.Empty;
        private string reportDocContent =  string.Empty;
        private string guestSalutation = string.Empty;
        private bool checkToSaveFolioWhenRoomsNotSaved = true;
        private string promoCode = string.Empty;
        private string refPromoCode = string.Empty;
        private int reportFolioID = innConstants.DefaultIDMinusOne;
        private Guid resCheckOutTransferFItemID = innConstants.DefaultGuid;
        private string extConfirmationNumber = string.Empty;
        private DateTime dateLastUpdated = DateTime.MinValue;
        private string rateplanname = string.Empty;
        private string userUpdateName = string.Empty;

        private int travelAgentID = innConstants.DefaultIDMinusOne;
        private string travelAgentName = string.Empty;

        private int houseAccountID = innConstants.DefaultIDMinusOne;
        private int gcAccountID = innConstants.DefaultIDMinusOne;
        private int gcID = innConstants.DefaultIDMinusOne;
        private string blockID = innConstants.DefaultIDMinusOneString;
        private string roomBlockStatus = innConstants.DefaultIDMinusOneString;
        private string isFromGuestStatement = string.Empty;

        private string referralName = string.Empty;
        private string marketsegmentName = string.Empty;
        private string isBookByRoom = innConstants.DefaultIDMinusOneString;

        private string m_ExternalCancellationNumber = string.Empty;

        private int subSourceID = innConstants.DEFAULTIDZERO;
        private string m_TokenNumber = string.Empty;
        private string m_OldCreditCard = string.Empty;
        private int reservationID_initial = innConstants.DEFAULTIDZERO;
        private int transferReservationID = innConstants.DefaultIDMinusOne;
        private int moveReservationID = innConstants.DefaultIDMinusOne;
        private string noRateCombinationmsg = string.Empty;
        private string reservationStatus = string.Empty;
        private string userBooked = string.Empty;
        private string userBookedName = string.Empty;
        private string createRoomChargesForNewDates = string.Empty;
        private int _gdsModificationGDSCRSID = _defaultBlackoutCrsID;
        private string keycode = string.Empty;

        #endregion


        #region "Public Members"
        public ReservationUtils resUtils = new ReservationUtils();
        public int userId = innConstants.DefaultIDMinusOne;
        /// <summary>
        /// Room IDs collected here are meant to be passed to changeRoomsToDirty(ArrayList), which
        /// needs numeric string forms.
        /// </summary>
        public ArrayList roomsNeedDirtyStatus = new ArrayList();
        #endregion


        #region "Constructors"

        /// <summary>
        /// Constructor for new reservation 
        /// </summary>
        public Reservation()
        {
            FolioTypeMode = 1;//GUESTFOLIO
            ReservationID = innConstants.defaultReservationID;
            InitReservationID = innConstants.DefaultIDMinusOne; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID
            resQuries = new ReservationQueries(ConnBraviRel);
            currentNotes = new NotesClass(ReservationID, (int)tablenames.reservation, ConnBraviRel);
        }

        public Reservation(SqlConnection connection)
        {
            // The connection is set first so that the query and notes objects below are built on
            // it.
            ConnBraviRel = connection;

            FolioTypeMode = 1;//GUESTFOLIO
            ReservationID = innConstants.defaultReservationID;
            InitReservationID = innConstants.DefaultIDMinusOne; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID
            resQuries = new ReservationQueries(ConnBraviRel);
            currentNotes = new NotesClass(ReservationID, (int)tablenames.reservation, ConnBraviRel);
        }

        public Reservation(int entityID)
        {
            EntityID = entityID;
            ReservationID = innConstants.defaultReservationID;
            InitReservationID = innConstants.DefaultIDMinusOne; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID

            FolioTypeMode = 1;//GUESTFOLIO
            resQuries = new ReservationQueries(ConnBraviRel);
            currentNotes = new NotesClass(ReservationID, (int)tablenames.reservation, ConnBraviRel);
        }

        /// <summary>
        /// Constructor Reservation class The constructr fetches reservation details 
        /// from the db and displays the fetched details.The base class constructor will be used first before
        /// calling the parameterised constructor.
        /// </summary>
        /// <param name="pReservationID">Reservation ID for which the details should be fetched</param>
        /// <param name="pFromAccounts">Used to check if the reservation is being created from the accounts page</param>
        /// <param name="pConBraviRelConnection">db Name string</param>
        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, SqlConnection pConBraviRelConnection)
            : this( pEntityID, pReservationID, pSourceID, pTownID, pIsFromAccounts, pAutoGenerateFolio, pIsFromAvailSearch, pIsResRedirect, pConBraviRelConnection, false)//INN00165965 - Guest ledger issue in Check in 
        {

        }


        /// <summary>
        /// Constructor Reservation class The constructr fetches reservation details 
        /// from the db and displays the fetched details.The base class constructor will be used first before
        /// calling the parameterised constructor.
        /// </summary>
        /// <param name="pReservationID">Reservation ID for which the details should be fetched</param>
        /// <param name="pFromAccounts">Used to check if the reservation is being created from the accounts page</param>
        /// <param name="pConBraviRelConnection">db Name string</param>
        /// <param name="bAllResDetails">Loads the details of any reservation status when true</param>
        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, SqlConnection pConBraviRelConnection,bool bAllResDetails)
        {
            ReservationID = pReservationID;
            InitReservationID = pReservationID; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID
            EntityID = pEntityID;
            FolioTypeMode = 1; // HQ Guest Folio
            SourceID = pSourceID;
            TownID = pTownID; // default Town
            CreateResFromAccounts = pIsFromAccounts;
            IsFromAvailSearch = pIsFromAvailSearch; // If guest ledger check in .. this will be used in navigation when the guest click the cancel button
            IsReservationRedirect = pIsResRedirect;
            AutoGenerateFolio = pAutoGenerateFolio; //INN00165965 - Guest ledger issue in Check in 
            ConnBraviRel = pConBraviRelConnection;
            resQuries = new ReservationQueries(ConnBraviRel);
            // The default folio is created before the details load, because loading room details
            // uses ResMasterFolio.
            createDefaultFolio();
            // This fills propertyID, which the check below relies on. A default reservation ID
            // skips the load and leaves the property at its default.
            setReservationDetails(pReservationID, bAllResDetails);
            // This copies the reference, not the list. It stays a separate snapshot only because
            // generateRoomAssignments replaces roomsAssignmentList with a new ArrayList instead of
            // changing it in place.
            OldRoomsAssignmentList = roomsAssignmentList;
            if (propertyID != innConstants.defaultResPropertyID)
            {
                property oProperty = new property(ConnBraviRel, propertyID);
                propertyOptions = oProperty;
            }
            // A default ID marks a new booking, which gets empty notes. Existing bookings get
            // their notes inside setReservationDetails.
            if (pReservationID == innConstants.defaultReservationID)
            {
                isNewReservation = true;
                currentNotes = new NotesClass(pReservationID, (int)tablenames.reservation, ConnBraviRel);
            }
        }

        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, SqlConnection pConBraviRelConnection, bool bAllResDetails, int propertyID)
        {
            ReservationID = pReservationID;
            InitReservationID = pReservationID; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID
            EntityID = pEntityID;
            FolioTypeMode = 1; // HQ Guest Folio
            SourceID = pSourceID;
            TownID = pTownID; // default Town
            CreateResFromAccounts = pIsFromAccounts;
            IsFromAvailSearch = pIsFromAvailSearch; // If guest ledger check in .. this will be used in navigation when the guest click the cancel button
            IsReservationRedirect = pIsResRedirect;
            AutoGenerateFolio = pAutoGenerateFolio; //INN00165965 - Guest ledger issue in Check in 
            ConnBraviRel = pConBraviRelConnection;
            resQuries = new ReservationQueries(ConnBraviRel);
            createDefaultFolio();
            setReservationDetails(pReservationID, bAllResDetails);
            OldRoomsAssignmentList = roomsAssignmentList;
            if (propertyID != innConstants.defaultResPropertyID)
            {
                property oProperty = new property(ConnBraviRel, propertyID);
                propertyOptions = oProperty;
            }
            if (pReservationID == innConstants.defaultReservationID)
            {
                isNewReservation = true;
                currentNotes = new NotesClass(pReservationID, (int)tablenames.reservation, ConnBraviRel);
            }
        }
        /// <summary>
        /// Constructor Reservation class
        /// The constructr fetches reservation details from the db and displays the fetched details.The base class
        /// constructor will be used first before calling the parameterised constructor.
        /// </summary>
        /// <param name="pReservationID">Reservation ID for which the details should be fetched</param>
        /// <param name="pFromAccounts">Used to check if the reservation is being created from the accounts page</param>
        /// <param name="pConBraviRelConnection">db Name string</param>
        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, System.Data.SqlClient.SqlConnection pConBraviRelConnection, int pAdults, int pChildern, DateTime pStartDate, DateTime pEndDate, String pEarlycheckout, int pRoomID, int pRoomclassID, int pPropertyID, int pClientID)
            : this(pEntityID, pReservationID, pSourceID, pTownID, pIsFromAccounts, pAutoGenerateFolio, pIsFromAvailSearch, pIsResRedirect, pConBraviRelConnection, pAdults, pChildern, pStartDate, pEndDate, pEarlycheckout, pRoomID, pRoomclassID, pPropertyID, pClientID, 1)//AssignRoomsAutomatic = 1 CS by default
        {

        }

        /// <summary>
        /// Constructor Reservation class
        /// The constructr fetches reservation details from the db and displays the fetched details.The base class
        /// constructor will be used first before calling the parameterised constructor.
        /// </summary>
        /// <param name="pReservationID">Reservation ID for which the details should be fetched</param>
        /// <param name="pFromAccounts">Used to check if the reservation is being created from the accounts page</param>
        /// <param name="pConBraviRelConnection">db Name string</param>
        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, System.Data.SqlClient.SqlConnection pConBraviRelConnection, int pAdults, int pChildern, DateTime pStartDate, DateTime pEndDate, String pEarlycheckout, int pRoomID, int pRoomclassID, int pPropertyID, int pClientID, int passignroom)
            : this(pEntityID, pReservationID, pSourceID, pTownID, pIsFromAccounts, pAutoGenerateFolio, pIsFromAvailSearch, pIsResRedirect, pConBraviRelConnection, pAdults, pChildern, pStartDate, pEndDate, pEarlycheckout, pRoomID, pRoomclassID, pPropertyID, pClientID, passignroom, string.Empty)
        {

        }

        /// <summary>
        /// Constructor Reservation class
        /// The constructr fetches reservation details from the db and displays the fetched details.The base class
        /// constructor will be used first before calling the parameterised constructor.
        /// </summary>
        /// <param name="pReservationID">Reservation ID for which the details should be fetched</param>
        /// <param name="pFromAccounts">Used to check if the reservation is being created from the accounts page</param>
        /// <param name="pConBraviRelConnection">db Name string</param>
        public Reservation(int pEntityID, int pReservationID, int pSourceID, int pTownID, bool pIsFromAccounts, bool pAutoGenerateFolio, bool pIsFromAvailSearch, bool pIsResRedirect, System.Data.SqlClient.SqlConnection pConBraviRelConnection, int pAdults, int pChildern, DateTime pStartDate, DateTime pEndDate, String pEarlycheckout, int pRoomID, int pRoomclassID, int pPropertyID, int pClientID, int passignroom, string pPromoCode)
        {
            ReservationID = pReservationID;
            InitReservationID = pReservationID; //if reservation ID is not 0 then read new updated reservation ID into InitReservationID  
            EntityID = pEntityID;
            FolioTypeMode = 1; // HQ Guest Folio
            SourceID = pSourceID;
            TownID = pTownID; // default Town
            CreateResFromAccounts = pIsFromAccounts;
            IsFromAvailSearch = pIsFromAvailSearch; // If guest ledger check in .. this will be used in navigation when the guest click the cancel button
            IsReservationRedirect = pIsResRedirect;
            AutoGenerateFolio = pAutoGenerateFolio; //INN00165965 - Guest ledger issue in Check in 
            ConnBraviRel = pConBraviRelConnection;
            resQuries = new ReservationQueries(ConnBraviRel);
            Adults = pAdults;
            Childern = pChildern;
            startDate = pStartDate;
            endDate = pEndDate;
            EarlyCheckout = pEarlycheckout;
            createDefaultFolio();
            System.Data.DataTable dtRooms;
            // A specific room ID skips the availability search and loads just that room.
            // Otherwise, the search returns candidate rooms for the given guests, dates, class,
            // source, client and promo code.
            if (pRoomID != innConstants.DefaultIDMinusOne)
            {
                dtRooms = resQuries.getRoomDetails(Convert.ToInt32(pRoomID)).Tables[0];
            }
            else
            {
                dtRooms = resQuries.getRoomsAvailable(pAdults.ToString(), pChildern.ToString(), pStartDate.ToString(), pEndDate.ToString(), pPropertyID.ToString(), pRoomclassID.ToString(), pSourceID.ToString(), pClientID.ToString(), passignroom, pPromoCode);
            }
            // Any failure in this block, including an empty room table at Rows[0], is rethrown as
            // NO_ROOMS_AVAILABLE with the real cause kept as the inner exception.
            try
            {
                // The first returned row decides the property and the room for the whole booking.
                PropertyID = Convert.ToInt32(dtRooms.Rows[0]["propertyID"].ToString());
                propertyName = dtRooms.Rows[0]["propertyName"].ToString();
                roomID = Convert.ToInt32(dtRooms.Rows[0]["roomID"].ToString());
                // The room ID must be set before generateRoomAssignments runs, because each
                // assignment reads RoomID.
                setReservDetailslist();
                generateRoomAssignments(dtRooms);

                // This snapshot is taken right after the assignments are built, so a new booking
                // starts with old and current rooms equal.
                OldRoomsAssignmentList = roomsAssignmentList;
                // The stay counts as split when the returned table holds more than one distinct
                // roomId.
                isRoomsSplit = checkForSplitRooms(dtRooms);


                if (PropertyID != innConstants.defaultResPropertyID)
                {
                    property oProperty = new property(ConnBraviRel, PropertyID);
                    propertyOptions = oProperty;
                }

                if (pReservationID == innConstants.defaultReservationID)
                {
                    isNewReservation = true;
                    // A new booking gets notes under reservation 0 until it is saved.
                    currentNotes = new NotesClass(0, (int)tablenames.reservation, ConnBraviRel);
                }
            }
            catch (Exception e)
            {
                throw new Exception("NO_ROOMS_AVAILABLE", e);
            }
        }
        #endregion "Constructors"

        public static Reservation GetReservation(int pReservationID, int pSourceID, int pTownID, System.Data.SqlClient.SqlConnection pConBraviRelConnection)
        {
            // The reservation ID is passed as both the entity ID and the reservation ID, and all
            // the page-flow flags are false.
            return new Reservation(pReservationID, pReservationID, pSourceID, pTownID, false, false, false, false, pConBraviRelConnection);
        }

        private static void getCCNumber(FolioItem objEachFolioClass, System.Data.SqlClient.SqlConnection pConBraviRelConnection, int propertyID)
        {
            PaymentInfo payment = objEachFolioClass.PaymentInformation;
            try
            {
                // The card number is swapped for a token from TokenProvider, tied to the property
                // and the parent folio as a new reservation usage. The command comes from the
                // given connection.
                var ccNo = TokenProvider.GetCCToken(payment.CreditCardNo, payment.CCLast4Digits, propertyID,objEachFolioClass.Parent.FolioID, innConstants.CCUsageTokenType.RESV,innConstants.CCUsageType.NEW, pConBraviRelConnection.CreateCommand());
                payment.CreditCardNo = ccNo;
            }
            catch (Exception ex)
            {
                // Errors from tokenizing are rethrown, so the payment keeps its original card
                // number when tokenizing fails.
                throw ex;
            }
            // The changed payment is assigned back so that the folio item holds the tokenized
            // value.
            objEachFolioClass.PaymentInformation = payment;
        }

        #region "Methods"

        /// <summary>
        /// This method will check if the reservation list has multiple rooms.
        /// </summary>
        /// <param name="dtRooms">Available Rooms Details</param>
        /// <returns>True if multiple rooms else false.</returns>
        public bool checkForSplitRooms(DataTable dtRooms)
        {

            // A new ReservationUtils replaces the public resUtils field on every call.
            resUtils = new ReservationUtils();
            bool blnRoomsSplit = false;
            string[] distinctRoomIDColumn = { "roomId" };
            // Duplicate rows for the same room count once. For example, three nights in room 5 are
            // not split, but two nights in room 5 and one in room 8 are.
            if (resUtils.SelectDistinct(dtRooms, distinctRoomIDColumn).Rows.Count > 1)
            {
                blnRoomsSplit = true;
            }

            return blnRoomsSplit;
        }

        public DataTable getUniqueRoomsTable(ArrayList roomAssignmentsList)
        {
            DataTable dtRooms = new DataTable("Rooms");
            dtRooms.Columns.Add("roomID", Type.GetType("System.Int32"));
            foreach (RoomAssignment oRoomAssignment in roomAssignmentsList)
            {
                DataRow dr = dtRooms.NewRow();
                dr[0] = oRoomAssignment.roomID;
                dtRooms.Rows.Add(dr);
            }

            // AcceptChanges marks the built rows as unchanged before they are passed to
            // SelectDistinct.
            dtRooms.AcceptChanges();
            string[] distinctRoomIDColumn = { "roomId" };
            return resUtils.SelectDistinct(dtRooms, distinctRoomIDColumn);
        }

        public ArrayList getUniqueRooms(ArrayList roomAssignmentsList)
        {
            ArrayList uniqueRooms = new ArrayList();
            DataTable dtUniqueRooms = getUniqueRoomsTable(roomAssignmentsList);
            // The list is filled only when more than one distinct room exists. A stay held in a
            // single room returns an empty list, not a one-item list.
            if (dtUniqueRooms.Rows.Count > 1)
            {
                foreach (DataRow row in dtUniqueRooms.Rows)
                {
                    uniqueRooms.Add(row[0]);
                }
            }

            return uniqueRooms;
        }

        public void changeRoomsToDirty()
        {
            ArrayList roomsToDirty = new ArrayList();
            string RoomDirtyID = string.Empty;
            string RoomCleanID = string.Empty;
            // Only the first night of each list is compared, so both lists must hold at least one
            // assignment, or the cast throws. A room change on a later night of a split stay is
            // not picked up here.
            RoomDirtyID = ((RoomAssignment)OldRoomsAssignmentList[0]).roomID.ToString();
            // OldRoomsAssignmentList keeps the assignments captured at load time, and
            // roomsAssignmentList holds the current ones.
            RoomCleanID = ((RoomAssignment)roomsAssignmentList[0]).roomID.ToString();

            // Both the vacated room and the newly taken room go dirty, and only when the room
            // actually changed. The same room on both sides leaves the list empty, so no status is
            // written.
            if (RoomDirtyID != string.Empty && RoomCleanID != string.Empty && RoomDirtyID != RoomCleanID)
            {
                roomsToDirty.Add(RoomDirtyID);
                roomsToDirty.Add(RoomCleanID);
            }
            // This call runs even with an empty list. The overload below does nothing in that
            // case.
            changeRoomsToDirty(roomsToDirty);
        }

        public void changeRoomsToDirty(ArrayList roomsToDirty)
        {
            if (roomsToDirty != null && roomsToDirty.Count > 0)
            {
                for (int i = 0; i < roomsToDirty.Count; i++)
                {
                    // Each entry is converted from its string form, so entries must be numeric
                    // room IDs. The update runs through resCommandObj, so it joins whatever
                    // command or transaction that object carries.
                    setRoomStatusDirty(Convert.ToInt32(roomsToDirty[i].ToString()), UserUpdate, resCommandObj);
                }
            }
        }


        /// <summary>
        /// This method will generate the roomassignment object list and displays the roomnumber along with the 
        /// roomclass name.
        /// </summary>
        /// <param name="dsetRoomDetails">Available Rooms Details</param>
        public void generateRoomAssignments(DataTable dsetRoomDetails)
        {
            // There is one assignment per night, and the checkout day is not counted. For example,
            // start 10th and end 13th gives 3 nights, dated 10th, 11th and 12th. An end on or
            // before the start gives an empty list.
            TimeSpan tsDays = endDate - StartDate;
            roomsAssignmentList = new ArrayList();
            int rangedays = tsDays.Days;
            for (int i = 0; i < rangedays; i++)
            {
                // Only row 0 of the table is used, so every night gets the same room class, number
                // and room set. The stay's start and end dates are repeated on each assignment,
                // and only the night date changes with i.
                roomsAssignmentList.Add(fillRoomAssignmentObjectList(StartDate.ToString(Global.strDateFormat), endDate.ToString(Global.strDateFormat), adults.ToString(), childern.ToString(), ReservationID.ToString(), dsetRoomDetails.Rows[0]["roomClassID"].ToString(), RoomID.ToString(), dsetRoomDetails.Rows[0]["roomNumber"].ToString(), dsetRoomDetails.Rows[0]["propertyID"].ToString(), dsetRoomDetails.Rows[0]["propertyName"].ToString(), startDate.AddDays(i).ToString(Global.strDateFormat), string.Empty, string.Empty, string.Empty, dsetRoomDetails.Rows[0]["roomClassName"].ToString(), dsetRoomDetails.Rows[0]["roomClassName"].ToString() + " : " + dsetRoomDetails.Rows[0]["roomNumber"].ToString(), innConstants.DefaultIDMinusOneString, dsetRoomDetails.Rows[0]["roomSetId"].ToString()));
            }
        }

        public void setReservationDetails(int reservationID)
        {
            setReservationDetails(reservationID, false);
        }

        /// <summary>
        /// Sets the resevation properties by fetching them from the database.This method does the database function
        /// to get the reservation and room details.
        /// </summary>
        /// <param name="reservationID">Reservation ID for which the details have to be fetched.</param>
        /// <param name="bAllResDetails">Loads the details of any reservation status when true</param>
        public void setReservationDetails(int reservationID, bool bAllResDetails)
        {
            // For the default reservation ID, nothing is loaded and all fields keep their initial
            // values.
            if (reservationID != innConstants.defaultReservationID)
            {
                DataSet dsetresDetail = null;
                // Without bAllResDetails, the standard detail load is used. With it, a reservation
                // of any status is loaded.
                if (!bAllResDetails)
                {
                    dsetresDetail = ReservationQueries.LoadResDetail(reservationID, ConnBraviRel);
                }
                else
                {
                    dsetresDetail = ReservationQueries.LoadAnyResDetail(reservationID, -1, ConnBraviRel);
                }

                if (!Utils.IsEmptyDataSet(dsetresDetail))
                {
                    fillReservationProperties(dsetresDetail, bAllResDetails);
                    DataSet dsetProperty = resQuries.getPropertyDetails(propertyID);
                    // A null assignRoomsAutomatic is treated as false. The property row must
                    // exist, or Rows[0] throws.
                    isAssignRoomsAutomatic = (!Convert.IsDBNull(dsetProperty.Tables[0].Rows[0]["assignRoomsAutomatic"])) && Convert.ToBoolean(dsetProperty.Tables[0].Rows[0]["assignRoomsAutomatic"]);
                    // A value of -1 means no frequent guest, so no guest profile is loaded.
                    if (frequentGuestID != innConstants.DefaultIDMinusOne)
                    {
               		guestProfile = new Account(EntityID, frequentGuestID, string.Empty, ConnBraviRel);
                    }

                    currentNotes = new NotesClass(reservationID, (int)tablenames.reservation, ConnBraviRel);
                    // confirmationNumber must be numeric here, or Convert.ToInt32 throws.
                    currentNotes.ConfirmationNumber = Convert.ToInt32(confirmationNumber);// Confirmation Number is in the ReservationDetail table

                }
                else//non existing reservation
                {
                    // An ID with no data is marked as cancelled by manager, so callers see it as
                    // inactive and not as a blank new booking.
                    statusID = Convert.ToString((int)Enums.ReservationStatus.CancelByManager);// status set to Cancel by Manager on non existing reservation
                }
            }
        }

        public void fillReservationProperties(DataSet dsetReservationDetail)
        {
            fillReservationProperties(dsetReservationDetail, false);
        }


        /// <summary>
        /// This method fills the private variables with the details from the reservation and room details tables.
        /// </summary>
        /// <param name="dsetReservationDetail">Dataset containing the reservation and room details.</param>
        public void fillReservationProperties(DataSet dsetReservationDetail, bool bAllResDetails)
        {

            // The tables are read by position: 0 holds the reservation, 1 the rooms, 2 the mailing
            // and billing details, and 3 the parking. Changing the order of the result sets breaks
            // this mapping.
            loadReservationDetails(dsetReservationDetail.Tables[0], bAllResDetails);

            loadMailingAndBillingDetails(dsetReservationDetail.Tables[2]);

            // Table 3 must hold a row. A null lot is stored as 0, which means no parking, and that
            // clears the lot name.
            parkingLotID = dsetReservationDetail.Tables[3].Rows[0]["parkingLotID"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(dsetReservationDetail.Tables[3].Rows[0]["parkingLotID"].ToString());
            if (parkingLotID != 0)
            {
                parkinglotName = dsetReservationDetail.Tables[3].Rows[0]["parkinglotName"].ToString();
            }
            else
            {
                parkinglotName = string.Empty;
            }

            // Rooms are loaded last, because loading them needs the master folio and the
            // reservation fields set above.
            loadRoomDetails(dsetReservationDetail.Tables[1], ResMasterFolio);

            // The assigned-rooms table is built only when room loading produced a list.
            if (roomsAssignmentList != null)
            {
                asRoomsList = fillAssRoomListTable(roomsAssignmentList);
            }

        }

        public DataTable fillAssRoomListTable(ArrayList roomAssignmentObjectList)
        {
            resUtils = new ReservationUtils();
            return resUtils.CreateAssignedRoomsList(roomAssignmentObjectList);
        }

        private void loadReservationDetails(DataTable dtReservationDetails)
        {
            loadReservationDetails(dtReservationDetails, false);
        }

        #endregion
    }
}
#endregion "Methods"
