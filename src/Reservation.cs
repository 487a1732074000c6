/*
 * Holds the in-memory state of one reservation so that other code can read and fill it: stay
 * dates, guest, mailing and billing contact details, room-assignment lists, folio objects, payment
 * data and many option flags. Almost every member is a plain property over its own field, with no
 * validation and no side effects. A few getters and setters add logic. CancellationNumber turns
 * "0" into an empty string. IsBookByRoom is worked out from the first room assignment.
 * PropertyOptions loads and caches the property settings once PropertyID holds a real ID.
 * RoomBlockStatus turns an empty status into the default-ID marker. Callers must therefore set
 * PropertyID before reading PropertyOptions, and fill RoomsAssignmentList before reading
 * IsBookByRoom, or those getters return their stored values unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Collections;
using Microsoft.ApplicationBlocks.Data;
namespace braviRel
{
    /// <summary>
    /// Summary description for Reservation.
    /// </summary>
    public partial class Reservation : taldeNiaBase
    {
        /// <summary>
        /// Public string array that is separate from the ResDetails property, which stores the
        /// ArrayList reservDetails instead. Writing one of them leaves the other as it was, so code
        /// that fills resDetails will not see its data through ResDetails.
        /// </summary>
        public string[] resDetails;
        /// <summary>
        /// Only the CancellationNumber setter writes this field in the code shown, so it never
        /// holds "0" after that setter runs. It stays null until a value is first assigned.
        /// </summary>
        private string m_CancellationNumber;
        /// <summary>
        /// Defaults to 0 until ReservationID is assigned. It is unrelated to InitReservationID,
        /// TransferReservationID and MoveReservationID, which each keep their own value.
        /// </summary>
        private int m_ReservationID;
        /// <summary>
        /// Integer confirmation value, stored apart from the string confirmationNumber behind
        /// ConfirmationNumber. Nothing in this class copies one into the other, so the two can
        /// differ if only one is set.
        /// </summary>
        private int m_ConfirmationNo;
        private string m_Errmsg;
        private bool splitRoomOrNot;
        /// <summary>
        /// The dtPrev* and prev* auto-properties start at DateTime.MinValue, 0 and null. Nothing in
        /// the code shown fills them from StartDate, EndDate, RoomID or RatePlanID, so the caller
        /// must store the earlier values before changing the current ones.
        /// </summary>
        public System.DateTime dtPrevStartDate { get; set; }
        public System.DateTime dtPrevEndDate { get; set; }
        public int prevRoomId { get; set; }
        public string prevRatePlanId { get; set; }
        /// <summary>
        /// Stays null until AccntFolios is assigned, so any reader must check for null before using
        /// it.
        /// </summary>
        private FolioClasses accntFolios = null;
        /// <summary>
        /// Backed by isEnabledscheduling, which is declared further down. A new instance returns
        /// false until this is set.
        /// </summary>
        public bool IsEnabledscheduling
        {
            get { return isEnabledscheduling; }
            set { isEnabledscheduling = value; }
        }

        public bool IsRoomChangeViaParkingLot
        {
            get { return isRoomChangeViaParkingLot; }
            set { isRoomChangeViaParkingLot = value; }
        }

        public string OldCreditCardNumber
        {
            get { return m_OldCreditCard; }
            set { m_OldCreditCard = value; }
        }

        public string TokenNumber
        {
            get { return m_TokenNumber; }
            set { m_TokenNumber = value; }
        }

        public string ExternalCancellationNumber
        {
            get { return m_ExternalCancellationNumber; }
            set { m_ExternalCancellationNumber = value; }
        }

        /// <summary>
        /// Setter normalises the literal "0" to an empty string. Every other value, including null,
        /// "00" and " 0", is stored exactly as given.
        /// </summary>
        public string CancellationNumber
        {
            get { return m_CancellationNumber; }
            set
            {
                // Worked example: assigning "0" makes the getter return "" and not "0", while
                // assigning "12" returns "12". The comparison is an exact, case-sensitive string
                // match with no trimming.
                if (value == "0")
                {
                    m_CancellationNumber = string.Empty;
                    return;
                }
                m_CancellationNumber = value;
            }
        }

        /// <summary>
        /// Getter works out the by-room flag lazily and may change the backing field while it is
        /// being read.
        /// </summary>
        public string IsBookByRoom
        {
            get
            {
                // The flag is derived only while it still equals
                // innConstants.DefaultIDMinusOneString and RoomsAssignmentList holds at least one
                // entry. With a null or empty list, the marker is returned unchanged. Once the
                // flag is derived it is kept, so later changes to the list have no effect unless
                // the setter first resets it to the marker.
                if (isBookByRoom == innConstants.DefaultIDMinusOneString && RoomsAssignmentList != null && RoomsAssignmentList.Count > 0)
                {
                    // Only the first entry is looked at, and it must be a RoomAssignment, or the
                    // cast throws InvalidCastException. Example: a RoomSetID of "1" gives "1",
                    // while "2", "" or any other value gives "0".
                    isBookByRoom = ((RoomAssignment)RoomsAssignmentList[0]).RoomSetID == "1" ? "1" : "0";
                }
                return isBookByRoom;
            }
            set { isBookByRoom = value; }
        }

        public System.DateTime DateLastUpdated
        {
            get { return dateLastUpdated; }
            set { dateLastUpdated = value; }
        }

        public string ExtConfirmationNumber
        {
            get { return extConfirmationNumber; }
            set { extConfirmationNumber = value; }
        }

        /// <summary>
        /// Null until CurrentFolio is assigned, and separate from resMasterFolio. Setting one folio
        /// leaves the other unchanged.
        /// </summary>
        private FolioClass currentFolio = null;
        /// <summary>
        /// Public command object, null until some caller assigns it. This class does not create,
        /// open or dispose it.
        /// </summary>
        public SqlCommand resCommandObj;
        private int sourceID;
        private int townID;
        private PaymentInfo paymentInformation;
        private string swipeInfo;
        private FolioQueries fQueries = null;
        private ReservationQueries resQuries = null;
        /// <summary>
        /// Starts as an empty DataTable with no columns, so Rows.Count can be read at once without
        /// a null check. Because the field is public, a caller can still replace it with null.
        /// </summary>
        public DataTable dtResRoomsAvailable = new DataTable();
        /// <summary>
        /// Like dtResRoomsAvailable, it starts as an empty table. It is a separate instance, so
        /// filling one does not fill the other.
        /// </summary>
        public DataTable dtResRoomsAvailableBeforeSave = new DataTable();
        private bool createResFromAccounts = false;
        private bool isFromAvailSearch = false;
        private bool isReservationRedirect = false;
        private int folioTypeMode = 0;
        /// <summary>
        /// Not the list exposed by RoomsAssignmentList, which returns roomsAssignmentList instead.
        /// This list starts empty, while that one starts null.
        /// </summary>
        public ArrayList resRoomsAssignmentList = new ArrayList();
        /// <summary>
        /// Starts as an empty ArrayList, so OldRoomsAssignmentList never returns null unless a
        /// caller assigns null through the property or this public field.
        /// </summary>
        public ArrayList oldRoomsAssignmentList = new ArrayList();

        private bool autoGenerateFolio = false;
        /// <summary>
        /// Public field that is also exposed through ResMasterFolio. Both refer to the same
        /// storage, so a write through either one is seen by the other.
        /// </summary>
        public FolioClass resMasterFolio;
        private ArrayList copyReservation;
        private Account guestProfile;
        private NotesClass currentNotes;
        /// <summary>
        /// Same storage as CheckBoxFilterValues. It is null until assigned, so readers must check
        /// before enumerating it.
        /// </summary>
        public ArrayList checkBoxValues = null;
        /// <summary>
        /// Cache behind PropertyOptions. Assigning this field directly skips the lazy load. Any
        /// non-null value here stops the getter from reloading, even after PropertyID changes.
        /// </summary>
        public property propertyOptions;
        string doNotMove;
        private string confirmationNumber;
        private string companyName;
        private string specialInstructions;
        private bool isUsemailInfoChecked;
        private bool isGroup;

        /// <summary>
        /// Starts as an empty string and not null, so BillingCreditCardExpDate returns "" before
        /// anything is assigned. Most other string fields in this class start null.
        /// </summary>
        private string billingCCExpDate = string.Empty;
        private bool isTaxExempt;
        private string billingCvvCode;
        private int parkingLotID = 0;
        /// <summary>
        /// Null until RoomsAssignmentList is assigned. IsBookByRoom checks for null before using
        /// it.
        /// </summary>
        private ArrayList roomsAssignmentList;
        /// <summary>
        /// Backing list for ResDetails. It is null until assigned and is unrelated to the public
        /// resDetails array.
        /// </summary>
        private ArrayList reservDetails;
        private DataTable savedRoomsList;
        private string earlyCheckOut;
        private int propertyID;
        private int roomClassID;
        private int adults;
        private int childern;
        private DateTime startDate;
        private DateTime endDate;
        private string propertyName;
        private string parkinglotName;
        private string reservationDateRange;
        private bool isPickedRooms;
        private bool isRequiredRate;
        private bool isEnforceRules;
        private DataTable asRoomsList;
        private bool isRoomsSplit = false; //since isRoomsSplit is false by default
        private DataTable dtListRoomClasses;
        private string billingName;
        private string bookedOn;
        private string ccLast4digits;
        private DateTime dateUpdate;
        private int userUpdate;
        private bool excludeRoom;
        private string mailingTerritoryName;
        private string mailingCountryName;
        private string billingTerritoryName;
        private string billingCountryName;
        private bool isQuote;
        private bool isBook;
        private bool isAssignRoomsAutomatic = false;
        private int innClientID;
        /// <summary>
        /// Starts true, so a newly built instance counts as a new reservation until a caller sets
        /// IsNewReservation to false.
        /// </summary>
        private bool isNewReservation = true;
        private bool isCheckInRoomCondition = false;
        private bool isRoomsChanged = false;
        private string billingSalutation;
        private string mailingSalutation;
        string reportOption;
        int marketSegmentValue;
        int referralsValue;
        string ratePlanID;

        public bool IsFromCheckIn
        {
            get { return isFromCheckIn; }
            set { isFromCheckIn = value; }
        }

        public System.Guid ResCheckOutTransferFItemID
        {
            get { return resCheckOutTransferFItemID; }
            set { resCheckOutTransferFItemID = value; }
        }


        /// <summary>
        /// Backs IsFromCheckIn, which is declared above it. Field order has no effect in C#, and
        /// the value defaults to false.
        /// </summary>
        bool isFromCheckIn = false;
        string paymentTypeID;
        int isBlockedRes;
        int isPickedRes;
        bool changeStatusInCheckInAndCheckOut;

        bool sendCallRestrictionMessage;
        bool sendPOSFolioInformation;
        bool sendRestrictMovieMessage;
        double adhocRateAmount;

        const int _defaultBlackoutCrsID = -10;

        string pickRoomPromoCode;
        bool isSendAvailabilityRequired = false;

        bool isLongRes = false;
        bool sendKeyMessage = false;
        bool isPaymentDone = false;

        int _gDSres_roomclassID;
        DateTime exemptFrom;
        DateTime exemptTo;

        bool isEnabledscheduling;
        bool isRoomChangeViaParkingLot;
        /// <summary>
        /// Backs UserUpdateDate. This is a separate value from dateUpdate, which backs DateUpdate,
        /// so setting one timestamp does not set the other.
        /// </summary>
        DateTime userUpdateDate;
        bool isAdvancedGroupReservation;

        /// <summary>
        /// Loads the property settings on first read, using ConnBraviRel, and keeps them.
        /// </summary>
        public property PropertyOptions
        {
            // Lazy getter: it returns the cached settings and loads them only when the three
            // conditions below all hold.
            get
            {
                // Loads only when propertyID is neither the default-ID marker nor 0 and nothing is
                // cached yet. Example: with PropertyID 0 or the marker, the getter returns
                // whatever is stored, which is null unless set. With PropertyID 5 and an empty
                // cache, it builds a property for ID 5 and keeps it. If PropertyID is later
                // changed to 6, the object for 5 is still returned until the cache is cleared by
                // setting null.
                if (propertyID != innConstants.DefaultIDMinusOne && propertyID != 0 && propertyOptions == null)
                {
                    propertyOptions = new property(ConnBraviRel, propertyID);
                }
                return propertyOptions;
            }
            // Setting null clears the cache, so the next read reloads for the current PropertyID.
            set { propertyOptions = value; }
        }

        public int MarketSegmentValue
        {
            get { return marketSegmentValue; }
            set { marketSegmentValue = value; }
        }

        public int ReferralsValue
        {
            get { return referralsValue; }
            set { referralsValue = value; }
        }

        /// <summary>
        /// Read-only here. Its value comes only from whatever assigns
        /// checkToSaveFolioWhenRoomsNotSaved.
        /// </summary>
        public bool CheckToSaveFolioWhenRoomsNotSaved
        {
            get { return checkToSaveFolioWhenRoomsNotSaved; }
        }


        public string ReportOption
        {
            get { return this.reportOption; }
            set { this.reportOption = value; }
        }

        public bool IsRoomsChanged
        {
            get { return this.isRoomsChanged; }
            set { this.isRoomsChanged = value; }
        }

        public bool IsCheckInRoomCondition
        {
            get { return isCheckInRoomCondition; }
            set { isCheckInRoomCondition = value; }
        }

        public string PaymentReferenceID
        {
            get { return paymentReferenceID; }
            set { paymentReferenceID = value; }
        }

        public string AccountToPick
        {
            get { return accountToPick; }
            set { accountToPick = value; }
        }
        public Account GuestProfile
        {
            get { return guestProfile; }
            set { guestProfile = value; }
        }


        public int InnClientID
        {
            get { return innClientID; }
            set { innClientID = value; }
        }

        public bool IsNewReservation // this property is used to decide whether this is a new reservation.
        {
            get { return isNewReservation; }
            set { isNewReservation = value; }
        }
        public bool IsAssignRoomsAutomatic // this property is to decide whether rooms should be assigned automatically or manually
        {
            get { return isAssignRoomsAutomatic; }
            set { isAssignRoomsAutomatic = value; }
        }

        public bool IsQuote // this property is to decide whether a reservation should stay as a quote or not.
        {
            get { return isQuote; }
            set { isQuote = value; }
        }

        public bool IsBook
        {
            get { return isBook; }
            set { isBook = value; }
        }




        public string MailingTerritoryName
        {
            get { return mailingTerritoryName; }
            set { mailingTerritoryName = value; }
        }

        public string MailingCountryName
        {
            get { return mailingCountryName; }
            set { mailingCountryName = value; }
        }

        public string BillingTerritoryName
        {
            get { return billingTerritoryName; }
            set { billingTerritoryName = value; }
        }

        public string BillingCountryName
        {
            get { return billingCountryName; }
            set { billingCountryName = value; }
        }

        /// <summary>
        /// Holds the date as a string, separate from the ExcludeRoom flag. Setting one does not set
        /// or clear the other.
        /// </summary>
        public string SelectedExcludeRoomDate
        {
            get { return this.selectedExcludeRoomDate; }
            set { this.selectedExcludeRoomDate = value; }
        }

        public bool ExcludeRoom
        {
            get { return this.excludeRoom; }
            set { this.excludeRoom = value; }
        }

        /// <summary>
        /// The updating user is stored as an integer here, while UserUpdateName and UserUpdateDate
        /// are kept separately. Nothing in this class keeps the three in step.
        /// </summary>
        public int UserUpdate
        {
            get { return this.userUpdate; }
            set { this.userUpdate = value; }
        }
        public System.DateTime DateUpdate
        {
            get { return this.dateUpdate; }
            set { this.dateUpdate = value; }
        }

        public string CCLast4digits
        {
            get { return this.ccLast4digits; }
            set { this.ccLast4digits = value; }
        }

        public string BookedOn
        {
            get { return this.bookedOn; }
            set { this.bookedOn = value; }
        }



        public DataTable DtListRoomClasses
        {
            get { return dtListRoomClasses; }
            set { dtListRoomClasses = value; }
        }

        public string BillingTypeName
        {
            get { return this.billingTypeName; }
            set { this.billingTypeName = value; }
        }

        public string BillingName
        {
            get
            {
                return billingName;
            }
            set { billingName = value; }
        }

        public int Adults
        {
            get { return adults; }
            set { adults = value; }
        }

        public int Childern
        {
            get { return childern; }
            set { childern = value; }
        }

        /// <summary>
        /// Reads and writes strAddorAssign and stores any string without checking it.
        /// </summary>
        public string AddOrAssign
        {
            get
            {
                return strAddorAssign;
            }
            set
            {
                strAddorAssign = value;
            }
        }

        public DataTable AsRoomsList
        {
            get { return this.asRoomsList; }
            set { this.asRoomsList = value; }
        }



        public bool IsEnforceRules
        {
            get
            {
                return isEnforceRules;
            }
            set
            {
                isEnforceRules = value;
            }
        }

        public bool IsRoomsSplit
        {
            get { return this.isRoomsSplit; }
            set { this.isRoomsSplit = value; }
        }

        public bool IsRequiredRate
        {
            get
            {
                return isRequiredRate;
            }
            set
            {
                isRequiredRate = value;
            }
        }

        public string ParkinglotName
        {
            get
            {
                return this.parkinglotName;
            }
            set { this.parkinglotName = value; }
        }
        public string ReservationDateRange
        {
            get
            {
                return reservationDateRange;
            }
            set
            {
                reservationDateRange = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
            set { this.propertyName = value; }
        }

        /// <summary>
        /// StartDate and EndDate store values as given. No ordering between them is checked here,
        /// and both are DateTime.MinValue until assigned.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
            }
        }

        public DataTable SavedRoomsList
        {
            get { return this.savedRoomsList; }
            set { this.savedRoomsList = value; }
        }

        /// <summary>
        /// Returns the list reference itself, so callers that add or remove entries change this
        /// reservation's state directly. IsBookByRoom casts the first entry to RoomAssignment, so
        /// entries must be of that type.
        /// </summary>
        public ArrayList RoomsAssignmentList
        {
            get { return this.roomsAssignmentList; }
            set { this.roomsAssignmentList = value; }
        }

        public ArrayList OldRoomsAssignmentList
        {
            get { return this.oldRoomsAssignmentList; }
            set { this.oldRoomsAssignmentList = value; }
        }

        /// <summary>
        /// Exposes reservDetails and not the public resDetails array, despite the similar names.
        /// </summary>
        public ArrayList ResDetails
        {
            get { return this.reservDetails; }
            set { this.reservDetails = value; }
        }



        public int ParkingLotID
        {
            get { return parkingLotID; }
            set { parkingLotID = value; }
        }

        /// <summary>
        /// Changing this after PropertyOptions has loaded does not refresh the cached settings.
        /// Clear PropertyOptions to force a reload.
        /// </summary>
        public int PropertyID
        {
            get
            {
                return propertyID;
            }
            set
            {
                propertyID = value;
            }
        }

        public int RoomID
        {
            get
            {
                return roomID;
            }
            set
            {
                roomID = value;
            }
        }


        public int RoomClassID
        {
            get
            {
                return this.roomClassID;
            }
            set
            {
                this.roomClassID = value;
            }
        }
        public int CompanyID
        {
            get
            {
                return companyID;
            }
            set
            {
                companyID = value;
            }
        }
        public string BillingTypeID
        {
            get
            {
                return billingTypeId;
            }
            set
            {
                billingTypeId = value;
            }
        }

        public string PaymentTypeID
        {
            get
            {
                return paymentTypeID;
            }
            set
            {
                paymentTypeID = value;
            }
        }
        public string EarlyCheckout
        {
            get
            {
                return earlyCheckOut;
            }
            set
            {
                earlyCheckOut = value;
            }
        }

        public string BillingNotes
        {
            get
            {
                return billingCvvCode;
            }
            set
            {
                billingCvvCode = value;
            }
        }
        public string TaxExemptID
        {
            get
            {
                return taxExemptID;
            }
            set
            {
                taxExemptID = value;
            }
        }

        public string BillingCreditCardExpDate
        {
            get
            {
                return billingCCExpDate;
            }
            set
            {
                billingCCExpDate = value;
            }
        }

        public string BillingAccountNumber
        {
            get
            {
                return billingAccountNo;
            }
            set
            {
                if (billingAccountNo != value)
                {
                    billingAccountNo = value;
                }
            }
        }
        public bool IsPickedRoom
        {
            get { return this.isPickedRooms; }
            set { this.isPickedRooms = value; }
        }
        public bool IsTaxExempt
        {
            get
            {
                return isTaxExempt;
            }
            set
            {
                isTaxExempt = value;
            }
        }

        public bool IsGroup
        {
            get { return this.isGroup; }
            set { this.isGroup = value; }
        }

        public bool IsUseMailInfoChecked
        {
            get
            {
                return isUsemailInfoChecked;
            }
            set
            {
                isUsemailInfoChecked = value;
            }
        }

        public string SpecialInstructions
        {
            get
            {
                return specialInstructions;
            }
            set
            {
                specialInstructions = value;
            }
        }
        public string AccountID
        {
            get { return this.accountID; }
            set { this.accountID = value; }
        }

        public string CompanyName
        {
            get { return this.companyName; }
            set { this.companyName = value; }
        }

        public int FrequentGuestID
        {
            get
            {
                return frequentGuestID;
            }
            set
            {
                frequentGuestID = value;
            }
        }

        /// <summary>
        /// String confirmation value, stored apart from the integer ConfirmationNo and from
        /// ExtConfirmationNumber.
        /// </summary>
        public string ConfirmationNumber
        {
            get
            {
                return this.confirmationNumber;
            }
            set
            {
                this.confirmationNumber = value;
            }
        }


        public string GuestFirstName
        {
            get { return this.guestFirstName; }
            set { this.guestFirstName = value; }
        }

        public string GuestLastName
        {
            get { return this.guestLastName; }
            set { this.guestLastName = value; }

        }

        /// <summary>
        /// ContactFirstName and ContactLastName read and write the mailing contact name fields, not
        /// the billing ones. Billing names go through Billing_FirstName and Billing_LastName.
        /// </summary>
        public string ContactFirstName
        {
            get
            {
                return mailing_contactFirstName;
            }
            set
            {
                mailing_contactFirstName = value;
            }
        }
        public string ContactLastName
        {
            get
            {
                return mailing_contactLastName;
            }
            set
            {
                mailing_contactLastName = value;
            }
        }
        public string Billing_faxCountryCode
        {
            get
            {
                return billing_faxCountryCode;
            }
            set
            {
                billing_faxCountryCode = value;
            }
        }
        public string Billing_phoneCountryCode
        {
            get
            {
                return billing_phoneCountryCode;
            }
            set
            {
                billing_phoneCountryCode = value;
            }
        }

        public string Billing_altPhonecountryCode
        {
            get
            {
                return billing_altPhonecountryCode;
            }
            set
            {
                billing_altPhonecountryCode = value;
            }
        }

        public string BillingPostalCode
        {
            get
            {
                return billingPostalCode;
            }
            set
            {
                billingPostalCode = value;
            }
        }


        public string Mailing_phoneNumber
        {
            get
            {
                return mailing_phoneNumber;
            }
            set
            {
                mailing_phoneNumber = value;
            }
        }
        public string Mailing_phoneExtention
        {
            get
            {
                return mailing_phoneExtention;
            }
            set
            {
                mailing_phoneExtention = value;
            }
        }
        public string Mailing_altPhoneNumber
        {
            get
            {
                return mailing_altPhoneNumber;
            }
            set
            {
                mailing_altPhoneNumber = value;
            }
        }
        public string Mailing_altPhoneExtention
        {
            get
            {
                return mailing_altPhoneExtention;
            }
            set
            {
                mailing_altPhoneExtention = value;
            }
        }
        public string Mailing_faxNumber
        {
            get
            {
                return mailing_faxNumber;
            }
            set
            {
                mailing_faxNumber = value;
            }
        }
        public string Mailing_faxExtention
        {
            get
            {
                return mailing_faxExtention;
            }
            set
            {
                mailing_faxExtention = value;
            }
        }

        /// <summary>
        /// Same plain get/set pattern as the other mailing fields, written on one line.
        /// </summary>
        public string MailingEmail { get { return mailingEmail; } set { mailingEmail = value; } }
        public string MailingAddress1
        {
            get
            {
                return mailingAddress1;
            }
            set
            {
                mailingAddress1 = value;
            }
        }
        public string MailingAddress2
        {
            get
            {
                return mailingAddress2;
            }
            set
            {
                mailingAddress2 = value;
            }
        }
        public string MailingAddress3
        {
            get
            {
                return mailingAddress3;
            }
            set
            {
                mailingAddress3 = value;
            }
        }
        public string MailingCity
        {
            get
            {
                return mailingCity;
            }
            set
            {
                mailingCity = value;
            }
        }
        public string MailingCountryID
        {
            get
            {
                return mailingCountryID;
            }
            set
            {
                mailingCountryID = value;
            }
        }
        public string MailingTerritoryId
        {
            get
            {
                return mailingTerritoryId;
            }
            set
            {
                mailingTerritoryId = value;
            }
        }

        public string MailingPostalCode
        {
            get
            {
                return mailingPostalCode;
            }
            set
            {
                mailingPostalCode = value;
            }
        }


        public string Mailing_altPhonecountryCode
        {
            get
            {
                return mailing_altPhonecountryCode;
            }
            set
            {
                mailing_altPhonecountryCode = value;
            }
        }

        public string Mailing_phoneCountryCode
        {
            get
            {
                return mailing_phoneCountryCode;
            }
            set
            {
                mailing_phoneCountryCode = value;
            }
        }

        public string Mailing_faxCountryCode
        {
            get
            {
                return mailing_faxCountryCode;
            }
            set
            {
                mailing_faxCountryCode = value;
            }
        }
        public string Billing_FirstName
        {
            get
            {
                return billing_FirstName;
            }
            set
            {
                billing_FirstName = value;
            }
        }
        public string Billing_LastName
        {
            get
            {
                return billing_LastName;
            }
            set
            {
                billing_LastName = value;
            }

        }
        public string Billing_phoneNumber
        {
            get
            {
                return billing_phoneNumber;
            }
            set
            {
                billing_phoneNumber = value;
            }

        }
        public string Billing_phoneExtention
        {
            get
            {
                return billing_phoneExtention;
            }
            set
            {
                billing_phoneExtention = value;
            }
        }
        public string Billing_altPhoneNumber
        {
            get
            {
                return billing_altPhoneNumber;
            }
            set
            {
                billing_altPhoneNumber = value;
            }
        }
        public string Billing_altPhoneExtention
        {
            get
            {
                return billing_altPhoneExtention;
            }
            set
            {
                billing_altPhoneExtention = value;
            }
        }
        public string Billing_faxNumber
        {
            get
            {
                return billing_faxNumber;
            }
            set
            {
                billing_faxNumber = value;
            }
        }
        public string Billing_faxExtention
        {
            get
            {
                return billing_faxExtention;
            }
            set
            {
                billing_faxExtention = value;
            }
        }

        public string BillingEmail
        {
            get
            {
                return billingEmail;
            }
            set
            {
                billingEmail = value;
            }
        }
        public string BillingAddress1
        {
            get
            {
                return billingAddress1;
            }
            set
            {
                billingAddress1 = value;
            }
        }
        public string BillingAddress2
        {
            get
            {
                return billingAddress2;
            }
            set
            {
                billingAddress2 = value;
            }
        }
        public string BillingAddress3
        {
            get
            {
                return billingAddress3;
            }
            set
            {
                billingAddress3 = value;
            }
        }
        public string BillingCity
        {
            get
            {
                return billingCity;
            }
            set
            {
                billingCity = value;
            }
        }
        public string BillingTerritoryId
        {
            get
            {
                return billingTerritoryId;
            }
            set
            {
                billingTerritoryId = value;
            }
        }
        public string BillingCountryID
        {
            get
            {
                return billingCountryID;
            }
            set
            {
                billingCountryID = value;
            }
        }
        public string DoNotMove
        {
            get { return this.doNotMove; }
            set { this.doNotMove = value; }
        }

        /// <summary>
        /// Exposes statusID, while ReservationStatus exposes a different field, reservationStatus.
        /// The two are independent values, and setting one does not update the other.
        /// </summary>
        public string ReservationStatusValue
        {
            get { return this.statusID; }
            set { this.statusID = value; }

        }

        public string ReservationStatus
        {
            get { return reservationStatus; }
            set { reservationStatus = value; }

        }


        /// <summary>
        /// Plain integer holding whatever mode a caller stores. It starts at 0 and is not checked
        /// against any range here.
        /// </summary>
        public int FolioTypeMode
        {
            get { return this.folioTypeMode; }
            set { this.folioTypeMode = value; }

        }
        public int SourceID
        {
            get { return this.sourceID; }
            set { this.sourceID = value; }
        }
        public int TownID
        {
            get { return this.townID; }
            set { this.townID = value; }
        }

        public FolioQueries FQueries
        {
            get { return this.fQueries; }
            set { this.fQueries = value; }
        }

        public bool CreateResFromAccounts
        {
            get { return this.createResFromAccounts; }
            set { this.createResFromAccounts = value; }
        }
        public bool IsFromAvailSearch
        {
            get { return this.isFromAvailSearch; }
            set { this.isFromAvailSearch = value; }
        }

        public bool IsReservationRedirect
        {
            get { return this.isReservationRedirect; }
            set { this.isReservationRedirect = value; }
        }

        public bool AutoGenerateFolio
        {
            get { return this.autoGenerateFolio; }
            set { this.autoGenerateFolio = value; }
        }
        public FolioClasses AccntFolios
        {
            get { return this.accntFolios; }
            set { this.accntFolios = value; }
        }

        public int ReservationID
        {
            get { return this.m_ReservationID; }
            set { this.m_ReservationID = value; }
        }


        /// <summary>
        /// Separate from ConfirmationNumber, as noted on its field.
        /// </summary>
        public int ConfirmationNo
        {
            get { return this.m_ConfirmationNo; }
            set { this.m_ConfirmationNo = value; }
        }

        /// <summary>
        /// Holds whatever message a caller stores. It is null until set, and no code shown clears
        /// it between operations.
        /// </summary>
        public string Errmsg
        {
            get { return this.m_Errmsg; }
            set { this.m_Errmsg = value; }
        }

        /// <summary>
        /// Same storage as the public resMasterFolio field.
        /// </summary>
        public FolioClass ResMasterFolio
        {
            get { return this.resMasterFolio; }
            set { this.resMasterFolio = value; }
        }
        public FolioClass CurrentFolio
        {
            get { return this.currentFolio; }
            set { this.currentFolio = value; }
        }

        public PaymentInfo PaymentInformation
        {
            get { return this.paymentInformation; }
            set { this.paymentInformation = value; }
        }

        public string SwipeInfo
        {
            get { return this.swipeInfo; }
            set { this.swipeInfo = value; }
        }
        public ArrayList CopyReservation
        {
            get { return copyReservation; }
            set { copyReservation = value; }
        }

        public NotesClass CurrentNotes
        {
            get { return this.currentNotes; }
            set { this.currentNotes = value; }
        }

        /// <summary>
        /// Same storage as the public checkBoxValues field, which starts null.
        /// </summary>
        public ArrayList CheckBoxFilterValues
        {
            get
            {
                return this.checkBoxValues;
            }
            set
            {
                this.checkBoxValues = value;
            }
        }

        public string ReportDocContent
        {
            get { return this.reportDocContent; }
            set { this.reportDocContent = value; }
        }
        public string GuestSalutation
        {
            get { return this.guestSalutation; }
            set { this.guestSalutation = value; }
        }

        public string BillingSalutation
        {
            get { return this.billingSalutation; }
            set { this.billingSalutation = value; }
        }
        public string MailingSalutation
        {
            get { return this.mailingSalutation; }
            set { this.mailingSalutation = value; }
        }

        public string RatePlanID
        {
            get { return this.ratePlanID; }
            set { this.ratePlanID = value; }
        }

        public string PromoCode
        {
            get { return this.promoCode; }
            set { this.promoCode = value; }
        }
        public string RefPromoCode
        {
            get { return this.refPromoCode; }
            set { this.refPromoCode = value; }
        }

        public string RatePlanName
        {
            get { return this.rateplanname; }
            set { this.rateplanname = value; }
        }

        public string UserUpdateName
        {
            get { return this.userUpdateName; }
            set { this.userUpdateName = value; }
        }
        public DateTime UserUpdateDate
        {
            get { return this.userUpdateDate; }
            set { this.userUpdateDate = value; }
        }
        public int TravelAgentID
        {
            get { return this.travelAgentID; }
            set { this.travelAgentID = value; }
        }

        public string TravelAgentName
        {
            get { return this.travelAgentName; }
            set { this.travelAgentName = value; }
        }

        public int ReportFolioID
        {
            get { return this.reportFolioID; }
            set { this.reportFolioID = value; }
        }

        public int HouseAccountID
        {
            get { return this.houseAccountID; }
            set { this.houseAccountID = value; }
        }
        public int GCAccountID
        {
            get { return this.gcAccountID; }
            set { this.gcAccountID = value; }
        }

        public int GCID
        {
            get { return this.gcID; }
            set { this.gcID = value; }
        }

        public string BlockID
        {
            get { return this.blockID; }
            set { this.blockID = value; }
        }

        /// <summary>
        /// IsBlockedRes and IsPickedRes are integers, not booleans, so any int value can be stored.
        /// Both start at 0.
        /// </summary>
        public int IsBlockedRes
        {
            get { return this.isBlockedRes; }
            set { this.isBlockedRes = value; }
        }

        public int IsPickedRes
        {
            get
            {
                return this.isPickedRes;
            }
            set
            {
                this.isPickedRes = value;
            }
        }

        public string ReferralName
        {
            get { return this.referralName; }
            set { this.referralName = value; }
        }

        public string MarketSegmentName
        {
            get { return this.marketsegmentName; }
            set { this.marketsegmentName = value; }
        }

        /// <summary>
        /// The getter can change the field while it is being read, by replacing an empty status
        /// with the default-ID marker.
        /// </summary>
        public string RoomBlockStatus
        {
            get
            {
                // Only an exact empty string is replaced. Example: "" becomes
                // innConstants.DefaultIDMinusOneString, and that value is then stored, while null
                // is returned as null and any other string is returned unchanged.
                if (roomBlockStatus == string.Empty)
                {
                    roomBlockStatus = innConstants.DefaultIDMinusOneString;
                }

                return this.roomBlockStatus;
            }
            set { this.roomBlockStatus = value; }
        }

        public string IsFromGuestStatement
        {
            get { return this.isFromGuestStatement; }
            set { this.isFromGuestStatement = value; }
        }

        public bool ChangeStatusInCheckInAndCheckOut
        {
            get { return this.changeStatusInCheckInAndCheckOut; }
            set { this.changeStatusInCheckInAndCheckOut = value; }
        }

        public bool SendCallRestrictionMessage
        {
            get { return this.sendCallRestrictionMessage; }
            set { this.sendCallRestrictionMessage = value; }
        }

        public bool SendPOSFolioInformation
        {
            get { return this.sendPOSFolioInformation; }
            set { this.sendPOSFolioInformation = value; }
        }

        public int SubSourceID
        {
            get { return this.subSourceID; }
            set { this.subSourceID = value; }
        }

        /// <summary>
        /// Exposes reservationID_initial, which is separate from ReservationID, so both can hold
        /// different IDs at once.
        /// </summary>
        public int InitReservationID
        {
            get { return this.reservationID_initial; }
            set { this.reservationID_initial = value; }
        }

        public bool SendRestrictMovieMessgae
        {
            get { return sendRestrictMovieMessage; }
            set { sendRestrictMovieMessage = value; }
        }
        public double AdhocRateAmount
        {
            get { return this.adhocRateAmount; }
            set { this.adhocRateAmount = value; }
        }


        /// <summary>
        /// TransferReservationID and MoveReservationID each keep their own value apart from
        /// ReservationID. Nothing here copies or clears them.
        /// </summary>
        public int TransferReservationID
        {
            get { return this.transferReservationID; }
            set { this.transferReservationID = value; }
        }

        public int MoveReservationID
        {
            get { return this.moveReservationID; }
            set { this.moveReservationID = value; }
        }
        public string NoRateCombinationmsg
        {
            get { return noRateCombinationmsg; }
            set { noRateCombinationmsg = value; }
        }

        public bool IsLongRes
        {
            get { return this.isLongRes; }
            set { this.isLongRes = value; }
        }

        public bool SendKeyMessage
        {
            get { return this.sendKeyMessage; }
            set { this.sendKeyMessage = value; }
        }

        public bool IsPaymentDone
        {
            get { return this.isPaymentDone; }
            set { this.isPaymentDone = value; }
        }

        public string PrevReservationStatus
        {
            get { return this.prevReservationStatus; }
            set { this.prevReservationStatus = value; }
        }
        /// <summary>
        /// Backs PrevReservationStatus. It is null until assigned and does not follow
        /// ReservationStatus or ReservationStatusValue.
        /// </summary>
        string prevReservationStatus;

        public bool IsAdvancedGroupReservation
        {
            get { return isAdvancedGroupReservation; }
            set { isAdvancedGroupReservation = value; }
        }
        /// <summary>
        /// Backed by _gdsModificationGDSCRSID, and stores any integer without checking it.
        /// </summary>
        public int GDSModificationGDSCRSID
        {
            get { return _gdsModificationGDSCRSID; }
            set { _gdsModificationGDSCRSID = value; }
        }


        /// <summary>
        /// Backed by _gDSres_roomclassID and not by roomClassID, so it is separate from
        /// RoomClassID.
        /// </summary>
        public int GDSModificationRoomclassID
        {
            get { return _gDSres_roomclassID; }
            set { _gDSres_roomclassID = value; }
        }
    }
}
