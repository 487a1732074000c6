#region NameSpaces

using System;

#endregion NameSpaces

namespace braviRel
{
    public class UserContainer
    {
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
        public Reservation getReservationObject(int reservationID)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
        public Account getAccountObject(int accountID)
        {
            throw new NotImplementedException("Reservations: load, start, fill from a profile, save, drop nights, group bookings, status");
        }
    }
}
