#region NameSpaces

using System.Collections;
using System.Configuration;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    public class UserContainer
    {
        /// <summary>
        /// The reservations and accounts the user has open, by their id.
        /// </summary>
        private Hashtable openReservations = new Hashtable();
        private Hashtable openAccounts = new Hashtable();

        public string UserName { get; set; }
        public int RunningAgedReceivables { get; set; }
        public int IsIncrementalRelization { get; set; }
        public bool EnableAdvanceDeposit { get; set; }
        public bool EnabledAdvanceGroups { get; set; }
        public int FolioTypeMode { get; set; }
        public int UseRatesFrom { get; set; }
        public bool IsLongReservation { get; set; }
        public int LongReservationValue { get; set; }
        public int LongReservationFormat { get; set; }
        /// <summary>
        /// The user's open reservation of this id; one is loaded (on a connection from the dbString
        /// setting) and kept when the user has none open yet.
        /// </summary>
        public Reservation getReservationObject(int reservationID)
        {
            if (!openReservations.ContainsKey(reservationID))
            {
                openReservations[reservationID] = Reservation.GetReservation(reservationID, innConstants.DefaultIDMinusOne, innConstants.DefaultIDMinusOne,
                    new SqlConnection(ConfigurationManager.AppSettings["dbString"]));
            }
            return (Reservation)openReservations[reservationID];
        }
        /// <summary>
        /// The user's open account of this id; one is loaded and kept as for a reservation.
        /// </summary>
        public Account getAccountObject(int accountID)
        {
            if (!openAccounts.ContainsKey(accountID))
            {
                openAccounts[accountID] = new Account(innConstants.DefaultIDMinusOne, accountID, string.Empty,
                    new SqlConnection(ConfigurationManager.AppSettings["dbString"]));
            }
            return (Account)openAccounts[accountID];
        }
    }
}
