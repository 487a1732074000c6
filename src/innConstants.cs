/*
 * Gathers the business layer's constants, message texts and small code lists in one static class,
 * with one reflection helper that reads an enum value's Description attribute. Several lists reuse
 * a number under different names: 3 is void, a payment ledger type and a reservation folio
 * reference. A value therefore means something only within the list it is read from.
 */
#region NameSpaces

using System;
using System.ComponentModel;
using System.Reflection;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// Constants and code lists shared by the business layer. The values follow the literals that
    /// the code compares them with.
    /// </summary>
    public static class innConstants
    {
        #region Default ids

        /// <summary>
        /// UserContainer passes this as the placeholder ids when it loads a reservation or an
        /// account by id alone.
        /// </summary>
        public const int DefaultIDMinusOne = -1;
        /// <summary>
        /// Same text as SELECT, so comparing with either constant matches the same string.
        /// </summary>
        public const string DefaultIDMinusOneString = "-1";
        public const int DEFAULTIDZERO = 0;
        public const int DEFAULTIDONE = 1;
        public const int DEFAULTIDTWO = 2;
        public const int ZERO = 0;
        /// <summary>
        /// A static read-only field rather than a const, because C# allows no Guid constants.
        /// </summary>
        public static readonly Guid DefaultGuid = Guid.Empty;
        public const int DEFAULT_USERID = -1;
        public const int defaultReservationID = -1;
        public const int defaultResPropertyID = -1;

        #endregion Default ids

        #region Names and messages

        public const string defaultReservationFolioName = "Master";
        public const string defaultReservationFolioDescription = "Master Folio";
        public const string DefaultRoomBlockName = "Room Block";
        public const string GroupName = "Group";
        public const string SELECT = "-1";
        /// <summary>
        /// Value of the isDefault column that marks a reservation's master folio.
        /// </summary>
        public const int MasterFolio = 1;
        public const int POSEndingSequenceNo = 1;
        public const string FolioImagesPath = "images/folio/status";
        public const string FOLIO_ALREADY_EXIST = "A folio with this name already exists.";
        public const string NO_ROOMS_ERROR_MESSAGE = "The selected rooms are no longer available for the selected dates.";
        public const string NO_ROOMS_ERROR_MESSAGE_WITH_SAVE = "The selected rooms are no longer available for the selected dates. The other changes were saved.";
        public const string RESERVATION_CONCURRENCY = "This reservation was changed by another user. Reload it and try again.";
        public const string Unassigned_GQ = "Unassigned";
        public const string pbxLedgerAccName = "Telephone";
        public const string POSLedgerAccName = "Food & Beverage";
        public const string VideoOnDemandAccName = "Video On Demand";
        public const string TipAmount = "Tip";
        public const string ServiceCharge = "Service Charge";
        public const string Discount = "Discount";

        #endregion Names and messages

        #region Folio codes

        public const int ACCOUNT_ATTRIB_ACCOUNT = 1;
        public const int ACCOUNT_ATTRIB_TEMPLATE = 2;
        public const int DIRTY_FLAG_NO_CHANGE = 0;
        public const int DIRTY_FLAG_UPDATE = 1;
        public const int DIRTY_FLAG_INSERT = 2;
        public const int DIRTY_FLAG_INPAYMENT = 3;
        /// <summary>
        /// The FOLIO_FROM and FOLIO_MODE pairs share the values 1 and 2, so values from either pair
        /// compare equal.
        /// </summary>
        public const int FOLIO_FROM_RESERVATION = 1;
        public const int FOLIO_FROM_ACCOUNT = 2;
        public const int FOLIO_MODE_RESERVATION = 1;
        public const int FOLIO_MODE_ACCOUNTS = 2;
        public const int FOLIO_REF_TYPE_RESERVATION = 3;
        /// <summary>
        /// SummaryBase adds an item of this ledger type to TotalPayments and any other type to
        /// charges and taxes; the value matches LedgerTypes.Payment.
        /// </summary>
        public const int LEDGER_TYPE_PAYMENT = 3;

        #endregion Folio codes

        #region Interface transaction codes

        public const int posPaymentTransactionCode = 3;
        public const int internetPaymentTransactionCode = 5;
        public const int transactionCodeForFoodBeverage = 8;
        public const int minibarPaymentTransactionCode = 9;

        #endregion Interface transaction codes

        /// <summary>
        /// Returns the Description attribute of an enum value, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // GetField returns null when the value names no single member, as for (Exceptions)5,
            // whose ToString is "5"; that case falls through to the name.
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = field == null ? new DescriptionAttribute[0] :
                (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Exceptions.RetrieveCCFail gives its attribute's text; ExtendReason.NONE has no
            // attribute and gives "NONE".
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        #region Code lists

        public enum AccountType
        {
            Reservation = 1
        }

        /// <summary>
        /// Distinct from AccountType above, which names only 1; the two enums cast to ints alike
        /// but are separate types.
        /// </summary>
        public enum AccountTypes
        {
            Member = 2,
            HouseAccount = 6,
            Group = 7
        }

        public static class CCUsageTokenType
        {
            public const int RESV = 1;
        }

        public static class CCUsageType
        {
            public const int NEW = 1;
        }

        /// <summary>
        /// Without explicit values these take 0, 1 and 2 in declaration order, so reordering them
        /// changes any stored number.
        /// </summary>
        public enum checkEventItemProcessed
        {
            Success,
            Fail,
            NoData
        }

        public enum deviceInterfaces
        {
            comtrolDevice = 1
        }

        public enum Exceptions
        {
            [Description("The card number could not be retrieved for this token.")]
            RetrieveCCFail,
            [Description("The card details could not be updated for this token.")]
            UpdateCCFail
        }

        /// <summary>
        /// NONE to NOROOMS take 0 to 3 in declaration order.
        /// </summary>
        public enum ExtendReason
        {
            NONE,
            WITH_RATE,
            WITH_MANUALOVERRIDE,
            NOROOMS
        }

        public enum FolioModes
        {
            ReservationMode = 1
        }

        /// <summary>
        /// folioStatus and FolioStatusID hold the same numbers, 1 and 2, under Close and Closed;
        /// converting between them needs a cast through int.
        /// </summary>
        public enum folioStatus
        {
            Open = 1,
            Close = 2
        }

        public enum FolioStatusID
        {
            Open = 1,
            Closed = 2
        }

        public enum FolioStatusType
        {
            OPEN = 1
        }

        public enum FolioTypes
        {
            Reservation = 1,
            Portfolio = 2,
            CreditPortfolio = 3
        }

        public enum LedgerTypes
        {
            Payment = 3
        }

        public enum RATEPLAN
        {
            /// <summary>
            /// ManualOverride is -2, kept apart from the -1 default ids.
            /// </summary>
            ManualOverride = -2,
            AdHocRate = 574
        }

        /// <summary>
        /// Int constants in a static class, so they compare with int values with no cast.
        /// </summary>
        public static class ratesCalculationOption
        {
            public const int RoomRates = 1;
            public const int RateOverrides = 2;
            public const int Mixed = 3;
        }

        public enum SysReferenceType
        {
            RoomCondition = 1,
            Category = 2,
            TerminalNumber = 3,
            MealPeriod = 4
        }

        public enum posRelatedEvent
        {
            POSPOSTREQUESTEVENT,
            POSPOSTREQUESTDATAEVENT
        }

        public enum TransactionReferenceType
        {
            Rate = 1,
            ManualOverrideRate = 2,
            CustomRateID = 3
        }

        /// <summary>
        /// Nested, so it is written innConstants.TransactionStatus;
        /// braviRel.Enums.TransactionStatus also uses 3 as its void code.
        /// </summary>
        public enum TransactionStatus
        {
            /// <summary>
            /// Not a status the folio's items carry (1 pending, 2 posted, 3 void): the interface's
            /// own postings are pending, and POSAdapter counts them among a resent check's earlier
            /// postings.
            /// </summary>
            Unposted = 0,
            /// <summary>
            /// SummaryBase also skips status 9 as void, and this list has no name for 9.
            /// </summary>
            Void = 3
        }

        public enum TransactionStatusCodes
        {
            /// <summary>
            /// Delete is 3, the same number as Void above.
            /// </summary>
            Normal = 1,
            Delete = 3
        }

        #endregion Code lists
    }
}
