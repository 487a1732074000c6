/*
 * Holds one room-night of a reservation (its dates, room, room class, rate and property) as
 * strings and ints, with a copy method for duplicating it.
 */
namespace braviRel
{
    public class RoomAssignment
    {
        public string ArriveDate { get; set; }
        public string DepartDate { get; set; }
        public string ReservationID { get; set; }
        public string dateEffective;
        public string roomClassID;
        public string roomClassName;
        public string roomID;
        public string roomNumber;
        public string roomDisplayName;
        public string maxAdults;
        public string maxChildren;
        public string propertyID;
        public string propertyName;
        public string rateID;
        public string rateName;
        public string rateValue;
        public string ratePlanID;
        public string BlockID { get; set; }
        public string RoomSetID { get; set; }
        public int InvRate { get; set; }
        public int RateOverrideIdV1 { get; set; }
        public int DerivedRateID { get; set; }
        /// <summary>
        /// Returns object, so callers must cast the result back to RoomAssignment.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field, including property backing fields. Since all are
            // strings or ints, assigning a field on the copy leaves the original unchanged.
            return this.MemberwiseClone();
        }
    }
}
